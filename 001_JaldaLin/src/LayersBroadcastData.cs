/*
 * Holds the serialized layer bytes split into a DataChunkCollection, loaded with 1024 as the
 * chunk-size argument. It also holds the broadcast id assigned by the box. StartUploadingChunks
 * records the id and starts the chunks at 0.
 */
using System.IO;

namespace JaldaLin
{
    public class LayersBroadcastData
    {
        public DataChunkCollection Chunks;
        public uint BroadcastId;

        public static LayersBroadcastData Create(byte[] bytes)
        {
            LayersBroadcastData chunksBroadcastData = new LayersBroadcastData
            {
                Chunks = new DataChunkCollection(),
            };

            using (MemoryStream stream = new MemoryStream(bytes))
            {
                chunksBroadcastData.Chunks.Load(stream, 1024);
            }

            return chunksBroadcastData;
        }

        public void StartUploadingChunks(uint broadcastId)
        {
            BroadcastId = broadcastId;
            Chunks.Start(0);
        }
    }
}
