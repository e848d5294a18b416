/*
 * Runs data-quality rule expressions against a record tree bound to the interpreter's "Record"
 * context. Initialize compiles each rule and must run before UpdateDataQualityStats or IsMatch
 * evaluate anything. Those two methods visit the record, then each object in its child
 * collections, then each non-null referenced object. They rebind "Record" to every object they
 * visit and skip rules anchored to a different meta type. Verification anchors every rule to the
 * record meta and, when the context then holds no errors, rewrites rule paths relative to
 * "Record".
 */
using System;
using System.ComponentModel;

using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Parser;
using Selmerel.RulesEngine;


namespace Selmerel.Transfer
{
	public class DataQualityRuleList : RuleListBase
	{
		public DataQualityRuleList() { }

		public DataQualityRuleList(DataQualityRuleList source) : base(source) { }

		/// <summary>
		/// Called by the base verifier just before each active rule is verified. It re-anchors the
		/// rule to the meta currently bound to "Record", replacing any earlier anchor, and checks
		/// the new path against that meta.
		/// </summary>
		protected override void PreprocessRule(NetInterpreter interpreter, ValidationRule rule)
		{
			var recordMeta = interpreter.Context["Record"].Meta;
			rule.AnchorObject = new ObjectPath(recordMeta.Name);
			rule.AnchorObject.Validate(recordMeta);
		}

		public override void Verify(VerificationContext context, int contextIndex, object contextType)
		{
			if (Count == 0)
				return;
			
			base.Verify(context, contextIndex, contextType);

			// This also returns when errors came from steps before this call, so paths are
			// rewritten only when the context holds no errors at all.
			if (context.Errors.Count > 0)
				return;

			MakePathRelative(context, contextIndex, contextType);
		}

		public void Verify(FlowDocumentVerifier verifier, NetInterpreter interpreter, string name)
		{
			foreach (var item in this)
			{
				item.Verify(verifier, interpreter, name);
			}
		}

		/// <summary>
		/// Throws InvalidCastException for any context that is not a LayoutVerificationContext.
		/// </summary>
		protected override NetInterpreter CreateInterpreter(VerificationContext context)
		{
			var lvc = (LayoutVerificationContext) context;
			return lvc.Layout.CreateValidationRulesInterpreter();
		}

		public override void Initialize(NetInterpreter interpreter, string name="Record")
		{
			// The caller's setting is saved so the finally block can restore it even when a rule
			// fails to compile; child paths stay disabled while the rules compile.
			var allowChildrenInPaths = interpreter.Options.AllowChildrenInPaths;
			try
			{
				interpreter.Options.AllowChildrenInPaths = false;
				foreach (var rule in this)
				{
					// Only anchored rules change the context meta, so an unanchored rule compiles
					// against whatever meta the previous anchored rule left there.
					if (rule.AnchorObject != null)
						interpreter.Context[name].Meta = rule.AnchorObject.Meta;
					rule.Initialize(interpreter);

					if (!string.IsNullOrWhiteSpace(rule.FieldName))
					{
						rule.FieldPath = new ObjectPath(rule.FieldName);
						rule.FieldPath.Validate(interpreter.Context);
					}

					// If a later rule throws, the rules already processed keep Valid and the
					// remaining rules keep their earlier status.
					rule.RuleStatus = RuleStatus.Valid;
				}
			}
			catch (LangException e)
			{
				throw new TransferException(e.Message, e);
			}
			catch (CPException e)
			{
				throw new TransferException(e.Message, e);
			}
			finally
			{
				interpreter.Options.AllowChildrenInPaths = allowChildrenInPaths;
			}
		}

		public void UpdateDataQualityStats(IDataObject record, NetInterpreter interpreter)
		{
			// Value and meta are rebound for every visited object, so after the walk the context
			// holds the last descendant visited, not the starting record.
			interpreter.Context["Record"].Value = record;
			interpreter.Context["Record"].Meta = record.Meta;

			for (int i = 0; i < Count; i++)
			{
				if (this[i].AnchorObject != null && this[i].AnchorObject.Meta != record.Meta)
					continue;
				
				if (!this[i].CanRun)
					continue;

				this[i].Run(interpreter, true);
			}

			UpdateDescendentStats(record, interpreter);
		}

