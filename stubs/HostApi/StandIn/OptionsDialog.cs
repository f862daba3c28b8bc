// Stand-in for the host: its options dialog, which shows the plug-in's [OptionsPage] pages under their parents.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JetBrains.ActionManagement;
using JetBrains.IDE;
using JetBrains.ProjectModel;
using JetBrains.UI.Options;
using JetBrains.UI.Shell;

namespace StandIn
{
  public class OptionsDialog : Form, IOptionsDialog
  {
    private readonly List<KeyValuePair<OptionsPageAttribute, IOptionsPage>> pages = new List<KeyValuePair<OptionsPageAttribute, IOptionsPage>>();
    private readonly Dictionary<IOptionsPage, Control> controls = new Dictionary<IOptionsPage, Control>();
    private readonly List<IOptionsPage> opened = new List<IOptionsPage>();
    private readonly TreeView tree = new TreeView { Dock = DockStyle.Left, Width = 200, HideSelection = false };
    private readonly Panel pagePanel = new Panel { Dock = DockStyle.Fill, AutoScroll = true };

    public OptionsDialog(IEnumerable<Type> pageTypes, ISolution solution)
    {
      var context = new DataContext();
      if (solution != null) context.SetData(DataConstants.SOLUTION, solution);
      DataContext = context;
      Text = "Options";
      ClientSize = new Size(680, 420);
      StartPosition = FormStartPosition.CenterScreen;

      foreach (Type type in pageTypes)
      {
        var attribute = (OptionsPageAttribute) type.GetCustomAttributes(typeof (OptionsPageAttribute), false)[0];
        var page = (IOptionsPage) Activator.CreateInstance(type, this);
        pages.Add(new KeyValuePair<OptionsPageAttribute, IOptionsPage>(attribute, page));
        controls[page] = page.Control;
      }
      pages.Sort((x, y) => x.Key.Sequence.CompareTo(y.Key.Sequence));

      foreach (var pair in pages.Where(p => !pages.Any(q => q.Key.Id == p.Key.ParentId)))
        tree.Nodes.Add(Node(pair));
      tree.ExpandAll();
      tree.AfterSelect += (sender, e) => Show((IOptionsPage) e.Node.Tag);

      var ok = new Button { Text = "OK", DialogResult = DialogResult.None, Width = 75 };
      var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Width = 75 };
      ok.Click += (sender, e) => { if (PressOk()) { DialogResult = DialogResult.OK; Close(); } };
      var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
      buttons.Controls.Add(cancel);
      buttons.Controls.Add(ok);
      Controls.Add(pagePanel);
      Controls.Add(tree);
      Controls.Add(buttons);
      AcceptButton = ok;
      CancelButton = cancel;
      if (tree.Nodes.Count > 0) tree.SelectedNode = tree.Nodes[0];
    }

    public IDataContext DataContext { get; private set; }

    public IEnumerable<IOptionsPage> Pages { get { return pages.Select(p => p.Value); } }

    private TreeNode Node(KeyValuePair<OptionsPageAttribute, IOptionsPage> pair)
    {
      var node = new TreeNode(pair.Key.Title) { Tag = pair.Value };
      foreach (var child in pages.Where(p => p.Key.ParentId == pair.Key.Id)) node.Nodes.Add(Node(child));
      return node;
    }

    private void Show(IOptionsPage page)
    {
      pagePanel.Controls.Clear();
      Control control = controls[page];
      control.Dock = DockStyle.Fill;
      pagePanel.Controls.Add(control);
      Open(page);
      page.OnActivated(true);
    }

    /// <summary>Validates the pages the user opened, then lets each save its values; false when a page refuses.</summary>
    public bool PressOk()
    {
      if (opened.Any(p => !p.ValidatePage())) return false;
      foreach (IOptionsPage page in opened) page.OnOk();
      return true;
    }

    private void Open(IOptionsPage page)
    {
      if (!opened.Contains(page)) opened.Add(page);
    }

    /// <summary>Prints each page, its title and its controls with their values.</summary>
    public void Print()
    {
      foreach (var pair in pages)
      {
        Control control = controls[pair.Value];
        Console.WriteLine("[page] {0} ({1}){2}", pair.Key.Title, pair.Value.Id, pair.Key.ParentId == null ? string.Empty : " under " + pair.Key.ParentId);
        WindowUtil.PrintControls(control, "  ");
      }
    }

    /// <summary>Clicks a button of a page by its name.</summary>
    public bool Click(string buttonName)
    {
      var found = pages.Select(pair => new { Page = pair.Value, Button = controls[pair.Value].Controls.Find(buttonName, true).OfType<Button>().FirstOrDefault() })
        .FirstOrDefault(f => f.Button != null);
      if (found == null) return false;
      Open(found.Page);
      found.Button.PerformClick();
      return true;
    }

    /// <summary>
    /// Sets a control of a page by its name ("page title/name" picks the page): a check box's state, a combo box's item
    /// or a text.
    /// </summary>
    public bool SetValue(string controlName, string value)
    {
      int slash = controlName.LastIndexOf('/');
      string title = slash < 0 ? null : controlName.Substring(0, slash);
      var pair = pages.FirstOrDefault(p => (title == null || p.Key.Title == title) && WindowUtil.SetValue(controls[p.Value], controlName.Substring(slash + 1), value));
      if (pair.Value == null) return false;
      Open(pair.Value);
      return true;
    }
  }
}
