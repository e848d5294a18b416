/*
 * Shows a COBOL source layout as a tree and edits the user attributes of the selected node.
 * RefreshView applies the stored user attributes to the layout's top meta. It then declares the
 * source meta as "Source" in a new interpreter and hands that context to the tree. Selecting a
 * node rebuilds and validates its object path and binds it to the attribute editor. Moving next or
 * back recomputes the layout's redefines and never blocks navigation.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Cobol;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.CommandLinks;

#nullable enable

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for PageLayoutCobolSourceWPF.xaml
    /// </summary>
    public partial class PageLayoutCobolSourceWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Toggle for one re-entry. The first pass with a meta sets it false and calls the handler
        /// again; the nested pass sets it back to true. Each selection therefore rebuilds the path
        /// and rebinds twice.
        /// </summary>
        bool selected = true;

        public PageLayoutCobolSourceWPF()
        {
            InitializeComponent();
            treeView.SelectedItemChanged += treeView_AfterSelect;
        }

        public bool CanMoveNext
        {
            // The getter updates the layout's redefines as a side effect before allowing the move.
            get
            {
                UpdateRedefines();
                return true;
            }
        }

        public bool CanMoveBack
        {
            get 
            {
                UpdateRedefines();
                return true;
            }
        }

        CobolLayout cobolLayout
        {
            // The direct cast throws if Action is not a COBOL source item; the as cast gives null
            // if the layout is not a CobolLayout.
            get { return ((DataflowItemDataSourceCobol)Action).Layout as CobolLayout; }
        }


        /// <summary>
        /// Always false, so no refresh is offered for this page.
        /// </summary>
        public bool CanRefresh
        {
            get { return false; }
        }

        public bool IsLayoutBuildNeeded { get; set; }

        private void UpdateRedefines()
        {
            cobolLayout.UpdateRedefines();
        }

        void treeView_AfterSelect(object sender, EventArgs e)
        {
            // ObjectNode and ElementNode are checked separately; if the selection is neither, meta
            // stays null and nothing happens.
            CobolMetaBase meta = null;

            ObjectNode? objectNode = treeView.SelectedItem as ObjectNode;
            if (objectNode != null)
            {
                meta = (CobolMetaBase)objectNode.Meta;
            }

            ElementNode? elementNode = treeView.SelectedItem as ElementNode;
            if (elementNode != null)
            {
                meta = (CobolMetaBase)elementNode.Meta;
            }

            if (meta != null)
            {
                // The path is rebuilt from its stored string on each selection and then validated
                // against the layout's meta.
                meta.UserAttributes.Path = new ObjectPath(meta.UserAttributes.PathStr);
                meta.UserAttributes.Path.Validate(cobolLayout.Meta);

                cobolUserAttributes.CobolMetaBase = meta;

                if (selected)
                {
                    selected = false;
                    // Passes a null sender, which the handler never reads.
                    treeView_AfterSelect(null, e);
                }
                else
                {
                    selected = true;
                }
            }
        }

        protected override void RefreshView()
        {
            base.RefreshView();
            // Attributes are applied after the base refresh and before the tree gets its
            // interpreter context.
            cobolLayout.ReaderOptions.UserAttributes.ApplyAttributes(cobolLayout.TopMeta);

            var interpreter = new NetInterpreter(false);
            interpreter.Declare("Source", cobolLayout.SourceMeta, true);

            treeView.NetContext = interpreter.Context;
            if (treeView.TopNode != null)
            {
                // A source meta named X gives "(X)"; a null source meta gives "()", because
                // string.Format renders null as empty.
                treeView.TopNode.DescText = string.Format("({0})", cobolLayout.SourceMeta?.Name);
            }
        }

        public List<ISelmerelBarCommandLink> GetPageCommands()
        {
            // An empty list: this page adds no commands of its own.
            return new List<ISelmerelBarCommandLink>
            {
           };
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
        }

        private void WizardPageLayoutCobolSource_SizeChanged(object sender, EventArgs e)
        {

        }
    }
}
