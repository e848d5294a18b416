/*
 * Inbound layout modification page. When the action changes, it hands the designer context and the
 * item to the shared meta filter editor in inbound mode. It also keeps the editor's height in step
 * with the page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "DataModelPage", Title = "Layout Modifications", Tooltip = "Modify Inbound Display Layout for Mapping")]
    public class WizardPageMetaFilterInboundWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(MetaFilterControlWPF);

        protected override void OnActionChanged()
        {
            // Items that do not support inbound meta transforms leave the editor unconfigured.
            if (!(ItemData is ISupportsInboundMetaTransform action))
            {
                return;
            }
            MetaFilterControlWPF inboundEditorControl = (MetaFilterControlWPF)editorControl;
            inboundEditorControl .DesignerContext = DesignerContext;
            // The same editor type serves the outbound page; this flag is what puts it in inbound
            // mode.
            inboundEditorControl.IsInbound = true;
            inboundEditorControl.Action = action;
            // Removing the handler before adding it keeps exactly one subscription, however often
            // the action changes. Without this, SetControlHeight would run once per earlier call.
            this.SizeChanged -= WizardPageMetaFilterInboundWPF_SizeChanged;
            this.SizeChanged += WizardPageMetaFilterInboundWPF_SizeChanged;
        }

        /// <summary>
        /// Passes the page's new height to the editor on each resize.
        /// </summary>
        private void WizardPageMetaFilterInboundWPF_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ((MetaFilterControlWPF)editorControl).SetControlHeight(e.NewSize.Height);
        }
    }   
}
