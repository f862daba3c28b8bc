/*
 * Registers the shared UseEnvironmentNewLine action for Visual Basic; the base class does all the
 * work, and this type only supplies the VB data provider.
 */
using JetBrains.ReSharper.Intentions;
using JetBrains.ReSharper.Intentions.VB;

namespace SydeLor.RGreatEx.ContextActions.VB
{
    [ContextAction(Name = "Use System.Environment.NewLine", Group = "VB", Description = "Use System.Environment.NewLine instead of \"\\n\", \"\\r\" or \"\\r\\n\" literal.", Priority = 20)]
    internal class UseEnvironmentNewLine : SydeLor.RGreatEx.ContextActions.UseEnvironmentNewLine
    {
        public UseEnvironmentNewLine(IVBContextActionDataProvider provider) : base(provider)
        {
        }
    }
}
