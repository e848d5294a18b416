/*
 * Base for commands that mirror an enum-valued report setting in a toolbar combo box. Each read of
 * Enabled stores the subclass's CurrentValue in CurrentComboValue and writes its description into
 * the combo. A user change maps the chosen description back to an enum value and runs Perform.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.UserInterface.Interfaces.Commands;
using System;

namespace Selmerel.TransferControls.TextReport
{
	internal abstract class TextReportCommandComboWrapperBase : ReportMiningCommandBase
	{
		protected object CurrentComboValue;

		/// <summary>
		/// True only while SetComboValue writes to the combo. The change handler returns early
		/// during that time, so an update made by the code does not run Perform.
		/// </summary>
		private bool _Refresh;
		private readonly Type EnumType;

		protected TextReportCommandComboWrapperBase(LocalizableCommand locCommand, Type enumType)
		{
			Descriptor = locCommand;
			EnumType = enumType;
		}

		public TextReportCommandEnumComboBoxBase ComboBox { get; protected set; }

		protected void ComboBox_ControlValueChanged(object sender, EventArgs e)
		{
			if (_Refresh)
				return;
			ISelmerelBarComboBoxCommand cbCommand = (ISelmerelBarComboBoxCommand)sender;
			CurrentComboValue = EnumProcessor.GetValueForDescription(EnumType, cbCommand.ControlValue);
			Perform();
		}

		public override bool Enabled
		{
			get
			{
				if (!(IdeManager.Instance.SelectedDocument is DocumentWindowReportMiningWPF))
				{
					return false;
				}

				// This assignment runs on every Enabled query, so the combo is resynchronized with
				// the report each time the UI asks for the enabled state.
				SetComboValue(CurrentComboValue = CurrentValue);
				return base.Enabled;
			}
		}

		protected abstract object CurrentValue { get; }

		protected UdDocument TextReport
		{
			get
			{
				return ((DocumentWindowReportMiningWPF)IdeManager.Instance.SelectedDocument).TextReport;
			}
		}

		private void SetComboValue(object value)
		{
			_Refresh = true;
			string s = EnumProcessor.GetDescription(EnumType, value);
			if (s != ComboBox.ControlValue)
			{
				ComboBox.ControlValue = s;
				CurrentComboValue = value;
			}
			_Refresh = false;
		}
	}
}
