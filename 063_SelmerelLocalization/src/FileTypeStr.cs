/*
 * Holds one file-type filter string per field. Each string is a display label and a wildcard
 * pattern joined by a vertical bar, the same label|pattern layout that .NET FileDialog.Filter
 * expects. The fields are public, non-readonly instance fields, so each instance starts with these
 * texts and any of them can be reassigned. Two entries can be chained with another bar to offer
 * several types in one filter.
 */
namespace Selmerel.Localization;
public class FileTypeStr
{
    /// <summary>
    /// Accdb and Mdb cover two database formats with separate patterns, so a filter offering both
    /// needs both entries joined.
    /// </summary>
    public string Accdb = "Access 2007 Databases (*.accdb)|*.accdb";
    public string All = "All files (*.*)|*.*";
    /// <summary>
    /// Api matches the uppercase *.API while Capi matches *.capi; they are separate entries with
    /// their own patterns.
    /// </summary>
    public string Api = "Data Pipeline Builder API Files (*.API)|*.API";
    public string Batch = "Transfer Batches (*.batch)|*.batch";
    public string Capi = "Data Pipeline Builder API file (*.capi)|*.capi";
    public string Car = "Car (*.car)|*.car";
    public string Cdc = "Cdc (*.cdc)|*.cdc";
    public string Cfg = "Configuration Files (*.cfg)|*.cfg";
    public string Cprj = "Selmerel Project (*.cprj)|*.cprj";
    public string Csv = "Delimited Files (*.csv)|*.csv";
    public string Ctst = "Test Flows (*.ctst) | *.ctst";
    public string DbBatch = "Database Copy Batches (*.dbBatch)|*.dbBatch";
    public string Dbf = "dbase IV files (*.dbf)|*.dbf";
    public string Dep = "Deployment Config Files (*.dep)|*.dep";
    public string Deploy = "Deployment Files (*.deploy)|*.deploy";
    public string Df = "Dataflow (*.Df)|*.Df";
    public string Dhd = "Visualization Dashboard (*.Dhd)|*.Dhd";
    public string Dls = "Load Settings (*.dls) | *.dls";
    public string Doc = "Microsoft Word Files (*.doc) |*.doc";
    public string Docx = "Microsoft Word Files (*.docx) |*.docx";
    public string Dp = "Data Prep Scripts (*.dp) | *.dp";
    public string Edi = "EDI Transaction Repository (*.edi) |*.edi";
    public string Html = "Html File (*.html)|*.html";
    public string Json = "Json (*.json)|*.json";
    public string Mdb = "Access Databases (*.mdb)|*.mdb";
    public string Mdl = "Data Models (*.mdl) | *.mdl";
    public string Dmap = "Data Model Mappings (*.dmap) | *.dmap";
    /// <summary>
    /// Mod carries the *.mmod pattern, not *.mod, and shares its label wording with Xmod, which
    /// carries *.xmod.
    /// </summary>
    public string Mod = "Monarch Report Models (*.mmod) | *.mmod";
    /// <summary>
    /// Model and Mdl are distinct entries: Model matches *.model and Mdl matches *.mdl.
    /// </summary>
    public string Model = "Data Models Classic (*.model)|*.model";
    public string Parquet = "Parquet Files (*.parquet)|*.parquet";
    public string Avro = "Apache Avro files (*.avro)|*.avro";
    public string Pdf = "Adobe Acrobat (PDF) files (*.pdf)|*.pdf";
    public string Prn = "Report Files (*.prn)|*.prn";
    public string Prof = "Transfer Profile Files (*.prof)|*.prof";
    public string Rds = "R Data Serialized File (*.rds)|*.rds";
    public string Rmd = "Report Mining Model (*.rmd)|*.rmd";
    public string Rtf = "Rich Text Format Files (*.rtf) |*.rtf";
    public string Sact = "Shared Action (*.Sact)|*.Sact";
    /// <summary>
    /// Schd (*.Schd) and Sched (*.sched) are separate entries.
    /// </summary>
    public string Schd = "Schedule (*.Schd)|*.Schd";
    public string Sched = "Scheduler Files (*.sched)|*.sched";
    public string Sf = "Subflows (*.sf)|*.sf";
    public string Smd = "Analytics Workbench (*.Smd)|*.Smd";
    public string Sql = "SQL Script (*.sql)|*.sql";
    public string Sqlite = "Sqlite Files (*.sqlite)|*.sqlite";
    public string Syn = "Synonyms Dictionary (*.Syn)|*.Syn";
    public string Tde = "Tde (*.tde)|*.tde";
    public string Tpp = "EDI Partner Profile (*.tpp) |*.tpp";
    public string Txt = "Text Files (*.txt)|*.txt";
    public string Vmdl = "Virtual Data Models (*.vmdl) | *.vmdl";
    /// <summary>
    /// Wf matches *.wf and Wfs matches *.wfs, and the labels tell them apart.
    /// </summary>
    public string Wf = "Legacy Workflow (*.wf)|*.wf";
    public string Wfs = "Workflow (*.wfs)|*.wfs";
    public string Xfer = "Transfers (*.xfer)|*.xfer";
    public string Xhtml = "XHTML Files (*.xhtml)|*.xhtml";
    /// <summary>
    /// The four spreadsheet entries share the same label apart from the extension inside the
    /// parentheses, so the pattern is what separates them.
    /// </summary>
    public string Xls = "Excel Files (*.xls) |*.xls";
    public string Xlsb = "Excel Files (*.xlsb) |*.xlsb";
    public string Xlsm = "Excel Files (*.xlsm) |*.xlsm";
    public string Xlsx = "Excel Files (*.xlsx) |*.xlsx";
    public string Xml = "XML Files (*.xml)|*.xml";
    public string Xmod = "Monarch Report Models (*.xmod) | *.xmod";
    public string Xsd = "Schema Files (*.xsd)|*.xsd";
}
