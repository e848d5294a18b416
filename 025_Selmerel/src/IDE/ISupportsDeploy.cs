/*
 * Optional capability for documents that can be deployed.
 */
namespace Selmerel.IDE
{
    public interface ISupportsDeploy
    {
        void Deploy();
    }
}
