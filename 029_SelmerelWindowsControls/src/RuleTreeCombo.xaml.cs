/*
 * Wraps an object tree in a drop-down opened by a toggle button and shows the full path of the
 * chosen tree node as SelectedItemText. NetContext is passed on to the tree whenever the
 * dependency property changes, and the element and data type switches go straight to the tree.
 * Picking a node sets the text and unchecks the toggle button, which closes the drop-down, and
 * then raises SelectedItemChanged.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public partial class RuleTreeComboWPF : BaseUserControlWPF, INotifyPropertyChanged
    {
        public static readonly DependencyProperty NetContextProperty =
            DependencyProperty.Register("NetContext", typeof(NetContext), typeof(RuleTreeComboWPF), new PropertyMetadata(null, OnNetContextChanged));

        public NetContext NetContext
        {
            get { return GetValue(NetContextProperty) as NetContext; }
            set { SetValue(NetContextProperty, value); }
        }


        public bool ShowElementNode
        {
            get => TreeViewWpf.ShowElementNode;
            set => TreeViewWpf.ShowElementNode = value;
        }
        public bool ShowDataTypes
        {
            get => TreeViewWpf.ShowDataTypes;
            set => TreeViewWpf.ShowDataTypes = value;
        }
        public bool GetPathWithoutDefault { get; set; }


        public TreeViewNodeViewModel TopNode => TreeViewWpf.TreeItems[0];

        public ObjectTreeWPF TreeDropDown
        {
            get
            {
                return TreeViewWpf;
            }
        }


        private static void OnNetContextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The tree is created by InitializeComponent, so a change that arrives while
            // TreeViewWpf is still null is not passed on.
            if (d is RuleTreeComboWPF control && control.TreeViewWpf != null)
            {
                control.TreeViewWpf.NetContext = e.NewValue as NetContext;

            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string SelectedItemText
        {
            get { return _selectedItemText; }
            set
            {
                // PropertyChanged is raised only when the text actually changes.
                if (_selectedItemText != value)
                {
                    _selectedItemText = value;
                    OnPropertyChanged(nameof(SelectedItemText));
                }
            }
        }

        /// <summary>
        /// Shown until the first node is picked.
        /// </summary>
        private string _selectedItemText = "Select Item";

        public RuleTreeComboWPF()
        {
            InitializeComponent();
            TreeViewWpf.SelectedItemChanged += TreeView_SelectedItemChanged;
            toggleButton.Checked += ToggleButton_Checked;
            toggleButton.Unchecked += ToggleButton_Unchecked;
        }

        private void ToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
            // Both drop-down events pass the toggle button as the sender.
            DropDownClosed?.Invoke(sender, e);
        }

        private void ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            DropDownShown?.Invoke(sender, e);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void TreeView_SelectedItemChanged(
            object sender,
            RoutedPropertyChangedEventArgs<object> e)
        {
            if (e.NewValue is BaseNode node)
            {
                // Only BaseNode selections update the text; other values still close the drop-down
                // and raise the event.
                SelectedItemText = GetPathWithoutDefault ? GetWithoutDefault(node.FullPath) : node.FullPath;
            }

            // Unchecking runs the Unchecked handler, so DropDownClosed fires before
            // SelectedItemChanged when the drop-down was open.
            toggleButton.IsChecked = false;
            // The original sender and event arguments are passed on unchanged.
            SelectedItemChanged?.Invoke(sender, e);
        }

        private string GetWithoutDefault(string objectName)
        {
            var op = new ObjectPath(objectName);
            // A path that does not validate against NetContext is returned unchanged.
            if (!op.IsValid(NetContext))
                return objectName;

            return op.ToStringWithoutDefault();
        }

        public event EventHandler DropDownShown;

        public event EventHandler DropDownClosed;
        public event EventHandler SelectedItemChanged;
    }
}
