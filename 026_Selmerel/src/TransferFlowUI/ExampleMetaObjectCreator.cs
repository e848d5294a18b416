/*
 * Reads an EdiFileMeta from a fixed network-share text file with XmlSerializer and wraps it in a
 * TreeItem, passing null as the second argument.
 */
using System.IO;
using Selmerel.Edi;
using Selmerel.TransferControls;
using System.Xml.Serialization;

namespace Selmerel.TransferFlowUI;

internal static class ExampleMetaObjectCreator
{
    internal static TreeItem GetEdiFileMetaObject()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(EdiFileMeta));

        using StreamReader reader = new StreamReader(@"\\fileserver.example\share\general\Jane Roe\Diagram\OutboundMeta.txt");

        return new TreeItem((Selmerel.Core.IMetaObject)serializer.Deserialize(reader), null);
    }
}
