/*
 * Gets or sets the output directory an implementer writes to.
 */
using System.Xml.Serialization;

namespace Selmerel.Transfer;

public interface IWritesToOutputDir
{
    string OutputDirectory { get; set; }
}
