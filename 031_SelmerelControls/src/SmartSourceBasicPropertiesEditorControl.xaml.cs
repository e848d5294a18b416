/*
 * Edits the general and smart-match settings of the smart document source held in Action: source
 * and output files, a synonym dictionary, header, caching and unmapped-field options, a template
 * name and a multi-select match sequence. RefreshView fills the combo boxes, copies ItemData into
 * the controls and sets which smart-match controls are visible. Handlers attached on Loaded and
 * removed on Unloaded copy each edit back, returning early while _ModifiedByRefresh is set. The
 * match sequence is kept as one comma-separated string that is split into the selection on refresh
 * and joined from it on edit. CanMoveNext checks the saved values before moving on.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Controls
{
    public partial class SmartSourceBasicPropertiesEditorControl
    {
        private DataflowItemDataSmartDocumentSource ItemData 
        {
            // Casts Action on each read, so an Action of another type throws InvalidCastException.
            get =>  (DataflowItemDataSmartDocumentSource)Action; 
        }

        public SmartSourceBasicPropertiesEditorControl()
        {
            InitializeComponent();
            CustomInitialization();
            Loaded += SmartSourcePropertiesEditorControl_Loaded;
            Unloaded += SmartSourcePropertiesEditorControl_Unloaded;
        }

        private void CustomInitialization()
        {
            // Each picker accepts one file type: Xlsx for the source, Json for the two output
            // files and Csv for the synonym dictionary.
            FilePathControl.FileTypes =
            [
                FileType.Xlsx
            ];

            WriteSourceFileLayoutControl.FileTypes =
            [
                FileType.Json
            ];

            WriteFieldMapsToFileControl.FileTypes =
            [
                FileType.Json
            ];

            SynonymDictionaryFilePathControl.FileTypes =
            [
                FileType.Csv
            ];
        }

        private void SmartSourcePropertiesEditorControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The checkboxes react to Click, which setting IsChecked in code does not raise, so
            // refresh writes to them do not reach these handlers.
            MarkAsErrorCheckBox.Click += MarkAsErrorCheckBox_Click;
            WriteSourceFileLayoutControl.FilePathChanged += WriteSourceFileLayoutControl_FilePathChanged;
            WriteFieldMapsToFileControl.FilePathChanged += WriteFieldMapsToFileControl_FilePathChanged;
            FirstRowContainsHeaderCheckBox.Click += FirstRowContainsHeaderCheckBox_Click;
            OverrideMapKeyTextBox.TextChanged += OverrideMapKeyTextBox_TextChanged;
            FilePathControl.FilePathChanged += FilePathControl_FilePathChanged;
            // The multi-select box has no selection-change handler here. Its selection is pushed
            // to ItemData when the mouse leaves it and on each preview mouse down, both through
            // HandleMatchSequenceSelection.
            MatchSequenceMultiSelectComboBox.MouseLeave += MatchSequenceMultiSelectComboBox_LostFocus;
            MatchSequenceMultiSelectComboBox.PreviewMouseDown += MatchSequenceMultiSelectComboBox_MouseDown;
            SynonymDictionaryFilePathControl.FilePathChanged += SynonymDictionaryFilePathControl_FilePathChanged;
            UseCachedIfExistsCheckBox.Click += UseCachedIfExistsCheckBox_Click;
            TemplateNameComboBox.SelectionChanged += TemplateNameComboBox_SelectionChanged;
        }

        private void SmartSourcePropertiesEditorControl_Unloaded(object sender, RoutedEventArgs e)
        {
            MarkAsErrorCheckBox.Click -= MarkAsErrorCheckBox_Click;
            WriteSourceFileLayoutControl.FilePathChanged -= WriteSourceFileLayoutControl_FilePathChanged;
            WriteFieldMapsToFileControl.FilePathChanged -= WriteFieldMapsToFileControl_FilePathChanged;
            FirstRowContainsHeaderCheckBox.Click -= FirstRowContainsHeaderCheckBox_Click;
            OverrideMapKeyTextBox.TextChanged -= OverrideMapKeyTextBox_TextChanged;
            FilePathControl.FilePathChanged -= FilePathControl_FilePathChanged;
            MatchSequenceMultiSelectComboBox.MouseLeave -= MatchSequenceMultiSelectComboBox_LostFocus;
            MatchSequenceMultiSelectComboBox.PreviewMouseDown -= MatchSequenceMultiSelectComboBox_MouseDown;
            SynonymDictionaryFilePathControl.FilePathChanged -= SynonymDictionaryFilePathControl_FilePathChanged;
            UseCachedIfExistsCheckBox.Click -= UseCachedIfExistsCheckBox_Click;
            TemplateNameComboBox.SelectionChanged -= TemplateNameComboBox_SelectionChanged;
        }

        private void TemplateNameComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            ItemData.SmartMatchOptions.TemplateName = TemplateNameComboBox.SelectedItem.ToString();
        }

        private void UseCachedIfExistsCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // A null (indeterminate) IsChecked is saved as false.
            ItemData.SmartMatchOptions.UseCachedIfExist = UseCachedIfExistsCheckBox.IsChecked ?? false;
        }

        private void SynonymDictionaryFilePathControl_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            ItemData.SmartMatchOptions.SynonymDictionaryFilePath = SynonymDictionaryFilePathControl.FilePath;
        }

        private void MatchSequenceMultiSelectComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            HandleMatchSequenceSelection();
        }

        private void MatchSequenceMultiSelectComboBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            HandleMatchSequenceSelection();
        }

        private void OverrideMapKeyTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // Every text change saves the box's text, so OverrideMapKey follows it keystroke by
            // keystroke.
            ItemData.OverrideMapKey = OverrideMapKeyTextBox.Text;
        }

        private void FilePathControl_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // The source path is saved as a string, and SetGeneralOptions rebuilds a FilePath from
            // it with true as the second argument.
            ItemData.FilePath = FilePathControl.FilePath.ToString();
        }

        private void FirstRowContainsHeaderCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            ItemData.FirstRowContainsHeaders = FirstRowContainsHeaderCheckBox.IsChecked ?? false;
        }

        private void WriteFieldMapsToFileControl_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // The two output files are saved as FilePath objects, unlike ItemData.FilePath, which
            // holds a string.
            ItemData.WriteFieldMapsToFile = WriteFieldMapsToFileControl.FilePath;
        }

        private void WriteSourceFileLayoutControl_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            ItemData.WriteSourceFileLayoutToFile = WriteSourceFileLayoutControl.FilePath;
        }

        private void MarkAsErrorCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // An unchecked or indeterminate box maps to WarnAndIgnore; only a checked box maps to
            // ThrowError.
            if (MarkAsErrorCheckBox.IsChecked ?? false)
                ItemData.UnmappedOutputFieldAction = UnmappedOutputFieldAction.ThrowError;
            else
                ItemData.UnmappedOutputFieldAction = UnmappedOutputFieldAction.WarnAndIgnore;
        }

        protected override void RefreshView()
        {
            // Gives the source file picker DesignerContext as its file context provider on every
            // refresh, before its path is set.
            FilePathControl.FileContextProvider = DesignerContext;

            // The combo boxes are filled before SetProperties, so the stored template name and
            // match sequence are selected among items already present. Visibility is computed
            // last, from the stored MatchSequenceNames.
            FillComboBoxes();
            SetProperties();
            HandleSmartMatchOptionsVisibility();
        }

        private void FillComboBoxes()
        {
            PopulateTemplaetNameComboBox();
            PopulateMatchSequenceComboBox();
        }

        private void PopulateMatchSequenceComboBox()
        {
            var matchSequence = EnumProcessor.GetAllValues(typeof(SmartMatchType));

            // Items are the names of every SmartMatchType value, as strings, so selections and the
            // saved MatchSequenceNames hold enum names rather than numeric values.
            MatchSequenceMultiSelectComboBox.ItemsSource = matchSequence.OfType<SmartMatchType>()
                .Select(item => item.ToString())
                .ToList();
        }

        private void PopulateTemplaetNameComboBox()
        {
            // Keeps only available template names containing "Semantic" or "Matching".
            // string.Contains is case-sensitive, so a name with "semantic" in lower case is left
            // out.
            var templateNames = LlmGenerationTemplate.GetAvailableTemplateNames()
                .Where(template => template.Contains("Semantic") || template.Contains("Matching"));

            foreach (var template in templateNames)
            {
                TemplateNameComboBox.Items.Add(template);
            }
        }

        private void SetProperties()
        {
            SetGeneralOptions();
            SetSmartSourceOptions();
        }

        private void SetGeneralOptions()
        {
            WriteSourceFileLayoutControl.FilePath = ItemData.WriteSourceFileLayoutToFile;
            OverrideMapKeyTextBox.Text = ItemData.OverrideMapKey;
            FilePathControl.FilePath = new FilePath(ItemData.FilePath, true);
            WriteFieldMapsToFileControl.FilePath = ItemData.WriteFieldMapsToFile;
            FirstRowContainsHeaderCheckBox.IsChecked = ItemData.FirstRowContainsHeaders;

            SetMarkAsErrorCheckBox();
        }

        private void SetSmartSourceOptions()
        {          
            SetSmartMatchOptions();
            // Set after FillComboBoxes has added the filtered names this value must match.
            TemplateNameComboBox.SelectedItem = ItemData.SmartMatchOptions.TemplateName;
            SynonymDictionaryFilePathControl.FilePath = ItemData.SmartMatchOptions.SynonymDictionaryFilePath;
            UseCachedIfExistsCheckBox.IsChecked = ItemData.SmartMatchOptions.UseCachedIfExist;
        }

        private void SetMarkAsErrorCheckBox()
        {
            // Only ThrowError checks the box. Any other stored action shows unchecked, and a later
            // click on the box then saves WarnAndIgnore.
            if (ItemData.UnmappedOutputFieldAction == UnmappedOutputFieldAction.ThrowError)
            {
                MarkAsErrorCheckBox.IsChecked = true;
            }
            else
            {
                MarkAsErrorCheckBox.IsChecked = false;
            }
        }

        private void SetSmartMatchOptions()
        {
            var smartMatchSequence = ItemData.SmartMatchOptions.MatchSequenceNames;

            // A null sequence leaves the current selection as it is.
            if (smartMatchSequence == null)
                return;

            // Splits on commas, trimming entries and dropping empty ones. For example,
            // "SynonymDictionary, AiSemanticMatch," gives ["SynonymDictionary",
            // "AiSemanticMatch"].
            var sequenceNames = from value in smartMatchSequence.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                                select value;

            MatchSequenceMultiSelectComboBox.SelectedItems = sequenceNames.ToList();            
        }

        private void HandleMatchSequenceSelection()
        {
            var selectedItems = MatchSequenceMultiSelectComboBox.SelectedItems;
            // A null selection saves nothing. Otherwise the selected names are joined with commas
            // and saved as MatchSequenceNames, and the smart-match controls are shown or hidden
            // again to match.
            if (selectedItems == null)
                return;

            var sequenceNames = string.Join(",", selectedItems);
            ItemData.SmartMatchOptions.MatchSequenceNames = sequenceNames;
            HandleSmartMatchOptionsVisibility();
        }

        private void HandleSmartMatchOptionsVisibility()
        {
            void SetVisibility(bool showSynonymControls, bool showAiSemanticControls)
            {
                SynonymDictionaryFilePathLabel.Visibility = SynonymDictionaryFilePathControl.Visibility 
                    = showSynonymControls ? Visibility.Visible : Visibility.Collapsed;
                    
                TemplateNameLabel.Visibility = TemplateNameComboBox.Visibility 
                    = showAiSemanticControls ? Visibility.Visible : Visibility.Collapsed;
            }

            // Spaces are stripped before the checks, so a sequence saved as "SynonymDictionary,
            // AiSemanticMatch" shows both the synonym file picker and the template selector. A
            // null, empty or whitespace sequence hides both.
            var matchSequence = ItemData.SmartMatchOptions.MatchSequenceNames?.Replace(" ", "");

            if (string.IsNullOrWhiteSpace(matchSequence))
            {
                SetVisibility(false, false);
                return;
            }

            // Contains is a substring test on the whole joined string, not a comparison of the
            // split names.
            var showSynonymControls = matchSequence.Contains(nameof(SmartMatchType.SynonymDictionary));
            var showAiSemanticControls = matchSequence.Contains(nameof(SmartMatchType.AiSemanticMatch));

            SetVisibility(showSynonymControls, showAiSemanticControls);
        }

        public bool CanMoveNext()
        {
            // Checks run in this order and stop at the first failure, which shows its localized
            // message and returns false. A true result means a file path is set, MatchSequence is
            // not empty and, when SynonymDictionary is in it, a synonym dictionary path is set.
            if (string.IsNullOrWhiteSpace(ItemData.FilePath))
            {
                InfoBoxWPF.ShowError(Messages.FilePathMustBeProvided.Text);
                return false;
            }

            if (!ItemData.SmartMatchOptions.MatchSequence.Any())
            {
                InfoBoxWPF.ShowError(Messages.MatchSequenceCannotBeEmpty.Text);
                return false;
            }

            if (ItemData.SmartMatchOptions.MatchSequence.Contains(SmartMatchType.SynonymDictionary)
                && string.IsNullOrWhiteSpace(ItemData.SmartMatchOptions.SynonymDictionaryFilePath.Path))
            {
                InfoBoxWPF.ShowError(Messages.SynonymDictionaryFilePathisRequiredwhenSynonymDictionaryisinMatchSequence.Text);
                return false;
            }

            return true;
        }
    }
}
