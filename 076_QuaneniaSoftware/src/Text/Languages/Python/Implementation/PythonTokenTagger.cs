using System;
using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Tagging.Implementation;

namespace QuaneniaSoftware.Text.Languages.Python.Implementation {
	/// <summary>
	/// Represents an <see cref="QuaneniaSoftware.Text.Tagging.ITokenTag"/> tagger for Python.
	/// </summary>
	public class PythonTokenTagger : TokenTagger {

		private IPythonClassificationTypeProvider classificationTypeProvider;

		/// <summary>
		/// Initializes a new instance of the <see cref="PythonTokenTagger"/> class.
		/// </summary>
		/// <param name="document">The producer.</param>
		/// <param name="classificationTypeProvider">The light weight classifications provider.</param>
		public PythonTokenTagger(ICodeDocument document, IPythonClassificationTypeProvider classificationTypeProvider) : base(document) {
			// The provider is required because every Python category returned by ClassifyToken is
			// read from it.
			if (classificationTypeProvider == null)
				throw new ArgumentNullException("classificationTypeProvider");

			this.classificationTypeProvider = classificationTypeProvider;
		}

		/// <summary>
		/// Gets an <see cref="IClassificationType"/> appropriate for the specified token.
		/// </summary>
		/// <param name="token">The token.</param>
		/// <returns>An <see cref="IClassificationType"/> appropriate for the specified token.</returns>
		public override IClassificationType ClassifyToken(IToken token) {
			// A null token is passed on so the base class decides its classification instead of
			// the Python checks.
			if (token == null) {
				return base.ClassifyToken(token);
			}

			var tokenId = token.Id;

			// The checks run in a fixed order and the first match wins, so a token id accepted by
			// more than one category takes the earlier one; reordering changes colouring.
			if (PythonTokenId.IsKeywordClassificationType(tokenId)) {
				return this.classificationTypeProvider.Keyword;
			}

			if (PythonTokenId.IsIdentifierClassificationType(tokenId)) {
				return this.classificationTypeProvider.Identifier;
			}

			if (PythonTokenId.IsCommentClassificationType(tokenId)) {
				return this.classificationTypeProvider.Comment;
			}

			if (PythonTokenId.IsStringClassificationType(tokenId)) {
				return this.classificationTypeProvider.String;
			}

			if (PythonTokenId.IsNumberClassificationType(tokenId)) {
				return this.classificationTypeProvider.Number;
			}

			if (PythonTokenId.IsOperatorClassificationType(tokenId)) {
				return this.classificationTypeProvider.Operator;
			}

			if (PythonTokenId.IsPunctuationClassificationType(tokenId)) {
				return this.classificationTypeProvider.Punctuation;
			}

			if (PythonTokenId.IsPythonSystemIdentifierClassificationType(tokenId)) {
				return this.classificationTypeProvider.PythonSystemIdentifier;
			}

			// Token ids matching no Python category fall back to the base classification.
			return base.ClassifyToken(token);
		}
	}
}
