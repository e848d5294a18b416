namespace Selmerel.Transfer
{
	public interface ISupportsScope
	{
		/// <summary>
		/// The output count of the scope transformation
		/// </summary>
		ScopedTransformationOutputCount OutputCount { get; }
	}
}
