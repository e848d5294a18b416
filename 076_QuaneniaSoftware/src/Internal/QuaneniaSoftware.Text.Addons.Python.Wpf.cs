#define CODE_ANALYSIS

namespace QuaneniaSoftware.Internal
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using QuaneniaSoftware.Text;
    using QuaneniaSoftware.Text.Languages.Python.Reflection;

    /// <summary>
    /// Reads and writes package definitions in a binary cache format.
    /// </summary>
    internal class PackageSerializer
    {
        /// <summary>
        /// Reads an aliased text item.
        /// </summary>
        private static AliasedText ReadAliasedText(BinaryReader reader, SerializationContext context)
        {
            // Load the text and alias
            string text = context.InternString(reader.ReadString());
            string alias = context.InternString(reader.ReadString());
            // The writer stores a missing alias as an empty string, so empty is turned back into
            // null here.
            if (string.IsNullOrEmpty(alias))
                alias = null;

            return new AliasedText(text, alias);
        }

        /// <summary>
        /// Reads a collection of aliased text items.
        /// </summary>
        private static AliasedTextCollection ReadAliasedTextCollection(BinaryReader reader, SerializationContext context)
        {
            // Load the count
            int count = reader.ReadInt32();
            AliasedTextCollection list = null;
            // A count of zero, or a null collection on the writing side, reads back as null rather
            // than an empty list.
            if (count > 0)
            {
                // Create the list
                list = new AliasedTextCollection();

                // For each item
                while (count-- > 0)
                {
                    // Read the item
                    AliasedText item = ReadAliasedText(reader, context);

                    // Add the item
                    if (item != null)
                        list.Add(item);
                }

                // Mark as read-only
                list.SetIsReadOnly(true);
            }

            // Return the list
            return list;
        }

        /// <summary>
        /// Reads the built-in types that are referenced by index.
        /// </summary>
        private static void ReadBuiltinTypes(BinaryReader reader, SerializationContext context)
        {
            // Load the resolved types
            int count = reader.ReadInt32();
            while (count-- > 0)
            {
                // Load the type index, module name, and type name
                int index = reader.ReadInt32();
                string moduleName = reader.ReadString();
                string typeName = reader.ReadString();

                // Only types of the built-in module are resolved
                if (moduleName != CryptoHelper.DecodeResourceString(11160))
                    continue;

                // Resolve the type and inject it
                if (typeName == ModuleLoader.GetTypeFactory().GetObjectType().Name)
                {
                    context.SetTypeDefinition(index, ModuleLoader.GetTypeFactory().GetObjectType());
                }
                else
                {
                    // A name not found among the built-in types follows whatever the indexer of
                    // that collection does for a missing key.
                    ITypeDefinition type = ModuleLoader.GetTypeFactory().GetBuiltinTypes()[typeName];
                    context.SetTypeDefinition(index, type);
                }
            }
        }

        /// <summary>
        /// Reads a field definition.
        /// </summary>
        private static ReflectedFieldDefinition ReadField(BinaryReader reader, SerializationContext context, ITypeDefinition ownerType)
        {
            // Load the information
            string name = context.InternString(reader.ReadString());
            bool isStatic = reader.ReadBoolean();
            int typeIndex = reader.ReadInt32();

            // Get range
            TextRange typeExpressionRange = ReadTextRange(reader);

            // Create the item
            var field = new ReflectedFieldDefinition()
            {
                NameValue = name,
                IsStaticFlag = isStatic,
                ModuleReference = context.ModuleReference,
                OwnerType = ownerType,
                TypeExpressionRange = typeExpressionRange
            };

            // Resolve the type once all types are loaded
            context.AddPostReadAction(() => field.TypeValue = context.GetTypeDefinition(typeIndex));

            // Return the item
            return field;
        }

        /// <summary>
        /// Reads a collection of field definitions.
        /// </summary>
        private static FieldDefinitionCollection ReadFieldCollection(BinaryReader reader, SerializationContext context, ITypeDefinition ownerType)
        {
            // Load the count
            int count = reader.ReadInt32();
            FieldDefinitionCollection list = null;
            if (count > 0)
            {
                // Create the list
                list = new FieldDefinitionCollection();

                // For each item
                while (count-- > 0)
                {
                    // Read the item
                    ReflectedFieldDefinition item = ReadField(reader, context, ownerType);

                    // Add the item
                    if (item != null)
                        list.Add(item);
                }

                // Mark as read-only
                list.SetReadOnly(true);
            }

            // Return the list
            return list;
        }

        /// <summary>
        /// Reads a function definition.
        /// </summary>
        private static ReflectedFunctionDefinition ReadFunction(BinaryReader reader, SerializationContext context, ITypeDefinition ownerType)
        {
            // Load the text
            string name = context.InternString(reader.ReadString());
            string docstring = reader.ReadString();

            // Load the text range
            TextRange textRange = ReadTextRange(reader);

            // Load the flags
            bool isClassMethod = reader.ReadBoolean();
            bool isStaticMethod = reader.ReadBoolean();

            // Load parameters
            ParameterDefinitionCollection parameters = ReadParameterCollection(reader, context);

            // Load the return type index and range
            int returnTypeIndex = reader.ReadInt32();
            TextRange returnTypeRange = ReadTextRange(reader);

            // Create the item
            var function = new ReflectedFunctionDefinition()
            {
                NameValue = name,
                DocumentationText = docstring,
                ModuleReference = context.ModuleReference,
                OwnerType = ownerType,
                IsClassMethodFlag = isClassMethod,
                IsStaticMethodFlag = isStaticMethod,
                ParameterList = parameters,
                ReturnTypeRange = returnTypeRange,
                SourceRange = textRange
            };

            // Resolve the return type once all types are loaded
            context.AddPostReadAction(() => function.ReturnTypeValue = context.GetTypeDefinition(returnTypeIndex));

            // Return the item
            return function;
        }

        /// <summary>
        /// Reads a collection of function definitions.
        /// </summary>
        private static FunctionDefinitionCollection ReadFunctionCollection(BinaryReader reader, SerializationContext context, ITypeDefinition ownerType)
        {
            // Load the count
            int count = reader.ReadInt32();
            FunctionDefinitionCollection list = null;
            if (count > 0)
            {
                // Create the list
                list = new FunctionDefinitionCollection();

                // For each item
                while (count-- > 0)
                {
                    // Read the item
                    ReflectedFunctionDefinition item = ReadFunction(reader, context, ownerType);

                    // Add the item
                    if (item != null)
                        list.Add(item);
                }

                // Mark as read-only
                list.SetReadOnlyFlag(true);
            }

            // Return the list
            return list;
        }

        /// <summary>
        /// Reads an import definition.
        /// </summary>
        private static ImportDefinition ReadImport(BinaryReader reader, SerializationContext context)
        {
            // Load the source
            AliasedText source = ReadAliasedText(reader, context);

            // Load the names
            AliasedTextCollection names = ReadAliasedTextCollection(reader, context);

            // Return the item
            return new ImportDefinition() { source = source, aliasedNames = names };
        }

        /// <summary>
        /// Reads a collection of import definitions.
        /// </summary>
        private static ImportDefinitionCollection ReadImportCollection(BinaryReader reader, SerializationContext context)
        {
            // Load the count
            int count = reader.ReadInt32();
            ImportDefinitionCollection list = null;
            if (count > 0)
            {
                // Create the list
                list = new ImportDefinitionCollection();

                // For each item
                while (count-- > 0)
                {
                    // Read the item
                    ImportDefinition item = ReadImport(reader, context);

                    // Add the item
                    if (item != null)
                        list.Add(item);
                }

                // Mark as read-only
                list.SetReadOnlyFlag(true);
            }

            // Return the list
            return list;
        }

        /// <summary>
        /// Reads a module definition.
        /// </summary>
        private static ModuleDefinition ReadModule(BinaryReader reader, SerializationContext context)
        {
            // Load the path
            string path = reader.ReadString();

            // Inject the module
            context.ModuleReference = new ModuleReference(path);

            // Load the last modified date/time
            DateTime lastModified = new DateTime(reader.ReadInt64());

            // Load the size
            long fileSize = reader.ReadInt64();

            // Load the public names
            IEnumerable<string> publicNames = ReadStringCollection(reader);
            IEnumerable<string> externalNames = ReadStringCollection(reader);

            // Load the imports and types
            ImportDefinitionCollection imports = ReadImportCollection(reader, context);
            // Types are read before module functions and variables; this order must match
            // WriteModule.
            TypeDefinitionCollection types = ReadTypeCollection(reader, context);

            // Load the functions
            FunctionDefinitionCollection functions = ReadFunctionCollection(reader, context, null);

            // Load the variables
            VariableDefinitionCollection variables = ReadVariableCollection(reader, context);

            // Return the module
            return new ModuleDefinition(path)
            {
                FileLastModifiedDateTime = lastModified,
                FileSize = fileSize,
                publicNames = publicNames,
                externalNameReferences = externalNames,
                imports = imports,
                types = types,
                functions = functions,
                variables = variables
            };
        }

        /// <summary>
        /// Reads a collection of module definitions.
        /// </summary>
        private static ModuleDefinitionCollection ReadModuleCollection(BinaryReader reader, SerializationContext context)
        {
            // Load the count
            int count = reader.ReadInt32();
            ModuleDefinitionCollection list = null;
            if (count > 0)
            {
                // Create the list
                list = new ModuleDefinitionCollection();

                // For each item
                while (count-- > 0)
                {
                    // Read the item
                    ModuleDefinition item = ReadModule(reader, context);

                    // Add the item
                    if (item != null)
                        list.Add(item);
                }

                // Mark as read-only
                list.SetReadOnlyFlag(true);
            }

            // Return the list
            return list;
        }

        /// <summary>
        /// Reads a module reference.
        /// </summary>
        private static IModuleReference ReadModuleReference(BinaryReader reader)
        {
            // Load whether it is built-in, and the path
            bool isBuiltin = reader.ReadBoolean();
            string path = reader.ReadString();

            // Check for empty path
            if (string.IsNullOrEmpty(path))
                return null;

            // Check for built-in
            if (isBuiltin)
                return ModuleLoader.GetBuiltinModule();

            // Create the reference
            IModuleReference moduleReference = new ModuleReference(path);
            return moduleReference;
        }

        /// <summary>
        /// Reads a package reference.
        /// </summary>
        private static PackageReference ReadPackageReference(BinaryReader reader)
        {
            return new PackageReference(reader.ReadString());
        }

        /// <summary>
        /// Reads a collection of package references.
        /// </summary>
        private static PackageReferenceCollection ReadPackageReferenceCollection(BinaryReader reader)
        {
            // Load the count
            int count = reader.ReadInt32();
            PackageReferenceCollection list = null;
            if (count > 0)
            {
                // Create the list
                list = new PackageReferenceCollection();

                // For each item
                while (count-- > 0)
                {
                    // Read the item
                    PackageReference item = ReadPackageReference(reader);

                    // Add the item
                    if (item != null)
                        list.Add(item);
                }

                // Mark as read-only
                list.SetReadOnly(true);
            }

            // Return the list
            return list;
        }

        /// <summary>
        /// Reads a parameter definition.
        /// </summary>
        private static ParameterDefinition ReadParameter(BinaryReader reader, SerializationContext context)
        {
            // Load the name
            string name = context.InternString(reader.ReadString());

            // Load the kind
            ParameterKind2 kind = ParameterKind2.Normal;
            string kindText = context.InternString(reader.ReadString());
            if (kindText == CryptoHelper.DecodeResourceString(64784))
                kind = ParameterKind2.Optional;
            else if (kindText == CryptoHelper.DecodeResourceString(64804))
                kind = ParameterKind2.Tuple;
            else if (kindText == CryptoHelper.DecodeResourceString(64818))
                kind = ParameterKind2.Dictionary;

            // Load the type index and text range
            int typeIndex = reader.ReadInt32();
            TextRange typeExpressionRange = ReadTextRange(reader);

            // Create the instance
            var parameter = new ParameterDefinition(name, kind);
            parameter.typeExpressionRange = typeExpressionRange;

            // Resolve the type once all types are loaded
            context.AddPostReadAction(() => parameter.typeDefinition = context.GetTypeDefinition(typeIndex));

            // Return the item
            return parameter;
        }

        /// <summary>
        /// Reads a collection of parameter definitions.
        /// </summary>
        private static ParameterDefinitionCollection ReadParameterCollection(BinaryReader reader, SerializationContext context)
        {
            // Load the count
            int count = reader.ReadInt32();
            ParameterDefinitionCollection list = null;
            if (count > 0)
            {
                // Create the list
                list = new ParameterDefinitionCollection();

                // For each item
                while (count-- > 0)
                {
                    // Read the item
                    ParameterDefinition item = ReadParameter(reader, context);

                    // Add the item
                    if (item != null)
                        list.Add(item);
                }

                // Mark as read-only
                list.SetReadOnlyFlag(true);
            }

            // Return the list
            return list;
        }

        /// <summary>
        /// Reads a string collection.
        /// </summary>
        private static IEnumerable<string> ReadStringCollection(BinaryReader reader)
        {
            // Load the count
            int count = reader.ReadInt32();

            // Check for null
            IList<string> list = null;
            // A count of -1 stands for null, unlike other collections where 0 and null both read
            // back as null.
            if (count >= 0)
            {
                // Create the list
                list = new List<string>();

                // For each item
                while (count-- > 0)
                {
                    // Read the string
                    string text = reader.ReadString();

                    // Add the item
                    if (!string.IsNullOrEmpty(text))
                        list.Add(text);
                }

                // Convert to an array
                list = list.ToArray();
            }

            // Return the list
            return list;
        }

        /// <summary>
        /// Reads a text range.
        /// </summary>
        private static TextRange ReadTextRange(BinaryReader reader)
        {
            // Load the values
            int startOffset = reader.ReadInt32();
            int endOffset = reader.ReadInt32();

            // Check if valid
            if (startOffset >= 0 && endOffset >= 0)
                return new TextRange(startOffset, endOffset);

            // Return deleted
            return TextRange.Deleted;
        }

        /// <summary>
        /// Reads a type definition.
        /// </summary>
        private static TypeDefinition ReadType(BinaryReader reader, SerializationContext context)
        {
            // Load the index
            int index = reader.ReadInt32();

            // Load the information
            string typeName = context.InternString(reader.ReadString());
            string docstring = reader.ReadString();
            TextRange textRange = ReadTextRange(reader);

            // Create the item
            var type = new TypeDefinition()
            {
                name = typeName,
                docstring = docstring,
                declaringModule = context.ModuleReference,
                textRange = textRange
            };

            // Inject the type at its index
            context.SetTypeDefinition(index, type);

            // Load the base types
            type.baseTypeList = ReadTypeReferenceCollection(reader, context);

            // Load the methods
            type.methodList = ReadFunctionCollection(reader, context, type);

            // Load the fields
            type.fieldList = ReadFieldCollection(reader, context, type);

            // Load the nested types
            type.nestedTypeList = ReadTypeCollection(reader, context);

            // Return the item
            return type;
        }

        /// <summary>
        /// Reads a collection of type definitions.
        /// </summary>
        private static TypeDefinitionCollection ReadTypeCollection(BinaryReader reader, SerializationContext context)
        {
            // Load the count
            int count = reader.ReadInt32();
            TypeDefinitionCollection list = null;
            if (count > 0)
            {
                // Create the list
                list = new TypeDefinitionCollection();

                // For each item
                while (count-- > 0)
                {
                    // Read the item
                    TypeDefinition item = ReadType(reader, context);

                    // Add the item
                    if (item != null)
                        list.Add(item);
                }

                // Mark as read-only
                list.SetReadOnlyFlag(true);
            }

            // Return the list
            return list;
        }

        /// <summary>
        /// Reads a type reference, returning a function that yields it once indexed types are available.
        /// </summary>
        private static Func<ITypeReference> ReadTypeReference(BinaryReader reader, SerializationContext context)
        {
            // Load the type index
            int typeIndex = reader.ReadInt32();

            // Load the declaring module
            IModuleReference declaringModule = ReadModuleReference(reader);

            // Load the name
            string name = context.InternString(reader.ReadString());

            // Check for an indexed type
            if (typeIndex != -1)
                return () => context.GetTypeDefinition(typeIndex);

            // Check for a built-in type
            if (declaringModule != null && declaringModule.IsBuiltin)
            {
                ITypeReference builtinType = ModuleLoader.GetTypeFactory().GetBuiltinTypes()[name];
                return () => builtinType;
            }

            // Create the type reference
            ITypeReference reference = new QuaneniaSoftware.Text.Languages.Python.Reflection.Implementation.TypeReference()
            {
                declaringModule = declaringModule,
                name = name
            };
            return () => reference;
        }

        /// <summary>
        /// Reads a collection of type references.
        /// </summary>
        private static TypeReferenceCollection ReadTypeReferenceCollection(BinaryReader reader, SerializationContext context)
        {
            // Load the count
            int count = reader.ReadInt32();
            TypeReferenceCollection list = null;
            if (count > 0)
            {
                // Create the list
                list = new TypeReferenceCollection();
                var resolvers = new List<Func<ITypeReference>>();

                // For each item
                while (count-- > 0)
                {
                    // Read the item
                    resolvers.Add(ReadTypeReference(reader, context));
                }

                // Fill the list once all types are loaded
                context.AddPostReadAction(() =>
                {
                    foreach (var resolver in resolvers)
                    {
                        // Add the item
                        ITypeReference item = resolver();
                        if (item != null)
                            list.Add(item);
                    }

                    // Mark as read-only
                    list.SetReadOnlyFlag(true);
                });
            }

            // Return the list
            return list;
        }

        /// <summary>
        /// Reads a variable definition.
        /// </summary>
        private static PythonVariableDefinition ReadVariable(BinaryReader reader, SerializationContext context)
        {
            // Load the information
            string name = context.InternString(reader.ReadString());
            int typeIndex = reader.ReadInt32();
            TextRange typeExpressionRange = ReadTextRange(reader);

            // Create the item
            var variable = new PythonVariableDefinition()
            {
                variableName = name,
                declaringModule = context.ModuleReference,
                typeExpressionRange = typeExpressionRange
            };

            // Resolve the type once all types are loaded
            context.AddPostReadAction(() => variable.typeDefinition = context.GetTypeDefinition(typeIndex));

            // Return the item
            return variable;
        }

        /// <summary>
        /// Reads a collection of variable definitions.
        /// </summary>
        private static VariableDefinitionCollection ReadVariableCollection(BinaryReader reader, SerializationContext context)
        {
            // Load the count
            int count = reader.ReadInt32();
            VariableDefinitionCollection list = null;
            if (count > 0)
            {
                // Create the list
                list = new VariableDefinitionCollection();

                // For each item
                while (count-- > 0)
                {
                    // Read the item
                    PythonVariableDefinition item = ReadVariable(reader, context);

                    // Add the item
                    if (item != null)
                        list.Add(item);
                }

                // Mark as read-only
                list.SetReadOnly(true);
            }

            // Return the list
            return list;
        }

        /// <summary>
        /// Writes an aliased text item.
        /// </summary>
        private static void WriteAliasedText(BinaryWriter writer, IAliasedText item)
        {
            // Write text
            writer.Write(item.Text ?? string.Empty);

            // Write alias
            writer.Write(item.Alias ?? string.Empty);
        }

        /// <summary>
        /// Writes a collection of aliased text items.
        /// </summary>
        private static void WriteAliasedTextCollection(BinaryWriter writer, IEnumerable<IAliasedText> items)
        {
            // Check for null
            if (items != null)
            {
                // Write only those that are set
                items = items.Where(s => s != null);

                // Write count
                writer.Write(items.Count());

                // Write each item
                foreach (var item in items)
                    WriteAliasedText(writer, item);
            }
            else
            {
                // Write empty signal
                writer.Write(0);
            }
        }

        /// <summary>
        /// Writes the indexed types that belong to the built-in module.
        /// </summary>
        private static void WriteBuiltinTypes(BinaryWriter writer, SerializationContext context)
        {
            // Get types to store
            ITypeDefinition[] types = context.TypeDefinitions.Where(
                t => t != null && t.DeclaringModule != null && t.DeclaringModule.IsBuiltin).ToArray();

            // Write the resolved type count
            writer.Write(types.Count());

            // Write each type
            foreach (var type in types)
            {
                // Write its index
                writer.Write(context.GetTypeIndex(type));

                // Write the module name and type name
                writer.Write(type.DeclaringModule.Name ?? string.Empty);
                writer.Write(type.Name ?? string.Empty);
            }
        }

        /// <summary>
        /// Writes a field definition.
        /// </summary>
        private static void WriteField(BinaryWriter writer, SerializationContext context, IFieldDefinition field)
        {
            // Write name
            writer.Write(field.Name ?? string.Empty);

            // Write static flag and type
            writer.Write(field.IsStatic);
            writer.Write(context.GetTypeIndex(field.Type));

            // Write range
            WriteTextRange(writer, field.TypeExpressionTextRange);
        }

        /// <summary>
        /// Writes a collection of field definitions.
        /// </summary>
        private static void WriteFieldCollection(BinaryWriter writer, SerializationContext context, IEnumerable<IFieldDefinition> items)
        {
            // Check for null
            if (items != null)
            {
                // Write only those that are set
                items = items.Where(s => s != null);

                // Write count
                writer.Write(items.Count());

                // Write each item
                foreach (var item in items)
                    WriteField(writer, context, item);
            }
            else
            {
                // Write empty signal
                writer.Write(0);
            }
        }

        /// <summary>
        /// Writes a function definition.
        /// </summary>
        private static void WriteFunction(BinaryWriter writer, SerializationContext context, IFunctionDefinition function)
        {
            // Write name
            writer.Write(function.Name ?? string.Empty);
            writer.Write(function.Docstring ?? string.Empty);

            // Write range
            WriteTextRange(writer, function.TextRange);

            // Write flags
            writer.Write(function.IsClassMethod);
            writer.Write(function.IsStaticMethod);

            // Write parameters
            WriteParameterCollection(writer, context, function.Parameters);

            // Write type
            writer.Write(context.GetTypeIndex(function.ReturnType));

            // Write range
            WriteTextRange(writer, function.ReturnTypeExpressionTextRange);
        }

        /// <summary>
        /// Writes a collection of function definitions.
        /// </summary>
        private static void WriteFunctionCollection(BinaryWriter writer, SerializationContext context, IEnumerable<IFunctionDefinition> items)
        {
            // Check for null
            if (items != null)
            {
                // Write only those that are set
                items = items.Where(s => s != null);

                // Write count
                writer.Write(items.Count());

                // Write each item
                foreach (var item in items)
                    WriteFunction(writer, context, item);
            }
            else
            {
                // Write empty signal
                writer.Write(0);
            }
        }

        /// <summary>
        /// Writes an import definition.
        /// </summary>
        private static void WriteImport(BinaryWriter writer, IImportDefinition import)
        {
            // Write source
            WriteAliasedText(writer, import.Source);

            // Write imports
            WriteAliasedTextCollection(writer, import.MergedNames);
        }

        /// <summary>
        /// Writes a collection of import definitions.
        /// </summary>
        private static void WriteImportCollection(BinaryWriter writer, IEnumerable<IImportDefinition> items)
        {
            // Check for null
            if (items != null)
            {
                // Write only those that are set
                items = items.Where(s => s != null);

                // Write count
                writer.Write(items.Count());

                // Write each item
                foreach (var item in items)
                    WriteImport(writer, item);
            }
            else
            {
                // Write empty signal
                writer.Write(0);
            }
        }

        /// <summary>
        /// Writes a module definition.
        /// </summary>
        private static void WriteModule(BinaryWriter writer, SerializationContext context, IModuleDefinition module)
        {
            // Write the path
            writer.Write(module.Path ?? string.Empty);

            // Write the last modified date/time and size
            writer.Write(module.FileLastModifiedDateTime.HasValue ? module.FileLastModifiedDateTime.Value.Ticks : 0L);
            writer.Write(module.FileSize.GetValueOrDefault());

            // Write the public names
            WriteStringCollection(writer, module.PublicNames);
            WriteStringCollection(writer, module.ExternalPublicNameReferences);

            // Write the imports
            WriteImportCollection(writer, module.Imports);

            // Write the types
            WriteTypeCollection(writer, context, module.Types);

            // Write the functions
            WriteFunctionCollection(writer, context, module.Functions);

            // Write the variables
            WriteVariableCollection(writer, context, module.Variables);
        }

        /// <summary>
        /// Writes a collection of module definitions.
        /// </summary>
        private static void WriteModuleCollection(BinaryWriter writer, SerializationContext context, IEnumerable<IModuleDefinition> items)
        {
            // Check for null
            if (items != null)
            {
                // Write only those that are set
                items = items.Where(s => s != null);

                // Write count
                writer.Write(items.Count());

                // Write each item
                foreach (var item in items)
                    WriteModule(writer, context, item);
            }
            else
            {
                // Write empty signal
                writer.Write(0);
            }
        }

        /// <summary>
        /// Writes a module reference.
        /// </summary>
        private static void WriteModuleReference(BinaryWriter writer, IModuleReference moduleReference)
        {
            if (moduleReference != null)
            {
                // Write isBuiltin and the path
                writer.Write(moduleReference.IsBuiltin);
                writer.Write(moduleReference.Path ?? string.Empty);
            }
            else
            {
                // Write an empty reference
                writer.Write(false);
                writer.Write(string.Empty);
            }
        }

        /// <summary>
        /// Writes a package reference.
        /// </summary>
        private static void WritePackageReference(BinaryWriter writer, IPackageReference packageReference)
        {
            // Write the path
            writer.Write(packageReference.Path ?? string.Empty);
        }

        /// <summary>
        /// Writes a collection of package references.
        /// </summary>
        private static void WritePackageReferenceCollection(BinaryWriter writer, IEnumerable<IPackageReference> items)
        {
            // Check for null
            if (items != null)
            {
                // Write only those that are set
                items = items.Where(s => s != null);

                // Write count
                writer.Write(items.Count());

                // Write each item
                foreach (var item in items)
                    WritePackageReference(writer, item);
            }
            else
            {
                // Write empty signal
                writer.Write(0);
            }
        }

        /// <summary>
        /// Writes a parameter definition.
        /// </summary>
        private static void WriteParameter(BinaryWriter writer, SerializationContext context, IParameterDefinition parameter)
        {
            // Write name
            writer.Write(parameter.Name ?? string.Empty);

            // Write kind
            if (parameter.IsOptional)
                writer.Write(CryptoHelper.DecodeResourceString(64784));
            else if (parameter.IsTuple)
                writer.Write(CryptoHelper.DecodeResourceString(64804));
            else if (parameter.IsDictionary)
                writer.Write(CryptoHelper.DecodeResourceString(64818));
            else
                writer.Write(string.Empty);

            // Write type
            writer.Write(context.GetTypeIndex(parameter.Type));

            // Write range
            WriteTextRange(writer, parameter.TypeExpressionTextRange);
        }

        /// <summary>
        /// Writes a collection of parameter definitions.
        /// </summary>
        private static void WriteParameterCollection(BinaryWriter writer, SerializationContext context, IEnumerable<IParameterDefinition> items)
        {
            // Check for null
            if (items != null)
            {
                // Write only those that are set
                items = items.Where(s => s != null);

                // Write count
                writer.Write(items.Count());

                // Write each item
                foreach (var item in items)
                    WriteParameter(writer, context, item);
            }
            else
            {
                // Write empty signal
                writer.Write(0);
            }
        }

        /// <summary>
        /// Writes a string collection.
        /// </summary>
        private static void WriteStringCollection(BinaryWriter writer, IEnumerable<string> items)
        {
            // Check for null
            if (items != null)
            {
                // Write count
                writer.Write(items.Count());

                // Write each name
                foreach (string text in items)
                    writer.Write(text);
            }
            else
            {
                // Write null signal
                writer.Write(-1);
            }
        }

        /// <summary>
        /// Writes a text range.
        /// </summary>
        private static void WriteTextRange(BinaryWriter writer, TextRange textRange)
        {
            // Write the values
            writer.Write(textRange.StartOffset);
            writer.Write(textRange.EndOffset);
        }

        /// <summary>
        /// Writes a type definition.
        /// </summary>
        private static void WriteType(BinaryWriter writer, SerializationContext context, ITypeDefinition type)
        {
            // Write the type index
            writer.Write(context.GetTypeIndex(type));

            // Write name and docstring
            writer.Write(type.Name ?? string.Empty);
            writer.Write(type.Docstring ?? string.Empty);

            // Write range
            WriteTextRange(writer, type.TextRange);

            // Write the base types
            WriteTypeReferenceCollection(writer, context, type.BaseTypes);

            // Write the methods
            WriteFunctionCollection(writer, context, type.Methods);

            // Write the fields
            WriteFieldCollection(writer, context, type.Fields);

            // Write the nested types
            WriteTypeCollection(writer, context, type.NestedTypes);
        }

        /// <summary>
        /// Writes a collection of type definitions.
        /// </summary>
        private static void WriteTypeCollection(BinaryWriter writer, SerializationContext context, IEnumerable<ITypeDefinition> items)
        {
            // Check for null
            if (items != null)
            {
                // Write only those that are set
                items = items.Where(s => s != null);

                // Write count
                writer.Write(items.Count());

                // Write each item
                foreach (var item in items)
                    WriteType(writer, context, item);
            }
            else
            {
                // Write empty signal
                writer.Write(0);
            }
        }

        /// <summary>
        /// Writes a type reference.
        /// </summary>
        private static void WriteTypeReference(BinaryWriter writer, SerializationContext context, ITypeReference typeReference)
        {
            // Write the type index, which is -1 for a type that is not a definition
            writer.Write(context.GetTypeIndex(typeReference as ITypeDefinition));

            // Write the declaring module
            WriteModuleReference(writer, typeReference.DeclaringModule);

            // Write the name
            writer.Write(typeReference.Name ?? string.Empty);
        }

        /// <summary>
        /// Writes a collection of type references.
        /// </summary>
        private static void WriteTypeReferenceCollection(BinaryWriter writer, SerializationContext context, IEnumerable<ITypeReference> items)
        {
            // Check for null
            if (items != null)
            {
                // Write only those that are set
                items = items.Where(s => s != null);

                // Write count
                writer.Write(items.Count());

                // Write each item
                foreach (var item in items)
                    WriteTypeReference(writer, context, item);
            }
            else
            {
                // Write empty signal
                writer.Write(0);
            }
        }

        /// <summary>
        /// Writes a variable definition.
        /// </summary>
        private static void WriteVariable(BinaryWriter writer, SerializationContext context, IVariableDefinition variable)
        {
            // Write name
            writer.Write(variable.Name ?? string.Empty);

            // Write type
            writer.Write(context.GetTypeIndex(variable.Type));

            // Write range
            WriteTextRange(writer, variable.TypeExpressionTextRange);
        }

        /// <summary>
        /// Writes a collection of variable definitions.
        /// </summary>
        private static void WriteVariableCollection(BinaryWriter writer, SerializationContext context, IEnumerable<IVariableDefinition> items)
        {
            // Check for null
            if (items != null)
            {
                // Write only those that are set
                items = items.Where(s => s != null);

                // Write count
                writer.Write(items.Count());

                // Write each item
                foreach (var item in items)
                    WriteVariable(writer, context, item);
            }
            else
            {
                // Write empty signal
                writer.Write(0);
            }
        }

        /// <summary>
        /// Reads the header of a package from the specified stream.
        /// </summary>
        /// <param name="stream">The stream to read from.</param>
        /// <returns>The header, or <c>null</c> if the stream could not be read.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public PackageHeader ReadPackageHeader(Stream stream)
        {
            // Validate parameters
            if (stream == null)
                throw new ArgumentNullException(CryptoHelper.DecodeResourceString(64842));

            // Only IO and access failures are turned into null; other exceptions propagate to the
            // caller.
            try
            {
                // Disposing the reader also disposes the stream, so the caller cannot reuse the
                // stream after this call.
                using (var reader = new BinaryReader(stream))
                {
                    // Verify the compatibility signal
                    if (reader.ReadString() != CryptoHelper.DecodeResourceString(64858))
                        return null;
                    // The format number must match the one written by WritePackage; any change to
                    // the layout of the body has to change both values together.
                    if (reader.ReadInt32() != 1068)
                        return null;

                    // Create the header
                    var header = new ReflectionItem() { Path = reader.ReadString() };
                    header.SetPosition(reader.ReadInt32());
                    return header;
                }
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads a package from the specified stream.
        /// </summary>
        /// <param name="stream">The stream to read from.</param>
        /// <returns>The package, or <c>null</c> if the stream could not be read.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public IPackageDefinition ReadPackage(Stream stream)
        {
            // Validate parameters
            if (stream == null)
                throw new ArgumentNullException(CryptoHelper.DecodeResourceString(64842));

            PackageDefinition package = null;
            // Only IOException is caught here, so other read failures propagate to the caller,
            // while an IOException midway discards the partly read package.
            try
            {
                // Disposing the reader also disposes the stream passed in.
                using (var reader = new BinaryReader(stream))
                {
                    // Verify the compatibility signal
                    if (reader.ReadString() != CryptoHelper.DecodeResourceString(64858))
                        return null;
                    if (reader.ReadInt32() != 1068)
                        return null;

                    // Create the package
                    package = new PackageDefinition(reader.ReadString());

                    // Skip the checksum
                    reader.ReadInt32();

                    // Load details
                    var context = new SerializationContext();
                    package.ChildPackageCollection = ReadPackageReferenceCollection(reader);
                    package.ModuleCollection = ReadModuleCollection(reader, context);
                    // Built-in types are written after all modules, so their indices are only
                    // injected here, after every module has been read; the deferred type links
                    // below depend on this slot being filled before they run.
                    ReadBuiltinTypes(reader, context);

                    // Resolve the types
                    context.RunPostReadActions();
                }
            }
            catch (IOException)
            {
                package = null;
            }

            // Return the package
            return package;
        }

        /// <summary>
        /// Writes the specified package to a stream.
        /// </summary>
        /// <param name="package">The package to write.</param>
        /// <param name="stream">The stream to write to.</param>
        /// <param name="checksum">The checksum to store.</param>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public void WritePackage(IPackageDefinition package, Stream stream, int checksum)
        {
            // Validate parameters
            if (package == null)
                throw new ArgumentNullException(CryptoHelper.DecodeResourceString(64972));
            if (stream == null)
                throw new ArgumentNullException(CryptoHelper.DecodeResourceString(64842));

            // IO and access failures are swallowed here, so a failed write can leave a partial
            // stream, which the reader then rejects or discards.
            try
            {
                // A single context spans all modules, so type indices are unique across the whole
                // package rather than per module.
                var context = new SerializationContext();
                // Disposing the writer flushes it and also disposes the stream passed in.
                using (var writer = new BinaryWriter(stream))
                {
                    // Write the signals
                    writer.Write(CryptoHelper.DecodeResourceString(64858));
                    writer.Write(1068);
                    writer.Write(((IPackageReference)package).Path ?? string.Empty);

                    // Write the checksum
                    writer.Write(checksum);

                    // Write the body
                    WritePackageReferenceCollection(writer, package.ChildPackages);
                    // Module writing assigns type indices as it goes, so built-in types must be
                    // written after it to include every built-in type that was reached.
                    WriteModuleCollection(writer, context, package.Modules);
                    WriteBuiltinTypes(writer, context);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        /// <summary>
        /// Holds the state that is shared while a package is read or written.
        /// </summary>
        private class SerializationContext
        {
            /// <summary>
            /// Gets or sets the module being read.
            /// </summary>
            public IModuleReference ModuleReference
            {
                get { return moduleReference; }
                set { moduleReference = value; }
            }

            /// <summary>
            /// Gets the indexed types.
            /// </summary>
            public IList<ITypeDefinition> TypeDefinitions
            {
                get { return typeDefinitions; }
            }

            /// <summary>
            /// Delays an action until all items are read.
            /// </summary>
            /// <param name="action">The action to delay.</param>
            public void AddPostReadAction(Action action)
            {
                postReadActions.Add(action);
            }

            /// <summary>
            /// Performs the delayed actions.
            /// </summary>
            public void RunPostReadActions()
            {
                // For each action
                foreach (var action in postReadActions)
                {
                    // Invoke it
                    if (action != null)
                        action();
                }
            }

            /// <summary>
            /// Returns a shared instance of the specified string.
            /// </summary>
            /// <param name="text">The string to be resolved.</param>
            /// <returns>The shared instance of the string.</returns>
            public string InternString(string text)
            {
                // Check for null
                if (text == null)
                    return null;

                // Get the cached string
                string result;
                // Equal names read from the cache end up sharing one string instance across all
                // modules of the package, which keeps a large reloaded cache smaller in memory.
                if (!strings.TryGetValue(text, out result))
                {
                    // Cache it
                    result = text;
                    strings[result] = result;
                }

                // Return it
                return result;
            }

            /// <summary>
            /// Returns the type at the specified index.
            /// </summary>
            /// <param name="index">The index to retrieve a type.</param>
            /// <returns>The type at the specified index, or <c>null</c>.</returns>
            public ITypeDefinition GetTypeDefinition(int index)
            {
                // Check for valid index
                if ((index >= 0) && (index < typeDefinitions.Count))
                    return typeDefinitions[index];

                // Invalid
                return null;
            }

            /// <summary>
            /// Gets the index of the specified type, adding it if needed.
            /// </summary>
            /// <param name="type">The type to obtain the index for.</param>
            /// <returns>The index of the type, or -1 for <c>null</c>.</returns>
            public int GetTypeIndex(ITypeDefinition type)
            {
                // Check for null
                if (type == null)
                    return -1;

                // Check if stored
                int index;
                // Reference identity of the type decides its index, so the same definition reached
                // from a module, a field and a return type always shares one index, and the reader
                // rebuilds one shared object for all of them.
                if (!typeIndices.TryGetValue(type, out index))
                {
                    // Cache
                    index = typeDefinitions.Count;
                    typeDefinitions.Add(type);
                    typeIndices[type] = index;
                }

                // Return the index
                return index;
            }

            /// <summary>
            /// Sets the type at the specified index.
            /// </summary>
            /// <param name="index">The index to inject a type at.</param>
            /// <param name="type">The type to inject.</param>
            public void SetTypeDefinition(int index, ITypeDefinition type)
            {
                // Check for an invalid index
                if (index < 0)
                    return;

                // Make room
                int count = Math.Max(0, index - typeDefinitions.Count + 1);
                while (count-- > 0)
                {
                    // Start out empty
                    typeDefinitions.Add(null);
                }

                // Inject it
                typeDefinitions[index] = type;
            }

            /// <summary>
            /// Each read or write creates its own context, so type indices and interned strings are
            /// never shared between packages.
            /// </summary>
            public SerializationContext()
            {
                strings = new Dictionary<string, string>();
                postReadActions = new List<Action>();
                typeIndices = new Dictionary<ITypeDefinition, int>();
                typeDefinitions = new List<ITypeDefinition>();
            }

            private Dictionary<string, string> strings;
            private IList<Action> postReadActions;
            private Dictionary<ITypeDefinition, int> typeIndices;
            private IList<ITypeDefinition> typeDefinitions;
            private IModuleReference moduleReference;
        }
    }
}
