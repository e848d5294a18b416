/*
 * Expression text with a description and an active flag.
 */
namespace Selmerel.Transfer
{
	public interface IExpressionText
	{
		string Description { get; set; }

		string ExpressionText { get; set; }

		bool IsActive { get; set; }
	}
}
