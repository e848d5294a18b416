/*
 * Base for join resolvers: each one keeps the document it rewrites and resolves one JoinProperties
 * per call.
 */
namespace Selmerel.Transfer.Dataflow
{
    internal abstract class JoinResolverBase
    {
        protected readonly DataflowDocument Document;

        public abstract void Resolve(JoinProperties properties);

        protected JoinResolverBase(DataflowDocument document)
        {
            Document = document;
        }

    }
}
