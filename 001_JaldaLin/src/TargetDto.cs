namespace JaldaLin;

/// <summary>
/// A target as the remote-control API answers it: brightness in percent.
/// </summary>
public class TargetDto
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string NameLocalized { get; set; }
    public TargetTypes Type { get; set; }
    public int Page { get; set; }
    public int Tile { get; set; }
    public bool IsSelected { get; set; }
    public int Brightness { get; set; }
    public string Image { get; set; }

    public static TargetDto FromTarget(ITarget target, string image)
    {
        return new TargetDto
        {
            Id = target.Id,
            Name = target.Name,
            NameLocalized = Localization.Localize(target.Name),
            Type = target.Type,
            Page = target.Page,
            Tile = target.PagePosition,
            IsSelected = target.IsSelected,
            Brightness = BrightnessConvert.DoubleToInt100(target.Submaster),
            Image = image,
        };
    }
}
