/*
 * Models a named schema sequence, recording only its starting value.
 */
namespace Selmerel.Core
{
	public class SchemaSequence : SchemaItem
	{
		/// <summary>
		/// Defaults to 1 when not set.
		/// </summary>
		public int StartAt = 1;

	}
}
