/*
 * Shows a data model in the embedded primary-key resolution control. After the dialog closes, the
 * caller reads the control's modified primary-key context through GetPrimaryKeyModifiedContext,
 * and the same model stays available in the public DataModel field.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;

namespace Selmerel.TransferControls;

/// <summary>
/// Interaction logic for FormPrimaryKeyConflictResolutionWPF.xaml
/// </summary>
public partial class FormPrimaryKeyConflictResolutionWPF : OKCancelDialogFormWPF
{
    public DataModelDocumentBase DataModel;

    public FormPrimaryKeyConflictResolutionWPF(DataModelDocumentBase model)
    {
        InitializeComponent();

        UseScrollViewer = false;

        resolutionControl.DataModel = model;
        DataModel = model;

        HorizontalContentAlignment = HorizontalAlignment.Stretch;
        HorizontalAlignment = HorizontalAlignment.Stretch;
    }

    public DataModelProfilerPrimaryKeysContext GetPrimaryKeyModifiedContext()
    {
        // Returns whatever the control holds at call time, so it is meant to be read after the
        // user has finished.
        return resolutionControl.ModifiedContext;
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        Title = Strings.PrimaryKeyResolution;
    }
}
