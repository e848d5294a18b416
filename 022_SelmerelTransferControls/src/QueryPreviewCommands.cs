// Written from its callers (QueryPreviewToolbarBuilder, the QueryPreviewCommand* entries of LocCommands): the SQL
// preview window's toolbar commands.
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    public abstract class QueryPreviewCommandBase : PreviewCommandBase
    {
        protected QueryPreviewWPF GetQueryPreviewControl()
        {
            return IdeManager.Instance.GetDockableWindowInnerControl(QueryPreviewWPF.DockableWindowName) as QueryPreviewWPF;
        }

        public override bool Enabled => GetQueryPreviewControl() != null;
    }

    public class QueryPreviewCommandRefresh : QueryPreviewCommandBase
    {
        public QueryPreviewCommandRefresh()
        {
            Descriptor = Localizable.Commands.QueryPreviewCommandRefresh;
        }

        public override bool Enabled => base.Enabled && Setting != null;

        protected override void Perform()
        {
            var setting = Setting;
            if (setting != null)
            {
                GetQueryPreviewControl()?.SetCurrentInstance(setting);
            }
        }
    }

    public class QueryPreviewCommandCopy : QueryPreviewCommandBase
    {
        public QueryPreviewCommandCopy()
        {
            Descriptor = Localizable.Commands.QueryPreviewCommandCopy;
        }

        protected override void Perform()
        {
            GetQueryPreviewControl()?.CopyToClipboard();
        }
    }
}
