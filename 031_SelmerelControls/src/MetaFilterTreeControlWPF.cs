using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.Controls
{
    /// <summary>
    /// Tree of the raw meta of a meta transform; it can show only the nodes the transform modifies.
    /// </summary>
    public class MetaFilterTreeControlWPF : BaseUserControlWPF
    {
        public IMetaObject RawMeta
        {
            get => _rawMeta;
            set
            {
                // A null value is ignored, so the previous tree stays shown.
                if (value is null) return;
                _rawMeta = value;
                BuildTree();
            }
        }

        public ActionMetaTransform Transform { get; set; }
        private IMetaObject _rawMeta;

        private readonly ObjectTreeFilterWPF objectTreeFilter1;
        private readonly CheckBox checkBoxModified;

        public event Action OnSelectedChanged;

        public TreeViewNodeViewModel SelectedNode => objectTreeFilter1.SelectedNode;

        public MetaFilterTreeControlWPF()
        {
            objectTreeFilter1 = new ObjectTreeFilterWPF { ShowChildNodes = true, ShowDataTypes = true, ShowElementNode = true };
            checkBoxModified = new CheckBox { Content = Localizable.Controls.ShowModifiedNodesOnly, Margin = new Thickness(4) };
            var panel = new DockPanel();
            DockPanel.SetDock(checkBoxModified, Dock.Top);
            panel.Children.Add(checkBoxModified);
            panel.Children.Add(objectTreeFilter1);
            Content = panel;

            objectTreeFilter1.OnSelectedChanged += ObjectTreeFilter1_OnSelectedChanged;
            checkBoxModified.Checked += CheckBoxModified_CheckedChanged;
            checkBoxModified.Unchecked += CheckBoxModified_CheckedChanged;
        }

        public void SelectPath(string path)
        {
            objectTreeFilter1.SelectPath(path);
        }

        private void CheckBoxModified_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // The path is read before rebuilding because BuildTree replaces the nodes, and
            // SelectPath restores the selection in the new tree.
            var selectedPath = objectTreeFilter1.SelectedNode?.FullPath;
            BuildTree();
            if (selectedPath != null)
            {
                objectTreeFilter1.SelectPath(selectedPath);
            }
            // Raised even when the same path is restored, because the selected node object has
            // changed.
            OnSelectedChanged?.Invoke();

            // Expanding shows every modified node in the filtered tree.
            if (checkBoxModified.IsChecked == true)
            {
                objectTreeFilter1.ExpandAll();
            }
        }

        private void ObjectTreeFilter1_OnSelectedChanged()
        {
            OnSelectedChanged?.Invoke();
        }

        public void BuildTree()
        {
            if (RawMeta is null) return;

            var tree = checkBoxModified.IsChecked == true
                ? new MetaObjectTransformer(Transform).GetModifiedNodes(RawMeta)
                : RawMeta;

            // Transform must be assigned before RawMeta is set, because its Transforms are read
            // here on every rebuild.
            objectTreeFilter1.BuildTree(tree, Transform.Transforms);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            checkBoxModified.Content = Localizable.Controls.ShowModifiedNodesOnly;
        }
    }
}
