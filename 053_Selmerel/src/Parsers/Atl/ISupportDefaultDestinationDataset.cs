/*
 * Lets a command expose its destination dataset and supply a default name.
 */
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl
{
    public interface ISupportDefaultDestinationDataset
    {
        AeIdentifier DestinationDataset { get; set; }
        string GetDefaultDestintaionDatasetName();
    }
}
