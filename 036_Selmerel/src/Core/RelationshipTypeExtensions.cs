using System;
using System.Linq;

namespace Selmerel.Core
{
    public static class RelationshipTypeExtensions
    {
        /// <summary>
        /// Filters an array of <see cref="RelationshipType"/> based on exclusion criteria.
        /// </summary>
        /// <param name="relationshipTypes">The original array of relationship types.</param>
        /// <param name="typesToExclude">Array of relationship types to exclude from the original array.</param>
        /// <returns>A new array of relationship types with the specified types excluded.</returns>
        public static RelationshipType[] FilterRelationshipTypes(this RelationshipType[] relationshipTypes, params RelationshipType[] typesToExclude)
        {
            // A null exclusion list throws. An empty one returns a copy of every input type.
            if (typesToExclude == null)
                throw new ArgumentNullException(nameof(typesToExclude));

            // Order and duplicates in the input are kept. Only the listed types are removed.
            return relationshipTypes.Where(type => !typesToExclude.Contains(type)).ToArray();
        }

        /// <summary>
        /// Retrieves a string array of descriptions for the relationship types that are not excluded.
        /// </summary>
        /// <param name="relationshipTypes">The list of relationship types to filter and get descriptions from.</param>
        /// <param name="typesToExclude">Array of relationship types to exclude.</param>
        /// <returns>A string array of descriptions for the relationship types that are not excluded.</returns>
        public static string[] GetFilteredRelationshipsDescriptions(this RelationshipType[] relationshipTypes, params RelationshipType[] typesToExclude)
        {

            // This repeats the check in FilterRelationshipTypes, so the null argument is reported
            // here, before the filter is called.
            if (typesToExclude == null)
                throw new ArgumentNullException(nameof(typesToExclude));

            // Descriptions come out in the same order as the filtered types.
            return FilterRelationshipTypes(relationshipTypes, typesToExclude)
                .Select(type => type.GetDescription()).ToArray();
        }
    }
}
