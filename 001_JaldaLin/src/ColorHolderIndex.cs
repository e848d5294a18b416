namespace JaldaLin;

/// <summary>
/// The colour slots of a program, as the index that GetColor and SetColor take: three effect
/// colours, then the superset colour (params 12 to 23, three per slot).
/// </summary>
public enum ColorHolderIndex
{
    Color1 = 0,
    Color2 = 1,
    Color3 = 2,
    SuperSet = 3,
}
