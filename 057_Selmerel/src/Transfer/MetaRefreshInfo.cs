/*
 * Source metadata and the source and destination paths used when metadata is refreshed.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class MetaRefreshInfo
    {
        public IMetaObject SourceMeta { get; set; }
        public string SourcePath { get; set; }
        public string DestinationPath { get; set; }
    }
}
