/*
 * Works out tile grid size for two shared screens, Programs and Targets, from tile size and
 * orientation: 3x4 portrait and 4x3 landscape, growing to 4x6 and 6x4 with small tiles, matching
 * the constants. SetSmallTiles changes both instances and the saved preference together, while
 * Landscape stays per instance.
 */
namespace JaldaLin
{
  public class GridConfiguration
  {
    public bool SmallTiles { get; set; }
    public bool Landscape { get; set; }

    public int Columns
    {
      get
      {
        var normal = SmallTiles ? 4 : 3;
        var landscape = SmallTiles ? 6 : 4;
        return Landscape ? landscape : normal;
      }
    }

    public int Rows
    {
      get
      {
        var normal = SmallTiles ? 6 : 4;
        var landscape = SmallTiles ? 4 : 3;
        return Landscape ? landscape : normal;
      }
    }

    /// <summary>
    /// 12 cells at normal size and 24 with small tiles, in either orientation.
    /// </summary>
    public int CellsCount => Columns * Rows;

    public const int PortraitColumns = 3;
    public const int PortraitRows = 4;
    public const int LandscapeColumns = 4;
    public const int LandscapeRows = 3;
    public const int DoublePortraitColumns = 4;
    public const int DoublePortraitRows = 6;
    public const int DoubleLandscapeColumns = 6;
    public const int DoubleLandscapeRows = 4;

    public static void SetSmallTiles(bool value)
    {
      SelmerelPref.small_tiles = Programs.SmallTiles = Targets.SmallTiles = value;
    }

    public static GridConfiguration Programs { get; }
    public static GridConfiguration Targets { get; }

    static GridConfiguration()
    {
      Programs = new GridConfiguration();
      Targets = new GridConfiguration();
    }
  }
}
