/*
 * Shared base for mappers that copy one source value to one destination field. It holds the source
 * path both as text and as a parsed ObjectPath, plus an optional named transform function.
 * Verification parses and validates the path against the source schema, upgrades older root-less
 * paths, and then builds and verifies the transform. Initialize prepares the transform and caches
 * whether the path is a direct child of the source root. GetSourceValue relies on that cached
 * state: it takes the transform result when a transform exists, and otherwise reads by index or
 * walks the path.
 */
using System.Diagnostics;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using Newtonsoft.Json;

namespace Selmerel.Transfer;

[Serializable]
[DebuggerDisplay("{GetType().Name} {SourceFieldPath}->{DestinationFieldPath}")]
public abstract class DirectMapperBase : FieldMapperBase
{
    #region Constructors
    public DirectMapperBase()
    {
    }    

    public DirectMapperBase(ObjectPath source, ObjectPath destination) 
        : base(destination)
    {
        SourceFieldPath = source.ToString();
    }

    public DirectMapperBase(DirectMapperBase source) 
        : base(source)
    {
        _SourceFieldPath = source.SourceFieldPath;
        if (source.SourcePath != null)
        {
            SourcePath = new ObjectPath(source.SourcePath);
        }

        TransformFunctionName = source.TransformFunctionName;
        TransformExpressionText = source.TransformExpressionText;
    }

    #endregion

    #region Properties

    [XmlIgnore]
    public override Type SourceType 
    {
		get
		{
            // A transform decides the produced type, so the path's own type counts only when no
            // transform is built.
            return TransformationFunction == null ? SourcePath?.Type : TransformationFunction.ReturnType;
        }
    }

    [XmlIgnore]
    public ObjectPath SourcePath
    {
        get;
        set;
    }

    [XmlElement("TransformFunction")]
    public string TransformFunctionName
    {
        get;
        set;
    }

    public string TransformExpressionText { get; set; }

    private bool _IsTopObject;
    private string _SourceFieldPath;

    [XmlAttribute("SourceFieldName")]
    public string SourceFieldPath
    {
        get => _SourceFieldPath;
        // Assigning text drops the old parsed path; blank text leaves SourcePath null, and
        // anything else is parsed at once.
        set
        {
            _SourceFieldPath = value;

            SourcePath = null;

            if (string.IsNullOrEmpty(_SourceFieldPath))
            {
                return;
            }

            SourcePath = new ObjectPath(value);
        }
    }

    internal TransformationFunction TransformationFunction;
    public static string ExpressionDisplayString => "<Expression...>";

    #endregion

    #region Protected Members

    /// <summary>
    /// The element index of <see cref="SourcePath"/>.
    /// </summary>
    protected int ElementIndex { get; private set; }
    
    #endregion

    #region Mapper Implementation

    public override ObjectPath[] GetSourcePaths(IMapContext context, NetInterpreter interpreter)
    {
        // With a transform in place, its own paths come first and the mapper's source path, if
        // any, is appended last; for example, two transform paths give an array of three.
        if (!string.IsNullOrEmpty(TransformFunctionName) && TransformationFunction != null)
        {
            var paths = TransformationFunction.GetSourcePaths(context, interpreter);
            
            if (!string.IsNullOrEmpty(SourceFieldPath))
            {
                // add source path only when source field path has a value
                var paths2 = new ObjectPath[paths.Length + 1];
                paths.CopyTo(paths2, 0);
                paths2[paths2.Length - 1] = SourcePath;
                return paths2;
            }

            return paths;
        }

        if (string.IsNullOrEmpty(SourceFieldPath))
        {
            return [];
        }

        // A path parsed by the setter is returned as is; the fallback below parses and validates a
        // fresh path without storing it.
        if (SourcePath != null)
        {
            return [SourcePath];
        }

        var newSourcePaths = new ObjectPath[1];
        newSourcePaths[0] = new ObjectPath(SourceFieldPath);
        
        try
        {
            newSourcePaths[0].Validate(context.SourceMeta);
        }
        catch (CPException ex)
        {
            // Validation errors are rewrapped so the message names the destination field being
            // mapped.
            throw new TransferException(string.Format(Messages.ErrorInMappingForFieldP0P1.Text, DestinationFieldPath, ex.Message), ex);
        }

        return newSourcePaths;
    }
    
    public override void MakePathsRelativeTo(NetInterpreter interpreter, ObjectPath[] referencePaths)
    {
	    base.MakePathsRelativeTo(interpreter, referencePaths);

	    // The transform expression text is rewritten so its paths are relative to the reference
	    // paths, and the built function is then adjusted too.
	    if (!string.IsNullOrEmpty(TransformExpressionText))
	    {
		    var expr = interpreter.MakePathsRelativeTo(TransformExpressionText, referencePaths);
		    TransformExpressionText = expr.Text;
	    }

	    TransformationFunction?.MakePathsRelativeTo(interpreter, referencePaths);
    }

    public override ObjectPath[] GetDestinationPaths(IMapContext context, NetInterpreter interpreter)
    {
        var destPaths = base.GetDestinationPaths(context, interpreter);

        // Without a transform the base destination paths stand; otherwise the transform's
        // destination paths are appended to them.
        if (string.IsNullOrEmpty(TransformFunctionName))
        {
            return destPaths;
        }

        var list = new System.Collections.Generic.List<ObjectPath>(destPaths);
        list.AddRange(TransformationFunction.GetDestinationPaths(context, interpreter));

        return list.ToArray();
    }
    
    internal void SetSourcePath(ObjectPath path, string pathString)
    {
        // Writes the backing field directly, so the setter does not replace the given path with a
        // reparsed one.
        _SourceFieldPath = pathString;
        SourcePath = path;
    }

