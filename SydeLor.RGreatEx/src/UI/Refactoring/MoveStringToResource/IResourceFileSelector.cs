/*
 * Gives a validator access to the resource file chosen in a dialog, the string being moved, and
 * the affected literals.
 */
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Util;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.i18n;

namespace SydeLor.RGreatEx.UI.Refactoring.MoveStringToResource
{
    internal interface IResourceFileSelector
    {
        [CanBeNull]
        ResourceFile SelectedResourceFile { get; }

        [CanBeNull]
        string CurrentStringValue { get; }

        [NotNull]
        IExpression[] GetLiterals();
    }
}
