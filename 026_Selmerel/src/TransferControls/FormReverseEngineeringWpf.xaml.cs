/*
 * Lets the user pick database tables to reverse-engineer into a data model. The constructor hands
 * the model and its DbInfo to the embedded control. Afterwards, Model, DbInfo and SelectedTables
 * read back what the control holds.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

/// <summary>
/// Interaction logic for FormReverseEngineeringWpf.xaml
/// </summary>
public partial class FormReverseEngineeringWpf : OKCancelDialogFormWPF
{
    public FormReverseEngineeringWpf(DataModelDocumentBase model)
    {
        InitializeComponent();
        Icon = IconManager.GetImage(Localizable.Images.ReverseEngineer);

        reverseEngineeringControl.Model  = model;
        // The control's DbInfo is taken from the model, so the model must already carry its
        // database info.
        reverseEngineeringControl.DbInfo = model.DbInfo;
        UseScrollViewer                  = false;
    }

    public DataModelDocumentBase Model => reverseEngineeringControl.Model;

    public DatabaseInfo          DbInfo             => reverseEngineeringControl.DbInfo;

    public TableInfoList         SelectedTables     => reverseEngineeringControl.SelectedTables;

    /// <summary>
    /// Reads and writes the control's SelectAllByDefault directly.
    /// </summary>
    public bool SelectedByDefault
    {
        get => reverseEngineeringControl.SelectAllByDefault;
        set => reverseEngineeringControl.SelectAllByDefault = value;
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        Title = Localizable.Strings.ReverseEngineering;
    }
}
