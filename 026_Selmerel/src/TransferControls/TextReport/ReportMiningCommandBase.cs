/*
 * Base for the report-mining commands. It sets the shared category and default icon, and gives
 * subclasses the layout viewer they act on along with the report, layout and field that viewer
 * shows. The viewer is one set explicitly if any, otherwise the command's context control cast to
 * IUdLayoutViewer. SelectedLayout, CurrentField, Report and ShowingField all read through
 * UdLayoutViewer without a null check, so a viewer must be present before they are used.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
    public abstract class ReportMiningCommandBase : CommandBaseWPF
    {
        private IUdLayoutViewer _UdLayoutViewer;

        protected ReportMiningCommandBase()
        {
            Category = "ReportMining";

            // Subclasses that assign their own images in their constructors replace this default,
            // because the base constructor runs first.
            var image = IconManager.GetImage(
                Localizable.Images.Transfer16
            );

            ToolbarImage = image;
            MenuImage = image;
        }

        /// <summary>
        /// The sample file types a report can be mined from.
        /// </summary>
        protected FileType[] ReportFileTypes { get; } = new[] { FileType.Txt, FileType.Pdf, FileType.All };

        /// <summary>
        /// Asks for a sample file; a cancelled dialog gives an empty path.
        /// </summary>
        protected FilePath GetFilePath()
        {
            return new FilePath(GetFileToRead(Descriptor.MenuItemText, ReportFileTypes, Name), true);
        }



        public IUdLayoutViewer UdLayoutViewer
        {
            get
            {
                // Until a viewer is set, every read falls back to the context control again, so
                // the result follows whatever control the command is attached to at that moment.
                if (_UdLayoutViewer == null)
                    return ContextControl as IUdLayoutViewer;
                else
                    return _UdLayoutViewer;
            }
            set
            {
                // A null value is ignored, so once a viewer has been set it cannot be cleared back
                // to the context-control fallback.
                if (value == null)
                    return;
                _UdLayoutViewer = value;
            }
        }

        protected bool ShowingField
        {
            get
            {
                // Both operands read through UdLayoutViewer, so this property also needs a viewer
                // to be present.
                return CurrentField != null && UdLayoutViewer.PatternControl != null;
            }
        }

        protected ReportLayout SelectedLayout
        {
            get { return UdLayoutViewer.Report.CurrentLayout; }
        }

        protected ReportLayoutField CurrentField
        {
            get
            {
                return UdLayoutViewer.Report.CurrentField;
            }
        }

        protected UdDocument Report
        {
            get
            {
                return UdLayoutViewer.Report;
            }
        }
    }
}
