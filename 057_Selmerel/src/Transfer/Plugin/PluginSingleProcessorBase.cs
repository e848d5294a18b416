/*
 * Base for plugin processors that turn each input value into one result.
 */
namespace Selmerel.Transfer.Plugin;

public abstract class PluginSingleProcessorBase : ProcessorBase, IObjectSingleProcessor
{
    public abstract object Process(object value);

    protected PluginSingleProcessorBase()
    {
    }
}
