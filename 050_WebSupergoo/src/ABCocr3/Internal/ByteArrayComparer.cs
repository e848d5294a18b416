using System;
using System.Collections.Generic;

namespace WebSupergoo.ABCocr3.Internal {
	/// <summary>
	/// This class allows byte arrays to be sortable and useful as keys in a hashtable.
	/// </summary>
	internal sealed class ByteArrayComparer : System.Collections.Generic.IEqualityComparer<byte[]> {

		/// <summary>
		/// Initializes a new instance of the ByteArrayComparer class.
		/// </summary>
		public ByteArrayComparer () {
		}

		/// <summary>
		/// Tests whether two byte arrays are equal.
		/// </summary>
		/// <param name="x">First array to test.</param>
		/// <param name="y">Second array to test.</param>
		/// <returns>True if the arrays are equal and false if they are not.</returns>
		public bool Equals (byte[] x, byte[] y) {
			// Two null references count as equal here.
			if (object.ReferenceEquals (x, y)) {
				return true;
			}
			if (x == null || y == null || x.Length != y.Length) {
				return false;
			}
			for (int i = 0 ; i < x.Length ; i++) {
				if (x[i] != y[i]) {
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Generate a hashcode for the specified byte array.
		/// <seealso cref="System.Object.GetHashCode"/>
		/// </summary>
		/// <param name="x">Array to hash.</param>
		/// <returns>A hashcode for the array.</returns>
		public int GetHashCode (byte[] x) {
			// Starting from the length makes arrays that differ only in trailing zeros hash
			// differently. A null array throws.
			int hashcode = x.Length;
			for (int i = 0 ; i < x.Length ; i++) {
				// This multiplies by 33, then adds each byte and its index. Overflow wraps
				// silently because the code is unchecked by default.
				hashcode = ((hashcode << 5) + hashcode) + x[i] + i;
			}
			return hashcode;
		}
	}
}
