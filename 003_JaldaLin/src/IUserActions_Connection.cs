using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;

namespace JaldaLin
{
    /// <summary>
    /// Connection commands for a Bluetooth light.
    /// </summary>
    public interface IUserActions_Connection : IUserActions
    {
        /// <summary>
        /// Connect Tem to a BT Light
        /// </summary>
        /// <param name="bridgeId"></param>
        void Connect(string bridgeId);

        /// <summary>
        /// Tem disconnects from a BT Light
        /// </summary>
        void Disconnect(bool offline);

        /// <summary>
        /// List BT devides around
        /// </summary>
        object GetBridges();
    }
}
