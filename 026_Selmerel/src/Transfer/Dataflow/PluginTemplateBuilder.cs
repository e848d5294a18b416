/*
 * Turns plugin types into flow templates. AddPluginTemplates walks the given types, and Build
 * reads each type's PluginActionAttribute into a PluginDataflowTemplate. The loader receives only
 * templates whose names it does not already hold. PluginDataflowTemplate carries
 * FlowTemplateDoNotLoad and offers a single parameters page.
 */
using Selmerel.Transfer;
using Selmerel.Transfer.Plugin;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class PluginTemplateBuilder
    {
        public static void AddPluginTemplates(IEnumerable<Type> types, FlowTemplateLoader loader)
        {
            foreach (var t in types)
            {
                var flowActionTemplate = Build(t);

                if (flowActionTemplate == null)
                    continue;

                // The first template with a given name wins. Later types with the same template
                // name, or with a name the loader already holds, are skipped without any error.
                if (loader.Contains(flowActionTemplate.Name))
                    continue;

                loader.AddItem(flowActionTemplate);
            }
        }

        private static IFlowActionTemplate Build(Type type)
        {
            var pluginAttribute = GetPluginAttribute(type);
            if (pluginAttribute == null)
                return null;

            return new PluginDataflowTemplate
            {
                Name = pluginAttribute.TemplateName,
                NamePrefix = pluginAttribute.NamePrefix,
                Description = pluginAttribute.Description,
                Category = pluginAttribute.Category,
                TemplateType = pluginAttribute.TemplateType,
                ItemDataType = type,
                Image = IconManager.MissingIconImage
            };
        }

        private static PluginActionAttribute GetPluginAttribute(Type type)
        {
            // Because inherit is false, only attributes declared on the type itself are read. The
            // first PluginActionAttribute found is the one used.
            foreach (var a in type.GetCustomAttributes(false))
            {
                if (a is PluginActionAttribute attr)
                    return attr;
            }

            return null;
        }
    }

    [FlowTemplateDoNotLoad]
    public class PluginDataflowTemplate : FlowActionTemplateBase
    {
        public override Type[] GetEditorPages()
        {
            return [typeof(WizardPagePluginActionParametersWPF)];
        }
    }
}
