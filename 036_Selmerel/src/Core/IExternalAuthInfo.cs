/*
 * Holds a single read-write switch that turns external authentication on or off.
 */
namespace Selmerel.Core
{
    public interface IExternalAuthInfo
    {
        bool Enabled { get; set; }
    }
}
