namespace Selmerel.Core.Files;
public class BlobFileInfo : FileSystemInfo
{ 
    /// <summary>
    /// Only the file name part of fullPath is kept, and metadata is copied so later changes to the
    /// caller's dictionary do not show here.
    /// </summary>
    public BlobFileInfo(string fullPath, long length, DateTimeOffset lastModifiedUtc,string contentType, IDictionary<string, string> metadata )
    {
        Length = length;
        LastModified = lastModifiedUtc;
        ContentType = contentType;
        Metadata = new Dictionary<string, string>(metadata);
        Name = Path.GetFileName(fullPath);

    }
    
    public long Length { get; }
    public DateTimeOffset LastModified { get; }      
    public string ContentType { get; }                          
    public IReadOnlyDictionary<string, string> Metadata { get; }

   
    /// <summary>
    /// Always reports true, since an instance stands for a blob that was listed.
    /// </summary>
    public override bool Exists => true;     
    public override string Name { get; }          

    
    public override void Delete() =>
        throw new NotSupportedException("Deleting a blob via BlobFileInfo is not supported.");
}
