/*
 * Menu and toolbar commands for creating REST projects and working with source control. Each class
 * sets its descriptor, icon and any shortcut in its constructor. Perform does the work, usually
 * through a dialog and then a Controller call. Enabled depends on Controller state: connect and
 * workspaces require no VcProvider, open-from-source-control and the explorer require one, and
 * add-to-source-control follows Controller.CanAddProjectToSourceControl.
 */
using System;
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio.Dock;
using QuaneniaSoftware.UIStudio;
using QuaneniaSoftware.UIStudio.Bars;
using Selmerel.Core;
using Selmerel.TransferControls;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using Selmerel.QueryEditor;
using Selmerel.IDE;
using System.Runtime.Versioning;
using Selmerel.Transfer;
using Selmerel.Localization;
using Selmerel.ServerManager;
using static Selmerel.Localization.Localizable;
using static Selmerel.Localization.Localizable;
using static Selmerel.Localization.Localizable;
using static Selmerel.Localization.Localizable;
using Selmerel.Core.Versioning;

namespace Selmerel.TransferControls
{
	#region New Rest Client Project

	/// <summary>
	/// Creates a REST client project file; bound to Ctrl+Shift+R.
	/// </summary>
	class ProjectCommandNewRestClientProject : ProjectCommandBase
	{
		public ProjectCommandNewRestClientProject()
		{
			Name = "NewRestClientProject";
			Descriptor = Commands.ProjectCommandNewRestClientProject;
			MenuImage = ToolbarImage = IconManager.GetImage(Images.Project16, ImageMode.Orange);
			ShortcutKeys.Add(
				Keys.R | 
				Keys.Control |
				Keys.Shift);
		}

		protected override void Perform()
		{
			// Asks for a REST project file to write, using the "ProjectFile" tag for the file
			// dialog.
			var fileName = GetFileToWrite(
				Strings.NewProjectFile,
				FileTypes.RestProjectFile,
				"ProjectFile", null);

			// A null or whitespace name, such as from a cancelled dialog, ends the command without
			// creating anything.
			if (string.IsNullOrWhiteSpace(fileName))
				return;

			Controller.CreateNewRestClientProject(fileName);
		}
	}

	#endregion

	#region New Rest Deployment Project

	/// <summary>
	/// Same flow as the client command but calls CreateNewRestApiProject; bound to Ctrl+Shift+D.
	/// </summary>
	class ProjectCommandNewRestDeploymentProject : ProjectCommandBase
	{
		public ProjectCommandNewRestDeploymentProject()
		{
			Name = "NewRestDeploymentProject";
			Descriptor = Commands.ProjectCommandNewRestDeploymentProject;
			MenuImage = ToolbarImage = IconManager.GetImage(Images.Project16, ImageMode.Orange);
			ShortcutKeys.Add(
				Keys.D |  
				Keys.Control |
				Keys.Shift);
		}

		protected override void Perform()
		{
			var fileName = GetFileToWrite(
				Strings.NewProjectFile,
				FileTypes.RestProjectFile,
				"ProjectFile", null);

			if (string.IsNullOrWhiteSpace(fileName))
				return;

			Controller.CreateNewRestApiProject(fileName);
		}
	}

	#endregion

    #region Open From Source Control...

    class ProjectCommandOpenProjectFromVc : ProjectCommandBase
    {
        public ProjectCommandOpenProjectFromVc()
        {
            Descriptor = Commands.ProjectCommandOpenProjectFromVc;
            ToolbarImage = MenuImage = IconManager.GetImage(Images.OpenFromSourceControl16);
        }

        public override bool Enabled
        {
            // Available only after a source control provider has been connected.
            get { return Controller.VcProvider != null; }
        }

        protected override void Perform()
        {
            FormOpenFromSourceControl form = new FormOpenFromSourceControl();
            form.StartPosition = FormStartPosition.CenterParent;
            // The project is opened only when the dialog returns OK, using the local and server
            // paths chosen in it.
            if (form.ShowDialog() == DialogResult.OK)
            {
                Controller.OpenProjectFromSourceControl(form.ProjectLocalPath, form.ProjectServerPath);
            }
        }
    }

    #endregion

    #region Add to Source Control...

    class ProjectCommandAddToVc : ProjectCommandBase
    {
        public ProjectCommandAddToVc()
        {
            Descriptor = Commands.ProjectCommandAddToVc;
            MenuImage = ToolbarImage = IconManager.GetImage(Images.AddProjectSource, ImageMode.Green);
        }

        public override bool Enabled
        {
            get { return Controller.CanAddProjectToSourceControl; }
        }

