/*
 * Holds a loaded legacy firmware image as an ordered list of chunks plus the LegacyInfo read from
 * its header, and turns each chunk into the hex text sent by radio. LegacyLoader fills both.
 * LegacyUpdater then asks for a transmit count, the region for that count and the payload of each
 * chunk index. A payload is a two-digit prefix, a 16-byte descriptor, the 1024-byte chunk buffer
 * and a CRC-16 over descriptor and buffer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JaldaLin
{

    public class LegacyData
    {
        private const string TAG = "FirmwareBroadcast/LegacyData";
        /// <summary>
        /// List position is the chunk index the updater walks; StartPackage is the running 32-byte
        /// page count where the chunk begins.
        /// </summary>
        private readonly List<LegacyChunk> _chunks;
        public readonly LegacyInfo Info;

        public int ChunkCount => _chunks.Count;

        public LegacyData()
        {
            _chunks = new List<LegacyChunk>();
            Info = new LegacyInfo();
        }

        public void AddChunk(LegacyChunk chunk)
        {
            _chunks.Add(chunk);
        }

        /// <summary>
        /// An index at or past the end gives null, which the updater treats as "all chunks sent".
        /// </summary>
        public LegacyChunk GetChunk(int index)
        {
            if (index < _chunks.Count)
            {
                return _chunks[index];
            }
            return null;
        }

        /// <summary>
        /// Non-ARM images use 3; ARM images use 4 in region US_1 and 2 elsewhere.
        /// </summary>
        public int GetSendTransmitCount()
        {
            int transmitCount = 3;
            if (Info.IsArm)
            {
                transmitCount = 4;
                if (SelmerelPref.sp_rf_region != RadioFreqRegion.US_1)
                {
                    transmitCount = 2;
                }
            }
            return transmitCount;
        }

        /// <summary>
        /// Picks the ARM or non-ARM legacy region, North for US_1 and EU for any other region; a
        /// count of 0, as the stop packet uses, keeps the configured region.
        /// </summary>
        public RadioFreqRegion GetSendRegion(int transmitCount)
        {
            var region = SelmerelPref.sp_rf_region;
            if (Info.IsArm)
            {
                region = region == RadioFreqRegion.US_1 ? RadioFreqRegion.North_AndroidLegacy : RadioFreqRegion.EU_AndroidLegacy;
            }
            else
            {
                region = region == RadioFreqRegion.US_1 ? RadioFreqRegion.NorthLegacy : RadioFreqRegion.EULegacy;
            }
            region = transmitCount > 0 ? region : SelmerelPref.sp_rf_region;
            return region;
        }

        public LegacyPayload GetSendPayload(LegacyChunk chunk, bool isMagic, bool flushQueue, int transmitCount)
        {
            if (chunk == null)
            {
                Debugger.Break();
                return null;
            }

            // First digit is 1 for a flushed magic packet, 2 for a flushed data chunk, otherwise
            // 0; second digit is 1 for ARM.
            string Hex = "";
            if (flushQueue && isMagic)
            {
                Hex += "1";
            }
            else if (flushQueue)
            {
                Hex += "2";
            }
            else
            {
                Hex += "0";
            }
            if (Info.IsArm)
            {
                Hex += "1";
            }
            else
            {
                Hex += "0";
            }

            byte[] temp = new byte[16];
            temp[0] = (byte)transmitCount;
            if (isMagic)
            {
                temp[1] = 0x01;
            }
            else
            {
                temp[1] = (byte)chunk.Size;
            }
            temp[2] = (byte)Info.HwRev;
            int prodId = Info.ProdId;
            // Ids 13 and 14 exist only after the loader splits id 12 by revision, so they are sent
            // as 12 again.
            if (prodId == 13 || prodId == 14)
            {
                // Brightness Max or Max W hacks production id
                prodId = 12;
            }
            temp[3] = (byte)prodId;
            temp[4] = (byte)Info.Sig[0];
            temp[5] = (byte)Info.Sig[1];
            temp[6] = (byte)Info.Sig[2];
            temp[7] = (byte)Info.Version.V1;
            temp[8] = (byte)Info.Version.V2;
            temp[9] = (byte)Info.Version.V3;
            temp[10] = (byte)Info.BrandHi;
            temp[11] = (byte)Info.BrandLo;
            // Start page is high byte first, but the total page count in bytes 14 and 15 is low
            // byte first; BytesTotal 65536 is 2048 pages, stored as 0x00 then 0x08.
            temp[12] = (byte)(chunk.StartPackage >> 8 & 0xFF);
            temp[13] = (byte)(chunk.StartPackage & 0xFF);
            temp[14] = (byte)(Info.BytesTotal / 32 & 0xFF);
            temp[15] = (byte)(Info.BytesTotal / 32 >> 8 & 0xFF);
            Hex += HexConvert.GetString(temp, 16);
            // The CRC starts at 0xFFFF over the descriptor and continues over all 1024 buffer
            // bytes, even past Size pages.
            int crc = SelmerelUtils.Crc16(temp, 16, 0xFFFF);

            Hex += HexConvert.GetString(chunk.Buffer, 1024);
            crc = SelmerelUtils.Crc16(chunk.Buffer, 1024, crc);

            byte[] ar = new byte[2];
            // Appended high byte first; the same value is returned to compare with the device's
            // echo.
            ar[0] = (byte)(crc >> 8 & 0xFF);
            ar[1] = (byte)(crc & 0xFF);
            Hex += HexConvert.GetString(ar, 2);

            return new LegacyPayload { Hex = Hex, Crc = crc };
        }

        /// <summary>
        /// Logs one magic payload from chunk 0, then the data payloads of the first count chunks
        /// with only the first flushed; count 0 or less means all.
        /// </summary>
        public void DumpChunks(int count)
        {
            Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
            if (count <= 0) count = ChunkCount;
            if (count == 0)
            {
                Logger.Info(TAG, "packets are empty");
                return;
            }
            LegacyPayload payload;
            payload = GetSendPayload(GetChunk(0), true, true, 128);
            Logger.Info(TAG, "magic: " + payload.Hex);
            bool flushQueue = true;
            for (int i = 0; i < count; ++i)
            {
                payload = GetSendPayload(GetChunk(i), false, flushQueue, 4);
                Logger.Info(TAG, payload.Hex);
                flushQueue = false;
            }
            Logger.Info(TAG, "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
        }

        public void DumpChunks2(int count)
        {
            Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
            if (count <= 0) count = ChunkCount;
            if (count == 0)
            {
                Logger.Info(TAG, "packets are empty");
                return;
            }
            for (int i = 0; i < count; ++i)
            {
                string Hex = HexConvert.GetString(GetChunk(i).Buffer, 1024);
                Logger.Info(TAG, Hex);
            }
            Logger.Info(TAG, "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
        }
    }
}
