/*
 * Swaps the quick info tooltip for CustomContentProvider output when the symbol under the pointer
 * resolves to a function, parameter or field. The base provider runs first, and its content stays
 * in place for every other result, including types, and when nothing resolves.
 */
using QuaneniaSoftware.Text.Languages.Python;
using QuaneniaSoftware.Text.Languages.Python.Implementation;
using QuaneniaSoftware.Text.Languages.Python.Resolution;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;

namespace Selmerel.WindowsControls
{
    public class CustomPythonQuickInfoProvider : PythonQuickInfoProvider
    {
        protected override bool OnSessionOpening(IQuickInfoSession session)
        {
            // The base result is discarded, and true is returned in every case, even when nothing
            // resolved.
            base.OnSessionOpening(session);

            var context = (session.Context as IPythonContext);
            var resolverResultSet = context?.Resolve();
            // Only the first resolved result is checked; a context that is not an IPythonContext
            // leaves resolverResultSet null and skips the replacement.
            var isHovering = resolverResultSet != null && resolverResultSet.Results.Count > 0 && (resolverResultSet.Results[0] is IFunctionResolverResult || resolverResultSet.Results[0] is IParameterResolverResult || resolverResultSet.Results[0] is IFieldResolverResult);

            if (isHovering)
            {
                // Provide custom tooltip content for the resolved result
                var content = new CustomContentProvider()
                {
                    Tag = resolverResultSet.Results[0]
                };

                ((session as QuickInfoSession)).Content = content.GetContent(); ;
            }

            return true;
        }
    }
}
