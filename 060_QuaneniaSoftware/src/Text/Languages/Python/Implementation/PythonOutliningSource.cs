namespace QuaneniaSoftware.Text.Languages.Python.Implementation;

using System;
using System.Diagnostics.CodeAnalysis;

using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Outlining.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Outlining;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.Python.Ast.Implementation;
using QuaneniaSoftware.Text.Languages.Python;

/// <summary>
/// Represents a source that parses Python code.
/// </summary>
public class PythonOutliningSource : RangeOutliningSourceBase {

	private enum PythonNonterminalId { ClassDeclaration = 14010, FunctionDeclaration = 14027 }

	/// <summary>
	/// Built once in the static constructor and shared by every instance, so all sources agree on
	/// the same class and function node definitions.
	/// </summary>
	private static OutliningNodeDefinition classNodeDefinition;
	private static OutliningNodeDefinition functionNodeDefinition;

	static PythonOutliningSource() {
		// Python blocks close by dedent rather than a token, so these nodes have no end delimiter.
		classNodeDefinition = new OutliningNodeDefinition(StringTable.I4y(1124)) { HasEndDelimiter = false };
		functionNodeDefinition = new OutliningNodeDefinition(StringTable.I4y(1160)) { HasEndDelimiter = false, IsImplementation = true };
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PythonOutliningSource"/> class.
	/// </summary>
	/// <param name="snapshot">An <see cref="ITextSnapshot"/>.</param>
	public PythonOutliningSource(ITextSnapshot snapshot) : base(snapshot) { }

	private void AddClassNodes(ITextBufferReader? reader, ClassDeclaration classDeclaration) {
		if (classDeclaration.Body is null) return;

		AddNode(reader, classDeclaration.Body.StartOffset, classDeclaration.Body.EndOffset, classNodeDefinition);
	}

	private void AddFunctionNodes(ITextBufferReader? reader, FunctionDeclaration functionDeclaration) {
		if (functionDeclaration.Body is null) return;

		AddNode(reader, functionDeclaration.Body.StartOffset, functionDeclaration.Body.EndOffset, functionNodeDefinition);
	}

	/// <summary>
	/// A usable end offset gives a closed range; a missing end, or one past the reader's length,
	/// leaves the node open at the start offset.
	/// </summary>
	private void AddNode(ITextBufferReader? reader, int? startOffset, int? endOffset, IOutliningNodeDefinition? nodeDefinition) {
		// A null or negative start, or a missing definition, adds nothing.
		if ((startOffset is null) || (startOffset.Value < 0) || (nodeDefinition is null)) return;

		if (endOffset is not null)
			if ((reader is null) || (endOffset.Value <= reader.Length)) {
				// An empty or inverted range, such as start 40 with end 40, is dropped rather than
				// added as an open node.
				if (startOffset.Value >= endOffset.Value) return;

				AddNode(new TextRange(startOffset.Value, endOffset.Value), nodeDefinition);
				return;
			}

		AddOpenNode(startOffset.Value, nodeDefinition);
	}

	/// <summary>
	/// Adds nodes to the outlining tree based on the specified <see cref="IPythonParseData"/>.
	/// </summary>
	/// <param name="parseData">The <see cref="IPythonParseData"/> that contains the editor document contents.</param>
	/// <exception cref="ArgumentNullException"><i>parseData</i> is <see langword="null"/>.</exception>
#pragma warning disable RS0026
	public virtual void AddNodesFromParseData(IPythonParseData parseData) {
		if (parseData is null)
			throw new ArgumentNullException(nameof(parseData));

		// With no snapshot the reader stays null, and AddNode then trusts any end offset without a
		// length check.
		ITextBufferReader? reader = parseData.Snapshot is not null ? parseData.Snapshot.GetReader(0).BufferReader : null;

		this.AddNodesFromParseData(parseData, reader);
	}
#pragma warning restore RS0026

	/// <summary>
	/// Adds nodes to the outlining tree based on the specified <see cref="IPythonParseData"/> and <see cref="ITextBufferReader"/>.
	/// </summary>
	/// <param name="parseData">The <see cref="IPythonParseData"/> that contains the editor document contents.</param>
	/// <param name="reader">An <see cref="ITextBufferReader"/> that can be used to read ranges of the document contents.</param>
	/// <exception cref="ArgumentNullException"><i>parseData</i> is <see langword="null"/>.</exception>
	[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
#pragma warning disable CS8602
	protected void AddNodesFromParseData(IPythonParseData parseData, ITextBufferReader reader) {
		if (parseData is null)
			throw new ArgumentNullException(nameof(parseData));

		// Only the top-level children are walked here; AddNodesRecursive takes care of nesting.
		if (parseData.Ast is not null)
			foreach (IAstNode astNode in parseData.Ast.Children) this.AddNodesRecursive(reader, astNode);
	}
#pragma warning restore CS8602

	/// <summary>
	/// Adds nodes to the outlining tree recursively based on the specified <see cref="IAstNode"/>.
	/// </summary>
	/// <param name="reader">An <see cref="ITextBufferReader"/> that can be used to read ranges of the document contents.</param>
	/// <param name="astNode">The <see cref="IAstNode"/> to add a node for.</param>
	[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
	[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "ast")]
	protected virtual void AddNodesRecursive(ITextBufferReader? reader, IAstNode? astNode) {

		if (astNode is not null) {
			// The node id is checked first and the type pattern second, so a node whose id matches
			// but whose type differs is skipped.
			switch (astNode.Id) {
				case (int)PythonNonterminalId.ClassDeclaration:
					switch (astNode) {
						case ClassDeclaration classDeclaration: AddClassNodes(reader, classDeclaration); break;
					}
					break;
				case (int)PythonNonterminalId.FunctionDeclaration:
					switch (astNode) {
						case FunctionDeclaration functionDeclaration: AddFunctionNodes(reader, functionDeclaration); break;
					}
					break;
			}

			// Children are visited after the node itself, so class and function bodies inside
			// other bodies get their own nodes too.
			if (astNode.HasChildren)
				foreach (IAstNode child in astNode.Children) AddNodesRecursive(reader, child);
		}
	}
}
