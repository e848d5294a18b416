namespace Selmerel.Core.CommonAIModels;

/// <summary>
/// Region of a document layout. It can nest through Children, and each level may hold both loose
/// fields and tabular rows.
/// </summary>
[Serializable]
public class AutoLayoutRegionModel
{
    public List<AutoLayoutFieldModel> Fields { get; set; }
    public List<AutoLayoutRecordModel> Rows { get; set; }
    /// <summary>
    /// Recursive. Code that walks the tree must handle a null list at any depth.
    /// </summary>
    public List<AutoLayoutRegionModel> Children { get; set; }
    public string Type { get; set; }
    public string Name { get; set; }

    /// <summary>
    /// The region's own loose fields followed by the fields of its rows; child regions are not included.
    /// </summary>
    public List<AutoLayoutFieldModel> GetAllFields()
    {
        var fields = new List<AutoLayoutFieldModel>(Fields ?? new List<AutoLayoutFieldModel>());
        Rows?.ForEach(row => fields.AddRange(row.RowFieldItems ?? new List<AutoLayoutFieldModel>()));
        return fields;
    }
}
