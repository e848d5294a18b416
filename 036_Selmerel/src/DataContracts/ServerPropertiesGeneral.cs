/*
 * Single-column row holding PropertiesXml as a plain string, with no column flags.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

[PersistableTable(TableName = "ServerPropertiesGeneral")]
public class ServerPropertiesGeneral
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.None)]
    public string PropertiesXml { get; set; }
}
