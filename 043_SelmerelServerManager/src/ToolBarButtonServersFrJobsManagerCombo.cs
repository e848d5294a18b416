/*
 * Drives a toolbar combo box that narrows a job list to one server, or to one worker in cloud
 * deployments whose current package is QA or experimental. FillCombo first adds the ServerFilter
 * descriptions and then appends worker or server names. Picking an entry writes it into the job
 * list's filter and re-applies the filter; if applying fails, the previous value and selection are
 * restored. The inherited _ModifiedByRefresh flag is raised around every programmatic selection
 * change so the selection handler ignores those changes.
 */
using Selmerel.BaseControls.Common;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces;
using System;
using System.Linq;

namespace Selmerel.ServerManager
{
	public class ToolBarButtonServersFrJobsManagerCombo : WPFBarComboBoxCommand, IToolbarControl
	{
        /// <summary>
        /// Command object returned by the Command property; it is created once in the constructor
        /// and wraps this combo.
        /// </summary>
        readonly ToolbarJobsServerCombo? _toolbarJobsServerCombo;

		/// <summary>
		/// FillCombo runs last, after the job list control is stored, because the server branch of
		/// FillCombo reads JobInfoListControl.
		/// </summary>
		public ToolBarButtonServersFrJobsManagerCombo(JobInfoListControlWPF jobInfoListControl)
			: base("Servers", "Servers", Localizable.Menu.Servers, true)
		{
			_toolbarJobsServerCombo = new ToolbarJobsServerCombo(this);
			JobInfoListControl = jobInfoListControl;
			Style = UserInterface.Enums.SelmerelBarComboBoxCommandStyle.Normal;
            this.SelectedItemChanged += combo_SelectedIndexChanged;
			ToolTipEnabled = true;
			ToolTipText = Localizable.Menu.Servers;
			FillCombo();
		}

		public JobInfoListControlWPF JobInfoListControl { get; set; }

		#region Properties

		/// <summary>
		/// Exposes the nested command; assigning any other command throws NotSupportedException.
		/// </summary>
		public override ICommand? Command
		{
            get 
			{
				return _toolbarJobsServerCombo;
			}
			set
            {
                throw new NotSupportedException();
            }
        }

		/// <summary>
		/// The combo is enabled only while a current server with a non-null server name is known.
		/// </summary>
		public override void SetEnabled()
		{
			Enabled = !IsServerDown();
        }

		#endregion

        #region Methods

        /// <summary>
        /// Selects serverName if the list contains it and otherwise leaves the selection unchanged;
        /// the flag keeps the selection handler from re-filtering.
        /// </summary>
        public void Reset(string serverName)
        {
	        _ModifiedByRefresh = true;

			if (Items.Contains(serverName))
            {
				SelectedIndex = Items.IndexOf(serverName);
            }

			_ModifiedByRefresh = false;
		}

        public async void FillCombo()
        {
			Items.Clear();

			// Enum.GetValues yields values in ascending numeric order, so the first ServerFilter
			// value's description lands at index 0, and that is what the final reset selects.
			foreach (ServerFilter foo in Enum.GetValues(typeof(ServerFilter)))
			{
				Items.Add(foo.GetDescription());
			}

            try
            {
	            // This is the same condition as useWorkerFilter in the selection handler, so the
	            // names listed here match the filter field that the handler writes.
	            if (JaldaLinContext.IsCloudDeployment && JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
	            {
		            var workers = JaldaLinContext.MultiTenantServer?.GetAllWorkers()?.ToList();

		            // Distinct is applied to the worker objects before their names are sorted and
		            // added; a null worker list adds nothing.
		            workers?.Distinct()
			            .OrderBy(name => name.Name)
			            .ForEach(worker => Items.Add(worker.Name));

	            }
	            else
	            {
                    (await JobInfoListControl.ServerAsync.GetServerHealthInfosAsync())
                        .ForEach(info => Add(info.ServerName));
		            

	            }
            }
            catch (Exception)
			{
				//No need to show a message box here.
			}

			// Runs only after the awaited query has finished or failed, so the list is complete
			// when index 0 is selected; the flag stops this from starting a filter run.
			_ModifiedByRefresh = true;
			SelectedIndex = 0;
			_ModifiedByRefresh = false;
		}

		/// <summary>
		/// Handles user selection changes. Example, non-cloud case: choosing server "B" while the
		/// filter held "A" clears both filter fields, sets ServerName to "B" and applies the
		/// filter. If ApplyFilterAsync returns false, ServerName goes back to "A" and the combo
		/// reselects "A".
		/// </summary>
		async void combo_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// Programmatic changes from Reset, FillCombo and the rollback below stop here.
				if (_ModifiedByRefresh) return;

                var existingFilter = "";
                // Fixes, for the whole call, which filter field this combo controls, both for
                // saving the old value and for writing or restoring the new one.
                var useWorkerFilter = JaldaLinContext.IsCloudDeployment && JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental;
                
                if (useWorkerFilter)
                {
	                existingFilter = JobInfoListControl.JobListFilter.WorkerName;
                }
                else
                {
	                existingFilter = JobInfoListControl.JobListFilter.ServerName;
                }

                var combo = (ISelmerelBarComboBoxCommand)sender;
                // Both fields are cleared first so only the field chosen below can carry a value;
                // choosing the all-servers entry leaves neither field set.
                JobInfoListControl.JobListFilter.ServerName = "";
                JobInfoListControl.JobListFilter.WorkerName = "";

                if (combo.SelectedItem?.ToString() != ServerFilter.AllServers.GetDescription())
                {
	                if (useWorkerFilter)
	                {
		                JobInfoListControl.JobListFilter.WorkerName = combo.SelectedItem?.ToString();
	                }
	                else
	                {
		                JobInfoListControl.JobListFilter.ServerName = combo.SelectedItem?.ToString();
	                }
                }

				// The heading text is captured before filtering and written back afterwards,
				// whether or not the filter was applied.
				var naviagtionText = JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text;
                // A false result means the new filter was not applied, so the old field value and
                // its matching combo entry are restored.
                if (!await JobInfoListControl.ApplyFilterAsync(true))
				{
                    if (useWorkerFilter)
                    {
	                    JobInfoListControl.JobListFilter.WorkerName = existingFilter;
                    }
                    else
                    {
	                    JobInfoListControl.JobListFilter.ServerName = existingFilter;
                    }

                    _ModifiedByRefresh = true;
                    // An empty saved value means no server was being filtered, so the first entry
                    // is selected instead.
                    if (!string.IsNullOrEmpty(existingFilter)) 
						SelectedIndex = combo.Items.IndexOf(existingFilter);
					else
						SelectedIndex = 0;

					_ModifiedByRefresh = false;
                }

				JobInfoListControl.DocumentWindowJobList.jobInfoListControl.Heading.Text = naviagtionText;
            }
			catch (Exception ex)
			{
				ServerCommandBase.HandleServerException(ex);
			}

		}

		#endregion


		#region Common Methods

		/// <summary>
		/// Returns true when the client has no current server, no server info or no server name; a
		/// null anywhere along the chain counts.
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
        /// Command object exposed through Command; it keeps a reference to the owning combo but
        /// adds no members of its own.
        /// </summary>
        class ToolbarJobsServerCombo : ServerCommandBase
		{
			readonly ISelmerelBarComboBoxCommand? _barComboBoxCommand;		

			public ToolbarJobsServerCombo(ISelmerelBarComboBoxCommand barComboBox) 
			{
				_barComboBoxCommand = barComboBox;	
			}
		}
	}
}
