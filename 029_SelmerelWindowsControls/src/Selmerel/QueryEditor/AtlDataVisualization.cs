/*
 * Forwards a data set to the inner control of the "DataPrepVisualization" dockable window. The
 * call is skipped while that window is hidden, unless sync is true.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using System.Windows.Controls;

namespace Selmerel.QueryEditor
{
    public class AtlDataVisualization
    {
        public void VisualizeData(object[] c1, int index,string name,  DataType dataType, bool sync = false)
        {
            if (!IdeManager.Instance.IsDockableWindowVisible("DataPrepVisualization") && !sync)
                return;

            ((ISupportDataVisualization)(IdeManager.Instance.GetDockableWindowInnerControl("DataPrepVisualization")))
                .ShowData(c1,index, name, dataType, sync);
        }
    }
}
