/*
 * Base wizard or editor page: derived pages override its virtual members to block navigation or
 * closing, add commands, and react when a setting or item is assigned. The Setting and ItemData
 * setters call the OnSettingChanged and OnActionChanged hooks. Assigning ItemData also copies this
 * page's DesignerContext into each direct child that edits item data. DesignerContext should
 * therefore be set before ItemData, or those children keep the old value.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    public class WizardPageBase : BaseUserControl, IWizardPageTransfer, IEditorPage, IFlowActionEditorPage
    {
        private IContainer components;

        public DocumentMetaObject DocumentMetaObject { get; set; }
        public WizardPageBase()
        {
            InitializeComponent();
        }

        #region properties

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsVisible => true;

        /// <summary>
        /// Safe mode allows navigation whatever CanMoveNext says. With a null DesignerContext the
        /// override decides.
        /// </summary>
        public bool CanMoveToNextPage
        {
            get
            {
                if (this.DesignerContext != null && this.DesignerContext.IsSafeMode == true)
                {
                    return true;
                }
                else
                {
                    return this.CanMoveNext;
                }
            }
        }

        /// <summary>
        /// Follows the same rule as CanMoveToNextPage, but uses CanMoveBack.
        /// </summary>
        public bool CanMoveToPrevPage
        {
            get
            {
                if (this.DesignerContext != null && this.DesignerContext.IsSafeMode == true)
                {
                    return true;
                }
                else
                {
                    return this.CanMoveBack;
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool CanMoveNext => true;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool CanMoveBack => true;

        [Browsable(false)]
        public virtual bool CanClose => true;

        private TransferSetting _Setting;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual TransferSetting Setting
        {
            get => _Setting;

            set
            {
                _Setting = value;
                // Assigning null clears the stored setting without running OnSettingChanged, so
                // overrides never see a null setting.
                if (value != null)
                {
                    OnSettingChanged();
                }
            }
        }
        #endregion

        public virtual void Clean()
        {
            CleanAll(this);
        }

        /// <summary>
        /// Returns a new empty list on each call, so overrides and callers can fill it without
        /// sharing state.
        /// </summary>
        public virtual List<BarCommandLink> GetPageCommands()
        {
            return new List<BarCommandLink>();
        }

        protected virtual void OnSettingChanged()
        {
        }

        protected virtual void OnActionChanged()
        {
        }

        protected byte[] _StartHashCode = null;

        FlowItemDataBase _ItemData;
        public FlowItemDataBase ItemData
        {
            get => _ItemData;
            set
            {
                _ItemData = value;
                // The context is pushed before OnActionChanged runs, so an override already finds
                // its child editors holding the current context.
                AssignDesignerContext();
                OnActionChanged();
            }
        }

        void AssignDesignerContext()
        {
            // Only direct children are checked; editor controls nested inside a panel or other
            // container are not reached.
            foreach (var control in Controls)
            {
                if (control is IFlowItemDataEditorControl)
                {
                    (control as IFlowItemDataEditorControl).DesignerContext = this.DesignerContext;
                }
            }
        }

        public Selmerel.Transfer.DesignerContext DesignerContext { get; set; }

        public virtual bool EnableOkButton => true;

        /// <summary>
        /// Finishes synchronously: the setter and both hooks run on the calling thread before the
        /// completed task is returned.
        /// </summary>
        public System.Threading.Tasks.Task SetItemDataAsync(FlowItemDataBase value)
        {
            ItemData = value;
            return System.Threading.Tasks.Task.CompletedTask;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style layout: the 6x13 base dimensions with font scaling resize the page
        /// relative to its font.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "WizardPageBase";
            this.Size = new Size(529, 302);
            this.ResumeLayout(false);
        }
    }
}
