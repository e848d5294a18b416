namespace Selmerel.Localization
{
    /// <summary>
    /// Names of the folder nodes of the database browser tree.
    /// </summary>
    public class DbBrowser
    {
        public string Columns = "Columns";
        public string DatabaseTables = "Database Tables";
        public string Documents = "Documents";
        public string Files = "Files";
        public string Indexes = "Indexes";
        public string Keys = "Keys";
        public string SystemTables = "System Tables";
        public string SystemViews = "System Views";
        public string Tables = "Tables";
        public string Views = "Views";
        public string VirtualEntities = "Virtual Entities";
    }
}
