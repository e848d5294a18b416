
/*
 * Input to the matcher: the source elements and target elements to pair.
 */
namespace Selmerel.Core
{
    public class MatchRequest
    {
        public IMetaElement[] Sources { get; set; } = null!;
        public IMetaElement[] Targets { get; set; } = null!;
    }
}
