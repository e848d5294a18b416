/*
 * Ordered list of validation rules with shared code for verifying, compiling, evaluating and
 * analysing them. Verify sends each active rule through the overridable PreprocessRule and
 * CreateInterpreter hooks. Initialize compiles the rules and must come before IsMatch,
 * GetFailedDescription or RunRules, since these run each runnable rule's expression. RunRules
 * binds the interpreter's named context to each object of a record tree in turn. It turns each
 * failure into a log message attached to the record, or to the node reached by the rule's field
 * path. GetDependencies collects the object paths that the rule expressions read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Parser;
using Selmerel.RulesEngine;


namespace Selmerel.Transfer
{
	[Serializable]
	public class RuleListBase : List<ValidationRule>, IVerifiable
	{
		public RuleListBase() { }
		
		/// <summary>
		/// Each source rule is passed to the ValidationRule copy constructor, so the new list holds
		/// its own rule objects.
		/// </summary>
		public RuleListBase(RuleListBase other)
		{
			foreach (var item in other)
			{
				Add(new ValidationRule(item));
			}
		}

		/// <summary>
		/// Read by DataQualityRuleList, which rewrites rule paths only while this is true.
		/// </summary>
		public bool IsValidationList = true;

		public virtual void Verify(VerificationContext context, int contextIndex, object contextType)
		{
			if (Count == 0)
				return;
			
			// Rules report into a new context on the same layout, and their errors are appended to
			// the caller's context only after all rules have run.
			var lvc = new LayoutVerificationContext(((LayoutVerificationContext) context).Layout);
			var interpreter = CreateInterpreter(context);

			VerifyRules(contextType, lvc, interpreter);

			context.Errors.AddRange(lvc.Errors, false);
		}

		/// <summary>
		/// Computes the full description of the rules that failed
		/// </summary>
		/// <param name="interpreter"></param>
		/// <param name="firstFail">if true, only first failure message is returned</param>
		/// <returns></returns>
		internal string[] GetFailedDescription(NetInterpreter interpreter, bool firstFail)
		{
			var ret = new List<string>();
			// Unlike IsMatch, any result other than true counts as a failure here, null and
			// non-bool results included. With rules returning true, false and null and firstFail
			// false, the result holds the second and third descriptions.
			var rules = this.Where(rule => rule.CanRun);

			foreach (var rule in rules)
			{
				try
				{
					var res = rule.Expression.Run(interpreter);

					if (res is bool flag && flag)
						continue;

					ret.Add(string.IsNullOrEmpty(rule.Description) ? "No description provided" : rule.Description);

					if (firstFail)
						break;
				}
				catch (CPException e)
				{
					throw new TransferException(string.Format(Messages.ErrorDuringRuleExecution_P0.Text, e.Message), e);
				}
			}

			return ret.ToArray();
		}

		private void VerifyRules(object contextType, LayoutVerificationContext lvc, NetInterpreter interpreter)
		{
			for (int i = 0; i < Count; i++)
			{
				var rule = this[i];

				if (!rule.IsActive)
					continue;

				PreprocessRule(interpreter, rule);

				rule.Verify(lvc, contextType, i, interpreter);
			}
		}

		protected virtual void PreprocessRule(NetInterpreter interpreter, ValidationRule rule) { }
		
		/// <summary>
		/// Returns null here, so rules of a base list are verified without an interpreter unless a
		/// subclass overrides this.
		/// </summary>
		protected virtual NetInterpreter CreateInterpreter(VerificationContext lvc)
		{
			return null;
		}

		/// <summary>
		/// Compares descriptions exactly. When several rules share a description the first one
		/// wins, and -1 means no rule matched.
		/// </summary>
		public int IndexOf(string description)
		{
			for (int i = 0; i < Count; i++)
			{
				var rule = this[i];

				if (rule.Description == description)
				{
					return i;
				}
			}

			return -1;
		}

		public virtual void Initialize(NetInterpreter interpreter, string name= "Record")
		{
			try
			{
				foreach (var rule in this)
				{
					rule.Initialize(interpreter);
				}
			}
			catch (LangException e)
			{
				throw new TransferException(e.Message, e);
			}
		}

		/// <summary>
		/// Evaluates only the object already bound in the context, with no anchor filtering and no
		/// descent into children. Only an explicit false fails.
		/// </summary>
		public virtual bool IsMatch(NetInterpreter interpreter)
		{
			foreach (var rule in this)
			{
				if(!rule.CanRun)
					continue;

				var res = rule.Expression.Run(interpreter);

				if (res != null && res is bool && !((bool) res))
				{
					return false;
				}
			}

			return true;
		}

		internal void RunRules(RecordList records, NetInterpreter interpreter, ProcessingStep step, bool firstFailed)
		{
			foreach (RecordObject record in records)
			{
				RunRules(record, interpreter, firstFailed, step);
			}
		}

		/// <summary>
		/// Skips rules that are inactive, anchored to another meta type or not runnable. firstFail
		/// stops only the current object's rules, and descendants are still visited. A failing
		/// warning rule with no error message gets the WARNING text followed by
		/// ValidationRuleP0Failed formatted with the rule's description.
		/// </summary>
		internal void RunRules(IDataObject obj, IRuntimeInterpreter interpreter, bool firstFail, object step, string name="Record")
		{
			var context = interpreter.Context[name];
			context.Meta = obj.Meta;
			context.Value = obj;

			for (int i = 0; i < Count; i++)
			{
				var rule = this[i];
				if (!rule.IsActive)
					continue;

				if (rule.AnchorObject != null && rule.AnchorObject.Meta != obj.Meta)
					continue;

				if (!rule.CanRun)
					continue;

				var success = rule.Run(interpreter, true);

				if (!success)
				{
					var errorMessage = rule.ErrorMessage;
					if (string.IsNullOrEmpty(errorMessage))
						errorMessage = string.Format(Messages.ValidationRuleP0Failed.Text, rule.Description);
					
					var messageInfo = new LogMessageInfo(rule.FieldIndex, rule.FieldName, errorMessage, step)
					{
						QualityRule = rule.Description,
					};
					if (rule.IsWarning)
					{
						messageInfo.MessageType = LogMessageType.Warning;
						messageInfo.Message = Messages.WARNING.Text + errorMessage;
					}
					else
					{
						messageInfo.Message = Messages.ERROR.Text + errorMessage;
					}

					if (obj is RecordObject)
						AttachMessageToNode(rule, messageInfo, obj);
					
					messageInfo.ValidationRuleIndex = i;

					if (firstFail)
						break;
				}
			}

			RunDescendents(obj, interpreter, firstFail, step);
		}

		/// <summary>
		/// Falls back to the record itself when the rule has no field path or the path resolves to
		/// nothing. An element path also sets the message's field index and name from that element.
		/// </summary>
		private void AttachMessageToNode(ValidationRule rule, LogMessageInfo messageInfo, IDataObject obj)
		{
			if (rule.FieldPath == null)
			{
				((RecordObject) obj).Messages.Add(messageInfo);
				return;
			}

			var attachTo = rule.FieldPath.GetObject(obj);
			if (attachTo == null)
			{
				((RecordObject) obj).Messages.Add(messageInfo);
				return;
			}

			if (rule.FieldPath.IsElement)
			{
				messageInfo.FieldIndex = rule.FieldPath.ElementIndex;
				messageInfo.FieldName = rule.FieldPath.MetaElement.Name;
			}

			((RecordObject) attachTo).Messages.Add(messageInfo);
		}

		/// <summary>
		/// Visits every object in each child collection, then each referenced object that is not
		/// null. Descendants are bound to the default "Record" context, whatever name the caller
		/// passed.
		/// </summary>
		private void RunDescendents(IDataObject obj, IRuntimeInterpreter interpreter, bool firstFail, object step)
		{
			for (int i = 0; i < obj.Meta.Children.Count; i++)
			{
				var children = obj.GetChild(i);

				foreach (IDataObject child in children)
				{
					RunRules(child, interpreter, firstFail, step);
				}
			}

			for (int i = 0; i < obj.Meta.Referenced.Count; i++)
			{
				if (!obj.IsReferencedNull(i))
				{
					RunRules(obj.GetReferenced(i), interpreter, firstFail, step);
				}
			}
		}

		internal ObjectPath[] GetDependencies(string contextName, IMetaObject meta)
		{
			try
			{
				if (Count == 0)
					return Array.Empty<ObjectPath>();

				// Child paths are allowed here, unlike while DataQualityRuleList compiles its
				// rules. The context is declared from the meta passed in, and an empty list
				// returns an empty array without building an interpreter.
				var interpreter = new NetInterpreter(false) { Options = { AllowChildrenInPaths = true } };
				interpreter.Declare(contextName, meta, true);

				var res = GetDependencies(interpreter);

				foreach (var item in res)
				{
					item.Validate(meta, contextName);
				}
			
				return res;
			}
			catch (LangException e)
			{
				throw new TransferException(e.Message, e);
			}
		}

		/// <summary>
		/// Skips rules with empty expression text. Paths are appended in rule order, and repeated
		/// paths are not merged.
		/// </summary>
		internal ObjectPath[] GetDependencies(NetInterpreter interpreter)
		{
			var dependencies = new List<ObjectPath>();

			var exp = this.Where(rule => !string.IsNullOrEmpty(rule.ExpressionText));
			foreach (var validationRule in exp)
			{
				AddDependency(interpreter, dependencies, validationRule);
			}

			return dependencies.ToArray();
		}

		private void AddDependency(NetInterpreter interpreter, List<ObjectPath> dependencies, ValidationRule rule)
		{
			var deps = RulesEngine.DependencyGenerator.GetDependencies(rule.ExpressionText, interpreter);
			dependencies.AddRange(deps.Cast<ObjectPath>());
		}
	}
}
