/*
 * Reads a blob by its key, either into a stream or into a byte buffer.
 */
using System.IO;

namespace Selmerel.Core
{
	public interface IBlobKeeper
	{
		void Retrieve(BlobKey key, Stream writer);
		void Retrieve(BlobKey key, byte[] buffer, int startOffset, long length);
	}
}
