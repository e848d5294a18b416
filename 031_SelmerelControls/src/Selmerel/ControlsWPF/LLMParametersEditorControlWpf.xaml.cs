/*
 * Edits the fine-tuning settings of an LLM dataflow item in a WPF form and keeps the item's LLM
 * properties and the form's controls in step. RefreshView copies the stored values into the
 * controls while _ModifiedByRefresh is set, and every change handler returns early on that flag,
 * so values loaded into the form are not written straight back. Outside a refresh, each handler
 * writes one control's value to the item. Choosing training data rebuilds the item's single
 * dataset entry and refills the three field combo boxes from that source's metadata. Handlers are
 * attached in the constructor, detached on Unloaded and attached again on the next Loaded.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Authentication;
using Selmerel.DataModel;
using Selmerel.DataTransfer.AI.Templates;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;


namespace Selmerel.ControlsWPF
{
    /// <summary>
    /// Interaction logic for LLMParametersEditorControlWpf.xaml
    /// </summary>
    public partial class LLMParametersEditorControlWpf : BaseDataFlowItemFileEditorControlWPF
    {
        /// <summary>
        /// The cast runs on every read, so an Action of another type throws InvalidCastException
        /// the first time any method touches the item.
        /// </summary>
        private DataflowItemDataLLMFinetune CurrentInstance => (DataflowItemDataLLMFinetune)Action;

        /// <summary>
        /// FilePath and FileUsage pass through to the outputDirectory picker, so the base editor
        /// reads and sets the destination directory through that control.
        /// </summary>
        public override FilePath FilePath { get => outputDirectory.FilePath; set => outputDirectory.FilePath = value; }
        public override FileUsage FileUsage => outputDirectory.FileUsage;

        /// <summary>
        /// Fetched once, when the control is built. Methods that need shared items or field
        /// metadata go on only when the archive is also an IProjectContext; otherwise they return
        /// without changing anything.
        /// </summary>
        private readonly IArchive _projectArchive = JaldaLinContext.ProjectController.GetArchive();

        public LLMParametersEditorControlWpf()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the named controls exist only after the
            // XAML is loaded.
            InitializeEventHandlers();
        }

        /// <summary>
        /// Numeric fields are committed on LostFocus rather than on each value change, and check
        /// boxes on Click, so a value typed into a numeric field reaches the item only when focus
        /// leaves it.
        /// </summary>
        private void InitializeEventHandlers() 
        {
            // Attach event handlers
            vmInstanceComboBox.SelectionChanged += VMInstance_Selection_Changed;
            outputDirectory.FilePathChanged += OutputDirectory_ValueChanged;
            trainDataComboBox.SelectionChanged += TrainDataComboBox_SelectedIndexChanged;
            modeComboBox.SelectionChanged += ModeComboBox_ValueChanged;
            firstFieldComboBox.SelectionChanged += InputComboBox_SelectedIndexChanged;
            secondFieldComboBox.SelectionChanged += OutputComboBox_SelectedIndexChanged;
            thirdFieldComboBox.SelectionChanged += InstructionsComboBox_SelectedIndexChanged;
            outputDirectory.FilePathChanged += OutputDirectory_ValueChanged;
            baseModelComboBox.SelectionChanged += BaseModelComboBox_ValueChanged;
            learningRateNumericUpDown.LostFocus += LearningRateNumericUpDown_ValueChanged;
            epochsNumericUpDown.LostFocus += EpochsNumericUpDown_ValueChanged;
            batchSizeNumericUpDown.LostFocus += BatchSizeNumericUpDown_ValueChanged;
            loadInBitsCheckBox.Click += LoadInBitsCheckBox_CheckedChanged;
            overWriteWeightsCheckBox.Click += OverWriteWeightsCheckBox_CheckedChanged;
            adapterComboBox.SelectionChanged += ComboBoxAdapter_ValueChanged;

            // Hooked here rather than in the constructor, so every re-attach after a reload also
            // arms the next detach.
            this.Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Removes the handlers InitializeEventHandlers added, then waits for the next Loaded to
        /// restore them. A control taken out of the visual tree and put back therefore keeps
        /// reacting to input.
        /// </summary>
        private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Detach event handlers
            vmInstanceComboBox.SelectionChanged -= VMInstance_Selection_Changed;
            outputDirectory.FilePathChanged -= OutputDirectory_ValueChanged;
            trainDataComboBox.SelectionChanged -= TrainDataComboBox_SelectedIndexChanged;
            modeComboBox.SelectionChanged -= ModeComboBox_ValueChanged;
            firstFieldComboBox.SelectionChanged -= InputComboBox_SelectedIndexChanged;
            secondFieldComboBox.SelectionChanged -= OutputComboBox_SelectedIndexChanged;
            thirdFieldComboBox.SelectionChanged -= InstructionsComboBox_SelectedIndexChanged;
            outputDirectory.FilePathChanged -= OutputDirectory_ValueChanged;
            baseModelComboBox.SelectionChanged -= BaseModelComboBox_ValueChanged;
            learningRateNumericUpDown.LostFocus -= LearningRateNumericUpDown_ValueChanged;
            epochsNumericUpDown.LostFocus -= EpochsNumericUpDown_ValueChanged;
            batchSizeNumericUpDown.LostFocus -= BatchSizeNumericUpDown_ValueChanged;
            loadInBitsCheckBox.Click -= LoadInBitsCheckBox_CheckedChanged;
            overWriteWeightsCheckBox.Click -= OverWriteWeightsCheckBox_CheckedChanged;
            adapterComboBox.SelectionChanged -= ComboBoxAdapter_ValueChanged;

            this.Loaded += OnReloaded;
        }

        /// <summary>
        /// Runs once per unload and load cycle. It removes itself and OnUnloaded before
        /// InitializeEventHandlers adds OnUnloaded again, so neither handler piles up over repeated
        /// cycles.
        /// </summary>
        private void OnReloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Loaded -= OnReloaded;
            this.Unloaded -= OnUnloaded;
            InitializeEventHandlers();
        }

        protected override void RefreshView()
        {
            base.RefreshView();

            // A refresh already in progress makes this nested call return after the base refresh,
            // without reloading the controls.
            if (_ModifiedByRefresh)
            {
                return;
            }

            // Stays set until the end, so the selection and value changes made below are ignored
            // by every change handler.
            _ModifiedByRefresh = true;
            // List contents and enum types are set first, so the selections made below have items
            // to match.
            SetEnumComboboxValues();

            outputDirectory.FilePath = new FilePath(CurrentInstance.LLMProperties.DestinationDirectory, true);
            loadInBitsCheckBox.IsChecked = CurrentInstance.LLMProperties.LoadInBits;
            overWriteWeightsCheckBox.IsChecked = CurrentInstance.LLMProperties.OverWriteWeights;
            nameTextBox.Text = CurrentInstance.Name;
            adapterComboBox.CurrentEnumValue = CurrentInstance.LLMProperties.LLMAdapter;
            baseModelComboBox.SelectedItem = CurrentInstance.PlatformModel;
            DisplayLLMProperties();

            // Order matters: the VM list is filled before it is selected. The training data step
            // rebuilds the dataset and the field lists, and that must happen before
            // AddPrompterFieldsToList selects the stored field names in those lists.
            PopulateVMComboBox();
            SetVMSelection();
            PopulateTrainDataComboBox();
            SetFieldVisibilityBasedOnPrompter();
            SetPrompterTooltip();

            AddPrompterFieldsToList();

            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Selects the stored field names in the three combo boxes, then rebuilds Fields from the
        /// non-empty ones, in the order first, second, third. For example, First "question", Second
        /// "" and Third "context" give Fields = [question, context]. Transformation items are left
        /// untouched.
        /// </summary>
        private void AddPrompterFieldsToList()
        {
            if (CurrentInstance.IsTransformation)
            {
                return;
            }

            firstFieldComboBox.SelectedItem = CurrentInstance.First_Field;
            secondFieldComboBox.SelectedItem = CurrentInstance.Second_Field;
            thirdFieldComboBox.SelectedItem = CurrentInstance.Third_Field;

            // Cleared first, so repeated calls from the field handlers do not pile up duplicate
            // names.
            CurrentInstance.Fields.Clear();

            if (!string.IsNullOrEmpty(CurrentInstance.First_Field))
            {
                CurrentInstance.Fields.Add(CurrentInstance.First_Field);
            }

            if (!string.IsNullOrEmpty(CurrentInstance.Second_Field))
            {
                CurrentInstance.Fields.Add(CurrentInstance.Second_Field);
            }

            if (!string.IsNullOrEmpty(CurrentInstance.Third_Field))
            {
                CurrentInstance.Fields.Add(CurrentInstance.Third_Field);
            }
        }

        private void SetFieldVisibilityBasedOnPrompter()
        {
            // Ensure Datasets is not empty
            if (CurrentInstance.LLMProperties.Datasets.Count == 0)
            {
                return;
            }

            if (CurrentInstance.IsTransformation)
            {
                // Transformation layout: the group box shrinks to a height of 70, the training
                // data and field selectors collapse, and the mode label and combo move into
                // columns 0 and 1.
                dataConfigurationGroupBox.Height = 70;
                SetFieldsVisibility();
                Grid.SetColumn(modeLabel, 0);
                Grid.SetColumn(modeComboBox, 1);

                return;
            }

            // Show the trainDataComboBox and trainDataLabel
            trainDataComboBox.Visibility = System.Windows.Visibility.Visible;
            // Only the training data selector and its label are made visible again here. The field
            // labels and combo boxes collapsed by SetFieldsVisibility are not.
            trainDataLabel.Visibility = System.Windows.Visibility.Visible;

            // Get the current LLMPrompter type
            var prompter = CurrentInstance.LLMProperties.Datasets[0].type;

            // Indices 0 to 2 are read, so each mapping entry needs at least three label texts. A
            // prompter missing from the mapping keeps the label texts from before.
            var prompterFieldsMapping = new PrompterFieldsMapping().GetPrompterMapping();

            // Populate field labels based on the selected prompter
            if (prompterFieldsMapping.ContainsKey(prompter))
            {
                var fields = prompterFieldsMapping[prompter];
                firstFieldLabel.Content = fields[0];
                secondFieldLabel.Content = fields[1];
                thirdFieldLabel.Content = fields[2];
            }
        }

        private void SetFieldsVisibility()
        {
            trainDataComboBox.Visibility = System.Windows.Visibility.Collapsed;
            trainDataLabel.Visibility = System.Windows.Visibility.Collapsed;
            firstFieldLabel.Visibility = System.Windows.Visibility.Collapsed;
            secondFieldLabel.Visibility = System.Windows.Visibility.Collapsed;
            thirdFieldLabel.Visibility = System.Windows.Visibility.Collapsed;
            firstFieldComboBox.Visibility = System.Windows.Visibility.Collapsed;
            secondFieldComboBox.Visibility = System.Windows.Visibility.Collapsed;
            thirdFieldComboBox.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// The base model list is filled before its selection is set. The adapter combo gets its
        /// enum type and value, and the mode combo gets its prompter.
        /// </summary>
        private void SetEnumComboboxValues()
        {
            PopulateModelComboBox();
            SetModelComboBoxSelection();
            SetEnumComboBox(adapterComboBox, typeof(LLMAdapter), CurrentInstance.LLMProperties.LLMAdapter);
            SetModeComboBox();
        }

        /// <summary>
        /// Finds the first list entry whose Platform and Model both equal the stored
        /// PlatformModel's. The match is by value because the list holds new objects built by
        /// GetPlatformModels. With no match, or a null PlatformModel, the first entry selected by
        /// PopulateComboBox stays selected.
        /// </summary>
        private void SetModelComboBoxSelection()
        {
            var selectedIndex = baseModelComboBox.Items
                .OfType<PlatformModel>()
                .Select((item, idx) => new { item, idx })
                .FirstOrDefault(x => x.item.Platform == CurrentInstance.PlatformModel?.Platform
                && x.item.Model == CurrentInstance.PlatformModel?.Model)?.idx;

            if (selectedIndex.HasValue)
            {
                baseModelComboBox.SelectedIndex = selectedIndex.Value;
            }
        }

        /// <summary>
        /// The enum type is set before the value, so the value is picked from that enum's items.
        /// </summary>
        private void SetEnumComboBox(EnumComboBoxWPF comboBox, Type enumType, Enum currentValue)
        {
            comboBox.EnumType = enumType;
            comboBox.CurrentEnumValue = currentValue;
        }


        /// <summary>
        /// Shows the first dataset's prompter type. When there is no dataset it shows chat, without
        /// adding a dataset to the item.
        /// </summary>
        private void SetModeComboBox()
        {
            modeComboBox.EnumType = typeof(LLMPrompter);
            if (CurrentInstance.LLMProperties.Datasets.Count > 0)
            {
                modeComboBox.CurrentEnumValue = CurrentInstance.LLMProperties.Datasets[0].type;
            }
            else
            {
                modeComboBox.CurrentEnumValue = LLMPrompter.chat;
            }
        }

        private void PopulateModelComboBox()
        {
            // A null or empty platform list leaves the base model combo exactly as it was,
            // including any earlier items.
            var types = CurrentInstance.LlmTypes?.Platforms;
            if (types == null || types.Count == 0)
            {
                return;
            }

            var platformModels = GetPlatformModels(types);
            platformModels = SortPlatformModels(platformModels);
            PopulateComboBox(platformModels);
        }

        /// <summary>
        /// Flattens the platforms into one (platform name, model name) pair per model. For example,
        /// platform A with models m1 and m2, plus platform B with m3, gives (A,m1), (A,m2), (B,m3).
        /// </summary>
        private List<PlatformModel> GetPlatformModels(IEnumerable<LLMPlatform> types)
        {
            var platformModels = new List<PlatformModel>();

            foreach (var platform in types)
            {
                var platformName = platform.Name;

                foreach (var model in platform.Models)
                {
                    platformModels.Add(new PlatformModel(platformName, model.ModelName));
                }
            }

            return platformModels;
        }

        private List<PlatformModel> SortPlatformModels(List<PlatformModel> platformModels)
        {
            // Groups the list by platform, with models ordered within each platform, so the combo
            // shows a stable order whatever order the platforms arrive in.
            return platformModels.OrderBy(pm => pm.Platform).ThenBy(pm => pm.Model).ToList();
        }

        /// <summary>
        /// Replaces every item and selects the first one. SetModelComboBoxSelection then moves the
        /// selection to the stored model when it finds a match.
        /// </summary>
        private void PopulateComboBox(List<PlatformModel> platformModels)
        {
            baseModelComboBox.Items.Clear();

            foreach (var platformModel in platformModels)
            {
                baseModelComboBox.Items.Add(platformModel);
            }

            if (baseModelComboBox.Items.Count > 0)
            {
                baseModelComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Copies epochs, batch size and learning rate into the numeric fields. It is also called
        /// after a base model change, which resets the fields to the values stored on the item.
        /// </summary>
        private void DisplayLLMProperties()
        {
            epochsNumericUpDown.Value = CurrentInstance.LLMProperties.Epochs;
            batchSizeNumericUpDown.Value = CurrentInstance.LLMProperties.BatchSize;
            learningRateNumericUpDown.Value = CurrentInstance.LLMProperties.LearningRate;
        }

        /// <summary>
        /// Adds one VM entry per REST API connection, named from the key's file name without
        /// extension; for example, a key "gpu01.json" becomes "gpu01". With no connections the list
        /// is not cleared and keeps any earlier entries.
        /// </summary>
        private void PopulateVMComboBox()
        {
            var connector = this.DesignerContext.DocumentContext?.RestApiConnections;

            if (connector == null || connector.Count == 0)
            {
                return;
            }

            vmInstanceComboBox.Items.Clear();

            foreach (var item in connector)
            {
                vmInstanceComboBox.Items.Add(System.IO.Path.GetFileNameWithoutExtension(item.Key));
            }
        }

        /// <summary>
        /// When the item has no VM yet, the first entry is selected and stored on the item, so
        /// opening the editor writes a default. Otherwise the stored name is selected.
        /// </summary>
        private void SetVMSelection()
        {
            if (vmInstanceComboBox.Items.Count > 0)
            {
                if (CurrentInstance.VmInstance == null)
                {
                    vmInstanceComboBox.SelectedItem = vmInstanceComboBox.Items[0];
                    CurrentInstance.VmInstance = vmInstanceComboBox.SelectedItem?.ToString();
                }
                else
                {
                    vmInstanceComboBox.SelectedItem = CurrentInstance.VmInstance;
                }
            }
        }

        /// <summary>
        /// Lists shared sources that are shown in the source browser, are Delimited or Excel, and
        /// whose relative path equals the shared source prefix joined to the file name with every
        /// space removed from the joined string. Transformation items skip this step.
        /// </summary>
        private void PopulateTrainDataComboBox()
        {
            if (_projectArchive is not IProjectContext projectContext || CurrentInstance.IsTransformation)
            {
                return;
            }

            trainDataComboBox.Items.Clear();
            // A direct cast, so a provider of another type throws InvalidCastException here. The
            // training data handler uses an as-cast instead.
            var provider = (SharedItemsManager)projectContext.SharedItemsProvider;

            foreach (var item in provider.AtlItems.Where(item => item.ShowInSourceBrowser)
                .Where(item => item.RelativeFilePath == (Localizable.Controls.SharedSourcePath + item.FileName).Replace(" ", string.Empty))
                .Where(item => item.SourceType is SourceType.Delimited or SourceType.Excel))
            {
                trainDataComboBox.Items.Add(item.RelativeFilePath);
            }
            SetDataSelection(provider);
        }

        /// <summary>
        /// Selects the stored TrainDataName, or the first entry when none is stored. It then
        /// resolves that entry to its shared item and reader file path before updating the dataset.
        /// Nothing happens when the list is empty or the selection matches no shared item.
        /// </summary>
        private void SetDataSelection(SharedItemsManager provider)
        {
            if (trainDataComboBox.Items.Count > 0)
            {
                var selectedValue = CurrentInstance.TrainDataName;
                trainDataComboBox.SelectedItem = selectedValue ?? trainDataComboBox.Items[0];

                var selectedItem = provider.AtlItems.FirstOrDefault(item => item.RelativeFilePath == trainDataComboBox.SelectedItem?.ToString());

                if (selectedItem == null)
                {
                    return;
                }

                // The path is null when the item data is not a DataflowItemDataSource or its
                // layout is not a FileLayoutBase.
                var item = provider.GetSharedSourceActionByRelativePath(selectedItem.RelativeFilePath).ItemData as DataflowItemDataSource;
                var path = (item?.Layout as FileLayoutBase)?.ReaderOptions.FilePath;

                UpdateUI(selectedItem, path);
            }
        }

        private void UpdateUI(ISharedItemInfo selectedItem, string path)
        {
            // Replaces the datasets with one entry that holds the file path and keeps the earlier
            // prompter type. UpdateCurrentDataset then rebuilds that entry using the mode combo's
            // value and refills the field lists.
            Dataset dataset = new()
            {
                data_files = path
            };

            if (CurrentInstance.LLMProperties.Datasets.Count > 0)
            {
                dataset.type = CurrentInstance.LLMProperties.Datasets[0].type;
            }

            CurrentInstance.LLMProperties.Datasets.Clear();
            CurrentInstance.LLMProperties.Datasets.Add(dataset);
            UpdateCurrentDataset();
        }

        /// <summary>
        /// Clears the three field lists and refills them from the metadata of the given source. A
        /// null path or a non-project archive leaves the lists untouched. Missing metadata leaves
        /// them empty.
        /// </summary>
        private void PopulateComboBoxesWithFields(string relativeFilePath)
        {
            if (_projectArchive is not IProjectContext projectContext || relativeFilePath == null)
            {
                return;
            }

            firstFieldComboBox.Items.Clear();
            secondFieldComboBox.Items.Clear();
            thirdFieldComboBox.Items.Clear();

            var metaObject = projectContext.AtlSharedItemsProvider.GetAtlItemMeta(relativeFilePath);
            if (metaObject == null) return;

            PopulateFieldComboBoxes(metaObject);

            // During a refresh the field handlers ignore these selections, and
            // AddPrompterFieldsToList then reapplies the stored names. When training data changes
            // outside a refresh, the handlers store the first field name as the first, second and
            // third field alike.
            SelectDefaultValuesForFields();
        }

        private void PopulateFieldComboBoxes(IMetaObject meta)
        {
            var fields = meta.GetAllFields();

            foreach (var field in fields)
            {
                // Only BaseField and MetaElement yield a name. Other field types are skipped, and
                // each name is added to all three lists in metadata order.
                string fieldName = field switch
                {
                    BaseField baseField => baseField.Name,
                    MetaElement metaElement => metaElement.Name,
                    _ => null
                };

                if (fieldName != null)
                {
                    firstFieldComboBox.Items.Add(fieldName);
                    secondFieldComboBox.Items.Add(fieldName);
                    thirdFieldComboBox.Items.Add(fieldName);
                }
            }
        }

        private void SelectDefaultValuesForFields()
        {
            firstFieldComboBox.SelectedIndex = 0; // Select the first item by default
            secondFieldComboBox.SelectedIndex = 0; // Select the first item by default
            thirdFieldComboBox.SelectedIndex = 0; // Select the first item by default
        }

        /// <summary>
        /// Writes the destination directory and both check box flags to the item only when the
        /// archive is a project context and at least one dataset exists.
        /// </summary>
        private void AssignLLMProperties()
        {
            if (_projectArchive is not IProjectContext || CurrentInstance.LLMProperties.Datasets.Count == 0)
            {
                return;
            }

            SetCurrentInstanceValues();
        }

        /// <summary>
        /// Rebuilds the single dataset from the selected training data item and the mode combo's
        /// prompter, then refills the field lists from that item's metadata.
        /// </summary>
        private void UpdateCurrentDataset()
        {
            if (_projectArchive is not IProjectContext projectContext || CurrentInstance.LLMProperties.Datasets.Count == 0)
            {
                return;
            }
            var sharedItemsProvider = (SharedItemsManager)projectContext.SharedItemsProvider;
            var selectedSourceItem = sharedItemsProvider.AtlItems.FirstOrDefault(item => item.RelativeFilePath == trainDataComboBox.SelectedItem?.ToString());
            var item = sharedItemsProvider.GetSharedSourceActionByRelativePath(selectedSourceItem.RelativeFilePath).ItemData as DataflowItemDataSource;
            var path = (item?.Layout as FileLayoutBase)?.ReaderOptions.FilePath;

            CurrentInstance.LLMProperties.Datasets.Clear();
            CurrentInstance.LLMProperties.Datasets.Add(new Dataset
            {
                type = (LLMPrompter)modeComboBox.CurrentEnumValue,
                data_files = path,
            });
            // A null relative path leaves the field lists as they were.
            PopulateComboBoxesWithFields(selectedSourceItem?.RelativeFilePath);
        }

        private void SetCurrentInstanceValues()
        {
            CurrentInstance.LLMProperties.DestinationDirectory = outputDirectory.FilePath.Path;
            // An unset IsChecked counts as false.
            CurrentInstance.LLMProperties.OverWriteWeights = overWriteWeightsCheckBox.IsChecked.GetValueOrDefault();
            CurrentInstance.LLMProperties.LoadInBits = loadInBitsCheckBox.IsChecked.GetValueOrDefault();
        }

        private void SetPrompterTooltip()
        {
            if (CurrentInstance.LLMProperties?.Datasets.Count == 0)
            {
                return;
            }

            // Get the currently selected LLM type
            var type = CurrentInstance.LLMProperties?.Datasets[0].type;
        }

        // Event handler for BaseModelComboBox_ValueChanged
        private void BaseModelComboBox_ValueChanged(object sender, EventArgs e)
        {
            // Changes made by RefreshView are ignored, here and in every handler below.
            if (_ModifiedByRefresh)
            {
                return;
            }

            var platformModel = baseModelComboBox.SelectedItem as PlatformModel;

            var dataSet = new Dataset();
            if (CurrentInstance.LLMProperties.Datasets.Count > 0)
            {
                dataSet.data_files = CurrentInstance.LLMProperties.Datasets[0].data_files;
                dataSet.type = CurrentInstance.LLMProperties.Datasets[0].type;
            }
            
            // With no selected model, the stored model and platform names stay unchanged.
            if (platformModel != null)
            {
                CurrentInstance.LLMProperties.ModelName = platformModel.Model;
                CurrentInstance.LLMProperties.PlatformName = platformModel.Platform;
				CurrentInstance.PlatformModel = platformModel;
            }

            // Resets the numeric fields to the stored values, then writes the directory and check
            // box states back to the item.
            DisplayLLMProperties();

            AssignLLMProperties();
        }

        // Event handler for VMInstance_Selection_Changed
        private void VMInstance_Selection_Changed(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // A cleared selection stores null.
            CurrentInstance.VmInstance = vmInstanceComboBox.SelectedItem?.ToString();
        }

        // Event handler for TrainDataComboBox_SelectedIndexChanged
        private void TrainDataComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The archive is checked as a project context, and the provider is read from its
            // SharedItemsProvider; a non-SharedItemsManager gives a null TrainDataName.
            if (_ModifiedByRefresh || _projectArchive is not IProjectContext projectContext || CurrentInstance.IsTransformation)
            {
                return;
            }

            // Stores the relative path of the matching shared item, or null when none matches, and
            // then rebuilds the dataset and field lists.
            var selectedValue = trainDataComboBox.SelectedItem?.ToString();
            var provider = projectContext.SharedItemsProvider as SharedItemsManager;

            var selectedItem = provider?.AtlItems.Where(item => item.RelativeFilePath == selectedValue).FirstOrDefault();

            CurrentInstance.TrainDataName = selectedItem?.RelativeFilePath;
            UpdateCurrentDataset();
        }

        // Event handler for InputComboBox_SelectedIndexChanged
        private void InputComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null selection is ignored. That happens when PopulateComboBoxesWithFields clears
            // the items, so clearing does not erase the stored field name.
            if (_ModifiedByRefresh || _projectArchive is not IProjectContext || firstFieldComboBox.SelectedItem == null)
            {
                return;
            }
            // PopulateFieldComboBoxes adds the items as strings, so this cast matches them.
            CurrentInstance.First_Field = (string)firstFieldComboBox.SelectedItem;
            AddPrompterFieldsToList();
        }

        // Event handler for OutputComboBox_SelectedIndexChanged
        private void OutputComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || _projectArchive is not IProjectContext || secondFieldComboBox.SelectedItem == null)
            {
                return;
            }

            CurrentInstance.Second_Field = (string)secondFieldComboBox.SelectedItem;
            AddPrompterFieldsToList();
        }

        // Event handler for InstructionsComboBox_SelectedIndexChanged
        private void InstructionsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || _projectArchive is not IProjectContext || thirdFieldComboBox.SelectedItem == null)
            {
                return;
            }

            CurrentInstance.Third_Field = (string)thirdFieldComboBox.SelectedItem;
            AddPrompterFieldsToList();
        }

        // Event handler for ModeComboBox_ValueChanged
        private void ModeComboBox_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // With no dataset, the chosen prompter is not stored anywhere. It is read from the
            // combo later, when UpdateCurrentDataset creates the dataset.
            if (CurrentInstance.LLMProperties.Datasets.Count > 0)
            {
                CurrentInstance.LLMProperties.Datasets[0].type = (LLMPrompter)modeComboBox.CurrentEnumValue;
            }

            SetPrompterTooltip();
            // Reapplies the layout, since a change to or from a transformation prompter collapses
            // the training data and field selectors.
            SetFieldVisibilityBasedOnPrompter();         
        }

        // Event handler for ComboBoxAdapter_ValueChanged
        private void ComboBoxAdapter_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.LLMProperties.LLMAdapter = (LLMAdapter)adapterComboBox.CurrentEnumValue;
        }

        // Event handler for EpochsNumericUpDown_ValueChanged
        private void EpochsNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // A fractional value is rounded to the nearest integer, with ties going to the even
            // one: 2.5 becomes 2 and 3.5 becomes 4.
            CurrentInstance.LLMProperties.Epochs = Convert.ToInt32(epochsNumericUpDown.Value);
        }

        // Event handler for BatchSizeNumericUpDown_ValueChanged
        private void BatchSizeNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // Rounded the same way as epochs.
            CurrentInstance.LLMProperties.BatchSize = Convert.ToInt32(batchSizeNumericUpDown.Value);
        }

        // Event handler for LearningRateNumericUpDown_ValueChanged
        private void LearningRateNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // Converted to double, so the learning rate keeps its fraction.
            CurrentInstance.LLMProperties.LearningRate = Convert.ToDouble(learningRateNumericUpDown.Value);
        }

        // Event handler for LoadInBitsCheckBox_CheckedChanged
        private void LoadInBitsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // An unset IsChecked stores false.
            CurrentInstance.LLMProperties.LoadInBits = loadInBitsCheckBox.IsChecked.GetValueOrDefault();
        }


        // Event handler for OverWriteWeightsCheckBox_CheckedChanged
        private void OverWriteWeightsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The Click event always passes event arguments, so this throw happens only when the
            // method is called directly with null.
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.LLMProperties.OverWriteWeights = overWriteWeightsCheckBox.IsChecked.GetValueOrDefault();
        }

        private void OutputDirectory_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            // Stores the path string of the chosen directory on the item.
            CurrentInstance.LLMProperties.DestinationDirectory = outputDirectory.FilePath.Path;
        }

    }
}
