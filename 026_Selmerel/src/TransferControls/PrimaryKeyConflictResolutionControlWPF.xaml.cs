/*
 * Lets the user settle primary key choices for profiled entities. Picking a result file
 * deserializes a primary key context from XML, loads the output data model that context names,
 * checks it against DataModel, and then builds the entity tree and the grid. Selecting an entity
 * node fills the grid with either its candidate keys or all its profiled fields. A radio click or
 * the skip check box writes the choice into CurrentContext, carries it into the cloned
 * ModifiedContext, flags the entity as modified, and rebuilds the tree with the same node
 * reselected. The _ModifiedByRefresh flag makes the view, tree and check box handlers return early
 * while the control changes them itself, and timer ticks keep the toolbar's enabled state current.
 */
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Search_TextBox;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
using DataType = Selmerel.Core.DataType;

namespace Selmerel.TransferControls
{
    public partial class PrimaryKeyConflictResolutionControlWPF : BaseUserControlWPF
    {
        /// <summary>
        /// Set while the control resets the view combo and rebuilds the tree for a new result file,
        /// so the selection, view and check box handlers return early instead of refilling the grid
        /// for each intermediate change; LoadDataModelDocument also clears it in its finally block.
        /// </summary>
        private bool _ModifiedByRefresh;

        /// <summary>
        /// Progress bar values: the maximum is shown in indeterminate mode while the user types in
        /// the search box, and the minimum once the delayed search has run.
        /// </summary>
        private const int ProgressMaxSpeed = 10;
        private const int ProgressMinSpeed = 0;

