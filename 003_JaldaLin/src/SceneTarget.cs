/*
 * Pairs a target with two scene flags: submaster present and linked tile.
 */
namespace JaldaLin
{
  public class SceneTarget
  {
    public ITarget Target;
    public bool HasSubmaster;
    public bool LinkedTile;
  }
}
