using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Newtonsoft.Json;

namespace Selmerel.Parsers.Atl
{
	/// <summary>
	/// Takes a list of Record Processing rules and sends (routes) records or rows based on the associated rules and expressions.
	/// </summary>
	public class AtlRoute : AtlCommand, ISupportsDestinationDataset
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AtlRoute"/> class.
		/// </summary>
		/// <param name="rules">The rules which contain an expression and an output dataset.</param>
		/// <param name="defaultRule">The default rule to be applied for the records that don't match any other routing rule.</param>
		public AtlRoute(IEnumerable<AtlRouteRule> rules, AtlDefaultRouteRule defaultRule = null)
		{
			// Rules are copied into this node's own collection; the default rule may be null.
			Rules.Nodes.AddRange(rules);
			DefaultRule = defaultRule;
		}

		public AeIdentifier DestinationDataset { get; set; }

		/// <summary>
		/// Gets the rules which contain an expression and an output dataset.
		/// </summary>
		public AtlSelectedRules Rules { get; } = new AtlSelectedRules();

		/// <summary>
		/// Gets the default rule to be applied for the records that don't match any other routing rule.
		/// </summary>
		public AtlDefaultRouteRule DefaultRule { get; }

		/// <summary>
		/// Rules are visited in order with the default rule last, and the route itself after all of
		/// them; with no ordinary rules, even the default rule is skipped.
		/// </summary>
		public override void Accept(AtlVisitor visitor)
		{
			if (Rules.Nodes.Any())
			{
				IEnumerable<AtlRouteRule> routeRules = Rules.Nodes;
				
				if (DefaultRule != null)
				{
					routeRules = routeRules.Append(DefaultRule);
				}
				
				// Iterate through each route rule
				routeRules.ForEach(item =>
				{
					// Skip missing rules
					if (item is not null)
					{
						// Visit the rule using the provided visitor
						item.Accept(visitor);
					}
				});
			}
			// Visit the route command using the provided visitor
			visitor.Route(this);
		}

		/// <summary>
		/// Every output starts with the incoming columns unchanged and points back to the incoming
		/// dataset.
		/// </summary>
		public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
		{
			// Initialize a list to hold all the output datasets after the operation
			var datasets = new List<AtlDatasetInfo>();
			
			Rules.Nodes.ForEach(rule =>
			{
				// Create a new AtlDatasetInfo for the rule's dataset and add it to the list
				var ruleDataset = new AtlDatasetInfo(rule.Dataset.Token, previousCommand.Dataset.Meta)
				{
					// Set the 'previous' dataset to the one that existed before this operation
					Previous = new[] { previousCommand.Dataset },
				};

				datasets.Add(ruleDataset);
			});
			
			// Do same for default rule and its output dataset
			if (DefaultRule != null)
			{
				var defaultRuleDataset = new AtlDatasetInfo(DefaultRule.Dataset.Token, previousCommand.Dataset.Meta)
				{
					// Set the 'previous' dataset to the one that existed before this operation
					Previous = new[] { previousCommand.Dataset },
				};

				datasets.Add(defaultRuleDataset);
			}

			// Use the output dataset from the first rule to create an AtlCommandInfo with the current command and previous command
			var currentDataset = datasets.FirstOrDefault();

			// Return a new AtlCommandInfo containing information about both the current and previous commands
			var commandInfo = new AtlCommandInfo(this, currentDataset, previousCommand);
			// Outputs are compared by reference, so only the chosen first instance is left out
			// even if another has the same name.
			commandInfo.NamedDatasets.AddRange(datasets.Where(item => item != currentDataset));

			return commandInfo;
		}

		protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
		{
			// Verify the expressions in the rules and default rule to ensure they are valid
			if (DefaultRule?.Expression.Expression != null)
			{
				script.VerifyExprTypeCompareToGivenDataType(this, DataType.Boolean, DefaultRule.Expression, previousCommand);
			}

			Rules.Nodes.ForEach(item =>
			{
				script.VerifyExprTypeCompareToGivenDataType(this, DataType.Boolean, item.Expression, previousCommand);
			});

			// Verify that the output datasets in the rules and default rule are valid
			// Combine rule datasets and default rule dataset if it exists
			IEnumerable<AtlRouteRule> routeRules;

			if (DefaultRule != null)
			{
				routeRules = Rules.Nodes.Append(DefaultRule);
			}
			else
			{
				var ruleDataset = Rules.Nodes;

				routeRules = ruleDataset;
			}

			// Convert the routeRules to an array of AtlRouteRule objects
			var combinedRouteRules = routeRules.ToArray();
			
			combinedRouteRules.ForEach(item =>
				{
					script.VerifyDataSet(item.Dataset, previousCommand);
				});

			// Check for duplicate dataset names in combined output datasets and report an error if found
			combinedRouteRules
				.GroupBy(u => u.Dataset.Token)
				.Select(grp => grp.ToList())
				.ToList()
				.Where(item => item.Count > 1)
				.ForEach(duplicates =>
				{
					var duplicate = duplicates.Last();
					script.AddError(duplicate.Dataset.TextRange,
                    "Dataset name '{0}' appears multiple times in Route.", duplicate.Dataset.Token);
				});
		}
		
		private const string Route = "Route";
    
		private const string On = "on";
    
		private const string Into = "into";
    
		private const string Default = "default";

		/// <summary>
		/// Ordinary rules are separated by commas, but the default rule follows on its own line
		/// with no comma and is written as DEFAULT instead of its expression.
		/// </summary>
		protected override void OnGenerateCode(StringBuilder builder)
		{
			string RouteRulesString(AtlRouteRule rule)
			{
				string rulesString = rule is AtlDefaultRouteRule
					? "DEFAULT"
					: rule.Expression.RawExpressionText;

				var datasetName = rule.Dataset.Token;

				return $"{'\t'}{rulesString} INTO [{datasetName}]";
			}

			builder.Append($"ROUTE ON\n");
            
			// Build the rules string
			builder.Append($"{string.Join(",\n", Rules.Nodes.Select(RouteRulesString))}");

			// Append the default rule if it exists
			if (DefaultRule != null)
			{
				builder.Append(
					$"{"\n"}{RouteRulesString(DefaultRule)}");
			}

			builder.Append(";\n");
		}
		
		protected override void OnGenerateHeaderCode(StringBuilder builder)
		{
			builder.Append($"{Route}");
		}

		/// <summary>
		/// Description form: expressions are quoted, rules are comma-separated, and the default
		/// rule is placed on a new line.
		/// </summary>
		protected override void OnGenerateDetailText(StringBuilder builder)
		{
			string RouteRulesString(AtlRouteRule rule)
			{
				string rulesString = rule is AtlDefaultRouteRule
					? Default
					: rule.Expression.RawExpressionText.SurroundWith("'");

				var datasetName = rule.Dataset.Token;

				return $"{rulesString} {Into} [{datasetName}]";
			}

			builder.Append($"{Route} {On} ");
            
			// Build the rules string
			builder.Append($"{string.Join(", ", Rules.Nodes.Select(RouteRulesString))}");

			// Append the default rule if it exists
			if (DefaultRule != null)
			{
				builder.Append($"{"\n"}{RouteRulesString(DefaultRule)}");
			}

			builder.Append(" ");
		}
	}
}