        /// <summary>
        /// Defaults the view to candidate keys, configures the result file picker, wires the
        /// handlers, then builds the toolbar, the search hooks and the grid's fixed columns; the
        /// grid stays empty until a result file is loaded and a node is selected.
        /// </summary>
        public PrimaryKeyConflictResolutionControlWPF()
        {
            InitializeComponent();
            viewComboBox.EnumType = typeof(PrimaryKeySelectionViewType);
            viewComboBox.CurrentEnumValue = PrimaryKeySelectionViewType.CandidateKeys;

            resultPathTextBoxControl.AllowFileEdit = true;
            resultPathTextBoxControl.AllowSkinning = true;
            resultPathTextBoxControl.ApplyControlFormatting = false;
            resultPathTextBoxControl.CatalogContextRequired = false;
            resultPathTextBoxControl.Description = "Result File: ";
            resultPathTextBoxControl.FileContextProvider = null;
            resultPathTextBoxControl.DirectoryDefaultTag = "GeneralDirectory";
            resultPathTextBoxControl.FilePathLabelText = "Path: ";
            resultPathTextBoxControl.FileTypes = [Core.FileType.Df];
            resultPathTextBoxControl.FileUsage = FileUsage.Read;
            resultPathTextBoxControl.IsDirectory = false;
            resultPathTextBoxControl.OverrideLocalRestriction = false;
            resultPathTextBoxControl.PriorityFileType = Core.FileType.Json;
            resultPathTextBoxControl.SuspendFocusBasedNotification = false;
            resultPathTextBoxControl.FilePathChanged += ResultPathTextBoxControlOnFilePathChanged;

            viewComboBox.SelectionChanged += ViewComboBox_OnSelectedIndexChanged;
            primaryKeySelectionGrid.OnRadioButtonColumnClicked += PrimaryKeySelectionGrid_OnRadioButtonColumnClicked;
            entityTree.SelectedItemChanged += EntityTree_SelectedItemChanged;
            checkBoxSkipPrimaryKeySelection.Click += CheckBoxSkipPrimaryKeySelectionOnCheckedChanged;

            placeHolderImage.Source = IconManager.GetImage(Localizable.Images.KeyPlaceHolder);

            SetupToolbar();
            SearchBoxInit();
            BuildGrid();

            // Each timer tick calls RefreshEnabledDisabled, so the toolbar commands are
            // re-evaluated periodically rather than on each state change.
            Timer.Start();
            Timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// The data model being edited; its designer context supplies the archive and document
        /// context used to load the output model, and every one of its actions must appear in that
        /// output model.
        /// </summary>
        public DataModelDocumentBase DataModel { get; set; }

        /// <summary>
        /// Output data model named by the loaded context; it is null until a compatible result file
        /// is loaded and is cleared by ResetContext.
        /// </summary>
        public DataModelDocumentBase ResultOutputDataModel { get; set; }

        /// <summary>
        /// Context deserialized from the result file; tree nodes are built from it, and radio and
        /// check box edits change its entities in place.
        /// </summary>
        public DataModelProfilerPrimaryKeysContext CurrentContext { get; set; }
        /// <summary>
        /// A single collection reused as the grid's items source; FillDataGrid clears and refills
        /// it for the selected entity.
        /// </summary>
        private ObservableCollection<PrimaryKeySelection> primaryKeySelection = [];

        /// <summary>
        /// Entity behind the selected tree node, read from the node's Tag; callers check
        /// SelectedNode for null first.
        /// </summary>
        private ProfileEntity SelectedCurrentContextEntity
            => entityTree.SelectedNode.Tag as ProfileEntity;

        /// <summary>
        /// Counterpart of the selected entity in ModifiedContext, matched by name because
        /// ModifiedContext is a separate clone; null if no entity has that name.
        /// </summary>
        private ProfileEntity SelectedModifiedContextEntity
            => ModifiedContext.ProfileEntities.FirstOrDefault(x => x.Name == entityTree.SelectedNode.Name);

        /// <summary>
        /// Clone of CurrentContext taken at load time that records edits: changed entities carry
        /// IsProfileEntityModified, and a radio click replaces their candidate keys with the chosen
        /// key.
        /// </summary>
        public DataModelProfilerPrimaryKeysContext ModifiedContext { get; set; } = new();

        public PrimaryKeyConflictType PrimaryKeyConflictType { get; set; }

        /// <summary>
        /// True only when a context has been loaded and the tree has at least one node.
        /// </summary>
        public bool IsToolBarEnabled => entityTree.Nodes.Count > 0 && CurrentContext is not null;

        /// <summary>
        /// The bar manager is assigned first, then the builder, given this control, fills the
        /// toolbar's command links.
        /// </summary>
        private void SetupToolbar()
        {
            Toolbar.BarManager = BaseControlFactory.CreateBarManager();
            var toolBarBuilder = new PrimaryKeyConflictResolutionToolBuilder(this);
            toolBarBuilder.Build(Toolbar.CommandLinks);
        }

        private void Timer_Tick(object sender, System.EventArgs e)
        {
            RefreshEnabledDisabled();
        }

        /// <summary>
        /// Asks the IDE manager to re-evaluate each toolbar command's enabled state, then redraws
        /// the toolbar; called on every timer tick and public for callers that need an immediate
        /// update.
        /// </summary>
        public void RefreshEnabledDisabled()
        {
            IdeManager.Instance.RefreshEnabledDisabled(Toolbar.CommandLinks);
            Toolbar.Refresh();
        }

        private void SearchBoxInit()
        {
            searchTextBox.StartTyping += searchTextBox_StartTyping;
            searchTextBox.DelayedTextChanged += searchTextBox_DelayedTextChanged;
        }

        /// <summary>
        /// The tree reads CurrentContext when building, so CurrentContext must be set first;
        /// callers that keep a selection capture the node name beforehand and reselect it
        /// afterwards.
        /// </summary>
        private void BuildTree()
        {
            entityTree.PrimaryKeyContext = CurrentContext;
            entityTree.BuildNodes();
        }

        #region Control Events

        /// <summary>
        /// Handles a new result file by loading, validating, then rebuilding with the guard flag
        /// set, so resetting the view and building the tree do not each refill the grid; the grid
        /// is filled once at the end.
        /// </summary>
        private void ResultPathTextBoxControlOnFilePathChanged(object sender, System.EventArgs e)
        {
            // Ignored while a refresh is in progress.
            if (_ModifiedByRefresh)
            {
                return;
            }

            LoadDataModelDocument();
            // After a failed load, ResetContext has already cleared ResultOutputDataModel, so
            // validation returns false without a second error box.
            if (!ValidateResultDocument())
            {
                return;
            }

            _ModifiedByRefresh = true;

            // The view goes back to candidate keys for every newly loaded file.
            viewComboBox.EnumType = typeof(PrimaryKeySelectionViewType);
            viewComboBox.CurrentEnumValue = PrimaryKeySelectionViewType.CandidateKeys;

            BuildTree();
            RefreshPlaceHolder();
            FillDataGrid();

            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Deserializes the context from the chosen XML file, loads the output model at the path
        /// stored in that context through the edited model's archive and document context, and
        /// clones the context into ModifiedContext.
        /// </summary>
        private void LoadDataModelDocument()
        {
            // With no path nothing is loaded, and the previous context and models stay in place.
            if (resultPathTextBoxControl.FilePath.Path == null)
            {
                return;
            }

            try
            {
                CurrentContext =
                    (DataModelProfilerPrimaryKeysContext)XmlConverter.XmlFileToClassObject(
                        resultPathTextBoxControl.FilePath.Path, typeof(DataModelProfilerPrimaryKeysContext));
                // The as cast yields null if the loaded document is not a DataModelDocument, which
                // ValidateResultDocument then rejects without a message.
                ResultOutputDataModel =
                    DataModelDocument.Load(CurrentContext.OutputDataModelFilePath.Path,
                        DataModel.GetDesignerContext().DocumentContext.Archive,
                        DataModel.GetDesignerContext().DocumentContext) as DataModelDocument;
                ModifiedContext =
                    CurrentContext is null ? null : XmlConverter.CloneObject(CurrentContext);
            }
            catch (System.Exception ex)
            {
                // Any load failure clears the tree, the grid and the output model; CurrentContext
                // keeps whatever was assigned before the failure.
                ResetContext();
                InfoBoxWPF.ShowError(ex.Message);
            }
            finally
            {
                _ModifiedByRefresh = false;
            }
        }

        /// <summary>
        /// Accepts the output model when every action in DataModel is contained in its actions, and
        /// extra actions are allowed. For example, current actions A and B against output actions
        /// A, B and C pass, while A and D fail because D is missing; an empty action list passes.
        /// </summary>
        private bool ValidateResultDocument()
        {
            // Returns false without a message when either model is missing.
            if (ResultOutputDataModel is null || DataModel is null)
            {
                return false;
            }

            var currentActions = DataModel.Actions;
            var targetAction = ResultOutputDataModel.Actions;

            var isValid = currentActions.All(item => targetAction.Contains(item));

            if (!isValid)
            {
                ResetContext();
                InfoBoxWPF.ShowError(Localizable.Messages.ResultFileEntitiesNotCompatibleWithDataModelEntities.Text);
            }

            return isValid;
        }

        /// <summary>
        /// Clears the tree, the tree's context, the output model and the grid source, but leaves
        /// CurrentContext and ModifiedContext as they are.
        /// </summary>
        private void ResetContext()
        {
            entityTree.ClearTree();
            entityTree.PrimaryKeyContext = null;
            ResultOutputDataModel = null;
            primaryKeySelectionGrid.ItemsSource = null;
        }


        /// <summary>
        /// Runs after typing pauses. The tree state is saved before each non-empty search and
        /// reloaded when the text becomes empty; the placeholder and grid then follow the resulting
        /// selection and the progress bar stops.
        /// </summary>
        private void searchTextBox_DelayedTextChanged(object sender, System.EventArgs e)
        {
            if (string.IsNullOrEmpty(searchTextBox.Text))
            {
                entityTree.LoadExistingTreeState();
            }
            else
            {
                entityTree.SaveExistingTreeState();
            }

            entityTree.SearchTree(searchTextBox.Text);
            RefreshPlaceHolder();
            FillDataGrid();
            progressBar.IsIndeterminate = false;
            progressBar.Value = ProgressMinSpeed;
        }

        /// <summary>
        /// Narrows the tree to entities of the given conflict type, then refreshes the placeholder
        /// and grid for whichever node is selected afterwards.
        /// </summary>
        public void FilterTree(PrimaryKeyConflictType type)
        {
            entityTree.FilterTree(type);
            RefreshPlaceHolder();
            FillDataGrid();
        }

        /// <summary>
        /// Switches the progress bar to indeterminate mode as soon as typing begins, before the
        /// delayed search fires.
        /// </summary>
        private void searchTextBox_StartTyping(object sender, System.EventArgs e)
        {
            progressBar.IsIndeterminate = true; //non-determinate mode
            progressBar.Value = ProgressMaxSpeed;
        }

        /// <summary>
        /// Only nodes that have child nodes refresh the grid, placeholder and check box; selecting
        /// a leaf or clearing the selection leaves them as they were.
        /// </summary>
        private void EntityTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            if (entityTree.SelectedNode == null || entityTree.SelectedNode.Nodes.Count == 0)
            {
                return;
            }

            FillDataGrid();
            RefreshPlaceHolder();
            RefreshSkipPrimaryKeySelection();
        }

        /// <summary>
        /// Shows a message for the selected entity's conflict type. All three visibilities follow
        /// the title label, so for PrimaryKeyNotIdentified the title shows and the description
        /// label is visible but empty; for a conflict both texts show, and for any other type
        /// everything hides.
        /// </summary>
        private void RefreshPlaceHolder()
        {
            // With no selection the texts are emptied and the image hidden, while the label
            // visibilities are left unchanged.
            if (entityTree.SelectedNode == null)
            {
                placeHolderLabel.Content = string.Empty;
                placeHolderDesLabel.Content = string.Empty;
                placeHolderImage.Visibility = Visibility.Hidden;

                return;
            }

            var selectedNodeKeyType = entityTree.GetPrimaryKeyConflictType(SelectedCurrentContextEntity);

            placeHolderLabel.Content = GetPlaceHolderByPrimaryKeyConflictType(selectedNodeKeyType);
            placeHolderDesLabel.Content = GetPlaceHolderDesByPrimaryKeyConflictType(selectedNodeKeyType);

            placeHolderLabel.Visibility = !string.IsNullOrEmpty(placeHolderLabel.Content.ToString()) ? Visibility.Visible : Visibility.Hidden;
            placeHolderDesLabel.Visibility = !string.IsNullOrEmpty(placeHolderLabel.Content.ToString()) ? Visibility.Visible : Visibility.Hidden;
            placeHolderImage.Visibility = !string.IsNullOrEmpty(placeHolderLabel.Content.ToString()) ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Conflicts and missing keys each get a title message; any other type gets an empty
        /// string, which hides the placeholder.
        /// </summary>
        private string GetPlaceHolderByPrimaryKeyConflictType(PrimaryKeyConflictType primaryKeyConflictType)
        {
            return primaryKeyConflictType switch
            {
                PrimaryKeyConflictType.PrimaryKeyConflict => Localizable.Messages.MultipleCandidateKeysIdentified.Text,
                PrimaryKeyConflictType.PrimaryKeyNotIdentified => Localizable.Messages.NoCandidateKeysHaveBeenIdentified.Text,
                _ => string.Empty,
            };
        }

        /// <summary>
        /// Only a conflict has description text; every other type returns an empty string.
        /// </summary>
        private string GetPlaceHolderDesByPrimaryKeyConflictType(PrimaryKeyConflictType primaryKeyConflictType)
        {
            return primaryKeyConflictType switch
            {
                PrimaryKeyConflictType.PrimaryKeyConflict => Localizable.Messages
                    .PleaseResolveTheConflictBySelectingPrimaryKey.Text,
                _ => string.Empty,
            };
        }

        /// <summary>
        /// Copies the selected entity's skip flag into the check box. The handler is attached to
        /// Click, which WPF raises for user clicks and not for setting IsChecked, so this
        /// assignment does not re-enter it.
        /// </summary>
        private void RefreshSkipPrimaryKeySelection()
        {
            if (entityTree.SelectedNode == null)
            {
                return;
            }

            checkBoxSkipPrimaryKeySelection.IsChecked = SelectedCurrentContextEntity.SkipPrimaryKeySelection;
        }

        /// <summary>
        /// Writes the check box state into the selected CurrentContext entity, refreshes the
        /// placeholder, rebuilds the tree and reselects the same node by name, then copies the flag
        /// to the ModifiedContext entity and marks that entity as modified.
        /// </summary>
        private void CheckBoxSkipPrimaryKeySelectionOnCheckedChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh || entityTree.SelectedNode == null)
            {
                return;
            }

            SelectedCurrentContextEntity.SkipPrimaryKeySelection = checkBoxSkipPrimaryKeySelection.IsChecked.Value;

            RefreshPlaceHolder();

            // The name is captured before BuildTree so the same entity can be found among the
            // rebuilt nodes.
            var name = entityTree.SelectedNode.Name;
            BuildTree();

            var profileEntityNode = entityTree.Nodes.Cast<ProfileEntityNode>().FirstOrDefault(x => x.Name == name);
            entityTree.MarkNodeAsSelected(profileEntityNode);

            // This runs after reselection, so both selected-entity properties resolve through the
            // reselected node.
            SelectedModifiedContextEntity.IsProfileEntityModified = true;
            SelectedModifiedContextEntity.SkipPrimaryKeySelection =
                SelectedCurrentContextEntity.SkipPrimaryKeySelection;
        }

