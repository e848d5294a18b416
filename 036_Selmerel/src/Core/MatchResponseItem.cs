
/*
 * One pairing of a source with a target, with strength and finding stage.
 */
namespace Selmerel.Core
{
     public class MatchResponseItem
    {
        public IMetaElement Source { get; set; } = null!;

        public IMetaElement Target { get; set; } = null!;

        public int MatchStrength { get; set; }

        public MatchStage Stage { get; set; }
    }
}
