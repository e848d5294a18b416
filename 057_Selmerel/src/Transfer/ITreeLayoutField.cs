/*
 * Gets or sets the path of a field in a tree layout.
 */
namespace Selmerel.Transfer
{
	public interface ITreeLayoutField
	{
		string FieldPath { get; set; }
	}
}
