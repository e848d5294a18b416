/*
 * Shows a list of FSItem entries in a ListView, with icons chosen by extension, column sorting, a
 * right-click menu, in-place rename and drag-and-drop onto folders. The control does no file work
 * itself: copy, cut, paste, delete, rename, selection and double-click all become events for the
 * host. Setting ItemList, setting enable to true, or setting ListStyle calls RefreshView, which
 * rebuilds every row in CreateList and then swaps the list and the empty label in
 * UpdateIfListEmpty. Each row carries its FSItem in Tag, and SelectedItem, ToFSItemList, the drag
 * handlers and ListViewItemComparer all read it back from there. A text-only placeholder row,
 * matched against the localized Empty literal, stands in for an empty list and is filtered out by
 * EmptyItemCheck.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.BaseControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Localization;
namespace Selmerel.WindowsControls
{
    public partial class FSFileProviderPickFileControl : BaseUserControl
    {
        #region Events . . .

        public delegate void FileSelected(FSItem item);

        /// <summary>
        /// Raised on a selection change, with the first selected row's FSItem, and only when that
        /// row is not the placeholder.
        /// </summary>
        public event FileSelected OnFileSelected;

        public delegate void ItemDoubleClicked(FSItem item);

        /// <summary>
        /// Raised on a mouse double-click on a real row. A drop onto a folder row also raises it,
        /// with that folder, between the cut and the paste.
        /// </summary>
        public event FSFileProviderPickFileControl.ItemDoubleClicked OnItemDoubleClicked;

        public delegate void CloudFileActionPerformed(List<FSItem> items, CloudFileActions action);

        /// <summary>
        /// The list holds the selected FSItems for Copy, Cut and Delete. It is null for a Paste
        /// from the menu, and for a Paste after a drop it holds only the target folder.
        /// </summary>
        public event CloudFileActionPerformed OnCloudFileActionPerformed;

        public delegate void ItemRenamed(FSItem item, string newLabel);

        /// <summary>
        /// Passes on the row's FSItem and the edited label exactly as the ListView reports them.
        /// The label is not checked here.
        /// </summary>
        public event ItemRenamed OnItemRenamed;

        #endregion . . .

        List<FSItem> _ItemList;
        /// <summary>
        /// Used with ListFontFamily to build the list font once, in the constructor.
        /// </summary>
        private static int ListFontSize = 10;
        private static string ListFontFamily = "Segoe UI";
        /// <summary>
        /// One flag shared by all columns and flipped on every header click, so switching to
        /// another column also reverses the direction.
        /// </summary>
        private bool Assending;
        /// <summary>
        /// When true, CreateList adds only folder rows and skips every file.
        /// </summary>
        public bool IsDirectory { get; set; }

        public List<FSItem> ItemList
        {
            get { return _ItemList; }
            // Setting null stores null, but RefreshView is skipped, so the rows already on screen
            // stay as they are.
            set
            {
                _ItemList = value;
                if (_ItemList != null)
                {
                    RefreshView();
                }
            }
        }

        /// <summary>
        /// Returns the Tag of the first selected row, or null when nothing is selected. The
        /// placeholder row has no Tag, so it also yields null.
        /// </summary>
        public FSItem SelectedItem
        {
            get
            {
                if (listObjects.SelectedItems.Count > 0)
                {
                    return (FSItem)listObjects.SelectedItems[0].Tag;
                }
                return null;
            }
        }


        private bool _enable;
        /// <summary>
        /// Setting false only stores the flag and leaves the list as it is. Setting true rebuilds
        /// the rows.
        /// </summary>
        public bool enable
        {
            get { return _enable; }
            set
            {
                _enable = value;
                if (_enable)
                {
                    RefreshView();
                }
            }
        }

        /// <summary>
        /// Write-only. Changing the view also rebuilds all rows.
        /// </summary>
        public View ListStyle
        {
            set 
            { 
                listObjects.View = value;
                RefreshView();
            }
        }

        public FSFileProviderPickFileControl()
        {
            InitializeComponent();

            listObjects.Enabled = false;
            // Two image lists are kept, 20-pixel for small views and 40-pixel for large ones, with
            // the same keys so one ImageKey works in every View.
            listObjects.SmallImageList = CreateImageList(20);
            listObjects.LargeImageList = CreateImageList(40);
            listObjects.Enabled = true;
            // These two handlers are wired here in code rather than in InitializeComponent.
            listObjects.SelectedIndexChanged += ListObjects_SelectedIndexChanged;
            listObjects.MouseDoubleClick += ListObjects_ItemDoubleClicked;
            listObjects.Font = new Font(ListFontFamily, ListFontSize);
        }

        /// <summary>
        /// Each image is stored under its Localizable.Images name, because CreateList looks up
        /// icons by key through ImageKey. In design mode an empty list of the requested size is
        /// returned.
        /// </summary>
        private ImageList CreateImageList(int size)
        {
            ImageList imageList = new ImageList
            {
                ImageSize = new Size(size, size)
            };

            if (DesignMode)
            {
                return imageList;
            }

            // These keys must match every value GetFileImageKey can return, or those rows show no
            // icon.
            imageList.Images.Add(Localizable.Images.FolderLarge,
                WinFormsIconManager.GetImage(Localizable.Images.FolderLarge));

            imageList.Images.Add(Localizable.Images.BigFileIcon,
                WinFormsIconManager.GetImage(Localizable.Images.BigFileIcon));

            imageList.Images.Add(Localizable.Images.CsvFile,
                WinFormsIconManager.GetImage(Localizable.Images.CsvFile));
            imageList.Images.Add(Localizable.Images.TxtFile,
                WinFormsIconManager.GetImage(Localizable.Images.TxtFile));

            imageList.Images.Add(Localizable.Images.XlsFile,
                WinFormsIconManager.GetImage(Localizable.Images.XlsFile));
            imageList.Images.Add(Localizable.Images.XlsxFile,
                WinFormsIconManager.GetImage(Localizable.Images.XlsxFile));

            imageList.Images.Add(Localizable.Images.JsonFile,
                WinFormsIconManager.GetImage(Localizable.Images.JsonFile));

            imageList.Images.Add(Localizable.Images.XmlFile,
                WinFormsIconManager.GetImage(Localizable.Images.XmlFile));

            return imageList;
        }

        private void ListObjects_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndexChanged also fires when the selection is cleared, so the empty case is
            // ignored.
            if (listObjects.SelectedItems.Count <= 0)
                return;

            // Clicking the placeholder deselects it and raises nothing.
            if (EmptyItemCheck(listObjects.SelectedItems[0]))
                return;

            OnFileSelected?.Invoke(SelectedItem);
        }

        /// <summary>
        /// Runs for any mouse double-click on the list. The action uses the current selection, not
        /// the point that was clicked.
        /// </summary>
        private void ListObjects_ItemDoubleClicked(object sender, EventArgs e)
        {
            if (listObjects.SelectedItems.Count <= 0)
                return;

            if (EmptyItemCheck(listObjects.SelectedItems[0]))
                return;

            OnItemDoubleClicked?.Invoke(SelectedItem);
        }

        /// <summary>
        /// Any row whose Text equals the localized Empty literal counts as the placeholder,
        /// including a real item with that exact name. A match is deselected before true is
        /// returned.
        /// </summary>
        private bool EmptyItemCheck(ListViewItem item)
        {
            if (item?.Text != new LocLiterals().Empty)
                return false;

            item.Selected = false;
            return true;
        }

        private void RefreshView()
        {
            // The wait cursor lasts only while the rebuild runs, which is synchronous. Rows are
            // built before visibility is set, so UpdateIfListEmpty sees the new state.
            Cursor.Current = Cursors.WaitCursor;
            CreateList();
            UpdateIfListEmpty();
            Cursor.Current = Cursors.Default;
        }

        private void UpdateIfListEmpty()
        {
            if (ItemList == null)
                return;

            // Both flags come from ItemList.Count, not from the rows added. With IsDirectory set
            // and only files present, the list stays visible even though it has no rows.
            listObjects.Visible = ItemList.Count >= 1;
            labelEmpty.Visible = ItemList.Count < 1;
        }

        private void CreateList()
        {
            if (ItemList == null)
            {
                return;
            }

            var isEmpty = true;

            // The list is cleared and filled again from scratch, so row state such as the gray
            // color left by Cut is reset.
            listObjects.Items.Clear();

            foreach (FSItem item in ItemList)
            {
                // This turns false for any entry at all, before the IsDirectory filter runs, so
                // the placeholder appears only when ItemList itself is empty.
                isEmpty = false;

                // A Length of -1 and every folder show a blank size, while a file with Length 2048
                // shows "2048". The comparer later parses blank sizes as 0.
                var length = item.Length.ToString().Equals("-1") ? string.Empty :
                    item.IsDirectory ? string.Empty : item.Length.ToString();

                var dateModified = item.UpdateDtTm.ToLocalTimeWithMinMaxCheck();
                // The columns are Name, Type, Size and Date. Type is the folder label, the file
                // label when there is no extension, or otherwise the extension string as returned.
                // Folders get a blank date.
                ListViewItem listViewItem = new ListViewItem(new string[]
                                                {
                            item.Name,
                            item.IsDirectory ? Localizable.Strings.Folder
                           : FilePath.GetExtension(item.Name) == string.Empty ? Localizable.Strings.File
                           : FilePath.GetExtension(item.Name),
                            length,
                            item.IsDirectory ? string.Empty : $"{dateModified.ToShortDateString()} {dateModified.ToShortTimeString()}",
                        });
                // All later lookups rely on this Tag, so every real row must carry its FSItem.
                listViewItem.Tag = item;
                listViewItem.ImageKey = item.IsDirectory ? Localizable.Images.FolderLarge : GetFileImageKey(item.Name);
                // For example, with IsDirectory true a file row is built but never added.
                if (!IsDirectory || item.IsDirectory)
                {
                    listObjects.Items.Add(listViewItem);
                }
            }

            if(isEmpty)
                listObjects.Items.Add(new LocLiterals().Empty);
        }

        /// <summary>
        /// Files with an empty or whitespace-only extension get the generic icon. Otherwise the
        /// first character is dropped and the rest is lowercased, so an extension string ".XLSX"
        /// becomes "xlsx" and maps to XlsxFile. Extensions not listed also fall back to the generic
        /// icon.
        /// </summary>
        private string GetFileImageKey(string fileName)
        {
            var extension = Core.FilePath.GetExtension(fileName);

            if (string.IsNullOrWhiteSpace(extension))
            {
                return Localizable.Images.BigFileIcon;
            }

            extension = extension.Substring(1).ToLowerInvariant();

            switch (extension)
            {
                case "xls":
                    return Localizable.Images.XlsFile;
                case "xlsx":
                    return Localizable.Images.XlsxFile;
                case "xml":
                    return Localizable.Images.XmlFile;
                case "csv":
                    return Localizable.Images.CsvFile;
                case "json":
                    return Localizable.Images.JsonFile;
                case "txt":
                    return Localizable.Images.TxtFile;
                default:
                    return Localizable.Images.BigFileIcon;
            }
        }

        /// <summary>
        /// Each click flips Assending and assigns a new comparer, which makes the ListView sort
        /// again. Column 2 sorts by parsed size, column 3 by the raw UpdateDtTm, and all others by
        /// text.
        /// </summary>
        private void listObjects_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (e.Column == 2) //for size column
            {
                this.listObjects.ListViewItemSorter = new ListViewItemComparer(e.Column, Assending = !Assending, typeof(long));
            }
            else if( e.Column == 3) //for date column
            {
                this.listObjects.ListViewItemSorter = new ListViewItemComparer(e.Column, Assending = !Assending, typeof(DateTime));
            }
            else
            {
                this.listObjects.ListViewItemSorter = new ListViewItemComparer(e.Column, Assending = !Assending, typeof(string));
            }
            // Worked example: the first click on Name turns the flag true, the string comparer
            // then sorts by name descending, and a Descending icon is shown. The next click gives
            // ascending order with an Ascending icon.
            if (Assending)
            {
                this.listObjects.SetSortIcon(e.Column, System.Windows.Forms.SortOrder.Descending);
            }
            else
            {
                this.listObjects.SetSortIcon(e.Column, System.Windows.Forms.SortOrder.Ascending);
            }
        }

        private void listObjects_MouseClick(object sender, MouseEventArgs e)
        {
            // Only a right click opens a menu.
            if (e.Button != MouseButtons.Right)
                return;

            // When the focused row is the placeholder, no menu is shown.
            if (EmptyItemCheck(listObjects.FocusedItem))
                return;

            // A click inside the focused row's bounds gets the item menu (Copy, Cut, Delete).
            // Anywhere else gets the Paste menu.
            if (listObjects?.FocusedItem?.Bounds.Contains(e.Location) is true)
            {
                BuildContextMenu(IsItemFocused: true);
                contextMenuStrip1.Show(Cursor.Position);
            }

            else
            {
                BuildContextMenu(IsItemFocused: false);
                contextMenuStrip1.Show(Cursor.Position);
            };
        }

        /// <summary>
        /// The label covers the control when ItemList is empty, so right-clicking it can only offer
        /// Paste.
        /// </summary>
        private void labelEmpty_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;

            BuildContextMenu(IsItemFocused: false);
            contextMenuStrip1.Show(Cursor.Position);
        }

        /// <summary>
        /// A new strip replaces the field on every call, so the menu always shows the current
        /// state. Paste is enabled only when the clipboard holds data under the full type name of
        /// CloudClipboardObject. Nothing in this control writes to the clipboard; it only checks
        /// for that format.
        /// </summary>
        private void BuildContextMenu(bool IsItemFocused)
        {
            contextMenuStrip1 = new ContextMenuStrip();

            if (IsItemFocused)
            {
                contextMenuStrip1.Items.Add(Localizable.Strings.Copy, null, CopyItem_Click);
                contextMenuStrip1.Items.Add(Localizable.Strings.Cut, null, CutItem_Click);
            }

            if (!IsItemFocused)
            {
                var strip = contextMenuStrip1.Items.Add(Localizable.Strings.Paste, null, PasteItem_Click);
                strip.Enabled = Clipboard.ContainsData(typeof(CloudClipboardObject).FullName);
            }

            if (IsItemFocused)
            {
                contextMenuStrip1.Items.Add(Localizable.Strings.Delete, null, DeleteItem_Click);
            }
        }

        /// <summary>
        /// The guard looks only at the first selected row, but the event carries every selected
        /// row's FSItem.
        /// </summary>
        private void CopyItem_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(SelectedItem?.Name))
                return;

            Cursor = Cursors.WaitCursor;
            OnCloudFileActionPerformed?.Invoke(ToFSItemList(listObjects.SelectedItems), CloudFileActions.Copy);
            Cursor = Cursors.Default;
        }

        private void CutItem_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(SelectedItem?.Name))
                return;

            Cursor = Cursors.WaitCursor;
            OnCloudFileActionPerformed?.Invoke(ToFSItemList(listObjects.SelectedItems), CloudFileActions.Cut);

            // The gray text marks rows as cut and stays until the next rebuild.
            foreach (ListViewItem item in listObjects.SelectedItems)
                item.ForeColor = Color.Gray;

            Cursor = Cursors.Default;
        }

        private void PasteItem_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            // No items are sent, so the host decides what is pasted and where.
            OnCloudFileActionPerformed?.Invoke(null, CloudFileActions.Paste);
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Reached from the menu and from the Delete key. The confirmation text includes the number
        /// of selected rows, and only a No answer stops the event.
        /// </summary>
        private void DeleteItem_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(SelectedItem?.Name))
                return;

            if (InfoBox.ShowYesNo(
                string.Format(Localizable.Strings.SureYouWantToDeleteFile, listObjects.SelectedItems.Count.ToString())
                ) == DialogResult.No)
                return;

            Cursor = Cursors.WaitCursor;
            OnCloudFileActionPerformed?.Invoke(ToFSItemList(listObjects.SelectedItems), CloudFileActions.Delete);
            Cursor = Cursors.Default;
        }

        private List<FSItem> ToFSItemList(ListView.SelectedListViewItemCollection items)
        {
            var list = new List<FSItem>();

            foreach (ListViewItem item in items)
            {
                // The "as" cast puts null in the list for any row without an FSItem Tag, such as
                // the placeholder.
                list.Add(item.Tag as FSItem);
            }
            return list;
        }

        private void listObjects_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            // CancelEdit is never set here, so the ListView keeps the edited text whatever the
            // host does with the rename.
            OnItemRenamed?.Invoke(listObjects.Items[e.Item].Tag as FSItem, e.Label);
        }

        private void listObjects_BeforeLabelEdit(object sender, LabelEditEventArgs e)
        {
            // Stops the placeholder row from being renamed.
            if (listObjects.Items[e.Item].Text == new LocLiterals().Empty)
                e.CancelEdit = true;
        }

        private void listObjects_MouseDown(object sender, MouseEventArgs e)
        {
            ListViewHitTestInfo hitTest = listObjects.HitTest(e.Location);

            // A right click on empty space, where HitTest finds no item, opens the Paste menu.
            if (e.Button == MouseButtons.Right && hitTest.Location == ListViewHitTestLocations.None)
            {
                BuildContextMenu(IsItemFocused: false);
                contextMenuStrip1.Show(Cursor.Position);
            }
        }

        /// <summary>
        /// The dragged items are taken from the current selection, not from e.Data. The drop must
        /// land on a folder row. Then three events fire in order: Cut with the selected items, a
        /// double-click with the target folder, and Paste with a list that holds only that folder.
        /// The cut has to come before the paste.
        /// </summary>
        private void listObjects_DragDrop(object sender, DragEventArgs e)
        {
            if (listObjects.SelectedItems.Count == 0)
                return;

            Point cp = listObjects.PointToClient(new Point(e.X, e.Y));
            ListViewItem dragToItem = listObjects.GetItemAt(cp.X, cp.Y);
            if (dragToItem == null)
                return;

            if (!((FSItem)dragToItem.Tag).IsDirectory)
                return;

            List<FSItem> itemsList = new List<FSItem>();
            foreach (ListViewItem item in listObjects.SelectedItems)
            {
                itemsList.Add(item.Tag as FSItem);
            }

            OnCloudFileActionPerformed?.Invoke(itemsList, CloudFileActions.Cut);

            OnItemDoubleClicked?.Invoke((FSItem)dragToItem.Tag);
            List<FSItem> parentItemsList = new List<FSItem>() { (FSItem)dragToItem.Tag };
            OnCloudFileActionPerformed?.Invoke(parentItemsList, CloudFileActions.Paste);
        }

        private void listObjects_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // The selection collection itself is the drag data, offered only as a Move.
            listObjects.DoDragDrop(listObjects.SelectedItems, DragDropEffects.Move);
        }

        private void listObjects_DragEnter(object sender, DragEventArgs e)
        {
            // Move is accepted only when one of the data formats is the
            // SelectedListViewItemCollection type name. For any other drag, Effect stays at its
            // default and the drop is refused.
            for (int i = (e.Data.GetFormats().Length - 1); i >= 0; i--)
            {
                if (e.Data.GetFormats()[i].Equals("System.Windows.Forms.ListView+SelectedListViewItemCollection"))
                    e.Effect = DragDropEffects.Move;
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Saves the current View's description under a fixed key each time the handle is
            // destroyed.
            JaldaLinContext.UserContext.DepositDefault("FilePathBrowserDefaultIconShape",
                listObjects.View.GetDescription());

            base.OnHandleDestroyed(e);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            // Only the first three headers are localized; Date Modified keeps its designer text.
            listObjects.Columns[0].Text = Localizable.Strings.Name1;
            listObjects.Columns[1].Text = Localizable.Strings.Type;
            listObjects.Columns[2].Text = Localizable.Strings.Size;
        }

        private void listObjects_KeyDown(object sender, KeyEventArgs e)
        {
            // The Delete key takes the same path as the menu item, including the confirmation
            // prompt.
            if (e.KeyCode == Keys.Delete)
                DeleteItem_Click(this, e);
        }
    }

    /// <summary>
    /// Implements the manual sorting of items by columns.
    /// </summary>
    class ListViewItemComparer : System.Collections.IComparer
    {
        //We're going to have an int that serves as the column index, like
        //an array, that is based off a 0 index, so Name = 0 Type = 1, etc.
        private int col;
        //We need a boolean that says whether or not we're sorting in order
        private bool Assending;
        //Type is used to determine what action the compare should take when
        //one object is less than or greater than another
        private Type type;

        public ListViewItemComparer()
        {
            // A comparer built this way has a null type, so Compare uses the text branch on column
            // 0 with Assending false.
            col = 0;
        }

        /// <summary>
        /// Set the column index, ascending/descending state, and the type
        /// </summary>
        /// <param name="column">The column we're sorting on</param>
        /// <param name="assending">True for ascending, false for otherwise</param>
        /// <param name="type">The type of the values in the column we're sorting on</param>
        public ListViewItemComparer(int column, bool assending, System.Type type)
        {
            col = column;
            Assending = assending;
            this.type = type;
        }

        /// <summary>
        /// This gets called to sort items. Checks to see if either is null.
        /// Then it checks type, and compares based on the type.
        /// </summary>
        /// <param name="x">The first object to compare, which is a ListViewItem</param>
        /// <param name="y">The second object to compare, which must be a ListViewItem</param>
        /// <returns></returns>
        public int Compare(object x, object y)
        {
            // A null x makes Compare return 1, and a null y makes it return 0, the same as for
            // equal items.
            if (x == null)
                return 1;
            else if (y == null)
                return 0;

            //Neither object is null, so we're ok to cast them to ListViewItems
            ListViewItem itemX = x as ListViewItem;
            ListViewItem itemY = y as ListViewItem;
            // A folder compared with a file gives -1 and a file compared with a folder gives 1, so
            // the file side is placed later. This runs before the column type is checked, so
            // neither the clicked column nor the direction changes it. Every item reaching this
            // point must carry an FSItem in Tag.
            if ((itemX.Tag as FSItem).IsDirectory && !((itemY.Tag as FSItem).IsDirectory))
            {
                return -1;
            }
            else if (!(itemX.Tag as FSItem).IsDirectory && (itemY.Tag as FSItem).IsDirectory)
                return 1;
            if (type == typeof(long))
            {
                //Because we're sorting on the size column, we take the subitem's text
                //which is the size, and we'll parse that to a long
                string sizeX = itemX.SubItems[col].Text;
                string sizeY = itemY.SubItems[col].Text;
                long sizeXLong = 0;
                long sizeYLong = 0;
                // A failed parse leaves 0, so blank sizes (folders and unknown lengths) sort as 0.
                // For example, "" gives 0 and "2048" gives 2048.
                long.TryParse(sizeX, out sizeXLong);
                long.TryParse(sizeY, out sizeYLong);

                //Now that we have the numbers, we can compare them and pass off
                //the results of the comparison
                return Compare(sizeXLong, sizeYLong);
            }
            if (type == typeof(DateTime))
            {
                // This uses the raw UpdateDtTm from the Tags, not the displayed local text, so
                // folders, whose date cell is blank, are still ordered by their own value.
                return Compare((itemX.Tag as FSItem).UpdateDtTm, (itemY.Tag as FSItem).UpdateDtTm);
            }
            // String.Compare with two arguments is culture-sensitive, not ordinal.
            return Compare(itemX.SubItems[col].Text, itemY.SubItems[col].Text);
        }

        #region Overloaded Compare Functions

        /// <summary>
        /// Compares two long numbers with respect to sort order
        /// </summary>
        /// <param name="x">The first long</param>
        /// <param name="y">The second long we're comparing to</param>
        /// <returns>-1 if less than, 1 if greater than, otherwise 0</returns>
        private int Compare(long x, long y)
        {
            // A true flag gives ascending order, as in the DateTime overload.
            if (Assending)
                return x.CompareTo(y);
            else
                return y.CompareTo(x);
        }

        /// <summary>
        /// Compares two string objects with respect to sort order
        /// </summary>
        /// <param name="x">The first string</param>
        /// <param name="y">The second string</param>
        /// <returns>-1 if less than, 1 if greater than, otherwise 0</returns>
        private int Compare(string x, string y)
        {
            // Unlike the long and DateTime overloads, a true flag here puts text in descending
            // order.
            if (Assending)
                return String.Compare(y, x);
            else
                return String.Compare(x, y);
        }

        /// <summary>
        /// Compares two DateTime objects with respect to sort order
        /// </summary>
        /// <param name="x">The first date</param>
        /// <param name="y">The second date</param>
        /// <returns>-1 if less than, 1 if greater than, otherwise 0</returns>
        private int Compare(DateTime x, DateTime y)
        {
            // A true flag gives oldest first.
            if (Assending)
                return DateTime.Compare(x, y);
            else
                return DateTime.Compare(y, x);
        }
        #endregion


    }
}
