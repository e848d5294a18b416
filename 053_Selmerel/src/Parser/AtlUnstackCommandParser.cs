/*
 * Parses the body of an Unstack command: a parenthesized key column list, then either a GROUP
 * COUNT = integer clause or a PIVOT clause, then INPUT and OUTPUT column lists. GetUnstackType
 * picks the concrete unstack node from the current token. Parse then fills that node's Keys,
 * Columns and Output lists in the order the clauses appear. The keys are read before the node
 * exists, so they are held and appended once it is created.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using static Selmerel.Parser.IntellisenseTypes;
using static Selmerel.Parser.LexerTokenKind;

namespace Selmerel.Parser
{
	/// <summary>
	/// Represents a parser for ATL command Unstack command. This class inherits from the AtlCommandParserWithDestinationDataset.
	/// </summary>
	public class AtlUnstackCommandParser : AtlCommandParserWithDestinationDataset
	{
		public AtlUnstackCommandParser(TextReader reader) : base(reader)
		{ }

		public AtlUnstackCommandParser(string expr) : base(expr)
		{ }

		public AtlUnstackCommandParser(LexerBase lexer) : base(lexer)
		{ }

		protected override AtlCommand Parse()
		{
			Accept(Reserved(Key));

			// The key list precedes the GROUP COUNT or PIVOT keyword, so it must be parsed before
			// GetUnstackType can decide which node to build.
			var keysList = ParseInOpenCloseParens(() => ParseSelectedSourceColumns(1));
			var unstack = GetUnstackType();
			unstack.Keys.Nodes.AddRange(keysList.Nodes);
			
			Accept(Reserved(Input));
			unstack.Columns.Nodes.AddRange(ParseInOpenCloseParens(() => ParseSelectedSourceColumns(1)).Nodes);

			Accept(Reserved(Output));
			var fList = ParseInOpenCloseParens(() => ParseSelectedDestinationColumns(ParseNewColumnWithOptionalDatatype));
			// Output nodes are appended only when the parenthesized output list returned a value.
			if (fList != null)
			{
				unstack.Output.Nodes.AddRange(fList.Nodes);
			}

			return unstack;
		}

		private AtlSelectedConstants ParseSelectedConstants(DataType type)
		{
			return new AtlSelectedConstants(ParseTokenSeparatedFunctions(() => ParseOutput(type),Comma, 1));
		}

		private T ParseInOpenCloseParens<T>(Func<T> parseMethod)
		{
			Accept(Reserved(OpenParen));
			var t = parseMethod();
			Accept(Reserved(CloseParen));
			return t;
		}

		private AtlUnstackBase GetUnstackType()
		{
			// Expect checks the current token against both alternatives without consuming it, so
			// the switch below can still branch on its kind, and ParseGroupCount or ParsePivot
			// accept it themselves.
			Expect(SingleReserved(Pivot), CompoundKeywords(Group, Count));

			// In the Pivot arm, arguments evaluate left to right, so the pivot column is read
			// before the parenthesized string constants, matching text such as PIVOT col DRIVER
			// VALUES ('a', 'b').
			return Lexer.Token.Kind switch
			{
				LexerTokenKind.Group => new AtlUnstackSequence(ParseGroupCount()),
				LexerTokenKind.Pivot => new AtlUnstackPivot(ParsePivot(), ParseInOpenCloseParens(() => ParseSelectedConstants(DataType.String)).Nodes),
				_ => throw ParserException(LangErrorType.UnexpectedToken)
			};
		}

		private AeConstant ParseGroupCount()
		{
			Accept(Reserved(Group));
			Accept(Reserved(Count));
			Accept(Reserved(Equal));
			Expect(IntegerConstant(AtlTokenDescription.GroupCount));

			return ParseInteger();
		}

		private AtlColumn ParsePivot()
		{
			Accept(Reserved(Pivot));

			var pivotColumn = ParseSourceColumn();

			Accept(CompoundKeywords(Driver, Values));
			Accept(Reserved(Values));

			return pivotColumn;
		}


		private AtlConstant ParseOutput(DataType type)
		{
			// Each pivot value must be a string literal token before it is converted to a constant
			// of the requested type.
			Expect(StringLiteral(AtlTokenDescription.OutputColumn));

			return ParseAtlConstant(type);
		}

		private AtlConstant ParseAtlConstant(DataType type)
		{
			AtlConstant constant;
			// Only Integer and String are handled; any other type throws an AtlException.
			switch (type)
			{
				case DataType.Integer:
					constant = new(ParseInteger());
					break;
				case DataType.String:
					constant = new(ParseStringLiteral());
					break;
				default:
					throw new AtlException($"Unexpected data type {type}");
			}

			return constant;
		}
	}
}
