/*
 * Three match modes, Equals, Contains and DoesNotContain, numbered 0 to 2.
 */
namespace Selmerel.WindowsControls
{
    public enum FilterType { Equals, Contains, DoesNotContain }
}
