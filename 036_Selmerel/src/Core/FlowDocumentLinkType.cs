/*
 * Names the kinds of links between steps in a flow document; the described members label when the
 * target step runs, such as on success, on error or always.
 */
using Selmerel.Core;

namespace Selmerel.Core;

public enum FlowDocumentLinkType
{
    [EnumDescription("Run on success")] Normal,
    [EnumDescription("Run on error")] Error,
    Loop,
    ConditionalTrue,
    ConditionalFalse,
    [EnumDescription("Run always")] Unconditional,
    [EnumDescription("On Certain Status")]OnCertainStatus,
    [EnumDescription("Data Jump")]DataJump,
    Action,
    DeterminedByRule,
    Common,
    Data,
    DataMap,
    ErrorSink,
    ErrorSinkLink,
    Execution,
    FalseMap,
    FullMap,
    InputLink,
    Lookup,
    OutputLink,
    TrueMap,
}
