/*
 * Carries a match result: the pairs found, the unpaired paths of each side, and the settings used.
 */
using Selmerel.Core.CommonAIModels;

namespace Selmerel.Transfer
{
    public class SmartMatchResponse
    {
        public Mapper[] Mappers { get; set; } = [];
        public string[] RemainingLeft { get; set; } = [];
        public string[] RemainingRight { get; set; } = [];

        public SmartMatchContext Context { get; set; }
    }

}
