/*
 * Swaps two known missing-value errors for localized messages before the base handler runs. The
 * base checks then see the replaced text, not the raw stderr.
 */
using System;

namespace Selmerel.Transfer.Dataflow
{
	using Core;
	using RulesEngine;

	public class PyScriptPyExecuter : PyExecuterBase
	{
		public override void ErrorHandler(string errorStr, PyArgumentsBase args)
		{
            if (errorStr.Contains("missing observations"))
			{
                errorStr = Localization.Localizable.Messages.TreatmentOfNullIsAssumingNoMissingValuesWhenThereAreMissingValues.Text;
			}
			else if (errorStr.Contains("no complete element pairs"))
			{
				errorStr = Localization.Localizable.Messages.TreatmentOfNullValuesCannotFindACompleteListwiseCase.Text;
			}

			base.ErrorHandler(errorStr, args);
		}
	}
}
