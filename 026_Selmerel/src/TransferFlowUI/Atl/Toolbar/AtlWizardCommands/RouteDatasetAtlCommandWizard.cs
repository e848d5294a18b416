/*
 * Toolbar control that builds an AtlRoute with a single rule. The rule pairs an angle-bracketed
 * identifier, made from the localized rule-dataset name, with the expression true.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using System.Collections.Generic;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class RouteDatasetAtlCommandWizard : AtlCommandControlBase
{
    public RouteDatasetAtlCommandWizard()
    {
        Descriptor = Localizable.Commands.AtlRoute;
            var img = GetImage(Localizable.Images.Route36x36);
            ToolbarImage = img;
            MenuImage = img;
    }

    protected override AtlCommand Command
    {
        get
        {
            List<AtlRouteRule> rules = new List<AtlRouteRule>()
            {
                new AtlRouteRule(new AeIdentifier("<"+Localizable.Strings.RuleDatasetName+">"),
                    new AtlExpression(new AeIdentifier("true")))
            };
            
            // The rule list is the only input given; the second constructor argument is null.
            var cmd = new AtlRoute(rules, null);

            return cmd;
        }
    }
}
