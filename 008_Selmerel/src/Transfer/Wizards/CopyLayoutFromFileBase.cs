/*
 * Replaces the current page's source or destination layout with one loaded from another saved
 * transfer setting. The file also holds the BuildLayout and BuildFromSource commands. GetSetting
 * asks for a setting file and loads it, returning null on cancel or on a load error. ReplaceLayout
 * takes one half of that setting and passes it to Replace with the page's current layout. Replace
 * requires matching types, keeps the page's current file path for file layouts, stores the new
 * layout and reassigns Setting to run the page's setter. BuildFromSource converts the source
 * layout into a new destination of the current record type after confirmation.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    public abstract class CopyLayoutFromFileBase : PageLayoutCommand
    {
        protected void ReplaceLayout(bool isSource)
        {
            TransferSetting newSetting = this.GetSetting();

            if (newSetting == null)
            {
                return;
            }
            // isSource chooses which half of the loaded setting to take; which layout it replaces
            // is decided separately from the page type below.
            BaseLayout newLayout = isSource ? newSetting.Source : newSetting.Destination;
            if (newLayout == null)
            {
                InfoBox.ShowMessage(Form, string.Format(
                    Localizable.Messages.TransferDoesNotContainAValidP0Layout.Text,
                    isSource ? "Source" : "Destination"));
                return;
            }

            // A page implementing ISourceLayoutPage edits the source layout; any other page edits
            // the destination.
            BaseLayout currentLayout = this.LayoutPage is ISourceLayoutPage
                ? this.LayoutPage.Setting.Source
                : this.LayoutPage.Setting.Destination;

            Replace(newLayout, currentLayout);
        }

        protected virtual void Replace(BaseLayout newLayout, BaseLayout currentLayout)
        {
            // Exact runtime types must match, so a derived layout type is rejected too; the
            // message names both record types.
            if (currentLayout.GetType() != newLayout.GetType())
            {
                InfoBox.ShowMessage(Form, 
                    string.Format(Localizable.Messages.LayoutInTheFileMustBeTheSameTypeP0AsTheCurrentLayoutP1.Text,
                                    EnumProcessor.GetDescription(typeof(RecordType),newLayout.RecordType),
                                    EnumProcessor.GetDescription(typeof(RecordType),currentLayout.RecordType)));
                return;
            }

            FilePath currentFilePath;

            // For file layouts, the page's current file path is moved onto the new layout, so the
            // copied layout keeps the file already chosen on this page instead of the one stored
            // in the loaded setting. The cast of the current layout holds because the types
            // matched above.
            if (this.LayoutPage is ISourceLayoutPage)
            {
                if( newLayout is FileLayout)
                {
                    currentFilePath = ((FileLayout)this.LayoutPage.Setting.Source).ReaderOptions.FilePathResolved;
                    ((FileLayout)newLayout).ReaderOptions.FilePathResolved = currentFilePath;
                }
                this.LayoutPage.Setting.Source = newLayout;
            }
            else
            {
                if (newLayout is FileLayout)
                {
                    currentFilePath = ((FileLayout)this.LayoutPage.Setting.Destination).WriterOptions.FilePathResolved;
                    ((FileLayout)newLayout).WriterOptions.FilePathResolved = currentFilePath;
                }
                
                this.LayoutPage.Setting.Destination = newLayout;
            }

            this.LayoutPage.Setting = this.LayoutPage.Setting; // Invoke setter logic
        }

        protected TransferSetting GetSetting()
        {
            var fileToRead = this.GetFileToRead(Localizable.Strings.TransferFiles,
            FileTypes.Setting, "FileForLayoutBuilding");

            // A null or empty path means the user cancelled the file dialog.
            if (string.IsNullOrEmpty(fileToRead))
            {
                return null;
            }

            TransferSetting setting;
            // Only CPException is caught and shown; any other exception from loading propagates to
            // the caller.
            try
            {
                setting = new TransferPersister().LoadXmlFromFile(fileToRead);
            }
            catch (CPException ex)
            {
                InfoBoxInvoker.ShowError(Form, ex);
                return null;
            }

            return setting;
        }
    }

    public class CopySourceLayoutFromExistingSetting : CopyLayoutFromFileBase
    {
        public CopySourceLayoutFromExistingSetting()
        {
            Name = GetType().Name;
            Descriptor = Localizable.Commands.CopySourceLayoutFromExistingSetting;
        }

        protected override void Perform()
        {
            this.ReplaceLayout(true);
        }
    }

    public class CopyDestinationLayoutFromExistingSetting : CopyLayoutFromFileBase
    {
        public CopyDestinationLayoutFromExistingSetting()
        {
            Name = GetType().Name;
            Descriptor = Localizable.Commands.CopyDestinationLayoutFromExistingSetting;
        }

        protected override void Perform()
        {
            this.ReplaceLayout(false);
        }
    }

    public class BuildLayout : PageLayoutCommand
    {
        public BuildLayout()
        {
            Name = GetType().Name;
            Descriptor = Localizable.Commands.BuildLayout;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.AutoGrid16);
        }

        protected override void Perform()
        {
        }
    }

    public class BuildFromSource : PageLayoutCommand
    {
        public BuildFromSource()
        {
            Name = GetType().Name;
            Descriptor = Localizable.Commands.BuildFromSource;
        }

        /// <summary>
        /// Both the command and its popup entry require a source layout to convert from.
        /// </summary>
        public override bool Enabled => LayoutPage.Setting.Source != null;

        public override bool PopupEnabled => LayoutPage.Setting.Source != null;

        protected override void Perform()
        {
            try
            {
                var confirmed = IsConfirmed(Form, "This action will overwrite the current layout. Do you wish to continue?");
                // Declining leaves the destination layout unchanged.
                if (!confirmed)
                {
                    return;
                }

                var converter = new LayoutConverter();

                // Database connection info is carried over only when the current destination is a
                // DbLayout; other destinations pass null.
                var dbInfo = LayoutPage.Setting.Destination is DbLayout 
                    ? ((DbLayout)LayoutPage.Setting.Destination).WriterOptions.DbInfo 
                    : null;

                // The new destination reuses the current destination's record type, so Destination
                // must already be set here.
                LayoutPage.Setting.Destination =
                    converter.CreateLayout(LayoutPage.Setting.Source,
                        LayoutPage.Setting.Destination.RecordType, dbInfo);

                LayoutPage.Setting = LayoutPage.Setting; // To invoke setter logic.
            }
            catch(CPException ex)
            {
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }
    }
}
