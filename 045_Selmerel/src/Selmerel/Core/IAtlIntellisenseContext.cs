/*
 * Exposes settable collections of names and metadata: fields, shared connections, shared sources
 * with their parameters and metadata, dataset names and their fields, shared lookups, variables
 * and every shared source name. It also has two methods that return the parameter names and the
 * metadata for a given document name.
 */
using System.Collections.Generic;

namespace Selmerel.Core
{
    public interface IAtlIntellisenseContext
    {
        IEnumerable<IMetaElement> FieldNames { get; set; }
        IEnumerable<string> SharedConnections { get; set; }

        Dictionary<string, IMetaObject> SharedSources { get; set; }

        Dictionary<string, IEnumerable<string>> SharedSourcesParameters { get; set; }
        
        IEnumerable<string> DatasetNames { get; set; }

        IEnumerable<string> SharedLookUps { get; set; }
        
        Dictionary<string, IEnumerable<IMetaElement>> DatasetFields { get; set; }
        
        IEnumerable<IMetaElement> Variables { get; set; }
        
        IEnumerable<string> AllSharedSources { get; set; }
        
        IEnumerable<string> Parameters(string documnetName);
        
        IMetaObject GetMeta(string documentName);
    }
}
