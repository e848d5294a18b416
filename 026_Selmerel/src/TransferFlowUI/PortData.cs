/*
 * Holds four port values as a record struct and converts implicitly to and from a named tuple with
 * the same element order, so callers can pass either form.
 */
namespace Selmerel.TransferFlowUI
{
    public record struct PortData(bool hasIncomingPort, bool hasOutgoingPort, string path, bool isObjectPort)
    {
        public static implicit operator (bool hasIncomingPort, bool hasOutgoingPort, string path, bool isObjectPort)(PortData value)
        {
            return (value.hasIncomingPort, value.hasOutgoingPort, value.path, value.isObjectPort);
        }

        /// <summary>
        /// Fields are copied by position, so swapping the order of the two incoming and outgoing
        /// flags in either conversion would silently mix them up.
        /// </summary>
        public static implicit operator PortData((bool hasIncomingPort, bool hasOutgoingPort, string path, bool isObjectPort) value)
        {
            return new PortData(value.hasIncomingPort, value.hasOutgoingPort, value.path, value.isObjectPort);
        }
    }
}
