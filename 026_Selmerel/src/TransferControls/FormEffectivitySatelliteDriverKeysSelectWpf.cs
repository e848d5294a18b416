/*
 * Dialog that lists a parent table's database fields so the user can choose driver keys for an
 * effectivity satellite; the choice is read back through SelectedFields. The constructor hands
 * parent.DbFields to the select control. OK closes the dialog only when that control's OkToProceed
 * check passes; otherwise a message asks for at least one field.
 */
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Collections.Generic;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for FormEffectivitySatelliteDriverKeysSelect.xaml
    /// </summary>
    public partial class FormEffectivitySatelliteDriverKeysSelectWpf : OKCancelDialogFormWPF
    {
        private EffectivitySatelliteDriverKeysSelectControlWpf FieldSelectControl => entitySelectControl;

        public IEnumerable<DbLayoutField> SelectedFields => FieldSelectControl.SelectedFields;

        public FormEffectivitySatelliteDriverKeysSelectWpf(DataModelItemDataEntityTable parent)
        {
            InitializeComponent();
            FieldSelectControl.Fields = parent.DbFields;
        }

        protected override void bitmapButtonOK_Click(object sender, System.EventArgs e)
        {
            if (entitySelectControl.OkToProceed())
            {
                base.bitmapButtonOK_Click(sender, e);
            }
            else
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.PleaseSelectAtLeastOneFieldAsDriverKey.Text);
            }
        }
    }
}
