/*
 * Provides a toolbar text box for searching the server event list. Value changes write the text
 * into the list's ServerEventFilter.SearchText. Pressing Enter first runs the base Enter handling
 * and then re-applies the event filter. Exceptions from Enter go to
 * BaseUserControlWPF.HandleServerException, and those from value changes go to
 * ServerCommandBase.HandleServerException.
 */
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.IDE;
using System;
using System.Windows.Input;
using Selmerel.BaseControls;
using ICommand = Selmerel.Core.ICommand;

namespace Selmerel.ServerManager
{
	public class ToolbarSearchTextBoxForServerEvents : WPFBarTextBoxCommand, IToolbarControl
	{
		/// <summary>
		/// Nested command returned by Command; it shares its name with the job list text box class
		/// but is a separate private type.
		/// </summary>
		readonly ToolbarSearchTextBox? _toolbarSearchTextBox;

		public ToolbarSearchTextBoxForServerEvents(ServerEventsListControlWPF serverEventsListControl)
			: base("ServerLog", "ServerLogSearchBox", Localizable.Menu.ServerLogSearch, true)
		{
			_toolbarSearchTextBox = new ToolbarSearchTextBox(this);
			ServerEventsListControl = serverEventsListControl;
			Category = "Servers";
			Text = Localizable.Menu.SearchServerEvents;
			ControlValueChanged += ToolbarSearchTextBoxForServerEvents_ControlValueChanged;
			ToolTipEnabled = true;
			ToolTipText = Localizable.Menu.SearchServerEvents;
		}

        /// <summary>
        /// The base handling runs before the filter is re-applied, and outside the try block.
        /// </summary>
        public override async void HandleEnterKey(KeyEventArgs e)
        {
			base.HandleEnterKey(e);
	        try
	        {
                await ServerEventsListControl.ApplyFilterAsync(true);
	        }
	        catch (Exception ex)
	        {
                BaseUserControlWPF.HandleServerException(ex);
	        }
        }

        ServerEventsListControlWPF ServerEventsListControl { get; }
        #region Properties

        /// <summary>
        /// Assignment is rejected with NotSupportedException.
        /// </summary>
        public override ICommand? Command
		{
			get
			{
				return _toolbarSearchTextBox;

			}
			set
            {
                throw new NotSupportedException();
            }
        }

		/// <summary>
		/// Enabled only while a current server name is known.
		/// </summary>
		public override void SetEnabled()
		{
			Enabled = !IsServerDown();
		}

		#endregion

		void ToolbarSearchTextBoxForServerEvents_ControlValueChanged(object sender, EventArgs e)
		{
			try
			{
				// Only updates the filter; the results change when Enter or the Go button
				// re-applies it.
				ServerEventsListControl.ServerEventFilter.SearchText = ControlValue;
			}
			catch (Exception ex)
			{
				ServerCommandBase.HandleServerException(ex);
			}
		}

        #region Common Methods

        /// <summary>
        /// Any null link from the client down to the server name counts as down.
        /// </summary>
        protected bool IsServerDown()
        {
	        if (JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName == null)
	        {
                return true;
	        }

	        return false;
        }

        #endregion

        class ToolbarSearchTextBox : ServerCommandBase
		{
			readonly ISelmerelBarTextBoxCommand? _barTextBoxCommand;

			public ToolbarSearchTextBox(ISelmerelBarTextBoxCommand barTextBox)
			{
				_barTextBoxCommand = barTextBox;
			}
		}
	}
}
