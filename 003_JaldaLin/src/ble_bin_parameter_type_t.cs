/*
 * Numbers the kinds of value used by the parameter table: 0 is no value, 1 is a length-prefixed
 * array, and 2 to 8 take 1, 1, 2, 2, 4, 4 and 8 bytes.
 */
namespace JaldaLin
{
public class ble_bin_parameter_type_t
{
    public const int BLE_BIN_TYPE_NO_PARAMETER = 0;
    public const int BLE_BIN_TYPE_ARRAY = 1;
    public const int BLE_BIN_TYPE_U8 = 2;
    public const int BLE_BIN_TYPE_S8 = 3;
    public const int BLE_BIN_TYPE_U16 = 4;
    public const int BLE_BIN_TYPE_S16 = 5;
    public const int BLE_BIN_TYPE_U32 = 6;
    public const int BLE_BIN_TYPE_S32 = 7;
    public const int BLE_BIN_TYPE_U64 = 8;
}
}
