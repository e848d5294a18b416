using System;
using Selmerel.Bootstrap;
using Selmerel.Core;
using Selmerel.Core.Log;
using Selmerel.DataContracts;
using Selmerel.Edi;
using Selmerel.Edi.Controls;
using Selmerel.Edi.Logic;
using Selmerel.Edi.Queries.EdiSql;
using Selmerel.Edi.Queries.EdiSql.EdiSqlExpressionBuilder;
using Selmerel.Edi.Serialization;
using Selmerel.Edi.Utility;
using Selmerel.Legacy;
using Selmerel.Oql;
using Selmerel.Scripting;
using Selmerel.Transfer.DataPipelineEndpointExtension;
using Selmerel.Transfer.Enums;
using Selmerel.Transfer.Formatter.DestinationWriter;
using Selmerel.Transfer.Formatter.Interface;
using Selmerel.Transfer.JobGroupThrottler;
using Selmerel.Transfer.Models;
using Selmerel.Translate;

namespace Selmerel.Transfer.Server;

/// <summary>
/// Settings for one transfer job; marked serializable so instances can be copied or stored as a
/// whole.
/// </summary>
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
	/// Defaults to destination validation, so profile-only runs stop there unless a caller picks
	/// another step.
	/// </summary>
	private ProcessingStep _ProfileOnlyProcessingStep = ProcessingStep.DestinationValidaton;

	public bool RedirectLocalOutputFilesToStaging { get; set; }
#endregion

}
