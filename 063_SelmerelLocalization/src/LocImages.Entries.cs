namespace Selmerel.Localization
{
    public partial class LocImages
    {
        public string AS2Tasks = "AS2Tasks";
        public string BasicPlot = "BasicPlots";
        public string Compression = "Compression";
        public string dataDump = "dataDump";
        public string EDIAcknowledgement = "EDIAcknowledgement";
        public string emailSend = "emailSend";
        public string ExportExcel = "ExportExcel";
        public string OR = "OR";
        public string RunProgram = "RunProgram";
        public string RunSQLFile = "RunSQLFile";
        public string RunSSIS = "RunSSIS";
    }
}
