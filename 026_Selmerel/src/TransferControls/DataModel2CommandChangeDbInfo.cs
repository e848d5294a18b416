/*
 * Opens the database-connection settings of the active data model through its ChangeDbInfo.
 * Afterwards it refreshes the connection text in the data model browser window, if that window is
 * open. Errors are shown in an error box.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using static Selmerel.IDE.IdeManager;

namespace Selmerel.TransferControls
{

	/// <summary>
	/// This command is used to change the database settings of a table
	/// </summary>
	public class DataModel2CommandChangeDbInfo : DataModelGeneralCommandBase
	{
        public DataModel2CommandChangeDbInfo()
        {
            Descriptor = Localizable.Commands.DatamodelCommandChangeDbInfo;
            var icon = IconManager.GetImage(Localizable.Images.ChangeDatabaseConnection);
            ToolbarImage = MenuImage = icon;

	        // Alt+Shift+C invokes the command.
	        ShortcutKeys.Add(Core.AKeys.C | Core.AKeys.Shift | Core.AKeys.Alt);
        }

        #region Overridden Properties

        /// <summary>
        /// Enablement checks DataModelView, while Perform separately returns early when
        /// DataFlowView is null.
        /// </summary>
        public override bool Enabled => DataModelView != null;
	    
        #endregion
        
		protected override void Perform()
		{
			try
			{
				if (DataFlowView == null)
				{
					return;
				}

				var documentWithDiagram = DataFlowView.DataModel;
				documentWithDiagram?.ChangeDbInfo();

                // The window is looked up by the name "DatamodelBrowser". If it is missing or of
                // another type, the cast gives null and the refresh below is skipped.
                var dataModelSettings = Instance.GetDockableWindowInnerControl("DatamodelBrowser") as DataModelBrowserControl;

				dataModelSettings?.SetConnectionText();
			}
			catch (Exception exc)
			{
				InfoBoxWPF.ShowError(exc);
			}
		}
	}
}
