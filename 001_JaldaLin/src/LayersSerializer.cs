/*
 * Turns layers into bytes for broadcasting, and computes a CRC-16 over a separate fixed-size image
 * of them. SerializeLayers writes a compact, variable-length record for each non-free layer.
 * CalculateCrc16 builds 41-byte records with the colour slots padded to eight, then runs a
 * table-driven CRC that folds in four bits at a time. The two layouts differ, so the CRC is not
 * taken over SerializeLayers' output.
 */
using System.Collections.Generic;
using System.IO;

namespace JaldaLin
{
    public static class LayersSerializer
    {
        private static readonly ushort[] crc_table = [
            0x0000, 0x8005, 0x800F, 0x000A, 0x801B, 0x001E, 0x0014, 0x8011,
            0x8033, 0x0036, 0x003C, 0x8039, 0x0028, 0x802D, 0x8027, 0x0022,
        ];

        public static ushort CalculateCrc16(IEnumerable<ILayer> layers)
        {
            ushort crc = 0xffff;
            // Room for 512 records of 41 bytes each: 17 field bytes plus eight 3-byte colour
            // slots.
            byte[] data = new byte[512 * 41];
            int offset = 0;
            foreach (var layer in layers)
            {
                // A record starts at offset * 41; for example, the third layer (offset 2) starts
                // at byte 82. This record uses Brightness, while WriteLayer writes BrightnessIO.
                data[offset * 41] = layer.Brightness;
                data[1 + offset * 41] = layer.Start;
                data[2 + offset * 41] = layer.Length;
                data[3 + offset * 41] = layer.Speed;
                data[4 + offset * 41] = layer.Direction;
                data[5 + offset * 41] = layer.Loop;
                data[6 + offset * 41] = (byte)layer.Edge;
                data[7 + offset * 41] = layer.EdgeFade;
                data[8 + offset * 41] = layer.Repeat;
                data[9 + offset * 41] = layer.PreDelay;
                data[10 + offset * 41] = layer.PostDelay;
                data[11 + offset * 41] = (byte)layer.Fx;
                data[12 + offset * 41] = layer.FxParam0;
                data[13 + offset * 41] = layer.FxParam1;
                data[14 + offset * 41] = layer.FxParam2;
                data[15 + offset * 41] = layer.FxParam3;
                data[16 + offset * 41] = layer.ColorCount;
                for (int i = 0; i < layer.ColorCount; i++)
                {
                    var color = layer.GetColor(i);
                    // Red comes from bits 16–23 of GetRGBInt, green from bits 8–15 and blue from
                    // bits 0–7.
                    byte r = (byte)((color.GetRGBInt() >> 16) & 0xff);
                    byte g = (byte)((color.GetRGBInt() >> 8) & 0xff);
                    byte b = (byte)((color.GetRGBInt()) & 0xff);
                    data[17 + 3 * i + offset * 41] = r;
                    data[17 + 3 * i + 1 + offset * 41] = g;
                    data[17 + 3 * i + 2 + offset * 41] = b;
                }
                // Unused slots are filled with 0xFF, 0x00, 0x00 so each record is the full 41
                // bytes. Example: ColorCount 3 fills slots 3 to 7.
                for (int i = layer.ColorCount; i < 8; i++)
                {
                    data[17 + 3 * i + offset * 41] = 0xff;
                    data[17 + 3 * i + 1 + offset * 41] = 0x00;
                    data[17 + 3 * i + 2 + offset * 41] = 0x00;
                }
                offset++;
            }
            // Only the filled records are checked, offset * 41 bytes. With no layers the length is
            // 0 and the starting 0xFFFF is returned.
            crc = Get_crc16(data, (ushort)(offset * 41), crc);
            return crc;
        }

        private static ushort Get_crc16(byte[] data, ushort data_len, ushort crc)
        {
            ushort t;
            ushort offset = 0;

            while (data_len-- > 0)
            {
                // Each byte is folded in as two nibbles, high then low. The top four bits of crc
                // XOR the data nibble give an index into the 16-entry table, and that entry is
                // XORed with crc shifted left four and cut to 16 bits.
                t = (ushort)((crc >> 12) ^ (data[offset] >> 4));
                crc = (ushort)(crc_table[t & 0x0f] ^ (crc << 4));
                // This uses the whole byte, but the & 0x0f below keeps only its low nibble.
                t = (ushort)((crc >> 12) ^ (data[offset]));
                crc = (ushort)(crc_table[t & 0x0f] ^ (crc << 4));
                offset++;
            }
            return (ushort)(crc & 0xFFFF);
        }

        public static byte[] SerializeLayers()
        {
            using (var memoryStream = new MemoryStream())
            using (var writer = new BinaryWriter(memoryStream))
            {
                foreach (var layer in DataService.Instance.GetNotFreeLayers())
                {
                    WriteLayer(writer, layer);
                }
                // Copies the whole stream into the array. With no layers the result is empty,
                // which RunBroadcast treats as nothing to send.
                var byteArray = new byte[memoryStream.Length];
                memoryStream.Seek(0, SeekOrigin.Begin);
                memoryStream.Read(byteArray, 0, byteArray.Length);

                return byteArray;
            }
        }

        private static void WriteLayer(BinaryWriter writer, ILayer layer)
        {
            // The id is written big-endian in two bytes, so 0x0123 becomes 0x01 then 0x23. Bits
            // above 16 are dropped.
            int layerId = layer.Id;
            byte layerHighByte = (byte)(layerId >> 8);
            byte layerLowByte = (byte)(layerId & 0xff);
            writer.Write(layerHighByte);
            writer.Write(layerLowByte);
            writer.Write(layer.BrightnessIO);
            writer.Write(layer.Start);
            writer.Write(layer.Length);
            writer.Write(layer.Speed);
            writer.Write(layer.Direction);
            writer.Write(layer.Loop);
            writer.Write((byte)layer.Edge);
            writer.Write(layer.EdgeFade);
            writer.Write(layer.Repeat);
            writer.Write(layer.PreDelay);
            writer.Write(layer.PostDelay);
            writer.Write((byte)layer.Fx);
            writer.Write(layer.FxParam0);
            writer.Write(layer.FxParam1);
            writer.Write(layer.FxParam2);
            writer.Write(layer.FxParam3);
            writer.Write(layer.ColorCount);
            // Only ColorCount colours are written, 3 bytes each, with no padding to eight, so the
            // record length varies.
            for (int i = 0; i < layer.ColorCount; i++)
            {
                var color = layer.GetColor(i);
                byte r = (byte)((color.GetRGBInt() >> 16) & 0xff);
                byte g = (byte)((color.GetRGBInt() >> 8) & 0xff);
                byte b = (byte)((color.GetRGBInt()) & 0xff);
                writer.Write(r);
                writer.Write(g);
                writer.Write(b);
            }
        }
    }
}
