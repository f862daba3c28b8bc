/*
 * Registers the VB form of the surround-with-quotes action. All of its behavior comes from the
 * shared CreateStringLiteral base, which receives a VB context-action data provider.
 */
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Intentions;
using JetBrains.ReSharper.Intentions.VB;

namespace SydeLor.RGreatEx.ContextActions.VB
{
    [ContextAction(
    Group = "VB", 
    Name = "Surround with \"\"", 
    Priority = 20, 
    Description = "Creates string literal of selection text.")]
    internal class CreateStringLiteral : ContextActions.CreateStringLiteral
    {
        public CreateStringLiteral(IVBContextActionDataProvider provider) : base(provider)
        {
        }
    }
}
