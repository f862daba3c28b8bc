/*
 * Checks the resource names entered on a refactoring page. BuildValidator stores the host page and
 * wraps IsValid and GetMessage in a predicate validator, so BuildValidator must run before any
 * check. IsValid adds one line per problem found in the page's items and stores the joined text as
 * the message that GetMessage returns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using JetBrains.CommonControls.Validation;
using JetBrains.UI.RichText;
using JetBrains.UI.Validation;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.UI.Refactoring.MoveStringToResource.FromScope;
using SydeLor.RGreatEx.Utils;


namespace SydeLor.RGreatEx.Validators
{
  public class ResourceNamesValidatorAttribute : ValidationAttribute
  {
    private RichText message_;
    private SecondPage page_;
    private PredicateValidatorReentrantSafe validator_;

    public ResourceNamesValidatorAttribute(string message, ValidatorSeverity severity)
      : base(message, severity)
    {
      // Holds the constructor's message until the first IsValid call replaces it.
      this.message_ = (RichText) base.Message;
    }

    public override IValidator BuildValidator(System.Windows.Forms.Control control, object host)
    {
      if (control == null)
        throw new ArgumentNullException("control");
      // The host must be a SecondPage, or this cast throws InvalidCastException.
      this.page_ = (SecondPage) host;
      this.validator_ = new PredicateValidatorReentrantSafe(control, this.Severity, new Func<RichText>(this.GetMessage), new Func<bool>(this.IsValid));
      return (IValidator) this.validator_;
    }

    private RichText GetMessage()
    {
      return this.message_;
    }

    private bool IsValid()
    {
      ResourceManager instance = ResourceManager.GetInstance(this.page_.workflow.Project);
      ResourceProvider resourceProvider = instance.GetResourceProvider(this.page_.SelectedResourceFile);
      Dictionary<string, ResourceItem> dictionary = new Dictionary<string, ResourceItem>();
      StringBuilder stringBuilder = new StringBuilder();
      foreach (ResourceItem resourceItem1 in (System.Collections.ObjectModel.Collection<ResourceItem>) this.page_.items)
      {
        // A null accessor marks the name as invalid. Otherwise, the first item to claim an
        // accessor keeps it, and any later item with the same accessor is reported together with
        // that first item's name.
        string accessor = resourceProvider.VerifyResourceName(this.page_.SelectedResourceFile, resourceItem1.Name);
        if (accessor == null)
          stringBuilder.AppendLine(SR.NameIsInvalidFormat((object) resourceItem1.Name));
        else if (!dictionary.ContainsKey(accessor))
          dictionary.Add(accessor, resourceItem1);
        else
          stringBuilder.AppendLine(SR.CodeAccessorUsedFormat((object) accessor, (object) dictionary[accessor].Name));
      }
      foreach (ResourceItem resourceItem in (System.Collections.ObjectModel.Collection<ResourceItem>) this.page_.items)
      {
        // Reports a name that already exists in the file's keys unless it is a string key whose
        // value equals the item's ValueText ordinally, so reusing a name with an identical value
        // passes.
        if (resourceItem.Name != null && (!this.page_.resourceFile.StringByKey.ContainsKey(resourceItem.Name) || !StringUtil.EqualsOrdinal(this.page_.resourceFile.StringByKey[resourceItem.Name], resourceItem.ValueText)) && this.page_.resourceFile.AllKeys.ContainsKey(resourceItem.Name))
          stringBuilder.AppendLine(SR.NameUsedByOtherFormat((object) resourceItem.Name));
      }
      if (stringBuilder.Length > 0)
      {
        // Removes the newline left by the final AppendLine.
        stringBuilder.Length -= Environment.NewLine.Length;
        this.message_ = (RichText) stringBuilder.ToString();
        return false;
      }
      // Clears the message so a passing check shows no stale errors.
      this.message_ = RichText.Empty;
      return true;
    }
  }
}