    internal object GetSourceValue(IDataflowTask args)
    {
        // Uses _IsTopObject and ElementIndex as set by Initialize; a top-level path is read with
        // one index lookup instead of a path walk.
        if (TransformationFunction == null)
        {
	        if (_IsTopObject)
	        {
                return args.Source.GetValue(ElementIndex);
            }
	        return SourcePath.GetValue(args.Source);
        }

        return TransformationFunction.Run(args);
    }

    protected IDataObject GetSourceObject(IDataflowTask args)
    {
        // Returns the source object itself when the path is top-level or already belongs to its
        // schema; otherwise it finds the object at the end of the path.
        if (!_IsTopObject && !ReferenceEquals(args.Source.Meta, SourcePath.Meta))
        {
	        return GetObject(SourcePath, args.Source);
        }

        return args.Source;
    }

    private IDataObject GetObject(ObjectPath path, IDataObject start)
    {
        // When the path starts at the object's own schema, the nodes are followed by hand: Parent
        // moves up, Referenced follows the reference at the node index, Grouping switches to the
        // message object, and other node kinds leave the current object as it is. A path that
        // starts elsewhere is resolved by the path itself.
        if (ReferenceEquals(path.Nodes[0].Meta, start.Meta))
        {
	        var obj = start;

	        foreach (ObjectPathNode pn in path.Nodes)
	        {
		        switch (pn.MemberType)
		        {
			        case MemberType.Parent:
				        obj = obj.Parent;
				        break;
			        case MemberType.Referenced:
				        obj = obj.GetReferenced(pn.Index);
				        break;
			        case MemberType.Grouping:
				        obj = (obj as IDataObjectWithMessages).MessageObject;
				        break;
		        }
	        }

	        return obj;
        }
        return path.GetObject(start, false);
    }

    public string[] GetCompatibleTransformFunctions(IMapContext context)
    {
	    return null;
    }

    #endregion

    #region Verifiable Implementation

    public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
    {
	    var mvc = (MapperVerificationContext)context;
	    if (this is IDirectMapper)
	    {
		    // A direct mapper with a blank or whitespace-only source reports one error and stops
		    // before the path checks.
		    if (SourceFieldPath == null || string.IsNullOrEmpty(SourceFieldPath.Trim()))
		    {
			    string msg = string.Format(Messages.MappingForP0SourceFieldMustBeSpecified.Text, DestinationFieldPath);
			    context.Errors.Add(new VerificationMessage(msg, "", contextIndex, ContextType.Mapper));
			    return;
		    }
	    }

	    try
	    {
		    if (this is IDirectMapper)
		    {
			    if (SourcePath == null)
			    {
				    // do not strip class type from the path before verification. 
				    SourcePath = new ObjectPath(SourceFieldPath, true);
			    }

			    CorrectPre40SourcePath(mvc);

			    SourcePath.Validate(mvc.MapContext.SourceMeta);
		    }
	    }
	    catch (CPException ex)
	    {
		    // A failed validation records an error with the exception details and returns, so the
		    // base checks and the transform are skipped.
		    string msg =
                    string.Format(Messages.ErrorInMappingForP0_SourcePathP1IsInvalid_P2.Text, DestinationFieldPath, SourceFieldPath, ex.Message);
		    context.Errors.Add(
			    new VerificationMessage(msg, SourceFieldPath, contextIndex, ContextType.Mapper) { ErrorInfo = new ErrorInfo(ex) });

		    return;
	    }

	    base.Verify(context, contextIndex, contextType);
	    VerifyTransformFunction(context, contextIndex, contextType);
    }

    private void VerifyTransformFunction(VerificationContext context, int contextIndex = -1, object contextType = null)
    {
	    if (string.IsNullOrEmpty(TransformFunctionName))
	    {
		    return;
	    }

	    // A new function is built on each verify and replaces any earlier one, so it reflects the
	    // current name and expression text.
	    TransformationFunction = new TransformationFunction(this, TransformFunctionName, TransformExpressionText);
	    TransformationFunction.Verify(context, contextIndex, contextType);
    }

    /*
     * Server versions earlier than 4.0 did not have a root container variable
     * in the source string. This method corrects the source path if it is
     * being loaded from an older version of the server.
     */
    private void CorrectPre40SourcePath(MapperVerificationContext mvc)
    {
	    // A single-node path, such as a bare field name, gains a leading node named after the
	    // source schema; a path whose first node is named Source has that node renamed to the
	    // schema name.
	    if (SourcePath.Count == 1)
	    {
		    SourcePath.Nodes.Insert(0, new ObjectPathNode(mvc.MapContext.SourceMeta.Name));
	    }
	    else if (SourcePath[0].Name == "Source")
	    {
		    SourcePath.Nodes.SetName(0, mvc.MapContext.SourceMeta.Name);
	    }

	    // The text is re-derived so that SourceFieldPath and SourcePath agree after the
	    // correction.
	    _SourceFieldPath = SourcePath.ToString();
    }
    
    #endregion

    public override void Initialize(NetInterpreter interpreter)
    {
	    // Creates the transform only when Verify has not already built one, and initializes it
	    // after the base.
	    if (!string.IsNullOrEmpty(TransformFunctionName) && TransformationFunction == null)
	    {
		    TransformationFunction = new TransformationFunction(this, TransformFunctionName, TransformExpressionText);
	    }
	    
	    base.Initialize(interpreter);
	    TransformationFunction?.Initialize(interpreter);
	    // Count 2 means the root plus one element, read directly by index in GetSourceValue;
	    // SourcePath may be null when only a transform function supplies the value.
	    _IsTopObject = SourcePath?.Count == 2;
	    if (SourcePath != null)
	    {
		    ElementIndex = SourcePath.ElementIndex;
	    }
    }
}
