using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine.Parser_Files.Atl.AtlParser;

namespace Selmerel.Parser
{
	/// <summary>
	/// Represents an ATL script, which is a collection of parsed commands from an ATL statement.
	/// </summary>
	public class AtlScript
	{
		public string CurrentDocumentFilePath { get; set; }

		public Type CurrentCommandParserType { get; set; }

		/// <summary>
		/// Gets or sets the ATL source code represented by this script instance.
		/// </summary>
		public string Text { get; set; }

		/// <summary>
		/// Gets or sets the status of this script instance.
		/// </summary>
		public AtlScriptStatus Status { get; set; }

		/// <summary>
		/// Gets the collection of parsed commands from this script's source input.
		/// </summary>
		public LinkedList<AtlCommand> Commands { get; private set; }

		/// <summary>
		/// Gets a list containing errors, if any, which occurred while parsing this script.
		/// </summary>
		public LangErrorInfoList Errors { get; private set; }

		/// <summary>
		/// Gets or sets the type checker that checked, if ever, the source code of this script.
		/// This property persists the result from performing a type check operation.
		/// </summary>
		public IAtlTypeChecker CurrentTypeChecker { get; set; }

		public IAtlContext AtlContext { get; init; }

		/// <summary>
		/// Gets intellisense context of the script from the latest active type checker.
		/// </summary>
		public IAtlIntellisenseContext AtlIntellisenseContext => GetIntellisenseContext();

		/// <summary>
		/// Constructs a new ATL script instance from parsed commands and the errors found while parsing them.
		/// </summary>
		/// <param name="commands">The parsed commands of this script.</param>
		/// <param name="errors">The errors found while parsing, or null for none.</param>
		public AtlScript(IEnumerable<AtlCommand> commands, LangErrorInfoList errors = null)
		{
			// The commands are copied into a new list, but the copy constructor shares the same
			// list and error list with its source.
			Commands = new LinkedList<AtlCommand>(commands);
			Errors = errors ?? new LangErrorInfoList();
			Text = String.Empty;
			// The context is built from the empty Text, so it is not updated when Text is set
			// later.
			AtlContext = new AtlContext(Text);
			Status = AtlScriptStatus.Initial;
			CurrentDocumentFilePath = String.Empty;
		}

		public AtlScript(AtlScript script)
		{
			Commands = script.Commands;
			Errors = script.Errors;
			Text = script.Text;
			AtlContext = script.AtlContext;
			Status = script.Status;
			CurrentDocumentFilePath = script.CurrentDocumentFilePath;
			CurrentCommandParserType = script.CurrentCommandParserType;
			CurrentTypeChecker = script.CurrentTypeChecker;
		}

		/// <summary>
		/// Status always ends as Parsed, whatever the parsed script reported. Text, AtlContext and
		/// CurrentTypeChecker are left unchanged.
		/// </summary>
		public void AssignParserProperties(AtlScript parsedScript)
		{
			Status = parsedScript.Status;
			Commands = parsedScript.Commands;
			Errors = parsedScript.Errors;
			Status = AtlScriptStatus.Parsed;
			CurrentCommandParserType = parsedScript.CurrentCommandParserType;
		}

		private IAtlIntellisenseContext GetIntellisenseContext()
		{
			// Returns null until a type checker has been assigned.
			return CurrentTypeChecker?.GetIntellisenseContext();
		}

		/// <summary>
		/// Reparses the current Text and replaces the commands and errors. The previous type
		/// checker is kept.
		/// </summary>
		public void Parse()
		{
			var parser = new AtlScriptParser(Text);
			var parsedScript = parser.ParseScript();
			AssignParserProperties(parsedScript);
		}

		public string GetGeneratedText()
		{
			var codeGenerator = new AtlCodeGenerator(this);
			codeGenerator.Process();
			return codeGenerator.GenerateCode();
		}
	}
}
