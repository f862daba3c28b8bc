/*
 * Registers a C# context action, "Check string index value", whose behaviour comes entirely from
 * the CheckStringIndexValue base class, to which it passes its solution and text control.
 */
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.TextControl;
using SydeLor.RGreatEx.Common;

namespace SydeLor.RGreatEx.CSharp.ContextActions
{
    [ContextAction(Group = "C#", Name = "Check string index value", Description = "Check index value for strings", Priority = 1)]
    public class CheckStringIndexValueImpl : CheckStringIndexValue
    {
        public CheckStringIndexValueImpl(ISolution solution, ITextControl textControl)
            : base(solution, textControl)
        {
        }
    }
}
