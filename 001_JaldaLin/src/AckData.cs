using System;

namespace JaldaLin
{
    /// <summary>
    /// One 65-byte ack frame from the bridge: an 8-byte timestamp, the 48-byte ack body from
    /// offset 8 (its first byte is the ack type), the light uuid at 56, a sequence byte at 60 and
    /// a 4-byte RSSI at 61, all little-endian. An RSSI of 127 marks a failed delivery. The body is
    /// parsed into payload by the ack type; unknown types leave payload null.
    /// </summary>
    public class AckData
    {
        public const int Length = 65;
        private const int BodyOffset = 8;
        private const int BodyLength = 48;
        private const int UuidOffset = 56;
        private const int SequenceOffset = 60;
        private const int RssiOffset = 61;

        public long timestamp;
        public long uuid;
        public int ackType;
        public int sequenceNumber;
        public int rssi;
        public bool isSpecial;
        public AckPayload payload;

        public AckData(byte[] buffer, int position, bool withV12)
        {
            timestamp = BitConverter.ToInt64(buffer, position);
            uuid = BitConverter.ToUInt32(buffer, position + UuidOffset);
            sequenceNumber = buffer[position + SequenceOffset];
            rssi = BitConverter.ToInt32(buffer, position + RssiOffset);

            var body = new byte[BodyLength];
            Array.Copy(buffer, position + BodyOffset, body, 0, BodyLength);
            ackType = body[0];
            payload = ParsePayload(ackType, body, withV12);
        }

        /// <summary>
        /// An entry whose type and uuid are both zero holds no ack.
        /// </summary>
        public bool IsEmpty => ackType == 0 && uuid == 0;

        /// <summary>
        /// One hex-encoded frame as the bridge lists it in reply to 501.
        /// </summary>
        public static AckData Parse(string hex)
        {
            var bytes = HexConvert.GetBytes(hex, length: Length);
            return new AckData(bytes, 0, BridgeData.Current.CheckFirmwareVersion_5_14_0());
        }

        private static AckPayload ParsePayload(int type, byte[] body, bool withV12)
        {
            switch ((sch_ack_type)type)
            {
                case sch_ack_type.LSPROTO_ACK_GENERAL_INFO:
                    return AckParser.Parse_ACK_GENERAL_INFO_001(body);
                case sch_ack_type.LSPROTO_ACK_LIGHT_NAME:
                    return AckParser.Parse_ACK_LIGHT_NAME_002(body);
                case sch_ack_type.LSPROTO_ACK_BATTERY_INFO:
                    return AckParser.Parse_ACK_BATT_INFO_003(body);
                case sch_ack_type.LSPROTO_ACK_BATTERY_NAME:
                    return AckParser.Parse_ACK_BATTERY_NAME_004(body);
                case sch_ack_type.LSPROTO_ACK_SET_INFO:
                    return AckParser.Parse_ACK_SET_INFO_013(body);
                case sch_ack_type.LSPROTO_ACK_MORE_INFO:
                    return AckParser.Parse_ACK_MORE_INFO_014(body, withV12);
                case sch_ack_type.LSPROTO_ACK_TAPPING_INFO:
                    return AckParser.Parse_ACK_TAPPING_INFO_015(body);
                case sch_ack_type.LSPROTO_ACK_BROADCAST_INFO:
                    return AckParser.Parse_ACK_BROADCAST_INFO_016(body);
                case sch_ack_type.LSPROTO_ACK_MAIN_LIGHT_NAME:
                    return AckParser.Parse_ACK_LOCKED_LIGHT_NAME_017(body);
                case sch_ack_type.LSPROTO_ACK_CRMX_METADATA:
                    // Its layout has no type byte of its own: it starts after the body's type byte.
                    return AckParser.Parse_ACK_CRMX_METADATA_018(body[1..]);
                case sch_ack_type.LSPROTO_ACK_CRMX_UNIVERSE_NAME_LIST:
                    return AckParser.Parse_ACK_CRMX_UNIVERSE_NAME_LIST_019(body);
                case sch_ack_type.LSPROTO_ACK_CMD_RESULT:
                    return AckParser.Parse_ACK_CMD_RESULT_200(body);
            }

            return null;
        }

        public override string ToString() =>
            $"uuid:{uuid}, ackType:{ackType}, rssi:{rssi}, seq:{sequenceNumber}, timestamp:{timestamp}, payload:{payload?.GetType().Name}";
    }
}
