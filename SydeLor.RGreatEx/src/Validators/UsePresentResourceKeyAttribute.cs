/*
 * Validation attribute for a resource-key text box. It fails when the selected resource file
 * already stores the current string under a different key. BuildValidator takes the host as the
 * resource-file selector and wraps Predicate and GetMessage in a predicate validator. Predicate
 * reads the control's text through that validator and checks it against the file's entries. On a
 * conflict, the message names the existing key. BuildValidator must run first; until it does,
 * Predicate returns false.
 */
namespace SydeLor.RGreatEx.Validators {
  using System;
  using System.Windows.Forms;
  using JetBrains.CommonControls.Validation;
  using SydeLor.RGreatEx.Resources;
  using JetBrains.Shell;
  using JetBrains.UI.RichText;
  using SydeLor.RGreatEx.Utils;
  using SydeLor.RGreatEx.UI.Refactoring.MoveStringToResource;

  public class UsePresentResourceKeyAttribute : ValidationAttribute {
    private IResourceFileSelector resourceFileSelector;

    private readonly string format_;
    private PredicateValidator validator_;
    private RichText message_;

    public UsePresentResourceKeyAttribute(
      string formatMessage, 
      ValidatorSeverity severity) 
      : base(formatMessage, severity) {
      format_ = formatMessage;
      message_ = RichText.Empty;
    }

    public override IValidator BuildValidator(Control control, object host) {
      Assertion.IsNotNull(control, "control");
      // The host must implement IResourceFileSelector; it supplies the selected file and the
      // string being placed.
      Assertion.IsNotNull<IResourceFileSelector>(host, "host");
      resourceFileSelector = (IResourceFileSelector)host;
      validator_ = 
        new PredicateValidator(control, Severity, GetMessage, Predicate);
      return validator_;
    }

    private bool Predicate() {
      if (validator_ != null) {
        return CanUseResourceKey(validator_.Control.Text);
      }
      return false;
    }

    private RichText GetMessage() {
      return message_;
    }

    private bool CanUseResourceKey(string resourceKey) {
      // The resource entries are read under a read lock.
      using (var lockCookie = ReadLockCookie.Create()) {
        var resourceFile = resourceFileSelector.SelectedResourceFile;
        if (resourceFile != null) {
          var currentString = resourceFileSelector.CurrentStringValue;
          if(currentString != null) {
            // Values are matched exactly, but keys are matched ignoring case. For example, if the
            // current string is stored under key "Title", typing "title" passes, while typing
            // "Caption" fails with the message formatted with "Title".
            foreach (var pair in resourceFile.StringByKey) {
              var keyString = pair.Value;
              if (StringUtil.Equals(currentString, keyString) && 
                !StringUtil.EqualsIgnoreCase(resourceKey, pair.Key)) {
                // The message is kept in a field for GetMessage to return, because the validator
                // asks for the message separately from the check.
                message_ = string.Format(format_, pair.Key);
                return false;
              }
            }
          }
        }
      }
      // The check passes when no file is selected, there is no current string, or no other key
      // holds that value.
      return true;
    }
  }
}
