namespace Selmerel.Localization
{
    /// <summary>
    /// Texts of one kind of document: its name, description, document window type text, the prefix
    /// of new file names and its output window category.
    /// </summary>
    public class DocumentDesc
    {
        public string Name;
        public string Description;
        public string DocWinStr;
        public string NewFilePrefix;
        public string OutputWindow;
    }
}
