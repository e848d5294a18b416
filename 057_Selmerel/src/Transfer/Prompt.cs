/*
 * Describes one configurable LLM prompt and checks it against a layout verification context.
 * Verify parses the optional condition text into Condition, and MeetsCondition runs it later at
 * run time. It then checks the name and the prompt text, and compiles the interpolated expressions
 * in the text and system text. Problems are collected as context errors, so several errors can be
 * reported in one pass. PromptList is a plain list of prompts.
 */
using System.Collections.Generic;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public class Prompt : NamedBase, IVerifiable
	{
		public string Text { get; set; }
		
		public string SystemText { get; set; }
		public PromptResultType ResultType { get; set; }
		public PromptRunStrategyType RunStrategyType { get; set; } = PromptRunStrategyType.OncePerItem;
		
		public string GroupingField { get; set; }

		public int BatchSize { get; set; }
		
		

		public bool IsEnabled { get; set; } = true;

		public string ConditionExpression { get; set; }
		internal Expression Condition { get; set; }

		/// <summary>
		/// With no parsed condition every prompt qualifies. With a condition, only a result that is
		/// the boolean true counts, so a null or non-boolean result means the condition is not met.
		/// </summary>
		public bool MeetsCondition(NetInterpreter interpreter) => Condition == null || Condition.Run(interpreter) is true;


		public string SetResultToPath { get; set; }

		public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
		{
			VerifyExpressionsAndCondition(context);
		}



		private void VerifyExpressionsAndCondition(VerificationContext context)
		{

			// The cast throws InvalidCastException if Verify is given any other kind of
			// VerificationContext.
			var layoutContext = (LayoutVerificationContext)context;
			var itemData      = layoutContext.ItemData;
			var interpreter   = itemData.CreateInterpreter(null);

			try
			{
				// The condition is only parsed when one is given; the checks below run either way.
				if (!string.IsNullOrWhiteSpace(ConditionExpression))
				{
					Condition    = new Expression(ConditionExpression, false);
					Condition.Initialize(interpreter);
				}
			}
			catch (System.Exception ex)
			{
				// A parse or initialization failure becomes a context error, and the name and text
				// checks below still run.
				context.AddError($"Error in prompt condition expression. {ex.Message}");
			}

			if (string.IsNullOrWhiteSpace(Name))
			{
				context.AddError("Prompt name is empty.");
			}
	
			if (string.IsNullOrWhiteSpace(Text))
			{
				// Name is used as the prefix even when it is empty, in which case the message
				// starts with a colon.
				context.AddError($"{Name}: Prompt text is empty.");
			}

			// Only compile errors are reported here; an empty expression makes Verify throw, and
			// that exception propagates to the caller. A blank text, reported above, is not parsed.
			var infos = string.IsNullOrWhiteSpace(Text) ? new List<ExpressionInfo>() : PromptVerifier.Verify(Text, itemData.GetDisplayMeta(), interpreter, null);

			foreach (var info in infos)
			{
				if (!string.IsNullOrWhiteSpace(info.LangMessageInfo?.Message))
				{
					// Only infos carrying a message are reported. The expression text is quoted so
					// the faulty part of the prompt can be found.
					context.AddError($"Error in interpolation expression '{info.ExpressionText}'. {info.LangMessageInfo.Message}.");
				}
			}

			if (!string.IsNullOrWhiteSpace(SystemText))
			{
				// The system text is compiled against the same item meta and interpreter as the
				// main text. Blank system text is allowed and skipped.
				var systemInfos = PromptVerifier.Verify(SystemText, itemData.GetDisplayMeta(), interpreter, null);

				foreach (var info in systemInfos)
				{
					if (!string.IsNullOrWhiteSpace(info.LangMessageInfo?.Message))
					{
						context.AddError($"Error in system prompt interpolation expression '{info.ExpressionText}'. {info.LangMessageInfo.Message}.");
					}
				}
			}
		}
	}

	


	public class PromptList : List<Prompt>
	{
	}
}
