/*
 * Three join kinds: natural is 0, inner is 1, outer is 2.
 */
namespace DynamicsCrm
{
  public enum linkType
  {
    natural,
    inner,
    outer,
  }
}
