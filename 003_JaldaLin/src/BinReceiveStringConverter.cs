/*
 * Turns a frame payload into XML lines, one per entry: each entry is a compressed response number
 * followed by a value whose width and display come from the parameter table. Fixed-width values
 * are printed in decimal. Arrays carry their own compressed length and are printed as hex pairs or
 * as ASCII. Parsing stops at the first entry whose value is cut short.
 */
using System;

namespace JaldaLin
{
public static class BinReceiveStringConverter
{
    public static string Convert(byte[] bytes)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        int offset = 0;
        // One Union is reused for all entries without being cleared.
        Union result;
        result = new Union();

        while (offset < bytes.Length)
        {
            byte b1 = bytes[offset++];
            byte b2 = 0;

            // A number above 127 takes a second byte; if that byte is missing, the rest of the
            // payload is ignored.
            if (b1 > 127)
            {
                if (offset >= bytes.Length)
                    break;
                b2 = bytes[offset++];
            }


            UInt16 response_number = CompressedNumberFormat.Decompress2(b1, b2);



            ble_bin_parameter_description_t param = ble_bin_parameter_description_t.CreateForParam(response_number);


            bool forceHex;
            // 1004 is always tagged sh and 501 always s; otherwise every array response is tagged
            // sh, even one whose content is written as ASCII below.
            if (response_number == 1004)
            {
                forceHex = true;
            }
            else if (response_number == 501)
            {
                forceHex = false;
            }
            else
            {
                forceHex = param.response_as_hex || param.response_type == 1;
            }

            string format = forceHex ? "sh" : "s";

            // A truncated fixed-width value ends parsing before its tag is opened, so no partial
            // element is written.
            if (bytes.Length - offset < FixedValueSize(param.response_type))
                break;

            sb.Append($"<{format}{response_number}>");

            // Bytes fill the Union from the highest-numbered field down by falling through the
            // cases; a U32 fills uint8_3 to uint8_0.
            switch (param.response_type)
            {
                case 8:
                    result.uint8_7 = bytes[offset++];
                    result.uint8_6 = bytes[offset++];
                    result.uint8_5 = bytes[offset++];
                    result.uint8_4 = bytes[offset++];
                    goto case 6;

                case 6:
                case 7:

                    result.uint8_3 = bytes[offset++];
                    result.uint8_2 = bytes[offset++];
                    goto case 4;

                case 4:
                case 5:
                    result.uint8_1 = bytes[offset++];
                    goto case 2;

                case 2:
                case 3:
                    result.uint8_0 = bytes[offset++];
                    break;
            }

            switch (param.response_type)
            {
                case 8:
                    sb.Append(result.uint64.ToString());
                    break;

                case 6:
                    sb.Append(result.uint32.ToString());
                    break;

                case 7:
                    sb.Append(result.int32.ToString());
                    break;

                case 4:
                    sb.Append(result.uint16.ToString());
                    break;

                case 5:
                    sb.Append(result.int16.ToString());
                    break;

                case 2:
                    sb.Append(result.uint8_0.ToString());
                    break;

                case 3:
                    sb.Append(result.int8_0.ToString());
                    break;

                // The element is already open, so a missing length or a short array still gives an
                // empty element; a short array also moves offset to the end, which stops parsing.
                case 1:
                    if (offset >= bytes.Length)
                        break;

                    byte b3 = bytes[offset++];
                    byte b4 = 0;

                    if (b3 > 127)
                    {
                        if (offset >= bytes.Length)
                            break;
                        b4 = bytes[offset++];
                    }


                    UInt16 number_of_bytes = CompressedNumberFormat.Decompress2(b3, b4);
                    if (bytes.Length - offset < number_of_bytes)
                    {
                        offset = bytes.Length;
                        break;
                    }
                    if (param.response_as_hex)
                    {
                        for (int i = 0; i < number_of_bytes; i++)
                        {
                            sb.Append(bytes[offset++].ToString("X2"));
                        }
                    }
                    else
                    {
                        sb.Append(System.Text.Encoding.ASCII.GetString(bytes, offset, number_of_bytes));
                        offset += number_of_bytes;
                    }
                    break;
            }

            sb.Append($"</{format}{response_number}>\n");
        }

        return sb.ToString();
    }

    /// <summary>
    /// Bytes a fixed-width type takes on the wire; 0 for arrays and for no value.
    /// </summary>
    private static int FixedValueSize(int responseType)
    {
        switch (responseType)
        {
            case 8: return 8;
            case 6:
            case 7: return 4;
            case 4:
            case 5: return 2;
            case 2:
            case 3: return 1;
            default: return 0;
        }
    }
}
}
