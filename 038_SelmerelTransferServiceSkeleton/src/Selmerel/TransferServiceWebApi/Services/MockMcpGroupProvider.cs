using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;

namespace Selmerel.TransferServiceWebApi.Services
{
    /// <summary>
    /// Mock implementation of IMcpGroupProvider for examples and testing.
    /// This provider demonstrates how to implement custom MCP group discovery
    /// in an OEM-specific manner.
    /// 
    /// IMPORTANT: OEMs must implement their own MCP group provider logic.
    /// This mock is only for demonstration and testing purposes.
    /// </summary>
    public class MockMcpGroupProvider : IMcpGroupProvider
    {
        /// <summary>
        /// Fixed at construction and never changed afterwards, so lookups always see the same three
        /// groups.
        /// </summary>
        private readonly List<IMcpGroup> _groups;

        public MockMcpGroupProvider()
        {
            // Initialize with some sample groups - OEMs can add their own groups here
            _groups = new List<IMcpGroup>
            {
                new MockMcpGroup("default", "Default Group", "The default MCP server group"),
                new MockMcpGroup("group", "Sample Group 1", "First sample group with basic tools"),
                new MockMcpGroup("group2", "Sample Group 2", "Second sample group with advanced tools")
            };
        }

        /// <summary>
        /// Gets all available MCP groups from this mock provider.
        /// </summary>
        public IEnumerable<IMcpGroup> GetAllMcpGroups(IServerComponentHost host)
        {
            // Return all groups that are currently active/available
            return _groups.Where(p => p.IsActive);
        }


        /// <summary>
        /// Gets a specific MCP group by its unique name.
        /// </summary>
        public IMcpGroup GetMcpGroup(string groupName, IServerComponentHost host)
        {
            // Matching ignores case, so "Group2" finds "group2"; an inactive or unknown name
            // returns null.
            return _groups.FirstOrDefault(p => 
                string.Equals(p.Name, groupName, StringComparison.OrdinalIgnoreCase) && 
                p.IsActive);
        }

        /// <summary>
        /// Unlike the other lookups, this one neither checks IsActive nor ignores case, and it
        /// throws if no group is named exactly "default".
        /// </summary>
        public IMcpGroup GetDefaultGroup()
        {
            // Return the default group, we do not need host since this never calls any db.
            return _groups.First(p => p.Name == "default");
        }
    }

    /// <summary>
    /// Mock implementation of IMcpGroup for examples and testing.
    /// </summary>
    internal class MockMcpGroup : IMcpGroup
    {
        public string Name { get; }
        public string DisplayName { get; }
        public string Description { get; }
        /// <summary>
        /// Every mock group is always active, so the IsActive filters in the provider never exclude
        /// one.
        /// </summary>
        public bool IsActive => true;

        public MockMcpGroup(string GroupName, string displayName, string description)
        {
            // Null arguments are rejected at once, so Name, DisplayName and Description are never
            // null afterwards.
            Name = GroupName ?? throw new ArgumentNullException(nameof(GroupName));
            DisplayName = displayName ?? throw new ArgumentNullException(nameof(displayName));
            Description = description ?? throw new ArgumentNullException(nameof(description));
        }

        /// <summary>
        /// Gets available tools/functions for this group.
        /// This is a mock implementation - OEMs should implement their own logic.
        /// </summary>
        public System.Threading.Tasks.Task<IEnumerable<FunctionDefinition>> GetAvailableToolsAsync()
        {
            var tools = new List<FunctionDefinition>
            {
                new FunctionDefinition
                {
                    // Tool names carry the group name as a prefix, for example "group2_get_info",
                    // so names stay distinct across groups.
                    Name = $"{Name}_get_info",
                    Description = $"Get information about {DisplayName}",
                    Parameters = new List<FunctionParameter>()
                },
                new FunctionDefinition
                {
                    Name = $"{Name}_list_items",
                    Description = $"List items in {DisplayName}",
                    Parameters = new List<FunctionParameter>
                    {
                        new FunctionParameter
                        {
                            // The parameter's Value holds a description of the filter, not a real
                            // filter.
                            Name = "filter",
                            Value = "optional filter criteria"
                        }
                    }
                }
            };

            // The result is already complete, so a finished task is returned without any
            // asynchronous work.
            return System.Threading.Tasks.Task.FromResult<IEnumerable<FunctionDefinition>>(tools);
        }

        /// <summary>
        /// Executes a tool/function for this group.
        /// This is a mock implementation - OEMs should implement their own logic.
        /// </summary>
        public System.Threading.Tasks.Task<McpToolResponse> ExecuteToolAsync(FunctionDefinition function)
        {
            // Mock implementation - OEMs should replace this with actual tool execution
            var response = function.Name switch
            {
                var name when name.EndsWith("_get_info") => new McpToolResponse
                {
                    Result = $"Information for {DisplayName}: {Description}",
                    Success = true
                },
                var name when name.EndsWith("_list_items") => new McpToolResponse
                {
                    Result = $"Items in {DisplayName}: [item1, item2, item3]",
                    Success = true
                },
                _ => new McpToolResponse
                {
                    Result = $"Unknown function: {function.Name}",
                    Success = false,
                    ErrorMessage = "Function not implemented"
                }
            };

            // Dispatch uses only the name's suffix and does not check the group prefix, so
            // "default_get_info" sent to "group2" still succeeds with group2's data. Names with
            // other suffixes return Success false rather than throwing.
            return System.Threading.Tasks.Task.FromResult(response);
        }
    }
}
