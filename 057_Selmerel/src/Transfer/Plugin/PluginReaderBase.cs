/*
 * Base for plugin readers; subclasses supply Read and a processor name.
 */
namespace Selmerel.Transfer.Plugin;

public abstract class PluginReaderBase : ProcessorBase ,IObjectReader
{
    public abstract object Read();

    public PluginReaderBase(string name) : base(name)
    {
    }
}
