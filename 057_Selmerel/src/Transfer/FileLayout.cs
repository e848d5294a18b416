/*
 * Gives file-based layouts their short descriptions, cloning, a source-file check and a way to set
 * one format on every field of a data type. Source and destination descriptions show the file name
 * from the resolved UNC path when that path is valid, and the RecordType description otherwise.
 * Clone builds the concrete subtype by reflection, passing this layout to its constructor, and
 * then runs Fill, which also copies LayoutSpecInfo.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

[Serializable]
public abstract class FileLayout : FileLayoutBase
{
    public override string ShortDescriptionDestination
    {
        get
        {
            // Falls back to the record type when there are no writer options or when the resolved
            // path is null, empty or not a valid file path.
            if (WriterOptions is { } && WriterOptions.FilePathResolved.UncPath is not null and { Length: > 0 })
            {
                if (Common.IsFilePathValid(WriterOptions.FilePathResolved.UncPath))
                {
                    return FilePath.GetFileName(WriterOptions.FilePathResolved.UncPath);
                }
            }
            return EnumProcessor.GetDescription(RecordType);
        }
    }

    protected FileLayout()
    {
    }

    protected FileLayout(IMetaObject meta)
        : base(meta)
    {
    }

    public override string ShortDescriptionSource
    {
        get
        {
            if (ReaderOptions is { } && ReaderOptions.FilePathResolved.UncPath is not null and { Length: > 0 })
            {
                if (Common.IsFilePathValid(ReaderOptions.FilePathResolved.UncPath))
                {
                    return FilePath.GetFileName(ReaderOptions.FilePathResolved.UncPath);
                }
            }
            return EnumProcessor.GetDescription(RecordType);
        }
    }

    public void SetFormat(DataType dataType, string format)
    {
        // Cast needs every entry of Fields to be a FileField; any other field makes the
        // enumeration throw InvalidCastException. A null format clears Format on the matching
        // fields.
        foreach (var field in Fields.Cast<FileField>().Where(field => field.DataType == dataType))
        {
            field.Format = format;
        }
    }

    public override BaseLayout Clone()
    {
        // The concrete type must have a constructor that accepts this layout, or CreateInstance
        // throws; Fill then copies base state and LayoutSpecInfo onto the new object.
        var result = (FileLayout)Activator.CreateInstance(GetType(), this)!;
        result.Fill(this);
        return result;
    }

    internal override void Fill(BaseLayout obj)
    {
        base.Fill(obj);
        var layout = obj as FileLayout;

        // Filling from a layout that is not a FileLayout copies only what base.Fill copies.
        if (layout == null) return;

        LayoutSpecInfo = layout.LayoutSpecInfo;
    }

    internal override bool VerifySource(VerificationContext context)
    {
        // A missing source file is reported as an error and the check returns false; an existing
        // file returns true with no message.
        if (!FilePath.FileExists(ReaderOptions.FilePathResolved.UncPath, null)) //if the file does not exist
        {
            var message = new VerificationMessage(string.Format(Localizable.Messages.FileP0NotFoundForObjectP1.Text, ReaderOptions.FilePathResolved.UncPath, Name));
            context.Errors.Add(message);

            return false;
        }

        return true;
    }

    public virtual void LoadHierarchyDefinitionFile()
    {
    }
}
