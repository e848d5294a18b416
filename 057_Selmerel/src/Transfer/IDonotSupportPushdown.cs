namespace Selmerel.Transfer
{
	/// <summary>
	/// Marks a flow item whose work cannot be pushed down to the database; its action is flagged
	/// DoNotPushdown.
	/// </summary>
	public interface IDonotSupportPushdown
	{
	}
}
