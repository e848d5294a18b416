using System.IO;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public static class RecordObjectExtension
	{
		/// <summary>
		/// Converts the <see cref="RecordObject"/> to <see cref="Record"/> with the given layout.
		/// </summary>
		/// <param name="obj">RecordObject to convert</param>
		/// <param name="layout">The layout to apply to the <see cref="RecordObject"/></param>
		/// <returns>New instance of <see cref="Record"/> with the given layout</returns>
		public static Record ConvertToRecord(this RecordObject obj, ILayout layout)
		{
			// An existing Record is returned as is, so the given layout is ignored and no copy is
			// made.
			return obj is Record existingRecord ? existingRecord : new Record(layout, obj);
		}

		/// <summary>
		/// Returns the <see cref="RecordObject"/> as a byte array.
		/// </summary>
		/// <param name="obj">RecordObject to return the value for</param>
		/// <returns>Byte array containing the fields of the given <see cref="RecordObject"/>.</returns>
		public static byte[] GetByteArray(this RecordObject obj)
		{
			byte[] byteArray;

			using (MemoryStream stream = new MemoryStream())
			{
				// Without leaveOpen, closing the writer closes the stream as well; ToArray still
				// works on a closed MemoryStream.
				using (BinaryWriter writer = new BinaryWriter(stream, ArraySerializer.DefaultEncoding))
				{
					obj.WriteData(writer);
					// Close flushes buffered bytes before the stream contents are copied out.
					writer.Close();
				}

				byteArray = stream.ToArray();
			}
			return byteArray;
		}
	}
}
