/*
 * Shows a WPF panel for adding a project item. On load it fills a tile panel with templates:
 * project-item templates on the artifacts tab, or licensed connection templates on any other tab.
 * _CurrentDocumentTemplateList is kept in the same order as the tiles so that selected tiles can
 * be found again by name. Selecting a tile shows its description, chooses the template and
 * proposes a file name, and the name box then keeps NewItemFileName in sync. The add button, Enter
 * or a double-click validates the name, creates the file in Directory and raises NewItemAdded.
 * Closing raises Closed, and typing in the search box rebuilds the tiles with filtering.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using DefaultManager = Selmerel.BaseControls.Common.DefaultManager;
using Selmerel.BaseControls.Search_TextBox;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Packaging;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using Label = System.Windows.Controls.Label;

namespace Selmerel.QueryEditor
{
    public partial class UserControlAddNewProjectItemWPF : BaseUserControlWPF
    {
        private const string AmpersandSign = "&";
        private const string DOT = ".";
        /// <summary>
        /// This key is used to record the last chosen tile's file-name prefix with DefaultManager.
        /// </summary>
        private const string _MruTag = "DefaultTemplateType";
        /// <summary>
        /// This is the shared template list, used for the artifacts tiles, for new-name generation
        /// and for the Database template that connection files are built from.
        /// </summary>
        private readonly DocumentTemplateList _DocumentTemplateList = IdeManager.Instance.DocumentTemplates;

        /// <summary>
        /// Holds only the templates currently shown as tiles. Name lookups in GetSelectedTemplate
        /// and UpdateDescription therefore find only visible templates.
        /// </summary>
        private DocumentTemplateList _CurrentDocumentTemplateList;

        private DocumentTemplateBase _CurrentDocumentTemplate;

        /// <summary>
        /// Updated by the name box on each edit. VerifyFilePathAsync may also append an extension
        /// to it.
        /// </summary>
        public string NewItemFileName = string.Empty;
        public bool isSpecific = false;
        public string DefaultDocumentTemplate;

        public string SelectedTabPage { get; set; } = string.Empty;

        public string Directory { get; set; } = string.Empty;

        private bool _Loaded;

        public FileType DocumentType;

        public UserControlAddNewProjectItemWPF()
        {
            InitializeComponent();
            _CurrentDocumentTemplateList = new DocumentTemplateList();


            Loaded += UserControlAddNewProjectItemWPF_Loaded;
            Unloaded += UserControlAddNewProjectItemWPF_Unloaded;
        }

        private void UserControlAddNewProjectItemWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            _Loaded = false;
            addButton.Click -= addButton_Click;
            closeButton.Click -= closeButton_Click;
            fileNameTextBox.TextChanged -= nameTextBox_TextChanged;
            searchItemTextBox.DelayedTextChanged -= searchItemTextBox_TextChanged;
            documentsFlowLayoutPanel.MouseDoubleClick -= documentFlowLayoutPanel_ItemDoubleClicked;
            documentsFlowLayoutPanel.SelectionChanged -= documentFlowLayoutPanel_ItemSelectionChanged;
        }

        private void UserControlAddNewProjectItemWPF_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the tree. The flag keeps setup to
            // once per load, and Unloaded clears it and detaches the handlers so that they are
            // re-attached only once.
            if (_Loaded) return;
            _Loaded = true;
            SetTextBoxProperties();
            // In create mode the heading and button show creation wording instead of the add
            // wording.
            if (CreateMode)
            {
                addNewItemLabel.Content = Strings.CreateNew;
                addButton.Content = Strings.Create;
            }

            addButton.Click += addButton_Click;
            closeButton.Click += closeButton_Click;

            searchItemTextBox.DelayedTextChanged += searchItemTextBox_TextChanged;
            searchItemTextBox.BorderThick = 1;

            fileNameTextBox.TextChanged += nameTextBox_TextChanged;
            documentsFlowLayoutPanel.MouseDoubleClick += documentFlowLayoutPanel_ItemDoubleClicked;
            documentsFlowLayoutPanel.SelectionChanged += documentFlowLayoutPanel_ItemSelectionChanged;
            documentsFlowLayoutPanel.PreviewKeyDown += DocumentsFlowLayoutPanel_PreviewKeyDown;

            AddSupportedItemTiles();
        }

        public string NewItemFullPath
        {
            get
            {
                return FilePath.Combine(Directory, NewItemFileName);
            }
        }

        public bool CreateMode { get; set; }

        public string CreatedItemFileName
        {
            get
            {
                return NewItemFileName;
            }
        }

        public bool? DialogResult { get; set; }
        private void SetTextBoxProperties()
        {
            SetFileNameTextBoxProperties();
            SetSearchTextBoxProperties();
        }


        private void SetSearchTextBoxProperties()
        {
            searchItemTextBox.Foreground = new SolidColorBrush(Colors.Gainsboro);
            searchItemTextBox.InactiveForeColor = Colors.Gainsboro;
            searchItemTextBox.InactiveText = Strings.SearchItem;
            searchItemTextBox.IncreaseHeight = true;
            searchItemTextBox.IsImageOnLeft = false;

        }

        private void SetFileNameTextBoxProperties()
        {
            fileNameTextBox.Text = string.Empty;
        }

        void AddSupportedItemTiles(bool filter = false)
        {
            documentsFlowLayoutPanel.Items.Clear();
            // Only the exact value "ArtifactsTabPage" lists project-item templates. Any other
            // value, including the empty default, lists connection templates.
            switch (SelectedTabPage)
            {
                case "ArtifactsTabPage":
                    FillPanelAndAssignDefault(filter);
                    break;
                default:
                    AddConnectionsInPanelAndAssignDefault(filter);
                    break;
            }
        }

        private void AddConnectionsInPanelAndAssignDefault(bool filter = false)
        {
            _CurrentDocumentTemplateList.Clear();
            documentsFlowLayoutPanel.Items.Clear();

            foreach (var documentTemplate in ConnectionDocumentTemplatesList.ConnectionTemplateList)
            {
                var LicenseString = GetConnectionTemplateName(documentTemplate.Name);
                // A template is skipped when the search filters it out or when its mapped license
                // item is not licensed. A name with no mapping checks the item "Unknown".
                if (MatchesFilter(filter, documentTemplate) || !JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed(LicenseString))
                {
                    continue;
                }

                // The database connection tile is additionally hidden when the current package
                // check returns true.
                if (documentTemplate.Name == "Database Connection" && IsDatabaseConnectionHidden())
                {
                    continue;
                }

                var itemTile = new SelmerelStyledItemTileWPF
                {
                    ItemName = documentTemplate.Name,
                    ItemIcon = IconManager.GetImage(documentTemplate.ImageName),
                    ItemText = documentTemplate.NewFileNamePrefix,
                    ItemType = documentTemplate.FileType
                };
                SetTileItemProperties(itemTile);
                _CurrentDocumentTemplateList.Add(documentTemplate);
            }

            // No tile is selected after a refill, so the description, icon and name box are
            // cleared and the name box is disabled until a tile is chosen.
            SetDefaults();
        }

        private static bool IsDatabaseConnectionHidden()
        {
            return JaldaLinContext.Client.LicenseManager.CurrentPackage.IsReportMinerPersonal();
        }

        private string GetConnectionTemplateName(string connectionName)
        {
            return connectionName switch
            {
                "API Connection" => "SharedRestApiConnection",
                "Database Connection" => "SharedConnection",
                "Cloud Connection" => "SharedWebConnection",
                _ => "Unknown"
            };
        }

        private void SetDefaults()
        {
            documentTypeLabel.Content = string.Empty;
            documentDescriptionIcon.Source = null;
            descriptionBox.Text = string.Empty;
            fileNameTextBox.Text = string.Empty;
            fileNameTextBox.IsEnabled = false;
        }

        private void FillPanelAndAssignDefault(bool filter = false)
        {
            _CurrentDocumentTemplateList.Clear();
            documentsFlowLayoutPanel.Items.Clear();
            // The sort key ignores ampersands, so a name such as "&Query" sorts as "Query".
            var documentTemplateList = _DocumentTemplateList.OrderBy(x => x.Name.Replace(AmpersandSign, ""));

            foreach (var documentTemplate in documentTemplateList)
            {
                if (MatchesFilter(filter, documentTemplate))
                {
                    continue;
                }

                // Templates without the ProjectItem flag are not offered here.
                if (!documentTemplate.TemplateFlags.HasFlag(DocumentTemplateFlags.ProjectItem) &&
                    !documentTemplate.TemplateFlags.HasFlag(DocumentTemplateFlags.ProjectItem))
                {
                    continue;
                }

                if (documentTemplate.Name.Contains(AmpersandSign))
                {
                    // This rewrites the Name on the shared template object itself, so the
                    // ampersand is also gone for every later use of that template.
                    documentTemplate.Name = documentTemplate.Name.Replace(AmpersandSign, string.Empty);
                }

                var itemTile = new SelmerelStyledItemTileWPF
                {
                    ItemName = documentTemplate.Name,
                    ItemIcon = ProjectItemIconManager.GetImage(documentTemplate.FileType),
                    ItemText = documentTemplate.NewFileNamePrefix,
                    ItemType = documentTemplate.FileType,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0)
                };
                SetTileItemProperties(itemTile);

                _CurrentDocumentTemplateList.Add(documentTemplate);
            }
            SetDefaults();

        }

        private bool MatchesFilter(bool filter, DocumentTemplateBase documentTemplate)
        {
            // Returns true, meaning skip, only when filtering is on and the search text occurs
            // neither in the name nor in the file-type name, ignoring case. For example, the
            // search "que" keeps a template named "Query", while "xyz" drops it.
            return filter && !documentTemplate.Name.Contains(searchItemTextBox.Text, StringComparison.OrdinalIgnoreCase)
                          && !documentTemplate.FileType.ToString().Contains(searchItemTextBox.Text, StringComparison.OrdinalIgnoreCase);
        }


        private void SetTileItemProperties(SelmerelStyledItemTileWPF itemTile)
        {
            itemTile.Focusable = true;
            documentsFlowLayoutPanel.Items.Add(itemTile);
        }


        private void SelectTemplate(string defaultTemplateType)
        {
            _CurrentDocumentTemplate = GetSelectedTemplate(defaultTemplateType);
            if (_CurrentDocumentTemplate != null)
            {
                // The proposed name is built by the shared list from the template's prefix and
                // file type. Setting the text also triggers nameTextBox_TextChanged, which copies
                // it into NewItemFileName.
                fileNameTextBox.Text = _DocumentTemplateList.GetNewName(_CurrentDocumentTemplate.NewFileNamePrefix, _CurrentDocumentTemplate.FileType);
                fileNameTextBox.IsEnabled = true;
                EnableAddButton();
            }
            else
            {
                fileNameTextBox.Text = string.Empty;
                fileNameTextBox.IsEnabled = false;
            }
        }

        private DocumentTemplateBase GetSelectedTemplate(string defaultTemplateType)
        {
            // Tiles carry the template name, so the lookup is by name. If no visible template has
            // that name, the first visible one is used, and when the panel is empty the result is
            // null.
            return _CurrentDocumentTemplateList.Contains(defaultTemplateType)
                ? _CurrentDocumentTemplateList[defaultTemplateType]
                : _CurrentDocumentTemplateList.FirstOrDefault();
        }
        private void EnableAddButton()
        {
            addButton.IsEnabled = true;
        }

        private void DocumentsFlowLayoutPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter with a selected tile and an enabled add button behaves like clicking Add.
            // Marking the event handled stops the panel from processing the key further.
            if (e.Key == Key.Enter && documentsFlowLayoutPanel.SelectedItem != null && addButton.IsEnabled)
            {
                addButton_Click(this, new RoutedEventArgs());
                e.Handled = true;
            }
        }

        private void documentFlowLayoutPanel_ItemSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
            {
                return;
            }

            // Only the first newly selected item is used, and it must be a styled tile.
            if (!(e.AddedItems[0] is SelmerelStyledItemTileWPF itemTile))
            {
                return;
            }

            UpdateDescription(itemTile);
            EnableAddButton();
            SelectTemplate(itemTile.ItemName);

            // The tile's text, the template's new-file prefix, is recorded as the default under
            // _MruTag.
            DefaultManager.SetDefault(_MruTag, itemTile.ItemText);
            itemTile.Focus();
        }

        private SelmerelStyledItemTileWPF GetItemTile(object sender)
        {
            SelmerelStyledItemTileWPF itemTile;
            var control = sender as System.Windows.Controls.Control;

            // When the event came from a child control inside a tile, that tile is returned.
            // Otherwise the sender itself is taken as the tile, and the result is null if it is
            // not one.
            if (control.Parent.GetType() == typeof(SelmerelStyledItemTileWPF))
            {
                itemTile = control.Parent as SelmerelStyledItemTileWPF;
            }
            else
            {
                itemTile = control as SelmerelStyledItemTileWPF;
            }

            return itemTile;
        }

        private void UpdateDescription(SelmerelStyledItemTileWPF itemTile)
        {
            documentTypeLabel.Content = itemTile.ItemName;
            documentDescriptionIcon.Source = itemTile.ItemIcon;
            // On the artifacts tab the description comes from the tile's file type, and on the
            // connections tab from the visible template with the tile's name. Any other tab value
            // gives an empty description, even though connection tiles are listed there.
            descriptionBox.Text = SelectedTabPage switch
            {
                "ArtifactsTabPage" => ProjectItemDescriptionManager.GetDescription(itemTile.ItemType),

                "ConnectionsTabPage" => _CurrentDocumentTemplateList[itemTile.ItemName].Description,
                _ => string.Empty,
            };
        }

        private void documentFlowLayoutPanel_ItemDoubleClicked(object sender, MouseButtonEventArgs e)
        {
            // Restricts the handler to a click count of exactly two, so further rapid clicks do
            // not add the item again.
            if (e.ClickCount == 2)
            {
                var selectedItem = documentsFlowLayoutPanel.SelectedItem as SelmerelStyledItemTileWPF;
                if (!(selectedItem is { }))
                {
                    return;
                }

                SelectTemplate(selectedItem.ItemName);
                DefaultManager.SetDefault(_MruTag, selectedItem.ItemText);

                // The event arguments are passed as null; the handler does not read them.
                addButton_Click(this, null);
            }
        }

        public delegate void AddNewItem();

        public delegate void CloseUserControl();

        public event AddNewItem NewItemAdded;

        public event CloseUserControl Closed;

        /// <summary>
        /// Being async void, this method catches all exceptions itself. A failed validation sets
        /// DialogResult to null and returns, before any file is written or NewItemAdded is raised.
        /// </summary>
        private async void addButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CreateMode)
                {
                    // In create mode the chosen type is recorded and the name is validated before
                    // CreateDocument writes the file.
                    DocumentType = _CurrentDocumentTemplate.FileType;
                    if (!await VerifyFilePathAsync())
                    {
                        DialogResult = null;
                        return;
                    }
                    DialogResult = true;
                }
                else
                {
                    var valid = await VerifyFilePathAsync();
                    if (valid == false)
                    {
                        DialogResult = null;
                        return;
                    }
                }

                CreateDocument();
                DialogResult = true;

                NewItemAdded?.Invoke();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void CreateDocument()
        {
            var filePath = FilePath.Combine(Directory, NewItemFileName);

            if (SelectedTabPage == "ConnectionsTabPage")
            {
                var LicenseString = GetConnectionTemplateName(_CurrentDocumentTemplate.Name);
                // A connection file always starts as an empty Database document, whichever
                // connection tile was chosen. Its kind comes only from the action added next, for
                // example "API Connection" maps to the "SharedRestApiConnection" action template.
                _DocumentTemplateList[FileType.Database].CreateAndSaveEmptyDocument(filePath);

                AddSourceActionInDocument(filePath, LicenseString);
                return;
            }
            _CurrentDocumentTemplate.CreateAndSaveEmptyDocument(filePath);
        }

        private void AddSourceActionInDocument(string fullpath, string templateName)
        {
            var flowDocument = FlowDocument.Load(fullpath, FileType.Database, null);
            var actionTemplate = FlowTemplateLoader.Instance.Get(templateName);
            // The single action is placed at point (100, 100) and named after the new file without
            // its extension.
            var newAction = CreateAction(new System.Windows.Point(100, 100), actionTemplate,
                FilePath.GetFileNameWithoutExtension(fullpath));

            flowDocument.Actions.Add(newAction);

            flowDocument.Save(fullpath);

        }

        private FlowDocumentItemAction CreateAction(System.Windows.Point pt, IFlowActionTemplate taskTemplate, string name = null)
        {
            // Records a use of the action template's toolbox item before the action is built.
            UsageTracker.UpdateToolboxItemUsage(taskTemplate.Name);

            var newAction = new FlowDocumentItemAction(taskTemplate, name);
            newAction.NodeBounds = newAction.GetBoundsInfo(pt.X, pt.Y, taskTemplate);

            return newAction;
        }
        public async Task<bool> VerifyFilePathAsync()
        {
            // A name without any dot gets the template's file-type name appended. For example,
            // "Report1" with a Query template becomes "Report1.Query". The field itself is
            // changed, so a second attempt does not append again.
            if (!NewItemFileName.Contains(DOT))
                NewItemFileName = NewItemFileName + DOT + _CurrentDocumentTemplate.FileType;

            if (string.IsNullOrWhiteSpace(NewItemFileName))
            {
                InfoBoxWPF.ShowValidation(string.Format(Messages.FileNameMustBeProvided.Text));
                return false;
            }

            if (!Common.IsFilePathValid(NewItemFileName))
            {
                InfoBoxWPF.ShowValidation(string.Format(Messages.FileNameIsNotValid.Text));
                return false;
            }

            // Query templates accept any extension. For every other template, the extension must
            // map back to the template's own file type.
            if (_CurrentDocumentTemplate.FileType != FileType.Query && NewItemFileName.GetFileType() != _CurrentDocumentTemplate.FileType)
            {
                InfoBoxWPF.ShowValidation(string.Format(Messages.FileNameExtensionIsNotValidForAP0File.Text, _CurrentDocumentTemplate.Name));
                return false;
            }

            if (NewItemFileName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
            {
                InfoBoxWPF.ShowMessage(Messages.FileNameIsNotValid.Text);
                return false;
            }

            // The check covers both a file and a directory at the combined Directory and file-name
            // path, because either would block creating the new file.
            bool fileOrDirectoryExists = await FilePath.FileExistsAsync(NewItemFullPath);

            if (!fileOrDirectoryExists)
                fileOrDirectoryExists = await FilePath.DirectoryExistsAsync(NewItemFullPath);

            if (fileOrDirectoryExists)
            {
                InfoBoxWPF.ShowValidation(string.Format(Messages.AFileOrDirectoryNamedP0AlreadyExistsInDirectoryP1.Text, NewItemFileName, Directory));
                return false;
            }

            return true;
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            Closed?.Invoke();
        }

        private void nameTextBox_TextChanged(object sender, RoutedEventArgs e)
        {
            NewItemFileName = fileNameTextBox.Text;
            // The add button is enabled only when the part before the extension has visible
            // characters. For example, "Report1.Query" enables it, while ".Query" or "   "
            // disables it.
            addButton.IsEnabled = string.IsNullOrWhiteSpace(FilePath.GetFileNameWithoutExtension(NewItemFileName)) is false;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            presetDetailsLabel.Content = Localization.Localizable.Controls.FormAddNewProjectItem_labelName_Text;
            closeButton.Content = Localization.Localizable.Controls.FormAddNewProjectItem_buttonClose_Text;
            addButton.Content = Localization.Localizable.Controls.FormAddNewProjectItem_buttonAdd_Text;
        }

        private void searchItemTextBox_TextChanged(object sender, EventArgs e)
        {
            // The list is rebuilt from scratch with filtering on each delayed text change, and an
            // empty search text keeps every tile.
            documentsFlowLayoutPanel.Items.Clear();
            AddSupportedItemTiles(true);
        }
    }
}
