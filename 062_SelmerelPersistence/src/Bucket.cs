/*
 * Fixed-size byte buffers passed through a lock-guarded queue whose Remove polls every 10 ms until
 * a bucket is available or Done is set, then returns null.
 */
using System.Collections.Generic;
using System.Threading;

namespace Selmerel.Persistence
{
	internal class Bucket
	{
		public Bucket(int bufferSizeInKBytes)
		{
			// Size is in kilobytes: 64 gives 65,536 bytes.
			Bytes = new byte[1024 * bufferSizeInKBytes];
		}

		public byte[] Bytes { get; set; }
		public int Count { get; set; }
		public bool IsLastBucket { get; set; }
	}

	internal class BucketQueue : Queue<Bucket>
	{
		private readonly object _Locker = new object();
		public bool Done { get; set; }

		public void Add(Bucket bucket)
		{
			lock (_Locker)
				Enqueue(bucket);
		}

		public Bucket Remove()
		{
			while (!Done)
			{
				lock (_Locker)
				{
					if (Count != 0)
						return Dequeue();
				}

				Thread.Sleep(10);
			}

			return null;
		}
	}
}
