namespace Sap.Ado.Net
{
    /// <summary>
    /// One entry of a TableList: a table of the SAP system, by name.
    /// </summary>
    public class SapTable
    {
        public string Name { get; set; }
    }
}
