using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using Selmerel.Core;
using Selmerel.Core.Helpers;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.UiSupport;
using System.Xml.Serialization;

namespace Selmerel.Transfer;

/// <summary>
/// Represents the layout definition of JSON files.
/// </summary>
/// <remarks>
/// This class contains all the information needed to read or write JSON files.
/// </remarks>
[Serializable]
public class JsonLayout : FileLayout, ITreeLayout, ISourceLayout, IDestinationLayout
{
    public string JsonText { get; set; }

    /// <summary>
    /// Set only when a meta object is built from JSON, so it is false on copies and on layouts
    /// built any other way.
    /// </summary>
    bool _isCollection;
    public bool IsCollection => _isCollection;

    public JsonReaderOptions ReaderOptions
    {
        get { return (JsonReaderOptions)_ReaderOptions; }
        set { _ReaderOptions = value; }
    }

    /// <summary>
    /// Named with its namespace because the unqualified name would resolve to a different
    /// JsonWriterOptions type.
    /// </summary>
    public Selmerel.DataTransfer.Models.JsonWriterOptions WriterOptions
    {
        get { return (Selmerel.DataTransfer.Models.JsonWriterOptions)_WriterOptions; }
        set { _WriterOptions = value; }
    }

    internal ObjectPath SourcePath { get; set; }

    private List<ObjectPath> _SourcePaths;
    public override RecordType RecordType => RecordType.Json;

    /// <summary>
    /// Unlike the other layouts, the options here are not pointed back at this layout.
    /// </summary>
    public JsonLayout() : base()
    {
        _ReaderOptions = new JsonReaderOptions();
        _WriterOptions = new Selmerel.DataTransfer.Models.JsonWriterOptions();
    }

    /// <summary>
    /// Copies the writer options like the reader options; JsonText and fields are
    /// copied but not the collection flag.
    /// </summary>
    public JsonLayout(JsonLayout other)
    {
        InitCopy(other);
    }

    /// <summary>
    /// Options are not created here, so ReaderOptions and WriterOptions return null on layouts
    /// built from a meta object.
    /// </summary>
    public JsonLayout(IMetaObject meta)
        : base(meta)
    {
    }
    private void InitCopy(JsonLayout other)
    {
        // The reader options get their own copy, so changes to the copy do not reach the original.
        _ReaderOptions = new JsonReaderOptions(other.ReaderOptions);
        _WriterOptions = new Selmerel.DataTransfer.Models.JsonWriterOptions(other.WriterOptions);
        Fields = other.Fields.Clone();
        JsonText = other.JsonText;
    }
    public override BaseLayout CreateLayout()
    {
        return new JsonLayout();
    }

    /// <summary>
    /// Removes the children and referenced meta objects, and clears the fields of the json layout.
    /// </summary>
    public void ClearJsonLayout()
    {
        Children.Clear();
        Fields.Clear();
        Referenced.Clear();
    }

    public override BaseField CreateField()
    {
        return new JsonLayoutField();
    }

    /// <summary>
    /// Builds meta object for file layout.
    /// </summary>
    /// <param name="path">Path of the input JSON file.</param>
    public virtual void BuildMetaObject(string path, IFileContext context = null)
    {
        // The context is passed on, so cloud paths are fetched with it.
        BuildMetaObjectFromFile(path, context);
    }

    public override void ProcessSourcePaths(IEnumerable<ObjectPath> paths)
    {
        // A null list still reaches ProcessPaths below, so the root path set here only holds if
        // that call accepts null.
        if (paths == null)
            SourcePath = new ObjectPath(this);

        _SourcePaths = new List<ObjectPath>(ProcessPaths(paths));

        if (_SourcePaths.Count == 0)
        {
            SourcePath = new ObjectPath(this);
        }
        else
        {
            var list = new List<ObjectPath>(_SourcePaths.Count);
            // Aggregate children are removed before looking for the common ancestor, so the path
            // points at the enclosing objects.
            list.AddRange(_SourcePaths.Select(sourcePath => sourcePath.GetWithoutAggregateChild()));
            SourcePath = ObjectPath.FindCommonAncestor(list.ToArray());
        }
    }
    #region BuildMetaObject

    /// <summary>
    /// Builds meta object from JSON text.
    /// </summary>
    /// <param name="JsonText">JSON text, based on which meta object will be built. <see cref="TransferException"/> will be thrown if it's null or empty.</param>
    public void BuildMetaObjectFromText(string JsonText, IFileContext context = null)
    {
        // Null or empty text throws the same missing schema path message as the file method.
        if (!string.IsNullOrEmpty(JsonText))
        {
            var path = ReadFromText(JsonText);
            CreateCopy(path);
        }
        else
        {
            throw new TransferException(Selmerel.Localization.Localizable.Messages.SchemaFilePathNotProvided.Text);
        }
    }

    /// <summary>
    /// Builds meta object from a JSON file.
    /// </summary>
    /// <param name="filePath">Path of the JSON file.</param>
    /// <param name="context">File context used to get a local copy of a cloud file.</param>
    public void BuildMetaObjectFromFile(string filePath, IFileContext context = null)
    {
        if (!string.IsNullOrEmpty(filePath))
        {
            var localJsonFilePath = filePath;
            if (CloudPath.IsCloudPath(filePath))
                localJsonFilePath = CloudPath.GetLocalCopy(filePath, context: context);

            var path = ReadFromFile(localJsonFilePath);
            CreateCopy(path);
        }
        else
        {
            throw new TransferException(Selmerel.Localization.Localizable.Messages.SchemaFilePathNotProvided.Text);
        }
    }
    #endregion

    #region Json Reading From Text and File

    private MetaObject ReadFromFile(string localJsonFilePath)
    {
        // The stream is closed by the using block even if Build throws; Close only runs on
        // success.
        using (var reader = new StreamReader(localJsonFilePath))
        {
            var jsonTextBuilder = new JsonTextMetaBuilder(reader, Name);

            var meta = jsonTextBuilder.Build();
            // The collection flag is read before Close, which may release builder state.
            _isCollection = jsonTextBuilder.IsCollection;
            jsonTextBuilder.Close();
            return meta;
        }
    }

    private MetaObject ReadFromText(string jsonText)
    {
        var jsonTextBuilder = new JsonTextMetaBuilder(jsonText, Name);

        var meta = jsonTextBuilder.Build();
        _isCollection = jsonTextBuilder.IsCollection;
        jsonTextBuilder.Close();
        return meta;
    }
    #endregion

}
