/*
 * Maps one source value, read either from a source path or from a transform function, into one
 * destination field, and converts it to the field's type when needed. The base class resolves the
 * source path and the transform. This class adds the per-record copy, a type-compatibility check
 * during verification and the display text.
 */
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer;

/// <summary>
/// Defines a direct mapping between two single fields of a source object and a destination object.
/// </summary>
[Serializable]
public class DirectFieldMapper : DirectMapperBase, IDirectMapper
{
	#region Constructors

	public DirectFieldMapper()
    {
    }

	public DirectFieldMapper(ObjectPath source, ObjectPath destination) 
		: base(source, destination)
	{
	}

	public DirectFieldMapper(DirectFieldMapper source) 
		: base(source)
	{
	}

	/// <summary>
	/// Builds from a flow document link: its start becomes the source path and its end the
	/// destination path.
	/// </summary>
	public DirectFieldMapper(FlowDocumentItemMap map)
	{
		SourceFieldPath = map.Start;
        DestinationFieldPath = map.End;
        TransformFunctionName = map.TransformFunctionName;
	}

	public DirectFieldMapper(
		string sourceFieldPath,
		string destinationFieldPath,
		string transformFunctionName = null)
	{
		SourceFieldPath = sourceFieldPath;
		DestinationFieldPath = destinationFieldPath;
		TransformFunctionName = transformFunctionName;
	}
	#endregion

	#region Mapper Implementation

	public override void Process(IDataflowTask args, IDataObject obj = null)
    {
        var value = GetSourceValue(args);

        // A null, or a value already of the exact field type, is stored without conversion, so the
        // common case skips ChangeType.
        if (value == null || value.GetType() == FieldType)
        {
	        args.Destination[DestinationFieldIndex] = value;
	        return;
        }
        
        // BlobKey values pass through unconverted; anything else goes through ChangeType against
        // the destination object.
        args.Destination[DestinationFieldIndex] = value is BlobKey ? value : ChangeType(args.Destination, value, args.Destination);
    }

	public override void MakePathsRelativeTo(NetInterpreter interpreter, ObjectPath[] relativePaths)
	{
		base.MakePathsRelativeTo(interpreter, relativePaths);
		
		var sourcePath = ObjectPath.BuildRelativeTo(SourcePath, relativePaths);
		// SetSourcePath updates the string and the parsed path together, so the SourceFieldPath
		// setter does not parse the text again.
		SetSourcePath(sourcePath, sourcePath.ToString());
	}

	#endregion

	#region Cloneable Members

	public override object Clone()
    {
        return new DirectFieldMapper(this);
    }
    #endregion

    #region Verifiable Members

    public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
    {
	    base.Verify(context, contextIndex, contextType);

	    // Without both types, or without a resolved destination index, there is nothing to
	    // compare, so only the base errors remain.
	    if (SourceType == null || FieldType == null)
	    {
		    return;
	    }

	    if (DestinationFieldIndex < 0)
	    {
		    return;
	    }

	    if (ValueConverter.IsConversionAllowed(SourceType, FieldType))
	    {
		    return;
	    }

	    string message = string.Format(Messages.FieldP0P1IsMappedToDataTypeP2_ConversionFromDataTypeP3ToP4IsNotAllowed.Text, DestinationFieldPath,
		    FieldType.Name, SourceType.Name, SourceType.Name, FieldType.Name);

	    context.Errors.Add(new VerificationMessage(message, Detail, contextIndex, ContextType.Mapper));
    }

    #endregion

    #region IDirectMapper Implementation
   
    [XmlIgnore]
    public override string Detail
    {
	    get
	    {
		    // For example, transform Upper over path Src.Name yields "Upper(Src.Name)"; without a
		    // transform it is the path alone.
		    if (string.IsNullOrEmpty(SourceFieldPath))
		    {
			    return string.Empty;
		    }

		    if (!string.IsNullOrEmpty(TransformFunctionName))
		    {
			    return TransformFunctionName + "(" + SourceFieldPath + ")";
		    }

		    return SourceFieldPath;
	    }
    }

    [XmlIgnore]
    public override string MapperType => Strings.FieldtoField;
    #endregion
}
