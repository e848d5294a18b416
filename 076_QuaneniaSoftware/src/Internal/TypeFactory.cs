using QuaneniaSoftware.Text.Languages.Python.Reflection;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Creates and holds the built-in type definitions of the built-in module.
	/// </summary>
	internal class TypeFactory
	{
		private readonly PythonClassDefinition objectType, boolType, intType, floatType, complexType, strType, bytesType, dictType, listType, setType, tupleType;
		private readonly ITypeDefinitionCollection types;

		/// <summary>
		/// Initializes a new instance of the <see cref="TypeFactory"/> class.
		/// </summary>
		public TypeFactory()
		{
			objectType = new PythonClassDefinition("object", null, null);
			intType = new PythonClassDefinition("int", objectType, null);
			boolType = new PythonClassDefinition("bool", intType, null);
			floatType = new PythonClassDefinition("float", objectType, null);
			complexType = new PythonClassDefinition("complex", objectType, null);
			strType = new PythonClassDefinition("str", objectType, null);
			bytesType = new PythonClassDefinition("bytes", objectType, null);
			dictType = new PythonClassDefinition("dict", objectType, null);
			listType = new PythonClassDefinition("list", objectType, null);
			setType = new PythonClassDefinition("set", objectType, null);
			tupleType = new PythonClassDefinition("tuple", objectType, null);
			this.None = new PythonClassDefinition("NoneType", objectType, null);
			this.Unknown = new PythonClassDefinition(null, null, null);
			types = TypeDefinitionCollection.Create(new ITypeDefinition[] { objectType, boolType, intType, floatType, complexType, strType, bytesType, dictType, listType, setType, tupleType });
		}

		/// <summary>Gets the type of <c>None</c>.</summary>
		public ITypeDefinition None { get; }

		/// <summary>Gets the tuple type.</summary>
		public ITypeDefinition Tuple => tupleType;

		/// <summary>Gets the type used where no type is known.</summary>
		private ITypeDefinition Unknown { get; }

		/// <summary>Gets the built-in types, by name.</summary>
		public ITypeDefinitionCollection GetTypes() => types;
		public ITypeDefinitionCollection GetBuiltinTypes() => types;

		public ITypeDefinition GetUnknownType() => Unknown;
		public ITypeDefinition GetObjectType() => objectType;
		public ITypeDefinition GetBoolType() => boolType;
		public ITypeDefinition GetIntType() => intType;
		public ITypeDefinition GetFloatType() => floatType;
		public ITypeDefinition GetComplexType() => complexType;
		public ITypeDefinition GetStrType() => strType;
		public ITypeDefinition GetBytesType() => bytesType;
		public ITypeDefinition GetDictType() => dictType;
		public ITypeDefinition GetListType() => listType;
		public ITypeDefinition GetSetType() => setType;
		public ITypeDefinition GetBool() => boolType;
		public ITypeDefinition GetInt() => intType;
		public ITypeDefinition GetFloat() => floatType;
		public ITypeDefinition GetStr() => strType;
		public ITypeDefinition GetDict() => dictType;
		public ITypeDefinition GetList() => listType;
	}
}
