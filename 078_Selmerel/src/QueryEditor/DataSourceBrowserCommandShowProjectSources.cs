/*
 * Checkable command that toggles project sources in the data source browser, checked while the
 * browser shows them.
 */
using Selmerel.Localization;
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
    internal class DataSourceBrowserCommandShowProjectSources : DbBrowserCommandBase
    {
        public DataSourceBrowserCommandShowProjectSources()
        {
            Descriptor = Localizable.Commands.DataSourceBrowserCommandShowProjectSources;
            IsCheckable = true;
        }

        /// <summary>
        /// Enabled only while a project is open, meaning the data viewer's CurrentlyOpenProject is
        /// not null, empty or whitespace.
        /// </summary>
        public override bool Enabled => IsProjectOpen;

        public override bool Checked => DataSourceBrowserControl.ShowingProjectSources;

        protected bool IsProjectOpen => !string.IsNullOrWhiteSpace(JaldaLinContext.DataViewer.CurrentlyOpenProject);

        protected override void Perform()
        {
            // Unlike the catalog toggle, showing project sources starts no refresh here.
            if (!DataSourceBrowserControl.ShowingProjectSources)
            {
                DataSourceBrowserControl.ShowProjectSources(true);
                return;
            }
            else
            {
                DataSourceBrowserControl.HideProjectSources();
            }
        }
    }
}
