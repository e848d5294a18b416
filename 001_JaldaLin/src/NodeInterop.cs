/*
 * Parses a hex string into node_status_for_app_t by taking as many bytes as the marshalled struct
 * size, starting at offset zero.
 */
using System.Runtime.InteropServices;

namespace JaldaLin;

public static class NodeInterop
{
    public static node_status_for_app_t ParseNodeStatus(string hex)
    {
        var size = Marshal.SizeOf<node_status_for_app_t>();
        var data = HexConvert.GetBytes(hex, 0, size);
        
        return SequentialStructParser.GetStruct<node_status_for_app_t>(data);
    }
}
