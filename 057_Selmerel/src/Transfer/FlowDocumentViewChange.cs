/*
 * Records one change to a flow diagram view, such as adding an action to a view, changing bounds
 * or renaming a view. It keeps before and after values so that ToggleForUndo can invert the change
 * in place.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer
{
	public class FlowDocumentViewChange : FlowDocumentItemBase
	{
		public String ActionName
		{
			get;
			set;
		}
		public String ViewName
		{
			get;
			set;
		}
		/// <summary>
		/// Holds the old name for RenameView; ToggleForUndo swaps it with ViewName.
		/// </summary>
		public String ViewNameBefore
		{
			get;
			set;
		}
		public TransactionActionType ActionType
		{
			get;
			set;
		}
		/// <summary>
		/// Values before a BoundsChange, paired with Infos as the values after.
		/// </summary>
		public ActionViewInfo[] InfosBefore
		{
			get;
			set;
		}
		public ActionViewInfo[] Infos
		{
			get;
			set;
		}
		public FlowDiagramInfo View
		{
			get;
			set;
		}

        /// <summary>
        /// Reverses this change so applying it again undoes it. RemoveFromView is undone by AddToView, and
        /// types not listed stay unchanged.
        /// </summary>
        internal void ToggleForUndo()
        {
            switch (ActionType)
            {
                case TransactionActionType.AddToView:
                    ActionType = TransactionActionType.RemoveFromView;
                    break;

                case TransactionActionType.RemoveFromView:
                    ActionType = TransactionActionType.AddToView;
                    break;

                case TransactionActionType.BoundsChange:
                    // Swapping the before and after arrays makes reapplying set the earlier
                    // values; toggling twice restores the original.
                    var tmp = InfosBefore;
                    InfosBefore = Infos;
                    Infos = tmp;
                    break;

                case TransactionActionType.AddView:
                    ActionType = TransactionActionType.RemoveView;
                    break;

                case TransactionActionType.RemoveView:
                    ActionType = TransactionActionType.AddView;
                    break;

                case TransactionActionType.RenameView:
                    // The view is renamed back: ViewName takes the old name and ViewNameBefore
                    // takes the current one.
                    var tmpStr = ViewName;
                    ViewName = ViewNameBefore;
                    ViewNameBefore = tmpStr;
                    break;
                default:
                    break;
            }
        }
    }
}
