/*
 * Provides a toolbar text box for searching a job list document window. Each value change copies
 * the box's text into the window's SearchText, and pressing Enter runs the window's Search.
 * Exceptions from both paths go to ServerCommandBase.HandleServerException. ICommand is aliased to
 * the Selmerel.Core type because System.Windows.Input, imported for KeyEventArgs, has its own
 * ICommand.
 */
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.IDE;
using System.Windows.Input;
using System;
using ICommand = Selmerel.Core.ICommand;


namespace Selmerel.ServerManager
{
	public class ToolbarSearchTextBox : WPFBarTextBoxCommand, IToolbarControl
	{
        /// <summary>
        /// Nested command returned by Command; it holds this text box.
        /// </summary>
        readonly ToolbarJobsSearchTextBox? _toolbarJobsSearchTextBox;

        public ToolbarSearchTextBox(DocumentWindowJobListWPF documentWindowjobList)
            : base("Views", "JobViews", Localizable.Menu.JobListViews, true)
        {
            _toolbarJobsSearchTextBox = new ToolbarJobsSearchTextBox(this);
            DocumentWindowjobList = documentWindowjobList;
            Category = "Views";
            Text = Localizable.Menu.SearchJobs;
            ControlValueChanged += ToolbarSearchTextBox_ControlValueChanged;
            ToolTipEnabled = true;
            ToolTipText = Localizable.Menu.SearchJobsByIdOrParentJobId;
        }

        DocumentWindowJobListWPF DocumentWindowjobList { get; }

        #region Properties

        /// <summary>
        /// The setter throws; only the nested command is exposed.
        /// </summary>
        public override ICommand? Command
		{
			get
			{
				return _toolbarJobsSearchTextBox;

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
		
        /// <summary>
        /// Runs the search only; SearchText is set by the value-change handler, not here.
        /// </summary>
        public override async void HandleEnterKey(KeyEventArgs e)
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

		#region Methods

		/// <summary>
		/// Any exception from storing the text is routed to the shared server error handler.
		/// </summary>
		void ToolbarSearchTextBox_ControlValueChanged(object sender, EventArgs e)
		{
			try
			{
				SetJobListSearchText();
			}
			catch (Exception ex)
			{
				ServerCommandBase.HandleServerException(ex);
			}
		}

		/// <summary>
		/// Copies ControlValue as it is, so an empty or null value is passed through unchanged.
		/// </summary>
		void SetJobListSearchText()
		{
			DocumentWindowjobList.SearchText = ControlValue;
		}

		#endregion


        #region Common Methods

        /// <summary>
        /// Returns true if any step from the client down to the server name is null.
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
		/// Stores the text box but adds no behaviour.
		/// </summary>
		class ToolbarJobsSearchTextBox : ServerCommandBase
		{
			readonly ISelmerelBarTextBoxCommand? _barTextBoxCommand;		

			public ToolbarJobsSearchTextBox(ISelmerelBarTextBoxCommand barTextBox) 
			{
				_barTextBoxCommand = barTextBox;		
			}
		}
	}
}