		public override bool IsMatch(NetInterpreter interpreter)
		{
			var record = interpreter.Context["Record"].DataObject;
			return IsMatch(interpreter, record);
		}

		/// <summary>
		/// Walks depth-first through the record's own rules, then every child, then every non-null
		/// reference, and the first false anywhere ends the walk. For example, a valid parent whose
		/// second child fails returns false, and its references are never visited.
		/// </summary>
		private bool IsMatch(NetInterpreter interpreter, IDataObject record)
		{
			try
			{
				interpreter.Context["Record"].Value = record;
				interpreter.Context["Record"].Meta = record.Meta;

				var isMatch = IsMatchForCurrentObject(interpreter, record);

				if (!isMatch)
					return false;
			}
			catch (CPException e)
			{
				// Only this object's rule evaluation is wrapped here, because a failure in a
				// descendant is wrapped by its own recursive call.
				throw new TransferException(string.Format(Messages.ErrorDuringRuleExecution_P0.Text, e.Message), e);
			}

			for (int i = 0; i < record.Meta.Children.Count; i++)
			{
				var children = record.GetChild(i);

				foreach (IDataObject child in children)
				{
					if (!IsMatch(interpreter, child))
					{
						return false;
					}
				}
			}

			for (int i = 0; i < record.Meta.Referenced.Count; i++)
			{
				if (!record.IsReferencedNull(i))
				{
					var referenced = record.GetReferenced(i);
					if (!IsMatch(interpreter, referenced))
						return false;
				}
			}

			return true;
		}

		private bool IsMatchForCurrentObject(NetInterpreter interpreter, IDataObject record)
		{
			foreach (var rule in this)
			{
				if (rule.AnchorObject != null && rule.AnchorObject.Meta != record.Meta)
					continue;
				
				if (!rule.CanRun)
					continue;

				var res = rule.Expression.Run(interpreter);

				// Only an explicit false fails the object; null and non-bool results count as a
				// pass.
				if (res != null && res is bool flag && !flag)
				{
					return false;
				}
			}

			return true;
		}

		private void UpdateDescendentStats(IDataObject record, NetInterpreter interpreter)
		{
			for (int i = 0; i < record.Meta.Children.Count; i++)
			{
				var children = record.GetChild(i);

				foreach (IDataObject child in children)
				{
					UpdateDataQualityStats(child, interpreter);
				}
			}

			for (int i = 0; i < record.Meta.Referenced.Count; i++)
			{
				if (!record.IsReferencedNull(i))
				{
					UpdateDataQualityStats(record.GetReferenced(i), interpreter);
				}
			}
		}


		/// <summary>
		/// Does nothing when IsValidationList is false. Otherwise each rule is handled with its own
		/// position in the list.
		/// </summary>
		private void MakePathRelative(VerificationContext context, int contextIndex = -1, object contextType = null)
		{
			if (!IsValidationList)
				return;

			var lvc = (LayoutVerificationContext)context;

			for (int i = 0; i < Count; i++)
			{
				var rule = this[i];
				MakePathRelative(lvc, i, contextType, rule);
			}
		}

		/// <summary>
		/// Creates a new interpreter for each rule. On CPException the message names the context
		/// type's description and, when the rule has one, the rule description in angle brackets,
		/// so a rule described as Age check adds " &lt;Age check&gt;".
		/// </summary>
		private void MakePathRelative(LayoutVerificationContext context, int i, object contextType, ValidationRule rule)
		{
			try
			{
				var interpreter = context.Layout.CreateValidationRulesInterpreter();
				rule.MakePathRelative(interpreter, "Record");
				rule.ValidateAttachedFieldName(interpreter, "Record");
			}
			catch (CPException e)
			{
				var contextName = (contextType as Enum)?.GetDescription<Enum>();
				var ruleName = string.IsNullOrEmpty(rule.Description) ? string.Empty : " <" + rule.Description + ">";
				throw new TransferException(string.Format(Messages.ErrorInP0P1_P2.Text, contextName, ruleName, e.Message), e);
			}
		}
	}
}
