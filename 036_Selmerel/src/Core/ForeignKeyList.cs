/*
 * Named list of foreign keys that can be searched by primary column name.
 */
namespace Selmerel.Core;

[Serializable]
public class ForeignKeyList : NamedObjectList<ForeignKey>
{
    public ForeignKeyList() : base(false)
    {
    }

    public ForeignKey GetKeyByFieldName(string fieldName)
    {
        foreach (var item in this)
        {
            // Returns the first match in list order, using an exact ordinal name match, or null if
            // there is none.
            if (item.Columns.Any(col => col.PrimaryColumn == fieldName))
            {
                return item;
            }
        }
        return null;
    }

}
