using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using Common = Selmerel.Core.Common;

namespace Selmerel.Transfer;

public abstract class FlowItemDataBase : IFlowItemData, ICloneable, ISupportsLineage
{
    private string _displayName;

    public string EntityName { get; set; }

    /// <summary>
    /// Order matters: Name is set before OnRenamed runs, and OnRenamed builds its ParameterContext
    /// from Name, so the context carries the new name while RenameMap still maps old to new.
    /// </summary>
    public void Rename(string oldName, string newName)
    {
        //Update the activity name
        Name = newName;
        EntityName = newName;

        //Update the Inbound/Outbound metadata
        RenameTransformPaths(oldName, newName);

        //Update variables, lookups, etc. that were created
        //using this action's metadata.
        OnRenamed(oldName, newName);
    }

    public abstract void AppendDescriptor(StringBuilder sb);

    public virtual bool ShowLineage { get; } = true;
    public virtual IEnumerable<FilePath> FilePaths { get { yield break; } }

    ///<summary>
    /// Update the metadata objects when activity renamed.
    ///</summary>
    private void RenameTransformPaths(string oldName, string newName)
    {
        // A step can support inbound metadata, outbound metadata, or both. Each side is checked on
        // its own, and a null transform on either side is skipped.
        if (this is ISupportsInboundMetaTransform withInboundMetaTransform)
        {
            withInboundMetaTransform.InboundTransform?.Renamed(oldName, newName);
        }

        if (this is ISupportsOutboundMetaTransform withOutboundMetaTransform)
        {
            withOutboundMetaTransform.OutboundTransform?.Renamed(oldName, newName);
        }
    }

    /// <summary>
    /// Textual Name to display in UI.
    /// </summary>
    [XmlIgnore]
    public string DisplayName
    {
        get
        {
            // An explicit display name takes precedence. Assigning null makes the display name
            // follow Name again, including after a rename.
            if (_displayName != null)
                return _displayName;
            else
                return Name;
        }
        set
        {
            _displayName = value;
        }
    }

    /// <summary>
    /// Comment for this object.
    /// </summary>
    public string Comment { get; set; }

    /// <summary>
    /// Make this object non-editable
    /// </summary>
    [Browsable(false)]
    public bool IsShared { get; set; }

    /// <summary>
    /// Info for errors. Also if that error is in expressions, it'll contain
    /// the index info for showing proper error line.
    /// </summary>
    [XmlIgnore]
    public ErrorInfo ErrorInfo { get; set; }

    /// <summary>
    /// Any changes you make on the execution object will be stored in the
    /// design object.
    /// </summary>
    public virtual void ActionModified(DesignerContext context)
    { }

    /// <summary>
    /// Whether this fails immediately if execution fails
    /// </summary>
    [Browsable(false)]
    public virtual bool IsBlocking => false;

    #region ICloneable

    /// <summary>
    /// Makes a full copy of the action object.
    /// </summary>
    /// <returns>Returns a copy of the object.</returns>
    public virtual object Clone()
    {
        //to serialize
        string tempMft = XmlConverter.ClassObjectToXml(this);

        //convert string to a new MFT with new refrences.
        return XmlConverter.XmlToClassObject(tempMft, GetType());
    }

    #endregion

    #region IActionData

    public virtual void Verify(string name, FlowDocumentVerifier verifier)
    {
        if (this is ISupportsDynamicLayout dynamicLayout)
        {
            dynamicLayout.Verify(verifier);
        }
    }

    /// <summary>
    /// Converter that will convert this action into the runtime object.
    /// </summary>
    [XmlIgnore]
    public IActionConverter Converter { get; set; }

    public virtual string Name { get; set; } = string.Empty;

    /// <summary>
    /// The template type of this action.
    /// </summary>
    [Browsable(false)]
    public abstract FlowActionTemplateType TemplateType { get; }

    /// <summary>
    /// Creates the interpreter used to evaluate expressions and templates.
    /// </summary>
    public virtual NetInterpreter CreateInterpreter(IFlowContext context)
    {
        // The single-argument form always includes variables in the context.
        return CreateInterpreter(context, true);
    }

    public virtual void OnSerializing() { }

    public virtual void OnDeserialized() { }


    /// <summary>
    /// Creates the interpreter used to evaluate expressions and templates.
    /// </summary>
    public virtual NetInterpreter CreateInterpreter(IFlowContext context, bool includeVariables)
    {
        var interpreter = CreateInterpreter();
        // A null context still yields an interpreter with the step itself declared, just without
        // the flow context applied.
        if (context != null)
        {
            context.SetContext(interpreter, includeVariables);
        }

        return interpreter;
    }

    public virtual bool IsDeprecated => false;

    /// <summary>
    /// A string prefix (including delimiter) that will *always* be prepended to
    /// this action's output field paths, with the exception of Sort/Splitter/Gateway, 
    /// whose output fields are subsets of their input fields.
    /// 
    /// The prefix is *not* prepended during verification, only during execution.
    /// Ex:  "Source.IncomingFile" or "Transformer.SomeTransformation"
    /// Default: string.Empty
    /// </summary>
    public virtual string InboundPrefix => string.Empty;

