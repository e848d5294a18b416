/*
 * A command that applies the viewer's search keyword and regex setting as the record-detail log
 * filter.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Transfer.Log;

namespace Selmerel.TransferControls
{
    internal class ProfileCommandPerformSearch : ProfileCommandBase
    {
        public ProfileCommandPerformSearch()
        {
            Descriptor = Localizable.Commands.ProfileCommandPerformSearch;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Find16_Image);
        }

        public override bool Enabled
        {
            get
            {
                return Viewer.ViewType == ViewType.RecordDetail;
            }
        }

        protected override void Perform()
        {
            try
            {
                // Perform repeats the Enabled test, so a call made in any other view changes
                // nothing.
                if (Viewer.ViewType == ViewType.RecordDetail)
                {
                    // The new filter resets the level to All, so a level chosen from the filter
                    // button is replaced by the search; the search box builds the same filter when
                    // its text changes.
                    Viewer.LogFilter = new LogFilter
                    {
                        LogLevel = Transfer.LogLevelType.All,
                        SearchString = Viewer.SearchKeyword,
                        IsRegularExpression = Viewer.IsRegularExpression
                    };
                }
            }
            catch (System.Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        
    }
}
