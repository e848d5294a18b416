/*
 * Builds WPF DataGrid template columns whose cells show a bound value as plain text and, when
 * edited, switch per row between a plain text box and a text box with a browse button that fills
 * in file or folder paths. AddFileSelectionColumn and AddFolderSelectionColumn set the builder's
 * dialog flags, build a read-only display template and give two editing templates to a
 * FileTypeTemplateSelector. A click on a browse button runs GetFilePaths, which opens a file
 * dialog and writes the chosen path into the cell's text box, whose two-way binding pushes it back
 * to the row. The flags are instance fields read at click time, so every browse button made by one
 * builder uses the settings left by its latest Add call.
 */
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using Selmerel.Transfer;


namespace Selmerel.WindowsControls
{
    public class ContentDataGridTemplateBuilder
    {
        /// <summary>
        /// Read by GetFilePaths to set IsDirectory on the selection dialog; set only by
        /// AddFolderSelectionColumn.
        /// </summary>
        private bool _IsFolder;
        /// <summary>
        /// Passed to the selection dialog to allow several paths, which GetFilePaths then joins
        /// with commas.
        /// </summary>
        private bool _IsMultiSelect;
        public DataGridTemplateColumn AddFileSelectionColumn(ColumnHeaderWithTag columnHeaderWithTag, string bindingPath)
        {
            _IsMultiSelect = true;
            // The display template is a TextBlock bound to the same path, so a cell not in edit
            // mode shows the raw text without any browse button.
            DataGridTemplateColumn column = new() { Header = columnHeaderWithTag };
            var cellTemplate = new DataTemplate();
            var cellContent = new FrameworkElementFactory(typeof(TextBlock));
            cellContent.SetBinding(TextBlock.TextProperty, new Binding(bindingPath));
            cellTemplate.VisualTree = cellContent;
            column.CellTemplate = cellTemplate;
            // The selector is asked for a template per row when editing starts, so one column can
            // mix file rows and plain text rows.
            var fileTypeTemplateSelector = new FileTypeTemplateSelector()
            {
                FileTemplate = CreateFileTemplate(bindingPath),
                TextTemplate = CreateTextTemplate(bindingPath)
            };
            column.CellEditingTemplateSelector = fileTypeTemplateSelector;
            column.Width = 200;
            return column;
        }

        private DataTemplate CreateTextTemplate(string bindingPath)
        {
            DataTemplate cellEditingTemplate = new DataTemplate();
            FrameworkElementFactory textBox = new FrameworkElementFactory(typeof(TextBox));
            // PropertyChanged makes every keystroke reach the bound item at once, not only when
            // the cell loses focus.
            textBox.SetBinding(TextBox.TextProperty, new Binding(bindingPath)
            {
                Mode = BindingMode.TwoWay, // Ensure two-way binding
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged // Update on every change
            });

            textBox.SetValue(FrameworkElement.MinWidthProperty, 150d);
            cellEditingTemplate.VisualTree = textBox;
            return cellEditingTemplate;
        }


        private DataTemplate CreateFileTemplate(string bindingPath)
        {
            DataTemplate cellEditingTemplate = new DataTemplate();
            // The grid's column definitions can't be set through the factory, so FileGrid_Loaded
            // adds them once the real grid exists.
            FrameworkElementFactory grid = new FrameworkElementFactory(typeof(Grid));

            grid.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(FileGrid_Loaded));

            FrameworkElementFactory textBox = new FrameworkElementFactory(typeof(TextBox));
            textBox.SetBinding(TextBox.TextProperty, new Binding(bindingPath)
            {
                Mode = BindingMode.TwoWay, // Ensure two-way binding
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged // Update on every change
            });
            textBox.SetValue(Grid.ColumnProperty, 0);
            textBox.SetValue(FrameworkElement.MinWidthProperty, 100d);
            textBox.SetValue(System.Windows.Controls.Grid.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
            textBox.SetValue(TextBox.IsReadOnlyProperty, false);
            // The tooltip is bound to the same path, so a long path cut off by the box width can
            // still be read in full.
            textBox.SetValue(FrameworkElement.ToolTipProperty, new System.Windows.Data.Binding(bindingPath));
            grid.AppendChild(textBox);

            FrameworkElementFactory btn = new FrameworkElementFactory(typeof(Button));
            btn.SetValue(System.Windows.Controls.Grid.ColumnProperty, 1);
            btn.SetValue(System.Windows.Controls.Control.BackgroundProperty, System.Windows.Media.Brushes.LightBlue);
            btn.SetValue(System.Windows.Controls.Grid.HorizontalAlignmentProperty, HorizontalAlignment.Right);

            // Replacing the button template with just an image means the button draws only the
            // folder icon, with no standard button chrome.
            ControlTemplate controlTemplate = new ControlTemplate(typeof(Button));

            FrameworkElementFactory image = new FrameworkElementFactory(typeof(SelmerelDynamicImage));
            // The icon is scaled to 18 by 18 so it fits inside the 25-wide button set below.
            var imageSrc = IconManager.ResizeImage(IconManager.GetImage(Localizable.Images.FolderIcon), 18, 18);
            image.SetValue(System.Windows.Controls.Image.SourceProperty, imageSrc);

            controlTemplate.VisualTree = image;
            btn.SetValue(System.Windows.Controls.Control.TemplateProperty, controlTemplate);
            btn.SetValue(FrameworkElement.WidthProperty, 25d);
            btn.AddHandler(Button.ClickEvent, new RoutedEventHandler(BrowseButton_Click));
            grid.AppendChild(btn);

            cellEditingTemplate.VisualTree = grid;
            return cellEditingTemplate;
        }

