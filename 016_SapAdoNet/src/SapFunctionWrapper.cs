namespace Sap.Ado.Net
{
    /// <summary>
    /// A function of the SAP system as kept in the function list cache: its name and the business
    /// object (component) it belongs to.
    /// </summary>
    public class SapFunctionWrapper
    {
        public string Name { get; set; }

        public string Component { get; set; }
    }
}
