/*
 * How a flow handles failure, defaulting to Halt, and what to do when keys differ, defaulting to
 * Error, whose members carry Parameterize text indexes.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;

namespace Selmerel.Transfer.Workflow
{
    public enum FlowFailureAction
    {
        Halt,
        Continue
    }

    public enum ActionWhenKeysAreDifferent
    {
        [Parameterize((TextIndex)252)]
        Error,
        [Parameterize((TextIndex)253)]
        UseSourceKey,
        [Parameterize((TextIndex)254)]
        UseTargetKey
    }
}
