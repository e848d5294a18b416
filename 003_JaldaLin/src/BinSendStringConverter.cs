/*
 * Turns a text command list into the binary payload. Commands are separated by & or newlines and
 * read as a prefix, a number and an optional =value. Each supported command is written as its
 * compressed number followed by a value shaped by the parameter table. A command is skipped when
 * its number is unsupported, when it needs a value but has none, or when its value does not parse;
 * in that last case the bytes already written for it are removed.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace JaldaLin
{
public static class BinSendStringConverter
{
    public static byte[] Convert(string sendstring)
    {
        List<byte> bytes = new List<byte>();


        string[] command_list;
        try
        {
            command_list = sendstring.Split(new string[] { "&", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }
        catch (Exception) { command_list = null; }

        UInt16 command_number;
        string command_value;



        foreach (string cl in command_list)
        {
            // Returns false only if the split throws; any other input still yields a number.
            if (!CommandNumberFromCommandString(cl, out command_number, out command_value))
                continue;

            ble_bin_parameter_description_t param = ble_bin_parameter_description_t.CreateForParam(command_number);


            // 2000, 701 and 697 fall back to a value of 0 when none is given.
            if (command_number == 2000 && command_value == null)
            {
                command_value = "0";
            }
            // A 7007 value starting with "1" is scaled by 100 as text.
            if (command_number == 7007 && command_value != null && command_value.StartsWith("1"))
            {
                command_value += "00";
            }

            if (command_number == 701 && command_value == null)
            {
                command_value = "0";
            }

            if (command_number == 697 && command_value == null)
            {
                command_value = "0";
            }



            if (param.is_supported == false)
                continue;

            // 1501, 1502 and 1503 may go out without a value; for them only the number is written,
            // or for 1501 the number and a zero length.
            if (command_number != 1501 && command_number != 1502 && command_number != 1503 && param.command_type != 0 && command_value == null)
                continue;


            // Start of this command's bytes, used to remove them again if its value fails to
            // parse.
            int command_start = bytes.Count;
            foreach (byte item in CompressedNumberFormat.Compress(command_number))
                bytes.Add(item);

            if (param.command_type != 0)
            {

                var styleIdentifier = (param.command_as_hex ? System.Globalization.NumberStyles.HexNumber : System.Globalization.NumberStyles.Integer);




                if (param.command_type == ble_bin_parameter_type_t.BLE_BIN_TYPE_ARRAY)
                {

                    UInt16 number_of_bytes = 0;
                    // The count is written before the data: the number of valid hex pairs for hex
                    // values, or the number of characters for text.
                    if (command_value != null)
                        number_of_bytes = (UInt16)(param.command_as_hex ? CountHexBytes(command_value) : command_value.Length);

                    foreach (byte item in CompressedNumberFormat.Compress(number_of_bytes))
                        bytes.Add(item);

                    if (command_value != null)
                    {
                        if (param.command_as_hex)
                        {
                            // Reads two characters at a time, so a trailing odd character is
                            // ignored; "0AzzFF1" writes 0A FF after a count of 2.
                            for (int i = 0; i + 1 < command_value.Length; i += 2)
                            {
                                byte tempByte;
                                var didParse = byte.TryParse(command_value.Substring(i, 2), styleIdentifier, null, out tempByte);
                                // Pairs that are not hex are dropped and are not counted
                                // in the count already written.
                                if (didParse)
                                {
                                    bytes.Add(tempByte);
                                }
                            }
                        }
                        else
                        {
                            foreach (byte item in System.Text.Encoding.ASCII.GetBytes(command_value))
                                bytes.Add(item);
                        }
                    }
                }
                else
                {


                    Union val = new Union();



                    bool didParse;
                    // Only U64 parses as unsigned, so hex values above the signed range still fit;
                    // percent signs at either end are trimmed first.
                    if (param.command_type == ble_bin_parameter_type_t.BLE_BIN_TYPE_U64)
                        didParse = UInt64.TryParse(command_value?.Trim(new char[] { '%' }), styleIdentifier, null, out val.uint64);
                    else
                        didParse = Int64.TryParse(command_value?.Trim(new char[] { '%' }), styleIdentifier, null, out val.int64);
                    if (!didParse)
                    {
                        // A value that fails to parse drops the whole command; 1502 and 1503
                        // without a value keep just their number.
                        if (command_value != null || command_number == 1503 || command_number == 1502)
                        {
                            //DO NOTHING
                            if (command_value != null)
                                bytes.RemoveRange(command_start, bytes.Count - command_start);
                            continue;
                        }
                        val.int64 = 0;
                    }



                    // Writes as many bytes as the type width, from uint8_7 downward, by falling
                    // through the cases; a U16 writes uint8_1 then uint8_0.
                    switch (param.command_type)
                    {
                        case 8:
                            bytes.Add(val.uint8_7);
                            bytes.Add(val.uint8_6);
                            bytes.Add(val.uint8_5);
                            bytes.Add(val.uint8_4);
                            goto case 6;

                        case 6:
                        case 7:

                            bytes.Add(val.uint8_3);
                            bytes.Add(val.uint8_2);
                            goto case 4;

                        case 4:
                        case 5:
                            bytes.Add(val.uint8_1);
                            goto case 2;

                        case 2:
                        case 3:
                            bytes.Add(val.uint8_0);
                            break;
                    }
                }
            }
        }


        return bytes.ToArray();
    }

    /// <summary>
    /// Splits on '=' and parses the first term from its second character, dropping one more leading
    /// character per try until a number parses or the term runs short; "ab12=5" gives 12 with value
    /// "5".
    /// </summary>
    private static bool CommandNumberFromCommandString(string command, out UInt16 commandNum, out string commandValue)
    {
        bool ret = true;

        string[] terms = new string[] { };
        try
        {
            terms = command.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
        }
        catch (Exception) { ret = false; }

        int cnt = 0;
        UInt16 command_number;
        while (!UInt16.TryParse(terms[0].Substring(++cnt), out command_number) && cnt < terms[0].Length - 2) ;

        // Only the second non-empty term is kept as the value.
        commandValue = terms.Length > 1 ? terms[1] : null;

        // 2011 is renamed by its value, 1 to 125 and 2 to 124; any other value leaves 2011, which
        // the table does not support.
        if (command_number == 2011)
        {
            UInt16 index;
            UInt16.TryParse(commandValue, out index);

            command_number = (index == 1) ? (UInt16)125 : (index == 2) ? (UInt16)124 : command_number;
        }
        else if (command_number == 2012)
        {
            UInt16 enabled;
            UInt16.TryParse(commandValue, out enabled);

            // 2012 becomes 126 when its value is 0, missing or not a number; otherwise it becomes
            // 65535, which the table does not support.
            command_number = enabled == 0 ? (UInt16)126 : (UInt16)65535;


        }


        commandNum = command_number;

        return ret;
    }

    /// <summary>
    /// Counts the two-character chunks that parse as hex, which matches the bytes the array branch
    /// writes.
    /// </summary>
    private static UInt16 CountHexBytes(string value)
    {
        UInt16 count = 0;
        byte tempByte;
        for (int i = 0; i + 1 < value.Length; i += 2)
            if (byte.TryParse(value.Substring(i, 2), System.Globalization.NumberStyles.HexNumber, null, out tempByte))
                count++;
        return count;
    }
}
}
