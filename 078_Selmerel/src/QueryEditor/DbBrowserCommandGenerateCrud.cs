/*
 * Gathers every table under the database node selected in the browser tree, shows the CRUD
 * generation dialog for them and runs a CrudFlowGenerator in the background with the endpoints
 * chosen there. Perform stops with a validation message when no project is open or no tables are
 * found, and shows any exception thrown before the background task starts.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.ServerManager;
using Selmerel.ServerManager.Controls;
using Selmerel.WindowsControls;
using Task = System.Threading.Tasks.Task;

namespace Selmerel.QueryEditor;

public class DbBrowserCommandGenerateCrud : DbBrowserCommandBase
{
    public DbBrowserCommandGenerateCrud()
    {
        Descriptor = Localizable.Commands.DbBrowserCommandGenerateCrud;
        var image = IconManager.GetImage(Localizable.Images.Apiflow);
        ToolbarImage = image;
        MenuImage = image;
    }

    protected override void Perform()
    {
        try
        {
            if (string.IsNullOrWhiteSpace(IdeManager.Instance.ProjectController?.CurrentProjectPath))
            {
                InfoBoxWPF.ShowValidation(Localizable.Messages.AProjectMustBeOpenToExecuteThisCommand.Text);
                return;
            }

            // GetDataset returns an empty list when the selected node is not a DatabaseNode, so
            // that case also ends in the NoTablesInDb message.
            var dataset = GetDataset();
            if (dataset.Count is 0)
            {
                InfoBoxWPF.ShowValidation(Localizable.Messages.NoTablesInDb.Text);
                return;
            }

            Generate(dataset);
        }
        catch (Exception exception)
        {
            InfoBoxWPF.ShowError(exception);
        }
    }

    private void Generate(TableInfoList dataset)
    {
        var form = new FormCrudGenerationWPF(DbInfo, dataset);
        form.ShowDialog();
        // A result of None means the dialog was closed without a choice, so nothing is generated.
        if (form.MessageBoxResult is System.Windows.MessageBoxResult.None)
            return;

        var generator = new CrudFlowGenerator();
        // SetSession runs on the calling thread before Task.Run. The task is not awaited, and the
        // using block disposes the generator once Run returns.
        generator.SetSession();
        Task.Run(() =>
        {
            using (generator)
                generator.Run(form.Endpoints);
        });
    }

    private TableInfoList GetDataset()
    {
        var node = DbBrowserControlTree.SelectedNode as DatabaseNode;
        var tablesInfo = new TableInfoList();
        if (node is null)
            return tablesInfo;

        // Table nodes are flattened across all schema nodes into one list, keeping tree order.
        GetTableNode(node)
            .TreeItems.OfType<TableSchemaNode>()
            .ForEach(node =>
            {
                var item = node.TreeItems.OfType<TableNode>().Select(x => x.TableInfo);
                tablesInfo.AddRange(item);
            });
        return tablesInfo;
    }

    private TablesNode GetTableNode(DatabaseNode dbNode)
    {
        var isNotExpanded = !dbNode.TreeItems.OfType<Selmerel.BaseControls.TreeViewNode>().Any(nd => false);
        // The database node and then its tables node are filled from DbInfo, so the lazily loaded
        // child nodes exist before they are read.
        if (isNotExpanded)
            dbNode.Fill(DbInfo);

        var node = dbNode.TreeItems.OfType<TablesNode>().FirstOrDefault(nd => nd != null);
        var isNodeEmpty = !node.TreeItems.OfType<TableSchemaNode>().Any(nd => nd != null);

        if (isNodeEmpty)
            node.Fill(DbInfo);

        return node;
    }
}
