using System.Collections.Generic;

namespace Salesforce.Ado.Net.SalesforceRestV1
{
    /// <summary>
    /// One record as field name and value pairs; it is sent as a JSON object, so nested SObjects
    /// and arrays of them become nested objects and arrays.
    /// </summary>
    public class SObject : Dictionary<string, object>
    {
    }
}
