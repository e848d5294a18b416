/*
 * Context-menu command that shows record text through the grid's log control and is enabled only
 * when that control reports it can show record text.
 */
using Selmerel.Localization;


namespace Selmerel.TransferControls
{
    internal class TraceCommandShowRecordText : TraceCommandBase
    {
        public TraceCommandShowRecordText()
        {
            Name = "TraceCommandShowRecordText";
            Descriptor = Localizable.Commands.TraceCommandShowRecordText;
        }

        public override bool PopupEnabled => LogControl.CanShowRecordText();

        protected override void Perform()
        {
            LogControl?.ShowRecordText();
        }
    }
}
