/*
 * Carries the column's data type, position and name into the DataPrepFieldVisualization
 * constructor.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Visualization;
using DataType = Selmerel.Core.DataType;

namespace Selmerel.TransferControls;

public class VisualizationOptions
{
    public DataType DataType;
    public int Index;
    public string Name;
}
