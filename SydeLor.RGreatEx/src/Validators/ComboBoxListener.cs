/*
 * Adapts a WinForms ComboBox to IControlListener. Text, selected-index and selected-value changes
 * are all forwarded as ControlStateChanged, with the listener itself as the event payload. A
 * single user action may raise more than one of these events.
 */
using System;
using System.Windows.Forms;
using JetBrains.CommonControls.Validation;
using JetBrains.Util;

namespace SydeLor.RGreatEx.Validators
{
  internal class ComboBoxListener : IControlListener
  {
    private readonly ComboBox comboBox_;

    public ComboBoxListener(ComboBox comboBox) 
    {
      comboBox_ = comboBox;
      // The same handler serves all three events, so each one produces its own notification.
      comboBox.TextChanged += OnComboBoxChanged;
      comboBox.SelectedIndexChanged += OnComboBoxChanged;
      comboBox.SelectedValueChanged += OnComboBoxChanged;
    }

    private event EventHandler<EventArgs<IControlListener>> controlStateChanged_;

    public event EventHandler<EventArgs<IControlListener>> ControlStateChanged 
    {
      add 
      {
        controlStateChanged_ += value;
      }

      remove 
      {
        controlStateChanged_ -= value;
      }
    }

    public Control Control 
    {
      get 
      {
        return comboBox_;
      }
    }

    private void OnComboBoxChanged(object sender, EventArgs e)
    {
      // Skips raising the event when nothing is subscribed.
      if (controlStateChanged_ != null)
        controlStateChanged_(this, new EventArgs<IControlListener>(this));
    }
  }
}
