/*
 * Models a Python class with an optional single base type in the builtin module, for reflection.
 * Fields are attached eagerly, while methods are built lazily on the first read of Methods. Each
 * field and method that gets attached has its owner set back to this class.
 */
namespace QuaneniaSoftware.Internal
{
	using QuaneniaSoftware.Text.Languages.Python.Reflection;

	using System;
	using System.Collections.Generic;

	internal class PythonClassDefinition : TypeDefinition, IReflectionDefinition
	{
		private Lazy<IEnumerable<ReflectionFunctionDefinition>> methodsLoader;

		public PythonClassDefinition(string name, ITypeDefinition baseType, string documentation)
		{
			this.name = name;
			docstring = documentation;
			declaringModule = ModuleLoader.GetBuiltinModule();
			// A null base type leaves the base type list unset.
			if (baseType != null)
			{
				baseTypeList = TypeReferenceCollection.Create(new ITypeReference[] { baseType });
			}
		}

		public void SetFieldDefinitions(params DocumentedReflectionDefinition[] fieldDefs)
		{
			// A null array returns early and leaves any existing field list as it is.
			if (fieldDefs == null)
			{
				return;
			}
			fieldList = FieldDefinitionCollection.FromEnumerable(fieldDefs);
			foreach (DocumentedReflectionDefinition fieldDef in fieldDefs)
			{
				if (fieldDef != null)
				{
					fieldDef.OwnerType = this;
				}
			}
		}

		public void SetMethodsLoader(Lazy<IEnumerable<ReflectionFunctionDefinition>> methodsLoader)
		{
			this.methodsLoader = methodsLoader;
		}

		public override IFunctionDefinitionCollection Methods
		{
			get
			{
				// The list is built only once, so a loader set after the first read has no effect.
				if (methodList == null && methodsLoader != null)
				{
					methodList = FunctionDefinitionCollection.Create(methodsLoader.Value);
					foreach (IFunctionDefinition method in (IEnumerable<IFunctionDefinition>)methodList)
					{
						ReflectionFunctionDefinition reflectionMethod = method as ReflectionFunctionDefinition;
						if (reflectionMethod != null)
						{
							reflectionMethod.OwnerType = this;
						}
					}
				}
				return base.Methods;
			}
		}
	}
}
