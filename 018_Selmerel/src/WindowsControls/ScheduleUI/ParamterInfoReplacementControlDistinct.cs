/*
 * Always builds the action-name list meta on set, with no null branch and no toolbar build. A null
 * value fails in BuildListMeta.
 */
using Selmerel.Transfer;

namespace Selmerel.WindowsControls.ScheduleUI
{
    public class ParamterInfoReplacementControlDistinct : ParameterInfoReplacementControl
    {
        public override FlowDocumentParameterInfo DocumentParameterInfo
        {
            get => _DocumentParameterInfo;
            set
            {
                _DocumentParameterInfo = value;
                BuildListMeta();
                RefreshTreeView();
                Timer.Start();
            }
        }
    }
}
