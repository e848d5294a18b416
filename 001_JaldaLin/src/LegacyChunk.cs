namespace JaldaLin
{
    /// <summary>
    /// Up to 32 pages of 32 bytes of a legacy firmware image, sent as one radio payload: Buffer
    /// always holds 1024 bytes, Size counts the pages in use and StartPackage is the number of the
    /// first page in the image.
    /// </summary>
    public class LegacyChunk
    {
        public const int PageSize = 32;
        public const int MaxPages = 32;

        public byte[] Buffer { get; set; } = new byte[PageSize * MaxPages];
        public int Size { get; set; }
        public int StartPackage { get; set; }
    }
}
