/*
 * Registers the shared MarkAsLocalizable action for C#, passing the C# data provider to the base
 * class, which holds all the logic.
 */
using JetBrains.ReSharper.Intentions;
using JetBrains.ReSharper.Intentions.CSharp.ContextActions;

namespace SydeLor.RGreatEx.CSharp.ContextActions
{
    [ContextAction(Name = "Mark as localizable", Group = "C#", Description = "Marks element as localizable.", Priority = 4)]
    internal class MarkAsLocalizable : SydeLor.RGreatEx.ContextActions.MarkAsLocalizable
    {
        public MarkAsLocalizable(ICSharpContextActionDataProvider provider) : base(provider)
        {
        }
    }
}
