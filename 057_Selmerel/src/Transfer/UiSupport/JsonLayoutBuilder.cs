/*
 * Builds a JSON layout from structure gathered by JsonTextMetaBuilder over the configured file
 * under a "Record" root, without the base class's header and sampling steps.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.UiSupport;

public class JsonLayoutBuilder : FileLayoutBuilder
{
    public JsonLayoutBuilder(JsonReaderOptions options) : base(options)
    {
    }

    private JsonReaderOptions ReaderOptions => (JsonReaderOptions)_ReaderOptions;

    public override ILayout Build(IFlowContext context = null!)
    {
        using var reader = CPStreamReader.Create(ReaderOptions.FilePathResolved.UncPath, null);
        var builder = new JsonTextMetaBuilder(reader, "Record", false, true);
        var mo = builder.Build();
        return new JsonLayout(mo) { ReaderOptions = ReaderOptions };
    }
}
