/*
 * Provides the Go toolbar button that runs a search on a job list document window. The button's
 * Click handler and the nested command's PerformAsync both await DocumentWindowjobList.Search.
 * Both pass any exception to ServerCommandBase.HandleServerException. The button is enabled only
 * while a current server name is known.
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
using Selmerel.UserInterface.EventHandlers;
using Selmerel.WindowsControls;


namespace Selmerel.ServerManager
{
	public class ToolbarButtonShowSearchResults : WPFBarButtonCommand, IToolbarControl
	{
        /// <summary>
        /// Command returned by Command; it holds this button so PerformAsync can reach its window.
        /// </summary>
        readonly ToolbarButtonJobSearchResults? _toolbarButtonJobSearchResults;

        public ToolbarButtonShowSearchResults(DocumentWindowJobListWPF window)
            : base("Views", "Go", Localizable.Menu.Go)
        {
            _toolbarButtonJobSearchResults = new ToolbarButtonJobSearchResults(this);
			Category = "Views";
			Text = Localizable.Menu.Go;
			Image = IconManager.GetImage("SearchResults");
            Click += ToolbarButtonSearch_Click;
            ToolTipEnabled = true;
			ToolTipText = Localizable.Menu.ShowSearchResults;
			DocumentWindowjobList = window;
        }

        DocumentWindowJobListWPF DocumentWindowjobList { get; }

        #region Properties

        /// <summary>
        /// Assignment is rejected; the nested command is the only one exposed.
        /// </summary>
        public override ICommand? Command
		{ 
			get
			{
				return _toolbarButtonJobSearchResults;

			}
			set
            {
                throw new NotSupportedException();
            }
        }

		public override void SetEnabled()
		{
            Enabled = !IsServerDown();
        }

		#endregion


		#region Methods

		/// <summary>
		/// An async void event handler, so exceptions must be caught here because none can reach
		/// the caller.
		/// </summary>
		async void ToolbarButtonSearch_Click(object sender, SelmerelBarCommandLinkEventArgs e)
		{
			try
			{
				await DocumentWindowjobList.Search();
			}
			catch (Exception ex)
			{
				ServerCommandBase.HandleServerException(ex);
			}
		}

		#endregion


        #region Common Methods

        /// <summary>
        /// True when the client, current server, server info or server name is null.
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

        class ToolbarButtonJobSearchResults : ServerCommandBase
		{
			readonly ISelmerelBarButtonCommand? _barButtonCommand;

			public ToolbarButtonJobSearchResults(ISelmerelBarButtonCommand barButtonCommand)
			{
				_barButtonCommand = barButtonCommand;
				IsAsync = true;
			}

            protected override async Task PerformAsync()
			{
				try
				{
					// The pattern match gives access to the private DocumentWindowjobList
					// property; for any other button type, nothing happens.
					if (_barButtonCommand is ToolbarButtonShowSearchResults obj)
					{
						await obj.DocumentWindowjobList.Search();
					}
				}
				catch (Exception ex)
				{
					ServerCommandBase.HandleServerException(ex);
				}
			}
		}
	}
}
