/*
 * Two flags for adding or deleting fields in subsequent objects.
 */
namespace Selmerel.Transfer
{
	public class DynamicLayoutOptions
	{
		public bool DeleteFieldsInSubsequentObjects {get; set;}
		public bool AddFieldsInSubsequentObjects {get; set;}
	}
}
