using Selmerel.Core;

namespace Selmerel.Core;

public enum FlowDocumentLinkType
{
    /// <summary>
    /// Normal is 0, so a link runs on success by default.
    /// </summary>
    [EnumDescription("Run on success")] Normal,
    [EnumDescription("Run on error")] Error,
    Loop,
    ConditionalTrue,
    ConditionalFalse,
    [EnumDescription("Run always")] Unconditional,
    [EnumDescription("On Success")]OnSuccess,
    [EnumDescription("Failure")]Failure,
    [EnumDescription("True Decision")]TrueDecision,
    [EnumDescription("Skip")]Skip,
    [EnumDescription("On Certain Status")]OnCertainStatus,
    [EnumDescription("None")]None,
    [EnumDescription("False Decision")]FalseDecision,
    [EnumDescription("Default")]Default,
    [EnumDescription("Data Jump")]DataJump,
    Action,
    DeterminedByRule,
    Common,
    ConditionalNo,
    ConditionalYes,
    Data,
    DataMap,
    ElseIf,
    ErrorSink,
    ErrorSinkLink,
    Execution,
    Failover,
    FalseMap,
    FullMap,
    IfElse,
    InputLink,
    Lookup,
    OutputLink,
    TrueMap,
    UnconditionalLink
}
