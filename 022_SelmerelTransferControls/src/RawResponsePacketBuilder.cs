/*
 * Builds a response packet: status line, Date line, every ParamsData row as a "Name : Value"
 * header, a line break, then info rows and the body. AddHeaders compares the exact runtime type,
 * so rows of DataRow subclasses are skipped.
 */
using System.Data;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.TransferControls;

/// <summary>
/// Represents a specialized class for building response packets for raw text.
/// </summary>
internal class RawResponsePacketBuilder: RawPacketBuilder
{
    internal override string Build()
    {
        BuildResponsePacket();
        return StrBuilder.ToString();
    }

    public RawResponsePacketBuilder(RawTextInfo info): base(info) { }

    protected override void BuildResponseForHeader()
    {
        Info.ParamsData.Rows.OfType<DataRow>()
            .ForEach(AddHeaders);
        StrBuilder.AppendLine();
    }

    private void AddHeaders(DataRow header)
    {
        if (header.GetType() != typeof(DataRow))
            return;
        StrBuilder.AppendLine();
        StrBuilder.Append($"{header["Name"]?.ToString()} : {header["Value"]?.ToString()}");
    }
}
