/*
 * Wraps a single Endpoint in a settable PlotApi property.
 */
using Selmerel.DataContracts;

namespace Selmerel.ServerManager
{
    public class PlotDragInfo
    {
        public Endpoint PlotApi { get; set; }
    }
}
