/*
 * Wraps a string-literal descriptor as a textual occurrence so it can be shown in search results,
 * placed at the literal's position in its document.
 */
using JetBrains.ReSharper.Features.Common.Occurences;
using JetBrains.ReSharper.Psi;
using SydeLor.RGreatEx.Services.Visitors;

namespace SydeLor.RGreatEx.UI.Refactoring
{
  public class StringLiteralOccurence : TextualOccurence
  {
    private readonly StringLiteralDescriptor descriptor;
            
    /// <summary>
    /// Both the solution and the document range come from the descriptor's expression, so the
    /// descriptor and its Expression must be non-null when it is constructed.
    /// </summary>
    public StringLiteralOccurence(StringLiteralDescriptor descriptor)
      : base(descriptor.Expression.GetManager().Solution, descriptor.Expression.GetDocumentRange())
    {
      this.descriptor = descriptor;
    }

    public StringLiteralDescriptor Descriptor
    {
      get { return descriptor; }
    }
  }
}
