/*
 * Turns an archive's configuration-file parameters into meta elements typed as Any, one per
 * parameter name; the parameters are read once in the constructor, and a null archive yields an
 * empty sequence.
 */
using Selmerel.Core;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Parsers.Atl;

public class AtlConfigParameterProcessor
{
    public AtlConfigParameterProcessor(IArchive Archive)
    {
        ConfigFileParameters = Archive?.GetConfigFileParameters();
    }
    
    public IEnumerable<IMetaElement> GetConfigParameterMetaElements()
    {
        if (ConfigFileParameters is not null)
        {
            // Select runs lazily, so each enumeration builds new AtlMetaElement instances.
            return ConfigFileParameters.Select(item => new AtlMetaElement(item.Name, DataType.Any));
        }

        return Enumerable.Empty<AtlMetaElement>();
    }

    public IEnumerable<IConfigFileParameter> ConfigFileParameters { get; set; }
}
