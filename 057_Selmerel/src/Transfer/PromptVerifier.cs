/*
 * Checks interpolated prompt text. Macros are first resolved against the output layout. Each
 * interpolated expression is then collected through InterpolatedProcessor and compiled with an
 * interpreter that declares the item meta, the LLM meta shape and the prompt interpolation
 * functions. Compile errors are stored on the returned ExpressionInfo objects rather than thrown.
 * GetExpressionInfos only collects expressions and does not compile them.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Parser;
using Selmerel.Core;
using Selmerel.RulesEngine;
using JetBrains.Annotations;

namespace Selmerel.Transfer
{
	public static class PromptVerifier
	{

		public static IEnumerable<ExpressionInfo> GetExpressionInfos(string promptText)
		{
			var expressions = new List<ExpressionInfo>();
			
			var tokenProcessor    =  new InterpolatedProcessor(delegate (ExpressionInfo arg)
																{
																	// The callback hands back the raw expression text
																	// and does no checking.
																	expressions.Add(arg);
																	return arg.ExpressionText;
																});


			tokenProcessor.Process(promptText);
			
			return expressions;

		}

		public static IEnumerable<ExpressionInfo> Verify([NotNull] string promptText, IMetaObject topMeta, NetInterpreter interpreter = null, DataflowItemDataLlmGeneration itemData = null)
		{
			var expressions = new List<ExpressionInfo>();
			
			// The output meta used for macros is referenced slot 1 of topMeta.
			promptText = ResolveMacros(promptText, topMeta);

			var tokenProcessor    =  new InterpolatedProcessor(delegate (ExpressionInfo info)
															{

																expressions.Add(info);
																if (string.IsNullOrWhiteSpace(info.ExpressionText))
																{
																	// This LangException escapes Process and Verify, so
																	// expressions after an empty one are never checked.
																	throw new LangException(new EditorTextRange { EndColumn = 2, EndOffset = 2 }, "Expression cannot be empty.");
																}


																// The compile interpreter is built at most once per
																// call, on the first non-empty expression, and then
																// reused. A passed-in interpreter is used as given.
																interpreter ??= CreateCompileInterpreter(topMeta);

																var (message, langMessageInfo) = interpreter.GetCompileErroInfo(info.ExpressionText);
																if (!string.IsNullOrWhiteSpace(message))
																{
																	info.ErrorMessage = message;
																	info.LangMessageInfo = langMessageInfo;
																}
																
																if (info.IsArray)
																{
																	CheckThatACollectionExists(info, interpreter);
																}
																
																// Array expressions are handed back in square
																// brackets and all others in braces.
																return !info.IsArray ? $"{{{info.ExpressionText}}}" : $"[{info.ExpressionText}]";
															});

			
			tokenProcessor.Process(promptText);
			
			return expressions;
		}

		public static string ResolveMacros(string promptText, IMetaObject topMeta)
		{
			promptText = PromptRunContext.ResolveMacros(promptText, topMeta.GetReferencedAt(1));
			return promptText;
		}

		public static NetInterpreter CreateCompileInterpreter(IMetaObject meta)
		{
			var interpreter = new NetInterpreter()
			{
				ExpressionMustEvaluateToAValue = false
			};

			// With a null meta only the interpolation functions are declared.
			if (meta != null)
			{
				interpreter.Declare(meta);
				interpreter.Declare(PromptRunContext.CreateLlmMetaObject(meta),false);
			}
			
			interpreter.AddFunctionList(FunctionList.GetFunctions(typeof(PromptInterpolationResolutionContext)).ToArray());

			return interpreter;
		}

		private static void CheckThatACollectionExists(ExpressionInfo info, NetInterpreter interpreter)
		{
		}
	}
}
