/*
 * Provides a drop-down of check boxes over a list of strings, with an extra "All" entry at the top
 * that checks or clears every other entry. Setting ItemsSource rebuilds the Node list bound to the
 * inner combo, then reapplies SelectedItems and the summary Text. Setting SelectedItems rechecks
 * the nodes and refreshes Text. A check box click goes the other way: it keeps the "All" node
 * consistent, writes the checked titles into SelectedItems and refreshes Text. SelectedItems is
 * refilled in place, so a caller holding the list sees the change without a property change
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.WindowsControls
{
    public partial class MultiSelectComboBox : UserControl
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(List<string>), typeof(MultiSelectComboBox),
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnItemsSourceChanged)));

        public List<string> ItemsSource
        {
            get { return (List<string>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems", typeof(List<string>), typeof(MultiSelectComboBox),
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnSelectedItemsChanged)));

        public List<string> SelectedItems
        {
            get { return (List<string>)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(MultiSelectComboBox), new UIPropertyMetadata(string.Empty));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly DependencyProperty DefaultTextProperty =
            DependencyProperty.Register("DefaultText", typeof(string), typeof(MultiSelectComboBox), new UIPropertyMetadata(string.Empty));

        public string DefaultText
        {
            get { return (string)GetValue(DefaultTextProperty); }
            set { SetValue(DefaultTextProperty, value); }
        }

        /// <summary>
        /// DisplayInControl binds this list to the inner combo. When it is not empty, index 0 is
        /// the "All" node and the rest follow the order of ItemsSource.
        /// </summary>
        private ObservableCollection<Node> _nodeList;

        public MultiSelectComboBox()
        {
            InitializeComponent();
            _nodeList = new ObservableCollection<Node>();
            // These events are raised again with this control as the sender, rather than the inner
            // combo.
            MultiSelectCombo.DropDownOpened += (sender, e) => DropDownOpened?.Invoke(this, e);
            MultiSelectCombo.DropDownClosed += (sender, e) => DropDownClosed?.Invoke(this, e);
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as MultiSelectComboBox;
            // Rebuilding the nodes drops all checks, so SelectedItems is applied again afterwards.
            control.DisplayInControl();
            control.SelectNodes();
            control.SetText();
        }

        private static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as MultiSelectComboBox;
            if (control != null)
            {
                control.SelectNodes();
                control.SetText();
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            var cb = (CheckBox)sender;
            var allNode = _nodeList.FirstOrDefault(i => i.Title == "All");

            // Clicking "All" copies its new state to every node, including itself.
            if (cb.Content.Equals("All"))
            {
                bool isChecked = cb.IsChecked ?? false;
                foreach (var node in _nodeList)
                {
                    node.IsSelected = isChecked;
                }
            }
            else
            {
                int selectedCount = 0;
                foreach (var node in _nodeList)
                {
                    if (node.IsSelected && node.Title != "All")
                    {
                        selectedCount++;
                    }
                }

                // Only titles other than "All" are counted, while the total includes the "All"
                // node, so total minus one is the number of real items. Example: items A, B and C
                // give four nodes; with all three checked, 3 == 4 - 1 and "All" gets checked;
                // unchecking B gives 2 and clears it.
                var totalNodes = _nodeList.Count;
                if (allNode != null)
                {
                    if (selectedCount == totalNodes - 1)
                    {
                        allNode.IsSelected = true;
                    }
                    else
                    {
                        allNode.IsSelected = false;
                    }
                }
            }

            SetSelectedItems();
            SetText();
        }

        private void SelectNodes()
        {
            // Checks exactly the nodes listed in SelectedItems.
            if (SelectedItems == null)
                return;

            // Every node is cleared first so that titles dropped from SelectedItems end up
            // unchecked. Titles with no matching node are ignored.
            foreach (var node in _nodeList)
            {
                node.IsSelected = false;
            }

            foreach (var item in SelectedItems)
            {
                var keyValue = item;
                var node = _nodeList.FirstOrDefault(i => i.Title == keyValue);
                if (node != null)
                {
                    node.IsSelected = true;
                }
            }

            int countSelected = _nodeList.Count(n => n.IsSelected && n.Title != "All");
            int countTotal = _nodeList.Count(n => n.Title != "All");

            // When every real item is listed, "All" is checked too. A countTotal above 0 means
            // ItemsSource was non-empty, so the "All" node was added.
            if (countSelected == countTotal  && countTotal > 0)
            {
                _nodeList.FirstOrDefault(i => i.Title == "All").IsSelected = true;
            }
        }

        private void SetSelectedItems()
        {
            if (SelectedItems == null)
            {
                // Assigning a new list raises OnSelectedItemsChanged, which re-runs SelectNodes
                // and SetText, so the list is filled with the checked titles first.
                SelectedItems = _nodeList.Where(n => n.IsSelected && n.Title != "All").Select(n => n.Title).ToList();
            }
            // The list is cleared and refilled in place from the checked nodes, in node order,
            // leaving out "All".
            SelectedItems.Clear();

            foreach (var node in _nodeList)
            {
                if (node.IsSelected && node.Title != "All" && ItemsSource.Count > 0)
                {
                    SelectedItems.Add(node.Title);
                }
            }
        }

        private void DisplayInControl()
        {
            _nodeList.Clear();
            // The "All" node is added only when there is at least one item; a null ItemsSource
            // gives an empty list.
            if (ItemsSource != null && ItemsSource.Count > 0)
                _nodeList.Add(new Node("All"));
            foreach (var item in ItemsSource ?? new List<string>())
            {
                Node node = new Node(item);
                _nodeList.Add(node);
            }
            MultiSelectCombo.ItemsSource = _nodeList;
        }

        private void SetText()
        {
            if (SelectedItems != null)
            {
                // If the "All" node is checked, the text is just "All". Otherwise the checked
                // titles are joined with commas and the trailing comma is trimmed, so B and C give
                // "B,C," and then "B,C".
                var tb = new StringBuilder();
                foreach (var node in _nodeList)
                {
                    if (node.IsSelected && node.Title == "All")
                    {
                        tb = new StringBuilder();
                        tb.Append("All");
                        break;
                    }
                    else
                    {
                        if (node.IsSelected && node.Title != "All")
                        {
                            tb.Append(node.Title);
                            tb.Append(',');
                        }
                    }
                }
                Text = tb.ToString().TrimEnd(',');
            }
            // When SelectedItems is null, Text keeps its earlier value. An empty result, including
            // the case where nothing is checked, falls back to DefaultText.
            if (string.IsNullOrEmpty(Text))
                Text = DefaultText;
        }

        public event EventHandler DropDownOpened;

        public event EventHandler DropDownClosed;
    }
}
