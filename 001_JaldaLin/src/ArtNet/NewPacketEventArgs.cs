/*
 * Generic EventArgs carrying one packet, set only through the constructor so handlers cannot
 * replace it.
 */
using System;

namespace JaldaLin.ArtNet
{
    public class NewPacketEventArgs<TPacketType> : EventArgs
    {

        public NewPacketEventArgs(TPacketType packet)
        {
            this.Packet = packet;
        }

        private TPacketType packet;
        public TPacketType Packet { get => packet; private set => packet = value; }
    }
}
