// Stand-in for the host's API: windows, options pages, validation and tree views (JetBrains.UI.*,
// JetBrains.CommonControls.Validation), written from the plug-in's calls only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JetBrains.ActionManagement;
using JetBrains.Util;
using JetBrains.Util.DataStructures.TreeModel;

namespace JetBrains.UI.Shell
{
  /// <summary>
  /// Messages are printed as "[message] caption: text". A dialog is shown when the host has a display and is not
  /// in batch mode; in batch mode its title and its controls' texts are printed and it is closed with OK.
  /// </summary>
  public static class WindowUtil
  {
    public static bool BatchMode = true;
    public static DialogResult MessageBoxAnswer = DialogResult.OK;

    public static DialogResult ShowMessageBox(string text, string caption)
    {
      return ShowMessageBox(text, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
    }

    public static DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
      Console.WriteLine("[message] {0}: {1}", caption, text);
      // Any buttons but OK give the preset MessageBoxAnswer without asking anyone, where the host
      // shows the box and returns the button the user pressed.
      return buttons == MessageBoxButtons.OK ? DialogResult.OK : MessageBoxAnswer;
    }

    public static DialogResult ShowDialog(Form form)
    {
      if (!BatchMode) return form.ShowDialog();
      PrintForm(form);
      return DialogResult.OK;
    }

    public static void PrintForm(Control form)
    {
      Console.WriteLine("[dialog] {0}", form.Text);
      PrintControls(form, "  ");
    }

    /// <summary>Sets a control under the parent by its name: a check box's state, a list's item (by text or index) or a text; "click" clicks a button.</summary>
    public static bool SetValue(Control parent, string controlName, string value)
    {
      Control[] found = parent.Controls.Find(controlName, true);
      if (found.Length == 0) return false;
      Control control = found[0];
      if (control is Button && value == "click")
        typeof (Button).GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
      else if (control is CheckBox) ((CheckBox) control).Checked = bool.Parse(value);
      else if (control is ComboBox && ((ComboBox) control).DropDownStyle == ComboBoxStyle.DropDownList)
      {
        var combo = (ComboBox) control;
        int index = combo.Items.Cast<object>().ToList().FindIndex(i => Convert.ToString(i) == value);
        combo.SelectedIndex = index >= 0 ? index : int.Parse(value);
      }
      else control.Text = value.Replace("\\n", Environment.NewLine);
      return true;
    }

    public static void PrintControls(Control parent, string indent)
    {
      foreach (Control control in parent.Controls.Cast<Control>().OrderBy(c => c.TabIndex))
      {
        string value = control is CheckBox ? ((CheckBox) control).Checked.ToString()
          : control is ComboBox && ((ComboBox) control).DropDownStyle == ComboBoxStyle.DropDownList && ((ComboBox) control).SelectedIndex >= 0 ? Convert.ToString(((ComboBox) control).SelectedItem)
          : control.Text;
        if (!string.IsNullOrEmpty(value) || control.Controls.Count == 0)
          Console.WriteLine("{0}{1} {2}: {3}", indent, control.GetType().Name, control.Name, (value ?? string.Empty).Replace("\r", "").Replace("\n", "\\n"));
        if (!(control is ComboBox) && !(control is TextBoxBase)) PrintControls(control, indent + "  ");
      }
    }
  }
}

namespace JetBrains.UI.Options
{
  public interface IOptionsPage
  {
    Control Control { get; }
    string Id { get; }
    void OnActivated(bool activated);
    bool ValidatePage();
    bool OnOk();
  }

  public interface IOptionsDialog
  {
    IDataContext DataContext { get; }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class OptionsPageAttribute : Attribute
  {
    public OptionsPageAttribute(string id, string title, string image) { Id = id; Title = title; Image = image; }
    public string Id { get; private set; }
    public string Title { get; private set; }
    public string Image { get; private set; }
    public string ParentId { get; set; }
    public double Sequence { get; set; }
    public string[] SupportedEditions { get; set; }
  }
}

namespace JetBrains.UI.RichText
{
  public class RichText
  {
    public RichText(string text) { Text = text; }
    public string Text { get; private set; }
    public static readonly RichText Empty = new RichText(string.Empty);
    public static implicit operator RichText(string text) { return new RichText(text); }
    public override string ToString() { return Text; }
  }
}

namespace JetBrains.UI.Interop
{
  public class EitherControl : IDisposable
  {
    public EitherControl(Control control) { Control = control; }
    public Control Control { get; private set; }
    public static implicit operator EitherControl(Control control) { return new EitherControl(control); }
    public void Dispose() { }
  }
}

namespace JetBrains.UI.Application
{
  public class UIApplicationShell
  {
    public static readonly UIApplicationShell Instance = new UIApplicationShell();
    /// <summary>
    /// Always null in this stub, where the host gives its main window; a dialog parented to it here
    /// gets no owner.
    /// </summary>
    public IWin32Window MainWindow { get { return null; } }
  }
}

namespace JetBrains.UI.TreeView
{
  public class TreeModelViewNode
  {
    public TreeModelViewNode(TreeModelNode modelNode) { ModelNode = modelNode; }
    public TreeModelNode ModelNode { get; private set; }
  }

  public class TreeModelPresentableView
  {
    public TreeModelPresentableView(TreeModel model) { Model = model; }
    public TreeModel Model { get; private set; }
    public event EventHandler UpdateStarted;
    public event EventHandler UpdateFinished;
    protected void OnUpdate() { if (UpdateStarted != null) UpdateStarted(this, EventArgs.Empty); if (UpdateFinished != null) UpdateFinished(this, EventArgs.Empty); }
  }

