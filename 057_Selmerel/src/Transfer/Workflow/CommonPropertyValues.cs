namespace Selmerel.Transfer
{
    /// <summary>
    /// Template names shared by the workflow task data and the designer's action templates.
    /// </summary>
    public static class CommonPropertyValues
    {
        public const string SQLFILE = "SQLFile";
        public const string SQLSCRIPT = "SQLScript";
        public const string RUN_EXE = "RunExe";
        public const string RUNSSISPACKAGE = "RunSSISPackage";
        public const string BACKGROUNDTASK = "BackgroundTask";
    }
}