    /// <summary>
    /// A string prefix (including delimiter) that will *always* be prepended to
    /// this action's *input* field paths, with the exception of Sort/Splitter/Gateway,
    /// whose input fields are equal to their output fields.
    /// 
    /// The prefix is *not* prepended during verification, only during execution.
    /// Ex:  "Source.IncomingFile" or "Transformer.SomeTransformation"
    /// Default: string.Empty
    /// </summary>
    public virtual string OutboundPrefix => string.Empty;

    /// <summary>
    /// When an action is renamed (example: Sort) any references to the action (i.e. any use of "Sort.score")
    /// should be updated also.
    /// </summary>
    protected virtual void OnRenamed(string oldName, string newName)
    {
        // Steps that do not expose parameters have no stored paths to rewrite, so the rename stops
        // at the name and transform metadata.
        if (this is not ISupportsParameters2 withParameters) return;

        // ReplacePaths with a one-entry map rewrites every parameter path that starts with the old
        // step name, for example "Sort.score" becomes "Rank.score" after renaming Sort to Rank.
        ParameterContext context = new (Name, ParameterOperation.ReplacePaths)
        {
            RenameMap = new() { { oldName, newName } }
        };

        // GetParameters may build and cache the parameter set on first use, so calling it here can
        // load the values from ParameterXml.
        var parameters = withParameters.GetParameters();
        withParameters.ResolveParameters(parameters, context);
    }

    /// <summary>
    /// Creates the interpreter used to evaluate expressions and templates.
    /// </summary>
    protected virtual NetInterpreter CreateInterpreter()
    {
        NetInterpreter interpreter = new NetInterpreter(false);

        var meta = this.GetOutboundMeta() ?? this.GetInboundMeta();
        if (meta != null)
        {
            // Declares under the step's own name with the last argument true, so expressions can
            // refer to fields as "Name.Field". The outbound shape is preferred; the inbound shape
            // is used only when no outbound one exists.
            interpreter.Declare(Name, meta, true);
        }
        else
        {
            //Create an empty object for the autocomplete to show.
            MetaObject emptyobject = new MetaObject { Name = Name };
            // With no metadata at all an empty object named after the step is still declared, so
            // autocomplete has an entry and references to the step name do not fail to resolve.
            interpreter.Declare(Name, emptyobject, true);
        }

        return interpreter;
    }


    protected void VerifyExpression(string name, FlowDocumentVerifier verifier, string expressionText, DataType dataType = DataType.Unknown)
    {
        var interpreter = CreateInterpreter(verifier);

        VerifyExpression(name, verifier, expressionText, dataType, interpreter);
    }

    internal static void VerifyExpression(string name,
        FlowDocumentVerifier verifier,
        string expressionText,
        DataType dataType,
        NetInterpreter interpreter)
    {
        string message = GetExpressionVerificationMessage(name, verifier, expressionText, dataType, interpreter);

        if (!string.IsNullOrEmpty(message))
        {
            verifier.AddMessage(name, message);
        }
    }

    internal static string GetExpressionVerificationMessage(string name,
        FlowDocumentVerifier verifier,
        string expressionText,
        DataType dataType, NetInterpreter interpreter)
    {
        try
        {
            // Every failure comes back as a message rather than an exception. A null return means
            // the expression passed.
            if (interpreter == null)
            {
                return "Interpreter is null.";
            }

            // Empty or whitespace-only text is rejected before compiling, so Compile always
            // receives non-blank input.
            if (string.IsNullOrWhiteSpace(expressionText))
            {
                return string.Format(Localizable.Strings.ExpressionCannotBeNull);
            }

            // Do not verify paths, since we have a special path message.
            interpreter.Compile(expressionText, false);

            // Type verification
            if (dataType != DataType.Unknown)
            {
                var type = interpreter.GetReturnType(expressionText);
                var expressionDataType = type.GetDataTypeForNetType();

                // The type check passes when the types match exactly, when the expected type is
                // Object, or when a conversion between them is allowed. Only a type the value
                // cannot convert to is reported.
                if (expressionDataType != dataType
                    && dataType != DataType.Any
                    && !ValueConverter.IsConversionAllowed(expressionDataType, dataType))
                {
                    return $"{name} - Expression does not evaluate to data type {dataType}.";
                }
            }
        }
        catch (LangException ex)
        {
            // Only LangException is turned into a message. Any other exception thrown while
            // compiling or typing the expression reaches the caller.
            return string.Format(Localizable.Strings.ErrorInExpression_P0, ex.Message);
        }

        return null;
    }

