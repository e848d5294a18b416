/*
 * Receives the Server.Job context an implementer needs.
 */
namespace Selmerel.Transfer
{
    public interface IRequireJobContext
    {
        void InitializeJobContext(Server.Job jobContext);
    }
}
