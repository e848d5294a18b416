/*
 * Edits the test cases of an AI flow item through a list box, a CRUD toolbar and a details pane.
 * RefreshView wraps each model test case in an AiFlowTestCaseViewModel held in TestCases. AddItem
 * and RemoveItem change both TestCases and the model list, keeping the two in the same order.
 * Selecting an entry shows it in the details pane, F2 starts an inline rename and Enter commits
 * it, and the splitter width is saved to and restored from DefaultManager.
 */
using Selmerel.BaseControls.Common;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.AiAgent;
using Selmerel.TransferControls;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.BarControls;

namespace Selmerel.Controls;

public partial class EditorControlTestCasesWPF : BaseDataFlowItemEditorControlWPF, ISupportsCrudEditor
{
    private AiFlowItemDataTestCases _currentInstance => (AiFlowItemDataTestCases)Action;
    private bool _modifiedByRefresh;
    public EditorControlTestCasesWPF()
    {
        InitializeComponent();

        listBoxTestCases.ItemsSource = TestCases;
        listBoxTestCases.SelectionChanged += ListBoxTestCases_SelectionChanged;
        listBoxTestCases.KeyUp += ListBoxTestCases_KeyUp;
        DataContext = this;

        BuildToolbars();

        Loaded += Load;
    }

    private void ListBoxTestCases_KeyUp(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.F2)
        {
            // Ensure the selected item's EditingName is set before entering edit mode
            if (listBoxTestCases.SelectedItem is AiFlowTestCaseViewModel selectedItem)
            {
                selectedItem.EditingName = selectedItem.Name;
                selectedItem.IsEditing = true;
            }
        }

        // Enter leaves edit mode and commits the buffer; a null buffer becomes an empty name.
        if (e.Key == Key.Enter)
        {
            if (listBoxTestCases.SelectedItem is AiFlowTestCaseViewModel variableViewModel)
            {
                variableViewModel.IsEditing = false;
                variableViewModel.Name = variableViewModel?.EditingName ?? string.Empty;
            }
        }
    }

    private void ListBoxTestCases_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Ignored while RefreshView rebuilds TestCases, so clearing and refilling the list does
        // not reach the details pane.
        if (_modifiedByRefresh) return;
        // If the newly selected entry is still in edit mode, its pending name is committed.
        if (listBoxTestCases.SelectedItem is AiFlowTestCaseViewModel variableViewModel && variableViewModel.IsEditing)
        {
            variableViewModel.IsEditing = false;
            variableViewModel.Name = variableViewModel?.EditingName ?? string.Empty;
        }

        // When the selection is cleared, the details pane keeps showing its previous item.
        if (listBoxTestCases.SelectedItem is AiFlowTestCaseViewModel item)
        {
            TestCaseDetailsControl.CurrentInstance = item;
        }
    }

    protected override void RefreshView()
    {
        _modifiedByRefresh = true;

        base.RefreshView();

        // Replaces the control that the constructor set as DataContext with the flow item itself.
        DataContext = _currentInstance;

        TestCases.Clear();
        foreach (var item in _currentInstance.TestCases)
        {
            TestCases.Add(new AiFlowTestCaseViewModel(item));
        }

        // Shows the first test case, or nothing when the item has none.
        TestCaseDetailsControl.CurrentInstance = TestCases.FirstOrDefault();

        _modifiedByRefresh = false;
    }

    public ObservableCollection<AiFlowTestCaseViewModel> TestCases { get; } = [];
    /// <summary>
    /// Numbers new test case names from 1 per control; refresh never resets it.
    /// </summary>
    private int _Counter = 1;

    public bool CanMoveToPreviousItem
    {
        get
        {
            if (listBoxTestCases.Items.Count == 0)
            {
                return false;
            }

            return listBoxTestCases.SelectedIndex > 0;
        }
    }

    public bool CanDeleteItem => listBoxTestCases.SelectedItems.Count == 1;

    public bool CanMoveToNextItem
    {
        get
        {
            if (listBoxTestCases.SelectedItems.Count == 0)
            {
                return false;
            }

            // With three entries and index 1 selected, 1 < 2 gives true; with index 2 selected,
            // the result is false.
            return listBoxTestCases.SelectedIndex < listBoxTestCases.Items.Count - 1;
        }
    }

    private void Instance_TimerTick(object sender, EventArgs e)
    {
        IdeManager.Instance.RefreshEnabledDisabled(toolbar.CommandLinks);
    }

    private void BuildToolbars()
    {
        new CrudToolbarBuilder(this, Strings.TestCase, Images.AiFlowTestCasesIcon)
            .BuildRulesEditorToolbar(toolbar, this);
    }

    public void AddItem()
    {
        var testCase = new AiFlowTestCase { Name = $"Test Case {_Counter++}" };
        var item = new AiFlowTestCaseViewModel(testCase);

        TestCases.Add(item);
        TestCaseDetailsControl.CurrentInstance = item;
        _currentInstance.TestCases.Add(testCase);
    }

    public void RemoveItem()
    {
        // Removes the entry shown in the details pane, which may differ from the list selection;
        // nothing happens when the pane is empty.
        if (TestCaseDetailsControl.CurrentInstance is not AiFlowTestCaseViewModel item)
        {
            return;
        }

        TestCases.Remove(item);
        TestCaseDetailsControl.CurrentInstance = null;
        _currentInstance.TestCases.Remove(item.Model);
    }

    public void MoveToPreviousItem()
    {
        // With no selection, the start value 1 is decremented to 0, which selects the first entry;
        // otherwise a selected index of 3 becomes 2.
        var selectedIndex = 1;

        if (listBoxTestCases.SelectedItems.Count > 0)
        {
            selectedIndex = listBoxTestCases.SelectedIndex;
        }

        listBoxTestCases.SelectedIndex = --selectedIndex;
    }

    public void MoveToNextItem()
    {
        // With no selection, -1 becomes 0, which selects the first entry; otherwise the index
        // moves up by one, for example from 2 to 3.
        var selectedIndex = -1;

        if (listBoxTestCases.SelectedItems.Count > 0)
        {
            selectedIndex = listBoxTestCases.SelectedIndex;
        }

        listBoxTestCases.SelectedIndex = ++selectedIndex;
    }

    #region Sizing

    private const string SplitterWidthMRU = "EditorControlTestCasesSplitterWidth";

    private void Load(object sender, EventArgs e)
    {
        SetWidth();
        // Hooked after the stored width is applied; every later width change of the left panel is
        // saved.
        panelLeft.SizeChanged += splitContainer_SplitterMoved;
    }

    private void SetWidth()
    {
        var width = DefaultManager.GetDefault(SplitterWidthMRU);

        // Keeps the layout default when no width is stored, when the text does not parse, or when
        // it parses to NaN.
        if (!string.IsNullOrEmpty(width) && double.TryParse(width, out var parsedWidth) && !double.IsNaN(parsedWidth))
        {
            leftColumn.Width = new GridLength(parsedWidth, GridUnitType.Pixel);
        }
    }

    private void splitContainer_SplitterMoved(object sender, SizeChangedEventArgs e)
    {
        if (!e.WidthChanged)
        {
            return;
        }

        // Written in the current culture's number format, which the culture-sensitive
        // double.TryParse in SetWidth reads back.
        DefaultManager.SetDefault(SplitterWidthMRU, panelLeft.ActualWidth.ToString());
    }

    #endregion
}
