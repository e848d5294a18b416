/*
 * Edits the list of validation test cases of a PromptValidationViewModel taken from
 * CurrentInstance. The cases are shown in a grid, and the selected case is handed to the embedded
 * ValidationTestCaseControl for editing. RefreshView loads the LLM names from the current server's
 * general configurations into the combo box, then binds the view model as DataContext. Adding,
 * removing and next/previous navigation are exposed through the ISupportsCrudEditor members. Each
 * of these routes selection back through CurrentTestCase, so the detail editor follows the grid.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.TransferFlowUI.AI
{
    public partial class PromptValidationControl: BaseUserControlWPF, ISupportsCrudEditor
    {
        private ValidationTestCaseViewModel currentTestCase;
        public ObservableCollection<string> Llms { get; set; } = [];
        /// <summary>
        /// This is the next numeric suffix to try for a generated name. It starts at 1 and only
        /// grows, so a name handed out once is not generated again by this control.
        /// </summary>
        private int _Counter = 1;
        /// <summary>
        /// The {0} is replaced with the counter, so a counter of 1 gives TestCase_1.
        /// </summary>
        private readonly string ItemName = "TestCase_{0}";
        /// <summary>
        /// This is null while no instance is set. The cast throws if CurrentInstance holds any
        /// other type.
        /// </summary>
        private PromptValidationViewModel PromptValidationSettings => (PromptValidationViewModel)CurrentInstance;
        public PromptValidationControl()
        {
            InitializeComponent();
            BuildToolbar();
            AddButton.Click += AddButton_Click;
            AddButton.MediumImageSource = IconManager.GetImage(Localization.Localizable.Images.Add);
            AddButton.VariantSize =QuaneniaSoftware.Windows.Controls.Bars.VariantSize.Medium;
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            AddItem();
        }

        private void ComboBoxLlm_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void GridTestCases_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CurrentTestCase = GridTestCases.SelectedItem as ValidationTestCaseViewModel;
        }

        private void BuildToolbar()
        {
           var builder = new CrudToolbarBuilder(this, "Test Case", Localization.Localizable.Images.AiFlowTestCasesIcon);
        }
        protected override async void RefreshView()
        {
            base.RefreshView();
            // If there are no servers or no current server, the null-conditional chain yields a
            // null task. The await is then skipped and the LLM list is left empty.
            var loadTask = JaldaLinContext.Client.Servers?.CurrentAsync?.LoadGeneralConfigurationsAsync();
            var generalConfiguraitons = loadTask != null ? await loadTask : null;
            // The list is cleared before it is refilled so that repeated refreshes do not
            // duplicate names.
            Llms.Clear();
            if (generalConfiguraitons != null)
            {
                // OfType keeps only LlmConfiguration entries, which also drops null entries.
                var llms = generalConfiguraitons.LlmConfigurations.OfType<LlmConfiguration>();
                foreach (var item in llms)
                {
                    Llms.Add(item.Name);
                }
            }
            comboBoxLlm.ItemsSource = Llms;
            DataContext = PromptValidationSettings;
        }

        /// <summary>
        /// The setter also pushes the case into the detail control. When no row is selected, the
        /// detail control receives null.
        /// </summary>
        private ValidationTestCaseViewModel CurrentTestCase
        {
            get => currentTestCase;
            set
            {
                currentTestCase = value;
                this.ValidationTestCaseControl.CurrentInstance = currentTestCase;
            }
        }
        public void AddItem()
        {
            if (PromptValidationSettings == null)
                return;
            // The counter is advanced past names already in use. For example, with TestCase_1 and
            // TestCase_2 present and the counter at 1, the loop stops at 3. The new case is named
            // TestCase_3 and the counter becomes 4.
            while (PromptValidationSettings.TestCases.Any((cond) => cond.Name == string.Format(ItemName, _Counter)))
                _Counter++;
            var newItem = new ValidationTestCaseViewModel(new()
            {
                Name = string.Format(ItemName, _Counter),
            });
            _Counter++;

            // Adding to the view-model collection also adds the underlying model to the settings,
            // through the view model's CollectionChanged handler.
            PromptValidationSettings.TestCases.Add(newItem);
                // SetSelectedRow ignores the index if the grid has not yet shown the new row.
                SetSelectedRow(PromptValidationSettings.TestCases.Count - 1);
            CurrentTestCase = newItem;
        }

        public void RemoveItem()
        {
            if (CurrentTestCase == null || PromptValidationSettings == null)
                return;
            // The row removed is the grid's selected item, not CurrentTestCase itself.
            var item = GridTestCases.SelectedItem as ValidationTestCaseViewModel;
            if (item == null) return;

            PromptValidationSettings.TestCases.Remove(item);
         // After a removal, the first remaining case becomes both the selected row and the current
         // case.
         SetDefaultRuleAsCurrent();
        }
        public bool CanMoveToPreviousItem
        {
            get
            {
                if (GridTestCases.Items.Count == 0)
                    return false;
            
                // SelectedIndex is -1 when nothing is selected, which gives false here.
                return GridTestCases.SelectedIndex > 0;
            }
        }

        public bool CanDeleteItem
        {
            get
            {
                // Deleting is offered only when exactly one row is selected.
                return GridTestCases.SelectedItems.Count == 1;
            }
        }

        public bool CanMoveToNextItem
        {
            get
            {
                // With no selected cells, moving forward is not offered, even if rows exist.
                if (GridTestCases.SelectedCells.Count == 0)
                    return false;

                return GridTestCases.SelectedIndex < GridTestCases.Items.Count - 1;
            }
        }

        public void MoveToPreviousItem()
        {
            // When nothing is selected, the start value of 1 becomes index 0, so "previous" lands
            // on the first row.
            var selectedRowIndex = 1;
            if (GridTestCases.SelectedCells.Count > 0)
                selectedRowIndex = GridTestCases.SelectedIndex;

            GridTestCases.SelectedIndex = selectedRowIndex = selectedRowIndex - 1;
        }

        public void MoveToNextItem()
        {
            // When nothing is selected, the start value of -1 becomes index 0, so "next" also
            // lands on the first row.
            var selectedRowIndex = -1;
            if (GridTestCases.SelectedCells.Count > 0)
                selectedRowIndex = GridTestCases.SelectedIndex;

            GridTestCases.SelectedIndex = selectedRowIndex = selectedRowIndex + 1;
        }
        private void SetSelectedRow(int index)
        {
            // An index outside the grid's rows is ignored, and the selection is left as it was.
            if (index < 0 || index >= GridTestCases.Items.Count)
                return;

            GridTestCases.SelectedIndex = index;
        }
        private void SetDefaultRuleAsCurrent()
        {
            if (PromptValidationSettings == null)
                return;
            if (PromptValidationSettings.TestCases.Count == 0)
            {
                PromptValidationSettings.TestCases.Clear();
                return;
            }
            SetSelectedRow(0);
            CurrentTestCase = PromptValidationSettings.TestCases[0];
        }
    }
}
