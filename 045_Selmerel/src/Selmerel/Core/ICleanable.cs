/*
 * Single-method contract for objects that can be asked to Clean.
 */
namespace Selmerel.Core
{
    public interface ICleanable
    {
        void Clean();
    }
}
