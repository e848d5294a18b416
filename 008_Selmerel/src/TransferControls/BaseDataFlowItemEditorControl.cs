using System;
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Base of the flow item editors: holds the item (Action) and the designer context, and
    /// refreshes the view when an item is assigned.
    /// </summary>
    public class BaseDataFlowItemEditorControl : BaseControl, IFlowItemDataEditorControl
    {
        private IFlowItemData _Data;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool _ModifiedByRefresh;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DocumentMetaObject DocumentMetaObject { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual IFlowItemData Action
        {
            get { return _Data; }
            set
            {
                _Data = value;
                if (value != null)
                {
                    RefreshView();
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual DesignerContext DesignerContext { get; set; }

        public event EventHandler CommandsChanged;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual ICommand[] Commands { get { return null; } }

        public string Title { get; set; }
    }
}
