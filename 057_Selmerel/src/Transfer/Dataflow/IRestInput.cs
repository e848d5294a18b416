/*
 * Read-only view of a REST input: outbound meta, request format, input layout, parameters and
 * request body flags.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public interface IRestInput
{
    IMetaObject OutboundMeta { get; }
    RestFormatType RequestFormat { get; }
    BaseLayout InputLayout { get; }
    bool DoNotOverrideDefaults { get; }
    RecordLayout Parameters { get; }
    bool HasRequestBody { get; }
    bool RequestBodyRequired { get; }
}
