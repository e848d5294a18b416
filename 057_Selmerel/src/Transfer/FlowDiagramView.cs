/*
 * Stores one diagram view of a flow document: its bounds, position, scale and display flags, plus
 * the list of action infos it shows. Most members forward to the Actions list, which keys infos by
 * name. The Remove overloads that take a transaction log one RemoveFromView item for each removed
 * action, tagged with this view's name, so the change can be undone in the right view. The plain
 * Add and Remove overloads log nothing.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.DataModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    [XmlInclude(typeof(DataModelFlowDiagramInfo))]
    [Serializable]
    public class FlowDiagramView : FlowDocumentItemBase, INamed, IDataModelView
    {
        public (double Left, double Top, double Width, double Height) DocumentBounds;

        public (double X, double Y) DocumentPosition;

        public float DocumentScale;
        public bool IsSelected;
        public bool UseOrthogonalLinks;
        public bool UseMessages;
        public MappingMode MappingMode;

        public readonly ActionViewInfoList Actions = new ActionViewInfoList();

        public FlowDiagramView()
        {
        }

        public FlowDiagramView(string name) => Name = name;

        public ActionViewInfo this[string name]
        {
            get => Actions[name];
            set => Actions[name] = value;
        }

        #region INamed Members

        public string Name { get; set; }

        #endregion

        /// <summary>
        /// A view is known by its own name.
        /// </summary>
        [XmlIgnore]
        public string ViewName => Name;

        [XmlIgnore]
        public IEnumerable<string> ActionNames => Actions.Select(action => action.Name);

        public void Add(ActionViewInfo info) => Actions.Add(info);

        /// <summary>
        /// Infos whose name is already in the view are skipped rather than replacing the existing
        /// entry.
        /// </summary>
        public void Add(IEnumerable<ActionViewInfo> infos)
        {
            infos.Where(item => !Actions.Contains(item.Name)).ForEach(Add);
        }

        public ActionViewInfo[] GetInfos(IEnumerable<string> names)
        {
            var infos = Actions.GetViewInfos(names);

            return infos;
        }

        public bool Contains(ActionViewInfo info) => Actions.Contains(info);
        public bool Contains(string name) => Actions.Contains(name);
        public void Remove(ActionViewInfo info) => Actions.Remove(info);

        public IEnumerator<ActionViewInfo> GetEnumerator()
        {
            return Actions.Cast<ActionViewInfo>().GetEnumerator();
        }

        public void Remove(FlowDocumentTransaction txn, IEnumerable<string> names)
        {
            foreach (var item in names)
                Remove(txn, item);
        }

        /// <summary>
        /// Does nothing when the name is absent, so removing an action this view never held leaves
        /// the transaction untouched.
        /// </summary>
        public void Remove(FlowDocumentTransaction txn, string actionName)
        {
            var info = Actions.GetViewInfo(actionName);
            if (info == null)
                return;

            if (!Contains(info))
                return;

            Remove(info);
            var txnItem = new TransactionItem(info, TransactionActionType.RemoveFromView) { ViewName = Name };
            txn.Items.Add(txnItem);
        }

        /// <summary>
        /// Finds the entry by action id rather than by name, and a view that does not show the
        /// action returns unchanged.
        /// </summary>
        public void RenameAction(string oldName, System.Guid id, string newName)
        {
            var info = Actions.GetViewInfoByActionId(id);
            if (info == null)
                return;

            // Rename receives the view info's own UniqueId, not the action id used for the lookup.
            Actions.Rename(oldName, info.UniqueId, newName);
        }
    }
}
