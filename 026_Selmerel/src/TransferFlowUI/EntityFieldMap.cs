/*
 * Groups dotted node paths by their first segment and keeps each path's second segment in that
 * group's list. The dictionary is built once, in the constructor. Any and the enumerators read
 * that dictionary directly, and enumeration hands out the dictionary's own lists.
 */
using System.Collections;
using System.Collections.Generic;

namespace Selmerel.TransferFlowUI
{
    public class EntityFieldMap : IEnumerable<KeyValuePair<string, List<string>>>
    {
        private Dictionary<string, List<string>> Mapping { get; }

        public EntityFieldMap(IEnumerable<string> nodePaths)
        {
            Mapping = CreateDictFromPaths(nodePaths);
        }

        /// <summary>
        /// Creates dictionary with <paramref name="strings"/>, where the entity name is a key
        /// and a list of relative node paths is a dictionary value.
        /// </summary>
        private static Dictionary<string, List<string>> CreateDictFromPaths(IEnumerable<string> strings)
        {
            var result = new Dictionary<string, List<string>>();

            foreach (string path in strings)
            {
                // For "Customer.Id.Extra" only "Customer" and "Id" are used and "Extra" is
                // dropped. "Customer" alone gives a null field name, and "Customer.Id" given twice
                // adds "Id" twice.
                var splittedByDelimiter = path.Split('.');
                var entityName = splittedByDelimiter[0];
                var fieldName = splittedByDelimiter.Length > 1 ? splittedByDelimiter[1] : null;

                // Every path registers its entity key, even one without a field, so Any is true as
                // soon as one path was given.
                if (!result.TryGetValue(entityName, out var paths))
                {
                    paths = new List<string>();
                    result[entityName] = paths;
                }

                if (fieldName != null)
                {
                    paths.Add(fieldName);
                }
            }

            return result;
        }

        public bool Any()
        {
            return Mapping.Count > 0;
        }

        public IEnumerator<KeyValuePair<string, List<string>>> GetEnumerator()
        {
            return Mapping.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Mapping.GetEnumerator();
        }
    }
}
