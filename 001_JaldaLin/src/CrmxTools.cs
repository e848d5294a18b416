/*
 * Holds shared helpers: a static status listener that info responses are forwarded to when set,
 * conversion between blacklist flags and packed bytes, and parsing of 8-digit link keys into
 * payload bytes.
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace JaldaLin;

public static class CrmxTools
{
    private const string TAG = "Crmx/CrmxTools";

    public static ICrmxStatusListener StatusListener;

    public static void OnInfoResponse_127(bool changed)
    {
        Logger.Info(TAG, $"changed:{changed}");
        StatusListener?.OnInfoResponse_127(changed);
    }

    // blacklist

    public const int BLACKLIST_PAYLOAD_LENGTH = 11;
    /// <summary>
    /// The 81 flags fit in 11 bytes, leaving 7 spare bits in the last byte.
    /// </summary>
    public const int BLACKLIST_COUNT = 81;

    public static byte[] BlacklistGetReadBytes()
    {
        byte[] bytes = new byte[BLACKLIST_PAYLOAD_LENGTH];
        for (int i = 0; i < bytes.Length; i++)
        {
            bytes[i] = 0xFF;
        }
        return bytes;
    }

    public static byte[] BlacklistToBytes(bool[] bits)
    {
        int bitsLength = bits.Length;
        // The byte count rounds up, so 81 bits need 11 bytes.
        int bytesLength = bitsLength / 8;
        if ((bitsLength % 8) != 0)
        {
            bytesLength++;
        }
        byte[] bytes = new byte[bytesLength];

        int id = 0;
        int value = 0;
        for (int i = 0; i < bitsLength; i++)
        {
            if (bits[i])
            {
                // Bits are packed least significant first, so bits[9] sets bit 1 of bytes[1],
                // giving 0x02.
                bytes[id] |= (byte)(1 << value);
            }
            value++;
            if (value == 8)
            {
                value = 0;
                id++;
            }
        }

        return bytes;
    }

    public static bool[] BlacklistFromBytes(byte[] input)
    {
        // Returns eight flags per input byte, so 11 bytes yield 88 entries rather than
        // BLACKLIST_COUNT.
        int length = input.Length * 8;
        bool[] output = new bool[length];

        for (int i = 0; i < length; i++)
        {
            int id = i / 8;
            int v = i % 8;
            int t = input[id] & (1 << v);
            output[i] = t != 0;
        }

        return output;
    }

    public static byte[] ParseLinkKey(string key)
    {
        try
        {
            if (key == null || key.Length != 8)
            {
                throw new Exception("Bad input");
            }

            byte[] output = new byte[8];
            for (int i = 0; i < 8; i++)
            {
                // Each single character must parse as a byte, so only the digits 0–9 pass; any
                // failure returns null instead of throwing.
                if (!byte.TryParse(key.Substring(i, 1), out byte v))
                {
                    throw new Exception("Bad character");
                }
                output[i] = v;
            }
            return output;
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static byte[] GetLinkKey141Payload(bool lights, string key, bool mode, int universe)
    {
        if (ParseLinkKey(key) == null)
        {
            return null;
        }
        // Light payloads hold 2 header bytes, the 8 key digits, mode and universe, so 12 of the 27
        // bytes are written and the rest stay zero. Other payloads are exactly 10 bytes.
        byte[] data = new byte[lights ? 27 : 10];
        int p = 0;
        if (lights)
        {
            data[p++] = 0x32;
            data[p++] = 0;
        }
        for (int i = 0; i < 8; i++)
        {
            if (!byte.TryParse(key.Substring(i, 1), out byte value))
            {
                Debugger.Break();
            }
            data[p++] = value;
        }
        data[p++] = (byte)(mode ? 1 : 0);
        // Only the low 8 bits of universe are kept.
        data[p++] = (byte)universe;
        return data;
    }

    public static string GetLumenRadioUniverseName(int num)
    {
        // 0 maps to "A" and 25 maps to "Z"; 26 or more returns null.
        if (num < "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Length)
        {
            return "ABCDEFGHIJKLMNOPQRSTUVWXYZ".ElementAt(num).ToString();
        }
        else
        {
            return null;
        }
    }
}
