/*
 * A single X12 acknowledgement option that is copied into reader/writer options. Verify checks
 * nothing, and ToString is empty so the expandable row shows no summary.
 */
using Selmerel.Core;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Selmerel.Edi
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class X12AcknowledgementSettings
	{
		public bool GenerateAk2OrIk2ForAcceptedTransactionSets { get; set; }

		public void SetOptions(EdiReaderWriterOptions options)
		{
			options.AddAcceptedTransactionsInFunctionalAcknowledgement = GenerateAk2OrIk2ForAcceptedTransactionSets;
		}

		public void Verify(VerificationContext context)
		{
		}

		public override string ToString()
		{
			return "";
		}

	}
}
