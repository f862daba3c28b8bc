/*
 * Connects a ComboBox to the validation framework's control listener. Typing text, selecting an
 * index or changing the selected value each raise ControlStateChanged, with the listener itself as
 * the payload.
 */
using System;
using System.Windows.Forms;
using JetBrains.CommonControls.Validation;
using JetBrains.DataFlow;
using SydeLor.Annotations;

namespace SydeLor.RGreatEx.UI {
  internal class ComboBoxListener : IControlListener {
    #region Fields

    private readonly ComboBox comboBox;
    public event EventHandler<EventArgs<IControlListener>> ControlStateChanged;

    #endregion

    #region Constructor

    public ComboBoxListener([NotNull] ComboBox comboBox) {
      if (comboBox == null)
        throw new ArgumentNullException("comboBox");

      this.comboBox = comboBox;
      comboBox.TextChanged += OnComboBoxChanged;
      comboBox.SelectedIndexChanged += OnComboBoxChanged;
      comboBox.SelectedValueChanged += OnComboBoxChanged;
    }

    #endregion

    #region IControlListener

    [NotNull]
    public Control Control {
      get { return comboBox; }
    }

    #endregion

    #region Event managers

    /// <summary>
    /// One user action can raise several of the three subscribed events, so subscribers may be
    /// notified more than once per change. With no subscribers, nothing is raised.
    /// </summary>
    private void OnComboBoxChanged(object sender, EventArgs e) {
      if (ControlStateChanged != null)
        ControlStateChanged(this, new EventArgs<IControlListener>(this));
    }

    #endregion
  }
}
