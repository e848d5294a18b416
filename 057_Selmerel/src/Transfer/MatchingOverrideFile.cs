/*
 * Holds the settings for an optional override file used in matching: the file path and the names
 * of its partner-key, output and expression fields, with checks that apply only once a path is
 * given.
 */
using Selmerel.Core;
using System;

namespace Selmerel.Transfer
{
    public class MatchingOverrideFile: IVerifiable
    {
        [Parameterize(Order = 8, ValueType = ParameterValueType.File)]
        public FilePath OverrideFilePath { get; set; } = new();

		[Parameterize(Order = 11)]
		public string PartnerKeyFieldName { get; set; } = "PartnerKey";

		[Parameterize(Order = 13)]
		public string OutputFieldName { get; set; } = "OutputField";

		[Parameterize(Order = 15)]
		public string ExpressionFieldName { get; set; } = "Expression";

		public override string ToString()
		{
			return $"{OverrideFilePath.UncPath}||{OutputFieldName}||{ExpressionFieldName}";
		}

		/// <summary>
		/// A blank path means no override file is used, so no errors are added; otherwise each
		/// blank field name adds its own error.
		/// </summary>
		public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
		{
			if (string.IsNullOrWhiteSpace(OverrideFilePath.UncPath))
			{
				return;
			}

			if (string.IsNullOrWhiteSpace(PartnerKeyFieldName))
				context.AddError("PartnerKeyFieldName is required.");

			if (string.IsNullOrWhiteSpace(OutputFieldName))
				context.AddError("OutputFieldName is required.");

			if (string.IsNullOrWhiteSpace(ExpressionFieldName))
				context.AddError("Expression is required.");
		}
	}
}
