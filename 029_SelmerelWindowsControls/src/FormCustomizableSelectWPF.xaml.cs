/*
 * Hosts the select control in a dialog, loads the given items into it and passes SelectedItems
 * straight through. When the dialog is closing with a true result, the control's OkToProceed check
 * must pass. Otherwise the result is reset, a message is shown and the close is cancelled.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls;

public partial class FormCustomizableSelectWPF
{
  public FormCustomizableSelectWPF(IEnumerable<ISelectableItem> items)
  {
    InitializeComponent();

    Closing += OnFormClosing;
    Icon = IconManager.GetIcon(Localizable.Images.DataVault);
    _entitySelectControl.Items = items.ToList();
  }

  public IEnumerable<ISelectableItem> SelectedItems
  {
    get => _entitySelectControl.SelectedItems;
    set => _entitySelectControl.SelectedItems = value;
  }

  private void OnFormClosing(object sender, CancelEventArgs e)
  {
    if (DialogResult == true && !_entitySelectControl.OkToProceed())
    {
      DialogResult = null;
      InfoBoxWPF.ShowMessage(Localizable.Messages.AtLeastOneEntityTypeMustBeSelected.Text);
      e.Cancel = true;
    }
  }
}
