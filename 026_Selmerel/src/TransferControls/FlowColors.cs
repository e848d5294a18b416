/*
 * Holds the diagram color scheme as one shared object that is created on first use, and keeps that
 * scheme in two separate forms. The first form is a set of typed WPF Color properties that
 * SetDefaults fills from static Color fields. The second is a DiagramSkin of named colors, fonts,
 * headers, bodies and canvases that InitializeDiagramSkinDefaults builds from static hex strings.
 * Skin entries other than colors refer to colors by name, and GetColor turns such a name into a
 * Color by parsing the hex string registered under it. LoadDiagramSkin and SaveDiagramSkin
 * exchange the whole skin with one XML file and never touch the typed properties.
 * GenerateDarkerColor and GenerateLighterColor scale the RGB channels of a given Color by fixed
 * factors.
 */
using System;
using System.IO;
using Selmerel.Core;
using Selmerel.Persistence;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// The constructor is protected, so outside code reaches the shared object only through
    /// Instance or the static DiagramSkin property. A derived class can still construct its own
    /// object, which gets its own typed colors and its own skin.
    /// </summary>
    public class FlowColors
    {
        /// <summary>
        /// Backing store for Instance. It stays null until the first read of Instance or
        /// DiagramSkin, and after that it holds the same object for the life of the process.
        /// </summary>
        private static FlowColors m_Instance;

        /// <summary>
        /// Runs the two default passes in a fixed order. First the typed properties are filled,
        /// then a fresh skin is created and populated, so the object is complete before Instance
        /// hands it out.
        /// </summary>
        protected FlowColors()
        {
            // SetDefaults reads only static Color fields and never touches the skin, so it is fine
            // for it to run before _DiagramSkin exists.
            SetDefaults();

            // Created once with the object. Callers can replace it through the public setter.
            FlowColorsTextReport = new FlowColorsTextReport();

            // The skin has to exist before InitializeDiagramSkinDefaults runs, because every Add
            // helper writes into _DiagramSkin's collections. With this line moved below that call,
            // _DiagramSkin would still be null and the first AddColor would throw a
            // NullReferenceException.
            _DiagramSkin = new DiagramSkin();
            InitializeDiagramSkinDefaults();
        }

        /// <summary>
        /// Builds the shared object on the first read, which runs the full constructor (typed
        /// defaults plus default skin). Every later read returns that same object.
        /// </summary>
        public static FlowColors Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new FlowColors();
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// Goes through Instance, so the first use of this property also builds the defaults. It
        /// returns whatever skin the object holds at the moment of the call, so a reference taken
        /// before LoadDiagramSkin keeps pointing at the skin that was replaced.
        /// </summary>
        public static DiagramSkin DiagramSkin => Instance._DiagramSkin;

        /// <summary>
        /// Typed colors that only SetDefaults assigns. They are plain settable values with no link
        /// to the skin's canvas or color entries, so editing one side leaves the other as it was.
        /// </summary>
        public System.Windows.Media.Color DefaultPaperColor { get; set; }
        public System.Windows.Media.Color DataflowPaperColor { get; set; }
        public System.Windows.Media.Color WorkflowPaperColor { get; set; }
        public System.Windows.Media.Color DataModelPaperColor { get; set; }
        public System.Windows.Media.Color DataModelVirutalPaperColor { get; set; }

        /// <summary>
        /// Header fill and header text colors. SetDefaults overwrites anything assigned here, so
        /// values set before a later SetDefaults call are lost.
        /// </summary>
        public System.Windows.Media.Color HeaderDefaultColor { get; set; }
        public System.Windows.Media.Color HeaderSourceColor { get; set; }
        public System.Windows.Media.Color HeaderWorkflowActionColor { get; set; }
        public System.Windows.Media.Color HeaderDestinationColor { get; set; }
        public System.Windows.Media.Color HeaderSetTransformationColor { get; set; }
        public System.Windows.Media.Color HeaderSingleTransformationColor { get; set; }
        public System.Windows.Media.Color HeaderProfileColor { get; set; }
        public System.Windows.Media.Color HeaderResourceColor { get; set; }
        public System.Windows.Media.Color HeaderDefaultTextColor { get; set; }
        public System.Windows.Media.Color HeaderSharedTextColor { get; set; }

        /// <summary>
        /// Outer box fill, border and text colors. SetDefaults takes them from the static Content,
        /// Border and Text Color fields.
        /// </summary>
        public System.Windows.Media.Color OuterBoxIsContextOrSingletonColor { get; set; }
        public System.Windows.Media.Color OuterBoxIsLoopColor { get; set; }
        public System.Windows.Media.Color OuterBoxIsSourceColor { get; set; }
        public System.Windows.Media.Color OuterBoxIsSubflowInputActionColor { get; set; }
        public System.Windows.Media.Color OuterBoxIsDetachedColor { get; set; }
        public System.Windows.Media.Color OuterBoxIsSingleProcessor { get; set; }
        public System.Windows.Media.Color OuterBoxIsSetProcessor { get; set; }
        public System.Windows.Media.Color OuterBoxIsWorkflowTask { get; set; }
        public System.Windows.Media.Color OuterBoxDefaultColor { get; set; }
        public System.Windows.Media.Color OuterBoxDarkDefaultColor { get; set; }
        public System.Windows.Media.Color OuterBoxDefaultBorderColor { get; set; }
        public System.Windows.Media.Color OuterBoxDefaultTextColor { get; set; }

        /// <summary>
        /// Link and port colors. The two link colors come from WPF's predefined Colors, and the two
        /// port border colors come from static fields.
        /// </summary>
        public System.Windows.Media.Color DefaultLinkColor { get; set; }
        public System.Windows.Media.Color AltLinkColor { get; set; }
        public System.Windows.Media.Color DefaultPortBorderColor { get; set; }
        public System.Windows.Media.Color DroppablePortBorderColor { get; set; }

        public System.Windows.Media.Color NodeHighlightColor { get; set; }

        /// <summary>
        /// Data model header colors. Each is filled by SetDefaults from one of the static Header
        /// Color fields, except the effectivity satellite color, which uses a predefined WPF color.
        /// </summary>
        public System.Windows.Media.Color DataModelHeaderFactColor { get; set; }
        public System.Windows.Media.Color DataModelHeaderDimensionColor { get; set; }
        public System.Windows.Media.Color DataModelHeaderAggregateColor { get; set; }
        public System.Windows.Media.Color DataModelHeaderDateDisect { get; set; }

        public System.Windows.Media.Color DataModelHeaderMasterColor { get; set; }
        public System.Windows.Media.Color DataModelHeaderTransactionColor { get; set; }
        public System.Windows.Media.Color DataModelHeaderDefaultColor { get; set; }
        public System.Windows.Media.Color DataModelHeaderDateDimensionColor { get; set; }
        public System.Windows.Media.Color DataModelHeaderDvHubColor { get; set; }
        public System.Windows.Media.Color DataModelHeaderPitColor { get; set; }
        public System.Windows.Media.Color DataModelHeaderEffectivitySatelliteColor { get; set; }
        public System.Windows.Media.Color DataModelHeaderStatusTrackingSatellite { get; set; }
        public System.Windows.Media.Color DataModelHeaderDvBridgeColor { get; set; }
        public System.Windows.Media.Color DataModelHeaderDvLinkColor { get; set; }
        public System.Windows.Media.Color DataModelHeaderDvSatelliteColor { get; set; }

        /// <summary>
        /// Report object created by the constructor and replaceable through the public setter.
        /// </summary>
        public FlowColorsTextReport FlowColorsTextReport { get; set; }

        /// <summary>
        /// Private, so outside code reaches the skin only through the static DiagramSkin property.
        /// Only the constructor and LoadDiagramSkin reassign it.
        /// </summary>
        private DiagramSkin _DiagramSkin { get; set; }

        /// <summary>
        /// Both LoadDiagramSkin and SaveDiagramSkin call this, so they address the same file for as
        /// long as Common returns the same company and product names.
        /// </summary>
        public static string GetDiagramSkinFileLocation()
        {
            // Joins the roaming application data folder, the company name, the product name and
            // the file name diagram.skin. Path.Combine only builds the string; it does not check
            // or create any folder.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Common.GetCompanyName(), Common.GetProductName(), "diagram.skin");
        }

        /// <summary>
        /// Replaces the entire in-memory skin with the object read from the file, including the
        /// defaults the constructor built. The typed Color properties are not touched.
        /// </summary>
        public void LoadDiagramSkin()
        {
            var fileName = GetDiagramSkinFileLocation();
            var persister = new XmlPersister();
            // The as cast yields null when the loaded object is not a DiagramSkin, and that null
            // is stored. After that, GetColor would throw when it reaches Colors.
            _DiagramSkin = persister.LoadXmlFromFile(fileName, typeof(DiagramSkin)) as DiagramSkin;
        }

        /// <summary>
        /// Writes the skin currently held, whether it is the defaults or a loaded one, to the file
        /// that LoadDiagramSkin reads.
        /// </summary>
        public void SaveDiagramSkin()
        {
            var fileName = GetDiagramSkinFileLocation();
            var persister = new XmlPersister();
            persister.SaveXml(_DiagramSkin, fileName);
        }

        /// <summary>
        /// Appends default entries to the skin in five passes: named colors, fonts, headers, bodies
        /// and canvases. Only the color entries carry hex values; every later entry stores a color
        /// name, so a name used there has to match one registered by AddColor before GetColor can
        /// resolve it. Each call appends a full set, so calling this a second time on the same skin
        /// adds a second copy.
        /// </summary>
        public void InitializeDiagramSkinDefaults()
        {
            // Each call reads the static hex field at this moment and stores that string in the
            // entry. Assigning TealH afterwards therefore leaves this skin unchanged.
            AddColor("TealH", TealH);
            AddColor("GreenH", GreenH);
            AddColor("BlueH", BlueH);
            AddColor("PurpleH", PurpleH);
            AddColor("YellowH", YellowH);
            AddColor("OrangeH", OrangeH);
            AddColor("RedH", RedH);
            AddColor("GrayH", GrayH);
            AddColor("DarkGrayH", DarkGrayH);
            AddColor("YellowGreenH", YellowGreenH);
            AddColor("PeachH", PeachH);
            AddColor("CyanH", CyanH);
            AddColor("CyanGrayH", CyanGrayH);
            AddColor("RoyalBlueH", RoyalBlueH);
            AddColor("LightBlueH", LightBlueH);
            AddColor("YellowGoldenH", YellowGoldenH);
            AddColor("LightGrayH", LightGrayH);
            AddColor("DarkGreenH", DarkGreenH);

            // G colors. The HeaderXxxG entries further down use these names as their backgrounds.
            AddColor("TealG", TealG);
            AddColor("GreenG", GreenG);
            AddColor("BlueG", BlueG);
            AddColor("OrangeG", OrangeG);
            AddColor("RedG", RedG);
            AddColor("PurpleG", PurpleG);
            AddColor("YellowG", YellowG);
            AddColor("PeachG", PeachG);
            AddColor("CyanG", CyanG);
            AddColor("CyanGrayG", CyanGrayG);
            AddColor("RoyalBlueG", RoyalBlueG);
            AddColor("LightBlueG", LightBlueG);
            AddColor("YellowGoldenG", YellowGoldenG);
            AddColor("LightGrayG", LightGrayG);
            AddColor("DarkGrayG", DarkGrayG);
            AddColor("DarkGreenG", DarkGreenG);

            // Dark counterparts of the H colors. Header names ending in HDark point to these.
            AddColor("TealHDark", TealHDark);
            AddColor("GreenHDark", GreenHDark);
            AddColor("BlueHDark", BlueHDark);
            AddColor("PurpleHDark", PurpleHDark);
            AddColor("YellowHDark", YellowHDark);
            AddColor("OrangeHDark", OrangeHDark);
            AddColor("RedHDark", RedHDark);
            AddColor("PeachHDark", PeachHDark);
            AddColor("CyanHDark", CyanHDark);
            AddColor("CyanGrayHDark", CyanGrayHDark);
            AddColor("RoyalBlueHDark", RoyalBlueHDark);
            AddColor("LightBlueHDark", LightBlueHDark);
            AddColor("YellowGoldenHDark", YellowGoldenHDark);
            AddColor("LightGrayHDark", LightGrayHDark);
            AddColor("DarkGrayHDark", DarkGrayHDark);
            AddColor("DarkGreenHDark", DarkGreenHDark);

            // Dark counterparts of the G colors, used by the header names ending in GDark.
            AddColor("TealGDark", TealGDark);
            AddColor("GreenGDark", GreenGDark);
            AddColor("BlueGDark", BlueGDark);
            AddColor("OrangeGDark", OrangeGDark);
            AddColor("RedGDark", RedGDark);
            AddColor("PurpleGDark", PurpleGDark);
            AddColor("YellowGDark", YellowGDark);
            AddColor("PeachGDark", PeachGDark);
            AddColor("CyanGDark", CyanGDark);
            AddColor("CyanGrayGDark", CyanGrayGDark);
            AddColor("RoyalBlueGDark", RoyalBlueGDark);
            AddColor("LightBlueGDark", LightBlueGDark);
            AddColor("YellowGoldenGDark", YellowGoldenGDark);
            AddColor("LightGrayGDark", LightGrayGDark);
            AddColor("DarkGrayGDark", DarkGrayGDark);
            AddColor("DarkGreenGDark", DarkGreenGDark);

            // Mixed C and B colors. The canvases and bodies below refer to these, for example
            // LinkWaterC for the Dataflow canvas and WhiteB for BodySource, and the fonts use
            // BlackB and GrayC as their colors.
            AddColor("WhiteC", WhiteC);
            AddColor("DarkC", DarkC);
            AddColor("DarkB", DarkB);
            AddColor("GreenC", GreenC);
            AddColor("YellowC", YellowC);
            AddColor("RedC", RedC);
            AddColor("BlueC", BlueC);
            AddColor("YellowGreenC", YellowGreenC);
            AddColor("WhiteRockC", WhiteRockC);
            AddColor("LinkWaterC", LinkWaterC);
            AddColor("SatinLeninC", SatinLeninC);
            AddColor("NepalC", NepalC);
            AddColor("WhiteB", WhiteB);
            AddColor("BlackB", BlackB);
            AddColor("GrayB", GrayB);
            AddColor("DarkGrayB", DarkGrayB);
            AddColor("WhiteB", WhiteB);
            AddColor("BlackB", BlackB);
            AddColor("TealB", TealB);
            AddColor("GreenB", GreenB);
            AddColor("BlueB", BlueB);
            AddColor("PurpleB", PurpleB);
            AddColor("YellowB", YellowB);
            AddColor("OrangeB", OrangeB);
            AddColor("RedB", RedB);
            AddColor("GrayB", GrayB);
            AddColor("GrayC", GrayC);
            AddColor("Gray2", Gray2);

            AddColor("LightBlueB", LightBlueB);
            AddColor("DarkGrayB", DarkGrayB);
            AddColor("ElementB", ElementB);

            // Fonts refer to their color by skin name, not by hex value. FontProperties values
            // combine with |, as TreeBoldNote does with Bold | Italic.
            AddFont("TreeBold", "Helvetica", 8, "BlackB", FontProperties.Bold);
            AddFont("TreeNote", "Helvetica", 8, "GrayC", FontProperties.Italic);
            AddFont("TreeBoldNote", "Helvetica", 8, "GrayC", FontProperties.Bold | FontProperties.Italic);
            AddFont("TreeDefault", "Helvetica", 8, "BlackB", FontProperties.None);

            // Node-kind headers that take every optional AddHeader default. Worked case:
            // HeaderSourceH stores the name GreenH, and GetColor("GreenH") finds the entry added
            // above and parses the GreenH hex string.
            AddHeader("HeaderDefaultH", "OrangeH");
            AddHeader("HeaderSourceH", "GreenH");
            AddHeader("HeaderWorkflowActionH", "GreenH");
            AddHeader("HeaderDestinationH", "YellowH");
            AddHeader("HeaderSetTransformationH", "PurpleH");
            AddHeader("HeaderSingleTransformationH", "BlueH");
            AddHeader("HeaderProfileH", "OrangeH");
            AddHeader("HeaderResourceH", "OrangeH");
            AddHeader("HeaderVisualizationH", "PeachH");

            AddHeader("HeaderAnalyticsTestingH", "TealH");

            // The same node kinds repeated against the HDark names. As in the light set, source
            // and workflow action share one color, and default, profile and resource share
            // another.
            AddHeader("HeaderDefaultHDark", "OrangeHDark");
            AddHeader("HeaderSourceHDark", "GreenHDark");
            AddHeader("HeaderWorkflowActionHDark", "GreenHDark");
            AddHeader("HeaderDestinationHDark", "YellowHDark");
            AddHeader("HeaderSetTransformationHDark", "PurpleHDark");
            AddHeader("HeaderSingleTransformationHDark", "BlueHDark");
            AddHeader("HeaderProfileHDark", "OrangeHDark");
            AddHeader("HeaderResourceHDark", "OrangeHDark");
            AddHeader("HeaderVisualizationHDark", "PeachHDark");

            AddHeader("HeaderAnalyticsTestingHDark", "TealHDark");

            // The node-kind headers again, this time pointing at the G color names.
            AddHeader("HeaderDefaultG", "OrangeG");
            AddHeader("HeaderSourceG", "GreenG");
            AddHeader("HeaderWorkflowActionG", "GreenG");
            AddHeader("HeaderDestinationG", "YellowG");
            AddHeader("HeaderSetTransformationG", "PurpleG");
            AddHeader("HeaderSingleTransformationG", "BlueG");
            AddHeader("HeaderProfileG", "OrangeG");
            AddHeader("HeaderResourceG", "OrangeG");
            AddHeader("HeaderVisualizationG", "PeachG");

            AddHeader("HeaderAnalyticsTestingG", "TealG");

            // The node-kind headers pointing at the GDark color names.
            AddHeader("HeaderDefaultGDark", "OrangeGDark");
            AddHeader("HeaderSourceGDark", "GreenGDark");
            AddHeader("HeaderWorkflowActionGDark", "GreenGDark");
            AddHeader("HeaderDestinationGDark", "YellowGDark");
            AddHeader("HeaderSetTransformationGDark", "PurpleGDark");
            AddHeader("HeaderSingleTransformationGDark", "BlueGDark");
            AddHeader("HeaderProfileGDark", "OrangeGDark");
            AddHeader("HeaderResourceGDark", "OrangeGDark");
            AddHeader("HeaderVisualizationGDark", "PeachGDark");

            AddHeader("HeaderAnalyticsTestingGDark", "TealGDark");

            // Headers named after a color rather than a node kind, one per color name. They are
            // repeated below for the HDark, G and GDark families.
            AddHeader("HeaderOrangeH", "OrangeH");
            AddHeader("HeaderRedH", "RedH");
            AddHeader("HeaderGreenH", "GreenH");
            AddHeader("HeaderYellowH", "YellowH");

            AddHeader("HeaderPurpleH", "PurpleH");
            AddHeader("HeaderBlueH", "BlueH");
            AddHeader("HeaderPeachH", "PeachH");
            AddHeader("HeaderTealH", "TealH");
            AddHeader("HeaderCyanH", "CyanH");
            AddHeader("HeaderCyanGrayH", "CyanGrayH");
            AddHeader("HeaderRoyalBlueH", "RoyalBlueH");
            AddHeader("HeaderLightBlueH", "LightBlueH");
            AddHeader("HeaderYellowGoldenH", "YellowGoldenH");
            AddHeader("HeaderLightGrayH", "LightGrayH");
            AddHeader("HeaderDarkGrayH", "DarkGrayH");
            AddHeader("HeaderDarkGreenH", "DarkGreenH");

            AddHeader("HeaderOrangeHDark", "OrangeHDark");
            AddHeader("HeaderRedHDark", "RedHDark");
            AddHeader("HeaderGreenHDark", "GreenHDark");
            AddHeader("HeaderYellowHDark", "YellowHDark");
            AddHeader("HeaderPurpleHDark", "PurpleHDark");
            AddHeader("HeaderBlueHDark", "BlueHDark");
            AddHeader("HeaderOrangeHDark", "OrangeHDark");
            AddHeader("HeaderPeachHDark", "PeachHDark");
            AddHeader("HeaderTealHDark", "TealHDark");
            AddHeader("HeaderCyanHDark", "CyanHDark");
            AddHeader("HeaderCyanGrayHDark", "CyanGrayHDark");
            AddHeader("HeaderRoyalBlueHDark", "RoyalBlueHDark");
            AddHeader("HeaderLightBlueHDark", "LightBlueHDark");
            AddHeader("HeaderYellowGoldenHDark", "YellowGoldenHDark");
            AddHeader("HeaderLightGrayHDark", "LightGrayHDark");
            AddHeader("HeaderDarkGrayHDark", "DarkGrayHDark");
            AddHeader("HeaderDarkGreenHDark", "DarkGreenHDark");

            AddHeader("HeaderOrangeG", "OrangeG");
            AddHeader("HeaderRedG", "RedG");
            AddHeader("HeaderGreenG", "GreenG");
            AddHeader("HeaderYellowG", "YellowG");
            AddHeader("HeaderPurpleG", "PurpleG");
            AddHeader("HeaderBlueG", "BlueG");
            AddHeader("HeaderOrangeG", "OrangeG");
            AddHeader("HeaderPeachG", "PeachG");
            AddHeader("HeaderTealG", "TealG");
            AddHeader("HeaderCyanG", "CyanG");
            AddHeader("HeaderCyanGrayG", "CyanGrayG");
            AddHeader("HeaderRoyalBlueG", "RoyalBlueG");
            AddHeader("HeaderLightBlueG", "LightBlueG");
            AddHeader("HeaderYellowGoldenG", "YellowGoldenG");
            AddHeader("HeaderLightGrayG", "LightGrayG");
            AddHeader("HeaderDarkGrayG", "DarkGrayG");
            AddHeader("HeaderDarkGreenG", "DarkGreenG");

            AddHeader("HeaderOrangeGDark", "OrangeGDark");
            AddHeader("HeaderRedGDark", "RedGDark");
            AddHeader("HeaderGreenGDark", "GreenGDark");
            AddHeader("HeaderYellowGDark", "YellowGDark");
            AddHeader("HeaderPurpleGDark", "PurpleGDark");
            AddHeader("HeaderBlueGDark", "BlueGDark");
            AddHeader("HeaderOrangeGDark", "OrangeGDark");
            AddHeader("HeaderPeachGDark", "PeachGDark");
            AddHeader("HeaderTealGDark", "TealGDark");
            AddHeader("HeaderCyanGDark", "CyanGDark");
            AddHeader("HeaderCyanGrayGDark", "CyanGrayGDark");
            AddHeader("HeaderRoyalBlueGDark", "RoyalBlueGDark");
            AddHeader("HeaderLightBlueGDark", "LightBlueGDark");
            AddHeader("HeaderYellowGoldenGDark", "YellowGoldenGDark");
            AddHeader("HeaderLightGrayGDark", "LightGrayGDark");
            AddHeader("HeaderDarkGrayGDark", "DarkGrayGDark");
            AddHeader("HeaderDarkGreenGDark", "DarkGreenGDark");


            // Bodies take B color names. The Dark-suffixed bodies use DarkB where their light
            // counterparts use WhiteB.
            AddBody("BodyContextOrSingleton", "BlueB");
            AddBody("BodyContextOrSingletonColor", "BlueB");
            AddBody("BodyLoop", "PurpleB");
            AddBody("BodySource", "WhiteB");
            AddBody("BodySourceDark", "DarkB");
            AddBody("BodySubflowInputAction", "GreenB");
            AddBody("BodyDetached", "YellowB");
            AddBody("BodySingleProcessor", "TealB");
            AddBody("BodySetProcessor", "WhiteB");
            AddBody("BodySetProcessorDark", "DarkB");
            AddBody("BodyWorkflowTask", "GreenB");
            AddBody("BodyDefault", "WhiteB");
            AddBody("BodyDefaultDark", "DarkB");

            // Each canvas pairs a diagram kind with a C color name; DataflowDark uses DarkC.
            AddCanvas("Dataflow", "LinkWaterC");
            AddCanvas("RestAPIFlow", "WhiteRockC");
            AddCanvas("DataflowDark", "DarkC");
            AddCanvas("Workflow", "NepalC");
            AddCanvas("DataModel", "SatinLeninC");
            AddCanvas("DataModelVirtual", "GreenC");
            
        }

        /// <summary>
        /// Stores the name and the hex string exactly as given. Nothing checks the string's format
        /// here, so a malformed value is only noticed when something such as ToColor parses it.
        /// </summary>
        void AddColor(string name, string color)
        {
            var diagramColor = new DiagramColor
            {
                Name = name,
                MainColorValue = color,
            };
            _DiagramSkin.Colors.Add(diagramColor);
        }

        /// <summary>
        /// Records the family name, size, color name and style flags in one entry. The color is a
        /// skin color name, not a hex string.
        /// </summary>
        void AddFont(string name, string fontName, float size, string color, FontProperties fontProperties)
        {
            var diagramFont = new DiagramFont
            {
                Name = name,
                FontName = fontName,
                Size = size,
                Color = color,
                Properties = fontProperties,
            };
            _DiagramSkin.Fonts.Add(diagramFont);
        }

        /// <summary>
        /// BackgroundColor here is a skin color name such as LinkWaterC, not a hex string.
        /// </summary>
        void AddCanvas(string name, string color)
        {
            var canvas = new Canvas
            {
                Name = name,
                BackgroundColor = color,
            };
            _DiagramSkin.Canvas.Add(canvas);
        }

        /// <summary>
        /// Every AddHeader call in this class passes only a name and a color. Each of those headers
        /// therefore gets DefaultHeaderFont for both fonts and 0 for height and width.
        /// </summary>
        void AddHeader(string name, string color, string font = "DefaultHeaderFont", string selectedFont = "DefaultHeaderFont", float height = 0, float width = 0)
        {
            var header = new DiagramNodeHeader
            {
                Name = name,
                BackgroundColor = color,
                Font = font,
                SelectedFont = selectedFont,
                Height = height,
                Width = width,
            };
            _DiagramSkin.Headers.Add(header);
        }

        /// <summary>
        /// Takes the same parameters as AddHeader but fills a DiagramNodeBody and adds it to
        /// Bodies. Every call here passes only a name and a color, so the defaults apply to all of
        /// them.
        /// </summary>
        void AddBody(string name, string color, string font= "DefaultHeaderFont", string selectedFont = "DefaultHeaderFont", float height = 0, float width=0)
        {
            var body = new DiagramNodeBody
            {
                Name = name,
                BackgroundColor = color,
                Font = font,
                SelectedFont = selectedFont,
                Height = height,
                Width = width,
            };
            _DiagramSkin.Bodies.Add(body);
        }

        /// <summary>
        /// Expects bare hex digits without a leading #, which is the form the static strings and
        /// skin entries use. It prepends # and lets WPF's ColorConverter parse the result. Six
        /// digits give an opaque color, while eight would be read with alpha first. The cast
        /// unboxes the object that ConvertFromString returns.
        /// </summary>
        public static System.Windows.Media.Color ToColor(string color)
        {
            return (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#" + color);
        }

        /// <summary>
        /// Takes a skin color name, not a hex value. It finds the entry in the shared skin's Colors
        /// and parses its MainColorValue with ToColor. For example, GetColor("OrangeH") uses the
        /// string registered from OrangeH, or the file's value after LoadDiagramSkin.
        /// </summary>
        public static System.Windows.Media.Color GetColor(string color)
        {
            return ToColor(Instance._DiagramSkin.Colors[color].MainColorValue);
        }

        #region Defaults
        // new colors
        public static bool USE_NEW_COLORS = true;
        public static bool USE_NEW_COLORS_RM = true;

        // HEADERS 
        // light colors
        public static string TealH = "36c3a7";
        /// <summary>
        /// Bare hex strings for the H colors. InitializeDiagramSkinDefaults reads them only while
        /// the constructor runs, so assigning one later changes nothing in the skin already built.
        /// </summary>
        public static string GreenH = "b1d6b1";
        public static string BlueH = "96c4e4";
        public static string PurpleH = "cbb7d4";
        public static string YellowH = "edd197";
        public static string OrangeH = "fbc79a";
        public static string RedH = "fc8b8b";
        public static string GrayH = "cad8da";
        public static string DarkGrayH = "848e9d";
        public static string YellowGreenH = "cce89c";
        public static string PeachH = "ffc0ae";
        public static string CyanH = "0cc3ef";
        public static string CyanGrayH = "67aaba";
        public static string RoyalBlueH = "7682f3";
        public static string LightBlueH = "cde8ff";
        public static string YellowGoldenH = "ffe288";
        public static string LightGrayH = "b0bec5";
        public static string DarkGreenH = "40a03a";

        /// <summary>
        /// B colors. Bodies use them by name, and BlackB and GrayC also serve as font colors.
        /// </summary>
        public static string WhiteB = "ffffff";
        public static string BlackB = "000000";
        public static string TealB = "edf7f5";
        public static string GreenB = "ecf8f1";
        public static string BlueB = "f5fbfe";
        public static string PurpleB = "f1eafa";
        public static string YellowB = "fffcee";
        public static string OrangeB = "fff4ea";
        public static string RedB = "faeceb";
        public static string GrayB = "C1C1C1";
        public static string GrayC = "787878";
        public static string Gray2 = "E9EADC";


        public static string LightBlueB = "f0ebdf";
        public static string DarkGrayB = "C1C1C1";
        public static string ElementB = "F0F0F0";

        /// <summary>
        /// C colors used mainly by canvases. WhiteC and LinkWaterC hold equal strings, as do BlueC
        /// and NepalC, but each is registered under its own name, so editing one field leaves the
        /// other as it was.
        /// </summary>
        public static string WhiteC = "d3e3f3";
        public static string DarkC = "646464";
        public static string DarkB = "39383d";
        public static string GreenC = "c3e2c6";
        public static string YellowC = "f4ecc5";
        public static string RedC = "e8d8cc";
        public static string BlueC = "92b9c8";
        public static string YellowGreenC = "e2f2c7";

        public static string WhiteRockC = "efebdf";
        public static string LinkWaterC = "d3e3f3";
        public static string SatinLeninC = "e9eadc";
        public static string NepalC = "92b9c8";

        /// <summary>
        /// Typed Colors parsed once during static initialization from literal strings that already
        /// include #. SetDefaults draws on this set, and the skin does not.
        /// </summary>
        public static System.Windows.Media.Color CyanHeader = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#0cc3ef");
        public static System.Windows.Media.Color RoyalBlueHeader = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#5d659d");

        public static System.Windows.Media.Color TealHeader = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#28a745");
        public static System.Windows.Media.Color PurpleHeader2 = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#876cb5");

        public static System.Windows.Media.Color GreenHeader = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#5cb85c");
        public static System.Windows.Media.Color BlueHighlight = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#CDE8FF");
        public static System.Windows.Media.Color BlueHeader = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#33b5e5");
        public static System.Windows.Media.Color GoldenYellowHeader = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#d0a727");
        public static System.Windows.Media.Color CyanGreyHeader = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#67aaba");
        public static System.Windows.Media.Color PurpleHeader = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#428bca");
        public static System.Windows.Media.Color YellowHeader = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#ffbb33");
        public static System.Windows.Media.Color OrangeHeader = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#d79861");
        public static System.Windows.Media.Color RedHeader = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#b71c1c");
        public static System.Windows.Media.Color GrayHeader = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#b0bec5");
        public static System.Windows.Media.Color DarkGrayHeader = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#616d7a");
        public static System.Windows.Media.Color DarkGreenHeader = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#274725");
        public static System.Windows.Media.Color YellowGreenHeader = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#7cb342");

        public static System.Windows.Media.Color BlueHeader2 = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#158CDE");
        public static System.Windows.Media.Color YellowHeader2 = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#0CC3EF");
        public static System.Windows.Media.Color OrangeHeader2 = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#C97F40");

        /// <summary>
        /// Hex strings for the dark header colors, registered under matching names and referenced
        /// by the HDark headers.
        /// </summary>
        public static string TealHDark = "36c3a7";
        public static string GreenHDark = "59933e";
        public static string BlueHDark = "4480b7";
        public static string PurpleHDark = "8857a0";
        public static string YellowHDark = "aa8d56";
        public static string OrangeHDark = "c76c39";
        public static string RedHDark = "a61a1a";

        public static string PeachHDark = "c95a3f";
        public static string CyanHDark = "0cc3ef";
        public static string CyanGrayHDark = "3d8b9e";
        public static string RoyalBlueHDark = "4d5efc";
        public static string LightBlueHDark = "91ccff";

        public static string YellowGoldenHDark = "E6A519";
        public static string LightGrayHDark = "e4e7e8";
        public static string DarkGreenHDark = "179c0f";
        public static string DarkGrayHDark = "748597";

        // BODIES
        // light colors

        public static string TealG = "d0f3ec";
        /// <summary>
        /// Hex strings for the G colors, used by the headers whose names end in G.
        /// </summary>
        public static string GreenG = "edfbed";
        public static string BlueG = "ebf5fb";
        public static string OrangeG = "fff4ed";
        public static string RedG = "fceaea";
        public static string PurpleG = "f7f1fa";
        public static string YellowG = "faf7ee";

        public static string PeachG = "fdf3f3";
        public static string CyanG = "dbf2f8";
        public static string CyanGrayG = "d5edf3";
        public static string RoyalBlueG = "eceeff";
        public static string LightBlueG = "f3f8f9";

        public static string YellowGoldenG = "fbfad5";
        public static string LightGrayG = "f5f8fa";
        public static string DarkGrayG = "f5f8fa";
        public static string DarkGreenG = "d4f8d2";


        //dark body colors
        public static string TealGDark = "37504d";
        /// <summary>
        /// Hex strings for the GDark colors, registered under matching names for the GDark headers.
        /// </summary>
        public static string GreenGDark = "464f4b";
        public static string BlueGDark = "394b5f";
        public static string OrangeGDark = "5a4741";
        public static string RedGDark = "fbfad5";
        public static string PurpleGDark = "45414d";
        public static string YellowGDark = "544f48";
        public static string PeachGDark = "574141";
        public static string CyanGDark = "373a3e";
        public static string CyanGrayGDark = "373a3e";
        public static string RoyalBlueGDark = "373a3e";
        public static string LightBlueGDark = "373a3e";

        public static string YellowGoldenGDark = "544f48";
        public static string LightGrayGDark = "373a3e";
        public static string DarkGrayGDark = "373a3e";
        public static string DarkGreenGDark = "373a3e";


        // OUTER BOX SHAPES
        // light colors
        public static System.Windows.Media.Color WhiteContent = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#ffffff");
        /// <summary>
        /// Fill colors that SetDefaults assigns to the OuterBoxIs properties. DarkContent goes to
        /// OuterBoxDarkDefaultColor.
        /// </summary>
        public static System.Windows.Media.Color DarkContent = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#4c4c4c");
        public static System.Windows.Media.Color TealContent = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#edf7f5");
        public static System.Windows.Media.Color GreenContent = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#ecf8f1");
        public static System.Windows.Media.Color BlueContent = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#f5fbfe");
        public static System.Windows.Media.Color PurpleContent = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#f1eafa");
        public static System.Windows.Media.Color YellowContent = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#fffcee");
        public static System.Windows.Media.Color OrangeContent = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#fff4ea");
        public static System.Windows.Media.Color RedContent = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#faeceb");
        /// <summary>
        /// FromRgb builds an opaque color from explicit channel values instead of parsing a string.
        /// SetDefaults uses WhiteBorder for both the box border and the default port border.
        /// </summary>
        public static System.Windows.Media.Color WhiteBorder = System.Windows.Media.Color.FromRgb(193, 193, 193);
        public static System.Windows.Media.Color ElementBorder = System.Windows.Media.Color.FromRgb(240, 240, 240);

        // TEXTS 
        // light colors
        public static System.Windows.Media.Color WhiteText = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#ffffff");
        /// <summary>
        /// Text colors. SetDefaults gives WhiteText and LightGrayText to the header text properties
        /// and BlackText to the outer box text.
        /// </summary>
        public static System.Windows.Media.Color LightGrayText = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#f6f6f6");
        public static System.Windows.Media.Color BlackText = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#505050");

        // CANVAS BACKGROUNDS
        // light colors
        public static System.Windows.Media.Color WhiteBG = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#f8f8f8");
        /// <summary>
        /// SetDefaults uses WhiteBG for the default and dataflow paper, BlueBG for workflow, and
        /// GrayBG and GreenBG for the two data model papers.
        /// </summary>
        public static System.Windows.Media.Color DarkBG = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#5d5d5d");
        public static System.Windows.Media.Color GreenBG = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#c3e2c6");
        public static System.Windows.Media.Color YellowBG = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#f4ecc5");
        public static System.Windows.Media.Color GrayBG = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#E9EADC");
        public static System.Windows.Media.Color RedBG = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#e8d8cc");
        public static System.Windows.Media.Color BlueBG = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#cee2eb");
        public static System.Windows.Media.Color YellowGreenBG = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#e2f2c7");

        // other canvas backgrounds
        public static System.Windows.Media.Color Dark1BG = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#b2babb");
        public static System.Windows.Media.Color Dark2BG = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#405061");
        public static System.Windows.Media.Color Dark3BG = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#7b7c7d");

        public static string MainFont1 = "Arial";

        #endregion

        /// <summary>
        /// Overwrites every typed Color property of this object with the static defaults. Color is
        /// a struct, so each property receives its own copy, and later changes to a static field do
        /// not reach it. The skin and FlowColorsTextReport are left alone, so calling this again
        /// resets the typed colors without undoing a loaded skin.
        /// </summary>
        public void SetDefaults()
        {
            DefaultPaperColor = WhiteBG;
            DataflowPaperColor = WhiteBG;
            WorkflowPaperColor = BlueBG;
            DataModelPaperColor = GrayBG;
            DataModelVirutalPaperColor = GreenBG;

            // Several node kinds share one header color. Default, profile and resource all take
            // OrangeHeader, and source and workflow action both take GreenHeader.
            HeaderDefaultColor = OrangeHeader;
            HeaderSourceColor = GreenHeader;
            HeaderWorkflowActionColor = GreenHeader;
            HeaderDestinationColor = YellowHeader;
            HeaderSetTransformationColor = PurpleHeader;
            HeaderSingleTransformationColor = BlueHeader;
            HeaderProfileColor = OrangeHeader;
            HeaderResourceColor = OrangeHeader;
            HeaderDefaultTextColor = WhiteText;
            HeaderSharedTextColor = LightGrayText;

            // Source, set processor and default boxes all share WhiteContent. Only
            // OuterBoxDarkDefaultColor uses DarkContent.
            OuterBoxIsContextOrSingletonColor = BlueContent;
            OuterBoxIsLoopColor = PurpleContent;
            OuterBoxIsSourceColor = WhiteContent;
            OuterBoxIsSubflowInputActionColor = GreenContent;
            OuterBoxIsDetachedColor = YellowContent;
            OuterBoxIsSingleProcessor = TealContent;
            OuterBoxIsSetProcessor = WhiteContent;
            OuterBoxIsWorkflowTask = GreenContent;
            OuterBoxDefaultColor = WhiteContent;
            OuterBoxDarkDefaultColor = DarkContent;
            OuterBoxDefaultBorderColor = WhiteBorder;
            OuterBoxDefaultTextColor = BlackText;

            // The droppable port border reuses GreenHeader, so it matches the source header color.
            DefaultPortBorderColor = WhiteBorder;
            DroppablePortBorderColor = GreenHeader;

            DefaultLinkColor = System.Windows.Media.Colors.LightSkyBlue;
            AltLinkColor = System.Windows.Media.Colors.DarkCyan;

            DataModelHeaderFactColor = OrangeHeader2;
            DataModelHeaderDimensionColor = BlueHeader2;
            DataModelHeaderAggregateColor = GoldenYellowHeader;
            DataModelHeaderDateDisect = CyanGreyHeader;

            // The transaction header and the default data model header come from two different
            // fields, PurpleHeader and PurpleHeader2.
            DataModelHeaderMasterColor = RedHeader;
            DataModelHeaderTransactionColor = PurpleHeader;
            DataModelHeaderDefaultColor = PurpleHeader2;
            DataModelHeaderDateDimensionColor = CyanHeader;
            DataModelHeaderDvSatelliteColor = YellowHeader;
            DataModelHeaderDvHubColor = BlueHeader;
            DataModelHeaderPitColor = DarkGrayHeader;
            DataModelHeaderEffectivitySatelliteColor = System.Windows.Media.Colors.DarkOrange;
            DataModelHeaderStatusTrackingSatellite = DarkGreenHeader;
            DataModelHeaderDvBridgeColor = RoyalBlueHeader;
            DataModelHeaderDvLinkColor = YellowGreenHeader;

            NodeHighlightColor = BlueHighlight;
        }

        /// <summary>
        /// Multiplies each RGB channel by 1.25, limits the result to 0–255 and keeps alpha
        /// unchanged. For example, R=200 gives 250, R=220 gives 275 which is clamped to 255, and a
        /// channel of 0 stays 0.
        /// </summary>
        public static System.Windows.Media.Color GenerateDarkerColor(System.Windows.Media.Color color)
        {
            // The int cast truncates the float product before clamping, so 201 * 1.25 = 251.25
            // becomes 251. The clamp covers channels of 205 and up, whose products exceed 255;
            // without it, 256 would wrap to 0 in the byte cast.
            return System.Windows.Media.Color.FromArgb(color.A,
                (byte)Clamp((int)(color.R * 1.25f), 0, 255),
                (byte)Clamp((int)(color.G * 1.25f), 0, 255),
                (byte)Clamp((int)(color.B * 1.25f), 0, 255));
        }

        /// <summary>
        /// Multiplies each RGB channel by 0.75 and keeps alpha unchanged. No clamp is needed,
        /// because the largest product, 255 * 0.75 = 191.25, truncates to 191 in the byte cast. For
        /// example, R=200 gives 150 and R=3 gives 2.
        /// </summary>
        public static System.Windows.Media.Color GenerateLighterColor(System.Windows.Media.Color color)
        {
            return System.Windows.Media.Color.FromArgb(color.A, (byte)(color.R * .75f), (byte)(color.G * .75f), (byte)(color.B * .75f));
        }

        /// <summary>
        /// Returns the nearer bound when value lies outside the range and the value itself
        /// otherwise. For example, Clamp(275, 0, 255) gives 255 and Clamp(-5, 0, 255) gives 0.
        /// </summary>
        private static int Clamp(int value, int inclusiveMinimum, int inclusiveMaximum)
        {
            // The minimum is checked first, so if a caller passed a minimum larger than the
            // maximum, a value below the minimum would return the minimum.
            if (value < inclusiveMinimum)
            {
                return inclusiveMinimum;
            }
            if (value > inclusiveMaximum)
            {
                return inclusiveMaximum;
            }
            return value;
        }
    }
}
