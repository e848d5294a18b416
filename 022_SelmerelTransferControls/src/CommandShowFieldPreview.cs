/*
 * Shows a data preview for the current mapper's destination field in the dockable DataPreview
 * window. It is enabled only when that window exists and no preview is running, neither source nor
 * destination is a tree layout, a mapper other than a null mapper is selected and the record
 * mapper is one-to-one.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Shows data preview for a mapping
    /// </summary>
    public class CommandShowFieldPreview : MapEditorCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandShowFieldPreview()
        {
            Descriptor = Localizable.Commands.CommandShowFieldPreview;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.PreviewDataField16);
        }

        /// <summary>
        /// Determines command availability for toolbar
        /// </summary>
        public override bool Enabled
        {
            get
            {
                DataPreviewControl preview = (DataPreviewControl)IdeManager.GetDockableWindowInnerControl("DataPreview");

                return preview != null
                    && !preview.IsPreviewRunning
                    && !MapViewManager.Setting.Source.IsTreeLayout
                    && !MapViewManager.Setting.Destination.IsTreeLayout
                    && MapViewManager.CurrentMapper != null
                    && !(MapViewManager.CurrentMapper is NullMapper)
                    && MapViewManager.Mapper is OneToOneMapper;
            }
        }

        /// <summary>
        /// Determines command availability for popup
        /// </summary>
        public override bool PopupEnabled
        {
            get { return Enabled; }
        }

        /// <summary>
        /// Performs the command
        /// </summary>
        protected override void Perform()
        {
            // The current map is reported as modified before the preview is requested, so the
            // modified notification always comes first.
            if (MapViewManager.CurrentMapper != null)
                MapViewManager.RaiseCurrentMapModified();

            // Without an active transfer window there is no setting to preview, so the command
            // stops here.
            if (!(IdeManager.SelectedDocument is ITransferWindow))
                return;

            // The window is activated before its inner control is fetched. That control is then
            // asked to show field-level data for the active transfer setting and the current
            // destination field path.
            IdeManager.ActivateDockableWindow("DataPreview", false);

            ((DataPreviewControl)IdeManager.GetDockableWindowInnerControl("DataPreview"))
                .ShowData((IdeManager.SelectedDocument as ITransferWindow).Setting, DataViewEngineBase.DataViewType.Field, MapViewManager.CurrentMapper.DestinationFieldPath);
        }
    }
}
