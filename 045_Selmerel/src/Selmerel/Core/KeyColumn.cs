using System.Data;

namespace Selmerel.Core
{
  /// <summary> A special type of data column that we will use to pass on the
  /// parent/child information and hide it when necessary. </summary>
  public class KeyColumn : DataColumn
  {
    public KeyColumn() 
    {
      // A hidden mapping keeps key columns out of element-style XML output from the DataSet, while
      // they still work in relations and primary keys.
      ColumnMapping = MappingType.Hidden;
    }

    /// <summary>
    /// Special column that we will use to key back to the parent table
    /// and hide it when necessary
    /// </summary>
    /// <param name="name">Column Name</param>
    /// <param name="type">Column TYpe</param>
    public KeyColumn(string name, System.Type type) : base(name, type)
    {
      ColumnMapping = MappingType.Hidden;
    }
  }
}
