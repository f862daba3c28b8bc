/*
 * Gives access to a string's expression together with a document range.
 */
using JetBrains.DocumentModel;
using JetBrains.ReSharper.Psi.Tree;

namespace SydeLor.RGreatEx.Stages.Highlightings
{
    internal interface ILocalizableString
    {
        IExpression Element { get; }

        DocumentRange Range { get; }
    }
}
