/*
 * Describes a named color entry with an id, index fields, a float index color and ColorData.
 */
namespace JaldaLin
{
    public interface IColor
    {
        int Id { get; set; }
        int IsIndex { get; set; }
        int IndexNum { get; set; }
        string Name { get; set; }
        float IndexColor { get; set; }
        ColorData ColorData { get; set; }
    }
}
