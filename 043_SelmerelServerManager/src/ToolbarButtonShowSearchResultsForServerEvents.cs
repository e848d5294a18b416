/*
 * Provides the Go toolbar button for the server event list. Unlike the job list variant, it
 * attaches no Click handler. Its work sits in the nested command's PerformAsync, which re-applies
 * the event list filter and routes exceptions to ServerCommandBase.HandleServerException. The
 * button is enabled only while a current server name is known.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.Core;
using System;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces;
using System.Threading.Tasks;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;

namespace Selmerel.ServerManager
{
	public class ToolbarButtonShowSearchResultsForServerEvents : WPFBarButtonCommand, IToolbarControl
	{
		/// <summary>
		/// Created in the constructor from both this button and the event list control.
		/// </summary>
		readonly ToolbarButtonSearchResults? _toolbarButtonShowResults;

		public ToolbarButtonShowSearchResultsForServerEvents(ServerEventsListControlWPF serverEventsListControl)
			: base("ServerLog", "ShowSearch", Localizable.Menu.Go)
		{
			_toolbarButtonShowResults = new ToolbarButtonSearchResults(this, serverEventsListControl);
			Category = "Servers";
			Text = Localizable.Menu.Go;
			Image = IconManager.GetImage("SearchResults");
			ToolTipEnabled = true;
			ToolTipText = Localizable.Menu.ShowSearchResults;
			ServerEventsListControl = serverEventsListControl;
		}

		public ServerEventsListControlWPF ServerEventsListControl { get; set; }

		#region Properties

		/// <summary>
		/// Assignment throws NotSupportedException; the nested command is the only one exposed.
		/// </summary>
		public override ICommand? Command
		{
			get
			{
				return _toolbarButtonShowResults;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Enabled only while IsServerDown finds a current server name.
		/// </summary>
		public override void SetEnabled()
		{
			Enabled = !IsServerDown();
		}

		#endregion

		/// <summary>
		/// A null anywhere from the client down to the server name counts as down.
		/// </summary>
		protected bool IsServerDown()
		{
			if (JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName == null)
			{
				return true;
			}

			return false;
		}

        class ToolbarButtonSearchResults : ServerCommandBase
        {
            readonly ISelmerelBarButtonCommand? _barButtonCommand;

            /// <summary>
            /// Event list whose filter PerformAsync re-applies; it is set once in the constructor.
            /// </summary>
            ServerEventsListControlWPF _serverEventsListControl;

            public ToolbarButtonSearchResults(ISelmerelBarButtonCommand barButtonCommand, ServerEventsListControlWPF serverEventsListControl)
            {
                _barButtonCommand = barButtonCommand;
                _serverEventsListControl = serverEventsListControl;
                IsAsync = true;
            }

            /// <summary>
            /// Any failure while re-applying the filter is handled here rather than passed back to
            /// the caller.
            /// </summary>
            protected override async Task PerformAsync()
            {
                try
                {
                    await _serverEventsListControl.ApplyFilterAsync(true);
                }
                catch (Exception ex)
                {
                    ServerCommandBase.HandleServerException(ex);
                }
            }
        }

	}

}
