/*
 * Holds the match configuration: mode, input and engine fields, ordered passes, enrichment
 * options, index database handling, concurrency and output limits.
 */
using System.Xml.Serialization;

namespace Selmerel.Transfer.Match;

public class MatchSettings
{
    public MatchMode Mode { get; set; }
    public MatchFieldInfo[] InputFields { get; set; }
    public bool OutputMergedRecord { get; set; }
    public bool OutputProcessedRecord { get; set; }

    /// <summary>
    /// Not written to or read from XML, so it must be supplied separately after loading.
    /// </summary>
    [XmlIgnore]
    public EngineFieldInfo[] MatchFields { get; set; }
    
    public readonly List<MatchPass> MatchPasses = [];
    public bool MatchAlternateFirstNames { get; set; }
    public bool EnrichAddressData { get; set; }
    public bool EnrichNameData { get; set; }
    
    public string TablePrefix = "Match";
    /// <summary>
    /// Readonly fields, so q-gram size 3 and position difference 1 are fixed once constructed.
    /// </summary>
    public readonly int QgramSize = 3;
    public readonly int QgramPosDiff = 1;
    public bool KeepMatchIndexDb { get; set; }
    public bool UseExistingMatchIndexDb { get; set; }
    public int ConcurrentIndexDbPersisters = 5;
    public int ConcurrentIndexDbPreprocessors = 5;
    public MatchOutputTypes OutputTypes { get; set; } = MatchOutputTypes.MatchingPairs;
    /// <summary>
    /// MatchEngine aborts matching when any pass yields a cluster larger than this.
    /// </summary>
    public int MaximumClusterSize { get; set; } = 200;
    public int MaxItemsPerGroup { get; set; } = 100;
}
