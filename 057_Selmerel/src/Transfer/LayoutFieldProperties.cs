using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Holds the find and replace settings used when changing the type, length and scale of several
	/// selected layout fields at once. The length and scale replacements apply only when their
	/// Change flags are set.
	/// </summary>
	public class LayoutFieldProperties
	{
		/// <summary>
		/// Gets or sets the current dbType of the selected fields.
		/// </summary>
		/// <value>The current DBType.</value>
		public DataType CurrentDataType { get; set; }

		/// <summary>
		/// Gets or sets the current dbType of the selected fields.
		/// </summary>
		/// <value>The current DBType.</value>
		public string CurrentDBType { get; set; }

		/// <summary>
		/// Gets or sets the new dbType of the selected fields.
		/// </summary>
		/// <value>The dbType.</value>
		public DataType ReplaceWithDataType { get; set; }

		/// <summary>
		/// Gets or sets the new dbType of the selected fields.
		/// </summary>
		/// <value>The dbType.</value>
		public string ReplaceWithDBType { get; set; }

		/// <summary>
		/// Gets or sets a boolean value to determine whether to change the length value or not.
		/// </summary>
		/// <value><c>true</c> if [change length]; otherwise, <c>false</c>.</value>
		public bool ChangeLength { get; set; }

		/// <summary>
		/// Gets or sets a boolean value to determine whether to change the scale value or not.
		/// </summary>
		/// <value><c>true</c> if [change scale]; otherwise, <c>false</c>.</value>
		public bool ChangeScale { get; set; }

		/// <summary>
		/// Gets or sets the current length of the selected fields.
		/// </summary>
		/// <value>The length.</value>
		public long CurrentLength { get; set; }

		/// <summary>
		/// Gets or sets the new length of the selected fields.
		/// </summary>
		/// <value>The length.</value>
		public long ReplaceWithLength { get; set; }

		/// <summary>
		/// Gets or sets the current scale of the selected fields.
		/// </summary>
		/// <value>The scale.</value>
		public int CurrentScale { get; set; }

		/// <summary>
		/// Gets or sets the new scale of the selected fields.
		/// </summary>
		/// <value>The scale.</value>
		public int ReplaceWithScale { get; set; }
	}
}
