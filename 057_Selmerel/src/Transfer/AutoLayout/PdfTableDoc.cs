/*
 * Result shapes for table extraction: a document with its tables and the maximum, minimum and
 * average line and column counts, stored as doubles. Each table holds its number, extraction
 * method, bounds and lines of cells; each cell holds its text and a metaData position and size.
 */
namespace Selmerel.Transfer.AutoLayout
{
    public class PdfTableDoc
    {
        public tables[] tables { get; set; }

        public double maxLineCount { get; set; }

        public double maxColumnCount { get; set; }

        public double minLineCount { get; set; }

        public double minColumnCount { get; set; }

        public double averageLineCount { get; set; }

        public double averageColumnCount { get; set; }
    }

    public class tables
    {
        public int tableNo { get; set; }

        public string extractionMethod { get; set; }

        /// <summary>
        /// The table's bounding box is kept as six separate edge and size values, with no link
        /// enforced between them.
        /// </summary>
        public double top { get; set; }
        public double left { get; set; }
        public double width { get; set; }
        public double height { get; set; }
        public double right { get; set; }
        public double bottom { get; set; }

        public Lines[] Lines { get; set; }
    }

    public class Lines
    {
        public int lineNo { get; set; }
    
        public data[] data { get; set; } 

    }

    public class data
    {
    public string text { get; set; }

    public metaData metaData { get; set; }

}


    public class metaData
    {
        public double x { get; set; }

        public double y { get; set; }

        public double top { get; set; }

        public double left { get; set; }

        public double width { get; set; }

        public double height { get; set; }
    }

}
