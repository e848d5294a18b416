/*
 * A Grid that stacks source panes as auto-height rows and reports the selected pane index to
 * subscribers. AddRow and RemoveRow change Children, RowDefinitions and RowCount together, and
 * RemoveRow renumbers rows to match positions in Children. GetTree maps a pane index to the tree
 * of whichever of the four pane types sits at that position.
 */
using System.Windows;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.BaseControls.IDE;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using System.Windows.Controls;

namespace Selmerel.QueryEditor
{
    public class CustomNavigationBar2WPF : Grid
    {
        /// <summary>
        /// -1 means no pane is selected. The setter raises OnSelectionChanged on every assignment,
        /// even when the value does not change.
        /// </summary>
        private int _SelectedPane = -1;
        public int SelectedPane
        {
            get => _SelectedPane;
            set
            {
                _SelectedPane = value;
                OnSelectionChanged?.Invoke(_SelectedPane);
            }
        }

        public delegate void SelectionChangingDelegate(int selectedPane);
        public event SelectionChangingDelegate OnSelectionChanged;

        public int RowCount { get; set; }

        /// <summary>
        /// index must be between 0 and Children.Count. Only the new control gets a row number here;
        /// existing children keep theirs.
        /// </summary>
        public void AddRow(object control, int index)
        {
            Children.Insert(index, control as UIElement);
            RowDefinitions.Insert(index, new RowDefinition() { Height = GridLength.Auto });

            SetRow(control as UIElement, index);
            RowCount++;
        }

        /// <summary>
        /// Every remaining child is then renumbered by SetIndex. Example: removing index 1 of three
        /// rows moves the child that was in row 2 to row 1.
        /// </summary>
        public void RemoveRow(int index)
        {
            Children.RemoveAt(index);
            RowDefinitions.RemoveAt(index);
            SetIndex();
            RowCount--;
        }

        private void SetIndex()
        {
            for (int i = 0; i < Children.Count; i++)
            {
                SetRow(Children[i], i);
            }
        }

        /// <summary>
        /// Get TreeView of DBSourcePane or FileSourcePane
        /// </summary>
        public IDataSourceTree GetTree(int id)
        {
            // Calls from other threads are re-run on the UI thread, since Children may only be
            // read there. A negative id returns null, and an id past the end throws from the
            // Children indexer.
            if (!Dispatcher.CheckAccess())
            {
                return Dispatcher.Invoke(() => { return GetTree(id); });
            }

            if (id >= 0)
            {
                if (Children[id] is DbSourcePaneWPF pane)
                {
                    return pane.Tree;
                }

                if (Children[id] is ProjectSourcePaneWPF projectPane)
                {
                    return projectPane.Tree;
                }

                if (Children[id] is FileSourcePaneWPF filePane)
                {
                    return filePane.Tree;
                }

                if (Children[id] is ResourceCatalogPaneWPF resourceCatalogPane)
                {
                    return resourceCatalogPane.Tree;
                }
            }

            return null;
        }
    }
}
