/*
 * Result shapes for entity-pair extraction: a document of numbered lines, each holding key and
 * value pairs.
 */
namespace Selmerel.Transfer.AutoLayout
{
    public class PdfEntityDoc
    {
        public Line[] lines { get; set; }
    }

    public class EntityName
    {
        public string key { get; set; }

        public string value { get; set; }
    }

    public class Line
    {
        public int lineNo { get; set; }

        public EntityName[] entities { get; set; }
    }
}
