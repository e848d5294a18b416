/*
 * Toolbar combo that lists the open project's shared connections and switches the selected query
 * editor to the chosen one. FillCombo reads the names from the project's shared items. Choosing a
 * name looks up the shared item, closes the editor's current connection and stores the item's
 * details both in the editor and as the project default. It then opens a design-time connection
 * and records the name as the current connection default. The editor and document are read from
 * the IDE's selected document each time they are needed.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.QueryEditor
{
	public class QueryFormComboCommandConnection: UiBarComboBoxCommand
	{
            public QueryFormComboCommandConnection() : base(string.Empty, Localizable.Strings.ConnectionCombo,
                Localizable.Strings.ConnectionCombo1, -1)
            {
                Text = Localizable.Strings.SelectConnection;
                Style = SelmerelBarComboBoxCommandStyle.Normal;
                SelectedIndexChanged += ComboSelectedIndexChanged;
                ToolTipEnabled = true;
                ToolTipText = Localizable.Strings.SelectConnection;
                DropDownWidth = 300;
                Width = 150;
                // Filled at construction. Without an open project the list stays empty until
                // FillCombo is called again.
                FillCombo();
            }

            public QueryExecutionControlWPF ExecutionControl => 
                Document?.ExecutionControl;

            public DocumentWindowQueryEditorWPF Document => 
                IdeManager.Instance?.SelectedDocument as DocumentWindowQueryEditorWPF;

        public void FillCombo()
            {
                // Without an open project, the existing items and selection are left as they are.
                if (JaldaLinContext.Client?.ProjectController?.CurrentProjectPath == null) return;

                // The selection is saved before the items are cleared. It is restored only if the
                // same name is still listed, so a name that is no longer listed is not selected
                // again.
                var lastSelected = SelectedItem;
                Items.Clear();
                var path = JaldaLinContext.Client?.ProjectController?.CurrentProjectPath;
                var project = JaldaLinContext.Client.ArchiveCache.Get(path, false, false) as IProjectContext;
                // Leaves the combo empty when the project or its shared items provider is missing.
                var names = project?.SharedItemsProvider?.SharedConnectionNames;
                if (names == null) return;
                foreach (var connectionName in names)
                {
                    Items.Add(connectionName);
                }
                if (lastSelected != null && Items.Contains(lastSelected))
                {
                    SelectedIndex = Items.IndexOf(lastSelected);
                }
            }

            private void ComboSelectedIndexChanged(object sender, EventArgs e)
            {
                var command = (ISelmerelBarComboBoxCommand)sender;
                // A cleared selection changes nothing.
                if (command.SelectedItem == null)
                    return;

                // Shared connections apply only to a document whose file belongs to the project.
                // Otherwise an error is shown and the editor keeps its connection.
                if (Document == null || !JaldaLinContext.Client.ProjectController.FileExists(Document.FilePath))
                {
                    InfoBoxWPF.ShowError(Localizable.Messages.ToUseSharedConnectionFileMustBePartOfTheProject.Text);
                    return;
                }

                // Items without connection details are ignored.
                if (!(GetSelectedSharedActionItem(command.SelectedItem.ToString()) is IHasDbInfo selectedSharedActionItem))
                    return;
				
               var projectController = JaldaLinContext.Client.ProjectController as ProjectController;
				
                ExecutionControl?.CloseConnection();
                ExecutionControl.DbInfo = selectedSharedActionItem?.DbInfo;

                // While a project is open, the chosen details also become the project's default.
                if (JaldaLinContext.Client.ProjectController?.CurrentProjectPath != null)
                    projectController.ProjectDefaultDbInfo = selectedSharedActionItem?.DbInfo;
                // Uses this class's own OpenConnection, which asks for a design-time connection.
                ExecutionControl.Connection = OpenConnection(selectedSharedActionItem?.DbInfo);
                ExecutionControl.SubscribeMonitor();
                
                // The chosen name is saved under the CurrentConnection default key.
                if (!string.IsNullOrEmpty(command?.SelectedItem?.ToString()))
                    Selmerel.BaseControls.Common.DefaultManager.SetDefault(_CurrentConnectionDefault, command?.SelectedItem?.ToString());
            }

			/// <summary>
			/// Looks up a connection name in the current project and returns the item data of the
			/// matching shared action.
			/// </summary>
			private IFlowItemData GetSelectedSharedActionItem(string actionName)
            {
                var path = JaldaLinContext.Client?.ProjectController?.CurrentProjectPath;
                var project = JaldaLinContext.Client.ArchiveCache.Get(path, false, false) as IProjectContext;

                var item = project.SharedItemsProvider.GetSharedAction(actionName).ItemData;
                return item;
            }

            private const string _CurrentConnectionDefault = "CurrentConnection";
      
			/// <summary>
			/// Works like the base command's helper: null details give null, and a failure is shown
			/// and gives null. This version opens the connection for design use.
			/// </summary>
			private System.Data.IDbConnection OpenConnection(DatabaseInfo dbInfo)
			{
				try
				{
					return dbInfo?.CreateAndOpenConnection(HostConnectionUsage.Design);
				}
				catch (Exception x)
				{
					InfoBoxInvoker.ShowError(IdeManager.Instance?.Form, x);
					return null;
				}
			}
	}
}
