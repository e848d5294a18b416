/*
 * Toolbar combo box that lists every description of an enum type. Its enabled state follows a
 * linked command. The constructor files the combo under the report-mining category, names it after
 * the descriptor's type and fills its items immediately.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.WrapperContainers.Commands;
using System;

namespace Selmerel.TransferControls.TextReport
{
	public abstract class TextReportCommandEnumComboBoxBase :
		UiBarComboBoxCommand,
		IToolBarButton
	{
		private ICommand _Command;
		protected Type EnumType;

		protected TextReportCommandEnumComboBoxBase(ICommand command, Type enumType, LocalizableCommand locCommand) :
			base(
				Localizable.Strings.ReportMining,
				locCommand.GetType().Name,
				locCommand.MenuItemText, -1)
		{
			_Command = command;
			Width = 100;
			Style = SelmerelBarComboBoxCommandStyle.Normal;
			// EnumType must be assigned before FillItems, because FillItems reads it to get the
			// descriptions.
			EnumType = enumType;

			FillItems();
		}

		ICommand IToolBarButton.Command
		{
			get => _Command;
			set => _Command = value;
		}

		/// <summary>
		/// Copies the linked command's IsAllowed into the combo, so _Command must be non-null when
		/// the toolbar calls this.
		/// </summary>
		void IToolBarButton.SetEnabled()
		{
			base.Enabled = _Command.IsAllowed;
		}

		protected void FillItems()
		{
			String[] descriptions = EnumProcessor.GetDescriptions(EnumType);
			Items.AddRange(descriptions);
		}

		void IToolBarButton.SetChecked()
		{
		}
	}
}
