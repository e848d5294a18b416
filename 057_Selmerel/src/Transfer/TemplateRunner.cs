/*
 * Runs an LLM generation template outside a flow. It wraps the template in an "LLMGenerate"
 * FlowDocumentItemAction, builds one input data object from name/value pairs, and passes it to
 * LlmTemplateRunProcessor together with an AI processor from the factory. The name/value overload
 * serializes its pairs to JSON, which ExecuteScalar then parses back. So both public entry points
 * reach BuildDataObject with a NameValue array, and both return the response result, or an empty
 * string when that is null.
 */
using System.Threading;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Core;
using Selmerel.DataTransfer.AIFeatures;
using Betalgo.Ranul.OpenAI.ObjectModels;

namespace Selmerel.Transfer
{
	public class TemplateRunner
	{
		ILlmGenerationTemplate _template;
		IFlowRuntimeContext _context;
		private readonly IAiProcessorFactory _aiProcessorFactory;

		public TemplateRunner(ILlmGenerationTemplate template, IFlowRuntimeContext context = null)
		{
			_template = template;
			_context = context;
			_aiProcessorFactory = new AiProcessorFactory();
		}

		/// <summary>
		/// Loads the template by name, passing null as the second argument.
		/// </summary>
		public TemplateRunner(string templateName, IFlowRuntimeContext context = null) : this(LlmGenerationTemplate.Load(templateName, null), context)
		{
		}

		public string RunTemplate(NameValue[] inputNameValues, CancellationToken cancellationToken, bool useJsonFormat = true)
		{
			var action = CreateLlmGenerateAction(_template);
            var itemData = (DataflowItemDataLlmGeneration)action.ItemData;
			itemData.SetCancellationToken(cancellationToken);
			// This overload sets the model to Gpt_4o after the template is applied, so it
			// overrides the template's model setting.
			itemData.AiSdkOptions.Model = Models.Gpt_4o;

			//create a name value text similar to name value text in js file
			string nameValueText = NameValue.ConvertNameValuePairsToJson(inputNameValues);
			
			return ExecuteScalar(itemData, nameValueText, useJsonFormat);
		}

		public string RunTemplate(IMetaObject inputLayout, IMetaObject outputLayout, string input)
		{
			// This overload changes the runner's shared template: the layouts are replaced and
			// AiProvider is trimmed, so later runs on the same runner see these values. A meta
			// that is not a RecordLayout is wrapped in a new RecordLayout.
			_template.InputLayout = inputLayout as RecordLayout ?? new RecordLayout(inputLayout);
			_template.OutputLayout = outputLayout as RecordLayout ?? new RecordLayout(outputLayout);
			_template.AiProvider = _template.AiProvider.Trim();
			
			var action = CreateLlmGenerateAction(_template);
            var itemData = (DataflowItemDataLlmGeneration)action.ItemData;
			
			
			// useJsonFormat is left at its default of false here, while the other overload
			// defaults it to true.
			return ExecuteScalar(itemData, input);
		}

		private static FlowDocumentItemAction CreateLlmGenerateAction(ILlmGenerationTemplate template)
		{
			var action = new FlowDocumentItemAction("LLMGenerate", template.Name);
			
			var itemData = (DataflowItemDataLlmGeneration)action.ItemData;
			
			itemData.SetTemplate(template);
			
			return action;
		}

		private string ExecuteScalar(DataflowItemDataLlmGeneration itemData, string input, bool useJsonFormat = false)
		{
			// Blank input skips JSON parsing and runs with no pairs, which gives a null input
			// object.
			if (!string.IsNullOrWhiteSpace(input))
			{
				return ExecuteScalar(itemData, NameValue.ParseJsonToNameValuePairs(input), useJsonFormat);
			}

			return ExecuteScalar(itemData, [], useJsonFormat);
		}

		private string ExecuteScalar(DataflowItemDataLlmGeneration itemData, NameValue[] nameValues, bool useJsonFormat = false)
		{
			var inputObject = BuildDataObject(itemData, nameValues);

			return Execute(itemData, inputObject, useJsonFormat);
		}

		private string Execute(DataflowItemDataLlmGeneration itemData, IDataObject obj = null, bool useJsonFormat = false)
		{
			var aiProcessor = _aiProcessorFactory.CreateAiProcessor(itemData, _context);
			var processor = new LlmTemplateRunProcessor(itemData, _context, aiProcessor);
			
			// A null input object becomes an empty array, so the processor runs with no input
			// items.
			var response = processor.GeneratePromptResult(obj != null ? new[] { obj } : [], useJsonFormat);
			return response.Result ?? string.Empty;
		}

		

		private static CDataObject BuildDataObject(DataflowItemDataLlmGeneration template, NameValue[] nameValues)
		{
			if (nameValues.Length == 0)
			{
				// Returns null for an empty array, and Execute treats that as no input.
				return null!;
			}

			var templateData = template;


			var obj = new CDataObject(templateData.DisplayMeta);

			// The values go into referenced slot 0 of the display meta, the same slot
			// PromptRunContext treats as the input meta. The cast throws if that object is not an
			// IEditableObject.
			var reference = (IEditableObject)obj.GetReferenced(0);

			nameValues.ForEach(nameValue => { reference.SetValue(nameValue.Name, nameValue.Value); });

			return obj;
		}
	}
}
