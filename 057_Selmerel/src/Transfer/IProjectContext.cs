/*
 * Project-level context combining file context, server component host and archive access with
 * shared item infos, the config file and a synonym dictionary.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public interface IProjectContext : IFileContext, IHasServerComponentHost, IArchive
{
    IEnumerable<SharedItemInfo> SharedItemInfos { get; }
    ConfigFile ConfigFile { get; }
    SynonymDictionary SynonymDictionary { get; }
}