  public class TreeModelViewChecked : TreeModelPresentableView
  {
    private readonly Dictionary<TreeModelNode, CheckState> states = new Dictionary<TreeModelNode, CheckState>();
    public TreeModelViewChecked(TreeModel model) : base(model) { Nodes = model.Nodes.Select(n => new TreeModelViewNode(n)).ToList(); }
    public TreeModelViewChecked(TreeModel model, object descriptor) : this(model) { }
    public IEnumerable<TreeModelViewNode> IterateForward(Func<TreeModelViewNode, bool> filter) { return Nodes.Where(filter); }
    public TreeModelNode ViewToModel(TreeModelViewNode node) { return node.ModelNode; }
    public void SetNodeState(TreeModelNode node, CheckState state) { states[node] = state; }
    public CheckState GetNodeState(TreeModelViewNode node) { CheckState state; return states.TryGetValue(node.ModelNode, out state) ? state : CheckState.Checked; }
    public List<TreeModelViewNode> Nodes;
  }
}

namespace JetBrains.UI.PopupMenu
{
  public interface IMenuItemDescriptor
  {
    object Item { get; }
  }

  public class MenuItemDescriptor : IMenuItemDescriptor
  {
    public MenuItemDescriptor(object item) { Item = item; }
    public object Item { get; private set; }
  }
}

namespace JetBrains.CommonControls.Validation
{
  using JetBrains.UI.RichText;

  public enum ValidatorSeverity { Error, ERROR = Error, Warning, WARNING = Warning }

  public interface IValidator
  {
    Control Control { get; }
    ValidatorSeverity Severity { get; }
    /// <summary>True when the control's state passes.</summary>
    bool IsValid();
    RichText Message { get; }
  }

  public interface IValidatorProvider
  {
    IEnumerable<IValidator> Validators { get; }
  }

  public class PredicateValidator : IValidator
  {
    private readonly Func<RichText> message;
    private readonly Func<bool> predicate;

    public PredicateValidator(Control control, ValidatorSeverity severity, Func<RichText> message, Func<bool> predicate)
    {
      Control = control;
      Severity = severity;
      this.message = message;
      this.predicate = predicate;
    }

    public PredicateValidator(Control control, ValidatorSeverity severity, RichText message, Func<bool> predicate)
      : this(control, severity, () => message, predicate) { }

    public Control Control { get; private set; }
    public ValidatorSeverity Severity { get; private set; }
    public RichText Message { get { return message(); } }
    public bool IsValid() { return predicate(); }
  }

  public class TextValidator : PredicateValidator
  {
    public TextValidator(Control control, ValidatorSeverity severity, RichText message, Predicate<string> predicate)
      : base(control, severity, message, () => predicate(control.Text)) { }
  }

  public static class ValidatorFactory
  {
    public static IValidator CreateTextValidator(Control control, ValidatorSeverity severity, string message, Predicate<string> predicate)
    {
      return new TextValidator(control, severity, message, predicate);
    }
  }

  /// <summary>A validation rule on a page's control field; the host builds its validator for the control.</summary>
  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
  public abstract class ValidationAttribute : Attribute
  {
    protected ValidationAttribute(string message, ValidatorSeverity severity) { Message = message; Severity = severity; }
    public string Message { get; private set; }
    public ValidatorSeverity Severity { get; private set; }
    public abstract IValidator BuildValidator(Control control, object host);
  }

  public class TextNotEmptyAttribute : ValidationAttribute
  {
    public TextNotEmptyAttribute(string message, ValidatorSeverity severity) : base(message, severity) { }
    public override IValidator BuildValidator(Control control, object host) { return ValidatorFactory.CreateTextValidator(control, Severity, Message, text => !string.IsNullOrEmpty(text)); }
  }

  public class TextIsValidNameAttribute : ValidationAttribute
  {
    public TextIsValidNameAttribute(string message, ValidatorSeverity severity) : base(message, severity) { }
    public override IValidator BuildValidator(Control control, object host)
    {
      return ValidatorFactory.CreateTextValidator(control, Severity, Message,
        text => !string.IsNullOrEmpty(text) && (char.IsLetter(text[0]) || text[0] == '_') && text.All(c => char.IsLetterOrDigit(c) || c == '_'));
    }
  }

  public interface IControlListener
  {
    Control Control { get; }
    event EventHandler<EventArgs<IControlListener>> ControlStateChanged;
  }

  public interface IControlListenerProvider
  {
    IControlListener CreateListener(Control control);
  }

  public static class ControlListenerFactory
  {
    private static readonly List<IControlListenerProvider> providers = new List<IControlListenerProvider>();
    public static void RegisterProvider(IControlListenerProvider provider) { providers.Add(provider); }

    /// <summary>A listener for the control from the first provider that has one.</summary>
    public static IControlListener CreateListener(Control control)
    {
      foreach (IControlListenerProvider provider in providers)
      {
        IControlListener listener = provider.CreateListener(control);
        if (listener != null) return listener;
      }
      return null;
    }
  }
}

namespace JetBrains.UI.Validation
{
  using JetBrains.CommonControls.Validation;
  using JetBrains.UI.RichText;

  public class PredicateValidatorReentrantSafe : PredicateValidator
  {
    public PredicateValidatorReentrantSafe(Control control, ValidatorSeverity severity, Func<RichText> message, Func<bool> predicate)
      : base(control, severity, message, predicate) { }
  }
}
