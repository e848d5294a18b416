/*
 * Selects an X12 acknowledgement builder by transaction set code. The factory returns an unstarted
 * 997 or 999 builder and throws TransferException for any other code. EdiAckBuilder.Build instead
 * runs the builder on the input file, also supports TA1, and does nothing for unknown codes.
 */
using System;
using Selmerel.Core;


namespace Selmerel.Transfer
{
	public static class EdiAckBuilderFactory
	{
		public static X12AckBuilderBase Create(EdiAckBuilderOptions options, string outputFilePath)
		{
			switch (options.TransactionSet)
			{
				case "997": return new X12AckBuilder997(options, outputFilePath);
				case "999": return new X12AckBuilder999(options, outputFilePath);
				default:
					throw new TransferException(string.Format(Localization.Localizable.Messages.InvalidAcknowledgementTransactionSetP0.Text, options.TransactionSet), null);
			}
		}
	}

	public class EdiAckBuilder : IAckBuilder
	{
		public void Build(EdiAckBuilderOptions options, string inputFile, string outputFile, IFlowRuntimeContext context, Action<UnhandledErrorEventArgs> func)
		{
			switch (options.TransactionSet)
			{
				case "997":
					using (var ackBuilder = new X12AckBuilder997(options, outputFile) { Context = context })
					{
						// The handler is attached before Build so errors raised while building
						// reach func.
						ackBuilder.UnhandledException += (_, info) => func(info);
						ackBuilder.Build(inputFile);
					}
					break;
				
				case "999":
					using (var ackBuilder = new X12AckBuilder999(options, outputFile) { Context = context })
					{
						ackBuilder.UnhandledException += (_, info) => func(info);
						ackBuilder.Build(inputFile);
					}
					break;
				
				case "TA1":
					// The TA1 builder takes only the reader/writer options and gets the callback
					// as an argument rather than an event.
					var ta1AckBuilder = new X12AckBuilderTA1(options.RwOptions) { Context = context};
					ta1AckBuilder.Build(inputFile, outputFile, func);
					break;
				
				default:
					break;
			}
		}
	}
}
