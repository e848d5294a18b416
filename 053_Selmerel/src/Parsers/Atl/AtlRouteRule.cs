using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl
{
	public class AtlSelectedRules : AtlBase
	{
		/// <summary>
		/// Gets collection of <see cref="AtlRouteRule"/> objects which will be used
		/// in transformation job execution process.
		/// </summary>
		public List<AtlRouteRule> Nodes { get; } = new List<AtlRouteRule>();

		/// <summary>
		/// Creates new instance of <see cref="AtlSelectedRules"/> class.
		/// </summary>
		public AtlSelectedRules()
		{
		}

		/// <summary>
		/// Creates new instance of <see cref="AtlSelectedRules"/> class.
		/// </summary>
		/// <param name="rules">Rules to be added to new instance of <see cref="AtlSelectedRules"/></param>
		public AtlSelectedRules(IEnumerable<AtlRouteRule> rules)
		{
			Nodes.AddRange(rules);
		}

		/// <inheritdoc/>
		public override void Accept(AtlVisitor visitor)
		{
		}
	}
	
	/// <summary>
	/// Represents a routing rule which contains an expression and an output dataset.
	/// </summary>
	public class AtlRouteRule : AtlBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AtlRouteRule" /> class.
		/// </summary>
		/// <param name="dataset">Output dataset name for records which satisfy given expression.</param>
		/// <param name="expression">Boolean expression to be applied for record routing.</param>
		public AtlRouteRule(AeIdentifier dataset, AtlExpression? expression = null)
		{
			Dataset = dataset;
			// With no expression given, the rule matches every record through a constant true.
			Expression = expression ?? new AtlExpression(new AeConstant(true, DataType.Boolean));
		}

		/// <summary>
		/// Gets output dataset name for records which satisfy given expression.
		/// </summary>
		/// <value>The output dataset.</value>
		public AeIdentifier Dataset { get; init; }

		public AtlExpression Expression { get; }

		public override void Accept(AtlVisitor visitor)
		{
			Expression.Accept(visitor);
		}
	}

	/// <summary>
	/// The catch-all rule: its expression is always the constant true, and visiting it does nothing
	/// so that constant is never walked.
	/// </summary>
	public class AtlDefaultRouteRule : AtlRouteRule
	{
		private const string DefaultRouteDatasetName = "DefaultRouteDataset";

		/// <summary>
		/// Initializes a new instance of the <see cref="AtlDefaultRouteRule"/> class.
		/// </summary>
		/// <param name="dataset">Output dataset name for records which don't match any other rule.</param>
		public AtlDefaultRouteRule(AeIdentifier dataset) : base(dataset, null)
		{
			// This repeats the assignment already made by the base constructor; Dataset has an
			// init accessor, so the constructor may set it.
			Dataset = dataset;
		}

		/// <summary>
		/// Without a name, the output dataset is named DefaultRouteDataset.
		/// </summary>
		public AtlDefaultRouteRule() : base(new AeIdentifier(DefaultRouteDatasetName))
		{
			
		}
		
		public override void Accept(AtlVisitor visitor)
		{
		}
	}
}
