using System;
using System.Linq;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Transfer;

namespace Selmerel.Controls.TransferControls.Reader_Options;

/// <summary>
/// Panel of the changes-since-last-read strategy: the key fields that identify a row, and the file
/// that keeps the hashes of the last read.
/// </summary>
public class CdcHashWPF : BaseUserControlWPF, ICdcControl
{
    private readonly ListBox listBoxKeys = new() { SelectionMode = SelectionMode.Multiple, MinHeight = 100 };
    private readonly FilePathTextBoxAndButtonControlWPF filePathIncrementalLoad = new();
    private DbLayout _DbLayout;
    private bool _Refreshing;

    public CdcHashWPF()
    {
        Content = new StackPanel { Children = { listBoxKeys, filePathIncrementalLoad } };
        listBoxKeys.SelectionChanged += listBoxKeys_SelectionChanged;
        filePathIncrementalLoad.FilePathChanged += filePathIncrementalLoad_FilePathChanged;
    }

    public DbLayout DbLayout
    {
        get => _DbLayout;
        set
        {
            _DbLayout = value;
            RefreshView();
        }
    }

    private void RefreshView()
    {
        _Refreshing = true;
        listBoxKeys.ItemsSource = _DbLayout.Fields.Cast<DbLayoutField>().Select(field => field.Name).ToList();
        listBoxKeys.SelectedItems.Clear();
        foreach (var key in _DbLayout.ReaderOptions.IncrementalTransferKeys)
            listBoxKeys.SelectedItems.Add(key);
        filePathIncrementalLoad.FilePath = _DbLayout.ReaderOptions.IncrementalTransferFilePath;
        _Refreshing = false;
    }

    private void listBoxKeys_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (_Refreshing)
            return;

        var keys = _DbLayout.ReaderOptions.IncrementalTransferKeys;
        keys.Clear();
        keys.AddRange(listBoxKeys.SelectedItems.Cast<string>());
    }

    private void filePathIncrementalLoad_FilePathChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        _DbLayout.ReaderOptions.IncrementalTransferFilePath = filePathIncrementalLoad.FilePath;
    }
}
