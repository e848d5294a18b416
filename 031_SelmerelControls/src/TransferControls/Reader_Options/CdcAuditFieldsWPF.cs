using System;
using System.Linq;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.Controls.TransferControls.Reader_Options;

/// <summary>
/// Panel of the audit-field strategy: the field whose values mark new rows, and the file that
/// keeps the last value read.
/// </summary>
public class CdcAuditFieldsWPF : BaseUserControlWPF, ICdcControl
{
    private readonly ComboBox comboBoxAuditField = new() { Margin = new System.Windows.Thickness(0, 0, 0, 5) };
    private readonly FilePathTextBoxAndButtonControlWPF filePathIncrementalLoad = new();
    private DbLayout _DbLayout;
    private bool _Refreshing;

    public CdcAuditFieldsWPF()
    {
        filePathIncrementalLoad.DirectoryDefaultTag = Localizable.Controls.CdcAuditFields_filePathIncrementalLoad_DirectoryDefaultTag;
        Content = new StackPanel { Children = { comboBoxAuditField, filePathIncrementalLoad } };
        comboBoxAuditField.SelectionChanged += comboBoxAuditField_SelectionChanged;
        filePathIncrementalLoad.FilePathChanged += filePathIncrementalLoad_FilePathChanged;
    }

    public DesignerContext DesignerContext
    {
        get => filePathIncrementalLoad.DesignerContext;
        set => filePathIncrementalLoad.DesignerContext = value;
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
        comboBoxAuditField.ItemsSource = _DbLayout.Fields.Cast<DbLayoutField>().Select(field => field.Name).ToList();
        comboBoxAuditField.SelectedItem = _DbLayout.ReaderOptions.IncrementalTransferFieldName;
        filePathIncrementalLoad.FilePath = _DbLayout.ReaderOptions.IncrementalTransferFilePath;
        _Refreshing = false;
    }

    private void comboBoxAuditField_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (_Refreshing)
            return;

        _DbLayout.ReaderOptions.IncrementalTransferFieldName = comboBoxAuditField.SelectedItem as string;
    }

    private void filePathIncrementalLoad_FilePathChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        _DbLayout.ReaderOptions.IncrementalTransferFilePath = filePathIncrementalLoad.FilePath;
    }
}
