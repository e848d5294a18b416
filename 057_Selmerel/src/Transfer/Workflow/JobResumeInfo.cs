/*
 * Serializable holder that pairs a job id with a saved JobStateBase.
 */
using System;
using System.Xml.Serialization;

namespace Selmerel.Transfer.Workflow;

[Serializable]
public class JobResumeInfo
{
    public long JobId { get; set; }
    public JobStateBase JobState { get; set; }
}
