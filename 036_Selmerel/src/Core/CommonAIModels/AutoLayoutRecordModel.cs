/*
 * Holds one row as a serializable list of name-value field models.
 */
namespace Selmerel.Core.CommonAIModels;

[Serializable]
public class AutoLayoutRecordModel
{
    public List<AutoLayoutFieldModel> RowFieldItems { get; set; }
}
