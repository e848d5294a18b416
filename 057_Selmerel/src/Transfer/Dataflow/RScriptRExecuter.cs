/*
 * Adds two R correlation error phrases about missing values ahead of the base checks, throwing a
 * plain Exception with the raw stderr text as its inner exception.
 */
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using System;

namespace Selmerel.Transfer.Dataflow
{
    public class RScriptRExecuter : RExecuterBase
    {
        public RScriptRExecuter(DataflowItemDataAnalytics analyticsModel) : base(analyticsModel)
        {
        }

        public override void ErrorHandler(string errorStr, RArgumentsBase args)
        {
            if (errorStr.Contains("missing observations"))
            {
                throw new Exception(Messages.TreatmentOfNullIsAssumingNoMissingValuesWhenThereAreMissingValues.Text, new Exception(errorStr));
            }

            if (errorStr.Contains("no complete element pairs"))
            {
                throw new Exception(Messages.TreatmentOfNullValuesCannotFindACompleteListwiseCase.Text, new Exception(errorStr));
            }

            base.ErrorHandler(errorStr, args);
        }
    }
}
