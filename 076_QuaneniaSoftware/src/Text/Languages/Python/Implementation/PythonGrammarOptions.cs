using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Properties;
using QuaneniaSoftware.Text.Parsing.LLParser; 

namespace QuaneniaSoftware.Text.Languages.Python.Implementation
{
	/// <summary>
	/// Implements options associated with the PythonGrammar.
	/// </summary>
	public class PythonGrammarOptions : IPythonGrammarOptions
	{
		private PythonGrammarRootNonTerminal rootNonTerminal;

		/// <summary>
		/// Initializes a new instance of the PythonGrammarOptions class.
		/// </summary>
		public PythonGrammarOptions()
		{
			// Parsing starts from the whole compilation unit unless a caller picks a different
			// root nonterminal before the parser reads these options.
			this.RootNonTerminal = PythonGrammarRootNonTerminal.CompilationUnit;
		}

		/// <summary>
		/// Gets or sets the root nonterminal for the grammar.
		/// </summary>
		/// <value>The root nonterminal for the grammar.</value>
		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "NonTerminal")]
		public PythonGrammarRootNonTerminal RootNonTerminal 
		{
			get { return this.rootNonTerminal; }
			set { this.rootNonTerminal = value; }
		}
	}
}
