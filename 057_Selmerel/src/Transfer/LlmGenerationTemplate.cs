/*
 * Holds an LLM generation template, meaning its provider, prompts, input and output layouts and
 * cardinality, and loads one by name. Loading first looks for a .template file under the relative
 * PlugIn/LlmTemplates folder, then for an embedded resource. It reads the XML by its root element
 * and accepts a template, an LLMGenerationDocument wrapper or a whole dataflow document. Whatever
 * the source, the loaded template is renamed to the requested name.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Transfer.Dataflow;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Selmerel.DataContracts;

namespace Selmerel.Transfer
{
	public class LlmGenerationTemplate : IVerifiable, ILlmGenerationTemplate, INamed
	{
		/// <summary>
		/// Stays OpenAi when the XML gives no provider element.
		/// </summary>
		public string AiProvider { get; set; } = "OpenAi";
		[XmlArrayItem("Prompt")]
		public PromptList Prompts { get; set; } = new PromptList();

		public RecordLayout InputLayout { get; set; } = new RecordLayout();

		public RecordLayout OutputLayout { get; set; } = new RecordLayout();
		public LlmGenerationTemplate() : base() { }

		/// <summary>
		/// Copies each setting from another template, such as the item data of a dataflow action.
		/// </summary>
		public LlmGenerationTemplate(ILlmGenerationTemplate llmGenerationDocument) 
		{
			Name = llmGenerationDocument.Name;
			AiProvider = llmGenerationDocument.AiProvider;
			Prompts = llmGenerationDocument.Prompts;
			InputLayout = llmGenerationDocument.InputLayout;
			OutputLayout = llmGenerationDocument.OutputLayout;
			CardinalityType = llmGenerationDocument.CardinalityType;
		}
		public const string TemplateSubFolder = "LlmTemplates";

		public string Name { get; set; }

		public LlmGeneratorCardinalityType CardinalityType { get; set; }

		public static LlmGenerationTemplate Load(string templateName, IFlowContext context = null)
		{
			if (!TryLoad(templateName, context, out var template))
			{
				// A template missing from both the plug-in folder and the embedded resources is
				// reported as FileNotFoundException.
				throw new FileNotFoundException($"Template {templateName} not found.");
			}

			return template;
		}

		public static List<string> GetAvailableTemplateNames()
		{
			var templatePaths = new List<string>();
			var basePath = Path.Combine(string.Empty, "PlugIn");

			if (Directory.Exists(basePath))
			{
				var templateFilesInUserDefinedDirectory = GetFilesFromDirectory(Path.Combine(basePath, TemplateSubFolder));
				// Folder templates are listed before embedded ones, and Distinct keeps the first
				// copy of a name found in both places.
				templatePaths.AddRange(templateFilesInUserDefinedDirectory.Select(Path.GetFileNameWithoutExtension));
			}

			var embeddedTemplatePaths = LlmResourceProvider.GetEmbeddedTemplateFiles();
			templatePaths.AddRange(embeddedTemplatePaths.Select(Path.GetFileNameWithoutExtension));

			return templatePaths.Distinct().Where(template => template != null).ToList();
		}

		private static string[] GetFilesFromDirectory(string directory)
		{
			// A missing folder yields no names rather than an exception.
			if (!Directory.Exists(directory)) return Array.Empty<string>();

			return Directory.GetFiles(directory, "*.template");
		}

		private static bool TryLoad(string templateName, IFlowContext context, out LlmGenerationTemplate template)
		{
			var basePath = Path.Combine(string.Empty, "PlugIn");

			// For GenerateSql this joins PlugIn, LlmTemplates and GenerateSql.template.
			var filePath = Path.Combine(basePath, TemplateSubFolder, $"{templateName}.template");

			// A file on disk takes precedence over an embedded template with the same name.
			if (FilePath.FileExists(filePath))
			{
				template = LoadFromFile(filePath);
				template.Name = templateName;
				return true;
			}

			using var templateStream = LlmResourceProvider.GetTemplateStream(templateName);

			if (templateStream == null)
			{
				template = null;
				return false;
			}

			var reader = new StreamReader(templateStream);
			var text = reader.ReadToEnd();
			// The template name is passed as the path argument, and the name set below replaces
			// whatever LoadFromText assigned.
			template = LoadFromText(templateName, text);
			template.Name = templateName;
			return true;
		}

		private static LlmGenerationTemplate LoadFromFile(string filePath)
		{
			var text = FilePath.ReadAllText(filePath);
			return LoadFromText(filePath, text);
		}

		private static LlmGenerationTemplate LoadFromText(string filePath, string text)
		{
			var rootElementName = GetRootElementType(text);
			LlmGenerationTemplate template;
			// Root names are compared case-sensitively, so LLMGenerationDocument and
			// LlmGenerationTemplate must match exactly; any other root throws.
			switch (rootElementName)
			{
				case "LlmGenerationTemplate":
					template = XmlConverter.XmlToClassObject<LlmGenerationTemplate>(text);
					break;
				case "LLMGenerationDocument":
					template = XmlConverter.XmlToClassObject<LLMGenerationDocument>(text).LlmGenerationTemplate;
					break;
				case "DataflowDocument":
					template = ExtractFromDataflowDocument(text, filePath);
					break;
				default:
					throw new InvalidOperationException("Invalid XML file format.");
			}

			return template;
		}

		private static LlmGenerationTemplate ExtractFromDataflowDocument(string text, string filePath)
		{
			var dtf = XmlConverter.XmlToClassObject<DataflowDocument>(text);
			// Only the first action with the LLMGenerate template is used; its item data must be a
			// DataflowItemDataLlmGeneration, or the cast throws.
			var item = dtf.Actions.FirstOrDefault(action => action.ActionTemplateName == "LLMGenerate");
			if (item == null)
			{
				throw new InvalidOperationException("No LLM generation action found in the XML file.");
			}

			var itemData = (DataflowItemDataLlmGeneration)item.ItemData;
			var template = new LlmGenerationTemplate(itemData)
			{
				Name = Path.GetFileNameWithoutExtension(filePath),
			};

			return template;
		}

		private static string GetRootElementType(string str)
		{
			// Declarations and comments are not element nodes, so the first element read is the
			// root.
			using var reader = XmlReader.Create(new StringReader(str));
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					return reader.Name;
				}
			}
			throw new InvalidOperationException("No root element found in the XML file.");
		}

		public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
		{
			// Both layout errors are reported before the prompts are checked; an empty prompt list
			// ends verification after its own error.
			if (!InputLayout.HasElementDeep())
			{
				context.AddError("Input layout is empty.");
			}

			if (!OutputLayout.HasElementDeep())
			{
				context.AddError("Output layout is empty.");
			}

			if (Prompts.Count == 0)
			{
				context.AddError("Prompt list is empty.");
				return;
			}

			foreach (var prompt in Prompts)
			{
				prompt.Verify(context);
			}
		}
	}
}
