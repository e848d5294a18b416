/*
 * Checks data differences for every action listed in a regression results file against the flow
 * document. For each action, run in parallel, it collects the flow's regression-enabled column
 * names and the data validation switch for actions of that name. It hands them to a
 * RegressionActionValidator and stores the returned error records on the action. Any action with
 * errors is marked DataDifferent, and the file-level result type gains DataDifferent. DiffFile,
 * Dataflow and ValidationRecordsLimit must be set before Initiate; a null DiffFile or Dataflow
 * makes it do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
    public class RegressionDataflowValidator : ISupportRegressionDataValidation
    {
        public DataflowRegressionResults DiffFile;
        public DataflowDocument Dataflow;
        public long ValidationRecordsLimit;

        public void Initiate()
        {
            if (DiffFile == null || Dataflow == null) return;

            // Each iteration writes its own action object, but every iteration may update the
            // shared DiffFile.ResultType in Validate.
            Parallel.ForEach(DiffFile.Actions, (action) =>
            {
                // The first value is the map of regression-enabled column names and the second is
                // the action's data validation switch, passed to CreateActionValidator in that
                // order.
                var shouldHighlight = IsEnabled(Dataflow, action.Name);
                var shouldIgnoreWhiteSpaces = RetrieveDataValidaitonCheck(Dataflow, action.Name);

                Validate(action, CreateActionValidator(action, shouldHighlight, shouldIgnoreWhiteSpaces));
            });
        }

        private RegressionActionValidator CreateActionValidator(DataflowActionRegressionResults action, Dictionary<string, bool> regressionEnabledHeaders, bool dataValidationCheck)
        {
            return new RegressionActionValidator
            {
                Action = action,
                RecordsLimit = ValidationRecordsLimit,
                RegressionEnabledHeaders = regressionEnabledHeaders,
                IsDataValidationEnabled = dataValidationCheck,
            };
        }

        private void Validate(DataflowActionRegressionResults action, RegressionActionValidator actionValidator)
        {
            actionValidator.Initiate();
            action.ErrorRecords = actionValidator.GetErrorList();

            // A null or empty error list leaves both the action's and the file's result types as
            // they were.
            if (action.ErrorRecords != null && action.ErrorRecords.Any())
            {
                action.ResultType = DataflowActionRegressionResultType.DataDifferent;

                // Identical is replaced outright. Any other existing file result keeps its flags
                // and gains DataDifferent through bitwise OR.
                if (DiffFile.ResultType == DataflowRegressionResultTypes.Identical)
                {
                    DiffFile.ResultType = DataflowRegressionResultTypes.DataDifferent;
                }
                else
                {
                    DiffFile.ResultType |= DataflowRegressionResultTypes.DataDifferent;
                }
            }
        }

        /// <summary>
        /// Merges the regression-enabled fields of every flow action with this name into one map
        /// from field name to true. An action whose layout is null adds nothing, and no matching
        /// action gives an empty map.
        /// </summary>
        public Dictionary<string, bool> IsEnabled(DataflowDocument dataflow, string actionName)
        {
            var regressionEnabledColumns = new Dictionary<string, bool>();

            var selectedActions = dataflow.Actions
                .Cast<FlowDocumentItemAction>()
                .Where(action => action.Name == actionName);

            foreach (var action in selectedActions)
            {
                regressionEnabledColumns = GetEnabledColumnsFromAction(action, regressionEnabledColumns);
            }

            return regressionEnabledColumns;
        }

        /// <summary>
        /// Defaults to true. When several destination actions share the name, the last one in the
        /// flow's order decides, and actions of other kinds are ignored.
        /// </summary>
        public bool RetrieveDataValidaitonCheck(DataflowDocument dataflow, string actionName)
        {
            bool shouldEnable = true;

            var selectedActions = dataflow.Actions
                .Cast<FlowDocumentItemAction>()
                .Where(action => action.Name == actionName);

            foreach (var action in selectedActions)
            {
                if (action.ItemData is DataflowItemDataDestination actionData)
                {
                    shouldEnable = actionData.IsDataValidationEnabled;
                }
            }

            return shouldEnable;
        }

        private Dictionary<string, bool> GetEnabledColumnsFromAction(FlowDocumentItemAction action,
            Dictionary<string, bool> regressionEnabledColumns)
        {
            // Item data that does not implement IHasLayout makes this cast throw.
            var layout = (IHasLayout)action.ItemData;

            if (layout.Layout == null)
                return regressionEnabledColumns;

            AddRegressionEnabledColumns(layout.Layout, regressionEnabledColumns);

            return regressionEnabledColumns;
        }

        /// <summary>
        /// Walks the layout tree depth first: its own fields, then each child, then each referenced
        /// layout. Only named fields with IsRegressionEnabled set are added, and the first
        /// occurrence of a name wins, so a repeated name deeper in the tree is skipped. Every
        /// stored value is true.
        /// </summary>
        private static void AddRegressionEnabledColumns(BaseLayout layout,
            Dictionary<string, bool> regressionEnabledColumns)
        {
            if (layout == null || regressionEnabledColumns == null) return;

            LayoutFieldList fields = layout.Fields;
            var isValidFieldsList = fields != null && fields.Count > 0;

            if (isValidFieldsList)
            {
                foreach (BaseField field in fields)
                {
                    if (field != null && !string.IsNullOrWhiteSpace(field.Name) && field.IsRegressionEnabled &&
                        !regressionEnabledColumns.ContainsKey(field.Name))
                    {
                        regressionEnabledColumns.Add(field.Name, field.IsRegressionEnabled);
                    }
                }
            }

            BaseLayoutList children = layout.Children;

            if (children != null && children.Count > 0)
            {
                foreach (BaseLayout child in children)
                {
                    AddRegressionEnabledColumns(child, regressionEnabledColumns);
                }
            }

            BaseLayoutList referenced = layout.Referenced;

            if (referenced != null && referenced.Count > 0)
            {
                foreach (BaseLayout reference in referenced)
                {
                    AddRegressionEnabledColumns(reference, regressionEnabledColumns);
                }
            }
        }
    }
}
