/*
 * Supplies the source file for a time dimension load: a temporary file, named without an
 * extension, filled by TimeDimensionTableBuilder.WriteToFile.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public class TimeDimensionLoadDataflowBuilder: BuiltInDimensionLoadDataflowBuilder
{
    public TimeDimensionLoadDataflowBuilder(DataModelItemDataTimeDimension dim) : base(dim)
    {
    }


    protected override string BuildSourceFile()
    {
        var filePath = TempFileManager.GetTempFileName("TimeDim");
        TimeDimensionTableBuilder.WriteToFile(filePath);
        return filePath;
    }
}
