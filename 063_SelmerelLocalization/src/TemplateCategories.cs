/*
 * Provides English display names for template categories as public string fields. Through the
 * TemplateCategories field of LocStrings, SaveXml writes them out, and a language file read
 * through Localizable.LocalizedStringFile can replace them.
 */
using System;

namespace Selmerel.Localization;

public class TemplateCategories
{
    public String AnalyticalModels = "Analytical Models";
    /// <summary>
    /// Field names and texts do not always match. Consumption shows "Consume", Publishing shows
    /// "Publish", Dbloaders shows "Data Loaders" and Functions shows "Function Transformations".
    /// XML element names follow the field names, not the texts.
    /// </summary>
    public String Consumption = "Consume";
    public String DashboardTiles = "Dashboard Tiles";
    public String DatabaseWriteStrategy = "Database Write Strategy";
    public String Dataflow = "Dataflow";
    public String DataModel = "Data Model";
    public String DataModelEntities = "Data Model Entities";
    public String DataProfiling = "Data Profiling";
    public String DataWarehouse = "Data Warehouse";
    public String Dbloaders = "Data Loaders";
    public String Destinations = "Destinations";
    public String DynGp = "Microsoft Dynamics GP";
    public String Edi = "EDI";
    public String Erp = "ERP";
    public String Events = "Events";
    public String Functions = "Function Transformations";
    public String Lookups = "Lookups";
    public String NoSql = "NoSql";
    public String Publishing = "Publish";
    public String AiTool = "AiTool";
    public String QueryStringTransformations = "Query String Transformation";
    public String Resources = "Resources";
    public String Services = "Services";
    public String Sources = "Sources";
    public String Subflow = "Subflow";
    public String TestingDiagnostics = "Testing and Diagnostics";
    public String TextProcessors = "Text Processors";
    public String Transformations = "Transformations";
    public String Visualization = "Visualization";
    /// <summary>
    /// AI and AiTool are separate fields with different texts, as are Testing and
    /// TestingDiagnostics.
    /// </summary>
    public String AI = "AI";
    public String ContextAndState = "Context and State";
    public String ControlFlow = "Control Flow";
    public String UserInteraction = "User Interaction";
    public String Actions = "Actions";
    public String Testing = "Testing";
}
