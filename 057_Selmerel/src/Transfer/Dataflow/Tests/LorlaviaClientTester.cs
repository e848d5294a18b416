/*
 * Base constructor that fills the global function, item-data and flow-template registries before a
 * derived test runs.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer.Dataflow.Tests
{
    public abstract class LorlaviaClientTester : BaseTester
    {
        protected LorlaviaClientTester() 
        {
            JaldaLinContext.Functions = new FunctionManager();
            ItemDataLoaderProvider.Load();
            FlowTemplateLoader.Instance.Load();
            FlowTemplateLoader.Instance.Load();

            // This runs last because it reads the item-data types and the templates that were
            // loaded above.
            PluginTemplateBuilderWithoutUi.AddPluginTemplates(ItemDataManager.Instance.Types, FlowTemplateLoader.Instance);
        }
    }
}
