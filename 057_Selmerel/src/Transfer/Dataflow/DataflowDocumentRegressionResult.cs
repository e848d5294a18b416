/*
 * Flag enums reporting regression comparison outcomes, one for a single action and one for a whole
 * dataflow document.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Each member is a distinct power of two, so results combine bitwise, e.g. StructureDifferent
    /// | DataDifferent is 6; no member is 0.
    /// </summary>
    [Flags]
    public enum DataflowActionRegressionResultType
    {
        Identical = 1,
        StructureDifferent = 2,
        DataDifferent = 4,
        AddedToCurrent = 8,
        RemovedFromCurrent = 16,
    }

    /// <summary>
    /// Labels come from System.ComponentModel.Description rather than EnumDescription; values
    /// double from 1 to 128, so any mix of the eight results fits in one value.
    /// </summary>
    [Flags]
    public enum DataflowRegressionResultTypes
    {
        [System.ComponentModel.Description("Identical")]
        Identical = 1,
        [System.ComponentModel.Description("Current Result Not Generated")]
        CurrentResultNotGenerated = 2,
        [System.ComponentModel.Description("Baseline Result Not Generated")]
        BaselineResultNotGenerated = 4,
        [System.ComponentModel.Description("Actions Added To Current")]
        ActionsAddedToCurrent = 8,
        [System.ComponentModel.Description("Action Structure Different")]
        ActionStructureDifferent = 16,
        [System.ComponentModel.Description("Different Error Info")]
        DifferentErrorInfo = 32,
        [System.ComponentModel.Description("Action Removed From Current")]
        ActionRemovedFromCurrent = 64,
        [System.ComponentModel.Description("Data Different")]
        DataDifferent = 128,
    }
}
