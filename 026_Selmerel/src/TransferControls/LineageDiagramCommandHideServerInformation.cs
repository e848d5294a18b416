/*
 * Toggles whether server information is shown in the lineage diagram, as a checkable command whose
 * check mark mirrors the document's HideServerInfo flag.
 */
namespace Selmerel.TransferControls
{
    internal class LineageDiagramCommandHideServerInformation
        : LineageCommandBase
    {
        public LineageDiagramCommandHideServerInformation()
        {
            Descriptor = Localization.Localizable.Commands.LineageDiagramCommandHideUnHideServerInformation;
            IsCheckable = true;
        }

        public override bool Checked
        {
            // A checked box means the information is visible, so the flag is negated; Enabled is
            // tested first, so a null document is never read.
            get => Enabled && !LineageDocument.HideServerInfo;
        }

        public override bool Enabled
        {
            get
            {
                // Available only while a document is open in Action or Element mode.
                return LineageDocument != null && (LineageDocument.Mode == LineageMode.Action ||
                                                   LineageDocument.Mode == LineageMode.Element);
            }
        }

        protected override void Perform()
        {
            // Flips the flag, so running the command twice returns the diagram to its original
            // state.
            LineageDocument.HideServerInfo = !LineageDocument.HideServerInfo;
        }
    }
}
