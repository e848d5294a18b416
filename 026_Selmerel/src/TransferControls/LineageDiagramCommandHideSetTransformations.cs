/*
 * Toggles whether set transformations are shown in the lineage diagram, as a checkable command
 * whose check mark mirrors the document's HideSetTransformations flag.
 */
namespace Selmerel.TransferControls
{
    internal class LineageDiagramCommandHideSetTransformations
        : LineageCommandBase
    {
        public LineageDiagramCommandHideSetTransformations()
        {
            Descriptor = Localization.Localizable.Commands.LineageDiagramCommandHideSetTransformations;
            IsCheckable = true;
        }

        public override bool Checked
        {
            // Checked means the transformations are visible, so the flag is negated; Enabled is
            // evaluated first, which keeps a null document from being dereferenced.
            get => Enabled && !LineageDocument.HideSetTransformations;
        }

        public override bool Enabled
        {
            get
            {
                // Usable only in Action or Element mode, matching the server-information toggle.
                return LineageDocument != null && (LineageDocument.Mode == LineageMode.Action ||
                                                   LineageDocument.Mode == LineageMode.Element);
            }
        }

        protected override void Perform()
        {
            // Each run inverts the flag.
            LineageDocument.HideSetTransformations = !LineageDocument.HideSetTransformations;
        }
    }
}
