/*
 * Registers the Visual Basic version of the mark-as-localizable context action; it adds no logic
 * of its own and only passes the VB data provider to the shared base class.
 */
using JetBrains.ReSharper.Intentions;
using JetBrains.ReSharper.Intentions.VB;

namespace SydeLor.RGreatEx.ContextActions.VB
{
  [ContextAction(Name = "Mark as localizable", Group = "C#", Description = "Marks element as localizable.", Priority = 4)]
  internal class MarkAsLocalizable : ContextActions.MarkAsLocalizable
  {
    public MarkAsLocalizable(IVBContextActionDataProvider provider) : base(provider)
    {
    }
  }
}
