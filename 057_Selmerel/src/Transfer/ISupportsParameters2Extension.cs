/*
 * Extension methods that turn an item's parameter list into meta-object schemas, store parameter
 * values as XML in ParameterXml and read them back, run parameter strings through a resolving
 * context, and write results back onto the item. Dot-separated parameter names such as
 * "Conn.Db.Name" map to nested referenced meta objects, with the last token as the element. The
 * same dot-path convention drives saving (SaveParameterValuesToXml), loading
 * (LoadParameterValuesFromXml, GetValueFromPath) and outbound filling, where element Tags carry
 * the property info that links each meta element back to a property on the item. ResolveParameters
 * first loads user values from ParameterXml, then resolves every single-value parameter, then
 * pushes results into either variable values or properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;
using IMParameterInfo = Selmerel.Transfer.ParameterInfo;

namespace Selmerel.Transfer;

/// <summary>
/// Stateless apart from the compiled legacy-syntax regex; every method works on the item passed in
/// and on its ParameterXml, ParameterMeta and parameter list.
/// </summary>
public static class ISupportsParameters2Extension
{
    /// <summary>
    /// Returns three roots all named after the item: inbound references the "Input" parameter meta,
    /// input references both the parameter meta and the output meta, and outbound references the
    /// parameter meta and the output meta.
    /// </summary>
    public static (IMetaObject Inbound, IMetaObject Outbound, IMetaObject Input) BuildMetas(
        this IFlowItemData itemData,
        ActionParameterInfo parameters)
    {
        // Any failure while building, including a failing output type lookup, is rethrown wrapped
        // in a TransferException.
        try
        {
            var inputMeta = new MetaObject(itemData.Name);
            var lpiMeta = itemData.BuildParameterInputMeta(parameters, "Input");
            var outboundMeta = new MetaObject(itemData.Name);

            IMetaObject inboundMeta = new MetaObject(itemData.Name);
            // Must run before CreateOutputMeta is called on the next lines, because that local
            // function reads index 0 of the inbound meta to find the parameter meta.
            inboundMeta.Referenced.Add(lpiMeta);

            inputMeta.Referenced.Add(lpiMeta);
            inputMeta.Referenced.Add(CreateOutputMeta());

            return (inboundMeta, outboundMeta, inputMeta);

            MetaObject CreateOutputMeta()
            {
                // Items that do not expose types, or expose a null OutboundType, fall back to
                // WorkflowOutboundBase as the output shape.
                var outboundType = (itemData as IFlowItemDataWithTypes)?.OutboundType
                                   ?? typeof(WorkflowOutboundBase);

                var outputMeta = MetaObjectBuilder.Build(
                    NetMetaCache.GetMeta(outboundType, "Output"));

                // Reassigns the captured outboundMeta variable, so the tuple returned above
                // carries this object built alongside the output meta.
                outboundMeta = new MetaObject(itemData.Name);
                outboundMeta.Referenced.Add((MetaObject)inboundMeta.GetReferencedAt(0));
                outboundMeta.Referenced.Add(outputMeta);

                return outputMeta;
            }
        }
        catch (Exception exception)
        {
            throw new TransferException(exception);
        }
    }

    /// <summary>
    /// Passes no name, so the root meta is named after the item itself.
    /// </summary>
    public static MetaObject BuildInputMeta(this ISupportsParameters2 itemData)
    {
        var parameters = itemData.GetParameters();
        var inputMeta = itemData.BuildParameterInputMeta(parameters);
        return inputMeta;
    }

    /// <summary>
    /// Replacement for LegacySyntaxRegex: the captured inner text is wrapped in braces.
    /// </summary>
    private const string replacement = "{$1}";

    /// <summary>
    /// The interpreter treats declarations as parameter defaults and uses the archive's config file
    /// only when an archive is present; the item itself does not affect the result.
    /// </summary>
    public static NetInterpreter CreateParameterInterpreter(this ISupportsParameters2 itemData,
        FlowDocumentContext context)
    {
        var interpreter = context.Document.CreateParameterInterpreter(isParameterDefault: true,
            configFile: context.Archive?.ConfigFile);
        return interpreter;
    }

    /// <summary>
    /// Returns an <see cref="ActionParameterInfo"/> of the properties tagged with [SupportsInterpolation]. 
    /// </summary>
    public static ActionParameterInfo GetInterpolatedProperties(this ISupportsParameters2 itemData)
    {
        var parameters = itemData.GetParameters();

        // Get only those with interpolation enabled.
        var items = parameters.Parameters.Where(item =>
            item.PropertyInfo?.SupportsInterpolation == true).ToArray();

        // The original property infos are captured before cloning so they can be restored by index
        // after the XML-serialization clone; Select keeps order, so index i still refers to the
        // same parameter.
        var propertyInfos = items.Select(item => item.PropertyInfo).ToArray();

        // Clone the items and assign actual property info.
        items = items.Select(item => item.CloneWithXmlSerialization()).ToArray();

        // Reassign only the property info.
        for (var i = 0; i < items.Length; i++)
        {
            items[i].PropertyInfo = propertyInfos[i];
        }

        // Update values.
        items.ForEach(item => item.SetCurrentValue(item.GetPropertyValue(itemData)));

        // Filter parameters only with not null value.
        items = items.Where(item => item.GetCurrentValue() != null).ToArray();

        // Null rather than an empty info is returned when nothing qualifies; ResolveInterpolated
        // relies on this to skip resolution.
        if (items.Length == 0)
        {
            return null;
        }

        var actionParameterInfo = new ActionParameterInfo
        {
            Name = itemData.Name
        };
        actionParameterInfo.Parameters.AddRange(items);

        return actionParameterInfo;
    }

/// <summary>
/// Works on clones, so the item's own parameter list is untouched; resolved values reach the item
/// through PropertyInfo.SetValue, or through SetParameterValue for dataflow parameter items.
/// </summary>
public static void ResolveInterpolated(this ISupportsParameters2 itemData, ParameterContext context)
    {
        var interpolated = itemData.GetInterpolatedProperties();
        if (interpolated == null)
        {
            return;
        }

        itemData.ResolveParameters(interpolated, context);
    }

    public static void SaveParameterValuesToXml(this ISupportsParameters2 itemData)
    {
        itemData.SaveParameterValuesToXml(itemData.GetParameters());
    }

    public static void SaveParameterValuesToXml(this ISupportsParameters2 itemData, ActionParameterInfo api)
    {
        // Starts from an empty data object over ParameterMeta, so anything not set in the loop
        // below is absent from the saved XML.
        var jObj = new CDataObject(itemData.ParameterMeta);

        foreach (var p in api.Parameters.OfType<ParameterInfoSingleValue>())
        {
            // Parameters with no current string or no backing property are not written at all.
            if (p.CurrentValueStr == null || p.PropertyInfo == null) continue;

            // Try dot-path first: "root.port"
            var path = p.GetPath(); // returns "root.port"

            // If "root.port" exists as a nested path in the meta, use it.
            // Otherwise (top-level action), use just "port".
            var effectivePath = PathExistsInMeta(jObj, path) ? path : p.Name;

            // For a top-level action whose meta has no "root" container, "root.port" fails the
            // check above and the value is written under "port".
            jObj.SetValueForPath(effectivePath, p.CurrentValueStr ?? p.NewValueStr);
        }

        // Replaces the whole ParameterXml with the freshly built object.
        itemData.SaveParameterValuesToXml(jObj);
    }

    /// <summary>
    /// Example: "root.port" checks that "root" is a referenced meta and then that "port" is an
    /// element inside it; a single token such as "port" is looked up among the top-level elements
    /// only.
    /// </summary>
    private static bool PathExistsInMeta(IDataObject obj, string path)
    {
        var tokens = path.Split('.');
        return PathExistsInMetaRecursive(obj, tokens, 0);
    }

    private static bool PathExistsInMetaRecursive(IDataObject obj, string[] path, int startAt)
    {
        // Last token: the path exists only if it names an element of the current meta.
        if (startAt == path.Length - 1)
        {
            var idx = obj.Meta.Elements.IndexOf(path[startAt]);
            return idx >= 0;
        }

        // Intermediate tokens must name a referenced meta; an unknown name ends the search with
        // false.
        var refIndex = obj.Meta.Referenced.IndexOf(path[startAt]);
        if (refIndex < 0)
        {
            return false;
        }

        // A null referenced data object cannot be walked further, so the path is accepted as
        // existing once its container name matches.
        if (obj.IsReferencedNull(refIndex))
        {
            return true;
        }

        return PathExistsInMetaRecursive(obj.GetReferenced(refIndex), path, startAt + 1);
    }

    public static void SaveParameterValuesToXml(this ISupportsParameters2 ItemData, IDataObject obj)
    {
        // Overwrites any previously stored XML.
        ItemData.ParameterXml = obj.WriteXml();
    }

    public static void LoadParameterValuesFromXml(this ISupportsParameters2 isp, ActionParameterInfo api)
    {
        // With no stored XML the parameters keep their existing values.
        if (string.IsNullOrWhiteSpace(isp.ParameterXml)) return;

        var parameters = api.Parameters;
        var obj = ObjectXmlConverter.ReadXml(isp.ParameterMeta, isp.ParameterXml);

        var traceListener = api.TraceListener;

        void SetValues(IDataObject obj)
        {
            foreach (var parameter in parameters)
            {
                try
                {
                    // A parameter missing from the XML gets a null CurrentValueStr, overwriting
                    // whatever it held before.
                    parameter.CurrentValueStr = GetValueFromPath(obj, parameter);
                    parameter.SetValues();
                }
                catch (Exception e)
                {
                    // A failure on one parameter is logged as a MapFields error and the loop
                    // continues with the next; with no trace listener the failure is silently
                    // skipped.
                    TraceItem log = new TraceItem(e.Message)
                    {
                        TraceEvent = TraceEvent.MapFields,
                        Severity = TraceSeverity.Error,
                        Message = $"Failed to set parameter value for {parameter.Name}: {e.Message}",
                    };
                    traceListener?.Write(log);
                }
            }
        }

        SetValues(obj);
    }

    /// <summary>
    /// Builds a meta tree from the single-value parameters; the root is named by the given name or,
    /// when null, by the item name.
    /// </summary>
    public static MetaObject BuildParameterInputMeta(
        this IFlowItemData itemData,
        ActionParameterInfo parameters,
        string name = null)
    {
        var meta = new MetaObject(name ?? itemData.Name);

        MetaObject GetMetaForElement(IReadOnlyList<string> tokens)
        {
            // A name without dots is an element directly on the root.
            if (tokens.Count == 1)
            {
                return meta;
            }

            // start from the root meta, then drill down through the tokens
            var currentMetaObject = meta;
            // Walks every token except the last, reusing an existing nested meta or creating it.
            // For "Conn.Db.Name" this yields root → Conn → Db, and Db receives the element Name.
            for (var tokenIndex = 0; tokenIndex < tokens.Count - 1; tokenIndex++)
            {
                MetaBase<MetaElement> embedded;
                if (currentMetaObject.Referenced.TryGet(tokens[tokenIndex], out embedded))
                {
                    // Assumes every referenced entry in this tree is a MetaObject, which holds
                    // because this method only ever adds MetaObject instances.
                    currentMetaObject = (MetaObject)embedded;
                }
                else
                {
                    // create the nested object
                    embedded = new MetaObject(tokens[tokenIndex]);
                    currentMetaObject.Referenced.Add(embedded);
                    currentMetaObject = (MetaObject)embedded;
                }
            }

            return currentMetaObject;
        }

        foreach (var item in parameters.Parameters.OfType<ParameterInfoSingleValue>())
        {
            var tokens = item.Name.Split('.');
            var metaObject = GetMetaForElement(tokens);
            // Spaces are stripped from the container's name on each pass, including the root's, so
            // a root named "My Action" becomes "MyAction".
            var referenceName = metaObject.Name.Replace(" ", "");
            metaObject.Name = referenceName;
            var dataType = GetDataType(item);

            var paramElement = metaObject.AddElement(
                tokens.Last().Replace(" ", ""),
                dataType
            );

            // Enum-typed properties get a description listing all enum names.
            if (item.PropertyInfo?.PropertyType.IsEnum == true)
            {
                paramElement.Description = $"Valid values: {Enum.GetNames(item.PropertyInfo.PropertyType).ToDelimitedString()}";
            }

            // The tag links the element back to its property; FillOutboundDataObject reads values
            // through it and ReadUserSpecifiedParameterData reaches the parameter info through it.
            paramElement.Tag = item.PropertyInfo;
        }

        return meta;
    }

    private static DataType GetDataType(ParameterInfoSingleValue item)
    {
        // Nullable wrappers are unwrapped first, so a nullable FilePath is treated like FilePath.
        var propType = item.PropertyInfo?.PropertyType?.GetUnderlyingNullableType();

        if (propType == null)
        {
            return item.DataType;
        }

        // These wrapper types are stored as plain strings in the meta; any other type keeps the
        // parameter's own data type.
        if (propType == typeof(TableInfo) || propType == typeof(FilePath) || propType == typeof(EncryptedString) ||
            propType == typeof(SharedResourceFilePath))
        {
            return DataType.String;
        }

        return item.DataType;
    }

    private static CDataObject CreateParameterObject(this ISupportsParameters2 itemData)
    {
        var meta = itemData.ParameterMeta;
        return CreateParameterObject(meta);
    }

    /// <summary>
    /// Recursively fills every referenced slot with a new data object, so later walks can read
    /// GetReferenced(i) at any depth without meeting a null child.
    /// </summary>
    private static CDataObject CreateParameterObject(IMetaObject meta)
    {
        var dataObj = new CDataObject(meta);
        for (var i = 0; i < meta.Referenced.Count; i++)
        {
            var referenced = meta.Referenced[i];
            dataObj.SetReferenced(CreateParameterObject(referenced), i);
        }

        return dataObj;
    }

    /// <summary>
    /// Returns an outbound data object whose referenced slot 0 holds a copy of the item's current
    /// property values laid out by ParameterMeta.
    /// </summary>
    public static IEditableObject FillOutboundDataObject(this ISupportsParameters2 itemData)
    {
        void SetValuesToDataObject(object target, IEditableObject data)
        {
            // Assumes the data object's meta is a MetaObject; elements without a property tag stay
            // unset.
            var meta = (MetaObject)data.Meta;

            // Setting values to all elements in current embedded meta object (Or Meta).
            for (var index = 0; index < meta.Elements.Count; index++)
            {
                // Getting property info from element's tag to get value from target (Action).
                var propInfo = (IPropertyInfo)meta.Elements[index].Tag;
                // An element with no tag yields no value and is left at its default.
                var value = propInfo?.GetValue(target);
                if (value != null)
                {
                    data.SetValue(index, value);
                }
            }

            // If current meta has any embedded refrerenced meta objects,
            // then recursively getting values from inner meta objects / data objects. 
            for (var i = 0; i < meta.Referenced.Count; i++)
            {
                // The same item is the target at every depth, because nested metas only group
                // properties that all live on the item.
                SetValuesToDataObject(target, (IEditableObject)data.GetReferenced(i));
            }
        }

        var outboundObj = new CDataObject(itemData.GetOutboundMeta());
        var inboundObj = itemData.CreateParameterObject();
        SetValuesToDataObject(itemData, inboundObj);

        // Slot 0 of the outbound meta is where the parameter data belongs, mirroring how
        // BuildMetas places the parameter meta first.
        outboundObj.SetReferenced(inboundObj, 0);

        return outboundObj;
    }

    public static void ApplyMappedValues(this ISupportsParameters2 itemData, ObjectPathDictionary<object> mappedPaths,
        IFlowRuntimeContext context)
    {
        var parameters = itemData.GetParameters();
        foreach (var objectPath in mappedPaths.Keys)
        {
            // Null mapped values are ignored, so mapping cannot clear a parameter.
            var newValue = mappedPaths[objectPath];
            if (newValue == null)
            {
                continue;
            }

            // The path rendered with ToString(2) is the parameter name used for lookup; paths with
            // no matching parameter are skipped without a trace.
            var paramName = objectPath.ToString(2);
            if (!parameters.Parameters.TryGet(paramName, out var item))
            {
                continue;
            }

            // The new value is kept on the parameter even when it has no property; only parameters
            // with a property change the item itself.
            item.NewValue = newValue;
            if (item.PropertyInfo != null)
            {
                item.PropertyInfo.SetValue(itemData, newValue);
            }

            var message = string.Format(
                Localizable.Messages.ParameterP0MappedValueApplied_NewValueP1.Text,
                item.Name, item.NewValue);

            // Each applied value is traced as an informational MapFields entry; with no context or
            // writer nothing is traced.
            context?.TraceWriter?.Write(new TraceItem(message)
            {
                TraceEvent = TraceEvent.MapFields,
                ActionName = itemData.Name,
                Severity = TraceSeverity.Info,
            });
        }
    }

    public static CDataObject BuildParameterObject(this ISupportsParameters2 ItemData)
    {
        // Whitespace-only XML counts as absent and gives an empty object over ParameterMeta.
        if (!string.IsNullOrWhiteSpace(ItemData.ParameterXml))
        {
            return ObjectXmlConverter.ReadXml(ItemData.ParameterMeta, ItemData.ParameterXml);
        }

        return new CDataObject(ItemData.ParameterMeta);
    }

    /// <summary>
    /// Creates <see cref="NetInterpreter"/> and declares ParameterMeta twice under its name.
    /// </summary>
    /// <param name="itemData">The itemData to create the iterpreter for.</param>
    public static NetInterpreter CreateTreeInterpreter(this ISupportsParameters2 itemData)
    {
        var interpreter = new NetInterpreter();

        // The same meta is declared twice under one name, both times as a non-default entry.
        interpreter.Declare(itemData.ParameterMeta.Name, itemData.ParameterMeta, false);
        interpreter.Declare(itemData.ParameterMeta.Name, itemData.ParameterMeta);

        return interpreter;
    }

    public static void ResolveParameters(this ISupportsParameters2 ItemData,
        FlowDocumentContext context,
        TraceWriter traceWriter = null)
    {
        // A missing writer is replaced by TraceWriter.Null so later tracing needs no null checks.
        if (traceWriter == null)
        {
            traceWriter = TraceWriter.Null;
        }

        var parameterContext = new ParameterContext(context, ItemData.Name, traceWriter)
        {
            Interpreter = context.Document.CreateParameterInterpreter(isParameterDefault: true,
                configFile: context.Archive?.ConfigFile)
        };

        var api = ItemData.GetParameters();
        // Runs before the resolution pass so values stored in ParameterXml are already set on the
        // tagged parameter infos when NewValueStr is read.
        ReadUserSpecifiedParameterData(ItemData);

        ResolveParameters(ItemData, api, parameterContext);
    }

    public static void ResolveParameters(this ISupportsParameters2 itemData,
        ActionParameterInfo parameterInfo,
        ParameterContext context = null,
        Func<ExpressionContext, object> processor = null,
        bool keepEncosures = false)
    {
        parameterInfo.SingleValueParameters.ForEach(parameter =>
        {
            // Parameters with neither a new nor a current string are left alone.
            if (parameter.NewValueStr == null && parameter.CurrentValueStr == null)
            {
                return;
            }

            // A blank NewValueStr falls back to the current string; for example "  " with current
            // "abc" resolves "abc".
            var parameterStr = string.IsNullOrWhiteSpace(parameter.NewValueStr)
                ? parameter.CurrentValueStr
                : parameter.NewValueStr;

            if (string.IsNullOrEmpty(parameterStr))
            {
                return;
            }

            var resolvableParemeter = new IMParameterInfo
            {
                ActionName = itemData.Name,
                ParameterName = parameter.Name,
                ParameterStr = parameterStr,
                Processor = processor,
                KeepEnclosures = keepEncosures,
                IsMasked = parameter.ValueType == ParameterValueType.Masked
            };

            // Without a context the string passes through unchanged.
            var result = context?.Process(resolvableParemeter) ?? parameterStr;
            parameter.NewValue = result;
            parameter.CurrentValueStr = result;

            // ValueChanged marks parameters whose resolved value differs, so they are written back
            // below even without a NewValueStr.
            if (result != parameterStr)
            {
                parameter.ValueChanged = true;
            }
        });

        // Dataflow parameter items receive values by parameter name; all other items receive them
        // through property setters, never both.
        if (itemData is DataflowItemDataParameterBase variableItemData)
        {
            SetVariableValues(variableItemData, parameterInfo);
            return;
        }

        SetPropertyValues(parameterInfo);

        return;

        void SetVariableValues(DataflowItemDataParameterBase variableItemData, ActionParameterInfo info)
        {
            info
                .SingleValueParameters
                .Where(item => !string.IsNullOrEmpty(item.NewValueStr) || item.ValueChanged)
                .ForEach(item =>
                {
                    // Null results are never written as variable values.
                    if (item.NewValue != null)
                    {
                        variableItemData.SetParameterValue(item.Name, item.NewValue);
                    }
                });
        }

        void SetPropertyValues(ActionParameterInfo info)
        {
            info
                .SingleValueParameters
                .Where(item => item.PropertyInfo != null && (!string.IsNullOrEmpty(item.NewValueStr) || item.ValueChanged))
                .ForEach(item => item.PropertyInfo?.SetValue(itemData, item.NewValue));
        }
    }

    private static void ReadUserSpecifiedParameterData(this ISupportsParameters2 itemData)
    {
        // No stored XML means no user-specified values are applied.
        if (string.IsNullOrWhiteSpace(itemData.ParameterXml)) return;

        var obj = ObjectXmlConverter.ReadXml(itemData.ParameterMeta, itemData.ParameterXml);
        SetUserSpecifiedParameterInfo(obj);

        return;

        void SetUserSpecifiedParameterInfo(IDataObject obj)
        {
            var elementName = String.Empty;
            try
            {
                var jObjMeta = (MetaObject)obj.Meta;

                for (int index = 0; index < jObjMeta.Elements.Count; index++)
                {
                    var element = jObjMeta.Elements[index];
                    elementName = element.Name;
                    var value = obj.GetValue(index);

                    // Only non-empty strings are applied; a non-string value makes the "as string"
                    // cast null and is skipped too.
                    if (value != null && !string.IsNullOrEmpty(value as string))
                    {
                        if (element.Tag is IPropertyInfo propertyInfo && propertyInfo.ParameterInfo != null)
                        {
                            propertyInfo.ParameterInfo.NewValue = value;
                        }
                    }
                }

                for (int index = 0; index < jObjMeta.Referenced.Count; index++)
                {
                    // Null nested objects are skipped rather than walked.
                    if (!obj.IsReferencedNull(index))
                    {
                        SetUserSpecifiedParameterInfo(obj.GetReferenced(index));
                    }
                }
            }
            catch (DataConversionException e)
            {
                // Only conversion errors are rewrapped, naming the last element visited and the
                // item; other exceptions pass through unchanged.
                throw new TransferException(e.Message + " Property: " + elementName + " on " + itemData.Name);
            }
        }
    }

    private static string ResolveLegacySyntax(string value)
    {
        // Null or whitespace input is returned unchanged, so callers can tell an unset value by
        // its null.
        if (string.IsNullOrWhiteSpace(value)) return value;

        return LegacySyntaxRegex.Replace(value, replacement);
    }

    /// <summary>
    /// The lazy group stops at the first closing parenthesis, so "$(a)-$(b)" becomes "{a}-{b}".
    /// </summary>
    private static readonly Regex LegacySyntaxRegex =
        new Regex(@"\$\((.*?)\)", RegexOptions.Compiled);

    public static void ResolveLegacySyntax(this ISupportsParameters2 itemData)
    {
        // The item's own parameters are rewritten first, then any legacy action parameter lists
        // the item carries.
        itemData.ResolveLegacySyntax(itemData.GetParameters());

        if (itemData is IHasLegacyParameterForCompatibility legacy && legacy.ParameterInfo != null)
        {
            itemData.ResolveLegacySyntax(legacy.ParameterInfo.ActionParameters);
        }
    }

    public static void ResolveLegacySyntax(this ISupportsParameters2 itemData, ActionParameterInfo api)
    {
        itemData.ResolveLegacySyntax(api.Parameters);
    }

    private static void ResolveLegacySyntax(this ISupportsParameters2 itemData,
        ParameterInfoList parameters)
    {
        parameters.OfType<ParameterInfoSingleValue>().ForEach(item => { ResolveLegacySyntax(item); });
    }

    /// <summary>
    /// Code that can resolve legacy syntax
    /// For instance: files$(date:MM-dd-yyyy).txt
    /// Needs to be resolved to: files{date:MM-dd-yyyy}.txt
    /// </summary>
    private static void ResolveLegacySyntax(ParameterInfoBase parameterInfo)
    {
        var currentValueStr = ResolveLegacySyntax(parameterInfo.CurrentValueStr);
        var newValueStr = ResolveLegacySyntax(parameterInfo.NewValueStr);

        // A null field stays null, because the string overload returns null for null input.
        if (currentValueStr != null)
        {
            parameterInfo.CurrentValueStr = currentValueStr;
        }

        if (newValueStr != null)
        {
            parameterInfo.NewValueStr = newValueStr;
        }
    }

    private static void ResolveLegacyComplexParameter(ISupportsParameters2 itemData,
        ParameterInfoDbInfo parameterInfo)
    {
    }

    private static void ResolveLegacySyntax(this ISupportsParameters2 itemData,
        ActionParameterList actionParameters)
    {
        // Each action parameter info in the legacy list is rewritten in turn.
        foreach (ActionParameterInfo parameterInfo in actionParameters)
        {
            itemData.ResolveLegacySyntax(parameterInfo.Parameters);
        }
    }

    /// <summary>
    /// Resolves a dot-separated path to the value in the data object.
    /// </summary>
    /// <seealso cref="ISupportsParameters2Extension.GetValueFromPath(IDataObject,ParameterInfoBase)"/>
    internal static object GetValue(IDataObject obj, string path)
    {
        // Example: "root.port" is split into ["root", "port"] and walked from the top.
        return GetValue(obj, path.Split('.'), 0);
    }

    internal static object GetValue(IDataObject obj, string[] path, int startAt)
    {
        if (startAt == path.Length - 1)
        {
            // Last token: an unknown element name yields null rather than an error.
            var index = obj.Meta.Elements.IndexOf(path[startAt]);

            if (index < 0)
            {
                return null;
            }

            return obj.GetValue(index);
        }

        var refIndex = obj.Meta.Referenced.IndexOf(path[startAt]);

        if (refIndex < 0)
        {
            return null;
        }

        // Unlike PathExistsInMetaRecursive, a null nested object here yields null, not a match.
        if (obj.IsReferencedNull(refIndex))
        {
            return null;
        }

        return GetValue(obj.GetReferenced(refIndex), path, startAt + 1);
    }

    /// <summary>
    /// Fetches the value for a given parameter from the data object.
    /// Makes sure that the path is resolved to the correct value.
    /// </summary>
    /// <param name="obj">The parameter data object.</param>
    /// <param name="parameterInfo">Information about the parameter.</param>
    /// <returns>The value for the parameter.</returns>
    /// <seealso cref="ISupportsParameters2Extension.GetValue(IDataObject,string)"/>
    internal static string GetValueFromPath(IDataObject obj, ParameterInfoBase parameterInfo)
    {
        // first try to get value using the parameter path
        var value = GetValue(obj, parameterInfo.GetPath());

        // if no value is found and the path differs from the name
        // then try to get value using the name
        if (value == null && parameterInfo.GetPath() != parameterInfo.Name)
        {
            // For example, when the path "root.port" finds nothing, the plain name "port" is
            // looked up at the top level.
            value = GetValue(obj, parameterInfo.Name);
        }

        // once we have a value get it's string
        // otherwise return null
        if (value == null) return null;

        // Non-string values are returned as their ToString text.
        return value.ToString();
    }
}
