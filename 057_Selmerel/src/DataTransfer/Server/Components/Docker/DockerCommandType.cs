/*
 * Names the Docker container operations; the values are implicit from RunContainer = 0, so
 * reordering the members renumbers them.
 */
using System;

namespace Selmerel.DataTransfer.Server.Components.Docker;

[Serializable]
public enum DockerCommandType
{
    RunContainer,
    StartContainer,
    GetAllContainers,
    GetStoppedContainers,
    InspectContainer,
    FindContainer,
    StopContainer,
    RemoveContainer,
    CopyFilesToContainer,
    CopyFilesToSystem
}
