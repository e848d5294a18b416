/*
 * Drives a toolbar combo box that picks the severity used to filter a server event list. FillCombo
 * lists the ServerEventSeverity names alphabetically and selects the first one. A user selection
 * parses the name back into the enum, stores it on the event filter and reloads the list. System
 * and Fatal are mapped onto each other: selecting System stores Fatal, and Reset with Fatal
 * selects the System entry. _ModifiedByRefresh suppresses the handler during programmatic
 * selections.
 */
using System;
using System.Linq;
using Selmerel.BaseControls.Common;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces;


namespace Selmerel.ServerManager
{
	public class ToolBarButtonSeverityCombo : WPFBarComboBoxCommand, IToolbarControl
	{
		/// <summary>
		/// Command object returned by Command; it is built once around this combo.
		/// </summary>
		readonly ToolbarSeverityCombo? _toolbarSeverityCombo;

		/// <summary>
		/// FillCombo runs after the handler is attached; it raises the flag itself, so the initial
		/// selection does not run a filter.
		/// </summary>
		public ToolBarButtonSeverityCombo(ServerEventsListControlWPF serverEventsListControl)
			: base("ServerLog", "SeverityCombo", Localizable.Menu.Severity, true)
		{
			_toolbarSeverityCombo = new ToolbarSeverityCombo(this);
			ServerEventsListControl = serverEventsListControl;
			Category = "Views";
			Text = Localizable.Menu.Severity;
			Style = UserInterface.Enums.SelmerelBarComboBoxCommandStyle.Normal;
			SelectedItemChanged += combo_SelectedIndexChanged;
			ToolTipEnabled = true;
			ToolTipText = Localizable.Menu.Severity;
			FillCombo();
		}

        ServerEventsListControlWPF ServerEventsListControl { get; }
        #region Properties

        /// <summary>
        /// Assignment throws NotSupportedException; only the nested command is exposed.
        /// </summary>
        public override ICommand? Command
		{
			get
			{
				return _toolbarSeverityCombo;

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

		#region Methods

		/// <summary>
		/// Names are sorted as strings, not by enum value, so index 0 is whichever name sorts
		/// first.
		/// </summary>
		void FillCombo()
		{
            EnumProcessor.GetNames(typeof(ServerEventSeverity))
                .OrderBy(d=> d)
                .ToArray()
                .ForEach(name => Items.Add(name));
			
			_ModifiedByRefresh = true;
			SelectedIndex = 0;
			_ModifiedByRefresh = false;
		}

		async void combo_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// Ignores selections made by FillCombo and Reset.
				if (_ModifiedByRefresh)
					return;

				var combo = (ISelmerelBarComboBoxCommand)sender;
				// Parses the displayed name back to the enum. Example: the item "System" parses to
				// System and is then stored as Fatal.
				var severity = (ServerEventSeverity) EnumProcessor.Parse(typeof(ServerEventSeverity), combo.SelectedItem.ToString());
				if (severity == ServerEventSeverity.System)
                {
					ServerEventsListControl.ServerEventFilter.Severity = ServerEventSeverity.Fatal;
                }
				else
                {
					ServerEventsListControl.ServerEventFilter.Severity = severity;
				}
					
                // Existing rows are dropped before ApplyFilterAsync reloads the list under the new
                // severity.
                ServerEventsListControl.ServerEventLists.Clear();
                await ServerEventsListControl.ApplyFilterAsync(true);
			}
			catch (Exception ex)
			{
				ServerCommandBase.HandleServerException(ex);
			}
		}

		/// <summary>
		/// Selects the entry matching severity without re-filtering; a name not present in Items
		/// leaves the selection as it was.
		/// </summary>
		public void Reset(ServerEventSeverity severity)
		{
			_ModifiedByRefresh = true;
			var tempSeverity = severity;

			// This reverses the handler's mapping, so a filter holding Fatal shows the System
			// entry.
			if (severity == ServerEventSeverity.Fatal)
			{
				tempSeverity = ServerEventSeverity.System;
			}
			
			var selected = EnumProcessor.GetName(typeof(ServerEventSeverity), tempSeverity);
			
			if (Items.Contains(selected))
			{
				SelectedIndex = Items.IndexOf(selected);

			}

			_ModifiedByRefresh = false;
		}
        #endregion

        #region Common Methods

        /// <summary>
        /// True when any link from the client down to the current server name is null.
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

        /// <summary>
        /// Nested command returned by Command; it stores the combo but defines nothing else.
        /// </summary>
        class ToolbarSeverityCombo : ServerCommandBase
		{
			readonly ISelmerelBarComboBoxCommand? _barComboBoxCommand;		

			public ToolbarSeverityCombo(ISelmerelBarComboBoxCommand barComboBox) 
			{
				_barComboBoxCommand = barComboBox;

			}
		}
	}
}
