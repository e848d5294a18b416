/*
 * A user control with a deployment list above a settings editor: picking a list item loads it into
 * the editor, and the Command methods add, save, delete or reload. Save and delete act on the
 * editor's current instance and do not reload the list.
 */
using Selmerel.Core;
using Selmerel.SchedulerUI;
using System;
using System.Threading.Tasks;

namespace Selmerel.WindowsControls.ScheduleUI
{
    public partial class Deployment2Control : BaseUserControl
    {
        public Deployment2Control()
        {
            InitializeComponent();
            // Subscribed after InitializeComponent, because the list control exists only from
            // then.
            deployment2ListControl.OnItemSelected += ItemSelected;
            deployment2SettingsControl.CreateNew();
        }

        protected override async void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The toolbars are built before the await, so they are in place while the list loads.
            BuildToolbars();

            // This runs on the UI thread; OnLoad returns to its caller while the list is still loading.
            await deployment2ListControl.RefreshViewAsync();
        }

        private void ItemSelected(Deployment2 deployment)
        {
            deployment2SettingsControl.CurrentInstance = deployment;
        }

        public void CommandAddNew()
        {
            deployment2SettingsControl.CreateNew();
        }

        public async Task CommandSaveAsync()
        {
            await ServerAsync.DeployAsync(deployment2SettingsControl.CurrentInstance);
        }

        public async Task CommandDeleteAsync()
        {
            // Deletion goes by the Id of the instance shown in the editor.
            await ServerAsync.DeleteDeployment2Async(deployment2SettingsControl.CurrentInstance.Id);
        }

        public async Task CommandRefreshAsync()
        {
            await deployment2ListControl.RefreshViewAsync();
        }

        private void BuildToolbars()
        {
            var toolbarBuilder = new Deployment2ToolbarBuilder(this);
            // selmerelToolbar2 sits above the settings editor; selmerelToolbar1 is docked at the
            // top of the whole control.
            toolbarBuilder.BuildSettingsToolbar(selmerelToolbar2);
            toolbarBuilder.BuildToolbar(selmerelToolbar1);
        }
    }
}
