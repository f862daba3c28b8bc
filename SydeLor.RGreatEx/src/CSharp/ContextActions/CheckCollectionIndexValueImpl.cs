/*
 * Registers the CheckCollectionIndexValue context action in the C# group with priority 1; the
 * class adds only the attribute and passes the solution and text control to its base constructor.
 */
namespace SydeLor.RGreatEx.CSharp.ContextActions
{
    using JetBrains.ProjectModel;
    using JetBrains.ReSharper.Daemon;
    using JetBrains.ReSharper.TextControl;

    [ContextAction(Group = "C#", Name = "Check collection index value", Description = "Check index value for collections and lists", Priority = 1)]
    internal class CheckCollectionIndexValueImpl : CheckCollectionIndexValue
    {
        public CheckCollectionIndexValueImpl([JetBrains.Util.NotNull] ISolution solution, [JetBrains.Util.NotNull] ITextControl textControl) : base(solution, textControl)
        {
        }
    }
}
