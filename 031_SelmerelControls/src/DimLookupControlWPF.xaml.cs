/*
 * Editor panel for a lookup data-flow item. The constructor hides the group box and gives the
 * row-identification combo box the DimLookupCurrentRowIdentification enum, and each view refresh
 * passes the edited Action to the embedded lookup control.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
	/// <summary>
	/// Interaction logic for DimLookupControlWPF.xaml
	/// </summary>
	public partial class DimLookupControlWPF : BaseDataFlowItemEditorControlWPF
	{
		public DimLookupControlWPF()
		{
			InitializeComponent();

            // The group box starts collapsed and nothing in this class shows it again, though
            // LocalizeStrings still sets its header.
            groupBox1.Visibility = Visibility.Collapsed;

            FillComboBox();
		}

		private void FillComboBox()
		{
			enumComboBoxCurrentRowIdentificationType.EnumType = typeof(DimLookupCurrentRowIdentification);
		}

        private void EnumComboBoxCurrentRowIdentificationType_SelectedIndexChanged(object sender,EventArgs e)
        {
      
        }

		protected override void RefreshView()
		{
			base.RefreshView();

			// The embedded DatabaseLookupControl receives the same Action reference as this panel,
			// once the base refresh has run.
			DatabaseLookupControl.Action = Action;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            this.groupBox1.Header = Selmerel.Localization.Localizable.Controls.DimLookup;

            label1.Content = Selmerel.Localization.Localizable.Controls.CurrentRowIdentificationType2;
        }
    }
}
