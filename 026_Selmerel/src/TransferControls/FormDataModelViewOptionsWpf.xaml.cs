/*
 * Provides a dialog that edits data model view options for a diagram through an embedded options
 * control. The control's current options and hidden entity types are exposed for the caller after
 * OK.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for FormDataModelViewOptionsWpf.xaml
    /// </summary>
    public partial class FormDataModelViewOptionsWpf : OKCancelDialogFormWPF
    {
	    public DataModelViewOptions Modified => dataModelViewOptionsControl.Options;

        public IEnumerable<DataModelEntityType> HiddenEntityTypes => dataModelViewOptionsControl.HiddenEntityTypes;
       
        public  FormDataModelViewOptionsWpf(DiagramViewDataModelBaseWpf diagram)
        {
            InitializeComponent();
            dataModelViewOptionsControl.Diagram = diagram;
			Icon = IconManager.GetImage(Localizable.Images.ViewOptionsManager);
		}

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // OK proceeds only when the embedded control reports at least one entity type
            // selected. Otherwise a message is shown and the dialog stays open.
            if (dataModelViewOptionsControl.OkToProceed())
            {
                base.bitmapButtonOK_Click(sender, e);

                return;
            }
            
            InfoBoxWPF.ShowMessage(Localizable.Messages.AtLeastOneEntityTypeMustBeSelected.Text);
        }
    }
}
