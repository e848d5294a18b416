namespace Selmerel.Transfer
{
	/// <summary>
	/// Designates how a feature will generate its values when applicable
	/// </summary>
	public enum GenerationMethod
	{
        /// <summary>
        /// Pretty self explanatory, generates values in the order they are encountered
        /// </summary>
		NextSequentialValue,

        /// <summary>
        /// Generates values according to a provided Expression
        /// </summary>
		Expression
	}
}
