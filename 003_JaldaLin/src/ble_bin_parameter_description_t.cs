/*
 * Maps each command number to how its value is written when sending and read when receiving.
 * CreateForParam starts from no value in either direction and supported, then a single switch case
 * sets the send type, the receive type and whether each side uses hex. Numbers not listed are
 * marked unsupported. The send converter reads command_type and command_as_hex, the receive
 * converter reads response_type and response_as_hex, and both use the numbering of
 * ble_bin_parameter_type_t.
 */
namespace JaldaLin
{
/// <summary>
/// Derives from ble_bin_parameter_type_t, whose constants it uses unqualified.
/// </summary>
public class ble_bin_parameter_description_t : ble_bin_parameter_type_t
{
    public ble_bin_parameter_description_t()
    {
    }


    /// <summary>
    /// False only for numbers not in the table; the send side skips them, while the receive side
    /// still writes an empty element.
    /// </summary>
    public bool is_supported;
    /// <summary>
    /// Kind of value sent after the number; 0 sends the number alone.
    /// </summary>
    public int command_type;
    /// <summary>
    /// Value text is parsed as hex; for arrays, each two hex digits become one byte.
    /// </summary>
    public bool command_as_hex;
    /// <summary>
    /// Kind of value read after the number in a reply; 0 writes an empty element.
    /// </summary>
    public int response_type;
    /// <summary>
    /// Array content is printed as two hex digits per byte instead of as ASCII.
    /// </summary>
    public bool response_as_hex;


