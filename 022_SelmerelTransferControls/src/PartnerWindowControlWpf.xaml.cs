/*
 * Editor for an EdiPartner that shows a dialect selector and swaps in a settings panel for the
 * chosen EDI dialect. RefreshView loads the partner's dialect into the combo box and builds the
 * panel. A later user selection reaches the same ShowDialectTrendSetting routine through the
 * SelectionChanged handler. That routine writes the new dialect back to the partner and replaces
 * its dialect settings. The shared _refresh flag keeps combo changes made during refresh from
 * being handled as user edits.
 */
#region

#region

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Edi;
using Selmerel.Localization;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;
using Button = System.Windows.Controls.Button;
using Label = System.Windows.Controls.Label;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;

#endregion

#endregion

namespace Selmerel.TransferControls
{
	public partial class PartnerWindowControlWpf : BaseControl_WPF
	{
		/// <summary>
		/// Set to True if refreshing GUI. It disables some events
		/// </summary>
		bool _refresh;

		public PartnerWindowControlWpf()
		{
			InitializeComponent();
			EnumComboBoxDialects.SelectionChanged += EnumComboBoxDialects_SelectedIndexChanged;
		}

		#region Properties

		EdiPartner Partner
		{
			get { return CurrentInstance as EdiPartner; }
			set { CurrentInstance = value; }
		}

		#endregion

		#region Events

		private void EnumComboBoxDialects_SelectedIndexChanged(object sender, EventArgs e)
		{
			//Do not proceed if it comes from refresh
			if (_refresh)
				return;

			ShowDialectTrendSetting();
		}

		#endregion

		#region Overrides

		protected override void RefreshView()
		{
			// Set before the combo box is touched, so SelectionChanged events raised by assigning
			// EnumType and CurrentEnumValue are ignored; it is cleared at the end.
			_refresh = true;

			EnumComboBoxDialects.EnumType = typeof(EdiDialects);
			EnumComboBoxDialects.CurrentEnumValue = Partner.EdiDialectType;

			ShowDialectTrendSetting();

			// The child partner-info control is bound to the same instance, so both controls edit
			// one EdiPartner.
			PartnerInfoSettingsControl1.CurrentInstance = CurrentInstance;

			_refresh = false;
		}

		void ShowDialectTrendSetting()
		{
			PanelDialectDetails.Children.Clear();
			// The partner changes only when the combo differs from the stored dialect. For
			// example, switching from X12 to Edifact replaces DialectSetting with a new
			// EdifactSettings and drops the old settings, while the same dialect keeps them.
			if ((EdiDialects)EnumComboBoxDialects.CurrentEnumValue != Partner.EdiDialectType)
			{
				Partner.EdiDialectType = (EdiDialects)EnumComboBoxDialects.CurrentEnumValue;
				Partner.DialectSetting = Partner.EdiDialectType switch
				{
					EdiDialects.X12      => new X12Settings(),
					EdiDialects.Edifact  => new EdifactSettings(),
					EdiDialects.HL7      => new HL7Settings(),
					_                    => Partner.DialectSetting
				};
			}

			// A dialect outside the three handled ones falls back to the X12 settings control,
			// while the partner keeps its existing DialectSetting.
			BaseControl_WPF dialiSettingsControl = Partner.EdiDialectType switch
			{
				EdiDialects.X12           => new X12DialectSettingsControlWpf(),
				EdiDialects.Edifact       => new EdifactDialectSettingsControlWpf(),
				EdiDialects.HL7           => new Hl7DialectSettingsControlWpf(),
				_                         => new X12DialectSettingsControlWpf()
			};
			dialiSettingsControl.CurrentInstance = Partner.DialectSetting;
			PanelDialectDetails.Children.Add(dialiSettingsControl);
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			GroupBoxDialect.Header = Localizable.Controls.EdiPartner_Dialect_Text;
			Label1.Content         = Localizable.Controls.EdiPartner_DialectLabel_Text;
		}

		#endregion
	}
}
