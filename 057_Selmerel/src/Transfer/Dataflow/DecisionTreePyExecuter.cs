/*
 * Maps stderr text from the decision-tree Python script to localized CPException messages. Each
 * check throws on its first match, so their order decides which message a given text gets. Two
 * cases pull details out of the text itself: a field name, or a whole preformatted message. Text
 * that matches nothing falls through to PyExecuterBase.ErrorHandler, which handles generic
 * failures and checks that the output files exist.
 */
using Selmerel.Core;
using System;

namespace Selmerel.Transfer.Dataflow
{
    using Core;
    using RulesEngine;

    public class DecisionTreePyExecuter : PyExecuterBase
    {
        public DecisionTreePyExecuter(DataflowItemDataDecisionTree AnalyticsModel) : base(AnalyticsModel) { }

        private DataflowItemDataDecisionTree DecisionTreeModel => (DataflowItemDataDecisionTree)AnalyticsModel;

        public override void ErrorHandler(string errorStr, PyArgumentsBase args)
        {
            // A classifier given a continuous target fails with this label-type error. The
            // script's own check against a Classification algorithm type is caught here too.
            if (errorStr.Contains("Unknown label type: 'continuous'") ||
                errorStr.Contains("Dependent Variable is continuous while the Algorithm Type is selected as Classification"))
                throw new CPException(
                    string.Format(Localization.Localizable.Messages.DecisonTreeLabelTypeError.Text,
                        DecisionTreeModel.Name),
                    new PyScriptException(errorStr));

            // A shape mismatch means too few labels when the class column is a string
            // (IsClassString() == 1). This check must stay before the next one, which catches the
            // same text for every other case as a label-type error.
            if (errorStr.Contains("Shape of passed values is") && (DecisionTreeModel.IsClassString() == 1))
                throw new CPException(
                    string.Format(Localization.Localizable.Messages.DecisonTreeLabelsNotEnough.Text,
                        DecisionTreeModel.Name),
                    new PyScriptException(errorStr));

            if (errorStr.Contains("Shape of passed values is"))
                throw new CPException(
                    string.Format(Localization.Localizable.Messages.DecisonTreeLabelTypeError.Text,
                        DecisionTreeModel.Name),
                    new PyScriptException(errorStr));

            if (errorStr.Contains("missing value where TRUE/FALSE needed"))
                throw new CPException(
                    string.Format(Localization.Localizable.Messages.DecisonTreeLabelMissingValueError.Text,
                        DecisionTreeModel.Name),
                    new PyScriptException(errorStr));

            // Both wordings of the max_leaf_nodes validation error are matched, so either phrasing
            // of the same rule maps to one message.
            if (errorStr.Contains("max_leaf_nodes 1 must be either None or larger than 1") ||
                errorStr.Contains("max_leaf_nodes == 1, must be >= 2"))
                throw new CPException(
                    string.Format(Localization.Localizable.Messages.DecisonTreeMaxLeafNodesError.Text,
                        DecisionTreeModel.Name),
                    new PyScriptException(errorStr));

            // The split percentage leaves a test size that is not a positive count smaller than
            // the number of samples.
            if (errorStr.Contains("should be either positive and smaller than the number of samples"))
                throw new CPException(
                    string.Format(Localization.Localizable.Messages.DecisonTreeSplitPercentage.Text,
                        DecisionTreeModel.Name),
                    new PyScriptException(errorStr));

            if (errorStr.Contains("Input y contains NaN"))
                throw new CPException(
                    string.Format(Localization.Localizable.Messages.DecisonTreeYContainsInvalid.Text,
                        DecisionTreeModel.Name),
                    new PyScriptException(errorStr));

            // No independent variable reached the classifier.
            if (errorStr.Contains("while a minimum of 1 is required by DecisionTreeClassifier"))
                throw new CPException(
                    string.Format(Localization.Localizable.Messages.DecisonTreeAddIndependentVariable.Text,
                        DecisionTreeModel.Name),
                    new PyScriptException(errorStr));

            // A column left empty before scaling. The shorter second phrase also catches the same
            // error from other components, so this check must come after the classifier-specific
            // one above.
            if (errorStr.Contains("while a minimum of 1 is required by StandardScaler") ||
                errorStr.Contains("while a minimum of 1 is required."))
                throw new CPException(
                    string.Format(Localization.Localizable.Messages.DecisionTreeTreatEmptyColumn.Text,
                        DecisionTreeModel.Name),
                    new PyScriptException(errorStr));

            // A warning about min_samples_split is treated as a failure here, not ignored.
            if (errorStr.Contains("UserWarning: min_samples_split"))
                throw new CPException(
                    string.Format(Localization.Localizable.Messages.DecisionTreeMinSamplesSplitError.Text,
                        DecisionTreeModel.Name),
                    new PyScriptException(errorStr));

            if (errorStr.Contains("the resulting train set will be empty. Adjust any of the aforementioned parameters"))
                throw new CPException(
                    string.Format(Localization.Localizable.Messages.DecisionTreeTrainSetError.Text,
                        DecisionTreeModel.Name),
                    new PyScriptException(errorStr));

            // ThrowNullValueException throws only when the field-name marker is present. Without
            // it, processing goes on to the later checks.
            if (errorStr.Contains("Null or invalid values encountered."))
                ThrowNullValueException(errorStr);

            if (errorStr.Contains("New categories found"))
                ParseErrorString(errorStr);

            base.ErrorHandler(errorStr, args);
        }

        /// <summary>
        /// Pulls the field name out of text shaped like "Field with invalid values: 'Age'.".
        /// startIndex points just past the opening quote, endIndex points at the next "'.", and the
        /// substring between them gives "Age". The model name and the field name are passed as
        /// format arguments.
        /// </summary>
        private void ThrowNullValueException(string errorStr)
        {
            const string startSubstring = "Field with invalid values: '";
            const string endSubstring = "'.";
            var fieldNameWithInvalidValues = string.Empty;

            if (errorStr.Contains(startSubstring))
            {
                int startIndex = errorStr.IndexOf(startSubstring, 0) + startSubstring.Length;
                int endIndex = errorStr.IndexOf(endSubstring, startIndex);
                fieldNameWithInvalidValues = errorStr.Substring(startIndex, endIndex - startIndex);

                throw new CPException(string.Format(Localization.Localizable.Messages.InvalidOrNullValues.Text,
                        DecisionTreeModel.Name, fieldNameWithInvalidValues),
                    new PyScriptException(errorStr));
            }
        }

        /// <summary>
        /// Text between "Error: " and "warnings.warn" is the script's own message. It is used as
        /// the format string, with the model name as {0}, so that new-category errors read as the
        /// script wrote them.
        /// </summary>
        private void ParseErrorString(string errorStr)
        {
            var exceptionArray = errorStr.Split("Error: ", StringSplitOptions.None);
            var exceptionMsg = exceptionArray[1].Substring(0, exceptionArray[1].IndexOf("warnings.warn"));

            throw new CPException(string.Format(exceptionMsg, DecisionTreeModel.Name),
                new PyScriptException(errorStr));
        }
    }
}
