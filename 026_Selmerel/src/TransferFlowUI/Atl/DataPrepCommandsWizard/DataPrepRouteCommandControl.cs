/*
 * Converts between a parsed route command and the router editor. BuildControl hands the named
 * datasets to the editor and turns each route rule into a condition. Each condition's
 * ExpressionText is the rule's expression text and its Description is the rule's dataset token.
 * The conditions are stored in a route item as ItemData, together with the default rule.
 * BuildCurrentCommandInstance goes the other way and builds one AtlRouteRule per editor condition.
 */
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControls;
using System;
using System.Collections.Generic;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard
{
    public class DataPrepRouteCommandControl : DataPrepBaseControlWPF
    {
        /// <summary>
        /// Kept on the editor, not in this class, so the value BuildControl sets is read back from
        /// the editor when the command is built.
        /// </summary>
        private AtlDefaultRouteRule DefaultRouteRule
        {
            get => RouterEditorControl.DefaultRouteRule;
            set => RouterEditorControl.DefaultRouteRule = value;
        }

        protected override Type EditorControlType => typeof(DataPrepRouterEditorControlWPF);

        private DataPrepRouterEditorControlWPF RouterEditorControl => (DataPrepRouterEditorControlWPF)editorControl;

        public override AtlCommand CurrentCommandInstance => BuildCurrentCommandInstance();

        private AtlCommand BuildCurrentCommandInstance()
        {
            var routerEditorControlRulesList = RouterEditorControl.RulesList;
            var listRoute = new List<AtlRouteRule>();
            routerEditorControlRulesList.ForEach(rule => { listRoute.Add(BuildAtlRouteRule(rule)); });

            // The default rule is passed as null when it is null or its dataset expression is null
            // or empty. For example, a default rule with an empty dataset expression produces a
            // route with only the listed rules.
            return new AtlRoute(listRoute,  string.IsNullOrEmpty(DefaultRouteRule?.Dataset.Expression)? null : DefaultRouteRule);
        }

        public override void BuildControl(AtlCommandInfo commandInfo)
        {
            if (commandInfo.Command is not AtlRoute atlRoute)
            {
                return;
            }

           UpdateNamedDatasets(commandInfo);
            var rulesList = new DataflowRouteConditionList();
            atlRoute.Rules.Nodes.ForEach(rule =>
            {
                rulesList.Add(new DataflowRouteCondition { ExpressionText = rule.Expression.GetExpressionText(), Description = rule.Dataset.Token });
            });


            var action = new DataflowItemDataRoute
            {
                Layout = new RecordLayout(commandInfo.Meta),
                Name = atlRoute.CommandName,
            };
            // Cleared before the add, so the item holds exactly the parsed rules in their parsed
            // order.
            action.Conditions.Clear();
            action.Conditions.AddRange(rulesList);

            DefaultRouteRule = atlRoute.DefaultRule;
            ItemData = action;
        }

        /// <summary>
        /// The condition's Description becomes the rule's dataset identifier, which mirrors
        /// BuildControl storing the dataset token there.
        /// </summary>
        static AtlRouteRule BuildAtlRouteRule(DataflowRouteCondition rule)
        {

            AeIdentifier aeIdentifier = new(rule.Description);
            // A null or empty condition text becomes the Boolean constant "true", so every rule
            // carries an expression. Any other text is wrapped as a Boolean AeConstant as it is,
            // without being parsed.
            var atlExpresion = new AtlExpression(new AeConstant(string.IsNullOrEmpty(rule.ExpressionText) ? "true" : rule.ExpressionText, Selmerel.Core.DataType.Boolean));
            var atlRouteRule  = new AtlRouteRule(aeIdentifier, atlExpresion);
            return atlRouteRule;
        }

        private void UpdateNamedDatasets(AtlCommandInfo commandInfo)
        {
            RouterEditorControl.GetNamedDatasets(commandInfo.NamedDatasets);
        }

        public override bool isPanelValid() => RouterEditorControl.IsPanelValid();

        public override void OnCancelChanges()
        {
            RouterEditorControl.OnCancelChanges();
        }
    }
}
