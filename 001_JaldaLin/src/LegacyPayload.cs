/*
 * Hex text of one radio payload and its trailing CRC.
 */
namespace JaldaLin {

    public class LegacyPayload
    {
        public string Hex;
        public int Crc;
    }
}
