/*
 * Exposes read-only request-side REST settings: outbound metadata, request format, input and
 * parameter layouts, whether defaults may be overridden, and whether a request body is present or
 * required.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST;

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
