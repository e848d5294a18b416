using System.Diagnostics.CodeAnalysis;

using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Languages.Python.Ast.Implementation;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.Products;
using QuaneniaSoftware.Products.Addons.Python;

namespace QuaneniaSoftware.Text.Languages.Python.Implementation
{
	/// <summary>
    /// Represents a Python syntax language.
	/// </summary>
	[SuppressMessage("Microsoft.Design","CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    public class PythonSyntaxLanguage : SyntaxLanguage, ICodeDocumentLifecycleEventSink, ICodeDocumentPropertyChangeEventSink
	{

		/// <summary>
		/// This static is not read or written anywhere in this class.
		/// </summary>
		private static AssemblyLicenseType assemblyLicenseType;

		/// <summary>Initializes a new instance of the <see cref="PythonSyntaxLanguage"/> class with its project and default providers.</summary>
		public PythonSyntaxLanguage() : base("Python")
		{
			this.RegisterService<Text.Lexing.ILexer>(new PythonLexer());
			this.RegisterService<IParser>(new PythonParser());
			this.RegisterService(new PythonTokenTaggerProvider(new PythonClassificationTypeProvider()));
			this.RegisterService<IProject>(new Reflection.Implementation.Project());
			this.RegisterService(new PythonCompletionProvider());
			this.RegisterService<Windows.Controls.SyntaxEditor.Outlining.IOutliner>(new PythonOutliner());
			this.RegisterService(new PythonIndentProvider());
			this.RegisterService<Windows.Controls.SyntaxEditor.IntelliPrompt.INavigableSymbolProvider>(new PythonNavigableSymbolProvider());
			this.RegisterService(new PythonCodeBlockFinder());
			this.RegisterService(new PythonQuickInfoProvider());
			this.RegisterService(new PythonParameterInfoProvider());
		}

		void ICodeDocumentLifecycleEventSink.NotifyDocumentAttached(ICodeDocument? document)
		{
			this.OnDocumentAttached(document);
		}

		void ICodeDocumentLifecycleEventSink.NotifyDocumentDetached(ICodeDocument? document)
		{
			this.OnDocumentDetached(document);
		}

		void ICodeDocumentPropertyChangeEventSink.NotifyFileNameChanged(ICodeDocument? document, StringPropertyChangedEventArgs e)
		{
			this.OnDocumentFileNameChanged(document, e);
		}

		void ICodeDocumentPropertyChangeEventSink.NotifyParseDataChanged(ICodeDocument? document, ParseDataPropertyChangedEventArgs e)
		{
			this.OnDocumentParseDataChanged(document, e);
		}

		/// <summary>Adds an active module.</summary>
		/// <param name="moduleKey">The key representing the module.</param>
		/// <param name="ast">The <see cref="CompilationUnit"/> node for the module.</param>
		private void AddActiveModule(string moduleKey, CompilationUnit? ast)
		{
			// Empty keys and missing ASTs are skipped so the project never holds an entry without
			// a usable key or syntax tree.
			if (string.IsNullOrEmpty(moduleKey))
				return;
			if (ast == null)
				return;
			// With no IProject service registered on the language, the active module list is
			// simply left alone.
			var project = this.GetService<IProject>();
			if (project != null)
				project.ActiveModules.Add(moduleKey, ast);
		}

		/// <summary>Returns a key describing the specified document.</summary>
		/// <param name="document">The document for which to return the key.</param>
		/// <returns>A key describing the specified document, or <see langword="null"/> if no document was specified.  Either the file name or the unique ID will be returned.</returns>
		private static string? GetDocumentKey(ICodeDocument? document)
		{
			if (document == null)
				return null;
			// Untitled documents fall back to their unique ID, so the key changes once a file name
			// is assigned; OnDocumentFileNameChanged handles that move.
			return (string.IsNullOrEmpty(document.FileName) ? document.UniqueId.ToString() : document.FileName);
		}

		/// <summary>Removes an active module.</summary>
		/// <param name="moduleKey">The key representing the module.</param>
		private void RemoveActiveModule(string moduleKey)
		{
			if (string.IsNullOrEmpty(moduleKey))
				return;
			var project = this.GetService<IProject>();
			if (project != null)
				project.ActiveModules.Remove(moduleKey);
		}

		/// <summary>Called when the <see cref="ICodeDocumentLifecycleEventSink.NotifyDocumentAttached"/> method is called.</summary>
		/// <param name="document">The document that was attached.</param>
		protected virtual void OnDocumentAttached(ICodeDocument? document)
		{
		}
		
		/// <summary>Called when the <see cref="ICodeDocumentLifecycleEventSink.NotifyDocumentDetached"/> method is called.</summary>
		/// <param name="document">The document that was detached.</param>
		protected virtual void OnDocumentDetached(ICodeDocument? document)
		{
			string? moduleKey = PythonSyntaxLanguage.GetDocumentKey(document);
			// Removal is attempted only if the current parse data holds a CompilationUnit, which
			// mirrors the condition under which it was added.
			if ((!string.IsNullOrEmpty(moduleKey)) && (document?.ParseData as IPythonParseData)?.Ast is CompilationUnit)
				this.RemoveActiveModule(moduleKey);
		}
		
		/// <summary>Called when the <see cref="ICodeDocumentPropertyChangeEventSink.NotifyFileNameChanged"/> method is called.</summary>
		/// <param name="document">The document for which the event occurred.</param>
		/// <param name="e">A <see cref="StringPropertyChangedEventArgs"/> that contains the event data.</param>
		protected virtual void OnDocumentFileNameChanged(ICodeDocument? document, StringPropertyChangedEventArgs? e)
		{

			if ((document != null) && (e != null))
			{
				if (document.ParseData is IPythonParseData parseData)
				{
					if (parseData.Ast is CompilationUnit ast)
					{
						// The old key is rebuilt the same way as in GetDocumentKey. An empty old
						// name means the module was stored under the unique ID.
						string key = (string.IsNullOrEmpty(e.OldValue) ? document.UniqueId.ToString() : e.OldValue);
						if (!string.IsNullOrEmpty(key))
							this.RemoveActiveModule(key);

						// The module is re-added under the new key with the current AST, so a
						// rename moves the entry rather than duplicating it.
						key = (string.IsNullOrEmpty(e.NewValue) ? document.UniqueId.ToString() : e.NewValue);
						if (!string.IsNullOrEmpty(key))
							this.AddActiveModule(key, ast);
					}
				}
			}

		}

		/// <summary>Called when the <see cref="ICodeDocumentPropertyChangeEventSink.NotifyParseDataChanged"/> method is called.</summary>
		/// <param name="document">The document for which the event occurred.</param>
		/// <param name="e">A <see cref="ParseDataPropertyChangedEventArgs"/> that contains the event data.</param>
		protected virtual void OnDocumentParseDataChanged(ICodeDocument? document, ParseDataPropertyChangedEventArgs? e)
		{
			string? moduleKey = PythonSyntaxLanguage.GetDocumentKey(document);
			if ((document != null) && (e != null) && (!string.IsNullOrEmpty(moduleKey)))
			{
				// The old entry is removed before the new one is added, so a reparse replaces the
				// module under the same key. If the new parse has no CompilationUnit, the module
				// stays removed.
				if ((e.OldValue as IPythonParseData)?.Ast is CompilationUnit)
					this.RemoveActiveModule(moduleKey);
				
				if ((e.NewValue as IPythonParseData)?.Ast is CompilationUnit ast)
					this.AddActiveModule(moduleKey, ast);
			}
		}

	}
}
