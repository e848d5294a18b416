/*
 * Serializable options for a transfer job: source and destination paths, profile-only mode with
 * its processing step, staging redirection, and an internal single-thread flag.
 */
using System;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Edi;
using Selmerel.Oql;

namespace Selmerel.Transfer.Server;

[Serializable]
public class XferJob
{
#region Properties

	internal bool IsSingleThreaded { get; set; } = false;

	public string SourceFilePath { get; set; }

	public string DestinationFilePath { get; set; }

	public bool ProfileOnly { get; set; }

	public ProcessingStep ProfileOnlyProcessingStep
	{
		get => _ProfileOnlyProcessingStep;
		set => _ProfileOnlyProcessingStep = value;
	}

	/// <summary>
	/// When no step is set, profile-only runs use DestinationValidaton.
	/// </summary>
	private ProcessingStep _ProfileOnlyProcessingStep = ProcessingStep.DestinationValidaton;

	public bool RedirectLocalOutputFilesToStaging { get; set; }
#endregion

}
