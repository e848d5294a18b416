/*
 * Feeds a delimited reader from an in-memory sequence of strings, one element per ReadLine call,
 * with null once the sequence runs out; Open only sets the open flag and header options.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	internal class DelimitedListReader : DelimitedReader
	{
		private readonly IEnumerator<string> Enumerator;

		public DelimitedListReader(IEnumerable<string> lines, DelimitedReaderOptions options) : base(options)
		{
			Enumerator = lines.GetEnumerator();
		}

		internal override string ReadLine()
		{
			if (!Enumerator.MoveNext())
			{
				return null;
			}
			return Enumerator.Current;
		}

		public override void Open()
		{
            _IsOpen = true;
			this.SetupForHeaderMatchingOptions();
		}
	}
}
