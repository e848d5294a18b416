namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Early-bound class of the 'transformationparametermapping' entity, keyed by its logical name.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("transformationparametermapping")]
	public partial class TransformationParameterMapping : Microsoft.Xrm.Sdk.Entity
	{
		public const string EntityLogicalName = "transformationparametermapping";

		public TransformationParameterMapping() :
				base(EntityLogicalName)
		{
		}
	}
}
