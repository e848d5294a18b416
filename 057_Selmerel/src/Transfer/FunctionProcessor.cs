/*
 * Runs a configured function over mapped records and hands each result on with the outbound
 * metadata set. FunctionSetProcessor creates its FunctionProcessor in OnInitialize, forwards that
 * processor's unhandled exceptions as its own, and passes close, terminate and dispose down to it.
 * FunctionProcessor resolves method metadata once at initialization, skipping this for metadata
 * functions. It then either invokes the method or reads a metadata value from the first incoming
 * source path. A failed invocation yields a data object carrying the exception message instead of
 * throwing.
 */
using System;
using System.Collections;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
	[Serializable]
	class FunctionSetProcessor : AsyncSetProcessorBase
	{
		readonly DataflowItemDataFunctionMap Map;
		private FunctionProcessor Processor;

		public FunctionSetProcessor(DataflowRuntimeContext context, DataflowItemDataFunctionMap mapper) : base(mapper.Name)
		{
			Map = mapper;
			Context = context;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

			Processor = new FunctionProcessor(Context, Map);
			// Errors raised inside the wrapped processor surface through this processor's own
			// UnhandledException event, so callers need to watch only one source.
			Processor.UnhandledException += (_, info) => RaiseUnhandledException(info);
			Processor.Initialize();
		}

		protected override void OnClose()
		{
			Processor?.Close();
			base.OnClose();
		}

		protected override void OnTerminate()
		{
			Processor?.Terminate();
			base.OnTerminate();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Processor?.Dispose();
			}

			base.Dispose(disposing);
		}

		public override void Process(IDataflowTask task)
		{
			// Processor exists only after OnInitialize has run, so Initialize must come before any
			// call here.
			var data = Processor.RunFunction(task.Mapped);

			if (data == null) 
				return;

			// A single IDataObject result is passed on as one completed task. Any other non-null
			// result must be enumerable, and each element gets outbound metadata through SetMeta
			// before being raised.
			if (data is IDataObject obj)
				RaiseTaskCompleted(obj);
			else
				foreach (var item in (IEnumerable)data)
				{
					var result = Processor.SetMeta(item);
					RaiseTaskCompleted(result);
				}
		}
	}

	[Serializable]
	class FunctionProcessor : SingleTransformationProcessorBase
	{
		private CDataObject _NullObject;
		private IMetaObject InboundMeta;
		private MethodMetaObject MethodMeta;
		private IMetaObject OutbountMeta;
		private object PropertyValue;

		public FunctionProcessor(IFlowRuntimeContext context, DataflowItemDataFunctionMap mapper) : base(context, mapper)
		{
		}

		protected DataflowItemDataFunctionMap Transformation
		{
			get { return (DataflowItemDataFunctionMap)base.Transformation; }
			set { base.Transformation = value; }
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

			// Metadata functions have no method metadata, so MethodMeta stays null for them. The
			// Display reads below then allow for MethodMeta being null.
			if (!MetadataFunctions.IsMetadataFunction(Transformation.Function))
			{
				MethodMeta = NetMetaCache.GetMeta(Transformation.FunctionMeta.MethodInfo);
			}

			// SetMeta returns this one instance for every null result, so all null outputs share
			// the same object.
			_NullObject = new CDataObject(Transformation.OutboundMeta);
			PropertyValue = Transformation.GetPropertiesValue();

			if (Transformation.FunctionMeta.Parameters.Count != 0)
			{
				// InboundMeta and OutbountMeta both take the method's Display metadata. Each stays
				// null when there are no parameters, when the return type is void, or when
				// MethodMeta is null.
				InboundMeta = MethodMeta?.Display;
			}

			if (Transformation.FunctionMeta.ReturnTypeText != "void")
			{
				OutbountMeta = MethodMeta?.Display;
			}
		}

		public override object Process(RecordObject mapped)
		{
			if (MethodMeta != null)
			{
				if (mapped != null)
				{
					mapped.Meta = InboundMeta;
				}
				
				// Without a mapped record, the function gets an object built from the inbound
				// metadata by the context's cache.
				var functionResult = RunFunction(mapped ?? Context.GetFromCacheOrCreate(Transformation.InboundMeta));
				return SetMeta(functionResult);
			}

			if (MetadataFunctions.IsMetadataFunction(Transformation.Function))
			{
				// Only if there's an inbound mapping, we can call the metadata function
				// otherwise output null, because otherwise value is an empty string
				// and it's not distinguishable from a legitimate empty string value
				if (Transformation.SourcePathForIncomingMaps?.Length > 0)
				{
					return MetadataFunctions.GetFunctionValue(Transformation.Function,
						Transformation.SourcePathForIncomingMaps[0].MetaElement);
				}
				else
				{
					return null;
				}
			}

			return null;
		}

		internal object RunFunction(IEditableObject value)
		{
			try
			{
				// A null target means the method is invoked with no instance, and the property
				// values are read again on every call.
				return MethodMeta.Invoke(null, value, Transformation.GetPropertiesValue());
			}
			catch (Exception ex)
			{
				// The error result is built on DisplayMeta. When inbound metadata exists, the
				// input's first referenced item is copied over so the error row can be traced back
				// to its source.
				var result = new CDataObject(Transformation.DisplayMeta);
				if (Transformation.InboundMeta != null)
				{
					result.SetReferenced(value.GetReferenced(0), 0);
				}
				result.Messages.Add(ex.Message);
				return result;
			}
		}

		internal IDataObject SetMeta(object data)
		{
			// SlimDataObject and CDataObject get OutboundMeta assigned. Other types pass through
			// unchanged but must implement IDataObject for the final cast.
			switch (data)
			{
				case null:
					return _NullObject;

				case SlimDataObject obj:
					obj.Meta = Transformation.OutboundMeta;
					break;

				case CDataObject _:
					((CDataObject)data).Meta = Transformation.OutboundMeta;
					break;
			}

			return (IDataObject)data;
		}
		
		private TransferException GetTransferException(string message, Exception ex)
		{
			return new TransferException(message, ex, Name);
		}
		
		private Exception GetInnermostException(Exception ex)
		{
			// Follows the InnerException chain recursively and returns the deepest exception. An
			// exception with no inner one is returned as it is.
			var innerEx = ex;

			if(ex.InnerException != null)
			{
				innerEx = GetInnermostException(ex.InnerException);
			};

			return innerEx;
		}

	}
}
