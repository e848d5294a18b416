/*
 * Two combining modes: and is 0, or is 1.
 */
namespace DynamicsCrm
{
  public enum filterType
  {
    and,
    or,
  }
}
