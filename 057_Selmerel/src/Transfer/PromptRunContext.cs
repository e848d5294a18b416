/*
 * Holds the run-time state for executing prompts: the flow context, an AI processor and the
 * prompts completed so far. Its interpreter declares an "LLM" data object, with a LastPrompt
 * reference and a Prompts child collection, both filled from CompletedPrompts. AddCompletedPrompt
 * clears the cached interpreter, so the next read of Interpreter rebuilds that object. The LLM
 * meta shape comes from the input meta and is built once per context. ResolveMacros replaces
 * $Output placeholders with paths in the output layout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using Selmerel.DataTransfer.AIFeatures;
using JetBrains.Annotations;

namespace Selmerel.Transfer
{
	internal class PromptRunContext
	{
		private DataflowItemDataLlmGeneration _itemData;


		public PromptRunContext([NotNull] IFlowRuntimeContext context, [CanBeNull] IAiProcessor processor, [CanBeNull] DataflowItemDataLlmGeneration itemData)
		{
			_itemData = itemData;
			Context = context;
			CompletedPrompts = new CompletedPromptList();
			// When no processor is passed, one is created from the item data with a null flow
			// context.
			AiProcessor = processor ?? new AiProcessorFactory().CreateAiProcessor(_itemData, null);
		}

		#region Trace

		internal IFlowRuntimeContext Context { get; set; }

		public TraceWriter TraceWriter => Context?.TraceWriter ?? TraceWriter.Null;
		
		#endregion

		internal IMetaObject OutboundMeta => Context?.Action?.OutboundMeta;
		
	
		/// <summary>
		/// Input and output metas are referenced slots 0 and 1 of the item's display meta. TopMeta
		/// dereferences _itemData, so these throw when the context was built with null item data.
		/// </summary>
		internal IMetaObject InputMeta				=> TopMeta.GetReferencedAt(0);
		internal IMetaObject OutputMeta				=> TopMeta.GetReferencedAt(1);

		public CompletedPromptList CompletedPrompts { get; set; }

		#region Run-time variables

		private MetaObject _llmMetaObject;
		/// <summary>
		/// The meta is cached for the whole context. A change to the input meta afterwards is not
		/// picked up.
		/// </summary>
		private MetaObject LlmMetaObject => _llmMetaObject ?? (_llmMetaObject = CreateLlmMetaObject(InputMeta));

		public IAiProcessor AiProcessor { get; set; }
		
		public string PreviewPromptName { get; set; }
		private NetInterpreter _interpreter;


		/// <summary>
		/// Built on first use and built again after each completed prompt is added, so the LLM
		/// data object it declares holds all prompts completed so far.
		/// </summary>
		public NetInterpreter Interpreter => _interpreter ?? (_interpreter = CreateRunInterpreter());
		
		private CDataObject LlmDataObject;


		#endregion

		public IMetaObject	TopMeta         => _itemData.DisplayMeta;
		
		internal NetInterpreter CreateRunInterpreter()
		{
			var interpreter = new NetInterpreter()
			{
				ExpressionMustEvaluateToAValue = false
			};

			// LlmDataObject is replaced every time the interpreter is rebuilt.
			LlmDataObject = CreateLlmDataObject();
			interpreter.Declare(LlmDataObject);

			return interpreter;
		}

		public void AddCompletedPrompt(CompletedPrompt completedPrompt)
		{
			CompletedPrompts.Add(completedPrompt);
			_interpreter = null;
		}

		private const string LastPrompt = nameof(LastPrompt);
		private const string PromptText = nameof(Prompt.Text);
		private const string ResultText = nameof(CompletedPrompt.Result);
		private const string Llm = "LLM";
		private const string Prompts = nameof(Prompts);


    /// <summary>
    /// Builds the LLM meta shape. Referenced slot 0 is LastPrompt and child slot 0 is Prompts, and
    /// CreateLlmDataObject relies on these indexes. Each of the two holds Text and Result strings,
    /// plus a child built from the given input meta.
    /// </summary>
    public static MetaObject CreateLlmMetaObject(IMetaObject metaObject)
		{

			var llmMetaObject = new MetaObject(Llm);

			llmMetaObject.Referenced.Add(CreatePromptMeta(LastPrompt, metaObject));

			llmMetaObject.Children.Add(CreatePromptMeta(Prompts, metaObject));
			
			return llmMetaObject;

			
		}

		

		private static MetaObject CreatePromptMeta(string name, IMetaObject inputMeta)
		{
			var promptMeta = new MetaObject(name);

			promptMeta.AddElement(PromptText, DataType.String);
			promptMeta.AddElement(ResultText, DataType.String);
			var build = MetaObjectBuilder.Build(inputMeta);
			promptMeta.Children.Add(build);
			return promptMeta;
		}

		private CDataObject CreateLlmDataObject()
		{
			var llmDataObject = new CDataObject(LlmMetaObject);


			// Fills only Text and Result. The child built from the input meta is left empty.
			CDataObject BuildPromptDataObject(CompletedPrompt prompt, IMetaObject meta)
			{
				CDataObject obj = new CDataObject(meta);

				obj.SetValue(PromptText, prompt.ResolvedText);
				obj.SetValue(ResultText, prompt.Result);

				return obj;
			}

			// With no completed prompts, the LastPrompt reference stays unset and Prompts stays
			// empty. Otherwise the last prompt appears both as LastPrompt and as the final element
			// of Prompts.
			var lastPrompt = CompletedPrompts.LastOrDefault();
			
			if (lastPrompt != null)
			{
				var promptDataObject = BuildPromptDataObject(lastPrompt, LlmMetaObject.GetReferencedAt(0));
				llmDataObject.SetReferenced(promptDataObject, 0);
			}
			
			// Add all prompts to Llm.Prompts
			var promptChildCollection = llmDataObject.Children[0];

			foreach (var prompt in CompletedPrompts)
			{
				var promptDataObject = BuildPromptDataObject(prompt, LlmMetaObject.GetChildAt(0));
				promptChildCollection.Add(promptDataObject);
			}

			return llmDataObject;
		}

		private const string OutputPath = "$OutputPath";
		private const string OutputChildCollectionPath = "$OutputChildCollectionPath";
		private const string OutputTrailerPath = "$OutputTrailerPath";
		
		internal static string ResolveMacros(string promptText, IMetaObject outputMeta)
		{
			var result = promptText;
			
			var replaceNames	= new Dictionary<string, string>
								{
									{ OutputPath, outputMeta.Name },
								};
			
			// The child and trailer macros are defined only when the output meta has exactly one
			// child or exactly one referenced object. Otherwise those placeholders are left in the
			// text unchanged.
			if (outputMeta.Children.Count == 1)
			{
				replaceNames.Add(OutputChildCollectionPath, outputMeta.Name + "." + outputMeta.GetChildAt(0).Name);
			}
			
			if (outputMeta.Referenced.Count == 1)
			{
				replaceNames.Add(OutputTrailerPath, outputMeta.Name + "." + outputMeta.GetReferencedAt(0).Name);
			}
			
			foreach (var item in replaceNames.Where(item => item.Value != null))
			{
				// The lookarounds stop matches that touch word characters. For example, with
				// output meta "Out" and child "Rows", "$OutputChildCollectionPath" becomes
				// "Out.Rows", while "$OutputPathX" and "a$OutputPath" are left as they are.
				result = Regex.Replace(result, @"(?<!\w)" + Regex.Escape(item.Key) + @"(?!\w)", item.Value);
			}

			return result;
		}
	}
}
