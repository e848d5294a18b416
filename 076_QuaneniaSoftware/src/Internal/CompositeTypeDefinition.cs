/*
 * Presents several type definitions as a single ITypeDefinition. The constructor only stores the
 * merged collection. On first read, BaseTypes, Fields, Methods and NestedTypes each walk that
 * collection in order, keep the first non-null member with a non-empty name for each distinct
 * name, and cache the result in a field. Name joins the non-null definitions' names and is cached
 * the same way. DeclaringModule, Docstring, IsPublic and TextRange return fixed values rather than
 * anything taken from the merged definitions.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a reflection type definition that merges multiple other type definitions.
	/// </summary>
	internal class CompositeTypeDefinition : ITypeDefinition
	{
		/// <summary>
		/// This and the other cache fields below stay null until their property is first read; a
		/// built result is reused from then on, so later changes to the merged collection are not
		/// seen.
		/// </summary>
		private ITypeReferenceCollection baseTypes;
		/// <summary>
		/// This is the only state the constructor sets, and every lazily built member is derived
		/// from it.
		/// </summary>
		private ITypeDefinitionCollection mergedDefinitions;
		private IFieldDefinitionCollection fields;
		private IFunctionDefinitionCollection methods;
		private string name;
		private ITypeDefinitionCollection nestedTypes;

		/// <summary>
		/// Initializes a new instance of the <b>CompositeTypeDefinition</b> class.
		/// </summary>
        public CompositeTypeDefinition(ITypeDefinitionCollection mergedDefinitions)
        {
            // Rejecting null here lets every property enumerate mergedDefinitions without a null
            // check; null entries inside the collection are still allowed and get skipped.
            if (mergedDefinitions == null)
            {
                throw new ArgumentNullException("mergedDefinitions");
            }

            this.mergedDefinitions = mergedDefinitions;
        }

        /// <summary>
        /// Gets the <see cref="ITypeReferenceCollection" /> of base/implemented types.
        /// </summary>
        public ITypeReferenceCollection BaseTypes
        {
            get {
                // An empty merged collection or one with no base types still reaches the Create
                // call, so the cache is filled and the loop does not repeat.
                if (this.baseTypes == null)
                {
                    Dictionary<string, ITypeReference> baseTypesDictionary = new Dictionary<string, ITypeReference>();
                    foreach (ITypeDefinition definition in this.mergedDefinitions)
                    {
                        // Null definitions are skipped, but a non-null definition whose BaseTypes
                        // is null would throw in Any().
                        if ((definition != null) && definition.BaseTypes.Any())
                        {
                            foreach (ITypeReference baseType in definition.BaseTypes)
                            {
                                // The first definition to supply a name wins. For example, if A
                                // lists base X and B lists X and Y, the result holds A's X and B's
                                // Y.
                                if (((baseType != null) && !String.IsNullOrEmpty(baseType.Name)) && !baseTypesDictionary.ContainsKey(baseType.Name))
                                {
                                    baseTypesDictionary[baseType.Name] = baseType;
                                }
                            }
                        }
                    }
                    this.baseTypes = TypeReferenceCollection.Create(baseTypesDictionary.Values);
                }
                return this.baseTypes;
            }
        }
        /// <summary>
        /// Gets the <see cref="IModuleReference" /> that declared the reflection definition.
        /// </summary>
        public IModuleReference DeclaringModule
        {
            get { return null; }
        }
        /// <summary>
        /// Gets the docstring for the type.
        /// </summary>
        public string Docstring
        {
            get { return null; }
        }
        /// <summary>
        /// Gets the <see cref="IFieldDefinitionCollection" /> of fields declared within the class.
        /// </summary>
        public IFieldDefinitionCollection Fields
        {
            get {
                if (this.fields == null)
                {
                    Dictionary<string, IFieldDefinition> fields = new Dictionary<string, IFieldDefinition>();
                    foreach (ITypeDefinition definition in this.mergedDefinitions)
                    {
                        // The field merge follows the same rules as BaseTypes, written with early
                        // continues: null or nameless entries are dropped and the first field with
                        // a given name is kept.
                        if ((definition == null) || !definition.Fields.Any())
                        {
                            continue;
                        }
                        foreach (IFieldDefinition @field in definition.Fields)
                        {
                            if (((@field == null) || String.IsNullOrEmpty(@field.Name)) || fields.ContainsKey(@field.Name))
                            {
                                continue;
                            }
                            fields[@field.Name] = @field;
                        }
                    }
                    this.fields = FieldDefinitionCollection.FromEnumerable(fields.Values);
                }
                return this.fields;
            }
        }
        /// <summary>
        /// Gets whether the definition is declared public.
        /// </summary>
        public bool IsPublic
        {
            // A composite always reports itself as public, whatever its parts declare.
            get { return true; }
        }
        /// <summary>
        /// Gets the <see cref="IFunctionDefinitionCollection" /> for the methods within the merged type.
        /// </summary>
        public virtual IFunctionDefinitionCollection Methods {
            // Because this property is virtual, a subclass can replace how the methods are merged.
            get {
                if (this.methods == null)
                {
                    Dictionary<string, IFunctionDefinition> methods = new Dictionary<string, IFunctionDefinition>();
                    foreach (ITypeDefinition definition in this.mergedDefinitions)
                    {
                        if (definition != null)
                        {
                            if (!definition.Methods.Any())
                            {
                                continue;
                            }
                            foreach (IFunctionDefinition method in definition.Methods)
                            {
                                // Methods are keyed by name alone, so overloads or same-named
                                // methods from later definitions are dropped. For example, A.foo
                                // hides B.foo, while B.bar is kept.
                                if (((method != null) && !String.IsNullOrEmpty(method.Name)) && !methods.ContainsKey(method.Name))
                                {
                                    methods[method.Name] = method;
                                }
                            }
                        }
                    }
                    this.methods = FunctionDefinitionCollection.Create(methods.Values);
                }
                return this.methods;
            }
        }
        /// <summary>
        /// Gets the unqualified name of the type.
        /// </summary>
        public string Name
        {
            get {
                // The null test works as a cache flag because builder.ToString() never returns
                // null; with no usable definitions the cached name is the empty string.
                if (this.name == null)
                {
                    StringBuilder builder = new StringBuilder();
                    foreach (ITypeDefinition definition in this.mergedDefinitions)
                    {
                        if (definition == null)
                        {
                            continue;
                        }
                        // The separator goes between names only, never before the first one. Two
                        // definitions named A and B give A, then the decoded string for 64112,
                        // then B.
                        if (builder.Length > 0)
                        {
                            builder.Append(CryptoHelper.DecodeResourceString(64112));
                        }
                        builder.Append(definition.Name);
                    }
                    this.name = builder.ToString();
                }
                return this.name;
            }
        }
        /// <summary>
        /// Gets the <see cref="ITypeDefinitionCollection" /> of nested types declared within the class.
        /// </summary>
        public ITypeDefinitionCollection NestedTypes  {
            get {
                if (this.nestedTypes == null)
                {
                    Dictionary<string, ITypeDefinition> nestedTypes = new Dictionary<string, ITypeDefinition>();
                    foreach (ITypeDefinition definition in this.mergedDefinitions)
                    {
                        // This checks Count rather than Any(); otherwise the nested-type merge
                        // follows the same first-name-wins rule as the other collections.
                        if ((definition != null) && (definition.NestedTypes.Count > 0))
                        {
                            foreach (ITypeDefinition nestedType in definition.NestedTypes)
                            {
                                if (((nestedType != null) && !String.IsNullOrEmpty(nestedType.Name)) && !nestedTypes.ContainsKey(nestedType.Name))
                                {
                                    nestedTypes[nestedType.Name] = nestedType;
                                }
                            }
                        }
                    }
                    this.nestedTypes = TypeDefinitionCollection.Create(nestedTypes.Values);
                }
                return this.nestedTypes;
            }
        }
        /// <summary>
        /// Gets the text range within the source code.
        /// </summary>
        public TextRange TextRange
        {
            // The composite has no source location of its own, so it returns TextRange.Deleted.
            get { return TextRange.Deleted; }
        }
        /// <summary>
        /// Returns a <see cref="String" /> that represents the current <see cref="Object" />.
        /// </summary>
        /// <returns>
        /// A <see cref="String" /> that represents the current <see cref="Object" />.
        /// </returns>
        public override string ToString()
        {
            // The text is built from the decoded resource strings around Name and the count of
            // merged entries. Null entries count here even though Name skips them.
            StringBuilder builder = new StringBuilder();
            builder.Append(CryptoHelper.DecodeResourceString(65288));
            builder.Append(this.Name);
            builder.Append(CryptoHelper.DecodeResourceString(64112));
            builder.Append(this.mergedDefinitions.Count);
            builder.Append(CryptoHelper.DecodeResourceString(65346));
            return builder.ToString();
        }
	}
}
