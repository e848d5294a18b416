/*
 * Holds the state of an unstack form: collections of field selections and driver values, two
 * radio-button flags, and a nullable group count that starts at 2.
 */
using System.Collections.ObjectModel;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;

class UnstackViewModel
{
    public ObservableCollection<FieldSelection>  FieldSelections { get; set; }
    public ObservableCollection<DriverValue>  DriverValues { get; set; }

    public bool GroupCountRadioButton { get; set; }
    public bool PivotRadioButton { get; set; }

    public double? NumberOfInputGroups { get; set; } = 2.0;

    public UnstackViewModel()
    {
        // Both collections start empty, so the lists bound to them have a non-null source from the
        // start.
        FieldSelections = new();
        DriverValues = new();
    }
}
