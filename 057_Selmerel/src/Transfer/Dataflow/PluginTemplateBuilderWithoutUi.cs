/*
 * Turns plugin types into dataflow templates without any UI. Each type that carries a
 * FlowTemplateNameAttribute becomes a PluginDataflowTemplate, named by that attribute and pointing
 * at the type. AddPluginTemplates then registers that template with the loader unless a template
 * of the same name is already there.
 */
using System;
using System.Collections.Generic;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
    public class PluginTemplateBuilderWithoutUi
    {
        public static void AddPluginTemplates(IEnumerable<Type> types, FlowTemplateLoader loader)
        {
            foreach (var type in types)
            {
                var template = Build(type);
                // The first registration wins: a later type whose name is already present, whether
                // from the loader or from earlier in the list, is skipped.
                if (template != null && !loader.Contains(template.Name))
                    loader.AddItem(template);
            }
        }

        private static IFlowActionTemplate Build(Type type)
        {
            var attribute = GetPluginAttribute(type);
            if (attribute == null)
                return null;

            var template = new PluginDataflowTemplate()
            {
                Name = attribute.Name,
                ItemDataType = type
            };

            return template;
        }

        private static FlowTemplateNameAttribute GetPluginAttribute(Type type)
        {
            // Inherited attributes are not searched (false), and the first matching attribute
            // found is used.
            foreach (var attribute in type.GetCustomAttributes(false))
            {
                FlowTemplateNameAttribute res = attribute as FlowTemplateNameAttribute;

                if (res != null)
                    return res;
            }

            return null;
        }
    }

    [FlowTemplateDoNotLoad]
    public class PluginDataflowTemplate : FlowActionTemplateBase
    {
        /// <summary>
        /// Built without a UI, so it has no editor pages.
        /// </summary>
        public override System.Type[] GetEditorPages() => System.Type.EmptyTypes;
    }
}
