/*
 * Holds two integer constants: Source is 0 and System is 1.
 */
namespace DynamicsCrm.Ado.Net
{
  public static class LookUpSourceType
  {
    public const int Source = 0;
    public const int System = 1;
  }
}
