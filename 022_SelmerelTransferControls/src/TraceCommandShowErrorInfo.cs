/*
 * Two trace context-menu commands that hand work to the grid's log control. One shows error
 * information and is enabled only when the log control reports it can do so. The other moves to
 * the next error and is always enabled.
 */
using Selmerel.Localization;


namespace Selmerel.TransferControls
{
    internal class TraceCommandShowErrorInfo : TraceCommandBase
    {
        public TraceCommandShowErrorInfo()
        {
            Name = "TraceCommandShowErrorInfo";
            Descriptor = Localizable.Commands.TraceCommandShowErrorInfo;
        }

        public override bool PopupEnabled => LogControl.CanShowErrorInfo();

        protected override void Perform()
        {
            LogControl?.ShowErrorInfo();
        }
    }

    internal class TraceCommandFindNextError : TraceCommandBase
    {
        public TraceCommandFindNextError()
        {
            Name = "TraceCommandFindNextError";
            // Sets the PreviewCommandShowErrorInfo descriptor's menu text to FindNextError before
            // using that descriptor for this command.
            Localizable.Commands.PreviewCommandShowErrorInfo.MenuItemText = Localizable.Strings.FindNextError;
            Descriptor = Localizable.Commands.PreviewCommandShowErrorInfo;
        }

        public override bool PopupEnabled => true;

        protected override void Perform()
        {
            LogControl?.NextError();
        }
    }
}
