/*
 * An XML text editor window that picks a plain XML, XSD or XHTML mode from the file extension,
 * loads XSD files into the editor's schema resolver, and can build a schema from the saved XML
 * file. Open, OpenAsync and NewObject all call SetLanguage, which installs a fresh language and
 * resolver. LoadedSchemas is the shared state: it holds the local paths of the schemas handed to
 * the resolver. When it is empty, the next schema goes through the resolver's LoadSchema;
 * otherwise it goes through AddSchema.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Xml;
using System.Xml.Schema;
using QuaneniaSoftware.Text.Languages.Xml;
using QuaneniaSoftware.Text.Languages.Xml.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Outlining;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public class DocumentWindowXmlEditorWPF : DocumentWindowGeneralEditorWPF
    {
        /// <summary>
        /// Holds local paths taken from each schema's SourceUri; LoadSchema checks Contains before
        /// adding, so no path appears twice.
        /// </summary>
        public List<string> LoadedSchemas = new List<string>();
        /// <summary>
        /// Cleared by SetXsdLanguage when the file being edited is itself a schema.
        /// </summary>
        public bool CanLoadSchemas { get; set; } = true;

        public DocumentWindowXmlEditorWPF(IDocumentWindow holder) : base(holder, true)
        {
            InitializeComponent();
            AddSchemaListButton();
        }

        private void AddSchemaListButton()
        {
        }

        public override void Closed()
        {
            ToolBarEditor.CommandLinks.Clear();
        }

        /// <summary>
        /// Each tick re-evaluates the enabled state of every toolbar command, so the buttons follow
        /// the editor's state.
        /// </summary>
        protected override void OnTimerTick()
        {
            base.OnTimerTick();
            IdeManager.Instance.RefreshEnabledDisabled(ToolBarEditor.CommandLinks);
        }

        private void OpenSchemaFile(object sender, EventArgs e)
        {
        }

        private void LoadSchema(object sender, EventArgs e)
        {
            LoadSchema();
        }

        /// <summary>
        /// A null or empty path leaves the current language as it is. The extension is lowered
        /// before the comparison, so ".XSD" selects XSD mode and ".xhtml" selects XHTML with its
        /// embedded schema. Any other extension, or none, gives plain XML.
        /// </summary>
        public void SetLanguage(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            
            var extension = string.Empty;

            if (!string.IsNullOrEmpty(filePath))
            {
                extension = Selmerel.Core.FilePath.GetExtension(filePath);
            }

            var fileType = string.IsNullOrEmpty(extension) ? string.Empty : extension.ToLower();
            if (fileType == ".xsd")
            {
                SetXsdLanguage();
                return;
            }

            if (fileType == ".xhtml")
            {
                SetXhtmlLaguage();
                return;
            }

            SetXmlLanguage();
        }

        protected override void AddCommands()
        {
            var builder = new StandardToolbarBuilder();
            builder.BuildXmlEditorToolbar(ToolBarEditor.CommandLinks);
        }

        /// <summary>
        /// Starts from plain XML, then registers a second resolver that holds the XHTML schema
        /// embedded in the assembly. The resource name is built from this type's namespace, so it
        /// must stay in step with where the resource is embedded.
        /// </summary>
        private void SetXhtmlLaguage()
        {
            SetXmlLanguage();
            var resolver = new XmlSchemaResolver();

            var name = GetType().Namespace + ".XmlEditorFiles.XHTML.xsd";
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name))
            {
                resolver.AddSchemaFromStream(stream);
            }

            SyntaxEditor.Document.Language.RegisterXmlSchemaResolver(resolver);
            ImageSource = IconManager.GetImage(Localizable.Images.Xhtml);
        }

        private void SetXsdLanguage()
        {
            SetXmlLanguage();
            CanLoadSchemas = false;
            ImageSource = IconManager.GetImage(Localizable.Images.Schema16);
        }

        public string GetResourceAsString(string resourceName)
        {
            var name = GetType().Namespace + ".XmlEditorFiles." + resourceName;
            return Selmerel.Core.CPStreamReader.Create(Assembly.GetExecutingAssembly().GetManifestResourceStream(name)).ReadToEnd();
        }

        /// <summary>
        /// Each call sets a new XmlSyntaxLanguage and a new XmlSchemaResolver as LanguageData, so
        /// schemas given to an earlier resolver no longer take part. Outlining is switched to
        /// manual.
        /// </summary>
        private void SetXmlLanguage()
        {
            _Editor.Document.OutliningMode = OutliningMode.Manual;
            _Editor.Document.Language = new XmlSyntaxLanguage();
            _Editor.Document.LanguageData = new XmlSchemaResolver();
            ImageSource = IconManager.GetImage(Localizable.Images.XmlFile16);
        }

        /// <summary>
        /// The language is chosen from the path before the base class opens the file, so it is
        /// already in place when the text loads; OpenAsync follows the same order.
        /// </summary>
        public override bool Open(string filePath, IFileContext fileContext = null)
        {
            SetLanguage(filePath);
            return base.Open(filePath, fileContext);
        }

        public override async Task<bool> OpenAsync(string filePath, IFileContext fileContext = null)
        {
            SetLanguage(filePath);
            return await base.OpenAsync(filePath, fileContext);
        }
        
        /// <summary>
        /// When FileName is empty, the window's Text is used instead, so a caption ending in .xsd
        /// still selects XSD mode.
        /// </summary>
        public override void NewObject()
        {
            base.NewObject();
            SetLanguage(string.IsNullOrEmpty(FileName) ? Text : FileName);
        }
        
        internal void FormatXmlDocument()
        {
            var currentPosition = _Editor.SyntaxEditor.ActiveView.Selection.StartOffset;

            if (currentPosition < _Editor.SyntaxEditor.Document.CurrentSnapshot.Length)
            {
                _Editor.SyntaxEditor.ActiveView.Selection.StartOffset = currentPosition;  
            }
        }

        /// <summary>
        /// Cancelling the file dialog does nothing. If the chosen path is already loaded, every
        /// known schema is reloaded first. For example, with [a.xsd, b.xsd] loaded and a.xsd picked
        /// again, the list is copied and emptied. a.xsd then goes through the resolver's LoadSchema
        /// because the list is empty, b.xsd goes through AddSchema, and a.xsd is loaded once more
        /// through AddSchema. The Contains check keeps it listed only once.
        /// </summary>
        internal void LoadSchema()
        {
            try
            {
                var filePath = GetFilePathUIWPF.GetFilePath(null, Selmerel.Core.FileType.Xsd, FileUsage.Read);

                if (string.IsNullOrEmpty(filePath))
                {
                    return;
                }

                if (LoadedSchemas.Contains(filePath))
                {
                    var list = new List<string>(LoadedSchemas);
                    LoadedSchemas.Clear();

                    foreach (var schemaPath in list)
                    {
                        LoadSchema(schemaPath);
                    }
                }

                LoadSchema(filePath);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(this, ex);
            }
        }

        /// <summary>
        /// Each compiled schema in the set goes to the resolver, through LoadSchema only while
        /// LoadedSchemas is empty and through AddSchema after that. Its local path is recorded
        /// once. A read or compile error is shown to the user and ends the loop, leaving the
        /// schemas already handed over in place.
        /// </summary>
        public void LoadSchema(string filePath)
        {
            try
            {
                var schemaSet = GetSchemaSet(filePath);

                foreach (XmlSchema schema in schemaSet.Schemas())
                {
                    if (LoadedSchemas.Count == 0)
                    {
                        ((XmlSchemaResolver) _Editor.Document.LanguageData).LoadSchema(schema);    
                    }
                    else
                    {
                        ((XmlSchemaResolver) _Editor.Document.LanguageData).AddSchema(schema);
                    }
                    
                    var schemaFilePath = GetFilePath(schema);
                    if (!LoadedSchemas.Contains(schemaFilePath))
                    {
                        LoadedSchemas.Add(schemaFilePath);
                    }

                    SetStatusMessage(string.Format(Localizable.Strings.SchemaFileP0LoadedSuccessfully_ClickOnTheButtonAtBottomLeftToSeeAllLoadedSchemaFiles, filePath));
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(this, ex);
            }
        }
        
        private string GetFilePath(XmlSchema schema)
        {
            var uri = new Uri(schema.SourceUri);
            return uri.LocalPath;
        }

        /// <summary>
        /// With the reader's XmlResolver set to null, no external resources are fetched while
        /// reading. XmlSchema.Read with no validation handler throws on a malformed schema, and
        /// Compile throws on schema errors; both errors reach the caller's catch.
        /// </summary>
        private XmlSchemaSet GetSchemaSet(string filePath)
        {
            var xmlSchemaSet = new XmlSchemaSet();

            using (var xmlTextReader = new XmlTextReader(filePath))
            {
                xmlTextReader.XmlResolver = null;
                xmlSchemaSet.Add(XmlSchema.Read(xmlTextReader, null));
                xmlSchemaSet.Compile();
                return xmlSchemaSet;
            }
        }

        /// <summary>
        /// The schema builder reads the XML from disk, so unsaved edits are offered for saving
        /// first. Yes saves, No goes on with the file as last saved, and Cancel stops. An empty
        /// FilePath also stops, since there is no file to read. The save dialog suggests the XML
        /// file's base name with ".xsd", and cancelling that dialog stops too.
        /// </summary>
        internal void GenerateSchema()
        {
            if (_Editor.IsDirty)
            {
                var result = InfoBoxWPF.ShowYesNoWithCancel(Localizable.Messages.SchemaBuilderUsesFileOnDisk_DoYouWishToSaveThisFileBeforeGeneratingSchema.Text, MessageBoxResult.Yes);

                if (result == MessageBoxResult.Yes)
                {
                    Save();
                }
                else if (result == MessageBoxResult.Cancel)
                {
                    return;
                }
            }

            if (string.IsNullOrEmpty(FilePath)) return;

            var fileName = Selmerel.Core.FilePath.GetFileNameWithoutExtension(FilePath);
            fileName += ".xsd";

            fileName = GetFilePathUIWPF.GetFilePath(null, Selmerel.Core.FileType.Xsd, FileUsage.Write, fileName);

            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            BuildSchema(FilePath, fileName);
        }

        /// <summary>
        /// The built schema is written to schemaFilePath. It is loaded into the editor only when no
        /// schema is loaded yet, so an existing schema set is left untouched. Only CPException is
        /// caught and shown; other exceptions reach the caller.
        /// </summary>
        private void BuildSchema(string xmlFilePath, string schemaFilePath)
        {
            try
            {
                var xsdBuilder = new XmlSchemaBuilder();
                xsdBuilder.Build(xmlFilePath, schemaFilePath);

                XmlSchemaManager.WriteSchema(xsdBuilder.Set, schemaFilePath);

                if (LoadedSchemas.Count == 0)
                {
                    LoadSchema(schemaFilePath);
                }

                SetStatusMessage(Localizable.Strings.SchemaSuccessfullyGeneratedAndLoaded);
            }
            catch (CPException e)
            {
                InfoBoxWPF.ShowError(this, e);
            }
        }

        /// <summary>
        /// Only the path list is emptied, not the resolver. Because the list is now empty, the next
        /// schema loaded goes through the resolver's LoadSchema.
        /// </summary>
        internal void ClearSchemas()
        {
            LoadedSchemas.Clear();
        }
    }
}
