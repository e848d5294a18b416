using System.Linq;
using Selmerel.DataContracts;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// A flow and the endpoints it offers, shown when endpoints conflict.
    /// </summary>
    public class FlowWithEndpoints
    {
        public string FlowName { get; set; }

        public Endpoint[] Endpoints { get; set; }

        public string[] GetDisplayObjects() => Endpoints.Select(e => e.DisplayObject).ToArray();
    }
}
