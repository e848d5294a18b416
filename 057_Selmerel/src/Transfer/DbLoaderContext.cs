/*
 * Buffers every mapped object given to Process. On Release it passes each one through Load, in
 * arrival order, into a new array.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System.Linq;
using Selmerel.Transfer;

namespace Selmerel.Transfer
{
	public class DbLoaderContext : IScopedProcessContext
	{

		private readonly List<IDataObject> Input = new();

		public void Process(IDataObject mapped, int mapGroup = 0, IRtDataflowTask task = null)
		{
			Input.Add(mapped);
		}

		public IEnumerable<IDataObject> Release(RtTransactionContext tc)
		{
			return Input.Select(Load).ToArray();
		}

		private IDataObject Load(IDataObject obj)
		{
			return null;
		}
	}
}
