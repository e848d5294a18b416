using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;
using Newtonsoft.Json.Linq;

namespace Selmerel.Transfer.Dataflow
{
	/// <summary>
	/// JSON-serializable state for DataQualityRules action.
	/// Contains all serializable properties needed to reconstruct the action state.
	/// </summary>
	public class DataQualityRulesActionState
	{
		/// <summary>
		/// Serializable representation of validation rule configuration.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("Rules")]
		public List<ValidationRuleState> Rules { get; set; }

		/// <summary>
		/// Serializable representation of a validation rule configuration.
		/// </summary>
		public class ValidationRuleState
		{
			[Newtonsoft.Json.JsonProperty("IsWarning")]
			public bool IsWarning { get; set; }


			[Newtonsoft.Json.JsonProperty("FieldName")]
			public string FieldName { get; set; }

			[Newtonsoft.Json.JsonProperty("Description")]
			public string Description { get; set; } = string.Empty;

			/// <summary>
			/// The JSON property names "Expression" and "Message" differ from the C# names, so
			/// renaming the C# properties leaves the JSON format unchanged.
			/// </summary>
			[Newtonsoft.Json.JsonProperty("Expression")]
			public string ExpressionText { get; set; } = string.Empty;

			[Newtonsoft.Json.JsonProperty("Message")]
			public string ErrorMessage { get; set; } = string.Empty;

			/// <summary>
			/// Defaults to true, so a rule with no "IsActive" in its JSON is treated as active.
			/// </summary>
			[Newtonsoft.Json.JsonProperty("IsActive")]
			public bool IsActive { get; set; } = true;
		}
	}
}
