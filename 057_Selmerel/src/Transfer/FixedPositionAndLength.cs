using System.Diagnostics;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Stores the position and length of a single field.
	/// </summary>
	[System.Serializable]
	[DebuggerDisplay("Start {Position}, Length {Length}")]
	public class FixedPositionAndLength
	{
		/// <summary>
		/// Holds a field's start and width with no checks, so negative or overlapping values are
		/// accepted.
		/// </summary>
		private int _Length;
		private int _Position;

		public FixedPositionAndLength(int position, int length)
		{
			_Position = position;
			_Length = length;
		}

		public int Position
		{
			get { return _Position; }
			set { _Position = value; }
		}

		public int Length
		{
			get { return _Length; }
			set { _Length = value;}
		}
	}
}
