/*
 * Turns Docker CLI output into objects. Plain outputs are split on '\n': one ID per line for
 * ParseContainerIds, and comma-separated fields per line for ParseContainerInfo. Inspect output is
 * parsed as a JSON array and flattened into one dictionary per host port binding.
 */
using Selmerel.Core;
using Newtonsoft.Json.Linq;

namespace Selmerel.DataTransfer.Server.Components.LLMSupportComponents;

/// <summary>
/// Matches the objects inside HostConfig.PortBindings in Docker inspect JSON. Only HostPort is read
/// later.
/// </summary>
public class PortBinding
{
    public string HostIp { get; set; } = string.Empty;
    public string HostPort { get; set; } = string.Empty;
}

public static class DockerResponseParser
{
    public static List<string> ParseContainerIds(string result)
    {
        // Empty lines are dropped, but a '\r' at the end of a line would stay part of the ID.
        return new List<string>(result.Split('\n', StringSplitOptions.RemoveEmptyEntries));
    }

    public static List<Dictionary<string, object>> ParsePortBindings(string commandResult)
    {
        var portBindingsList = new List<Dictionary<string, object>>();
        // The input must be a JSON array, as docker inspect prints. Anything else makes
        // JArray.Parse throw.
        var jArray = JArray.Parse(commandResult);

        foreach (JObject jObject in jArray)
        {
            // Containers without port bindings return null here and are skipped. An object with no
            // HostConfig would throw when PortBindings is read.
            var portBindings = jObject?["HostConfig"]!["PortBindings"]?.ToObject<Dictionary<string, List<PortBinding>>>();
            
            if (portBindings != null)
            {
                AddPortBindings(portBindingsList, jObject, portBindings);
            }
        }

        return portBindingsList;
    }

    private static void AddPortBindings(List<Dictionary<string, object>> portBindingsList, JObject jObject, Dictionary<string, List<PortBinding>> portBindings)
    {
        foreach (var binding in portBindings)
        {
            AddPortBinding(portBindingsList, jObject, binding);
        }
    }

    private static void AddPortBinding(List<Dictionary<string, object>> portBindingsList, JObject jObject, KeyValuePair<string, List<PortBinding>> binding)
    {
        if(jObject == null || jObject["Id"] == null) return;
        
        foreach (var portBinding in binding.Value)
        {
            portBindingsList.Add(new Dictionary<string, object>
            {
                { "ContainerID", jObject["Id"].ToString() },
                { "Port", portBinding.HostPort }
            });
        }
    }
    
    /// <summary>
    /// Each non-empty line becomes one ContainerInfo, in output order.
    /// </summary>
    public static List<ContainerInfo> ParseContainerInfo(string commandResult)
    {
        var lines = commandResult.Split('\n', StringSplitOptions.RemoveEmptyEntries);
        var containers = new List<ContainerInfo>();

        foreach (var line in lines)
        {
            var container = CreateContainerInfo(line);
            containers.Add(container);
        }

        return containers;
    }

    private static ContainerInfo CreateContainerInfo(string line)
    {
        // Each line needs at least three comma fields, or the indexing throws. CreatedAt is the
        // last field, so "a,Up,8080,X" gives Port "8080" and CreatedAt "X", while a three-field
        // line uses the same value for both.
        var parts = line.Split(',');
        return new ContainerInfo
        {
            Name = parts[0],
            Status = parts[1],
            Port = parts[2],
            CreatedAt = parts[^1]
        };
    }
}
