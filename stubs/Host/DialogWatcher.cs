// The host program: answers the modal dialogs that a click opens (the plug-in shows some forms with Form.ShowDialog
// itself). Each dialog is printed, given the values asked for and closed by the button asked for (else cancelled).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JetBrains.UI.Shell;

public sealed class DialogWatcher : IDisposable
{
  private readonly Timer timer = new Timer { Interval = 200 };
  private readonly HashSet<Form> known;
  private readonly List<string> answers;

  private DialogWatcher(List<string> answers)
  {
    this.answers = answers;
    known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
    timer.Tick += delegate { Answer(); };
    timer.Start();
  }

  /// <summary>Answers: "control=value" sets a control, a bare name presses that button.</summary>
  public static DialogWatcher Answer(List<string> answers) { return new DialogWatcher(answers); }

  private void Answer()
  {
    Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !known.Contains(f) && f.Visible);
    if (form == null) return;
    known.Add(form);
    foreach (string answer in answers.Where(a => a.Contains("=")))
      WindowUtil.SetValue(form, answer.Substring(0, answer.IndexOf('=')), answer.Substring(answer.IndexOf('=') + 1));
    WindowUtil.PrintForm(form);
    // A message box draws its text itself (Mono keeps it in a field of its form).
    var text = form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
    if (text != null) Console.WriteLine("  {0}", text.GetValue(form));
    Button button = answers.Where(a => !a.Contains("=")).Select(a => form.Controls.Find(a, true).OfType<Button>().FirstOrDefault()).FirstOrDefault(b => b != null);
    Console.WriteLine("[dialog] {0}", button != null ? "press " + button.Name : "close");
    if (button != null) button.PerformClick();
    if (form.Visible && (button == null || form.Modal && form.DialogResult == DialogResult.None)) form.Close();
  }

  public void Dispose()
  {
    timer.Stop();
    timer.Dispose();
  }
}
