/*
 * Produces a two-step dataflow that loads a generated delimited file into a built-in dimension
 * table. Build first asks the subclass, through BuildSourceFile, to write the file and return its
 * path. It then creates a CSV source for that file and a database destination for the dimension's
 * table, adds both, and auto-maps the source onto the destination's upsert input. The finished
 * dataflow and the local file path are returned together.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public abstract class BuiltInDimensionLoadDataflowBuilder
{
    protected readonly DataModelItemDataBuiltInDimension Dim;

    protected BuiltInDimensionLoadDataflowBuilder(AbstractDataModelItemDataDateDimension dim)
    {
        Dim = dim;
    }

    public async Task<(DataflowDocument dataflow, string filePath)> BuildAsync()
        => await AsyncHelpers.Start(() => Build());


    public (DataflowDocument dataflow, string filePath) Build()
    {
        var filePath = BuildSourceFile();

        FlowDocumentItemAction BuildSourceAction()
        {
            var fileName = FilePath.GetFileName(filePath);
            var path = Path.Combine(JaldaLinContext.Client.Servers.Current.ClusterSettings.StagingDirectory.UncPath,
                fileName);

            // The action is built from the local file. Then every field is forced to String, and
            // the stored path is replaced by the same file name under the current server's staging
            // directory, so the dataflow reads from staging rather than the temp location.
            var action = DynamicActionBuilder.CreateCsvSource(filePath);
            var item = (DataflowItemDataSourceDelimited)action.ItemData;
            item.Layout.Fields.Cast<DelimitedLayoutField>().ForEach(item => item.DataType = DataType.String);
            item.FilePath = path;
            return action;
        }

        FlowDocumentItemAction BuildDestinationAction()
        {
            var action = DynamicActionBuilder.CreateDbDestination(Dim.DbInfo, Dim.TableInfo);
            var item = (DataflowItemDataDestinationDatabase)action.ItemData;
            item.TruncateTable = false;
            return action;
        }

        var dataflow = new DataflowDocument
        {
            Name = "BuiltInDimensionLoader.df"
        };
        var sourceAction = BuildSourceAction();
        dataflow.AddAction(sourceAction);
        var destinationAction = BuildDestinationAction();
        dataflow.AddAction(destinationAction);
        dataflow.AutoMap(sourceAction.Name, destinationAction.Name + ".Input_Upsert");

        if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
            dataflow.Save(Path.Combine(TempFileManager.TempDirectory, dataflow.Name));

        return (dataflow, filePath);
    }

    protected abstract string BuildSourceFile();
}
