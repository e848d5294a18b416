/*
 * Models Art-Net packets as a class hierarchy that reads and writes one byte layout. Each packet
 * starts with an 8-byte protocol string and a 16-bit opcode in network order, then a 16-bit
 * version for every opcode except PollReply. Subclasses call the base ReadData or WriteData first
 * and then handle their own fields. Create picks the subclass from the received opcode, asks an
 * optional custom factory about other opcodes, and otherwise falls back to ArtNetUnknownPacket.
 */
using System;
using System.IO;
using JaldaLin.ArtNet.IO;

namespace JaldaLin.ArtNet;

public class ArtNetPacket
{
    private ArtNetOpCodes opCode;
    private string protocol = "Art-Net";
    private short version = 14;

    public ArtNetPacket(ArtNetOpCodes opCode)
    {
        this.OpCode = opCode;
    }

    public ArtNetPacket(ArtNetReceiveData data)
    {
        // The 12 subtracted bytes are the header: 8 for the protocol string, 2 for the opcode and
        // 2 for the version. For a 30-byte datagram this leaves 18. DataLength is set before
        // ReadData because the virtual call reaches overrides such as ArtNetUnknownPacket's, which
        // reads exactly that many bytes.
        this.DataLength = data.DataLength - 12;

        var stream = new MemoryStream(data.buffer);
        var reader = new ArtNetBinaryReader(stream);
        this.ReadData(reader);
    }

    public int DataLength { get; }

    public byte[] ToArray()
    {
        using (var stream = new MemoryStream())
        {
            var writer = new ArtNetBinaryWriter(stream);
            this.WriteData(writer);

            return stream.ToArray();
        }
    }

    public string Protocol
    {
        get => protocol;
        protected set
        {
            // Longer names are cut to 8 characters so they fit the fixed 8-byte field.
            if (value.Length > 8)
            {
                protocol = value.Substring(0, 8);
            }
            else
            {
                protocol = value;
            }
        }
    }

    public short Version
    {
        get => version;
        protected set => version = value;
    }

    public virtual ArtNetOpCodes OpCode
    {
        get => opCode;
        protected set => opCode = value;
    }

    public virtual void ReadData(ArtNetBinaryReader data)
    {
        this.Protocol = data.ReadNetworkString(8);
        this.OpCode = (ArtNetOpCodes)data.ReadNetwork16();
        // PollReply has no version field, so it is skipped both here and in WriteData, and Version
        // keeps its default of 14.
        if (this.OpCode != ArtNetOpCodes.PollReply)
        {
            this.Version = data.ReadNetwork16();
        }
    }

    public virtual void WriteData(ArtNetBinaryWriter data)
    {
        data.WriteNetwork(this.Protocol, 8);
        data.WriteNetwork((short)this.OpCode);
        if (this.OpCode != ArtNetOpCodes.PollReply)
        {
            data.WriteNetwork(this.Version);
        }
    }

    public static ArtNetPacket Create(ArtNetReceiveData data, Func<ushort, ArtNetReceiveData, ArtNetPacket> customPacketCreator)
    {
        switch ((ArtNetOpCodes)data.OpCode)
        {
            case ArtNetOpCodes.Poll:
                return new ArtPollPacket(data);
            case ArtNetOpCodes.PollReply:
                return new ArtPollReplyPacket(data);
        }

        // Only opcodes not matched above reach the custom creator. A null creator or a null result
        // both fall through to ArtNetUnknownPacket.
        if (customPacketCreator != null)
        {
            var customPacket = customPacketCreator(data.OpCode, data);
            if (customPacket != null)
            {
                return customPacket;
            }
        }

        return new ArtNetUnknownPacket(data);
    }
}


public class ArtNetUnknownPacket : ArtNetPacket
{
    public ArtNetUnknownPacket(int opCode)
        : base((ArtNetOpCodes)opCode)
    {
    }

    public ArtNetUnknownPacket(ArtNetReceiveData data)
        : base(data)
    {
    }

    public byte[] Data { get; set; }

    public override void ReadData(ArtNetBinaryReader data)
    {
        base.ReadData(data);
        this.Data = data.ReadBytes(DataLength);
    }

    public override void WriteData(ArtNetBinaryWriter data)
    {
        base.WriteData(data);
        data.Write(this.Data);
    }
}


public class ArtPollPacket : ArtNetPacket
{
    byte talkToMe;
    public ArtPollPacket()
        : base(ArtNetOpCodes.Poll)
    { }
    public ArtPollPacket(ArtNetReceiveData data)
        : base(data)
    { }

    public byte TalkToMe
    {
        get { return talkToMe; }
        set { talkToMe = value; }
    }

    public override void ReadData(ArtNetBinaryReader data)
    {
        base.ReadData(data);
        this.TalkToMe = data.ReadByte();
    }

    public override void WriteData(ArtNetBinaryWriter data)
    {
        base.WriteData(data);
        // ReadData reads back only TalkToMe, but writing adds a zero byte after it.
        data.Write(this.TalkToMe);
        data.Write((byte)0);
    }
}
