/*
 * Pairs a flow diagram with its action view infos, and marks it selected when its name equals the
 * current view name.
 */
namespace Selmerel.Transfer
{
    public class EntityViewInfo
    {
        public bool IsSelected;
        public FlowDiagramInfo     View;
        public ActionViewInfo[]   ActionViewInfos;

        public EntityViewInfo(FlowDiagramInfo view, ActionViewInfo[] actionViewInfos, string currentView)
        {
            IsSelected = view.Name == currentView;
            View = view;
            ActionViewInfos = actionViewInfos;
        }
    }
}
