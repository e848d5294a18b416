/*
 * A WPF editor for the meta transform of a data-flow action, in either its inbound or outbound
 * direction as chosen by IsInbound. A tree of the raw meta object is shown on one side; selecting
 * a node shows either the element editor or the collection editor, each given the action's
 * transform list, the node's path and an interpreter built for that path. RefreshView pushes the
 * current transform, raw meta and allowed transformations into the child controls. The Action must
 * implement the inbound or outbound transform interface matching IsInbound, as every lookup casts
 * to it.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
namespace Selmerel.Controls
{
    public partial class MetaFilterControlWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Read on each access by Transform, RawMeta and RefreshControls, so changing it switches
        /// every later lookup between the inbound and outbound interfaces.
        /// </summary>
        public bool IsInbound = true;

        public MetaFilterControlWPF()
        {
            InitializeComponent();
            metaFilterTreeControl1.OnSelectedChanged += ObjectTreeFilter1_OnSelectedChanged;
            metaFilterObjectNodeTransformControl1.Visibility = System.Windows.Visibility.Collapsed;
            metaFilterElementTransformControl1.Visibility = System.Windows.Visibility.Collapsed;
        }
        
        private ActionMetaTransform Transform
        {
            get 
            { 
                if (!IsInbound)
                {
                    // The cast throws if Action does not implement the outbound interface.
                    return ((ISupportsOutboundMetaTransform)Action).OutboundTransform;
                }
                return ((ISupportsInboundMetaTransform)Action).InboundTransform;
            }
        }

        private IMetaObject RawMeta
        {
            get
            {
                if (!IsInbound)
                {
                    return ((ISupportsOutboundMetaTransform)Action).OutboundRawMeta;
                }
                return ((ISupportsInboundMetaTransform)Action).InboundRawMeta;
            }
        }
        
        public void SelectPath(string path)
        {
            metaFilterTreeControl1.SelectPath(path);
        }

        private void ObjectTreeFilter1_OnSelectedChanged()
        {
            // Both editors are hidden and the header reset first, so a selection that is neither
            // an element nor a child object leaves only the prompt to select a node.
            metaFilterObjectNodeTransformControl1.Visibility = System.Windows.Visibility.Collapsed;
            metaFilterElementTransformControl1.Visibility = System.Windows.Visibility.Collapsed;
            optionsPanel.Content = Localizable.Strings.SelectANodeToModify;
            if (metaFilterTreeControl1.SelectedNode != null)
            {
                var node = metaFilterTreeControl1.SelectedNode;
                var parent = node.ParentNode;

                if (node is ElementNode element)
                {
                    var name = element.HeaderText;
                    // An element is addressed by its parent object's full path plus its own header
                    // text, as two separate arguments.
                    var path = ((ObjectNode)element.ParentNode).FullPath;
                    metaFilterElementTransformControl1.SetInterpreter(CreateInterpreter());
                    metaFilterElementTransformControl1.SetTransform(Transform.Transforms, path, name, IsInbound);
                    metaFilterElementTransformControl1.Visibility = System.Windows.Visibility.Visible;
                    optionsPanel.Content = Localizable.Strings.OptionsForElement;
                }
                else if (node is ChildObjectNode)
                {
                    var fullPath = node.FullPath;
                    metaFilterObjectNodeTransformControl1.SetInterpreter(CreateInterpreter());
                    // Whether the node is a referenced object is passed on so the collection
                    // editor can tell it apart from an owned child object.
                    metaFilterObjectNodeTransformControl1.SetTransform(Transform.Transforms, fullPath, RawMeta, node is ReferencedObjectNode);
                    metaFilterObjectNodeTransformControl1.Visibility = System.Windows.Visibility.Visible;
                    optionsPanel.Content = Localizable.Strings.OptionsForCollection;
                }
            }
        }

        private NetInterpreter CreateInterpreter()
        {
            var node = metaFilterTreeControl1.SelectedNode;
            if (node is ElementNode)
            {
                // An element is not a scope of its own, so the interpreter is built for the object
                // that contains it.
                node = node.ParentNode as BaseNode;
            }

            return MetaObjectNodeTransform.CreateInterpreter(node?.FullPath, RawMeta, DesignerContext);
        }

        protected override void RefreshView()
        {
            base.RefreshView();
            // The flag is true only while the child controls are refilled, then cleared again.
            _ModifiedByRefresh = true;
            RefreshControls();
            _ModifiedByRefresh = false;
        }

        private void RefreshControls()
        {
            metaFilterTreeControl1.Transform = Transform;
            metaFilterTreeControl1.RawMeta = RawMeta;
            metaFilterObjectNodeTransformControl1.AllowedTransformations = IsInbound? ((ISupportsInboundMetaTransform)Action).AllowedTransformations :
                ((ISupportsOutboundMetaTransform)Action).AllowedTransformations;
        }

        /// <summary>
        /// Localize strings
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            layoutPanel.Content = Localizable.Controls.MetaFilterControl_navigationBarPanel1_Text;
            optionsPanel.Content = Localizable.Controls.MetaFilterControl_navigationBarPanelOptions_Text;
        }
        
        public void SetControlHeight(double height)
        {
            // One unit less than the given height keeps the grid from showing a scroll bar.
            this.mainGrid.Height = height - 1; //to avoid scroll bar
        }
    }
}
