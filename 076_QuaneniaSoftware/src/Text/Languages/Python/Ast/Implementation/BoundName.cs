using System;
using System.CodeDom.Compiler;

namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
	/// <summary>
	/// Represents a declared type name and its associated value.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "14.2.610.0")]
	public class BoundName : Expression
	{
		private string binding;
		private string original;

		/// <summary>
		/// Returns the original name as a string, with the binding shown if they don't match.
		/// </summary>
		/// <returns>The original name of the item, with binding shown if they don't match.</returns>
		public override string ToString() {
			return this.Original + (!String.IsNullOrEmpty(this.Binding) ? " (" + this.Binding : null);
		}

		/// <summary>
		/// Gets or sets the token's <see cref="string"/> value.
		/// </summary>
		public override string Value {
			get => String.Format(System.Globalization.CultureInfo.CurrentCulture, "<{0}>: {1}", this.GetType().Name, this.ToString());
			set => throw new NotImplementedException();
		}
		/// <inheritdoc/>
		public override int Id => 14008;

		/// <summary>
		/// Gets the resolved binding or <see cref="ResolvedFirstName"/> if that is of a higher precedence when both are specified.
		/// </summary>
		public string ResolvedBinding => !String.IsNullOrEmpty(this.Binding) ? this.Binding : this.ResolvedFirstName;

		/// <summary>
		/// Gets the resolved first name by splitting <see cref="Original"/> at the first period (.) occurrence.
		/// </summary>
		public string ResolvedFirstName {
			get {
				if (!String.IsNullOrEmpty(this.Original)) {
					int index = this.Original.IndexOf('.');
					if (index != -1)
						return this.Original.Substring(0, index);

					return this.Original;
				}

				return null;
			}
		}


		/// <summary>
		/// Gets or sets the binding name.
		/// </summary>
		public string Binding {
			get => this.binding;
			set => this.binding = value;
		}

		/// <summary>
		/// Gets or sets the original name.
		/// </summary>
		public string Original {
			get => this.original;
			set => this.original = value;
		}

	}
}
