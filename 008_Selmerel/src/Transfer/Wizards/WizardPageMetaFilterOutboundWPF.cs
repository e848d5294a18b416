/*
 * Outbound layout modification page. It configures the shared meta filter editor with the outbound
 * item and the designer context. It keeps the editor's height tied to the page size.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "DataModelPage", Title = "Layout Modifications", Tooltip = "Modify Outbound Display Layout for Mapping")]
    public class WizardPageMetaFilterOutboundWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(MetaFilterControlWPF);


        protected override void OnActionChanged()
        {
            // Items without outbound meta transform support leave the editor as it is.
            if (!(this.ItemData is ISupportsOutboundMetaTransform action))
            {
                return;
            }

            var OutboundContentEditorControl = (MetaFilterControlWPF)editorControl;
            OutboundContentEditorControl.DesignerContext = DesignerContext;
            // False selects outbound mode in the editor shared with the inbound page.
            OutboundContentEditorControl.IsInbound = false;           
            OutboundContentEditorControl.Action = action;
            // Removing the handler before adding it keeps one subscription across repeated action
            // changes.
            this.SizeChanged -= WizardPageMetaFilterInboundWPF_SizeChanged;
            this.SizeChanged += WizardPageMetaFilterInboundWPF_SizeChanged;
        }
        /// <summary>
        /// Despite its inbound name, this handler belongs to this class and resizes the outbound
        /// editor to the page height.
        /// </summary>
        private void WizardPageMetaFilterInboundWPF_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ((MetaFilterControlWPF)editorControl).SetControlHeight(e.NewSize.Height);
        }
    }
}
