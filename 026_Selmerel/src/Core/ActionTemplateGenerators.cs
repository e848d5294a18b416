/*
 * Each class here is a generator that builds a flow document item action for one kind of shared
 * source: a database connection, a table, a dataprep file, a delimited file, an Excel file, a
 * lookup, a report model or a VM connection. Callers first call Configure with a
 * SourceInformation, which copies the name and the fields that generator needs. They then call
 * GetAction, which creates the action from the template named by TemplateName and fills the
 * action's ItemData. Type reports which SourceType each generator answers for, and the file-based
 * sources resolve their layouts through the project context on JaldaLinContext.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Npgsql;
using System;
using IProjectController = Selmerel.Core.IProjectController;

namespace Selmerel.Core
{
    public class DatabaseConnection : IGenerateSharedAction
    {
        public string TemplateName => "SharedConnection";
        public SourceType Type => SourceType.DbConnection;
        public string Name { get; set; }
        public DatabaseInfo DbInfo;
        
        public object GetAction()
        {
            // The cast below relies on the "SharedConnection" template producing
            // DataflowItemDataSharedConnection item data. Any other item data type would throw an
            // InvalidCastException.
            var action = new FlowDocumentItemAction(FlowTemplateLoader.Instance.Get(TemplateName), Name);

            var item = (DataflowItemDataSharedConnection)action.ItemData;
            item.DbInfo = DbInfo;
            
            return action;
        }

        public void Configure(SourceInformation information)
        {
            Name = information.Name;
            DbInfo = information.DbInfo;
        }
    }

    public class DatabaseSource : IGenerateSharedAction
    {
        public string TemplateName => "DatabaseSource";
        public SourceType Type => SourceType.DbTable;
        public string Name { get; set; }
        public DatabaseInfo DbInfo;
        public TableInfo TableInfo;
        
        public object GetAction()
        {
            var action = new FlowDocumentItemAction(FlowTemplateLoader.Instance.Get(TemplateName), Name);

            var item = (DataflowItemDataSourceDatabase)action.ItemData;

            // If either the table info or the database info is missing, the action is returned
            // with the template's own layout left unchanged.
            if(TableInfo != null && DbInfo != null)
            {
                var providerHelper = new DbLayoutBuilder(DbInfo, TableInfo);
			    
			    // DbLayoutBuilder derives the record layout from the database and table pair, and
			    // the result is cast to DbLayout so its reader and writer options can be set.
			    var layout = (DbLayout)providerHelper.BuildRecordLayout();
			    
			    // The chained assignment writes the same table name to both the reader options and
			    // the writer options. The next line does the same for the schema, so both sides
			    // refer to one table.
			    layout.ReaderOptions.TableName = layout.WriterOptions.TableInfo.Name = TableInfo.Name;
			    layout.ReaderOptions.DbInfo.TableSchema = layout.WriterOptions.TableInfo.Schema = TableInfo.Schema;
						   
			    // Table creation is switched off on the writer side of this layout.
			    layout.WriterOptions.CreateNewTable = false;

			    item.Layout = layout;
            }

            return action;
        }

        public void Configure(SourceInformation information)
        {
            Name = information.Name;
            DbInfo = information.DbInfo;
            TableInfo = information.TableInfo;
        }
    }

    public class DataprepSource : IGenerateSharedAction
    {
        public string TemplateName => "Dataprep";
        public SourceType Type => SourceType.Dataprep;
        public string Name { get; set; }
        public string FilePath { get; set; }

        public object GetAction()
        {
            var action = new FlowDocumentItemAction(FlowTemplateLoader.Instance.Get(TemplateName), Name);
            
            var dataprepProperties = (DataflowItemDataDataprep)action.ItemData;
            dataprepProperties.FilePath = FilePath;
            // LoadLayout runs after FilePath is assigned, so the layout is read from the
            // configured file. Swapping these two lines would load it from the previous path.
            dataprepProperties.LoadLayout();
            
            return action;
        }
        
        public void Configure(SourceInformation information)
        {
	        Name = information.Name;
		    FilePath = information.FilePath;
        }
    }

    public class DelimitedSource : IGenerateSharedAction
    {
        public string FilePath { get; set; }
        public string TemplateName { get => "DelimitedSource";}
        public SourceType Type { get => SourceType.Delimited; }
        public string Name { get; set; }

        public object GetAction()
        {
            var action = new FlowDocumentItemAction(
                FlowTemplateLoader.Instance.Get(TemplateName),
                Name);

            var item = (DataflowItemDataSourceDelimited)action.ItemData;

            item.FilePath = FilePath;

            // Only a null path skips the lookup. An empty string still goes on to request a file
            // layout.
            if (FilePath != null)
            {
                var projectController = JaldaLinContext.ProjectController;
                var projectContext = projectController?.GetProjectContext();

                // If the controller or its project context is null, the whole expression yields
                // null and Layout is set to null. No exception is raised in that case.
                item.Layout = (FileLayout)projectContext?.SharedItemsProvider.GetSourceLayoutProvider()
                    .GetFileLayout(new FileReadInfo(FilePath));
            }

            return action;
        }
        
        public void Configure(SourceInformation information)
        {
	        Name = information.Name;
		    FilePath = information.FilePath;
        }
    }

    public class ExcelSource : IGenerateSharedAction
    {
        public string TemplateName => "ExcelSource";
        public SourceType Type => SourceType.Excel;
        public string Name { get; set; }
        public string FilePath { get; set; }

        public object GetAction()
        {
            var action = new FlowDocumentItemAction(FlowTemplateLoader.Instance.Get(TemplateName), Name);

            var item = (DataflowItemDataSourceExcel)action.ItemData;

            item.FilePath = FilePath;

            if (FilePath != null)
            {
                var projectController = JaldaLinContext.ProjectController;
                var projectContext = projectController?.GetProjectContext();

                item.Layout = (FileLayout)projectContext?.SharedItemsProvider.GetSourceLayoutProvider()
                    .GetFileLayout(new FileReadInfo(FilePath));

                // Unlike the delimited source, the Excel source also copies the path into the
                // reader options.
                item.ReaderOptions.FilePath = FilePath;
            }

            return action;
        }
        
        public void Configure(SourceInformation information)
        {
	        Name = information.Name;
		    FilePath = information.FilePath;
        }
    }

    public class LookupSource : IGenerateSharedAction
    {
        public string TemplateName => "DBLookup";
        public SourceType Type => SourceType.DbLookup;
        public string Name { get; set; }
        public DatabaseInfo DbInfo;
        public TableInfo TableInfo;
        
        public object GetAction()
        {
            var action = new FlowDocumentItemAction(FlowTemplateLoader.Instance.Get(TemplateName), Name);

            var item = (DataflowItemDataDbLookupMap)action.ItemData;

            // Db caching that loads on first use is configured only when both the database info
            // and the table info were supplied. Otherwise the template's defaults stay in place.
            if (TableInfo != null && DbInfo != null)
            {
                item.CacheType = LookupCacheType.Db;
                item.LoadType = LookupCacheLoadType.LoadOnFirstUse;

                item.DbInfo = DbInfo;
                item.TableInfo = TableInfo;
            }

            return action;
        }
        
        public void Configure(SourceInformation information)
        {
	        Name = information.Name;
		    DbInfo = information.DbInfo;
		    TableInfo = information.TableInfo;
        }
    }

    public class ReportSource : IGenerateSharedAction
    {
        public string TemplateName => "ReportMining";
        public SourceType Type => SourceType.ReportModel;
        public string Name { get; set; }
        public string FilePath { get; set; }

        public object GetAction()
        {
            var action = new FlowDocumentItemAction(FlowTemplateLoader.Instance.Get(TemplateName), Name);

            // A null or empty path returns the bare template action before ItemData is cast or any
            // file is read.
            if (string.IsNullOrEmpty(FilePath))
            {
                return action;
            }
            
            var item = (DataflowItemDataUd)action.ItemData;

            item.ReportMiningDefinitionFilePath = new SharedResourceFilePath(FilePath);
            // The layout is loaded only after the definition path is set, because LoadLayout
            // depends on it.
            item.LoadLayout(null);

            // The report document is loaded with the client's archive cast to IProjectContext. If
            // there is no project controller, null is passed instead. The sample file's UNC path
            // then becomes the item's FilePath.
            var report = UdDocument.Load(FilePath, (Selmerel.Transfer.IProjectContext)JaldaLinContext.Client.ProjectController?.GetArchive());

            item.FilePath = report.SampleFilePath.UncPath;
            
            return action;
        }
        
        public void Configure(SourceInformation information)
        {
	        Name = information.Name;
		    FilePath = information.FilePath;
        }
    }

    internal class SharedVMConnection : IGenerateSharedAction
    {
        public string TemplateName => "SharedVMConnection";
        public SourceType Type => SourceType.VMInfra;
        public string Name { get; set; } = string.Empty;

        public VMConnectInfo VMInfo;

        public void Configure(SourceInformation information)
        {
            Name = information.Name;
            VMInfo = information.VMInfo;
        }

        public object GetAction()
        {
            var actionTemplate = new FlowDocumentItemAction(FlowTemplateLoader.Instance.Get(TemplateName), Name);

            var dataPrepTemplate = (DataflowItemDataSharedVMConnection)actionTemplate.ItemData;

            // The VM connection info is copied by reference from Configure and not validated. A
            // null value is passed on as it is.
            dataPrepTemplate.VMConnectInfo = VMInfo;

            return actionTemplate;
        }
    }
}
