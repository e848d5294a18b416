/*
 * Carries one resolution request: the expression to resolve, fixed at construction and changeable
 * only internally, plus a settable Python context and source module path.
 */
#pragma warning disable 436


namespace QuaneniaSoftware.Text.Languages.Python.Resolution.Implementation
{
    public class ResolverRequest : IResolverRequest
    {
        public ResolverRequest(Ast.Implementation.Expression expression)
        {
            Expression = expression;
        }

        public IPythonContext Context { get; set; }

        public Ast.Implementation.Expression Expression { get; internal set; }

        public string SourceModulePath { get; set; }
    }
}