        protected override void Perform()
        {
            AddProjectToSourceControl2 form = new AddProjectToSourceControl2();
            // The server path field is prefilled with the current project's Name.
            form.ServerPath = ProjectController.Instance.Project.Name;
            form.StartPosition = FormStartPosition.CenterScreen;
            if (form.ShowDialog() == DialogResult.OK)
            {
                // FullPath is the server location confirmed in the dialog.
                Controller.AddToSourceControl(form.FullPath);
            }
        }
    }

    #endregion

    #region Source Control Explorer...

    class ProjectCommandShowSourceControlExplorer : ProjectCommandBase
    {
        /// <summary>
        /// Document key passed to IdeManager.CreateDocument when no explorer window is open.
        /// </summary>
        private const string _DocumentKey = "DocumentWindowSourceControlExplorer";

        public ProjectCommandShowSourceControlExplorer()
        {
            Name = "SourceControlExplorer";
            Descriptor = Commands.ProjectCommandShowSourceControlExplorer;
            ToolbarImage = MenuImage = IconManager.GetImage(Images.SourceControl16);
        }

        public override bool Enabled
        {
            get { return Controller.VcProvider != null; }
        }

        protected override void Perform()
        {
            // An open explorer window is reused and activated rather than opening a second one.
            DocumentWindowSourceControlExplorer window = GetOpenWindow();
            if (window != null)
            {
                window.Activate(true);
            }
            else
            {
                IdeManager.CreateDocument(ProjectCommandShowSourceControlExplorer._DocumentKey, true);
            }
        }

        private DocumentWindowSourceControlExplorer GetOpenWindow()
        {
            // Returns the first open source control explorer document, or null when none exists.
            foreach (DocumentWindowBase window in IdeManager.DockManager.DocumentWindows)
            {
                if (window is DocumentWindowSourceControlExplorer)
                    return window as DocumentWindowSourceControlExplorer;
            }

            return null;
        }
    }

    #endregion

    #region Connect to Source Control...

    class ProjectCommandConnectToVcServer : ProjectCommandBase
    {
        private const string STR_MruTag = "SourceControlConnection";

        public ProjectCommandConnectToVcServer()
        {
            Descriptor = Commands.ProjectCommandConnectToVcServer;
            ToolbarImage = MenuImage = IconManager.GetImage(Images.ServerConnect16);
        }

        public override bool Enabled
        {
            // Enabled only while no provider is set, so the command becomes unavailable once a
            // connection succeeds.
            get { return Controller.VcProvider == null; }
        }

        protected override void Perform()
        {
            FormConnectToSourceControl form = new FormConnectToSourceControl(true);
            form.StartPosition = FormStartPosition.CenterParent;
            if (form.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    var connection = form.VcConnectInfo;
                    // The factory can return null; that becomes a TransferException, which the
                    // catch below shows as an error.
                    var result = VcProviderFactory.Create(connection);

                    if (result == null)
                        throw new TransferException(Messages.ASupportedTFSClientWasNotFoundOnThisMachine_PleaseMakeSureItIsPresentAndTheVersionIsSupportedByLorlavia.Text,null);

                    // The provider is stored before the MRU update, so a failure while saving the
                    // MRU still leaves the connection set while the error is shown.
                    Controller.VcProvider = result;

                    // Update MRU and default connection
                    SetConnectInfoMru(connection);
                    InfoBox.ShowMessage(this.Form, Messages.AConnectionToTheSourceControlWasEstablishedSuccessfully.Text);
                }
                catch (Exception ex)
                {
                    InfoBox.ShowError(this.Form, ex);
                }
            }
        }

        private static void SetConnectInfoMru(VcConnectInfo connectInfo)
        {
            // The connection is stored as XML under STR_MruTag, as an MRU entry labelled by its
            // UriString and as the default for that tag.
            JaldaLinContext.UserContext.Personalizer.MruManager.AddInstance(STR_MruTag, XmlConverter.ClassObjectToXml(connectInfo), connectInfo.UriString);
            DefaultManager.SetDefault(STR_MruTag, XmlConverter.ClassObjectToXml(connectInfo));
        }
    }

    #endregion

    #region Workspaces...

    class ProjectCommandManageWorkspaces : ProjectCommandBase
    {
        public ProjectCommandManageWorkspaces()
        {
            Descriptor = Commands.ManageWorkspaces;
            ToolbarImage = MenuImage = IconManager.GetImage(Images.ServerConnect16);
        }

        public override bool Enabled
        {
            // Uses the same condition as the connect command: enabled only while no provider is
            // set.
            get { return Controller.VcProvider == null; }
        }

        protected override void Perform()
        {

        }
    }
    #endregion
}
