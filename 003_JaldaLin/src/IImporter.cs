using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace JaldaLin
{
    /// <summary>
    /// Imports files & txt by http request
    /// Imports sets & light settings & local data
    /// </summary>
    public interface IImporter
    {
        /// <summary>
        /// Imports sets, light settings and local data from a stream.
        /// </summary>
        void ImportStream(Stream stream);
        void CheckForImport(string context);
    }
}
