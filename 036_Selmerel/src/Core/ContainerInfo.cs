/*
 * Holds the details of one container. The text members start empty instead of null, and the two
 * weight output paths default to fixed locations.
 */
namespace Selmerel.Core;

public class ContainerInfo
{
    public string Name { get; set; } = string.Empty;

    public string ContainerID { get; set; } = string.Empty;

    public string Status { get; set; } = string.Empty;

    public bool IsStopped { get; set; }

    public string Port { get; set; } = string.Empty;

    public VMConnectInfo VMConnectInfo { get; set; } = new();

    public string CreatedAt { get; set; } = string.Empty;

    public bool IsRemovable { get; set; }

    public string ContainerWeightsOutputPath { get; set; } = "/workspace/output";

    public string GlobalWeightsOutputPath { get; set; } = "/home/ubuntu/weights";
}
