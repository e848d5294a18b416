/*
 * Named list of parameters, with helpers that build a single-value parameter from a name, data
 * type and value before adding it.
 */
using Selmerel.Core;
using System.Collections.Generic;

namespace Selmerel.Transfer
{
    public class ParameterInfoList : NamedObjectList<ParameterInfoBase>
    {
        public bool TryAdd(string name, DataType dataType = DataType.FilePath, object value = null)
        {
            var paramInfo = new ParameterInfoSingleValue(name, dataType);
            paramInfo.SetCurrentValue(value);

            return base.TryAdd(paramInfo);
        }

        /// <summary>
        /// Any entry that Contains matches is first removed by name, so the following TryAdd adds
        /// the new parameter in its place.
        /// </summary>
        public bool Replace(string name, DataType dataType = DataType.FilePath, object value = null)
        {
            var paramInfo = new ParameterInfoSingleValue(name, dataType);
            paramInfo.SetCurrentValue(value);

            if (Contains(paramInfo))
            {
                Remove(paramInfo.Name);
            }

            return base.TryAdd(paramInfo);
        }
    }
}
