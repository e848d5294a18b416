using System;
using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Text.Languages.Python.Implementation
{
	/// <summary>
	/// Provider that manufactures Python tokenizers and related taggers.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "14.1.602.0")]
	public class PythonTokenTaggerProvider : TaggerProviderBase<PythonTokenTagger>, ICodeDocumentTaggerProvider
	{

		private IPythonClassificationTypeProvider  classificationTypeProvider;

		/// <summary>
		/// Initializes a new instance of the PythonTokenTaggerProvider class.
		/// </summary>
		/// <param name="classificationTypeProvider">The classification types provider.</param>
		public PythonTokenTaggerProvider(IPythonClassificationTypeProvider classificationTypeProvider)
		{
			if (classificationTypeProvider == null)
				throw new ArgumentNullException("classificationTypeProvider");

			this.classificationTypeProvider = classificationTypeProvider;
		}

		/// <inheritdoc/>
		public ITagger<T> GetTagger<T>(ICodeDocument document) where T : ITag
		{
			if (typeof(ITagger<T>).IsAssignableFrom(typeof(PythonTokenTagger)))
			{
				TaggerFactory taggerFactory = new TaggerFactory(this, document);
				return document.Properties.GetOrCreateSingleton(typeof(ITagger<ITokenTag>), new PropertyDictionary.Creator<PythonTokenTagger>(taggerFactory.CreateTagger)) as ITagger<T>;
			}
			return null;
		}
		
		/// <summary>
		/// Provides a factory for creating single instances of the Python token tagger.
		/// </summary>
		public class TaggerFactory
		{

			private ICodeDocument document;
			private PythonTokenTaggerProvider provider;

			/// <summary>
			/// Initializes a new instance of the TaggerFactory class.
			/// </summary>
			/// <param name="provider">The provider.</param>
			/// <param name="document">The document that is using the tagger.</param>
			internal TaggerFactory(PythonTokenTaggerProvider provider, ICodeDocument document)
			{
				this.document = document;
				this.provider = provider;
			}

			/// <summary>
			/// Returns a new single instance of the Python tokenizer tagger.
			/// </summary>
			/// <returns>A new single instance of the Python tokenizer tagger.</returns>
			public PythonTokenTagger CreateTagger()
			{
				return new PythonTokenTagger(document, provider.classificationTypeProvider);
			}

		}

	}
}
