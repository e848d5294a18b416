/*
 * A serializable list of field mappers with lookups by destination. IndexOf compares
 * DestinationFieldPath, while the two full-path methods compare the string form of
 * DestinationPath.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer
{
    [Serializable]
    public class MapperListBase : List<FieldMapperBase>
    {
        public int IndexOf(string destinationFieldName)
        {
            // Scans linearly and returns the first match with an ordinal, case-sensitive
            // comparison, or -1 when none matches.
            for (int index = 0; index < Count; index++)
            {
                if (this[index].DestinationFieldPath == destinationFieldName)
                    return index;
            }

            return -1;
        }

        public bool ContainsFullPath(string destinationPath)
        {
            return this.Any(item => item.DestinationPath.ToString() == destinationPath);
        }

        public FieldMapperBase FindForFullPath(string destinationPath)
        {
            // Returns the first mapper whose path matches, or null.
            return this.FirstOrDefault(item => item.DestinationPath.ToString() == destinationPath);
        }
    }
}
