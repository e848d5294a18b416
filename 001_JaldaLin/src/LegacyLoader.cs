/*
 * Reads an encrypted legacy firmware stream into a LegacyData. A 144-byte header is decrypted,
 * checked for the signature and read at fixed offsets for names, product id, hardware revision,
 * brand bytes and MCU settings. A second signature at header offset 96 chooses one of two body
 * layouts: 48-byte records holding one 32-byte page each, or 1024-byte blocks that become whole
 * chunks. Pages end up in chunks of at most 32 and BytesTotal is pages times 32. Failures throw
 * with a localized message and a numbered code.
 */
using System;
using System.IO;
using System.Linq;

namespace JaldaLin
{

    public class LegacyLoader
    {
        private const string TAG = "FirmwareBroadcast/LegacyLoader";

        /// <summary>
        /// Reads ASCII from startOffset up to the first zero byte or length bytes; a 12-byte field
        /// holding four characters and a zero yields those four characters.
        /// </summary>
        private static string ExtractString(byte[] buffer, int startOffset, int length)
        {
            int i;
            for (i = 0; i < length && buffer[i + startOffset] != 0; ++i)
            {
            }
            return new string(System.Text.Encoding.ASCII.GetString(buffer).ToCharArray(), startOffset, i);
        }

        public static LegacyData Load(Stream stream)
        {
            Logger.Info(TAG, "");

            using (AESHelper helper = new AESHelper())
            {
                LegacyData data = new LegacyData();
                LegacyInfo model = data.Info;

                byte[] aesBuffer = new byte[16];

                Stream fs = stream;
                byte[] header = new byte[144];
                // A short header read fails with code (2), a signature mismatch with (3).
                if (fs.Read(header, 0, 144) != 144)
                {
                    throw new Exception(Localization.Current.box_update_fileerror + " (2)");
                }
                header = helper.Decrypt(header);

                byte[] sig = new byte[4];
                Array.Copy(header, 0, sig, 0, 4);
                if (!sig.SequenceEqual(FW_SIGNATURE))
                {
                    throw new Exception(Localization.Current.box_update_fileerror + " (3)");
                }

                string fwVer = ExtractString(header, 4, 12);
                model.ProductName = ExtractString(header, 16, 16);
                model.Mcu = ExtractString(header, 32, 16);
                ExtractString(header, 48, 16);
                ExtractString(header, 64, 16);

                var prodId = header[94];
                var hwRev = header[93];
                // Id 12 is split by revision: 5 and 8 become 13, 6 and 9 become 14.
                if (prodId == 12 && (hwRev == 5 || hwRev == 8))
                {
                    prodId = 13; // BRIGHTNESS MAX
                }
                else if (prodId == 12 && (hwRev == 6 || hwRev == 9))
                {
                    prodId = 14; // BRIGHTNESS MAX W
                }
                model.ProdId = prodId;
                model.HwRev = hwRev;
                model.Version = new FirmwareVersion(fwVer);
                model.BrandHi = header[88];
                model.BrandLo = header[89];

                // parse mcu
                if (model.Mcu.StartsWith("ATMEGA324P"))
                {
                    // Each known MCU prefix sets the three signature bytes copied into every
                    // descriptor, the expected page count and the ARM flag; other MCUs leave these
                    // at their defaults.
                    model.Sig[0] = 0x1e;
                    model.Sig[1] = 0x95;
                    model.Sig[2] = 0x08;
                    model.TotalPages = 992; //31744/32
                    model.IsArm = false;
                }
                else if (model.Mcu.StartsWith("ATMEGA644P"))
                {
                    model.Sig[0] = 0x1e;
                    model.Sig[1] = 0x96;
                    model.Sig[2] = 0x0A;
                    model.TotalPages = 2016; //64512/32
                    model.IsArm = false;
                }
                else if (model.Mcu.StartsWith("ATMEGA328P"))
                {
                    model.Sig[0] = 0x1e;
                    model.Sig[1] = 0x95;
                    model.Sig[2] = 0x0F;
                    model.TotalPages = 992; //31744/32
                    model.IsArm = false;
                }
                else if (model.Mcu.StartsWith("LPC"))
                {
                    model.Sig[0] = 0xff;
                    model.Sig[1] = 0x00;
                    model.Sig[2] = 0x01;
                    // Page count is header byte 80 plus byte 81 times 256; 0x40 and 0x01 give 320.
                    model.TotalPages = header[80] + (header[81] << 8);
                    model.IsArm = true;
                }

                byte[] chunkHeader = new byte[48];
                bool isChunkHeaderOK = false;
                Array.Copy(header, 96, sig, 0, 4);
                // The record layout needs the signature at offset 96 and bytes 100 and 101 equal
                // to bytes 112 and 128; those 48 bytes are then the first record.
                if (sig.SequenceEqual(FW_SIGNATURE) && header[100] == header[112] && header[101] == header[128])
                {
                    isChunkHeaderOK = true;
                    Array.Copy(header, 96, chunkHeader, 0, 48);
                }

                if (isChunkHeaderOK)
                {
                    LegacyChunk item = null;
                    int pageCounter = 0;
                    int n;
                    // Each record adds its bytes 16 to 47 as the next page; a chunk is stored at
                    // 32 pages, so StartPackage grows by 32 per chunk. The first read shorter than
                    // 48 ends the loop and is not added.
                    do
                    {
                        if (item == null)
                        {
                            item = new LegacyChunk
                            {
                                StartPackage = pageCounter,
                                Size = 0
                            };
                        }

                        Array.Copy(chunkHeader, 16, item.Buffer, item.Size * 32, 32);
                        item.Size++;

                        ++pageCounter;
                        if (item.Size == 32)
                        {
                            data.AddChunk(item);
                            item = null;
                        }
                        n = fs.Read(chunkHeader, 0, 48);
                        chunkHeader = helper.Decrypt(chunkHeader);
                    } while (n == 48);

                    if (item != null && item.Size != 0)
                    {
                        data.AddChunk(item);
                    }

                    model.BytesTotal = pageCounter * 32;

                    // Non-ARM images with fewer pages than TotalPages, e.g. under 992 for the
                    // 324P, fail with code (4).
                    if (!model.IsArm && pageCounter < model.TotalPages)
                    {
                        throw new Exception(Localization.Current.box_update_fileerror + " (4)");
                    }
                }
                else
                {
                    // Block layout: the first chunk is the 48 header bytes from offset 96 followed
                    // by 976 stream bytes, decrypted in 16-byte steps from offset 48.
                    LegacyChunk item = new LegacyChunk();
                    int pageCounter = 0;
                    int n;
                    n = fs.Read(item.Buffer, 48, 976); // rest of the header
                    // decode the header
                    for (int i = 48; i < 1024; i += 16)
                    {
                        Array.Copy(item.Buffer, i, aesBuffer, 0, 16);
                        aesBuffer = helper.Decrypt(aesBuffer);
                        Array.Copy(aesBuffer, 0, item.Buffer, i, 16);
                    }
                    // copy header
                    Array.Copy(header, 96, item.Buffer, 0, 48);

                    // Adds the 48 header bytes to the count, so a full 976-byte read gives 1024,
                    // that is 32 pages.
                    if (n != -1)
                    {
                        n += 48;
                    }

                    // Each block becomes a chunk of n/32 whole pages at the running page counter;
                    // a read of 0 ends the loop.
                    do
                    {
                        if (n == 0)
                        {
                            break;
                        }
                        item.Size = n / 32;
                        item.StartPackage = pageCounter;
                        pageCounter += item.Size;
                        data.AddChunk(item);
                        item = new LegacyChunk();
                        n = fs.Read(item.Buffer, 0, 1024);
                        item.Buffer = helper.Decrypt(item.Buffer);
                    } while (n != 0);

                    model.BytesTotal = pageCounter * 32;
                }
                return data;
            }
        }

        private static readonly byte[] FW_SIGNATURE = { 0x4b, 0xc1, 0xa2, 0x64 };
    }

}
