/*
 * Context-menu command that passes text-file export of the trace log to the grid's log control and
 * does nothing when no log control resolves.
 */
using Selmerel.Localization;


namespace Selmerel.TransferControls
{
    internal class TraceCommandExportToTextFile1 : TraceCommandBase
    {
        public TraceCommandExportToTextFile1()
        {
            Name = "TraceCommandExportToTextFile";
            Descriptor = Localizable.Commands.TraceCommandExportToTextFile;
        }

        public override bool PopupEnabled => true;

        protected override void Perform()
        {
            LogControl?.ExportToTextFile();
        }
    }
}
