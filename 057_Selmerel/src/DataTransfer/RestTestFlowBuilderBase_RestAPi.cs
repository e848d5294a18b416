/*
 * Adds InputText, which the base constructor sets to the wrapped body for POST and PUT.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Selmerel.Localization;

namespace Selmerel.DataTransfer;

partial class RestTestFlowBuilderBase
{
    public string InputText { get; set; }
    }
