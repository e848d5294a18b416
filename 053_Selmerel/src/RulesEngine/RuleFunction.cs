/*
 * Describes one callable rule function, built either from a reflected method and its attributes or
 * from a serialized FunctionInfo. The reflection path reads parameters and attributes, then calls
 * SetProperties to derive the display, scalar and set-processor values. The FunctionInfo path
 * copies those values and resolves type names back to Types. CreateFunctionInfo and
 * CreateFunctionDesc turn an instance back into transfer objects. DisplayMeta supplies display
 * metadata from the method when there is one, and from stored XML otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Selmerel.Core;
using Selmerel.Parser;
using Newtonsoft.Json;
using System.Xml.Serialization;
using Selmerel.Localization;

namespace Selmerel.RulesEngine
{
	[Serializable]
	public class RuleFunction : FunctionBase, IRuleFunction
	{
		private const string SelmerelNameSpace = @"Selmerel.";

		private const string NullableType = @"System.Nullable";

		private IMetaObject _DisplayMeta;

		public RuleFunction() { }

		public RuleFunction(FunctionInfo info)
		{
			Name = info.Name;
			MethodName = info.MethodName;
			IsStatic = info.IsStatic;
			ReturnTypeName = info.ReturnTypeName;
			Description = info.Description;
			ReturnDescription = info.ReturnDescription;
			Display = info.Display;
			IsDisplay = info.IsDisplay;
			AcceptsRawParams = info.AcceptsRawParams;
			IsVariableLengthArgs = info.IsVariableLengthArgs;
			IsWithProperties = info.IsWithProperties;
			IsAggregate = info.IsAggregate;
			AggregateRuntimeTypeName = info.AggregateRuntimeTypeName;
			Category = info.Category;
			ClassName = info.ClassName;
			IsScalar = info.IsScalar;
			ReturnTypeText = info.ReturnTypeText;
			ReturnTypeShortText = info.ReturnTypeShortText;
			DisplayMetaXml = info.DisplayMetaXml;
			IsSetProcessor = info.IsSetProcessor;
			ExposeAsApi = info.ExposeAsApi;

			Parameters.AddRange(info.Parameters.Select(item => new Parameter(item)));

			// Parameter type names are resolved to loaded types where possible; a name that cannot
			// be resolved keeps its text form.
			Parameters.ForEach((parameter =>
			{
				parameter.TypeName = ResolveType(parameter.TypeName, parameter.TypeNameText)?.FullName ??
									parameter.TypeName;
			}));

			ReturnType = ResolveType(info.ReturnTypeName, info.ReturnTypeText);

			// ReturnTypeName becomes the resolved full name, falling back to the received name
			// when the type cannot be loaded.
			ReturnTypeName = ReturnType?.FullName ?? info.ReturnTypeName;
		}

		public RuleFunction(MethodInfo method)
		{
			MethodName = method.Name;
			MethodInfo = method;
			IsStatic = method.IsStatic;
			// Each reflected parameter records whether it is a params array, whether it is
			// optional, and whether its type is NetContext.
			foreach (ParameterInfo oP in method.GetParameters())
			{
				Parameter parameter = new(oP.Name, oP.ParameterType)
									   {
										   IsParamsArray =
											   Attribute.IsDefined(oP, typeof(ParamArrayAttribute)),
										   IsOptional = oP.IsOptional,
										   IsContext = oP.ParameterType == typeof(NetContext),
										   TypeName = oP.ParameterType.FullName,
										   TypeNameText = GetTypeText(oP.ParameterType)
									   };
				// Default values are read only for optional parameters.
				if (parameter.IsOptional) parameter.DefaultValue = oP.DefaultValue;
				Parameters
					.Add(parameter);
			}

			ReturnType = method.ReturnType;
			ReturnTypeName = ReturnType.FullName;
			ReturnTypeShortText = GetTypeShortText(ReturnType);
			// Attributes are applied in the order GetCustomAttributes returns them. Name is set
			// only when a FunctionAttribute is present.
			foreach (var attribute in method.GetCustomAttributes(false))
			{
				switch (attribute)
				{
					case FunctionAttribute:
						var funcAttr = (FunctionAttribute)attribute;
						Description = funcAttr.Description;
						IsDisplay = funcAttr.IsDisplay;
						ReturnDescription = funcAttr.ReturnDescription;
						AcceptsRawParams = funcAttr.AcceptsRawParams;
						IsVariableLengthArgs = funcAttr.IsVariableLengthArgs;
						Name = !string.IsNullOrEmpty(funcAttr.Name)
							? funcAttr.Name
							: method.Name; // Customize function name by 'Name' value in the FunctionAttribute
						AllParametersMustBeSameType = funcAttr.AllParametersMustBeSameType;
						ExposeAsApi = funcAttr.PublishAsApi;

						// CollectionFunctionAttribute is a FunctionAttribute subtype; it marks the
						// function as aggregate and records its runtime type.
						if (funcAttr is CollectionFunctionAttribute)
						{
							IsAggregate = true;
							AggregateRuntimeType = ((CollectionFunctionAttribute)funcAttr).RuntimeType;
						}
						break;
					case ParameterNodeTypeAttribute:
						var nodeTypeAttribute = (ParameterNodeTypeAttribute)attribute;

						// An index past the end of the parameter list skips this attribute, and
						// continue moves on to the next attribute.
						if (nodeTypeAttribute.ParameterIndex >= Parameters.Count)
							continue;

						Parameters[nodeTypeAttribute.ParameterIndex].NodeType = nodeTypeAttribute.ParameterNodeType;

						break;
					case ParameterAttribute:
						var paramAttribute = (ParameterAttribute)attribute;

						// Attributes that name no parameter, or a parameter the method lacks, are
						// ignored.
						if (string.IsNullOrEmpty(paramAttribute.Name) || !Parameters.Contains(paramAttribute.Name))
							continue;

						var parameterToUpdate = (Parameter)Parameters[paramAttribute.Name];
						parameterToUpdate.Description = paramAttribute.Description;
						parameterToUpdate.GenerateAsText = paramAttribute.GenerateAsText;
						parameterToUpdate.PathObjectType = paramAttribute.PathObjectType;
						parameterToUpdate.UseForReturnType = paramAttribute.UseForReturnType;
						break;
					case CategoryAttribute:
						CategoryAttribute categoryAttribute = (CategoryAttribute)attribute;
						Category = categoryAttribute.Name;
						break;
				}
			}

			// ReflectedType is the type the method was obtained through, which can be a derived
			// class.
			ClassName = method.ReflectedType?.FullName;

			// Runs last, because the derived values read ReturnType and Parameters.
			SetProperties();
		}

		public bool IsStatic { get; set; }

		[System.Xml.Serialization.XmlAttribute]
		public string ClassName { get; set; }

		[System.Xml.Serialization.XmlAttribute]
		public string MethodName { get; set; }

		[XmlIgnore]
		[JsonIgnore]
		public MethodInfo MethodInfo { get; set; }

		[System.Xml.Serialization.XmlAttribute]
		public bool IsWithProperties { get; set; }


		public string DisplayMetaXml { get; set; }

		public string AggregateRuntimeTypeName { get; set; }

		[System.Xml.Serialization.XmlIgnore]
		public object Instance { get; set; }

		[System.Xml.Serialization.XmlIgnore]
		public bool IsAggregate { get; set; }

		[XmlIgnore]
		[JsonIgnore]
		public Type AggregateRuntimeType { get; set; }

		public IMetaObject DisplayMeta
		{
			get
			{
				// Live method metadata takes priority over stored XML. The result is rebuilt on
				// every read, and _DisplayMeta only holds the latest value.
				if (MethodInfo != null)
				{
					return _DisplayMeta = BuildMetaFromMethodInfo();
				}

				if (!string.IsNullOrWhiteSpace(DisplayMetaXml))
				{
					return _DisplayMeta =
						(IMetaObject)XmlConverter.XmlToClassObject(DisplayMetaXml, typeof(MetaObject));
				}

				// Neither a MethodInfo nor stored XML is available, so no metadata can be
				// produced.
				throw new Selmerel.Core.CPException(string.Format(Localizable.Messages.CannotObtainMetadataForFunctionP0
																.Text,
																Name));
			}
		}

		private static Type ResolveType(string typeName, string typeText)
		{
			// Without an assembly name, Type.GetType searches only the calling assembly and the
			// core library, so product types are qualified below.
			if (typeText.StartsWith(SelmerelNameSpace))
			{
				// A type from this product's namespace is made assembly-qualified with its own
				// namespace, e.g. "Selmerel.Core.Foo" becomes "Selmerel.Core.Foo, Selmerel.Core".
				typeText = typeText + ", " + typeText.Substring(0, typeText.LastIndexOf('.'));
			}
			Type retValue = Type.GetType(typeText);
			// typeText names the underlying type, so a Nullable name is rebuilt by wrapping it;
			// for example, System.Int32 with a System.Nullable type name gives int?.
			if (typeName.StartsWith(NullableType))
			{
				return typeof(Nullable<>).MakeGenericType(retValue);
			}

			return retValue;
		}

		/// <summary>
		/// Must run after ReturnType and Parameters are set, because the set-processor flag and the
		/// return type texts read them.
		/// </summary>
		public void SetProperties()
		{
			IsSetProcessor = GetSetProcessor();
			IsScalar = GetScalar();
			ReturnTypeText = GetTypeText(ReturnType);
			ReturnTypeShortText = GetTypeShortText(ReturnType);
			Display = GetDisplay();
			TypingAid = GetTypingAid();
		}

		public FunctionInfo CreateFunctionInfo(bool includeMeta = true)
		{
			// ReturnTypeName prefers the resolved type's name. Metadata XML is built only when
			// includeMeta is set, and it is null for functions created from a FunctionInfo, since
			// those have no MethodInfo.
			var result = new FunctionInfo()
				{
					Name = Name,
					MethodName = MethodName,
					IsStatic = IsStatic,
					ReturnTypeName = ReturnType?.FullName ?? ReturnTypeName,
					Description = Description,
					ReturnDescription = ReturnDescription,
					Display = Display,
					IsDisplay = IsDisplay,
					AcceptsRawParams = AcceptsRawParams,
					IsVariableLengthArgs = IsVariableLengthArgs,
					IsAggregate = IsAggregate,
					AggregateRuntimeTypeName = AggregateRuntimeType?.FullName,
					Category = Category,
					ClassName = ClassName,
					IsScalar = IsScalar,
					ReturnTypeText = ReturnTypeText,
					ReturnTypeShortText = ReturnTypeShortText,
					IsSetProcessor = IsSetProcessor,
					Parameters = Parameters.Select(ob).ToArray(),
					DisplayMetaXml = includeMeta ? GetMetObjectXml(MethodInfo, Name) : null,
					ExposeAsApi = ExposeAsApi
				};
			return result;
		}

		private bool GetSetProcessor()
		{
			// A set processor needs a return value that is a string or not IsEnumerable, and no
			// non-string parameter may be IsEnumerable. A void or unknown return type never
			// qualifies.
			if (ReturnType == null || ReturnType == typeof(void))
			{
				return false;
			}

			if (Parameters.Any(item => item.Type != typeof(string) && item.Type.IsEnumerable()))
			{
				return false;
			}

			return ReturnType == typeof(string) || !ReturnType.IsEnumerable();
		}

		private MetaObject BuildMetaFromMethodInfo()
		{
			// Method metadata comes from NetMetaCache. Its Display part is looked up again and
			// built into a MetaObject under the function name.
			var meta = NetMetaCache.GetMeta(MethodInfo, Name);
			var displayMeta = meta.Display;
			var mpm = NetMetaCache.GetMeta(displayMeta, Name);
			return MetaObjectBuilder.Build(mpm, Name, true);
		}

		public static string GetMetObjectXml(MethodInfo methodInfo, string name)
		{
			if (methodInfo == null)
			{
				return null;
			}

			// Unlike the DisplayMeta path, this builds metadata with NetMetaBuilder and passes no
			// name to MetaObjectBuilder.
			var meta = NetMetaBuilder.Build(methodInfo, name);
			var displayMeta = meta.Display;
			return XmlConverter.ClassObjectToXml(MetaObjectBuilder.Build(displayMeta, null, true), null, null);
		}

		public void Localize(FunctionDesc desc)
		{
			Category = desc.Category;
			Description = desc.Description;
			ReturnDescription = desc.Returns;

			// Descriptions pair with parameters by position. Extra parameters keep their old
			// description, and extra descriptions are ignored.
			for (int j = 0; j < Parameters.Count; j++)
			{
				Parameter parameter = Parameters[j];

				if (j >= desc.Parameters.Count)
					break;
				FunctionParamDesc paramDesc = desc.Parameters[j];
				parameter.Description = paramDesc.Description;
			}
		}

		public FunctionDesc CreateFunctionDesc()
		{
			FunctionDesc fxDesc = new FunctionDesc()
				{
					Name = Display,
					Class = ClassName,
					FunctionDisplayName = Display,
					Description = Description,
					Returns = ReturnDescription,
					Category = Category
				};

			// Nullable return types are reported by their underlying type; for example, int? gives
			// System.Int32.
			Type returnType = ReturnType == null ? null : Nullable.GetUnderlyingType(ReturnType) == null ? ReturnType : Nullable.GetUnderlyingType(ReturnType);
			if (returnType != null)
				fxDesc.ReturnType = returnType.FullName;

			foreach (Parameter parameter in Parameters)
				fxDesc.Parameters.Add(CreateParameterDesc(parameter));

			return fxDesc;
		}

		private FunctionParamDesc CreateParameterDesc(Parameter parameter)
		{
			FunctionParamDesc paramDesc = new FunctionParamDesc()
				{
					NativeName = parameter.Name,
					Name = parameter.Name,
					DataType = parameter.DataType.ToString(),
					Description = parameter.Description,
					TypeName = parameter.Type.FullName
				};
			return paramDesc;
		}

		/// <summary>
		/// Used as a method group in CreateFunctionInfo to convert each parameter.
		/// </summary>
		internal static FunctionParamInfo ob(Parameter parameter)
		{
			return parameter.CreateParameterInfo();
		}
	}
}
