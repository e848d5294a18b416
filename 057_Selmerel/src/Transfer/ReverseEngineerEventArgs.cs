/*
 * Event arguments that carry a single text message and are marked Serializable.
 */
using Selmerel.Core;
using Selmerel.Transfer.DataModel;
using System;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Metadata;

namespace Selmerel.Transfer
{
	// Common DbAnalyzer Event Args
	[Serializable]
	public class ReverseEngineerEventArgs : EventArgs
	{
		public string Message;
		public ReverseEngineerEventArgs(string message)
		{
			Message = message;
		}
	}
}