        /// <summary>
        /// Gives the text box a star column that takes all spare width and the button a fixed
        /// 25-wide column matching its Width. The Count check keeps the columns from being added
        /// twice if Loaded fires again, for example when the cell is reloaded.
        /// </summary>
        private void FileGrid_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is Grid fileGrid && fileGrid.ColumnDefinitions.Count == 0)
            {
                fileGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                fileGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
            }
        }

        private FileType _FileType = FileType.FileStorage;

        /// <summary>
        /// Marks the builder for folder selection with the directory file type and then builds the
        /// same column as AddFileSelectionColumn, which does the actual template work.
        /// </summary>
        public DataGridTemplateColumn AddFolderSelectionColumn(ColumnHeaderWithTag columnHeaderWithTag, string bindingPath)
        {
            _IsFolder = true;
            _IsMultiSelect = !_IsFolder;
            _FileType = FileType.Directory;
            return AddFileSelectionColumn(columnHeaderWithTag, bindingPath);
        }

        /// <summary>
        /// Finds the cell's text box by going from the button to its parent grid, the grid built by
        /// CreateFileTemplate. Setting Text goes through the two-way binding to the row. An empty
        /// or whitespace result, as returned on cancel, leaves the existing text untouched.
        /// </summary>
        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as System.Windows.Controls.Button;
            var grid = button?.Parent as Grid;
            var textBox = grid?.Children.OfType<TextBox>().FirstOrDefault();

            if (textBox == null) return;

            var selectedValue = GetFilePaths();
            if (!string.IsNullOrWhiteSpace(selectedValue))
            {
                textBox.Text = selectedValue;
            }
        }
        /// <summary>
        /// With several paths the result is comma-joined, for example "a.txt" and "b.txt" give
        /// "a.txt,b.txt"; with none it falls back to the single FilePath.
        /// </summary>
        private string GetFilePaths(FileSelectionDialogWPF openFileDialog)
        {
            if (openFileDialog.FilePaths != null)
                return string.Join(",", openFileDialog.FilePaths);
            return openFileDialog.FilePath;
        }
        private string GetFilePaths()
        {
            // The file context is the resource catalog in a cloud deployment, otherwise the
            // current project's archive context, which can be null if no project is open.
            IFileContext fileContext = JaldaLinContext.IsCloudDeployment ? JaldaLinContext.Client.ResourceCatalogContext
                                                                          : JaldaLinContext.ProjectController?.GetArchive()?.GetProjectContext();
            // The product browser path always asks for stored files and yields at most one path,
            // an empty string when the dialog returns no path string. The builder's folder and
            // multi-select flags apply only to the other dialog.
            if (JaldaLinContext.Client.UseSelmerelFileBrowser)
            {
                var formFilePathBrowser = new FormFilePathBrowserControlWPF
                {
                    FileContext = fileContext
                };
                formFilePathBrowser.FilePathBrowserControl.FileTypes = new FileType[] { FileType.FileStorage };
                formFilePathBrowser.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                string[] filePath = null;
                var showDialog = formFilePathBrowser.ShowDialog();
                if (showDialog.GetValueOrDefault())
                    filePath = new string[] { formFilePathBrowser.FilePathString ?? string.Empty };
                if (filePath == null || filePath.Length == 0)
                {
                    return string.Empty;
                }
                return string.Join(",", filePath);
            }
            // The file type, multi-select and folder flags set by the Add methods take effect
            // here; the result is read once Show returns, and anything but OK gives an empty
            // string.
            var openFileDialog = new FileSelectionDialogWPF(new FileType[] { _FileType }, _IsMultiSelect)
            {
                IsDirectory = _IsFolder,
                Usage = FileUsage.Read
            };
            openFileDialog.Show();
            return
                openFileDialog.Result == MessageBoxResult.OK
                    ? GetFilePaths(openFileDialog)
                    : string.Empty;
        }
    }

    public class FileTypeTemplateSelector : DataTemplateSelector
    {
        public DataTemplate FileTemplate { get; set; }
        public DataTemplate TextTemplate { get; set; }

        /// <summary>
        /// Only RecordField items of the File multipart type get the browse template; every other
        /// item, including null, gets the plain text box.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is RecordField field && field.MultipartFieldType == MultipartFieldType.File)
            {
                return FileTemplate;
            }
            return TextTemplate;
        }
    }

}