    public static ble_bin_parameter_description_t CreateForParam(int command_num)
    {

        // Defaults: no value in either direction, decimal, supported.
        ble_bin_parameter_description_t param = new ble_bin_parameter_description_t();
        param.command_type = BLE_BIN_TYPE_NO_PARAMETER;
        param.command_as_hex = false;
        param.response_type = BLE_BIN_TYPE_NO_PARAMETER;
        param.response_as_hex = false;


        param.is_supported = true;


        switch (command_num)
        {
            // One unsigned byte sent and one received.
            case 0:
            case 2920:
                {
                    param.command_type = BLE_BIN_TYPE_U8;
                    param.response_type = BLE_BIN_TYPE_U8;
                    break;
                }
            // Two unsigned bytes each way.
            case 1:
            case 2921:
                {
                    param.command_type = BLE_BIN_TYPE_U16;
                    param.response_type = BLE_BIN_TYPE_U16;
                    break;
                }
            // The one-byte value is given in hex, so "1F" sends 31; the reply carries no value.
            case 603:
                {
                    param.command_as_hex = true;
                    param.command_type = BLE_BIN_TYPE_U8;
                    param.response_type = BLE_BIN_TYPE_NO_PARAMETER;
                    break;
                }
            // One byte sent, nothing read back. The send converter renames 2012 before lookup, so
            // the 2012 entry only serves decoding.
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
            case 21:
            case 22:
            case 23:
            case 24:
            case 25:
            case 26:
            case 27:
            case 28:
            case 29:
            case 30:
            case 31:
            case 32:
            case 34:
            case 35:
            case 36:
            case 37:
            case 38:
            case 39:
            case 40:
            case 41:
            case 42:
            case 43:
            case 44:
            case 45:
            case 46:
            case 49:
            case 51:
            case 55:
            case 56:
            case 59:
            case 64:
            case 84:
            case 87:
            case 88:
            case 89:
            case 91:
            case 92:
            case 93:
            case 94:
            case 95:
            case 96:
            case 97:
            case 98:
            case 99:
            case 2001:
            case 2012:
            case 2069:
            case 2910:
            case 5000:
            case 5002:
            case 5003:
            case 7006:
                {
                    param.command_type = BLE_BIN_TYPE_U8;
                    param.response_type = BLE_BIN_TYPE_NO_PARAMETER;
                    break;
                }
            // Four bytes sent, no reply value; a 7007 value starting with "1" is extended first,
            // so "15" is sent as 1500.
            case 520:
            case 7007:
                {
                    param.command_type = BLE_BIN_TYPE_U32;
                    param.response_type = BLE_BIN_TYPE_NO_PARAMETER;
                    break;
                }
            // One byte each way; 2000 without a value sends 0.
            case 129:
            case 130:
            case 131:
            case 132:
            case 133:
            case 134:
            case 135:
            case 136:
            case 145:
            case 146:
            case 147:
            case 148:
            case 149:
            case 150:
            case 151:
            case 152:
            case 153:
            case 154:
            case 155:
            case 156:
            case 157:
            case 158:
            case 159:
            case 160:
            case 161:
            case 162:
            case 2000:
            case 2003:
            case 2004:
            case 2006:
            case 2031:
            case 2904:
                {
                    param.command_type = BLE_BIN_TYPE_U8;
                    param.response_type = BLE_BIN_TYPE_U8;
                    break;
                }
            // Two bytes sent, empty reply element.
            case 57:
            case 58:
            case 2009:
            case 5001:
                {
                    param.command_type = BLE_BIN_TYPE_U16;
                    param.response_type = BLE_BIN_TYPE_NO_PARAMETER;
                    break;
                }
            // Two bytes each way; 1503 may also be sent without a value, as its number alone.
            case 60:
            case 63:
            case 137:
            case 138:
            case 139:
            case 140:
            case 1500:
            case 1503:
            case 1504:
            case 1507:
                {
                    param.command_type = BLE_BIN_TYPE_U16;
                    param.response_type = BLE_BIN_TYPE_U16;
                    break;
                }
            // Four bytes each way; 1502 may likewise be sent as its number alone.
            case 54:
            case 79:
            case 81:
            case 86:
            case 805:
            case 1502:
            case 1515:
            case 1516:
            case 2015:
            case 2021:
            case 2900:
            case 7009:
                {
                    param.command_type = BLE_BIN_TYPE_U32;
                    param.response_type = BLE_BIN_TYPE_U32;
                    break;
                }
            // Hex array both ways; replies are tagged sh, but their content is written as ASCII
            // because response_as_hex stays false.
            case 4007:
            case 4009:
                {
                    param.command_as_hex = true;
                    param.command_type = BLE_BIN_TYPE_ARRAY;
                    param.response_type = BLE_BIN_TYPE_ARRAY;
                    break;
                }
            // Text array both ways; 1501 without a value sends a zero length.
            case 163:
            case 181:
            case 699:
            case 703:
            case 1501:
            case 1508:
            case 1517:
            case 4005:
            case 4006:
            case 4008:
                {
                    param.command_type = BLE_BIN_TYPE_ARRAY;
                    param.response_type = BLE_BIN_TYPE_ARRAY;
                    break;
                }
            // Number only; the reply is a four-byte unsigned value.
            case 127:
            case 521:
            case 1512:
            case 1513:
            case 1514:
                {
                    param.command_type = BLE_BIN_TYPE_NO_PARAMETER;
                    param.response_type = BLE_BIN_TYPE_U32;
                    break;
                }
            // Number only; the reply is printed as a signed 32-bit value.
            case 245:
            case 249:
            case 253:
            case 1505:
            case 3001:
                {
                    param.command_type = BLE_BIN_TYPE_NO_PARAMETER;
                    param.response_type = BLE_BIN_TYPE_S32;
                    break;
                }
            // Number only; the one-byte reply is printed in decimal, and for 1004 it is still
            // tagged sh.
            case 500:
            case 1004:
                {
                    param.command_type = BLE_BIN_TYPE_NO_PARAMETER;
                    param.response_type = BLE_BIN_TYPE_U8;
                    break;
                }
            // One byte sent; the reply array is printed as hex, yet 501 is tagged s all the same.
            case 501:
            case 525:
                {
                    param.response_as_hex = true;
                    param.command_type = BLE_BIN_TYPE_U8;
                    param.response_type = BLE_BIN_TYPE_ARRAY;
                    break;
                }
            // One byte sent, defaulting to 0 when missing; the reply array is printed as ASCII.
            case 697:
            case 701:
                {
                    param.command_type = BLE_BIN_TYPE_U8;
                    param.response_type = BLE_BIN_TYPE_ARRAY;
                    break;
                }
            // Two bytes sent; the reply array is printed as hex.
            case 1506:
            case 5011:
                {
                    param.command_type = BLE_BIN_TYPE_U16;
                    param.response_as_hex = true;
                    param.response_type = BLE_BIN_TYPE_ARRAY;
                    break;
                }
            // Hex value sent in four bytes, so "1A2B" is 6699.
            case 505:
            case 507:
            case 812:
                {
                    param.command_as_hex = true;
                    param.command_type = BLE_BIN_TYPE_U32;
                    param.response_type = BLE_BIN_TYPE_NO_PARAMETER;
                    break;
                }
            // Decimal value sent in four bytes; no reply value.
            case 506:
            case 620:
            case 621:
            case 622:
            case 623:
            case 624:
            case 625:
            case 626:
            case 627:
            case 705:
            case 706:
            case 2005:
                {
                    param.command_type = BLE_BIN_TYPE_U32;
                    param.response_type = BLE_BIN_TYPE_NO_PARAMETER;
                    break;
                }
            // Hex array sent, so "0A0B" gives a count of 2 followed by 0A 0B; no reply value.
            case 601:
            case 602:
            case 605:
            case 606:
            case 607:
            case 608:
            case 609:
            case 610:
            case 611:
            case 693:
            case 694:
            case 695:
            case 696:
            case 700:
            case 800:
            case 801:
            case 802:
            case 803:
            case 804:
            case 2901:
            case 2902:
            case 5010:
                {
                    param.command_as_hex = true;
                    param.command_type = BLE_BIN_TYPE_ARRAY;
                    param.response_type = BLE_BIN_TYPE_NO_PARAMETER;
                    break;
                }
            // Text sent as ASCII bytes after a count equal to its length; no reply value.
            case 522:
            case 523:
            case 524:
            case 600:
            case 604:
            case 612:
            case 619:
            case 1100:
                {
                    param.command_type = BLE_BIN_TYPE_ARRAY;
                    param.response_type = BLE_BIN_TYPE_NO_PARAMETER;
                    break;
                }
            // Hex array both ways.
            case 613:
            case 614:
            case 2903:
            case 2905:
            case 2906:
            case 2907:
                {
                    param.command_as_hex = true;
                    param.command_type = BLE_BIN_TYPE_ARRAY;
                    param.response_as_hex = true;
                    param.response_type = BLE_BIN_TYPE_ARRAY;
                    break;
                }
            case 2908:
            case 2909:
            case 2911:
            case 2922:
                {
                    //no command, hex result
                    param.command_type = BLE_BIN_TYPE_NO_PARAMETER;
                    param.response_as_hex = true;
                    param.response_type = BLE_BIN_TYPE_ARRAY;
                    break;
                }
            // Hex array sent; four-byte unsigned reply.
            case 698:
            case 702:
            case 1510:
            case 3000:
                {
                    param.command_as_hex = true;
                    param.command_type = BLE_BIN_TYPE_ARRAY;
                    param.response_type = BLE_BIN_TYPE_U32;
                    break;
                }
            // Neither side carries a value; 124, 125 and 126 are also the numbers that 2011 and
            // 2012 are renamed to.
            case 124:
            case 125:
            case 126:
            case 810:
            case 811:
            case 813:
            case 2002:
                {
                    param.command_type = BLE_BIN_TYPE_NO_PARAMETER;
                    param.response_type = BLE_BIN_TYPE_NO_PARAMETER;
                    break;
                }

            //no command, string result
            case 1000:
            case 1001:
            case 1002:
            case 1511:
            case 7004:
                {

                    param.command_type = BLE_BIN_TYPE_NO_PARAMETER;
                    param.response_type = BLE_BIN_TYPE_ARRAY;
                    break;
                }
            // Signed byte each way; decimal input may carry a minus sign, as in "-5".
            case 2030:
                {
                    param.command_type = BLE_BIN_TYPE_S8;
                    param.response_type = BLE_BIN_TYPE_S8;
                    break;
                }
            // The only eight-byte value in the table, parsed as unsigned hex.
            case 2037:
                {
                    param.command_as_hex = true;
                    param.command_type = BLE_BIN_TYPE_U64;
                    param.response_type = BLE_BIN_TYPE_NO_PARAMETER;
                    break;
                }
            // Signed 32-bit value both ways.
            case 2060:
            case 2061:
            case 2062:
            case 2063:
            case 14002:
                {
                    param.command_type = BLE_BIN_TYPE_S32;
                    param.response_type = BLE_BIN_TYPE_S32;
                    break;
                }

            // Any other number is unsupported and keeps the no-value defaults.
            default:
                param.is_supported = false;
                break;
        }

        return param;

    }
}
}
