/*
 * Parses an ATL script into a dataflow document and appends one analytics action described by the
 * query's analytics context. The constructor builds the document and turns two parser errors into
 * workbench layout messages. Appending creates the action from a flow template, copies in the item
 * data, may insert a passthru ahead of it, adds it to the document, maps the upstream outbound
 * fields onto its inputs and finally makes it the preview action. CurrentAction and OutboundMeta
 * fall back to the document's preview action, so that value changes which action the maps start
 * from.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.DataTransfer.IDE.Analytics_Workbench;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.QueryEditor
{
    class AnalyticsActionCreator
    {
        private FlowDocumentItemAction _currentAction;
        private IMetaObject _outboundMeta;
        /// <summary>
        /// Prefix inserted between the new item's name and the field name at the end of each map.
        /// </summary>
        protected string InputNameRHS { get; set; } = "Input.";

        public AnalyticsActionCreator(AtlScriptInfo atlTypeChecker)
        {
            try
            {
                DataflowDocument = atlTypeChecker.BuildDataflow("");
            }
            catch (LangException ex)
            {
                // Only the message text before its first apostrophe is matched, so the
                // column-specific part after it cannot prevent the match.
                if (ex.Message.Contains(Messages.InvalidColumnP0.Text.Split('\'')[0]))
                {
                    throw new CPException(Messages.AnalyticsWorkbenchSourceLayoutHasChanged.Text, ex);
                }

                if (ex.Message.Contains(Messages.CannotExcludeAllElements.Text))
                {
                    throw new CPException(Messages.AnalyticsWorkbenchSourceLayoutEmpty.Text, ex);
                }
                throw ex;
            }
        }

        /// <summary>
        /// Until a value is set, this reads the document's current preview action, which AddAction
        /// may replace with a passthru before AddMaps runs.
        /// </summary>
        protected FlowDocumentItemAction CurrentAction
        {
            get { return _currentAction ?? DataflowDocument.PreviewAction; }
            set { _currentAction = value; }
        }

        protected DataflowDocument DataflowDocument { get; }

        protected virtual IMetaObject OutboundMeta
        {
            get { return _outboundMeta ?? CurrentAction?.OutboundMeta; }
            set { _outboundMeta = value; }
        }

        /// <summary>
        /// Unset by default; string concatenation treats the null as empty, so map starts become
        /// "ActionName.FieldName".
        /// </summary>
        protected string InputNameLHS { get; set; }

        public DataflowDocument AppendAnalyticsAction(AtlContext atlQueryContext)
        {
            var analyticsContext = atlQueryContext.AnalyticsContext;

            // With no analytics context or no action name, the parsed document is returned
            // unchanged.
            if (analyticsContext == null || string.IsNullOrEmpty(analyticsContext.ActionName))
            {
                return DataflowDocument;
            }

            var action = AppendAction(analyticsContext);
            if (action != null)
            {
                SetPreviewAction(action);
            }

            return DataflowDocument;
        }

        protected FlowDocumentItemAction AppendAction(IAnalyticsContext analyticsContext)
        {
            // A null context passes this cast and is then caught by the null-conditional check
            // below.
            var context = (AnalyticsContext)analyticsContext;

            if (context?.ActionName == null)
            {
                return null;
            }

            var action = CreateNewAction(context.ActionName);

            SetItemData(context, action);

            if (action.ItemData is ISupportsHTMLRendering htmlAction)
            {
                htmlAction.previewType = context.PreviewType;
            }

            // Order matters: AddAction may make a passthru the preview action, and AddMaps then
            // maps from it as CurrentAction.
            AddAction(context, action);
            AddMaps(action.ItemData as IHasLayout);

            AddPrerequisites(action.ItemData);

            return action;
        }

        private void AddAction(AnalyticsContext context, FlowDocumentItemAction action)
        {
            // True only when the item needs in-place sorting and at least one of its layout fields
            // carries a non-empty expression.
            bool NeedsPassthru()
            {
                if (!(action.ItemData is INeedsInplaceSorting))
                {
                    return false;
                }

                if (action.ItemData is IHasLayout itemLayout)
                {
                    return itemLayout.Layout.Fields.Cast<BaseField>().Any(x => !string.IsNullOrEmpty(x.Expression));
                }

                return false;
            }

            if (NeedsPassthru())
            {
                SetPreviewAction(new AnalyticsPassthuCreator(DataflowDocument, action).PrependPassthru());
            }

            // The action is added only once, even when this method sees a document that already
            // holds it.
            if (!DataflowDocument.Actions.Contains(action))
            {
                DataflowDocument.AddAction(action, context?.ActionName, false);
            }
        }

        private void SetItemData(AnalyticsContext context, FlowDocumentItemAction action)
        {
            if (context.ItemData != null)
            {
                action.ItemData = context.ItemData;
                // The action takes the item data's name, which AddMaps later uses as the target
                // prefix of each map.
                action.Name = context.ItemData.Name;
            }
        }

        public static FlowDocumentItemAction CreateNewAction(string actionName)
        {
            var templateObject = FlowTemplateLoader.Instance.Get(actionName);
            var action = new FlowDocumentItemAction(templateObject, templateObject.Name);
            return action;
        }

        private void AddMaps(IHasLayout itdLayout)
        {
            // Compares non-formula field names as sorted sequences, so order is ignored but
            // duplicates count; layout {b, a, f} equals outbound {a, b} when f is a formula field.
            bool IsLayoutEqual()
            {
                var maps1 = itdLayout.Layout.Fields.Cast<BaseField>().Where(field => !field.IsFormulaField).Select(field => field.Name);
                var maps2 = OutboundMeta.Elements.Cast<BaseField>().Where(field => !field.IsFormulaField).Select(field => field.Name);
                return maps1.OrderBy(name => name).SequenceEqual(maps2.OrderBy(name => name));
            }

            // Without a source action, a layout or outbound metadata there is nothing to map, so
            // no check is made.
            if (CurrentAction == null || itdLayout == null || OutboundMeta == null) return;

            if (!IsLayoutEqual())
            {
                throw new CPException(Messages.AnalyticsWorkbenchSourceLayoutHasChanged.Text);
            }

            if (itdLayout.Layout.Meta.IsEmpty())
            {
                throw new CPException(Messages.AnalyticsWorkbenchSourceLayoutEmpty.Text);
            }

            // Maps only elements whose names also exist in the layout; with action "Sort1", no LHS
            // prefix, item "Reg" and element "Age", the map runs from "Sort1.Age" to
            // "Reg.Input.Age".
            foreach (IMetaElement element in OutboundMeta.Elements)
            {
                if (itdLayout.Layout.Fields.Contains(element.Name))
                {
                    var map = new FlowDocumentItemMap
                    {
                        Start = CurrentAction.Name + "." + InputNameLHS + element.Name,
                        End = itdLayout.Name + "." + InputNameRHS + element.Name
                    };
                    DataflowDocument.Maps.Add(map);
                }
            }
        }

        private void AddPrerequisites(IFlowItemData itemData)
        {
            // Tindex selects the layout field that is flagged as the time variable.
            if (itemData is INeedsTimeSeriesVariable variable)
            {
                (itemData as IHasLayout).Layout.Fields[variable.Tindex].IsTimeVariable = true;
            }

            if (itemData is DataflowItemDataTimeSeriesSmoothing smoothing)
            {
                smoothing.BuildFieldProperties();
            }

            if (itemData is DataflowItemDataModelComparison comparison)
            {
                comparison.SetDataField();
            }
        }

        protected void SetPreviewAction(FlowDocumentItemAction action)
        {
            DataflowDocument.PreviewAction = action;
        }
    }
}