        /// <summary>
        /// Column 0 is the radio column added first in BuildGrid; hiding it when the entity skips
        /// selection leaves no way to pick a key in the grid.
        /// </summary>
        private void SkipPrimaryKeySelectionChangeOnGrid(ProfileEntity entity)
        {
            primaryKeySelectionGrid.Columns[0].Visibility = entity.SkipPrimaryKeySelection
                ? Visibility.Hidden
                : Visibility.Visible;
        }

        /// <summary>
        /// Refills the grid in the newly chosen view, unless a refresh is running or no node is
        /// selected.
        /// </summary>
        private void ViewComboBox_OnSelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh || entityTree.SelectedNode == null)
            {
                return;
            }

            FillDataGrid();
        }

        #endregion

        #region Grid

        /// <summary>
        /// Column order matters because SkipPrimaryKeySelectionChangeOnGrid addresses the radio
        /// column by index 0; the other columns are read-only text bound by property name.
        /// </summary>
        private void BuildGrid()
        {
            primaryKeySelectionGrid.Columns.Clear();
            primaryKeySelectionGrid.AddRadioButtonColumn(string.Empty, "IsPrimaryKey", "PrimaryKeySelection");
            primaryKeySelectionGrid.AddTextColumn("FieldName", "FieldName", isReadOnly: true);
            primaryKeySelectionGrid.AddTextColumn("TotalCount", "TotalCount", isReadOnly: true);
            primaryKeySelectionGrid.AddTextColumn("DistinctCount", "DistinctCount", isReadOnly: true);
            primaryKeySelectionGrid.AddTextColumn("NullCount", "NullCount", isReadOnly: true);
        }

        /// <summary>
        /// Rebuilds the rows for the selected entity in the current view, shows or hides the radio
        /// column by the entity's skip flag, and binds the reused collection.
        /// </summary>
        private void FillDataGrid()
        {
            //this function fills the grid with the profile fields.
            void FillProfileFields(ProfileEntity profileEntity)
            {
                // Collects attributes already marked primary. With more than one, they become a
                // single comma-joined row ahead of the others and are left out of the
                // per-attribute rows. For A and B marked and C not, the rows are "A, B" and "C";
                // with only A marked, the rows are A, B and C with A's radio set.
                var primaryMarketAttributes = new ProfileAttributeList();
                primaryMarketAttributes.AddRange(profileEntity.ProfileAttributes.Where(x => x.IsPrimaryMarked));

                if (primaryMarketAttributes.Count > 1)
                {
                    FillCommaSeparatedGrid(primaryMarketAttributes);
                }

                foreach (ProfileAttribute profileAttribute in profileEntity.ProfileAttributes)
                {
                    if (primaryMarketAttributes.Count <= 1 || !profileAttribute.IsPrimaryMarked)
                    {
                        primaryKeySelection.Add(new PrimaryKeySelection
                        {
                            IsPrimaryKey = profileAttribute.IsPrimaryMarked,
                            FieldName = profileAttribute.Name,
                            TotalCount = profileAttribute.Counts.TotalCount.ToString(),
                            DistinctCount = profileAttribute.Counts.DistinctCount.ToString(),
                            NullCount = profileAttribute.Counts.NullCount.ToString(),
                            ProfileAttributes = [profileAttribute]
                        });
                    }
                }
            }

            //this function fill grid with candidate keys
            void FillCandidateKeyField(ProfileEntity profileEntity)
            {
                // One row per candidate key: a key with several fields becomes one joined row, a
                // one-field key gets a plain row, and a key with no fields adds nothing.
                foreach (var candidateKey in profileEntity.CandidatePrimaryKeys)
                {
                    switch (candidateKey.KeyFields.Count)
                    {
                        //if the candidate key has multiple fields
                        case > 1:
                            FillCommaSeparatedGrid(candidateKey.KeyFields);
                            break;
                        //if the candidate key has one field
                        case 1:
                        {
                            // The row keeps the key's field list, so a radio click selects exactly
                            // this key's field.
                            var profileAttribute = candidateKey.KeyFields[0];
                            primaryKeySelection.Add(new PrimaryKeySelection
                            {
                                IsPrimaryKey = profileAttribute.IsPrimaryMarked,
                                FieldName = profileAttribute.Name,
                                TotalCount = profileAttribute.Counts.TotalCount.ToString(),
                                DistinctCount = profileAttribute.Counts.DistinctCount.ToString(),
                                NullCount = profileAttribute.Counts.NullCount.ToString(),
                                ProfileAttributes = candidateKey.KeyFields
                            });
                            break;
                        }
                    }
                }
            }

            //function to handle candidate key with multiple fields 
            void FillCommaSeparatedGrid(ProfileAttributeList profileAttributes)
            {
                // Each cell joins per-field values in field order with ", "; for fields Id and
                // Code with null counts 0 and 3, the NullCount cell reads "0, 3".
                var fieldName = string.Join(", ", profileAttributes.Select(field => field.Name));
                var fieldTotalCount =
                    string.Join(", ", profileAttributes.Select(field => field.Counts.TotalCount.ToString()));
                var fieldNullCount =
                    string.Join(", ", profileAttributes.Select(field => field.Counts.NullCount.ToString()));
                var fieldDistinctCount =
                    string.Join(", ", profileAttributes.Select(field => field.Counts.DistinctCount.ToString()));
                // The combined row shows as primary only when every field in it is marked.
                var isPrimary = profileAttributes.All(x => x.IsPrimaryMarked);

                //append single item for all candidate keys with multiple fields
                primaryKeySelection.Add(new PrimaryKeySelection
                {
                    IsPrimaryKey = isPrimary,
                    FieldName = fieldName,
                    TotalCount = fieldTotalCount,
                    DistinctCount = fieldDistinctCount,
                    NullCount = fieldNullCount,
                    ProfileAttributes = profileAttributes
                });
            }

            // Clearing first means that, with no selected node, the bound rows are emptied.
            primaryKeySelection.Clear();
            if (entityTree.SelectedNode == null)
            {
                return;
            }

            if (((PrimaryKeySelectionViewType)viewComboBox.CurrentEnumValue) ==
                PrimaryKeySelectionViewType.CandidateKeys)
            {
                FillCandidateKeyField(SelectedCurrentContextEntity);
            }
            else
            {
                FillProfileFields(SelectedCurrentContextEntity);
            }

            SkipPrimaryKeySelectionChangeOnGrid(SelectedCurrentContextEntity);

            primaryKeySelectionGrid.ItemsSource = primaryKeySelection;
        }

        /// <summary>
        /// Applies the clicked row as the entity's primary key. All three updates find the entity
        /// through the current selection, so they run before BuildTree, and the node name is kept
        /// so the node can be reselected afterwards.
        /// </summary>
        private void PrimaryKeySelectionGrid_OnRadioButtonColumnClicked(RadioButton radioButton, RoutedEventArgs e)
        {
            // The row item arrives as the radio button's DataContext, and other data contexts are
            // ignored; the local name hides the grid collection field of the same name.
            if (radioButton.DataContext is not PrimaryKeySelection primaryKeySelection)
            {
                return;
            }

            var profileAttributes = primaryKeySelection.ProfileAttributes;

            var nodeName = entityTree.SelectedNode.Name;

            // ModifiedContext gets a single candidate key made of the row's attributes, while
            // CurrentContext only has its primary marks moved.
            ModifyPrimaryKeyContextForProfileAttributes(profileAttributes);
            UpdateProfileAttributeCurrentContext(profileAttributes);
            UpdateCandidatePrimaryKeyCurrentContext(profileAttributes);

            SelectedModifiedContextEntity.IsProfileEntityModified = true;

            RefreshPlaceHolder();

            BuildTree();

            var profileEntityNode = entityTree.Nodes.Cast<ProfileEntityNode>().FirstOrDefault(x => x.Name == nodeName);
            entityTree.MarkNodeAsSelected(profileEntityNode);
        }

        /// <summary>
        /// Clears the primary mark on every field of every candidate key of the selected
        /// CurrentContext entity, then marks the name-matching fields in the first key that has
        /// any. For chosen Id and Code with keys [Id] and then [Id, Code], only Id in the first key
        /// is marked.
        /// </summary>
        private void UpdateCandidatePrimaryKeyCurrentContext(ProfileAttributeList profileAttributes)
        {
            var profileEntity = CurrentContext.ProfileEntities.FirstOrDefault(x => x.Name == entityTree.SelectedNode.Name);
            if (profileEntity is null)
            {
                return;
            }

            profileEntity.CandidatePrimaryKeys.ForEach(x => x.KeyFields.ForEach(k =>
            {
                k.IsPrimaryMarked = false;
            }));

            // Only the first candidate key with a matching field is marked. Names must match
            // exactly, so a chosen field "Id" does not match a key field "CustomerId".
            var candidateKey =
                profileEntity.CandidatePrimaryKeys.FirstOrDefault(can => can.KeyFields.Any(key => profileAttributes.Any(p => key.Name == p.Name)));
            if (candidateKey == null)
            {
                return;
            }

            var attributesToUpdate = candidateKey.KeyFields.Where(key => profileAttributes.Any(p => key.Name == p.Name)).ToList();
            if (!attributesToUpdate.Any())
            {
                return;
            }

            foreach (var attributeToUpdate in attributesToUpdate)
            {
                attributeToUpdate.IsPrimaryMarked = true;
            }
        }

        /// <summary>
        /// Moves the primary marks on the selected CurrentContext entity's attributes: all are
        /// cleared, then those named in the chosen list are set. For chosen Id and Code, exactly Id
        /// and Code end up marked.
        /// </summary>
        private void UpdateProfileAttributeCurrentContext(ProfileAttributeList profileAttribute)
        {
            var profileEntity = CurrentContext.ProfileEntities.FirstOrDefault(x => x.Name == entityTree.SelectedNode.Name);
            if (profileEntity is null)
            {
                return;
            }

            // Uses the same exact name match as the candidate key update, so only attributes with
            // a chosen name are marked.
            var attributesToUpdate = profileEntity.ProfileAttributes.Where(pa => profileAttribute.Any(p => pa.Name == p.Name)).ToList();
            if (attributesToUpdate == null)
            {
                return;
            }

            // Clearing happens after matching, so a chosen name that matches no attribute leaves
            // fewer marks than were chosen, and an empty choice clears them all.
            profileEntity.ProfileAttributes.ForEach(x => x.IsPrimaryMarked = false);
            attributesToUpdate.ForEach(x => x.IsPrimaryMarked = true);
        }

        /// <summary>
        /// Replaces every candidate key of the ModifiedContext entity with one key that holds
        /// exactly the chosen attributes.
        /// </summary>
        private void ModifyPrimaryKeyContextForProfileAttributes(ProfileAttributeList profileAttributes)
        {
            SelectedModifiedContextEntity.CandidatePrimaryKeys.Clear();
            SelectedModifiedContextEntity.CandidatePrimaryKeys.Add(GetCandidatePrimaryKeyFromProfileAttributes(profileAttributes));
        }

        /// <summary>
        /// Builds a new candidate key whose key fields are the given attributes, in their given
        /// order.
        /// </summary>
        private CandidatePrimaryKey GetCandidatePrimaryKeyFromProfileAttributes(ProfileAttributeList profileAttributes)
        {
            var returnItem = new CandidatePrimaryKey();
            returnItem.KeyFields.AddRange(profileAttributes);
            return returnItem;
        }

        #endregion

        /// <summary>
        /// Expand and collapse only forward to the entity tree; the grid and placeholder are not
        /// refreshed.
        /// </summary>
        public void ExpendAll()
        {
            entityTree.ExpandAll();
        }

        public void CollapseAll()
        {
            entityTree.CollapseAll();
        }
    }
}
