/*
 * Settings for building an acknowledgement: inbound by default, with transaction status
 * RejectedOnly. TransactionSet selects the 997, 999 or TA1 builder.
 */
using Selmerel.Core;
using Selmerel.Edi;

namespace Selmerel.Transfer
{
	public class EdiAckBuilderOptions
	{
		public string UsageIndicator;
		public bool IsInbound = true;

		public string InterchangeControlNumber;
		public string TransactionSet;
		public EdiReaderWriterOptions RwOptions;
		
		public AckTransactionStatus TransactionStatus = AckTransactionStatus.RejectedOnly;
	}
}
