/*
 * Builds the list of navigable symbols for Python classes and functions from the parse data
 * attached to a code document, for the symbol selector request. GetSymbols validates the request,
 * takes the parse data's AST and calls PopulateSymbolsFromAstNode on its root. That method
 * recurses depth-first through compilation unit statements and class and function bodies. Each
 * named class or function becomes one symbol with HTML content, its offset range in the parse
 * data's snapshot, and its nesting depth as hierarchy level.
 */
namespace QuaneniaSoftware.Text.Languages.Python.Implementation {
	
	using System;
	using System.Text;
	using QuaneniaSoftware.Internal;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Implementation;
	using Ast;
	using QuaneniaSoftware.Text.Languages.Python.Ast.Implementation;
	using Windows.Controls.SyntaxEditor.IntelliPrompt;
	using Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;

	using System.Collections.Generic;
	using Text.Parsing;

	/// <summary>
	/// Provides an <see cref="INavigableSymbol"/> provider for Python.
	/// </summary>
	public class PythonNavigableSymbolProvider : INavigableSymbolProvider {

		/// <summary>
		/// Node ids are compared against IAstNode.Id to choose which nodes become symbols or are
		/// descended into; a node with any other id ends recursion at that node.
		/// </summary>
		private const int CompilationUnitNodeId = 14000;
		private const int ClassDeclarationNodeId = 14010;
		private const int FunctionDeclarationNodeId = 14027;

		/// <summary>
		/// Provides navigable symbols for the specified context and document range.
		/// </summary>
		/// <param name="context">The navigable request context.</param>
		/// <param name="snapshotOffset">The snapshot offset to provide symbols for.</param>
		/// <param name="parentSymbol">The optional parent of the requested symbols, or <c>null</c> to not use a parent-child relationship.</param>
		/// <returns>An <see cref="INavigableSymbolSet"/> object representing the results of the request.</returns>
		/// <exception cref="T:System.ArgumentNullException">
		///   <para><paramref name="context" /> is <see langword="null" /> (<see langword="Nothing" /> in Visual Basic).</para>
		/// </exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="snapshotOffset" /> has been deleted.</exception>
		public virtual INavigableSymbolSet GetSymbols(INavigableRequestContext context, TextSnapshotOffset snapshotOffset, INavigableSymbol parentSymbol) {
			if (context == null)
				throw new ArgumentNullException("context");
			// These checks run before the context test, so a deleted offset throws even for a
			// context that would otherwise get an empty set.
			if (snapshotOffset.IsDeleted)
				throw new ArgumentOutOfRangeException(StringTable.I4y(1070));

			// Only the symbol selector context is served; every other context falls through to a
			// set built from null.
			if (context == NavigableRequestContexts.NavigableSymbolSelector) {
				// See if we have something equivalent to a "compilation unit" root
				ICodeDocument codeDocument = snapshotOffset.Snapshot.Document as ICodeDocument;
				if (codeDocument != null) {
					IPythonParseData parseData = codeDocument.ParseData as IPythonParseData;
					if ((parseData != null) && (parseData.Ast != null)) {
						List<INavigableSymbol> symbols = new List<INavigableSymbol>();

						// Symbols are built only for a root request; a non-null parent gets an
						// empty set. Ranges use parseData.Snapshot rather than the requested
						// snapshot, so they may belong to an earlier snapshot than snapshotOffset.
						if (parentSymbol == null)
							this.PopulateSymbolsFromAstNode(symbols, parseData.Snapshot, parseData.Ast, 0);

						return new NavigableSymbolSet(symbols);
					}
				}
			}

			return new NavigableSymbolSet(null);
		}

