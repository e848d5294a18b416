namespace Selmerel.Core;

/// <summary>
/// An abstract class used for implementing DataMeta schema builders based on text streams such as CSV and Fixed Format text files.
/// </summary>
public abstract class TextMetaBuilder
{
    protected MetaObject BuildObject;
    protected readonly Stack<MetaObject> Types;
    protected readonly bool _useTopMetaObjectAsRoot;
   
    /// <summary>
    /// Creates a metadata schema and populates it based on the string data provided in TextReader or Text string.
    /// </summary>
    /// <returns></returns>
    public abstract MetaObject Build();
    
    /// <summary>
    /// Tells the builder to populate default values for each element based on the information provided in the first data row.
    /// </summary>
    public bool PopulateDefaultValues { get; set; }

    /// <summary>
    /// The text is wrapped in a StringReader, so Close has nothing external to release.
    /// </summary>
    public TextMetaBuilder(string Text, string topMetaName, bool useTopMetaObjectAsRoot = false)
    {
        TopMetaName = topMetaName;
        InputText = Text;

        Types = new Stack<MetaObject>();
        BuildObject = new MetaObject();
        _useTopMetaObjectAsRoot = useTopMetaObjectAsRoot;
        TextReader = new StringReader(InputText);
    }

    /// <summary>
    /// InputText stays null with this constructor, and Close closes the caller's stream.
    /// </summary>
    public TextMetaBuilder(StreamReader streamReader, string topMetaName, bool useTopMetaObjectAsRoot = false)
    {
        TopMetaName = topMetaName;
        TextReader = streamReader;
        Types = new Stack<MetaObject>();
        BuildObject = new MetaObject();
        _useTopMetaObjectAsRoot = useTopMetaObjectAsRoot;
    }

    protected TextReader TextReader { get; }

    public string InputText { get; }
    
    public string TopMetaName { get;}

    /// <summary>
    /// When the top object is used as root, the type replaces BuildObject and takes over its name.
    /// </summary>
    private bool SetBuildObjectIfRoot(MetaObject type)
    {
        if (_useTopMetaObjectAsRoot)
        {
            type.Name = BuildObject.Name;
            BuildObject = type;

            return true;
        }

        return false;
    }

    /// <summary>
    /// A null property name makes the type either the root itself or a referenced member named
    /// "root".
    /// </summary>
    protected void SetRoot(MetaObject type, string propertyName)
    {

        type.Name = propertyName;

        if (type.Name == null)
        {
            if (SetBuildObjectIfRoot(type))
            {
                return;
            }

            type.Name = "root";
        }

        BuildObject.Referenced.Add(type);
    }

    public void Close()
    {
        TextReader.Close();
    }
}
