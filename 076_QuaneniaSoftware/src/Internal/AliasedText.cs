using System.Text;
using QuaneniaSoftware.Text.Languages.Python.Reflection;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Represents text within a collection derived from a "from <c>text</c> import <c>alias</c>" statement.
	/// </summary>
	internal class AliasedText : IAliasedText {
		/// <summary>
		/// Represents an aliased text value representing "*".
		/// </summary>
		public readonly static IAliasedText Empty = new AliasedText("*", null);

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="AliasedText"/> class.
		/// </summary>
		/// <param name="text">The text value.</param>
		/// <param name="alias">The alias.</param>
		public AliasedText(string text, string alias = null) {
			this.Text = text;
			this.Alias = alias;
		}
		#endregion

		/// <summary>
		/// Gets the alias.
		/// </summary>
		/// <value>The alias.</value>
		public string Alias { get; private set; }

		/// <summary>
		/// Gets the text value.
		/// </summary>
		/// <value>The text value.</value>
		public string Text { get; private set; }

		/// <summary>
		/// Gets a string representation of the instance.
		/// </summary>
		/// <returns>A string representation of the instance.</returns>
		public override string ToString() {
			StringBuilder result = new StringBuilder();
			result.Append(this.Text);

			// A null or empty alias prints just the text, for example "os"; otherwise it prints
			// "os as o".
			if (!string.IsNullOrEmpty(this.Alias)) {
				result.Append(" as ");
				result.Append(this.Alias);
			}

			return result.ToString();
		}
	}
}
