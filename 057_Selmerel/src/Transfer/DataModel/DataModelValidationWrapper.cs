/*
 * Runs data model validation as a background task: StartTask passes the flow context and the
 * stored validation context to ModelDataValidator.Validate, which performs the whole validation
 * pass.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;


namespace Selmerel.Transfer.DataModel
{
	internal class DataModelValidationWrapper : BackgroundTaskImpBase
	{
		private readonly DataModelIntegrityValidationContext _validationContext;
		public DataModelValidationWrapper(IFlowRuntimeContext context, DataModelIntegrityValidationContext validationContext) : base(context, "Data Model Validation")
		{
			_validationContext = validationContext;
		}
		public override void StartTask()
		{
			ModelDataValidator.Validate(Context, _validationContext);
		}
	}
}
