/*
 * Strategy that supplies item lists to a property editor for the parameter value types it can
 * handle.
 */
using System.Collections;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IPropertyEditorItemSourceStrategy
    {
        bool CanHandle(ParameterValueType valueType);
        IEnumerable GetItemSource(ParameterPropertyInfo parameter, object dataObject);
        /// <summary>
        /// Implementers without a designer context can rely on this default, which is null.
        /// </summary>
        DesignerContext DesignerContext => null;
    }
}
