/*
 * Persisted ServerKey row holding one XElement, stored through the XML column flag.
 */
using System.Xml.Linq;
using Selmerel.Core;

namespace Selmerel.DataContracts;

[PersistableTable("ServerKey")]
public class ServerKey : PersistableBase
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
    public XElement XElement { get; set; }
}
