using System.Net;
using JaldaLin.ArtNet.IO;

namespace JaldaLin.ArtNet;

/// <summary>
/// A node's answer to ArtPoll: its IP address and port, firmware, status, short and long name
/// and its report. The header carries no version (see ArtNetPacket).
/// </summary>
public class ArtPollReplyPacket : ArtNetPacket
{
    public ArtPollReplyPacket()
        : base(ArtNetOpCodes.PollReply)
    {
    }

    public ArtPollReplyPacket(ArtNetReceiveData data)
        : base(data)
    {
    }

    public byte[] IpAddressBytes { get; set; } = new byte[4];

    public IPAddress IpAddress => new IPAddress(IpAddressBytes);

    public short Port { get; set; }

    public short FirmwareVersion { get; set; }

    public short SubSwitch { get; set; }

    public short Oem { get; set; }

    public byte UbeaVersion { get; set; }

    public PollReplyStatus Status { get; set; }

    public short EstaCode { get; set; }

    public string ShortName { get; set; } = string.Empty;

    public string LongName { get; set; } = string.Empty;

    public string NodeReport { get; set; } = string.Empty;

    public override void ReadData(ArtNetBinaryReader data)
    {
        base.ReadData(data);
        IpAddressBytes = data.ReadBytes(4);
        // The port is the one little-endian field of the reply.
        Port = data.ReadInt16();
        FirmwareVersion = data.ReadNetwork16();
        SubSwitch = data.ReadNetwork16();
        Oem = data.ReadNetwork16();
        UbeaVersion = data.ReadByte();
        Status = (PollReplyStatus)data.ReadByte();
        EstaCode = data.ReadInt16();
        ShortName = SelmerelArtNetUtils.FixString(data.ReadNetworkString(18));
        LongName = SelmerelArtNetUtils.FixString(data.ReadNetworkString(64));
        NodeReport = SelmerelArtNetUtils.FixString(data.ReadNetworkString(64));
    }

    public override void WriteData(ArtNetBinaryWriter data)
    {
        base.WriteData(data);
        data.Write(IpAddressBytes);
        data.Write(Port);
        data.WriteNetwork(FirmwareVersion);
        data.WriteNetwork(SubSwitch);
        data.WriteNetwork(Oem);
        data.Write(UbeaVersion);
        data.Write((byte)Status);
        data.Write(EstaCode);
        data.WriteNetwork(ShortName, 18);
        data.WriteNetwork(LongName, 64);
        data.WriteNetwork(NodeReport, 64);
    }
}
