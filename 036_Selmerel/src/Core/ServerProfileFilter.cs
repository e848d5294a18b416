using System;

namespace Selmerel.Core
{
    /// <summary>
    /// Selects server profiles by name; a null name adds no condition.
    /// </summary>
    [Serializable]
    public class ServerProfileFilter : PersistableFilterBase
    {
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string Name { get; set; }
    }
}
