/*
 * Collects mapped records in an aggregate map processor and returns its aggregated rows at
 * release. The processor is built and initialized in the constructor, fed through Process and
 * disposed in Release.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System.Linq;

namespace Selmerel.Transfer
{
	internal class AggregateProcessorContext : IScopedProcessContext
	{

		private readonly FlowAggregateMapProcessorImp
			_Processor;

		public AggregateProcessorContext(DataflowItemDataAggregate aggregate,
			IFlowRuntimeContext context)
		{
			_Processor =
				new FlowAggregateMapProcessorImp(
					aggregate.Layout as AggregateMapperLayout,
					aggregate.IsCaseSensitive, context);
				_Processor.UnhandledException += (sender, args) =>
				{

				};
			_Processor.Initialize();
		}

		public void Process(IDataObject mapped, int mapGroup = 0, IRtDataflowTask task = null)
		{
			// Each incoming object must be a RecordObject, since any other type fails this cast.
			_Processor.Add((RecordObject)mapped);	
		}

		public IEnumerable<IDataObject> Release(RtTransactionContext tc)
		{
			// ToArray reads all rows before Dispose runs, so the returned sequence does not depend
			// on the processor's cache afterward.
			var results = _Processor.CachedRecords.Select(record => record.GetRecord()).ToArray();
			_Processor.Dispose();
			// Errors recorded during aggregation come to light only here, after disposal, as the
			// built exception.
			if (_Processor.ErrorInfo != null)
				throw _Processor.ErrorInfo.BuildException();

			return results;
		}
	}
}
