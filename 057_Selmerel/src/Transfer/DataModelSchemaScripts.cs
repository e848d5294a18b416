using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// The statements a schema generator produced, in the order they must run.
    /// </summary>
    public class DataModelSchemaScripts
    {
        public List<SqlCommandWithDescription> Scripts { get; } = new();
    }
}
