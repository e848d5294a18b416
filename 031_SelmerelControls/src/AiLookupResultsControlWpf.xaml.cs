/*
 * Shows and edits AI-suggested pairings between incoming values and values from a lookup file. A
 * refresh either redisplays the LookupList cached on the dataflow item or, when the item allows
 * it, rebuilds that list. To rebuild, it reads target values from the Excel or delimited lookup
 * file and sends them with the distinct incoming values to the transfer server for matching. The
 * returned pairs are added, plus a pair with an empty target for each unmatched input. The grid
 * binds to a copy of LookupList, and edits and selection changes copy it back. The
 * _ModifiedByRefresh flag suppresses the edit handlers while code is changing the grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Core.CommonAIModels;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using GemBox.Spreadsheet;

namespace Selmerel.Controls;

public partial class AiLookupResultsControlWpf
{
    /// <summary>
    /// Rows to skip at the top of the Excel sheet: 1 when the first row is a header, else 0; set in
    /// RefreshView before the file is read.
    /// </summary>
    private int _firstHeaderRow;

    public AiLookupResultsControlWpf()
    {
        InitializeComponent();
    }


    /// <summary>
    /// Direct cast: a null Action gives null, and an Action of any other type throws
    /// InvalidCastException.
    /// </summary>
    private DataflowItemDataAiMatch _CurrentInstance => (DataflowItemDataAiMatch)Action;

    /// <summary>
    /// Evaluated once when the control is constructed; every match request goes to this captured
    /// proxy.
    /// </summary>
    private ITransferServerProxyAsync _server = JaldaLinContext.Client.Servers.CurrentAsync;
    /// <summary>
    /// One source shared by all match requests from this control and passed along with each of
    /// them.
    /// </summary>
    private CancellationTokenSource CancellationToken { get; set; } = new();

    public void RefreshResults()
    {
        try
        {
            // ask user if they want to continue, no to close
            bool confirmed = InfoBoxWPF.ShowWarningYesNo(Messages.AreYouSureYouWantToRefresh.Text) == MessageBoxResult.No;
            // The flag is true when the user answers No, which leaves the grid and the list
            // untouched; only Yes goes on to rebuild.
            if (confirmed == true)
            {
                return;
            }
            // MatchRecordsUsingAi starts the server call without awaiting it, so the flag is
            // cleared as soon as the request has started and the grid is filled later, when the
            // reply arrives.
            _ModifiedByRefresh = true;
            ChangeControlVisibility(false);
            MatchRecordsUsingAi();
            _ModifiedByRefresh = false;
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }

    protected override void RefreshView()
    {
        // this block prevents the programmed refreshes from causing trouble
        
            try
        {
            // Raised for the whole refresh and cleared in finally, also on the early returns, so
            // grid events raised by the reload do not write back into the item.
            _ModifiedByRefresh = true;
            
            base.RefreshView();

            if (_CurrentInstance == null)
            {
                return;
            }

            // Any value other than false counts as a header, so Excel reading starts one row down.
            _firstHeaderRow = _CurrentInstance.FirstRowContainsHeader != false ? 1 : 0;
            
            // Hidden until AddRecordsInGrid has bound the new data.
            ChangeControlVisibility(false);

            if (_CurrentInstance.IsResultsGridAllowedToRefresh == false)
            {
                //Results of matching have been previously cached in the dataflow item data, so display these
                ShowStoredResults();
                return;
            }
            
            // we will try to get results from Ai and show them.
            MatchRecordsUsingAi();
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
        finally
        {
            _ModifiedByRefresh = false;
        }
    }

    private void ChangeControlVisibility(bool visible)
    {
        AiMatchLookupGrid.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
    }

    private void ShowStoredResults()
    {
        AddRecordsInGrid();
    }

    private void MatchRecordsUsingAi()
    {
        // Cleared before the call so the reply and the unmatched inputs build a fresh list.
        _CurrentInstance.LookupList.Clear();
        // Not awaited: control comes back here at the first await inside MapFieldsUsingAi, which
        // reports its own errors.
        MapFieldsUsingAi().ConfigureAwait(false);
        // Set at once, before any reply, so the next RefreshView shows the stored list instead of
        // querying the server again.
        _CurrentInstance.IsResultsGridAllowedToRefresh = false;
    }
    
    private async Task MapFieldsUsingAi()
    {
        try
        {
            var outputRecords = GetOutputRecords();
            var inputRecords = GetDistinctInputRecordsToBeMatched();   
            
            // Materialized once so the request and the unmatched check below work on the same
            // values.
            var inputList = inputRecords.ToList();
            
            (await _server.MatchFieldsUsingAI(new MapsModel
            {
                Sources = inputList,
                Targets = outputRecords,
                CancellationTokenSource = CancellationToken
            })!).ForEach(map => _CurrentInstance.LookupList.Add(new Lookup(map.Source, map.Target)));
            // match the rest of the  fields
            GetAllNonMapFields(inputList).ForEach(item => _CurrentInstance.LookupList.Add(new Lookup(item, string.Empty)));
                
            AddRecordsInGrid();
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
            // Still binds the grid, so whatever pairs were added before the failure are shown.
            AddRecordsInGrid();
        }
    }

    /// <summary>
    /// Returns the inputs that no pair in LookupList holds yet; for inputs A, B and C with an AI
    /// pair for B it gives A and C, which the caller adds with empty targets. BuildHash runs after
    /// the AI pairs are in and before Contains is queried.
    /// </summary>
    private IEnumerable<string> GetAllNonMapFields(IEnumerable<string> incomingData)
    {
        _CurrentInstance.LookupList.BuildHash(false);

        return incomingData.Where(item => !_CurrentInstance.LookupList.Contains(item));
    }

    private IEnumerable<string> GetOutputRecords()
    {
        // Only Excel and delimited lookup files are supported; any other type throws, which
        // MapFieldsUsingAi reports before showing the grid empty.
        var records = _CurrentInstance.LookupFileType switch
        {
            LookupFileType.Excel => GetOutputRecordsFromExcel(),
            LookupFileType.Delimited => GetOutputRecordsFromCsv(),
            _ => throw new NotSupportedException(Strings.UnsupportedFileTypeStr)
        };
        return records;
    }

    private List<string> GetOutputRecordsFromCsv()
    {
        var csvItemData = DataflowItemDataAiMatch.BuildDelimitedLookupItemData(_CurrentInstance, null);
        var records = DataflowItemDataAiMatch.GetDelimitedRecords(_CurrentInstance, csvItemData.Layout as DelimitedLayout);
        return records.ToList();
    }

    private ExcelWorksheet GetWorksheetForOutputRecords()
    {
        // Loads the workbook from the lookup file's UNC path on every call and makes the
        // configured sheet active.
        var excelFile = ExcelFile.Load(_CurrentInstance.LookupFile.UncPath);
        excelFile.Worksheets.ActiveWorksheet = excelFile.Worksheets[_CurrentInstance.Sheet];
        return excelFile.Worksheets.ActiveWorksheet;
    }

    private List<string> GetOutputRecordsFromExcel()
    {
        var records = new List<string>();
        var worksheetForOutputRecords = GetWorksheetForOutputRecords();

        // Runs over data rows only: with 5 rows and a header, row goes from 0 to 3 and reads sheet
        // rows 1 to 4.
        for (int row = 0; row < worksheetForOutputRecords.Rows.Count - _firstHeaderRow; row ++)
        {
            var currentRow = worksheetForOutputRecords.Rows[row+_firstHeaderRow];

            if (currentRow is null)
            {
                continue;
            }
            
            // Only the lookup column is read; empty or whitespace cells are skipped, while
            // duplicate values are kept.
            string value = currentRow.Cells[_CurrentInstance.LookupElementIndex].Value?.ToString();

            if (!string.IsNullOrWhiteSpace(value))
            {
                records.Add(value);
            }
        }

        return records;
    }

    private ObservableCollection<Lookup> GetObservableCollectionForLookupList()
    {
        // The grid binds to this new collection, not to LookupList, so rows added or removed in
        // the grid reach the item only through the copy-back handlers.
        var lookups = new ObservableCollection<Lookup>();

        for (int i = 0; i < _CurrentInstance.LookupList.Count; i++)
        {
            var lookup = _CurrentInstance.LookupList[i];
            lookups.Add(lookup);
        }

        return lookups;
    }
    
    /// <summary>
    /// Collection currently bound to the grid, read by FillLookupListFromGrid and
    /// DuplicateEntriesInGrid.
    /// </summary>
    private ObservableCollection<Lookup> Items { get; set; }
    

    private void AddRecordsInGrid()
    {
        // No columns means the grid is not set up yet, so nothing is bound and it stays hidden.
        if (AiMatchLookupGrid.Columns.Count == 0)
        {
            return;
        }
        
        Items = GetObservableCollectionForLookupList();
        
        AiMatchLookupGrid.ItemsSource = Items;
        // Lets the user add pairs that the matching missed.
        AiMatchLookupGrid.CanUserAddRows = true;

        ChangeControlVisibility(true);

        AttachEvents();
    }

    /// <summary>
    /// On any change of cell selection, replaces LookupList with the grid's rows and rebuilds its
    /// hash, without the duplicate check that edits go through.
    /// </summary>
    private void dataGridView_CellClick(object sender, SelectedCellsChangedEventArgs e)
    {
        if (AiMatchLookupGrid.ItemsSource is IEnumerable<Lookup> source)
        {
            _CurrentInstance.LookupList.Clear();
            _CurrentInstance.LookupList.AddRange(source);
            _CurrentInstance.LookupList.BuildHash(false);
        }
    }

    private void AttachEvents()
    {
        AiMatchLookupGrid.CellEditEnding += AiMatchLookupGrid_CellEditEnding;
        AiMatchLookupGrid.SelectedCellsChanged += dataGridView_CellClick;
    }

    private void AiMatchLookupGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
    {
        // Ignores edits committed by the code itself, including the nested one raised by
        // CommitEdit below.
        if (_ModifiedByRefresh)
        {
            return;
        }
       
        // Commit first so Items holds the edited value before it is copied into the item.
        CommitGridEntries(e);
        
        FillLookupListFromGrid();
    }

    private void FillLookupListFromGrid()
    {
        try
        {
            _ModifiedByRefresh = true;
            // With duplicates the error is shown and LookupList keeps its previous contents.
            if (DuplicateEntriesInGrid())
            {
                return;
            }

            _CurrentInstance.LookupList.Clear();
            
            foreach (var item in Items)
            {
                
                _CurrentInstance.LookupList.Add(item);
            }
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
        finally
        {
            _ModifiedByRefresh = false;
        }
    }

    /// <summary>
    /// Commits the whole row so the edited cell reaches its Lookup; the flag stays raised during
    /// CommitEdit, so a CellEditEnding raised from inside it returns early.
    /// </summary>
    private void CommitGridEntries(DataGridCellEditEndingEventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        _ModifiedByRefresh = true;

        // A cancelled edit is not committed.
        if(e.Cancel == false)
        {
            AiMatchLookupGrid.CommitEdit(DataGridEditingUnit.Row, true);
        }

        _ModifiedByRefresh = false;
    }

    /// <summary>
    /// Returns true at the first repeated incoming value among the grid rows and names it in an
    /// error; blank values are skipped. Keys compare by string equality, so "A" and "a" are
    /// distinct, while "A" twice gives true.
    /// </summary>
    private bool DuplicateEntriesInGrid()
    {
        var hash = new Hashtable();

        foreach (var item in Items)
        {
            var key = item.IncomingValue;

            if (key is null || string.IsNullOrWhiteSpace(key))
            {
                continue;
            }

            if (hash.Contains(key))
            {
                InfoBoxWPF.ShowError(string.Format(Messages.ValueP0FoundMoreThanOnceInLookupList_PleaseRemoveDuplicates.Text, key));
                return true;
            }

            hash.Add(key, key);
        }

        return false;
    }

    private IEnumerable<string> GetDistinctInputRecordsToBeMatched()
    {
        // Collects the distinct incoming values from the item; these become the Sources of the
        // match request.
        var inputHandler = new AiLookupInputRecordsHandler(_CurrentInstance);

        var records = inputHandler.GetDistinctInputRecordsToBeMatched();

        return records;
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        SourceValue.Header = Strings.IncomingValue;
        FileValue.Header = Strings.LookupValue;
        AiWizardProgressBarControl.ProgressBarLabel = Strings.LoadingFromAi;
    }
}
