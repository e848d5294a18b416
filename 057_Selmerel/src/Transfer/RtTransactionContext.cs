/*
 * Holds per-run state for one dataflow chain: a scoped process context per chain item keyed by
 * item name, a connection cache, and input and output objects. The constructor gives scoped
 * processors their own CreateContext result and readers a plain ScopedProcessorContext; other
 * items get a context only if one is set through the indexer. Disposing, or CloseAllConnections,
 * disposes the connection cache. GetAllMessages gathers log messages from contexts that are
 * ScopedProcessorContext, and GetAllErrors regroups them as error infos per item name.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Selmerel.Transfer
{
	public class RtTransactionContext : DisposableBase
	{
		readonly RtConnectionCache ConnectionCache = new RtConnectionCache();
		readonly Dictionary<string, IScopedProcessContext> ProcessContexts = new Dictionary<string, IScopedProcessContext>();

		internal RtTransactionContext(DocumentInstance instance, DataflowChain chain)
		{
			foreach (DataflowChainItemBase item in chain.AllItems)
			{
				// Items with the same name share one entry, and the last item processed sets it.
				if (item.Processor is IScopedProcessor scoped)
					ProcessContexts[item.Name] = scoped.CreateContext();
				else if (item.Processor is IReader)
					ProcessContexts[item.Name] = new ScopedProcessorContext();
			}
		}

		public IScopedProcessContext this[string name]
		{
			// Throws KeyNotFoundException for an item that has no context, such as a processor
			// that is neither scoped nor a reader.
			get => ProcessContexts[name];
			set => ProcessContexts[name] = value;
		}

		public IDbConnection GetConnection(DatabaseInfo dbInfo)
		{
			return ConnectionCache.GetConnection(dbInfo);
		}

		/// <summary>
		/// Closes all connections
		/// </summary>
		public void CloseAllConnections()
		{
			ConnectionCache.Dispose();
		}

		protected override void Dispose(bool disposing)
		{
			ConnectionCache.Dispose();
			base.Dispose(disposing);
		}

		public object InputObject  { get; set; }
		public object OutputObject { get; set; }
		
		public Dictionary<string, List<ErrorInfo>> GetAllErrors()
		{
			var messages = GetAllMessages();
			var processorErrors = new Dictionary<string, List<ErrorInfo>>();
			foreach (var message in messages)
			{
				// Keys come from a dictionary and are therefore unique, so each item gets exactly
				// one list.
				if (!processorErrors.ContainsKey(message.Key))
				{
					processorErrors.Add(message.Key, new List<ErrorInfo>());
				}
				
				var errors = processorErrors[message.Key];
				foreach (var error in message.Value)
				{
					errors.Add(error.ErrorInfo);
				}
			}
			
			return processorErrors;
		}
		
		public Dictionary<string, List<LogMessageInfo>> GetAllMessages()
		{
			// Contexts of any other type are skipped, so their messages appear in neither result.
			return ProcessContexts
				.Where(p => p.Value is ScopedProcessorContext)
				.ToDictionary(c => c.Key, c => ((ScopedProcessorContext)c.Value).GetErrorInfo().ToList());
		}
	}
}
