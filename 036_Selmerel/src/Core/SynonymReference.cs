/*
 * Links a synonym to its position in its group's insertion order.
 */
namespace Selmerel.Core
{
    public class SynonymReference
    {
        public int Order { get; set; }
        public Synonym Synonym { get; set; } = null!;
    }
}
