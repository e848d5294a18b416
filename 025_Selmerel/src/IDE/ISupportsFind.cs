/*
 * Optional capability for documents that offer a find action.
 */
namespace Selmerel.IDE
{
    public interface ISupportsFind
    {
        void Find();
    }
}
