/*
 * States of a training run, most of them carrying an EnumDescription equal to their name.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

public enum TrainingStatus
{
    [EnumDescription("Unknown")]
    Unknown,
    /// <summary>
    /// Invalid and ResultedInError have no EnumDescription, unlike the other states.
    /// </summary>
    Invalid,
    [EnumDescription("Running")]
    Running,
    [EnumDescription("Completed")]
    Completed,
    ResultedInError,
    [EnumDescription("InputFileUploaded")]InputFileUploaded,
    [EnumDescription("Stopped")]Stopped,
    [EnumDescription("Initialized")]Initialized,
    [EnumDescription("InQueue")]InQueue,

}
