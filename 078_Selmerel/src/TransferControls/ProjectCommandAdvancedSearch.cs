using System;
using System.Windows;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.QueryEditor;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Opens a new advanced search window for the open project.
    /// </summary>
    class ProjectCommandAdvancedSearch : ProjectCommandBase
    {
        public ProjectCommandAdvancedSearch()
        {
            Name = "ProjectCommandAdvancedSearch";
            Descriptor = Commands.ProjectCommandAdvancedSearch;           
            ToolbarImage = MenuImage = IconManager.GetImage(Images.AdvancedSearchIcon);
        }
        public override bool Enabled => Controller.Project != null;

        protected override void Perform()
        {
            try
            {
                // Repeats the Enabled check in case Perform is reached without going through it.
                if (Controller.Project == null)
                    return;

                AdvancedSearchFormWPF.GetNewForm().Show();
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }
    }
}
