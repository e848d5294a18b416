/*
 * Dialog that hosts a meta-filter control for one flow item and hands its settings straight to
 * that control. Setting `ItemData` also tells the control whether the item supports inbound meta
 * transforms, and `SelectPath` forwards a path to it.
 */
using System.ComponentModel;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    public partial class FormMetaFilter : OKCancelDialogForm
    {
        IFlowItemData _ItemData;
        /// <summary>
        /// Write-only; the value is passed to the hosted control and not kept here.
        /// </summary>
        public DesignerContext DesignerContext 
        {
            
            set 
            {
                metaFilterControl1.DesignerContext = value;
            }
        
        }
        public IFlowItemData ItemData
        {
            get
            {
                
                return _ItemData;
            }
            set
            {
                
                // A null assignment is ignored, so the dialog keeps the previous item and the
                // control's settings stay unchanged.
                if (value == null)
                    return;
                _ItemData = value;
                metaFilterControl1.IsInbound = _ItemData is ISupportsInboundMetaTransform;
                metaFilterControl1.Action = _ItemData;
            }
        }

        public void SelectPath(string path)
        {
            metaFilterControl1.SelectPath(path);
        }

        #region Constructors and Destructors

        public FormMetaFilter()
        {
            InitializeComponent();

        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            // Replaces the title that the designer took from a command's menu text with the
            // localized transform-layout caption.
            Text =  Localizable.Controls.TransformLayout;
        }
        #endregion
    }
}
