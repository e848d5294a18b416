/*
 * Pairs each AI builder state with a localized message and a step number for progress display. The
 * table is a public, static, mutable dictionary shared by every caller. Indexing it with a state
 * it lacks throws KeyNotFoundException.
 */
using System.Collections.Generic;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor.Api_Browser;

public class CapiBuilderProgress
{
    public string Message { get; set; } = string.Empty;
    /// <summary>
    /// Position of the state in the sequence, for example 4 for CurlCommands.
    /// </summary>
    public int Step { get; set; }

    public CapiBuilderProgress(string message, int step)
    {
        Message = message;
        Step = step;
    }
}

public class CapiBuilderStateMapping
{
    /// <summary>
    /// Maps each builder state to a message and a step from 1 to 6. For example,
    /// Parsing is step 5 of 6.
    /// </summary>
    public static Dictionary<CapiBuilderState, CapiBuilderProgress> stateMapping =
        new()
        {
            {
                CapiBuilderState.Initialization,
                new CapiBuilderProgress(Strings.CapiBuilderAIInitialization,
                    1)
            },
            {
                CapiBuilderState.BaseUrl,
                new CapiBuilderProgress(Strings.CapiBuilderAIRetrievingBaseUrl
                    , 2)
            },
            {
                CapiBuilderState.ApiCategories,
                new CapiBuilderProgress(Strings.CapiBuilderAIRetrievingCategories
                    , 3)
            },
            {
                CapiBuilderState.CurlCommands,
                new CapiBuilderProgress(
                    Strings.CapiBuilderAIRetrievingCurlCommands, 4)
            },
            {
                CapiBuilderState.Parsing,
                new CapiBuilderProgress(
                    Strings.CapiBuilderAIParsingCurlCommands, 5)
            },
            {
                CapiBuilderState.Finished,
                new CapiBuilderProgress(Strings.CapiBuilderAIFinished, 6)
            },
        };
}
