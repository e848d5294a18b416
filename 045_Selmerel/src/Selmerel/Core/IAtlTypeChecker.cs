/*
 * Contract for a type checker that hands out an IAtlIntellisenseContext.
 */
namespace Selmerel.Core
{
    public interface IAtlTypeChecker
    {
        IAtlIntellisenseContext GetIntellisenseContext();
    }
}
