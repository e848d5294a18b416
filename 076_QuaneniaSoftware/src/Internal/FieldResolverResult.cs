using System;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Languages.Python.Resolution;

namespace QuaneniaSoftware.Internal
{

	/// <summary>
	/// Represents information about a field result from resolving an expression.
	/// </summary>
	internal class FieldResolverResult : ResolverResultBase, IFieldResolverResult, IResolverResult
	{

		#region Prop: Field

		/// <summary>
		/// Set only in the constructor, which rejects null, so Field is never null after
		/// construction.
		/// </summary>
		private IFieldDefinition field;

		/// <summary>
		/// Gets the resolved field.
		/// </summary>
		/// <value>The resolved field.</value>
		public IFieldDefinition Field
		{
			get => field;
			private set => field = value;
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="FieldResolverResult"/> class.
		/// </summary>
		/// <param name="field">The field that was found during a resolve operation.</param>
		/// <param name="resultName">The directly resolved name.</param>
		/// <param name="resultType">The result type.</param>
		/// <param name="resultTypeIsInstance">Whether the result type is an instance of the result type.</param>
		/// <exception cref="ArgumentNullException">If <paramref name="field"/> is <see langword="null"/>.</exception>
		public FieldResolverResult(IFieldDefinition field, string resultName, ITypeDefinition resultType, bool resultTypeIsInstance)
		{
			if (field == null)
				throw new ArgumentNullException(nameof(field));

			this.Field = field;

			// Only null falls back to the field's own name, while an empty string is kept as
			// given. Example: resultName "alias" gives Name "alias", and null gives field.Name.
			// Clone passes this.Name when its argument is null, so a clone keeps the current name
			// instead of reverting to field.Name.
			this._name = resultName ?? field.Name;
			// The type is not checked, so Type may be null even though Field is not.
			this._type = resultType;
			this._typeIsInstance = resultTypeIsInstance;
		}

		#endregion

		#region Clone

		/// <summary>
		/// Clones the <see cref="IResolverResult"/>.
		/// </summary>
		/// <param name="name">The name to use in the clone.</param>
		/// <returns>A copy of the current <see cref="IResolverResult"/>.</returns>
		public override IResolverResult Clone(string name) => new FieldResolverResult(this.Field, name ?? this.Name, this.Type, this.TypeIsInstance);

		#endregion

		#region Prop: Kind

		/// <summary>
		/// Gets the general kind of the result.
		/// </summary>
		/// <value>The general kind of the result.</value>
		public override ResolverResultKind Kind => ResolverResultKind.Field;

		#endregion

		#region Prop: Name

		private string _name;

		/// <summary>
		/// Gets the name of the resolver result.
		/// </summary>
		/// <value>The name of the resolver result.</value>
		public override string Name => this._name;

		#endregion

		#region ToString
		
		/// <summary>
		/// Gets the debugger display name for the instance.
		/// </summary>
		/// <returns>A <see cref="String"/> that represents the current <see cref="FieldResolverResult"/>.</returns>
		public override string ToString()
		{
			// Name is inserted as is. A null name shows as empty quotes because string
			// concatenation treats null as empty.
			return "FieldResolverResult \"" + this.Name + "\"";
		}

		#endregion

		#region Prop: Type

		private ITypeDefinition _type;

		/// <summary>
		/// Gets the type of the result.
		/// </summary>
		/// <value>The type of the result.</value>
		public override ITypeDefinition Type => this._type;

		#endregion

		#region Prop: TypeIsInstance

		private readonly bool _typeIsInstance;

		/// <summary>
		/// Gets whether the <see cref="Type"/> is an instance of the type.
		/// </summary>
		/// <value><see langword="true"/> if the <see cref="Type"/> is an instance of the type; otherwise, <see langword="false"/>.</value>
		public override bool TypeIsInstance => this._typeIsInstance;

		#endregion

	}

}
