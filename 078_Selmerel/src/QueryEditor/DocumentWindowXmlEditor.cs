/*
 * An editor window for XML documents that picks XML, XSD or XHTML syntax support from the file
 * extension when a file is opened or created, and lets the user attach XSD schemas to the editor's
 * schema resolver. A popup button on the left scroll bar lists the loaded schema paths, each of
 * which opens that file. While CanLoadSchemas is true, the list also has an entry for loading
 * another schema. LoadedSchemas tracks what the resolver holds: the first schema replaces the
 * resolver's contents and later ones are added to it. The window can also build a schema from the
 * saved XML file and load it when no schema is loaded yet.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using QuaneniaSoftware.Shared;
using QuaneniaSoftware.Shared.UI;
using QuaneniaSoftware.SyntaxEditor;
using QuaneniaSoftware.SyntaxEditor.Addons.Xml;
using QuaneniaSoftware.UIStudio;
using QuaneniaSoftware.UIStudio.Dock;
using QuaneniaSoftware.WinUICore;
using System;
using System.Xml;
using System.Xml.Schema;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using QuaneniaSoftware.UIStudio.Bar;

namespace Selmerel.QueryEditor
{
    public class DocumentWindowXmlEditor : DocumentWindowGeneralEditor
    {
        /// <summary>
        /// Holds each schema's source path taken from Uri.LocalPath, with no duplicates. While
        /// it is empty, the next schema replaces the resolver's schemas instead of being added to
        /// them.
        /// </summary>
        public List<string> LoadedSchemas = new List<string>();

        /// <summary>
        /// SetXsdLanguage turns this off for .xsd documents. While it is false, the popup menu
        /// leaves out the load entry.
        /// </summary>
        private bool _CanLoadSchemas = true;

        public DocumentWindowXmlEditor()
            : base(true)
        {
            InitializeComponent();
            // This button is added only here. SetXsdLanguage later clears every left scroll-bar
            // button, which removes it.
            AddSchemaListButton();

            Initializing += DocumentWindowXmlEditor_Initializing;
            Closed += DocumentWindowXmlEditor_Closed;
        }

        public bool CanLoadSchemas
        {
            get
            {
                return _CanLoadSchemas;
            }
            set
            {
                _CanLoadSchemas = value;
            }
        }

        private void AddSchemaListButton()
        {
            EditorViewButtonCommand showSchemaList = new EditorViewButtonCommand();

            showSchemaList.IsPopupButton = true;
            showSchemaList.Name = "ShowLoadedSchemas";
            showSchemaList.ToolTipText = "Schema Files";
            showSchemaList.Image = IconManager.GetImage("MagGlass12");

            this.SyntaxEditor.ScrollBarLeftButtons.Add(showSchemaList);
            this.SyntaxEditor.ViewButtonLinkClicked += editor_ViewButtonLinkClicked;
        }

        private void DocumentWindowXmlEditor_Initializing(object sender, TabbedMdiWindowEventArgs e)
        {
        }

        /// <summary>
        /// Unhooks the handler added in AddSchemaListButton and empties the toolbar links that
        /// OnTimerTick keeps refreshing.
        /// </summary>
        private void DocumentWindowXmlEditor_Closed(object sender, TabbedMdiWindowEventArgs e)
        {
            if (this.SyntaxEditor != null)
            {
                this.SyntaxEditor.ViewButtonLinkClicked -= editor_ViewButtonLinkClicked;
            }

            this.toolBarEditor.CommandLinks.Clear();            
        }

        protected override void OnTimerTick()
        {
            base.OnTimerTick();
            // On each tick, the enabled state of the toolbar commands built by AddCommands is
            // checked again.
            this.IdeManager.RefreshEnabledDisabled(this.toolBarEditor.CommandLinks);
        }

        private void editor_ViewButtonLinkClicked(object sender, EditorViewButtonLinkEventArgs e)
        {
            // Only the button whose name was set in AddSchemaListButton opens the menu.
            if(e.Link.Command.Name == "ShowLoadedSchemas")
            {
                OwnerDrawContextMenu menu = new OwnerDrawContextMenu();

                if (CanLoadSchemas)
                {
                    menu.MenuItems.Add(new OwnerDrawMenuItem(Localizable.Strings.LoadSchema, LoadSchema));
                }

                // Each item's text is the full schema path, which OpenSchemaFile reads back to
                // know which file to open.
                foreach (string file in LoadedSchemas)
                {
                    menu.MenuItems.Add(new OwnerDrawMenuItem(file, OpenSchemaFile));
                }

                // The menu opens just below the bounds of the clicked button.
                menu.Show(this.SyntaxEditor, new Point(e.Link.Bounds.Left, e.Link.Bounds.Bottom));
            }
        }

        private void OpenSchemaFile(object sender, EventArgs e)
        {
            var menuItem = (MenuItem)sender;

            JaldaLinContext.DataViewer.OpenFile(menuItem.Text, null);
        }

        private void LoadSchema(object sender, EventArgs e)
        {
            LoadSchema();
        }

        public void SetLanguage(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            var ext = string.Empty;

            if(!string.IsNullOrEmpty(filePath))
            {
                ext = Selmerel.Core.FilePath.GetExtension(filePath);
            }

            // For example, "Page.XHTML" becomes ".xhtml" and gets XHTML support, while a path with
            // no extension or any other extension gets plain XML. A null or empty path returns
            // early and leaves the current language as it is.
            var data = string.IsNullOrEmpty(ext) ? string.Empty : ext.ToLower();

            if (data == ".xsd")
            {
                this.SetXsdLanguage();
            }
            else if(data == ".xhtml")
            {
                this.SetXhtmlLaguage();
            }
            else
            {
                this.SetXmlLanguage();
            }
        }

        protected override void AddCommands()
        {
            StandardToolbarBuilder builder = new StandardToolbarBuilder();
            builder.BuildXmlEditorToolbar(this.toolBarEditor.CommandLinks);
        }

        private void SetXhtmlLaguage()
        {
            // A new language and resolver are set first, so the embedded XHTML schema goes into a
            // fresh resolver.
            SetXmlLanguage();
            ((XmlSchemaResolver)this._Editor.Document.LanguageData).LoadSchema(GetResourceAsString("XHTML.xsd"));
        }

        private void SetXsdLanguage()
        {
            SetXmlLanguage();
            ((XmlSchemaResolver)this._Editor.Document.LanguageData).LoadSchema(GetResourceAsString("XMLSchema.xsd"));
            // The embedded schema of XSD itself drives .xsd files, so loading other schemas is
            // turned off and the schema button is removed.
            CanLoadSchemas = false;
            this.SyntaxEditor.ScrollBarLeftButtons.Clear();
        }

        public string GetResourceAsString(string resourceName)
        {
            // Example: "XHTML.xsd" becomes "Selmerel.QueryEditor.XmlEditorFiles.XHTML.xsd". This
            // holds while the class stays in that namespace.
            string nameSpace = GetType().Namespace + ".XmlEditorFiles." + resourceName;
            // Reads the whole embedded resource from this assembly into one string.
            return CPStreamReader.Create(Assembly.GetExecutingAssembly().GetManifestResourceStream(nameSpace)).ReadToEnd();
        }

        private void SetXmlLanguage()
        {
            this._Editor.Document.LineModificationMarkingEnabled = true;
            this._Editor.Document.Outlining.Mode = OutliningMode.Automatic;
            this._Editor.Document.Language = new XmlSyntaxLanguage();
            // Every language change creates a new resolver, so schemas held by the previous
            // resolver are no longer used.
            this._Editor.Document.LanguageData = new XmlSchemaResolver();
        }

        public override bool Open(string filePath, IFileContext fileContext = null)
        {
            // The language is chosen from the path before the base class loads the text.
            this.SetLanguage(filePath);
            return base.Open(filePath, null);
        }

        public override void NewObject()
        {
            base.NewObject();
            // A new document has no FileName yet, so the window text decides the language; for
            // example, a title ending in .xsd gets XSD support.
            this.SetLanguage(string.IsNullOrEmpty(this.FileName) ? this.Text : this.FileName);
        }

        internal void FormatXmlDocument()
        {
            // The caret offset is saved because formatting rewrites the document. It is restored
            // only if it still lies inside the new, possibly shorter text.
            int offset = this._Editor.SyntaxEditor.SelectedView.Selection.StartOffset;
            this._Editor.Document.Language.FormatDocument(this._Editor.Document);

            if (offset < this._Editor.SyntaxEditor.Document.Length)
            {
                this._Editor.SyntaxEditor.SelectedView.Selection.StartOffset = offset;
            }
        }

        internal void LoadSchema()
        {
            try
            {
                var filePath = GetFilePathUI.GetFilePath(this, FileTypes.Xsd);

                if (string.IsNullOrEmpty(filePath))
                {
                    return;
                }

                // Picking a file that is already listed rebuilds the resolver. The list is copied
                // and cleared, and every listed schema is loaded again in order, so the first one
                // replaces the resolver's contents under LoadSchema's empty-list rule. After that,
                // the chosen file is loaded once more below.
                if (LoadedSchemas.Contains(filePath))
                {
                    var schemas = new List<string>(LoadedSchemas);
                    LoadedSchemas.Clear();

                    ((XmlSchemaResolver)_Editor.Document.LanguageData).ClearSchemas();

                    foreach (var schemaFile in schemas)
                    {
                        LoadSchema(schemaFile);
                    }
                }

                LoadSchema(filePath);
            }
            catch (Exception ex)
            {
                // Errors from the file dialog or from clearing the resolver are shown to the user
                // instead of being thrown.
                InfoBox.ShowError(this, ex);
            }
        }
        
        public void LoadSchema(string filePath)
        {
            try
            {
                var set = GetSchemaSet(filePath);

                foreach (XmlSchema schema in set.Schemas())
                {
                    // Only when nothing is listed yet does a schema replace the resolver's
                    // contents; otherwise it is added. Because the list is updated inside this
                    // loop, the first schema of a set replaces and every later one is added.
                    if (LoadedSchemas.Count == 0)
                    {
                        ((XmlSchemaResolver)_Editor.Document.LanguageData).LoadSchema(schema);
                    }
                    else
                    {
                        ((XmlSchemaResolver)_Editor.Document.LanguageData).AddSchema(schema);
                    }

                    // The list stores the schema's own source path as a local path and skips any
                    // path already in it.
                    var schemaFilePath = GetFilePath(schema);

                    if (!LoadedSchemas.Contains(schemaFilePath))
                    {
                        LoadedSchemas.Add(schemaFilePath);
                    }

                    // This message is set once per schema in the set, and it names the requested
                    // file, not that schema's path.
                    SetStatusMessage(string.Format(Localizable.Strings.SchemaFileP0LoadedSuccessfully_ClickOnTheButtonAtBottomLeftToSeeAllLoadedSchemaFiles, filePath));
                }
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(this, ex);
            }
        }

        private string GetFilePath(XmlSchema schema)
        {
            // A schema read from a file path has a file URI as its source, and LocalPath turns
            // that back into a plain path.
            var uri = new Uri(schema.SourceUri);
            return uri.LocalPath;
        }

        private XmlSchemaSet GetSchemaSet(string filePath)
        {
            var set = new XmlSchemaSet();

            using (var reader = new XmlTextReader(filePath))
            {
                // With no resolver set, the reader does not fetch external resources while reading
                // the schema.
                reader.XmlResolver = null;
                set.Add(XmlSchema.Read(reader, null));
                // Compile throws on an invalid schema, and LoadSchema catches and shows that
                // error.
                set.Compile();

                return set;
            }
        }

        internal void GenerateSchema()
        {
            // The builder reads the file on disk. So unsaved edits can be saved first, No builds
            // from the file as stored, and Cancel stops here.
            if(_Editor.IsDirty)
            {
                var answer = InfoBox.ShowYesNoWithCancel(this, Localizable.Messages.SchemaBuilderUsesFileOnDisk_DoYouWishToSaveThisFileBeforeGeneratingSchema.Text, MessageBoxDefaultButton.Button1);

                if (answer == System.Windows.Forms.DialogResult.Yes)
                {
                    Save();
                }
                else if (answer == System.Windows.Forms.DialogResult.Cancel)
                {
                    return;
                }
            }

            // A document with no file path is never generated from.
            if (string.IsNullOrEmpty(FilePath))
            {
                return;
            }

            // For example, "orders.xml" gives "orders.xsd" as the name proposed in the save
            // dialog.
            var fileName = Selmerel.Core.FilePath.GetFileNameWithoutExtension(FilePath);
            fileName += ".xsd";

            fileName = GetFilePathUI.GetFilePath(this, FileTypes.Xsd, FileUsage.Any, fileName);
            if (string.IsNullOrEmpty(fileName))
                return;

            BuildSchema(FilePath, fileName);
        }

        private void BuildSchema(string xmlFilePath, string schemaFilePath)
        {
            try
            {
                var builder = new XmlSchemaBuilder();
                builder.Build(xmlFilePath, schemaFilePath);
                XmlSchemaManager.WriteSchema(builder.Set, schemaFilePath);


                // If schemas are already loaded, the generated schema is only written to disk and
                // is not added to the resolver.
                if (LoadedSchemas.Count == 0)
                {
                    LoadSchema(schemaFilePath);
                }

                SetStatusMessage(Localizable.Strings.SchemaSuccessfullyGeneratedAndLoaded);
            }
            catch (CPException ex)
            {
                InfoBox.ShowError(this, ex);
            }
        }

        /// <summary>
        /// Empties both the path list and the resolver, so the next LoadSchema replaces the
        /// resolver's contents instead of adding to them.
        /// </summary>
        internal void ClearSchemas()
        {
            LoadedSchemas.Clear();
            ((XmlSchemaResolver)_Editor.Document.LanguageData).ClearSchemas();
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
