/*
 * Checkable command that toggles catalog sources in the data source browser; it is always enabled
 * and its checked state mirrors the browser's ShowingCatalogSources flag.
 */
using Selmerel.Localization;
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
    internal class DataSourceBrowserCommandShowCatalogSources : DbBrowserCommandBase
    {
        public DataSourceBrowserCommandShowCatalogSources()
        {
            Descriptor = Localizable.Commands.DataSourceBrowserCommandShowCatalogSources;
            IsCheckable = true;
        }

        public override bool Enabled => true;

        public override bool Checked => DataSourceBrowserControl.ShowingCatalogSources;

        protected bool IsProjectOpen => !string.IsNullOrWhiteSpace(JaldaLinContext.DataViewer.CurrentlyOpenProject);

        protected override void Perform()
        {
            // Turning the sources on also starts a refresh of the data source that is not awaited,
            // so Perform returns before the refresh ends; turning them off only hides them.
            if (!DataSourceBrowserControl.ShowingCatalogSources)
            {
                DataSourceBrowserControl.ShowCatalogSources(true);
                DataSourceBrowserControl.RefreshDataSource().ConfigureAwait(false);
                return;
            }
            else
            {
                DataSourceBrowserControl.HideCatalogSources();
            }
        }
    }
}
