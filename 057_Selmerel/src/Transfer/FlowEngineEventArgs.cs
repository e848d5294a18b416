/*
 * Event data for a flow engine, carrying verification errors, the engine and error info.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	class FlowEngineEventArgs : EventArgs
	{
		public VerificationMessageList VerificationErrors { get; } = new VerificationMessageList();

		/// <summary>
		/// Replaces the default empty list with the caller's list instead of copying into it.
		/// </summary>
		public FlowEngineEventArgs(VerificationMessageList errors)
		{
			VerificationErrors = errors;
		}

		public FlowEngineEventArgs()
		{
		}

		public IFlowEngine Engine { get; set; }
		public ErrorInfo ErrorInfo { get; init; }
	}

}
