namespace Selmerel.Transfer
{
    /// <summary>
    /// A block of header or footer rows found inside the lines of a report layout.
    /// </summary>
    public class EmbeddedHeaderFooterInfo
    {
        public int HeaderFooterStartRow { get; set; }

        public int HeaderFooterRowCount { get; set; }
    }
}
