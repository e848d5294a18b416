namespace JaldaLin
{
    /// <summary>
    /// BM77
    /// </summary>
    public class BM77
    {
        /// <summary>
        /// GAP service UUID
        /// </summary>
        public const string UUIDSTR_GAP_SERVICE = "1800";

        /// <summary>
        /// Device information service UUID
        /// </summary>
        public const string UUIDSTR_DEVICE_INFO_SERVICE = "180A";

        /// <summary>
        /// Manufacture name characteristic UUID
        /// </summary>
        public const string UUIDSTR_MANUFACTURE_NAME_CHAR = "2A29";

        /// <summary>
        /// Model number characteristic UUID
        /// </summary>
        public const string UUIDSTR_MODEL_NUMBER_CHAR = "2A24";

        /// <summary>
        /// Serial number characteristic UUID
        /// </summary>
        public const string UUIDSTR_SERIAL_NUMBER_CHAR = "2A25";

        /// <summary>
        /// Hardware revision characteristic UUID
        /// </summary>
        public const string UUIDSTR_HARDWARE_REVISION_CHAR = "2A27";

        /// <summary>
        /// Firmware revision characteristic UUID
        /// </summary>
        public const string UUIDSTR_FIRMWARE_REVISION_CHAR = "2A26";

        /// <summary>
        /// Software revision characteristic UUID
        /// </summary>
        public const string UUIDSTR_SOFTWARE_REVISION_CHAR = "2A28";

        /// <summary>
        /// System ID characteristic UUID
        /// </summary>
        public const string UUIDSTR_SYSTEM_ID_CHAR = "2A23";

        /// <summary>
        /// IEEE 11073-20601 characteristic UUID
        /// </summary>
        public const string UUIDSTR_IEEE_11073_20601_CHAR = "2A2A";

        /// <summary>
        /// ISSC proprietary service UUID
        /// </summary>
        public const string UUIDSTR_ISSC_PROPRIETARY_SERVICE = "49535343-FE7D-4AE5-8FA9-9FAFD205E455";

        /// <summary>
        /// Connection parameter characteristic UUID
        /// </summary>
        public const string UUIDSTR_CONNECTION_PARAMETER_CHAR = "49535343-6DAA-4D02-ABF6-19569ACA69FE";

        /// <summary>
        /// ISSC transparent service UUID: TX
        /// </summary>
        public const string UUIDSTR_ISSC_TRANS_TX = "49535343-1E4D-4BD9-BA61-23C647249616";

        /// <summary>
        /// ISSC transparent service UUID: RX
        /// </summary>
        public const string UUIDSTR_ISSC_TRANS_RX = "49535343-8841-43F4-A8D4-ECBE34729BB3";

        /// <summary>
        /// ISSC transparent service UUID: MP
        /// </summary>
        public const string UUIDSTR_ISSC_MP = "49535343-ACA3-481C-91EC-D85E28A60318";

        /// <summary>
        /// ISSC air patch service UUID
        /// </summary>
        public const string UUIDSTR_ISSC_AIR_PATCH_SERVICE = "49535343-C9D0-CC83-A44A-6FE238D06D33";

        /// <summary>
        /// Air patch characteristic UUID
        /// </summary>
        public const string UUIDSTR_AIR_PATCH_CHAR = "49535343-ACA3-481C-91EC-D85E28A60318";

        /// <summary>
        /// Bluetooth low energy restore identifier key
        /// </summary>
        public const string ISSC_RestoreIdentifierKey = "ISSC_RestoreIdentifierKey";
    }
}
