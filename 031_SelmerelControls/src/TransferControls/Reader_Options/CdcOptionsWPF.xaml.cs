/*
 * Lets the user choose how a database reader picks up rows on later runs, and stores the choice in
 * the layout's reader options. Assigning ItemData sets DbLayout, whose setter enables the strategy
 * group only when a table name is set and then calls RefreshView. RefreshView syncs the radio
 * buttons from the stored strategy and places a matching sub-control, given the same DbLayout, in
 * panelBody. Radio clicks store a new strategy and refresh, and two of them also adjust the
 * writer's write strategy. ItemData must be assigned before IsCdcEnabled or any click, since those
 * paths read it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls.TransferControls.Reader_Options;

/// <summary>
///     Interaction logic for CdcOptionsWPF.xaml
/// </summary>
public partial class CdcOptionsWPF : BaseUserControlWPF
{
    private ICdcControl _CurrentControl;
    private DbLayout _DbLayout;
    private bool _IsCdcEnabled;
    private DataflowItemDataWithLayout _ItemData;
    /// <summary>
    /// True while RefreshView writes the radio buttons, so the click handlers ignore anything
    /// raised during the sync.
    /// </summary>
    private bool _Refreshing;

    public CdcOptionsWPF()
    {
        InitializeComponent();
        radioButtonAuditFields.Click += radioButtonAuditFields_CheckedChanged;
        radioButtonReadAll.Click += radioButtonReadAll_CheckedChanged;
        radioButtonChangesSinceLastRead.Click += radioButtonChangesSinceLastRead_CheckedChanged;
        radioButtonProviderBasedCDC.Click += radioButtonProviderBasedCDC_CheckedChanged;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public DataflowItemDataWithLayout ItemData
    {
        get => _ItemData;
        set
        {
            _ItemData = value;
            DbLayout = _ItemData.Layout as DbLayout;
        }
    }

    public DesignerContext DesignerContext { get; set; }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public DbLayout DbLayout
    {
        get => _DbLayout;
        private set
        {
            _DbLayout = value;
            groupBoxIncrementalReadStrategy.IsEnabled = !string.IsNullOrEmpty(DbLayout.ReaderOptions.TableName);

            RefreshView();
        }
    }

    /// <summary>
    /// Read only by RefreshView, so a change shows on the next refresh.
    /// </summary>
    public bool HideChangesSinceLastReadOption { get; set; }

    /// <summary>
    /// Setting this re-evaluates the provider CDC button at once.
    /// </summary>
    public bool IsCdcEnabled
    {
        get => _IsCdcEnabled;
        set
        {
            _IsCdcEnabled = value;
            SetCdcControl();
        }
    }

    private void radioButtonChangesSinceLastRead_CheckedChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
        {
            return;
        }

        if (radioButtonChangesSinceLastRead.IsChecked == true)
        {
            DbLayout.ReaderOptions.IncrementalReadStrategy = IncrementalReadStrategy.ChangesSinceLastRead;
            RefreshView();
        }

        // Runs whether or not the button ended up checked, aligning the writer with the stored
        // read strategy.
        AdjustWriteStrategy();
    }

    private void radioButtonProviderBasedCDC_CheckedChanged(object? sender, EventArgs e)
    {
        if (_Refreshing)
        {
            return;
        }

        if (radioButtonProviderBasedCDC.IsChecked == true)
        {
            DbLayout.ReaderOptions.IncrementalReadStrategy = IncrementalReadStrategy.TriggerCDC;
            RefreshView();
        }

        AdjustWriteStrategy();
    }

    /// <summary>
    /// The work goes through the button's Dispatcher, so IsCdcEnabled may be set off the UI thread.
    /// </summary>
    private void SetCdcControl()
    {
        radioButtonProviderBasedCDC.Dispatcher.Invoke(() =>
        {
            radioButtonProviderBasedCDC.Dispatcher.Invoke(() =>
            {
                // The button is enabled only for a database layout whose provider supports
                // database CDC while IsCdcEnabled is true. Its label is the trigger-based text
                // when CDC is enabled and the enable-CDC prompt otherwise.
                radioButtonProviderBasedCDC.IsEnabled = ItemData.Layout is DbLayout && DbLayout.DbInfo.GetProvider().SupportsDatabaseCdc && IsCdcEnabled;
                radioButtonProviderBasedCDCText.Text = IsCdcEnabled ? Localizable.Controls.CdcOptions_TriggerBasedCdc_Text : Localizable.Controls.CdcOptions_EnableCdc_Text;
            });
        });
    }

    /// <summary>
    /// Example: choosing changes since last read forces InsertNew, and switching afterwards to
    /// trigger CDC finds InsertNew and replaces it with UpdateExisting. The other strategies only
    /// ever move InsertNew to UpdateExisting and keep any other write strategy.
    /// </summary>
    private void AdjustWriteStrategy()
    {
        switch (DbLayout.ReaderOptions.IncrementalReadStrategy)
        {
            case IncrementalReadStrategy.None:
            {
                if (DbLayout.WriterOptions.WriteStrategy == DbWriteStrategyType.InsertNew)
                    (ItemData.Layout.WriterOptions as DbWriterOptions).WriteStrategy = DbWriteStrategyType.UpdateExisting;
            }
                break;
            case IncrementalReadStrategy.AuditFields:
            case IncrementalReadStrategy.TriggerCDC:
            {
                if (DbLayout.WriterOptions.WriteStrategy == DbWriteStrategyType.InsertNew)
                    (ItemData.Layout.WriterOptions as DbWriterOptions).WriteStrategy = DbWriteStrategyType.UpdateExisting;
            }
                break;
            case IncrementalReadStrategy.ChangesSinceLastRead:
                (ItemData.Layout.WriterOptions as DbWriterOptions).WriteStrategy = DbWriteStrategyType.InsertNew;
                break;
        }
    }

    /// <summary>
    /// Unlike the two handlers above, this one and the audit-fields handler leave the write
    /// strategy unchanged.
    /// </summary>
    private void radioButtonReadAll_CheckedChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
        {
            return;
        }

        if (radioButtonReadAll.IsChecked == true)
        {
            DbLayout.ReaderOptions.IncrementalReadStrategy = IncrementalReadStrategy.None;
            RefreshView();
        }
    }

    private void radioButtonAuditFields_CheckedChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
        {
            return;
        }

        if (radioButtonAuditFields.IsChecked == true)
        {
            DbLayout.ReaderOptions.IncrementalReadStrategy = IncrementalReadStrategy.AuditFields;
            RefreshView();
        }
    }

    private void RefreshView()
    {
        _Refreshing = true;

        radioButtonReadAll.IsChecked = DbLayout.ReaderOptions.IncrementalReadStrategy == IncrementalReadStrategy.None;
        radioButtonAuditFields.IsChecked = DbLayout.ReaderOptions.IncrementalReadStrategy == IncrementalReadStrategy.AuditFields;
        radioButtonChangesSinceLastRead.IsChecked = DbLayout.ReaderOptions.IncrementalReadStrategy == IncrementalReadStrategy.ChangesSinceLastRead;
        radioButtonProviderBasedCDC.IsChecked = DbLayout.ReaderOptions.IncrementalReadStrategy == IncrementalReadStrategy.TriggerCDC;

        // Changes since last read is collapsed for non-database layouts or when
        // HideChangesSinceLastReadOption is set; audit fields need a database layout.
        radioButtonChangesSinceLastRead.Visibility = ItemData.Layout is DbLayout && !HideChangesSinceLastReadOption ? Visibility.Visible : Visibility.Collapsed;
        radioButtonProviderBasedCDC.IsEnabled = ItemData.Layout is DbLayout && DbLayout.DbInfo.GetProvider().SupportsDatabaseCdc && IsCdcEnabled;

        radioButtonAuditFields.IsEnabled = ItemData.Layout is DbLayout;

        // Each refresh discards the previous sub-control and, when a table name is set, creates a
        // new one for the stored strategy. Read all gets no sub-control.
        panelBody.Children.Clear();

        if (string.IsNullOrEmpty(DbLayout.ReaderOptions.TableName))
        {
            return;
        }

        UserControl ctrl = null;
        switch (DbLayout.ReaderOptions.IncrementalReadStrategy)
        {
            case IncrementalReadStrategy.AuditFields:
                ctrl = new CdcAuditFieldsWPF { DesignerContext = DesignerContext };
                break;
            case IncrementalReadStrategy.ChangesSinceLastRead:
                ctrl = new CdcHashWPF();
                break;
            case IncrementalReadStrategy.TriggerCDC:
                ctrl = new CdcTriggerBasedWPF();
                break;
        }

        if (ctrl != null)
        {
            _CurrentControl = ctrl as ICdcControl;
            // Assigning DbLayout makes the sub-control load its own values from the layout.
            _CurrentControl.DbLayout = DbLayout;
            panelBody.Children.Add(ctrl);
        }

        _Refreshing = false;
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        groupBoxIncrementalReadStrategy.Header = Localizable.Controls.CdcOptions_groupBoxIncrementalReadStrategy_Text;
        // SetCdcControl replaces this label with the enable-CDC text whenever it runs with
        // IsCdcEnabled false.
        radioButtonProviderBasedCDCText.Text = Localizable.Controls.CdcOptions_TriggerBasedCdc_Text;
        radioButtonChangesSinceLastRead.Content = Localizable.Controls.CdcOptions_radioButtonChangesSinceLastRead_Text;
        radioButtonAuditFields.Content = Localizable.Controls.CdcOptions_radioButtonAuditFields_Text;
        radioButtonReadAll.Content = Localizable.Controls.CdcOptions_radioButtonReadAll_Text;
    }
}
