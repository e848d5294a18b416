using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core.CommonAIModels;

namespace Selmerel.DataTransfer.Unstructured_Data.AutoLayoutAI;

public static class AutoLayoutHelpers
{
    /// <summary>
    /// Returns the fields in a region. If the Fields property of the region is null or empty, it returns the fields in
    /// the records of the region.
    /// </summary>
    /// <param name="region">Region from which to extract the fields.</param>
    /// <returns>Fields in the provided region.</returns>
    public static List<AutoLayoutFieldModel> GetAllFields(AutoLayoutRegionModel region)
    {
        // Return the fields property if it is not null or empty.
        if (region.Fields is { Count: > 0 })
            return region.Fields;
        
        // Names already taken, kept so later rows' fields whose names differ only in case are
        // skipped; the first occurrence wins.
        var alreadyAddedFieldInList = new List<string>();
        var listOfFields = new List<AutoLayoutFieldModel>();
        
        if (region.Rows is { Count: > 0 })
            foreach (var row in region.Rows)
                if (row?.RowFieldItems is { Count: > 0 })
                    foreach (var field in row.RowFieldItems)
                        
                        // Add the field only if a field with similar name doesn't already exist.
                        if (!alreadyAddedFieldInList.Any(fieldName => fieldName.Equals(field.Name, StringComparison.OrdinalIgnoreCase)))
                        {
                            // Rows are read in order, so the kept fields follow the order they
                            // first appear in.
                            listOfFields.Add(field);
                            alreadyAddedFieldInList.Add(field.Name);
                        }

        // Fields, when present, come back as the region's own list, but otherwise this is a new
        // list; an empty list results when there are no rows or no row items.
        return listOfFields;
    }
}
