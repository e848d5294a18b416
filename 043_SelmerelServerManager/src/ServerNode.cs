/*
 * Tree node for one server connection whose image shows whether the server is listening and its
 * monitoring status. SetTextAndToolTipText moves the call onto the tree's UI thread, ignores
 * unchanged values, then stores the new ones and refreshes the image.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;

namespace Selmerel.ServerManager
{
	public class ServerNode : BaseNode
	{
		public ServerMonitoringStatus Status;
		private ServerConnection _Connection;
		private delegate void TextAndToolTipTextSetter(string text, string tooltiptext, ServerMonitoringStatus status);

		public ServerNode(ServerConnection connection) : base(connection.ToString())
		{
			Connection = connection;
			AssignImages();
		}

		public bool IsServerListening { get; set; }

		public ServerConnection Connection
		{
			get => _Connection;
			private set
			{
				_Connection = value;

				// A connection to the in-process host is marked running and listening from the
				// start; other hosts keep the default status until SetTextAndToolTipText changes
				// it.
				if (Connection != null && Connection.Host == ServerConstants.InprocServerName)
				{
					Status = ServerMonitoringStatus.Running;
					IsServerListening = true;
				}
			}
		}

		protected override void AssignImagesImp()
		{
            // A newly built node is not yet in a tree, so the call from the constructor sets no
            // image.
            if (TreeView == null)
            {
                return;
            }

            if (Environment.HasShutdownStarted || JaldaLinContext.TerminationRequested)
            {
                return;
            }

			if (Connection == null)
			{
				return;
			}

			if (Connection.Host == ServerConstants.InprocServerName)
			{
				SelectedImageKey = ImageKey = ServerConstants.InprocServerName;
				return;
			}

			// Only a listening server with Running status gets the running image. Listed failure
			// and transition states get the error image. Other states, or a server that is not
			// listening, get the stopped image.
			SelectedImageKey = ImageKey = IsServerListening
				? Status switch
				{
					ServerMonitoringStatus.Running => Strings.ServerRunning,
					ServerMonitoringStatus.WindowsServiceUnhandledException => Strings.ServerError,
					ServerMonitoringStatus.WindowsServiceStarting => Strings.ServerError,
					ServerMonitoringStatus.WindowsServiceStopped => Strings.ServerError,
					ServerMonitoringStatus.Stopped => Strings.ServerError,
					ServerMonitoringStatus.WindowsServiceStopping => Strings.ServerError,
					_ => Strings.ServerStopped
				}
				: Strings.ServerStopped;
		}

		public void SetTextAndToolTipText(string text, string tooltipTtext, ServerMonitoringStatus status)
		{
			// A call from another thread runs again, synchronously, on the thread that owns the
			// tree.
			if (TreeView?.InvokeRequired ?? false)
			{
				TreeView?.Invoke(new TextAndToolTipTextSetter(SetTextAndToolTipText), text, tooltipTtext, status);
				return;
			}

			if (Text == text && ToolTipText == tooltipTtext && Status == status)
			{
				return;
			}

            if (TreeView == null || JaldaLinContext.TerminationRequested)
            {
                return;
            }

            Text = text;
			ToolTipText = tooltipTtext;
			Status = status;
			AssignImages();
		}
	}
}
