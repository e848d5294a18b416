using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using NetInterpreter = Selmerel.RulesEngine.NetInterpreter;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Turns each active route condition into a WHERE clause on its own copy of the pushed source
	/// query, so every connected route output reads straight from the database.
	/// </summary>
	[PushdownProcessor("Route")]
	internal class PushdownProcessorRoute : PushdownActionProcessorBase
	{
        // Mapping of a route condition and the corresponding SQL query to carry out the pushdown of the condition.
        private readonly Dictionary<DataflowRouteCondition, SqlExpression> Expressions = new Dictionary<DataflowRouteCondition, SqlExpression>();

		private FlowDocumentItemAction PushedSource;
        private DataflowItemDataRoute Route => ChainItem.Action.ItemData as DataflowItemDataRoute;
		private ExpressionToSqlConverterSettings Settings;
		private bool first = true;

		public PushdownProcessorRoute(DataflowChainItemBase chainItem, PushdownContext context) : base(chainItem, context, false)
		{
		}

		public override bool CanPushdown
		{
			get
			{
				// The pushed source is resolved only once here; Pushdown resolves it again because
				// it may run without this check.
				if (PushedSource == null)
				{
					PushedSource = Context.PushdownSource(PrecedingSource);
				}

				// Settings depend on the pushed source's pushdown info, so they must be built
				// after it is known.
				Settings = CreateSettings();

				if (!CanPushdownExpressions(Settings))
				{
					//Messages collection is filled in by CanPushdownExpressions(...)
					return false;
				}

                var interpreter = Route.CreateInterpreter(new DataflowRuntimeContext(ChainItem, null));
                // Stops at the first active condition that cannot be converted and reports only
                // that error.
                foreach (var errorInfo in Route.Conditions.Where(item => item.IsActive)
					         .Select(condition => GetExpressionPushdownError(condition.ExpressionText, interpreter))
				         .Where(errorInfo => errorInfo != null))
				{
					Messages.Add(errorInfo.Message);
					return false;
				}
				return true;
			}
		}

		private bool BuildExpressions()
		{
			var conditions = new DataflowRouteConditionList();
			conditions.AddRange(Route.Conditions.Where(item => item.IsActive));

			// Every row must land in some branch, so a default condition matching all rows ("1 =
			// 1") is added when none is active.
			if (!conditions.Any(item => item.IsDefault))
			{
				// If no default condition is specified, the route wont' be able to pushdown due to the rows that don't satisfy any 
				// of the conditions in the route.
				// Hence, create a default condition that will be true for all rows.
				conditions.Add(new DataflowRouteCondition { Description = "Default", IsActive = true, IsDefault = true, ExpressionText = "1 = 1"});
			}

			foreach (DataflowRouteCondition condition in conditions.OrderBy(item => item.IsDefault))
			{
				SqlExpression expr = BuildSqlExpression(condition, false);
				if (expr == null)
				{
					return false;
				}

				// With first-match routing each condition also excludes all conditions before it,
				// and the default always excludes every other one. With conditions A, B and a
				// default: A, B AND NOT A, and 1 = 1 AND NOT A AND NOT B (or 1 = 1 AND NOT B AND
				// NOT A when first-match is off).
				if (Route.ReturnOnlyFirstMatchedCondition || condition.IsDefault)
				{
					// Expressions holds only the conditions handled so far, and the default is
					// handled last, so the order of the active conditions decides which ones are negated.
					expr = Expressions.Values.Aggregate(expr, AddExpression);
				}

				Expressions[condition] = expr;
			}

			return true;
		}

		/// <summary>
		/// Folds NOT item into the running expression with AND; a null running expression starts
		/// from NOT item alone.
		/// </summary>
		private static SqlExpression AddExpression(SqlExpression sql, SqlExpression item)
		{
			var inner = new SqlUnaryOperator(item, SqlUnaryOperatorType.Not);
			sql = sql != null ? new SqlBinaryOperator(sql, inner, SqlBinaryOperatorType.And) : inner;
			return sql;
		}

		protected override bool Pushdown()
		{
			PushedSource = Context.PushdownSource(PrecedingSource);
			Settings = CreateSettings();
			RerouteElementExpressions(PushedSource.GetPushdownInfo(), Route.Layout, Settings);

			if (!BuildExpressions())
			{
				return false;
			}

			// All stops at the first branch that fails, and the source and route actions are then
			// kept.
			var result = Expressions.Keys.All(PushdownQuery);
			if (!result)
			{
				return false;
			}
			// Both the original source and the route are removed, since each connected branch now
			// has its own cloned source.
			RemoveAction(PushedSource.Name);
			RemoveAction(ChainItem.Name);
			return true;
		}

		private bool PushdownQuery(DataflowRouteCondition condition)
		{
			var newAction = AddActionAndRerouteOutgoingMap(condition);
			if (newAction == null)
			{
				// A condition with no mapped output gets no clone; returning true lets the other
				// branches go ahead.
				return true;
			}

			ReRouteIncomingMaps(newAction);
			var pdInfo = PushedSource.GetPushdownInfo();
			var newInfo = new PushdownActionInfo(pdInfo, newAction.Name);

			// Complex operations are not supported for queries, hence their own query(ies) will be created for each branch.
			var query = newInfo.CurrentQuery.DeepCopy();
			// Each branch changes its own deep copy of the query, so one branch's WHERE clause
			// never reaches the others.
			newInfo.SetQuery(query, ChainItem.Name, newInfo.QueryStatus);
			newInfo.CurrentQuery.Where.AddExpression(Expressions[condition], SqlBinaryOperatorType.And);
			newAction.SetPushdownInfo(newInfo);

			// Statements from the source are copied onto the first created branch only, so they
			// run once and not once per branch.
			if (!first)
			{
				return true;
			}

			first = false;
			newInfo.CopyStatements(pdInfo);
			return true;
		}

		private void ReRouteIncomingMaps(FlowDocumentItemAction newAction)
		{
			var info = newAction.GetPushdownInfo();
			// Incoming maps are cloned for transformation sources only; other sources have no
			// incoming maps to carry over.
			if (!info.IsTransformation)
			{

				return;
			}
			var maps = GetIncomingMapsClone(PushedSource.Name);
			Context.ReRouteIncompingMapping(maps, newAction.Name);
			Document.Maps.AddRange(maps);
		}

		// Reconnects the outbound map to the duplicated source.
		private FlowDocumentItemAction AddActionAndRerouteOutgoingMap(DataflowRouteCondition condition)
		{
			//Get the maps from the Route output to the following ChainItems for a specific route condition.
			FlowDocumentItemMap[] maps = Document.Maps.GetAllOutgoingStartingWith(ChainItem.Name + "." + condition.Description, dataOnly: false).ToArray();

			if (maps.Length == 0)
			{
				// No output is mapped from a specific condition. This may be due to an unconnected output binding.
				return null;
			}

			var actionClone = XmlConverter.CloneWithXmlSerialization(PushedSource, false);
			actionClone.SetPushdownInfo(new PushdownActionInfo(PushedSource.GetPushdownInfo(), null));
			// The clone name comes from the route and condition description, so two conditions
			// with the same description produce the same action name.
			actionClone.Name = ChainItem.Name + "_" + condition.Description;
			Document.AddAction(actionClone, false);
			FlowDocumentItemAction newSource = actionClone;

			// Connect the output maps to the new Source.
			foreach (FlowDocumentItemMap map in maps)
			{
				// User anchor maps attach to the clone itself; field maps are traced back through
				// the route's input map to the source column.
				if(map.MapLinkType == MapType.UserAnchor)
				{
					map.Start = actionClone.Name;
				}
				else
				{
					var sourceMap = Document.Maps[$"{ChainItem.Name}.Input.{map.Start.GetLastNode()}"];
					if (sourceMap != null)
					{
						if (sourceMap.ContextOrSingleton != null)
						{
							map.ContextOrSingleton = sourceMap.ContextOrSingleton;
							map.Start = sourceMap.ContextOrSingleton.Path;
						}
						else
						{
							map.Start = GetPath(newSource.Name, sourceMap.Start.GetLastNode(), newSource.GetPushdownInfo().IsTransformation);
						}
					}
				}
			}

			return newSource;
		}

		private SqlExpression BuildSqlExpression(DataflowRouteCondition condition, bool useColumnAliases)
		{
			try
			{
				// A blank expression returns null, and BuildExpressions then cancels the whole
				// pushdown.
				if (string.IsNullOrWhiteSpace(condition.ExpressionText))
				{
					return null;
				}

                var converter = new ExpressionToSqlConverterPushdown(Settings, useColumnAliases, true);
				return converter.Build(condition.ExpressionText);
			}
			catch (Exception ex)
			{
                Messages.Add(ex.Message);
                throw new TransferException(ex);
			}
		}

		private ExpressionToSqlConverterSettings CreateSettings()
		{
			var interpreter = Route.CreateInterpreter(new DataflowRuntimeContext(ChainItem, null));
			var settings = new ExpressionToSqlConverterSettings
			{
				ChainItem = ChainItem,
				Context = Context,
				NamePrefix = $"{ChainItem.Name}.Input",
				PrecedingSource = PushedSource,
				Interpreter = interpreter,
				PdInfo = PushedSource.GetPushdownInfo(),
				Layout = Route.Layout
			};
			return settings;
		}
	}
}
