/*
 * Base editor for flow items. Assigning a non-null Action calls OnActionChanged, which by default
 * calls RefreshView, so subclasses redraw by overriding RefreshView. It also gives subclasses
 * integer helpers that share the _Suspended flag with their own handlers, and a CommandsChanged
 * event fired by RaiseCommandChangedEvent.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Base class for controls that provide views and controls for flow actions.
    /// </summary>
    public class FlowActionControlBase : BaseUserControl, IFlowItemDataEditorControl
    {
        private IFlowItemData _Action;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Gets the <see cref="DocumentMetaObject"/> associated with current flow.
        /// </summary>
        /// <value>
        /// The <see cref="DocumentMetaObject"/>.
        /// </value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DocumentMetaObject DocumentMetaObject { get; set; }

        /// <summary>
        /// Assigning null stores it without notifying subclasses.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual IFlowItemData Action
        {
            get
            {
                return _Action;
            }
            set
            {
                _Action = value;
                if (value != null)
                    OnActionChanged();
            }
        }

        public DesignerContext DesignerContext { get; set; }

        /// <summary>
        /// Returns null unless a subclass overrides it.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual ICommand[] Commands
        {
            get
            {
                return null;
            }
        }

        public event EventHandler CommandsChanged;

        public string Title { get; set; }

        /// <summary>
        /// Set while code changes a control itself, so change handlers can return early instead of
        /// treating the change as user input.
        /// </summary>
        protected bool _Suspended;

        public FlowActionControlBase()
        {
            InitializeComponent();
        }
        
        protected virtual void OnActionChanged()
        {
            RefreshView();
        }

        protected virtual void RefreshView()
        {
        }

        protected int GetInteger(TextBox boxControl)
        {
            return GetInteger(boxControl.Text);
        }

        /// <summary>
        /// Returns 0 for text that is not a valid Int32, because TryParse sets the out value to 0
        /// on failure. For example, both "abc" and "99999999999" give 0.
        /// </summary>
        protected int GetInteger(string text)
        {
            var result = 0;
            Int32.TryParse(text, out result);
            return result;
        }

        /// <summary>
        /// Keeps a text box and an int field in step. With the field at 5, typing "12" stores 12,
        /// while "12x" leaves the field at 5 and puts "5" back in the box. The revert is wrapped in
        /// _Suspended, so a TextChanged handler that calls this method again returns at once.
        /// </summary>
        protected void SetIntegerField(TextBox box, ref int integerField)
        {
            if (_Suspended) return;

            var value = 0;
            var isInt = Int32.TryParse(box.Text, out value);

            if (!isInt)
            {
                _Suspended = true;
                box.Text = integerField.ToString();
                _Suspended = false;
                return;
            }

            integerField = value;
        }

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        public void RaiseCommandChangedEvent()
        {
            var commandsChanged = CommandsChanged;
            commandsChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // FlowActionControlBase
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "FlowActionControlBase";
            Size = new System.Drawing.Size(400, 150);
            ResumeLayout(false);
        }
    }
}
