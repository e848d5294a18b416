/*
 * Lists the database connection names from the designer's document context for a connection-name
 * selector, sorted and preceded by an empty-string entry.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal sealed class DbConnectionValueTypeStrategy : IPropertyEditorItemSourceStrategy
    {
        public DbConnectionValueTypeStrategy(DesignerContext designerContext)
        {
            DesignerContext = designerContext;
        }

        public DesignerContext? DesignerContext { get; }

        public bool CanHandle(ParameterValueType valueType)
        {
            return valueType == ParameterValueType.DbConnectionName;
        }

        public IEnumerable GetItemSource(ParameterPropertyInfo parameter, object dataObject)
        {
            // When DesignerContext is null, this chain yields null and the next line substitutes
            // an empty sequence, so the result is then the single empty entry.
            IEnumerable<string>? dbConnections = DesignerContext?.DocumentContext.DbConnections.Keys
                .OfType<object>()
                .Select(item => item.ToString())
                .OrderBy(item => item);
        
            return new[] { string.Empty }.Concat(dbConnections ?? Enumerable.Empty<string>());
        }
    }
}
