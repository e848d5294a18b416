/*
 * Variant of the general data model window that uses the dimensional toolbar builder and its own
 * paper colour, applied once at construction.
 */
using System.Windows.Media;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using FileType = Selmerel.Core.FileType;

namespace Selmerel.TransferControls
{
    public class DocumentWindowDimDataModelWpf : DocumentWindowDataModelGeneralWpf
    {
        public DocumentWindowDimDataModelWpf(IDocumentWindow holder) : base(holder)
        {
            SetDiagramColor();
        }

        public override void SetDiagramColor()
        {
            // Uses the skin's DataModelVirtual canvas background when new colours are enabled;
            // otherwise it uses the fixed ARGB value.
            DiagramView.PaperColor = new SolidColorBrush(FlowColors.USE_NEW_COLORS ?
                                        FlowColors.GetColor(FlowColors.DiagramSkin.Canvas["DataModelVirtual"].BackgroundColor)
                                        : Color.FromArgb(255, 239, 252, 239));
        }

        protected override DiagramToolbarBuilder GetToolbarBuilder()
        {
            return new DataModelDimToolbarBuilder();
        }
    }
}