    protected void VerifyFilePath(string name, FlowDocumentVerifier verifier, FilePath path, string fileType, bool checkExists = false)
    {
        // A missing FilePath and a blank UncPath both produce the same "must be provided" message.
        if (string.IsNullOrWhiteSpace(path?.UncPath))
        {
            verifier.AddMessage(name, $"{fileType} path must be provided.");
            return;
        }

        // If it's a path with a parameter, don't resolve
        if (ParameterContext.NeedsResolving(path.UncPath)) return;

        if (!Common.IsFilePathValid(path.UncPath))
        {
            verifier.AddMessage(name, $"{path.UncPath} path is not valid.");
            return;
        }

        // The existence check runs only on request and only after the path is known to be well
        // formed.
        if (checkExists && !FilePath.FileExists(path.UncPath))
        {
            verifier.AddMessage(name, $"{path.UncPath} does not exist.");
        }
    }

    #endregion
}

public abstract class FlowItemDataBuiltIn : FlowItemDataBase, ILicensedItem, ISupportsParameters2, IPropertyEditorProvider
{
    #region Private Members
    private ActionParameterInfo _parameters = null;
    private IMetaObject _ParameterMeta;
    private IPropertyEditorHelper _propertyEditorHelper;
    #endregion

    #region Interface Implementation

    #region ILicensedItem

    /// <summary>
    /// License code of the object, taken from its template name.
    /// </summary>
    [Browsable(false)]
    public string LicenseCode => this.GetTemplateName();

    #endregion

    public virtual string ParameterXml { get; set; }

    /// <summary>
    /// Built lazily and cached. It stays cached until RebuildParametersMeta replaces it;
    /// ResetParameters does not clear it.
    /// </summary>
    public virtual IMetaObject ParameterMeta => _ParameterMeta ??= this.BuildInputMeta();

    #region IMessage

    [XmlIgnore]
    public virtual object DataObject => this;

    /// <summary>
    /// AutoCompleteSource (variable hints, builtin functions, can be either masterfile
    /// or instance) for this object.
    /// </summary>
    [XmlIgnore]
    public IPropertyEditorHelper PropertyEditor
    {
        // Reading this before a helper has been assigned throws rather than returning null.
        get => _propertyEditorHelper ?? throw new InvalidOperationException("PropertyEditorHelper is not set");
        set => _propertyEditorHelper = value;
    }
    #endregion

    public virtual bool CanMoveNext()
    {
        return true;
    }

    public virtual ActionParameterInfo GetParameters()
    {
        // The cached set is returned until ResetParameters clears it. After that, the next call
        // reads the values from XML again.
        if (_parameters != null)
        {
            return _parameters;
        }

        _parameters = new ActionParameterInfo(this);

        // The meta is built from the new parameter set only if it was not already built, so an
        // earlier lazy build through ParameterMeta takes precedence here.
        _ParameterMeta ??= this.BuildParameterInputMeta(_parameters);

        this.LoadParameterValuesFromXml(_parameters);
        return _parameters;
    }

    public virtual void ProcessParameters(ParameterContext context)
    {
        var parameters = GetParameters();

        this.ResolveParameters(parameters, context);

        (this as IHasLegacyParameterForCompatibility)?.ParameterInfo?.ActionParameters
            .ForEach(api => this.ResolveParameters(api, context));
    }

    protected void ResetParameters()
    {
        _parameters = null;
    }

    protected void RebuildParametersMeta()
    {
        // When no parameters are cached, a fresh set is used only to shape the meta. It is not
        // stored in _parameters.
        _ParameterMeta = this.BuildParameterInputMeta(_parameters ?? new ActionParameterInfo(this));
    }

    public virtual void UpdateParameters(ActionParameterInfo parameters)
    {
        parameters.UpdateParameters(this);
    }

    #endregion

    public virtual PropertyEditorContext CreatePropertyEditorContext(DesignerContext designerContext)
    {
        // Comma and semicolon are the separators given to the property editor context.
        return new(new[] { ',', ';' }, designerContext);
    }

    public IPropertyEditorHelper GetPropertyEditorHelper(PropertyEditorContext context)
    {
        // Each call creates a new helper and attaches this step's hook methods to its events.
        // Subclasses react to editor changes by overriding those hooks.
        var helper = new PropertyEditorHelper(DataObject, context);
        helper.OnValueSet += OnParameterValueChanged;
        helper.OnEnableSet += SetPropertyEnabledState;
        helper.OnVisibilitySet += SetPropertyVisible;
        helper.OnItemSourceSet += SetItemSource;
        return helper;
    }

    protected virtual void SetItemSource(IParameterItemsSourceStateSetter sender, ParameterPropertyInfo parameter)
    {
    }

    protected virtual void SetPropertyVisible(IParameterVisibilityStateSetter editor, ParameterPropertyInfo parameter)
    {
    }

    protected virtual void SetPropertyEnabledState(IParameterEnableStateSetter editor, ParameterPropertyInfo parameter)
    {
    }

    protected virtual void OnParameterValueChanged(IPropertyEditorHelper sender, ParameterPropertyInfo parameter, object newValue, object oldValue)
    {
    }
}
