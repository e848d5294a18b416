/*
 * Builds a folder of static HTML documentation for data model (.mdl) files, taken either from a
 * project or from one flat directory. Generate drives the whole run: it picks a fresh output
 * folder, writes the stylesheet, loads every model into the static DMCache while rendering its
 * diagram to a PNG, then writes one page per model, one per entity, an index page and a set of
 * icon images. The page classes read the same cache, so it must be filled before any page is
 * generated. Progress text goes to ProgressReporter, whose static file field each constructor
 * sets, and "Quit" is the last message sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows;
using System.Linq;
using Selmerel.Localization;
using Selmerel.WindowsControlsWPF;
using System.Text;
using Selmerel.UserInterface;
using Selmerel.Transfer;

namespace Selmerel.Core
{
    public class DocumentationGenerator
    {
        /// <summary>
        /// Written unchanged to css/style.css by GenerateCSSFile; each doubled quote in this
        /// verbatim string stands for one double-quote character in the CSS.
        /// </summary>
        public const string CSSStyle = @".row-eq-height {
display: -webkit-box;
display: -webkit-flex;
display: -ms-flexbox;
display: flex;
}
.nested {
display: none;
padding-left: 10px;
margin: 5px 0;
}
#selected {
font-weight:bold;
}
.nested.active {
display: block;
}
.row .row {
margin-bottom: 0;
}
html, body
{
height: 100%;
font-family: ""Open Sans"", sans-serif;
}
ul
{
list-style-type: none;
}
li
{
padding: 4px;
}
 .card
 {
box-shadow: 0 4px 8px 0 rgba(0, 0, 0, 0.2);
 text-align: center;
background-color: #3B4B62;
border-radius: 10px;
}
 #details {
color: white;
text-align:left;
border-radius: 0px 0px 0px 30px;
}
#rowpadding{
padding:10px;
}
.flattable
{
font-family: sans-serif;
-webkit-font-smoothing: antialiased;
font-size: 11.5px;
table-layout: fixed;
width: 100%;
}
.flattable th
{
background-color: #E6E6E6;
font-weight: normal;
padding: 5px 10px;
text-align: Left;
word-wrap:break-word;
border: 3px solid #FAFAFA;
}
.flattable td
{
background-color: #F2F2F2;
padding: 5px 10px;
word-wrap:break-word;
border: 3px solid #FAFAFA;
}
.documentdetailstable
{
background-color: #3B4B62;
border-radius: 10px;
font-family: sans-serif;
-webkit-font-smoothing: antialiased;
font-size: 11.5px;
table-layout: fixed;
width: 100%;
color: white;
}
.documentdetailstable th
{
background-color: #4F637C;
font-weight: normal;
padding: 5px 10px;
text-align: Left;
 word-wrap:break-word;
}
.documentdetailstable td
{
background-color: #3B4B62;
padding: 5px 10px;
word-wrap:break-word;
}
#datamodelimg {
background-size: 100%;
background-repeat: no-repeat;
background-color: rgb(233, 234, 220);
margin: 10px 0px 0px 0px;
}
.Entitiestable
{
font-family: sans-serif;
-webkit-font-smoothing: antialiased;
font-size: 11.5px;
overflow-x: scroll;}
.Entitiestable thead tr th {
background-color: #2976d8;
color: #fff;
}
#SideNav {
position: fixed;
width: 23%;
 height: 100%;
z-index: 1;
overflow: auto;
left: 0;
padding-right: 50px
}
#LeftArea {
position: fixed;
width: 77%;
right: 0;
overflow: auto;
height: 100%;
}
::-webkit-scrollbar {
width: 12px;
}
::-webkit-scrollbar-track {
-webkit-box-shadow: inset 0 0 8px rgba(68, 69, 70, 0.3);
border-radius: 10px;
}
::-webkit-scrollbar-thumb {
border-radius: 10px;
-webkit-box-shadow: inset 0 0 8px rgba(70, 68, 68, 0.3);
}
.dw-breadcrumb {
display: inline-block;
background-color: #2e86df;
list-style: none;
padding: 0;
border-radius: 4px;
margin-left: 5px;
}
.dw-breadcrumb li
{
padding-top: 0;
padding-bottom: 0;
position: relative;
z-index: 1;
display: inline-block;
}
.dw-breadcrumb li:before {
border-left: 10px solid #075db3;
right:-1px;
}
.dw-breadcrumb li:after {
border-left: 10px solid #2e86df;
right: 0;
}
.dw-breadcrumb li:not(:last-child):after, .dw-breadcrumb li:not(:last-child):before
{
content: """";
position: absolute;
border-top: 16px solid transparent;
border-bottom: 16px solid transparent;
z-index: -1;
}
.dw-breadcrumb li a
{
color: #fff;
padding: 6px 20px 6px 5px;
display: inline-block;
text-shadow: 2px 2px 2px rgb(0 0 0 / 30%);
font-size: 14px;
}
.dw-breadcrumb li:last-child a
{
padding-right: 10px;
}
.dw-breadcrumb li:first-child a
{
padding-left: 10px;
}
.dw-breadcrumb li a .fa
{
font-size: 16px;
 vertical-align: middle;
 }
.dw-breadcrumb li a:hover
{
text-decoration: none;
}
.dataTables_wrapper.form-inline.dt-bootstrap {
overflow-x: auto;
}
.dw-panel-heading {
font-weight: 600;
font-family: sans-serif;
}
.black-theme td
{
background-color: #4F637C;
color: #fff;
}
.black-theme th
{
 background-color: #3B4B62;
 color: #fff;
}
#SideNav ul li a, #SideNav ul li {
color: #000;
font-family: sans-serif;
}
#SideNav ul li a:hover {
text-decoration: none;
}
#SideNav ul li .down {
margin-right: 5px;
 max-width: 10px;
}
#SideNav > ul > li {
padding: 8px 0;
border-bottom: 1px solid #e9e9e9;
}";

        /// <summary>
        /// Handed to ProgressReporter in both constructors; nothing else in this class reads it.
        /// </summary>
        private readonly string _file;

        /// <summary>
        /// Stays null when the directory constructor is used, and that null is what the page
        /// classes then receive.
        /// </summary>
        private readonly Project _project;

        /// <summary>
        /// Empty selects project mode, where GetDataModelsFromDirectory searches the project tree;
        /// any other value makes it list the top-level *.mdl files in this directory instead.
        /// </summary>
        public string TemporaryDataModelDirectory = string.Empty;

        /// <summary>
        /// Project mode: models are found in the project's folder tree.
        /// </summary>
        public DocumentationGenerator(Project project, string file)
        {
            _project = project;
            _file = file;
            ProgressReporter.file = _file;
        }

        /// <summary>
        /// Directory mode: _project is left null and models are listed from tempDirectory.
        /// </summary>
        public DocumentationGenerator(string tempDirectory, string file)
        {
            TemporaryDataModelDirectory = tempDirectory;
            _file = file;
            ProgressReporter.file = _file;
        }

        /// <summary>
        /// Project mode starts at TopFolder, keeps files whose type is Mdl and turns a null result
        /// into an empty array; directory mode ignores subfolders.
        /// </summary>
        private IEnumerable<string> GetDataModelsFromDirectory()
        {
            return string.IsNullOrEmpty(TemporaryDataModelDirectory)
                ? _project.GetFilePaths(_project.TopFolder,
                      item => item.Name.GetFileType() is FileType.Mdl) ?? Array.Empty<string>()
                : FilePath.GetFiles(TemporaryDataModelDirectory, "*.mdl", SearchOption.TopDirectoryOnly);
        }

        /// <summary>
        /// The cache entry must be added before GetDocumentImage, which reads DMCache[item] to name
        /// the PNG. A path repeated in the list makes Dictionary.Add throw.
        /// </summary>
        private void GetAllDataModelImages(string folderPath, IEnumerable<string> list)
        {
            var dswo = new DataModelDocumentPersister(null, false);
            foreach (var item in list)
            {
                var modelDocument = dswo.LoadXmlFromFile(item);
                DMCache.Add(item, modelDocument);
                FilePath.CreateDirectory(FilePath.Combine(new[] { folderPath, "Data Model", FilePath.GetFileNameWithoutExtension(modelDocument.Name) }));
                ProgressReporter.SendMessagetoProgressForm("Copying " + FilePath.GetFileNameWithoutExtension(modelDocument.Name) + " image to documentation directory.");
                GetDocumentImage(item, folderPath);
            }
        }

        /// <summary>
        /// IsTechnical picks both the output folder name and the content each page's Generate
        /// produces. Example with folderPath D:\Out, technical, model Sales with entity Customer:
        /// D:\Out\TechnicalDocument\css\style.css, ...\Images\Sales.png, ...\Data
        /// Model\Sales\Sales.html and Customer.html, and ...\index.html.
        /// </summary>
        public void Generate(string folderPath, bool IsTechnical)
        {
            var documentPath = IsTechnical ? "TechnicalDocument" : "BusinessDocument";

            var newFolderPath = CreateFolderWithIncrementedName(FilePath.Combine(folderPath, documentPath));

            try
            {
                ProgressReporter.SendMessagetoProgressForm("Creating " + documentPath + " Folder.");
                FilePath.CreateDirectory(newFolderPath);
                folderPath = newFolderPath;
                ProgressReporter.SendMessagetoProgressForm(documentPath + " Folder Created.");
            }
            catch
            {
                // If creating the new folder fails, folderPath keeps its original value and all
                // output goes directly into the given folder.
                ProgressReporter.SendMessagetoProgressForm(documentPath + " Folder Creation Failed.");
            }
            GenerateCSSFile(folderPath);
            // The cache is static, so entries from an earlier run must be cleared or Add would
            // throw on the same paths.
            DMCache.Clear();
            ProgressReporter.SendMessagetoProgressForm("Opening project file.");
            FilePath.CreateDirectory(FilePath.Combine(folderPath, "Data Model"));
            FilePath.CreateDirectory(FilePath.Combine(folderPath, "Images"));

            // Sorted by file name without extension. OrderBy is deferred, so each foreach below
            // lists and sorts the files again, and the DMCache[file] lookup relies on the same
            // paths coming back.
            var dataModelFiles = GetDataModelsFromDirectory().OrderBy(x => FilePath.GetFileNameWithoutExtension(x));
            GetAllDataModelImages(folderPath, dataModelFiles);
            // Shares the filled cache with the main-page class through its static field.
            DataModelMainDocumentPage.DMCache = DMCache;
            foreach (var file in dataModelFiles)
            {
                var modelDocument = DMCache[file];
                ProgressReporter.SendMessagetoProgressForm("Generating " + FilePath.GetFileNameWithoutExtension(modelDocument.Name) + " documentation file.");
                var dWebpage = new DataModelMainDocumentPage(_project, modelDocument, dataModelFiles).Generate(IsTechnical);
                FilePath.WriteAllLines(FilePath.Combine(new[] { folderPath, "Data Model", FilePath.GetFileNameWithoutExtension(modelDocument.Name), FilePath.GetFileNameWithoutExtension(modelDocument.Name) + ".html" }), new[] { dWebpage.ToString() });

                // Each view action's ItemData is cast to an entity table; an item of any other
                // type throws InvalidCastException and ends the run.
                foreach (var DataentityView in modelDocument.GetActionsForCurrentView())
                {
                    var entityTable = (DataModelItemDataEntityTable)DataentityView.ItemData;
                    ProgressReporter.SendMessagetoProgressForm($"Generating {FilePath.GetFileNameWithoutExtension(modelDocument.Name)} entity {entityTable.Name} documentation file.");
                    var dataEntityWebPage = new DataModelEntityDocumentPage(_project, modelDocument, entityTable, dataModelFiles).Generate(IsTechnical);
                    // Entity pages are written beside the model page in the model's folder, named
                    // after the entity.
                    FilePath.WriteAllLines(FilePath.Combine(new[] { folderPath, "Data Model", FilePath.GetFileNameWithoutExtension(modelDocument.Name), FilePath.GetFileNameWithoutExtension(entityTable.Name) + ".html" }), new[] { dataEntityWebPage.ToString() });
                }
            }

            ProgressReporter.SendMessagetoProgressForm("Generating main documentation file.");
            // Generated after all model and entity pages, with the full list of model files.
            var webpage = new DocumentationMainPage(_project, dataModelFiles).Generate(IsTechnical);
            FilePath.WriteAllLines(FilePath.Combine(folderPath, "index.html"), new[] { webpage.ToString() });
            CopyImagesToOutputDir(folderPath);
            ProgressReporter.SendMessagetoProgressForm("Quit");
        }

        /// <summary>
        /// Returns the path unchanged if no such folder exists; otherwise it appends " (n)"
        /// starting at 2. Example: if Out\BusinessDocument and Out\BusinessDocument (2) both exist,
        /// the result is Out\BusinessDocument (3). The folder itself is not created here.
        /// </summary>
        private static string CreateFolderWithIncrementedName(string folderPath)
        {
            var result = folderPath;
            if (FilePath.DirectoryExists(folderPath, null))
            {
                var count = 2;
                result = $"{folderPath} ({count})";

                while (Directory.Exists(result))
                {
                    ++count;
                    result = $"{folderPath} ({count})";
                }
            }

            return result;
        }

        /// <summary>
        /// Makes a css folder under the output folder and writes CSSStyle as style.css, passing it
        /// as a single line.
        /// </summary>
        private void GenerateCSSFile(string folderPath)
        {
            try
            {
                var folderName = "css";
                var filePath = FilePath.Combine(folderPath, folderName);
                FilePath.CreateDirectory(filePath);
                ProgressReporter.SendMessagetoProgressForm(folderName + " Folder Created.");
                var stringBuilder = new StringBuilder();
                stringBuilder.Append(CSSStyle);
                FilePath.WriteAllLines(FilePath.Combine(filePath, "style.css"), new[] { CSSStyle });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Opens the model in the IDE to get its diagram window. If no new document is created, it
        /// falls back to an already open window of the matching type, and shows an error and
        /// returns without an image when none is open.
        /// </summary>
        private void GetDocumentImage(string item, string DocumentationFilePath)
        {
            var document = IdeManager.Instance.CreateFileDocumentAndOpen(item);
            if (document == null)
            {
                var t = IdeManager.Instance.GetDocumentWindowTypeForFile(item);

                if (t != null)
                {
                    document = IdeManager.Instance.GetDocumentIfAlreadyOpen(t, item);
                    if (document == null)
                    {
                        InfoBoxWPF.ShowError(string.Format(Localizable.Messages.CannotOpenFile_P0.Text,
                            FilePath.GetFileNameWithoutExtension(item)));
                        return;
                    }
                }
            }

            // Rendering goes through the diagram view of this window.
            var diag = (DocumentWindowDiagramWpf)document;
            var objList = diag.DiagramView.DiagramDocument.GetObjects();
            foreach (var _object in objList)
            {
                // Objects whose runtime type name contains "AnnotationFlowNode" are removed before
                // rendering, so they do not appear in the image.
                if (_object.GetType().ToString().Contains("AnnotationFlowNode"))
                {
                    diag.DiagramView.DiagramDocument.Remove(_object);
                }
            }
            // Renders the whole document bounds at scale 1.0 into an image element, which
            // SaveImage then lays out and encodes.
            var Imageview = new SelmerelDynamicImage
            {
                Source = diag.DiagramView.GetBitmapFromDocument(diag.DiagramView.DiagramDocument,
                    (diag.DiagramView.DiagramDocument.Bounds), 1.0f, false)
            };

            var dmDoc = DMCache[item];
            // The PNG is named after the model document's name, the same name used for its Data
            // Model subfolder and page.
            SaveImage(Imageview, FilePath.Combine(new[] { DocumentationFilePath, "Images", FilePath.GetFileNameWithoutExtension(dmDoc.Name) + ".png" }), new PngBitmapEncoder());

            // The window is closed once the PNG has been written.
            document.ParentDocumentWindow.CloseHolder();
        }

        /// <summary>
        /// Writes the icons used by the pages into the Images folder: DWBuilderIcon.png and
        /// home.png at their native size, then each dictionary entry scaled to 16x16 and saved as
        /// &lt;key&gt;.png. The keys must be distinct, or the dictionary initializer throws.
        /// </summary>
        private void CopyImagesToOutputDir(string DocumentationFilePath)
        {
            DocumentationFilePath = FilePath.Combine(DocumentationFilePath, "Images");
            var businessImage = IconManager.GetImage("DWBuilderIcon");
            var homeImage = IconManager.GetImage("home1");
            var saveSource = new SelmerelDynamicImage
            {
                Source = businessImage
            };
            SaveImage(saveSource, FilePath.Combine(DocumentationFilePath, "DWBuilderIcon.png"), new PngBitmapEncoder());

            var homeSource = new SelmerelDynamicImage
            {
                Source = homeImage
            };
            SaveImage(homeSource, FilePath.Combine(DocumentationFilePath, "home.png"), new PngBitmapEncoder());

            var resourceDictionary = new Dictionary<string, ImageSource>
            {
            {
                Localizable.Images.DataModelFact,
                IconManager.ResizeImage(IconManager.GetImage(Localizable.Images.DataModelFact),16,16)
            },
            {
                Localizable.Images.DataModelDateDimension,
                IconManager.ResizeImage(IconManager.GetImage(Localizable.Images.DataModelDateDimension),16,16)
            },
            {
                Localizable.Images.DataModelTimeDimension,
                IconManager.ResizeImage(IconManager.GetImage(Localizable.Images.DataModelTimeDimension),16,16)
            },
            {
                Localizable.Images.DataModelDimension,
                IconManager.ResizeImage(IconManager.GetImage(Localizable.Images.DataModelDimension),16,16)
            },
            {
                Localizable.Images.DataModelAggregate,
                IconManager.ResizeImage(IconManager.GetImage(Localizable.Images.DataModelAggregate),16,16)
            },
            {
                Localizable.Images.DataModelMaster,
                IconManager.ResizeImage(IconManager.GetImage(Localizable.Images.DataModelMaster),16,16)
            },
            {
                Localizable.Images.DataModelTransaction,
                IconManager.ResizeImage(IconManager.GetImage(Localizable.Images.DataModelTransaction),16,16)
            },
            {
                Localizable.Images.DataModelGeneral,
                IconManager.ResizeImage(IconManager.GetImage(Localizable.Images.DataModelGeneral),16,16)
            },
            { "arrows", IconManager.ResizeImage(IconManager.GetImage("arrows"), 16, 16) },
            { "arrowsright", IconManager.ResizeImage(IconManager.GetImage("arrowsright"), 16, 16) },
            { "correct", IconManager.ResizeImage(IconManager.GetImage("correct"), 16, 16) },
            { "PrimaryK", IconManager.ResizeImage(IconManager.GetImage("PrimaryK"), 16, 16) },
            { "ForeignK", IconManager.ResizeImage(IconManager.GetImage("ForeignK"), 16, 16) }
            };

            foreach (var dmimage in resourceDictionary)
            {
                var dataModelImageSource = new SelmerelDynamicImage
                {
                    Source = dmimage.Value
                };
                SaveImage(dataModelImageSource,
                    FilePath.Combine(DocumentationFilePath, dmimage.Key + ".png"), new PngBitmapEncoder());
            }
        }

        /// <summary>
        /// Lays out an element off screen and writes it to fileName as a single encoded frame.
        /// </summary>
        private void SaveImage(FrameworkElement visual, string fileName, BitmapEncoder encoder)
        {
            // set up for capture
            visual.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            // Measuring against an infinite size lets the element take its natural size; arranging
            // at that size sets ActualWidth and ActualHeight for the bitmap.
            visual.Arrange(new Rect(0, 0, visual.DesiredSize.Width, visual.DesiredSize.Height));
            visual.UpdateLayout();

            // create bitmap and store in file.
            var width = Math.Max(1, (int)visual.ActualWidth);
            // Both casts truncate, and Max keeps each side at least 1 pixel because
            // RenderTargetBitmap rejects zero sizes; for example, ActualWidth 0.6 becomes 0 and
            // then 1.
            var height = Math.Max(1, (int)visual.ActualHeight);
            // At 96 DPI one device-independent unit is one pixel, so an element 200 units wide
            // gives a 200-pixel-wide image.
            var bitmapRender = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmapRender.Render(visual);

            var bitmapFrame = BitmapFrame.Create(bitmapRender);
            // Callers pass a fresh encoder for each call, so the file holds only this frame.
            encoder.Frames.Add(bitmapFrame);

            // File.Create replaces any existing file with the same name.
            using (var stm = File.Create(fileName))
            {
                encoder.Save(stm);
            }
        }

        /// <summary>
        /// Keyed by model file path. Being static, it is shared by all instances and, through the
        /// assignment in Generate, by DataModelMainDocumentPage.
        /// </summary>
        public static Dictionary<string, DataModelDocument> DMCache = new Dictionary<string, DataModelDocument>();
    }
}
