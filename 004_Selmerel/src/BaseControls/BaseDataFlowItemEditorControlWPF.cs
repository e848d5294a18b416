/*
 * A WPF user-control base for editors of a single flow item. Assigning Action stores the item and,
 * for a non-null value, calls RefreshView straight away. The control also carries a designer
 * context, a document meta object, a title and a command list. The command list is null unless a
 * subclass overrides it, and a private helper raises CommandsChanged. A static helper builds a
 * standalone designer context around an empty dataflow document.
 */
using System;
using Selmerel.Core;
using System.ComponentModel;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;

namespace Selmerel.BaseControls
{
    public class BaseDataFlowItemEditorControlWPF : BaseUserControlWPF, IFlowItemDataEditorControl
    {
        /// <summary>
        /// Backing store for Action; it can hold null, which the getter then returns.
        /// </summary>
        private IFlowItemData _Data;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool _ModifiedByRefresh;

        public BaseDataFlowItemEditorControlWPF()
        {
            // Every instance starts with this same fixed Name unless a subclass assigns another.
            Name = "BaseEditorControl";
        }


        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DocumentMetaObject DocumentMetaObject { get; set; }

        /// <summary>
        /// Builds a context whose DocumentContext wraps a new, empty DataflowDocument with a
        /// localized string and two null arguments; each call returns a fresh instance.
        /// </summary>
        protected static DesignerContext GetDesignerContext()
        {
            var ctx = new DesignerContext();
            ctx.DocumentContext = new FlowDocumentContext(new DataflowDocument(), Localizable.Strings.FlowDocument591, null, null);
            return ctx;
        }

        private void RaiseCommandsChanged()
        {
            CommandsChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Sets the header and display position, then returns the same column object so the caller
        /// can keep using it inline.
        /// </summary>
        protected DataGridColumn SetColumnFormatting(DataGridColumn column, string name, Type type, int index)
        {
            column.Header = name;
            column.DisplayIndex = index;
            return column;
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual IFlowItemData Action
        {
            get { return _Data; }
            set
            {
                _Data = value;
                // A null assignment still replaces the stored item but skips RefreshView.
                if (value != null)
                {
                    RefreshView();
                }
            }
        }

        public virtual DesignerContext DesignerContext { get; set; }
        public event EventHandler CommandsChanged;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual ICommand[] Commands { get { return null; } }
        public string Title { get; set; }
    }
}
