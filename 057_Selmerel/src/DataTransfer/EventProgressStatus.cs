/*
 * Progress states for an event. Each state's EnumMember value equals its name, so serializers
 * honoring the attribute write these exact strings.
 */
using System.Runtime.Serialization;

namespace Selmerel.DataTransfer;

public enum EventProgressStatus
{
    [EnumMember(Value = "Completed")]
    Completed,

    [EnumMember(Value = "Running")]
    Running,

    [EnumMember(Value = "Failed")]
    Failed,

    [EnumMember(Value = "Queued")]
    Queued
}