		/// <summary>
		/// Appends navigable symbols to the list using the specified <see cref="IPythonParseData"/> and optional owner symbol.
		/// </summary>
		/// <param name="symbols">The list of symbols to append to.</param>
		/// <param name="snapshot">The language snapshot.</param>
		/// <param name="node">The AST node being evaluated.</param>
		/// <param name="hierarchyLevel">The hierarchy level.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private void PopulateSymbolsFromAstNode(IList<INavigableSymbol> symbols, ITextSnapshot snapshot, IAstNode node, int hierarchyLevel) {
			// Only the three node ids below set children, so statements of any other kind are not
			// descended into, and a class or function held inside one is not listed.
			if (node != null) {
				IEnumerable<IAstNode> children = null;
				switch (node.Id) {
					// The compilation unit adds no symbol itself; with a root call at level 0,
					// top-level definitions get level 1.
					case CompilationUnitNodeId:
						CompilationUnit compilationUnit = node as CompilationUnit;
						if ((compilationUnit != null) && (compilationUnit.HasStatements))
							children = compilationUnit.Statements;
						break;

					case ClassDeclarationNodeId:
						ClassDeclaration classDeclaration = node as ClassDeclaration;
						// A class missing a name, a body or either offset is skipped together with
						// everything in its body.
						if ((classDeclaration != null) && 
							(classDeclaration.Name != null) && 
							(!String.IsNullOrEmpty(classDeclaration.Name.Text)) &&
							(classDeclaration.Body != null)) {
								if (classDeclaration.StartOffset.HasValue) {
								if (classDeclaration.EndOffset.HasValue) {
									// Content begins with a string-table format filled with one of
									// two table strings, chosen by an ordinal prefix test on the
									// name; the escaped name follows.
									StringBuilder contentSB = new StringBuilder(
										String.Format(System.Globalization.CultureInfo.InvariantCulture, 
										QuaneniaSoftware.Internal.StringTable.I4y(812), 
										(classDeclaration.Name.Text.StartsWith(QuaneniaSoftware.Internal.StringTable.I4y(572), System.StringComparison.Ordinal) 
										? QuaneniaSoftware.Internal.StringTable.I4y(932) : 
										QuaneniaSoftware.Internal.StringTable.I4y(906))));
									
									contentSB.Append(HtmlContentProvider.Escape(classDeclaration.Name.Text));

									NavigableSymbol symbol = new NavigableSymbol() {
										ContentProvider = new HtmlContentProvider(contentSB.ToString()),
										HierarchyLevel = hierarchyLevel,
										SnapshotRange = new TextSnapshotRange(snapshot, classDeclaration.StartOffset.Value, classDeclaration.EndOffset.Value)
									};
									symbols.Add(symbol);

									// Children are assigned only after the symbol is added, so
									// each class precedes its members in the list, giving a
									// pre-order sequence.
									if (classDeclaration.Body.HasChildStatements) 
										children = classDeclaration.Body.ChildStatements;
								}}
						}
						break;

					case FunctionDeclarationNodeId:
						FunctionDeclaration functionDeclaration = node as FunctionDeclaration;
						if ((functionDeclaration != null) && 
							(functionDeclaration.Name != null) && 
							(!String.IsNullOrEmpty(functionDeclaration.Name.Text)) &&
							(functionDeclaration.Body != null)) {
								// Unlike classes, the parameter list is appended after the name,
								// between an opening and a closing table string.
								if (functionDeclaration.StartOffset.HasValue) {
								if (functionDeclaration.EndOffset.HasValue) {
									StringBuilder contentSB = new StringBuilder(
										String.Format(System.Globalization.CultureInfo.InvariantCulture, 
										   QuaneniaSoftware.Internal.StringTable.I4y(812),
										   (functionDeclaration.Name.Text.StartsWith(QuaneniaSoftware.Internal.StringTable.I4y(572), StringComparison.Ordinal) ? StringTable.I4y(988) : StringTable.I4y(960))));

									contentSB.Append(HtmlContentProvider.Escape(functionDeclaration.Name.Text));
									contentSB.Append(StringTable.I4y(1018));
									if (functionDeclaration.HasParameters) {
										bool firstParameter = true;
										foreach (Parameter parameter in functionDeclaration.Parameters) {
											if ((parameter != null) && 
												(parameter.Name != null) && 
												(!String.IsNullOrEmpty(parameter.Name.Text))) {
												// firstParameter changes only for listed parameters,
												// so skipped ones add no separator: named a, an
												// unnamed one, then b, gives a, separator, b.
												if (!firstParameter) {
													contentSB.Append(StringTable.I4y(1024));
												}
												firstParameter = false;
												// Only Array and Reference kinds get a marker before
												// the name; other kinds get none.
												switch (parameter.Kind) {
													case ParameterKind.Array:
														contentSB.Append(StringTable.I4y(1032));
														break;
													case ParameterKind.Reference:
														contentSB.Append(StringTable.I4y(1040));
														break;
												}

												contentSB.Append(HtmlContentProvider.Escape(parameter.Name.Text));
											}
										}
									}
									contentSB.Append(StringTable.I4y(1046));

									NavigableSymbol symbol = new NavigableSymbol() {
										ContentProvider = new HtmlContentProvider(contentSB.ToString()),
										HierarchyLevel = hierarchyLevel,
										SnapshotRange = new TextSnapshotRange(snapshot, functionDeclaration.StartOffset.Value, functionDeclaration.EndOffset.Value)
									};
									symbols.Add(symbol);
									if (functionDeclaration.Body.HasChildStatements) 
										children = functionDeclaration.Body.ChildStatements;
								}}
						}
						break;
				}

				// Each child is visited one level deeper: a method in a top-level class gets level
				// 2 under the class's level 1.
				if (children != null) 
					foreach (var child in children) 
						this.PopulateSymbolsFromAstNode(symbols, snapshot, child, hierarchyLevel + 1);
			}
		}
	}
}
