/*
 * Field bag filled by LegacyLoader from the decrypted header and read by LegacyData to build
 * descriptors.
 */
namespace JaldaLin {

    public class LegacyInfo
    {
        public string ProductName = "";
        public string Mcu = "";
        public FirmwareVersion Version = new FirmwareVersion("");

        public int ProdId;
        public int HwRev;
        public int BrandHi;
        public int BrandLo;
        public int TotalPages;
        public readonly int[] Sig = new int[3];

        internal bool IsArm;
        public int BytesTotal;
    }

}
