/*
 * Shows an XML layout's metadata as a tree. For the selected schema type, it lists that type's
 * subtypes, so the user can choose which polymorphic subtypes the layout records. RefreshView
 * rebuilds the tree from a new interpreter context. Selecting a node fills the list, marking
 * subtypes already stored under that type name in PolymorphicTypes. Changing the marks overwrites
 * that entry and refreshes the tree. _ModifiedByRefresh flags programmatic changes so both
 * handlers ignore them.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.Xml
{
    /// <summary>
    /// Interaction logic for XmlLayoutEditorWPF.xaml
    /// </summary>
    public partial class XmlLayoutEditorWPF : BaseDataFlowItemEditorControlWPF
    {
        private XmlLayout XmlLayout => (Action as DataflowItemDataWithLayout).Layout as XmlLayout;
        /// <summary>
        /// Last metadata object taken from the tree. It is kept when the next selection is not an
        /// ObjectNode, and it is still set for subtypes and wrappers, which get an empty list.
        /// </summary>
        private XmlMetaObject _CurrentObject;
        private bool _ModifiedByRefresh;

        public XmlLayoutEditorWPF()
        {
            InitializeComponent();
            treeView.SelectedItemChanged += treeView_AfterSelect;
            checkedListBoxPolymorphicTypes.SelectionChanged += checkedListBoxPolymorphicTypes_ItemCheck;
        }

        private string TypeName => _CurrentObject.SchemaType.QualifiedName.Name;

        private void checkedListBoxPolymorphicTypes_ItemCheck(object sender, EventArgs e)
        {
            RefreshPolymorphicTypes();
        }

        private void RefreshPolymorphicTypes()
        {
            // Skips when no type has been picked or when ShowTypes is filling the list.
            if (_CurrentObject == null || _ModifiedByRefresh)
                return;
            XmlPolymorphicType xmlPolymorphicType = XmlLayout.PolymorphicTypes.Get(TypeName);
            // Replaces the stored subtypes with exactly the selected items, so an unselected item
            // is removed from the layout.
            xmlPolymorphicType.Subtypes.Clear();
            foreach (object item in checkedListBoxPolymorphicTypes.SelectedItems)
                xmlPolymorphicType.Subtypes.Add(item.ToString());
            // RefreshView sets the flag, so a tree selection change caused by the rebuild does not
            // rerun ShowTypes.
            RefreshView();
        }

        private void treeView_AfterSelect(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            ShowTypes();
        }

        private void ShowTypes()
        {
            // Clearing the list may raise SelectionChanged. The flag keeps RefreshPolymorphicTypes
            // from wiping the stored subtypes at that point.
            _ModifiedByRefresh = true;
            checkedListBoxPolymorphicTypes.Items.Clear();
            _ModifiedByRefresh = false;
            var node = treeView.SelectedItem as ObjectNode;
            if (node == null)
                return;
            _CurrentObject = (XmlMetaObject)node.Meta;
            // Polymorphic subtypes and wrappers get no subtype list.
            if (_CurrentObject == null || _CurrentObject.IsPolymorphicSubtype || _CurrentObject.IsPolymorphicWrapper)
                return;
            _ModifiedByRefresh = true;
            string text = _CurrentObject.SchemaType.QualifiedName.Name;
            var subTypes = XmlLayout.XmlSchema.GetSubTypes(_CurrentObject.SchemaType);
            var source = XmlLayout.PolymorphicTypes.Get(text).Subtypes;
            foreach (var arg in subTypes)
                checkedListBoxPolymorphicTypes.AddItem(arg.Name, source.Contains(arg.Name), null);
            _ModifiedByRefresh = false;
        }

        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;
            // Each refresh uses a new interpreter, with the layout's Meta declared under the name
            // Source, and gives its context to the tree.
            var netInterpreter = new NetInterpreter(false);
            netInterpreter.Declare("Source", XmlLayout.Meta, true);
            treeView.NetContext = netInterpreter.Context;
            if (treeView.TopNode != null)
                treeView.TopNode.DescText = string.Format("({0})", XmlLayout.Meta?.Name);
            _ModifiedByRefresh = false;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBoxSubTypeOptions.Header = Localizable.Controls.XmlLayoutEditor_groupBoxSubTypeOptions_Text;
        }
    }
}
