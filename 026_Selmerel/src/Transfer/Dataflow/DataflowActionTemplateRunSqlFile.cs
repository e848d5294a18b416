/*
 * Registers the template that runs a SQL file. Its editor first collects database info and a
 * shared connection, then the SQL file settings.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataflowActionTemplateRunSqlFile : DataflowTemplateMap
{
    public DataflowActionTemplateRunSqlFile()
    {
        Name = "DfSQLFile";
        Descriptor = Localizable.FlowTemplates.DfSQLFile;
        // The image key "sql" is passed as a plain string, not a Localizable.Images constant.
        Image = IconManager.GetImage("sql");
    }
    
    public override Type[] GetEditorPages()
    {
        return new[]
        {
            typeof(WizardpageDataflowDbInfoAndSharedConnectionWPF),
            typeof(WizardPageRunSqlFileWPF)
        };
    }
}
