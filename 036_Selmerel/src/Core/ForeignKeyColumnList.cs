/*
 * A serializable list of the column pairs that make up one foreign key.
 */
namespace Selmerel.Core;

[Serializable]
public class ForeignKeyColumnList : List<ForeignKeyColumn>
{
    public ForeignKeyColumnList()
    {
    }
}
