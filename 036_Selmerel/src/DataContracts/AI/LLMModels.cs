/*
 * Provider-neutral data shapes for LLM work: model info with its supported features, threads,
 * messages, runs, tool outputs, files and fine-tuning jobs. Messages and runs point to their
 * thread through ThreadId, runs also carry an AssistantId, and Status and Role are free-form
 * strings rather than enums. Metadata dictionaries and feature lists start empty rather than null,
 * so callers can add to them without a null check. Other properties have no defaults.
 */
namespace Selmerel.DataContracts.AI;

using System;
using System.Collections.Generic;

public class LLMModelInfo
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public int MaxContextLength { get; set; }
    public List<LLMFeature> SupportedFeatures { get; set; } = new();
}

public class LLMThread
{
    public string Id { get; set; }
    public DateTime CreatedAt { get; set; }
    public Dictionary<string, string> Metadata { get; set; } = new();
}

public class LLMMessage
{
    public string Id { get; set; }
    public string ThreadId { get; set; }
    public string Role { get; set; }
    public string Content { get; set; }
    public DateTime CreatedAt { get; set; }
    public Dictionary<string, string> Metadata { get; set; } = new();
}

public class LLMRun
{
    public string Id { get; set; }
    public string ThreadId { get; set; }
    public string AssistantId { get; set; }
    public string Status { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
    public Dictionary<string, string> Metadata { get; set; } = new();
}

public class LLMToolOutput
{
    public string ToolCallId { get; set; }
    public string Output { get; set; }
}

public class LLMFile
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Purpose { get; set; }
    public long Size { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class LLMFineTuningJob
{
    public string Id { get; set; }
    public string Status { get; set; }
    public string TrainingFileId { get; set; }
    public string ValidationFileId { get; set; }
    public string ResultingModelId { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
}
