/*
 * Defines the optional feature groups a licence can switch on. Each group is a named bundle of
 * feature, module, command or connector keys that its constructor writes into its own
 * LicensedItems. PackageAddons builds one instance of each listed add-on group, and the package
 * factories walk that list. They keep the groups whose ModuleName the package reports as licensed
 * and pass each one to the package's AddModule. Groups overlap, for example "Comment" appears in
 * three of them, so a package licensed for several groups receives some keys more than once.
 * QAFeatureGroup is built by merging the items of every other listed group.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Packaging
{
    /// <summary>
    /// Each construction creates fresh group instances with their own LicensedItems, so a package
    /// built from one PackageAddons shares no group objects with a package built from another.
    /// Building the QA entry alone runs 25 further group constructors.
    /// </summary>
    internal class PackageAddons
    {
        /// <summary>
        /// AddAddons in both factories tests and adds the groups in the order of this list. Its
        /// filter is evaluated lazily while iterating, so a group added earlier can already be part
        /// of the package when a later group's name is tested.
        /// </summary>
        public List<IPackageFeatureGroup> Addons { get; } = new List<IPackageFeatureGroup>();

        public PackageAddons()
        {
            // Twenty-six groups are listed. UnlicesendFeatureGroup, OCRFeatureGroup,
            // InProcServerFeatureGroup and BaseConnectorPackageFeatureGroup are defined in this
            // file but not added here, so name matching in AddAddons cannot select them.
            Addons.Add(new BasicSourceConnectorsFeatureGroup());
            Addons.Add(new FileSourceConnectorsFeatureGroup());
            Addons.Add(new DestinationConnectorsFeatureGroup());
            Addons.Add(new BasicDatabaseConnectorsFeatureGroup());
            Addons.Add(new DatabaseConnectorsFeatureGroup());
            Addons.Add(new ReportMiningFeatureGroup());
            Addons.Add(new DataflowFeatureGroup());
            Addons.Add(new EdiFeatureGroup());
            Addons.Add(new StandardTransformationsFeatureGroup());
            Addons.Add(new AdvancedTransformationsFeatureGroup());
            Addons.Add(new DataQualityAndProfilingFeatureGroup());
            Addons.Add(new WorkflowOrchestrationFeatureGroup());
            Addons.Add(new SchedulerFeatureGroup());
            Addons.Add(new TeamFunctionalityFeatureGroup());
            Addons.Add(new WebServicesFeatureGroup());
            Addons.Add(new CRMFeatureGroup());
            Addons.Add(new DotNetApisFeatureGroup());
            Addons.Add(new CommandLineFeatureGroup());            
            Addons.Add(new CDCFeatureGroup());            
            Addons.Add(new ELTFeatureGroup());            
            // When its name "QA" is licensed, this entry carries the merged items of every other
            // group in this list at once.
            Addons.Add(new QAFeatureGroup());            
            Addons.Add(new PortalFeatureGroup());            
            Addons.Add(new DataModelFeatureGroup());            
            Addons.Add(new CloudConnectorsFeatureGroup());
            Addons.Add(new BIConnectorsFeatureGroup());
            Addons.Add(new ODataFeatureGroup());
        }
    }

    /// <summary>
    /// Common base for every group here. ModuleName is the string AddAddons tests with
    /// IsItemLicensed. LicensedItems is created per instance by its field initializer, which runs
    /// before any derived constructor, so subclass constructors can add to it directly.
    /// </summary>
    internal class PackageFeatureGroupBase : IPackageFeatureGroup
    {
        /// <summary>
        /// Subclasses override only the getter with a fixed string. On those subclasses, a value
        /// assigned through this setter is stored in the base but never returned.
        /// BaseConnectorPackageFeatureGroup has no override, so its name stays null until something
        /// sets it.
        /// </summary>
        public virtual string ModuleName { get; set; }
        public virtual string DisplayName { get; set; }

        /// <summary>
        /// Get-only and initialized once, so the collection object itself is never replaced;
        /// constructors and MergeModule only change its contents.
        /// </summary>
        public LicensedItems LicensedItems { get; } = new LicensedItems();
    }

    /// <summary>
    /// Merges the items of all 25 other groups in the PackageAddons list, building a throwaway
    /// instance of each and merging its LicensedItems into this one. A group added to PackageAddons
    /// without a matching MergeModule line here stays outside QA's set. Listing QA itself here
    /// would make each QA constructor build another QA without end.
    /// </summary>
    internal class QAFeatureGroup : PackageFeatureGroupBase
    {
        public QAFeatureGroup()
        {
            // The merge order follows the PackageAddons list with QA left out, and it includes
            // CommandLineFeatureGroup even though that group holds no items.
            LicensedItems.MergeModule(new BasicSourceConnectorsFeatureGroup().LicensedItems);
            LicensedItems.MergeModule(new FileSourceConnectorsFeatureGroup().LicensedItems);
            LicensedItems.MergeModule(new DestinationConnectorsFeatureGroup().LicensedItems);
            LicensedItems.MergeModule(new BasicDatabaseConnectorsFeatureGroup().LicensedItems);
            LicensedItems.MergeModule(new DatabaseConnectorsFeatureGroup().LicensedItems);
            LicensedItems.MergeModule(new ReportMiningFeatureGroup().LicensedItems);
            LicensedItems.MergeModule(new DataflowFeatureGroup().LicensedItems);
            LicensedItems.MergeModule(new EdiFeatureGroup().LicensedItems);
            LicensedItems.MergeModule(new StandardTransformationsFeatureGroup().LicensedItems);
            LicensedItems.MergeModule(new AdvancedTransformationsFeatureGroup().LicensedItems);
            LicensedItems.MergeModule(new DataQualityAndProfilingFeatureGroup().LicensedItems);
            LicensedItems.MergeModule(new WorkflowOrchestrationFeatureGroup().LicensedItems);
            LicensedItems.MergeModule(new SchedulerFeatureGroup().LicensedItems);
            LicensedItems.MergeModule(new TeamFunctionalityFeatureGroup().LicensedItems);
            LicensedItems.MergeModule(new WebServicesFeatureGroup().LicensedItems);
            LicensedItems.MergeModule(new CRMFeatureGroup().LicensedItems);
            LicensedItems.MergeModule(new DotNetApisFeatureGroup().LicensedItems);
            LicensedItems.MergeModule(new CommandLineFeatureGroup().LicensedItems);            
            LicensedItems.MergeModule(new CDCFeatureGroup().LicensedItems);            
            LicensedItems.MergeModule(new ELTFeatureGroup().LicensedItems);            
            LicensedItems.MergeModule(new PortalFeatureGroup().LicensedItems);            
            LicensedItems.MergeModule(new DataModelFeatureGroup().LicensedItems);            
            LicensedItems.MergeModule(new CloudConnectorsFeatureGroup().LicensedItems);            
            LicensedItems.MergeModule(new BIConnectorsFeatureGroup().LicensedItems);            
            LicensedItems.MergeModule(new ODataFeatureGroup().LicensedItems);            
        }

        public override string ModuleName => "QA";
    }

    /// <summary>
    /// Four feature keys and no modules. "Email" is also listed by WebServicesFeatureGroup, so a
    /// package gets that key through either group.
    /// </summary>
    internal class BasicSourceConnectorsFeatureGroup : PackageFeatureGroupBase
    {
        public BasicSourceConnectorsFeatureGroup()
        {
            LicensedItems.Features.Add("FileSystem");
            LicensedItems.Features.Add("FtpList");
            LicensedItems.Features.Add("Email");
            LicensedItems.Features.Add("Email2");
        }
        public override string ModuleName => "Basic Source Connectors Module";
    }

    /// <summary>
    /// Nine feature keys. "COBOLSource" and "XmlSource" are also added by the factory's template
    /// step when CobolLayout or XmlLayout is licensed, so a package can hold them without this
    /// group.
    /// </summary>
    internal class FileSourceConnectorsFeatureGroup : PackageFeatureGroupBase
    {
        public FileSourceConnectorsFeatureGroup()
        {
            LicensedItems.Features.Add("DelimitedSource");
            LicensedItems.Features.Add("ExcelSource");
            LicensedItems.Features.Add("FixedLengthSource");
            LicensedItems.Features.Add("XmlSource");
            LicensedItems.Features.Add("COBOLSource");   
            LicensedItems.Features.Add("ADO");
            LicensedItems.Features.Add("SQLQuerySource");
            LicensedItems.Features.Add("DatabaseSource");   
            LicensedItems.Features.Add("MQSource");   
        }

        public override string ModuleName => "File Source Connectors";
    }
    
    /// <summary>
    /// Eleven feature keys in two runs: six ending in Dest, then five builder and destination keys.
    /// All go into Features, none into Modules or Commands.
    /// </summary>
    internal class DestinationConnectorsFeatureGroup : PackageFeatureGroupBase
    {
        public DestinationConnectorsFeatureGroup()
        {
            LicensedItems.Features.Add("ExcelDest");
            LicensedItems.Features.Add("XmlDest");
            LicensedItems.Features.Add("FixedDest");
            LicensedItems.Features.Add("DelimitedDest");
            LicensedItems.Features.Add("DatabaseDest");   
            LicensedItems.Features.Add("MQDest");
            
            LicensedItems.Features.Add("DelimitedBuilder");
            LicensedItems.Features.Add("FixedLengthBuilder");
            LicensedItems.Features.Add("XmlBuilder");
            LicensedItems.Features.Add("PdfFormDestination");
            LicensedItems.Features.Add("SQLStatementDestination");

        }

        public override string ModuleName => "Destination Connectors Module";
    }
    
    /// <summary>
    /// Kept outside the PackageAddons list. Its three database features are also among the keys of
    /// BasicDatabaseConnectorsFeatureGroup.
    /// </summary>
    internal class UnlicesendFeatureGroup : PackageFeatureGroupBase
    {
        public UnlicesendFeatureGroup()
        {
            LicensedItems.Features.Add("SqlServer");
            LicensedItems.Features.Add("Sqlite");
            LicensedItems.Features.Add("PostgreSql");

            // JaldaLinContext.ProductType is read when this group is constructed, so the result
            // reflects the context at that moment. On Desktop the group holds only the three
            // features; on any other product type it also holds the ModuleServerManager module.
            if(JaldaLinContext.ProductType != ProductType.Desktop)
                LicensedItems.Modules.Add("ModuleServerManager");
        }

        public override string ModuleName => "Unlicensed Module";
    }
    
    /// <summary>
    /// Twenty-one feature keys: BulkInsertSupported plus database keys. Most of these database keys
    /// reappear in BaseConnectorPackageFeatureGroup, but there they go into Connectors, a separate
    /// collection.
    /// </summary>
    internal class BasicDatabaseConnectorsFeatureGroup : PackageFeatureGroupBase
    {
        public BasicDatabaseConnectorsFeatureGroup()
        {
            LicensedItems.Features.Add("BulkInsertSupported");
            LicensedItems.Features.Add("SqlServer");
            LicensedItems.Features.Add("SqlServerCE");
            LicensedItems.Features.Add("SqlServerCE4");
            LicensedItems.Features.Add("DB2");
            LicensedItems.Features.Add("DB2IBM");
            LicensedItems.Features.Add("MSAccess");
            LicensedItems.Features.Add("Oracle");
            LicensedItems.Features.Add("OracleODPNet");
            LicensedItems.Features.Add("OracleODPNetManaged");
            LicensedItems.Features.Add("Sybase");
            LicensedItems.Features.Add("MySql");
            LicensedItems.Features.Add("PostgreSql");
            LicensedItems.Features.Add("ODBC");
            LicensedItems.Features.Add("Sqlite");
            LicensedItems.Features.Add("OLEDB");
            LicensedItems.Features.Add("SapHana");
            LicensedItems.Features.Add("MariaDb");
            LicensedItems.Features.Add("Snowflake");
            LicensedItems.Features.Add("AmazonAuroraMySql");
            LicensedItems.Features.Add("AmazonAuroraPostgreSql");
        }
        public override string ModuleName => "Basic Database Connectors";
    }

    /// <summary>
    /// RedShift and Vertica are features here and also appear as connector keys in
    /// BaseConnectorPackageFeatureGroup, in a different collection.
    /// </summary>
    internal class DatabaseConnectorsFeatureGroup : PackageFeatureGroupBase
    {
        public DatabaseConnectorsFeatureGroup()
        {
            LicensedItems.Features.Add("Netezza");
            LicensedItems.Features.Add("Teradata");
            LicensedItems.Features.Add("RedShift");
            LicensedItems.Features.Add("Adm");
            LicensedItems.Features.Add("Vertica");
        }
        public override string ModuleName => "Database Connectors";
    }

    /// <summary>
    /// ReportMining, Dataflow and Edi each add "ModuleDataflow" and "Comment", so licensing any one
    /// of the three brings the dataflow module. Holding two of them yields the keys twice, and how
    /// repeats are kept is up to LicensedItems.
    /// </summary>
    internal class ReportMiningFeatureGroup : PackageFeatureGroupBase 
    {
        public ReportMiningFeatureGroup()
        {
            LicensedItems.Modules.Add("ModuleDataflow");
            LicensedItems.Modules.Add("DataScraper");
            LicensedItems.Features.Add("Comment");  
            LicensedItems.Features.Add("ReportMining");    
            LicensedItems.Features.Add("PdfFormSource");
        }

        public override string ModuleName => "Report Mining";
    }    
    
    /// <summary>
    /// The ModuleName "DataflowModule" is written without spaces; AddAddons passes it to
    /// IsItemLicensed unchanged.
    /// </summary>
    internal class DataflowFeatureGroup : PackageFeatureGroupBase 
    {
        public DataflowFeatureGroup()
        {
            LicensedItems.Modules.Add("ModuleDataflow");
            LicensedItems.Modules.Add("ModuleSubflow");
            LicensedItems.Modules.Add("ModuleSharedAction");
            LicensedItems.Features.Add("Comment");  
            LicensedItems.Features.Add("Subflow");    
            LicensedItems.Features.Add("SubflowInput");
            LicensedItems.Features.Add("SubflowOutput");
        }
        public override string ModuleName => "DataflowModule";
    }

    /// <summary>
    /// Five of its features (EDISourceFile, EDIParser, EdiBuilder, EdiDestinationFile, RunEdiAck)
    /// are the same five the factory adds when EdiLayout is licensed. In the shown code, EDISource
    /// and ModuleEdi come only from this group.
    /// </summary>
    internal class EdiFeatureGroup : PackageFeatureGroupBase 
    {
        public EdiFeatureGroup()
        {
            LicensedItems.Modules.Add("ModuleDataflow");
            LicensedItems.Modules.Add("ModuleEdi");
            LicensedItems.Features.Add("Comment");  
            LicensedItems.Features.Add("EDISource");    
            LicensedItems.Features.Add("EDISourceFile");
            LicensedItems.Features.Add("EDIParser");
            LicensedItems.Features.Add("EdiBuilder");
            LicensedItems.Features.Add("EdiDestinationFile");
            LicensedItems.Features.Add("RunEdiAck");
        }

        public override string ModuleName => "EDIConnect";
    }

    /// <summary>
    /// The largest group, with 33 feature keys. Numbered variants such as SQLLookup2, Merge2 and
    /// Passthru2 are distinct strings, each listed on its own. DBLookup here is a different key
    /// from DBLookup2 in DataModelFeatureGroup.
    /// </summary>
    internal class StandardTransformationsFeatureGroup : PackageFeatureGroupBase 
    {
        public StandardTransformationsFeatureGroup()
        {
            LicensedItems.Features.Add("Log");  
            LicensedItems.Features.Add("Parameters");  
            LicensedItems.Features.Add("ConstantValue");  
            LicensedItems.Features.Add("SeqGenerator");    
            LicensedItems.Features.Add("Function");    
            LicensedItems.Features.Add("Expression");    
            LicensedItems.Features.Add("ListLookup");    
            LicensedItems.Features.Add("FileLookup");  
            LicensedItems.Features.Add("DBLookup");
            LicensedItems.Features.Add("Aggregate");  
            LicensedItems.Features.Add("SQLLookup");
            LicensedItems.Features.Add("SQLLookup2");  
            LicensedItems.Features.Add("Distinct");  
            LicensedItems.Features.Add("Union");  
            LicensedItems.Features.Add("Merge");
            LicensedItems.Features.Add("Merge2");  
            LicensedItems.Features.Add("Reconcile");  
            LicensedItems.Features.Add("Normalize");  
            LicensedItems.Features.Add("Denormalize");
            LicensedItems.Features.Add("DataQualityRule");  
            LicensedItems.Features.Add("Profile");  
            LicensedItems.Features.Add("FieldProfile");
            LicensedItems.Features.Add("TreeJoin");  
            LicensedItems.Features.Add("Sort");  
            LicensedItems.Features.Add("Switch");  
            LicensedItems.Features.Add("Join");
            LicensedItems.Features.Add("Route");  
            LicensedItems.Features.Add("Filter");  
            LicensedItems.Features.Add("ApplyToAll");  
            LicensedItems.Features.Add("Passthru");
            LicensedItems.Features.Add("Passthru2");  
            LicensedItems.Features.Add("ContextInfo");  
            LicensedItems.Features.Add("DataDriven");
        }
        
        public override string ModuleName => "Standard Transformations";
    }

    /// <summary>
    /// Ten feature keys. "CdcHash" is shared with CDCFeatureGroup, so a package licensed for either
    /// group receives that key.
    /// </summary>
    internal class AdvancedTransformationsFeatureGroup : PackageFeatureGroupBase 
    {
        public AdvancedTransformationsFeatureGroup()
        {
            LicensedItems.Features.Add("SharedConnection");  
            LicensedItems.Features.Add("SCD");    
            LicensedItems.Features.Add("Diff");   
            LicensedItems.Features.Add("CdcHash");    
            LicensedItems.Features.Add("DelimitedParser");    
            LicensedItems.Features.Add("FixedLengthParser");   
            LicensedItems.Features.Add("XmlParser");   
            LicensedItems.Features.Add("FixedParser");   
            LicensedItems.Features.Add("TreeNodeQuery");
            LicensedItems.Features.Add("ScopedTransformationPassthru");
        }
        
        public override string ModuleName => "Advanced Transformations";
    }

    /// <summary>
    /// The only listed add-on that fills Commands instead of Features or Modules; it contributes
    /// this single command key.
    /// </summary>
    internal class DataQualityAndProfilingFeatureGroup : PackageFeatureGroupBase 
    {
        public DataQualityAndProfilingFeatureGroup()
        {
            LicensedItems.Commands.Add("CommandDataQualityMode");   
        }
        
        public override string ModuleName => "Data Quality and Profiling";
    }

    /// <summary>
    /// Two workflow modules plus fourteen feature keys, including RunDataflow and RunWorkflow
    /// together with their numbered variants.
    /// </summary>
    internal class WorkflowOrchestrationFeatureGroup : PackageFeatureGroupBase 
    {
        public WorkflowOrchestrationFeatureGroup()
        {
            LicensedItems.Modules.Add("ModuleWorkflow");
            LicensedItems.Modules.Add("ModuleWorkflow2");
            LicensedItems.Features.Add("FileSystemAction");     
            LicensedItems.Features.Add("FtpTask");
            LicensedItems.Features.Add("RunDataflow");
            LicensedItems.Features.Add("RunDataflow2");
            LicensedItems.Features.Add("RunWorkflow");
            LicensedItems.Features.Add("RunWorkflow2");
            LicensedItems.Features.Add("RunExe");
            LicensedItems.Features.Add("SQLScript");
            LicensedItems.Features.Add("SQLFile");
            LicensedItems.Features.Add("SendMail");
            LicensedItems.Features.Add("UploadFile");
            LicensedItems.Features.Add("ForEach");
            LicensedItems.Features.Add("Decision");
            LicensedItems.Features.Add("Or");
        }
        
        public override string ModuleName => "Workflow Orchestration";
    }

    /// <summary>
    /// The same module pair that GetPackageByName adds when the licence manager enables
    /// ModuleServerManager, so a package can reach both modules either way.
    /// </summary>
    internal class SchedulerFeatureGroup : PackageFeatureGroupBase 
    {
        public SchedulerFeatureGroup()
        {
            LicensedItems.Modules.Add("ModuleServerManager");
            LicensedItems.Modules.Add("ModuleScheduler");
        }
        
        public override string ModuleName => "Scheduler";
    }

    /// <summary>
    /// Contributes a single module key and no features.
    /// </summary>
    internal class TeamFunctionalityFeatureGroup : PackageFeatureGroupBase 
    {
        public TeamFunctionalityFeatureGroup()
        {
            LicensedItems.Modules.Add("ModuleProject");
        }
        
        public override string ModuleName => "Team functionality";
    }

    internal class WebServicesFeatureGroup : PackageFeatureGroupBase
    {
        public WebServicesFeatureGroup()
        {
            LicensedItems.Features.Add("RestWebService");
            // Also listed by BasicSourceConnectorsFeatureGroup.
            LicensedItems.Features.Add("Email");
            LicensedItems.Features.Add("OpenApiClient");
            LicensedItems.Features.Add("SharedRestApiConnection");
        }
        
        public override string ModuleName => "Web Services";
    }
    
    /// <summary>
    /// DynamicsCrm here is a feature key inside the group; it is unrelated to the factory's package
    /// names "DynamicsCrm" and "DynamicsCRM".
    /// </summary>
    internal class CRMFeatureGroup : PackageFeatureGroupBase
    {
        public CRMFeatureGroup()
        {
            LicensedItems.Features.Add("Salesforce");
            LicensedItems.Features.Add("SalesforceLegacy");
            LicensedItems.Features.Add("DynamicsCrm");
        }
        
        public override string ModuleName => "CRM";
    }
    
    internal class ELTFeatureGroup : PackageFeatureGroupBase
    {
        public ELTFeatureGroup()
        {
            LicensedItems.Features.Add("Pushdown");
        }
        
        public override string ModuleName => "ELT";
    }
    
    internal class DotNetApisFeatureGroup : PackageFeatureGroupBase
    {
        public DotNetApisFeatureGroup()
        {
            LicensedItems.Features.Add("CustomAssemblies");
        }
        
        public override string ModuleName => ".Net APIs";
    }

    /// <summary>
    /// Has no constructor, so its LicensedItems stays empty and only its ModuleName is defined.
    /// QAFeatureGroup still merges that empty set.
    /// </summary>
    internal class CommandLineFeatureGroup : PackageFeatureGroupBase
    {
        public override string ModuleName => "Command Line Interface";
    }

    /// <summary>
    /// Its one key, "CdcHash", is also in AdvancedTransformationsFeatureGroup.
    /// </summary>
    internal class CDCFeatureGroup : PackageFeatureGroupBase
    {
        public CDCFeatureGroup()
        {
            LicensedItems.Features.Add("CdcHash");
        }
        
        public override string ModuleName => "CDC";
    }    
    
    /// <summary>
    /// Not in the PackageAddons list. The factory grants "OCR" directly when the licence manager
    /// enables it, during the template step.
    /// </summary>
    internal class OCRFeatureGroup : PackageFeatureGroupBase
    {
        public OCRFeatureGroup()
        {
            LicensedItems.Features.Add("OCR");
        }
        
        public override string ModuleName => "OCR";
    }

    /// <summary>
    /// Not in the PackageAddons list, so its single feature key is present only where this class is
    /// constructed directly.
    /// </summary>
    internal class InProcServerFeatureGroup : PackageFeatureGroupBase
    {
        public InProcServerFeatureGroup()
        {
            LicensedItems.Features.Add("InProcEntServer");
        }
        
        public override string ModuleName => "In Proc Server";
    }

    /// <summary>
    /// Nine feature keys and no modules.
    /// </summary>
    internal class PortalFeatureGroup : PackageFeatureGroupBase
    {
        public PortalFeatureGroup()
        {
            LicensedItems.Features.Add("UpdateSubmission");
            LicensedItems.Features.Add("SubmissionDest");
            LicensedItems.Features.Add("CreateSubmission");
            LicensedItems.Features.Add("UploadSubmissionResponse");
            LicensedItems.Features.Add("DownloadSubmissionFile");
            LicensedItems.Features.Add("AddUpdateSubmissionTransaction");
            LicensedItems.Features.Add("GetSubmissionDetails");
            LicensedItems.Features.Add("GetPortalUserDetails");
            LicensedItems.Features.Add("GetOrganizationFileServerDetails");
        }
        
        /// <summary>
        /// Matched by the licence key "Selmerel Cloud", not by "Portal".
        /// </summary>
        public override string ModuleName => "Selmerel Cloud";
    }

    /// <summary>
    /// Three module keys and ten feature keys, the most modules of any group here.
    /// </summary>
    internal class DataModelFeatureGroup : PackageFeatureGroupBase
    {
        public DataModelFeatureGroup()
        {
            LicensedItems.Modules.Add("ModuleDatamodel");
            LicensedItems.Modules.Add("ModuleVirtualDataModel");
            LicensedItems.Modules.Add("ModuleLoadSettings");
            LicensedItems.Features.Add("DataModelSource");
            LicensedItems.Features.Add("VirtualDatabaseSource");
            LicensedItems.Features.Add("DBLookup2");
            LicensedItems.Features.Add("DmTable");
            LicensedItems.Features.Add("DimDate");
            LicensedItems.Features.Add("DmTime");
            LicensedItems.Features.Add("DmFact");
            LicensedItems.Features.Add("DmDimension");
            LicensedItems.Features.Add("DmAggregate");
            LicensedItems.Features.Add("VmdlEntityCache");
        }
        
        public override string ModuleName => "Data Model";
    }
    
    internal class CloudConnectorsFeatureGroup : PackageFeatureGroupBase
    {
        public CloudConnectorsFeatureGroup()
        {
            LicensedItems.Features.Add("SharedWebConnection");
        }
        
        public override string ModuleName => "Cloud Connectors";
    }

    /// <summary>
    /// Tableau is a feature here and a connector key in BaseConnectorPackageFeatureGroup, each in
    /// its own collection.
    /// </summary>
    internal class BIConnectorsFeatureGroup : PackageFeatureGroupBase 
    {
        public BIConnectorsFeatureGroup()
        {
            LicensedItems.Features.Add("PowerBIDest");
            LicensedItems.Features.Add("Tableau");
        }
        
        public override string ModuleName => "BIConnectors";
    }
    
    internal class ODataFeatureGroup : PackageFeatureGroupBase
    {
        public ODataFeatureGroup()
        {
            LicensedItems.Features.Add("OData");
        }
        
        public override string ModuleName => "OData";
    }

    /// <summary>
    /// Kept outside the PackageAddons list and without a ModuleName override. It fills Commands and
    /// Connectors rather than Features: the ChangeLicense command plus 28 connector keys.
    /// </summary>
    internal class BaseConnectorPackageFeatureGroup : PackageFeatureGroupBase
    {
        public BaseConnectorPackageFeatureGroup()
        {
            // The same command that GetPackageByName adds to every package it returns.
            LicensedItems.Commands.Add("ChangeLicense");

            // Add Supported Basic Connectors
            LicensedItems.Connectors.Add("FixedLayout");
            LicensedItems.Connectors.Add("DelimitedLayout");
            LicensedItems.Connectors.Add("QueryLayout");
            LicensedItems.Connectors.Add("ExcelLayout");
            LicensedItems.Connectors.Add("SqlQueryLayout");
            LicensedItems.Connectors.Add("SqlServer");
            LicensedItems.Connectors.Add("SqlServerCE");
            LicensedItems.Connectors.Add("SqlServerCE4");
            LicensedItems.Connectors.Add("DB2");
            LicensedItems.Connectors.Add("MSAccess");
            LicensedItems.Connectors.Add("Oracle");
            LicensedItems.Connectors.Add("OracleODPNet");
            LicensedItems.Connectors.Add("OracleODPNetManaged");
            LicensedItems.Connectors.Add("Sybase");
            LicensedItems.Connectors.Add("MySql");
            LicensedItems.Connectors.Add("RedShift");
            LicensedItems.Connectors.Add("PostgreSql");
            LicensedItems.Connectors.Add("ODBC");
            LicensedItems.Connectors.Add("WebServiceLayout");
            LicensedItems.Connectors.Add("Tableau");
            LicensedItems.Connectors.Add("DynamicsCrm");
            LicensedItems.Connectors.Add("Sqlite");
            LicensedItems.Connectors.Add("SapHana");
            LicensedItems.Connectors.Add("MariaDb");
            LicensedItems.Connectors.Add("Snowflake");
            LicensedItems.Connectors.Add("Vertica");
            LicensedItems.Connectors.Add("AmazonAuroraMySql");
            LicensedItems.Connectors.Add("AmazonAuroraPostgreSql");
        }
    }
}
