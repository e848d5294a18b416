// Stand-in for the Grammatica runtime (see the project file): one element of a production alternative,
// a token or a production reference repeated from MinCount to MaxCount times (-1: no upper limit).
namespace PerCederberg.Grammatica.Runtime
{
    public class ProductionPatternElement
    {
        public ProductionPatternElement(bool isToken, int id, int min, int max)
        {
            IsToken = isToken;
            Id = id;
            MinCount = min;
            MaxCount = max;
        }

        public bool IsToken { get; }

        public int Id { get; }

        public int MinCount { get; }

        public int MaxCount { get; }
    }
}
