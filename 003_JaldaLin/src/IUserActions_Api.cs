using System;
using System.Threading.Tasks;
using System.Xml.Serialization;
using System.IO;
using JaldaLin;

namespace JaldaLin
{
    /// <summary>
    /// Commands the local control interface can run; most return a plain object that the server
    /// layer serializes as the reply.
    /// </summary>
    public interface IUserActions_Api : IUserActions
    {
        /// <summary>
        /// Current App status
        /// </summary>
        object GetStatus();

        /// <summary>
        /// Programs tile
        /// </summary>
        Task GetProgramTile(Guid uuid, int size, Stream httpStream);

        /// <summary>
        /// Programs list
        /// </summary>
        object GetPrograms();

        /// <summary>
        /// Launch a program
        /// </summary>
        /// <param name="uuid">Program UUID</param>
        /// <param name="name">Program name</param>
        /// <param name="page">Page</param>
        /// <param name="tile">Position</param>
        object Launch(Guid uuid, string name, int page, int tile);
        /// <summary>
        /// Overload for a program object already in hand; it returns no reply object.
        /// </summary>
        void Launch(IProgram program);

        /// <summary>
        /// Targets list
        /// </summary>
        object GetTargets();

        /// <summary>
        /// Get target
        /// </summary>
        /// <param name="id">Target ID</param>
        /// <param name="name">Target name</param>
        /// <param name="page">Page</param>
        /// <param name="tile">Position</param>
        object GetTarget(int id, string name, int page, int tile);

        /// <summary>
        /// Select target to TEM
        /// </summary>
        /// <param name="id">Target ID</param>
        /// <param name="name">Target name</param>
        /// <param name="page">Page</param>
        /// <param name="tile">Position</param>
        object SelectTarget(int id, string name, int page, int tile);
        /// <summary>
        /// Set brightness
        /// </summary>
        /// <param name="id">Target ID</param>
        /// <param name="name">Target name</param>
        /// <param name="page">Page</param>
        /// <param name="tile">Position</param>
        /// <param name="brightness">0..255</param>
        object SetBrightness(int id, string name, int page, int tile, int brightness);

        /// <summary>
        /// Set power value immediately
        /// </summary>
        /// <param name="value">Power value</param>
        object SetPower(int value);

        /// <summary>
        /// List of targets with overwritten brightness
        /// </summary>
        object GetBrightnessTargets();

        /// <summary>
        /// Last log events
        /// </summary>
        object GetLog();

        /// <summary>
        /// Clear log events
        /// </summary>
        void ClearLog();

        /// <summary>
        /// Development actins for QA
        /// </summary>
        /// <param name="command">Action to launch</param>
        object DevAction(string command);
    }
}
