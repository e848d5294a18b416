/*
 * Maps prediction-script failures to CPException messages and sends anything else to
 * PyExecuterBase.ErrorHandler. A conversion failure is reported as a mapping problem, and
 * new-category errors are rethrown with the script's own wording.
 */
using Selmerel.Core;
using System;

namespace Selmerel.Transfer.Dataflow
{
    using Core;
    using RulesEngine;

    internal class PredictPyExecuter : PyExecuterBase
    {
        public PredictPyExecuter(DataflowItemDataPredict analyticsModel) : base(analyticsModel) { }

        private DataflowItemDataPredict PredictModel => (DataflowItemDataPredict)AnalyticsModel;

        public override void ErrorHandler(string errorStr, PyArgumentsBase args)
        {
            // "could not convert" means a mapped column's values do not fit the type the saved
            // model expects.
            if (errorStr.Contains("could not convert"))
                throw new CPException(
                    string.Format(Localization.Localizable.Messages.PredictMappingError.Text, PredictModel.Name),
                    new PyScriptException(errorStr));

            if (errorStr.Contains("New categories found"))
                ParseErrorString(errorStr);

            base.ErrorHandler(errorStr, args);
        }

        private void ParseErrorString(string errorStr)
        {
            // The message is the text after the first "Error: " and before "warnings.warn". It is
            // used as the format string, with the model name filled into {0}.
            var exceptionArray = errorStr.Split("Error: ", StringSplitOptions.None);
            var exceptionMsg = exceptionArray[1].Substring(0, exceptionArray[1].IndexOf("warnings.warn"));

            throw new CPException(string.Format(exceptionMsg, PredictModel.Name),
                new PyScriptException(errorStr));
        }
    }
}
