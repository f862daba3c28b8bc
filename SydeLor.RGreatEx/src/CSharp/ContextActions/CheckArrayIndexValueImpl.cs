/*
 * Registers the CheckArrayIndexValue behaviour as a C# context action through the attribute, while
 * the constructor only forwards the solution and text control to the base class.
 */
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.TextControl;
using SydeLor.RGreatEx.Resources;

namespace SydeLor.RGreatEx.CSharp.ContextActions
{
    [JetBrains.ReSharper.Daemon.ContextActionAttribute(Group = "C#", Name = "Check array index value", Description = "Check index value for arrais", Priority = 1)]
    class CheckArrayIndexValueImpl : CheckArrayIndexValue
    {
        public CheckArrayIndexValueImpl(ISolution solution, ITextControl textControl)
            : base(solution, textControl)
        {}
    }
}
