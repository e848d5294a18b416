/*
 * Defines the catalogue of dataflow templates. Each concrete class sets, in its constructor, how
 * the template presents itself (Name, Descriptor, Image, Category and, for some, GroupCategory,
 * TemplateType, IsStateless and IsDefaultExpanded). Each one also overrides GetEditorPages to list
 * the wizard page types that configure it. Abstract bases such as DataflowTemplateDestination,
 * DataflowTemplateMap, DataflowTemplateEmpty and DataflowTemplateErp supply shared defaults. A
 * base constructor runs before the derived one, so any property a subclass assigns replaces the
 * base value, while context commands the base added stay and the subclass adds its own after them.
 * GetEditorPages allocates a new Type array on every call, so callers may change the returned
 * array without affecting the template or other callers.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Parser for delimited text. It keeps the defaults of DataflowTemplateParserBase and adds
    /// FlowCommandBuildLayoutDelimited to ContextCommandTypes, after anything the base constructor
    /// already put there.
    /// </summary>
    public class DataflowTemplateDelimitedParser : DataflowTemplateParserBase
    {
        public DataflowTemplateDelimitedParser()
        {
            Name = "DelimitedParser";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.DelimitedParser;
            Image = Selmerel.WindowsControls.IconManager.GetImage("DelimitedParser");
            ContextCommandTypes.Add(new Selmerel.TransferControls.FlowCommandBuildLayoutDelimited());
        }

        /// <summary>
        /// The delimited options page comes before the shared WizardPageLayoutEditorWPF. Most
        /// file-based templates below use this same two-page shape, and only the first page
        /// changes.
        /// </summary>
        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageDelimitedParserOptionsWPF),
                typeof(Transfer.Wizards.WizardPageLayoutEditorWPF),
            };
        }
    }

    /// <summary>
    /// Set transformation that is marked stateless. Unlike most templates here, it also supplies
    /// its own tree renderer through GetRenderer.
    /// </summary>
    public class DataflowTemplateDenormalizeTransformation : DataflowTemplateSetTransformation
    {
        public DataflowTemplateDenormalizeTransformation()
        {
            Name = "Denormalize";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.Denormalize;
            Image = Selmerel.WindowsControls.IconManager.GetImage("Denormalize");
            IsStateless = true;
        }

        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageLayoutEditorWPF),
                typeof(Transfer.Wizards.WizardPageManyToOneWPF),
            };
        }

        /// <summary>
        /// Builds a new MutliGroupTreeRenderer for the given itemData on each call. Nothing is
        /// cached on the template, so one template instance can serve any number of flow items.
        /// </summary>
        public override Selmerel.Transfer.ITreeRenderer GetRenderer(Selmerel.Transfer.IFlowItemData itemData)
        {
            return new Selmerel.TransferControls.MutliGroupTreeRenderer(itemData);
        }
    }

    /// <summary>
    /// Avro destination. The AvroFileSource icon replaces the generic image set by the
    /// DataflowTemplateDestination constructor, and the template is grouped under TagGroup.File, as
    /// the delimited and Parquet destinations are.
    /// </summary>
    public class DataflowTemplateDestAvro : DataflowTemplateDestination
    {
        public DataflowTemplateDestAvro()
        {
            Name = "AvroDest";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.AvroDest;
            Image = Selmerel.WindowsControls.IconManager.GetImage("AvroFileSource");
            GroupCategory = Selmerel.Localization.TagGroup.File;
        }

        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageFileAvroDestinationWPF),
                typeof(Transfer.Wizards.WizardPageLayoutEditorWPF),
            };
        }
    }

    /// <summary>
    /// Abstract base for most destination templates. It fixes Category to Destinations and
    /// TemplateType to CustomDestination, sets a generic image and adds the MarkSingleton command.
    /// Derived constructors run afterwards and may reassign Category or Image, as the EDI, DvLoad
    /// and FactLoad templates do.
    /// </summary>
    public abstract class DataflowTemplateDestination : DataflowTemplateWithMeta
    {
        protected DataflowTemplateDestination()
        {
            Category = Selmerel.Localization.Localizable.TemplateCategories.Destinations;
            TemplateType = Selmerel.Transfer.FlowActionTemplateType.CustomDestination;
            Image = Selmerel.WindowsControls.IconManager.GetImage("BatchNew16.Image");
            // A one-element collection expression passed to AddRange. Subclasses that call Add
            // later in their own constructors run after this line, so their commands are added
            // alongside MarkSingleton rather than in place of it.
            ContextCommandTypes.AddRange([new Selmerel.TransferControls.FlowCommandMarkSingleton()]);
        }
    }

    /// <summary>
    /// Database table destination, grouped under TagGroup.Database and marked stateless. It offers
    /// three pages: connection, table pick and layout.
    /// </summary>
    public class DataflowTemplateDestinationDatabase : DataflowTemplateDestination
    {
        public DataflowTemplateDestinationDatabase()
        {
            Name = "DatabaseDest";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.DatabaseDest;
            Image = Selmerel.WindowsControls.IconManager.GetImage("DBTableSource");
            GroupCategory = Selmerel.Localization.TagGroup.Database;
            IsStateless = true;
        }

        public override Type[] GetEditorPages()
        {

            // The first page type comes from the Selmerel.DataTransfer.Wizards namespace.
            // SQLStatementDestination, DBLookup2 and DvLoad instead use
            // WizardpageDataflowDbInfoAndSharedConnectionWPF from Transfer.Wizards, which is a
            // differently cased name.
            return new Type[] {
                typeof(Selmerel.DataTransfer.Wizards.WizardPageDataflowDbInfoAndSharedConnectionWPF),
                typeof(Transfer.Wizards.WizardPageDataflowPickTableDbWriterWPF),
                typeof(Transfer.Wizards.WizardPageLayoutEditorWPF),
            };
        }
    }

    /// <summary>
    /// Delimited file destination, grouped under TagGroup.File and paired with the generic layout
    /// editor page.
    /// </summary>
    public class DataflowTemplateDestinationDelimited : DataflowTemplateDestination
    {
        public DataflowTemplateDestinationDelimited()
        {
            Name = "DelimitedDest";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.DelimitedDest;
            Image = Selmerel.WindowsControls.IconManager.GetImage("DelimitedFileSource");
            GroupCategory = Selmerel.Localization.TagGroup.File;
        }

        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageFileDelimitedDestinationWPF),
                typeof(Transfer.Wizards.WizardPageLayoutEditorWPF),
            };
        }
    }

    /// <summary>
    /// EDI file destination. It reassigns Category from Destinations to Edi, so it appears next to
    /// EdiBuilder and EDIParser, yet TemplateType stays CustomDestination from the base.
    /// </summary>
    public class DataflowTemplateDestinationEdiFile : DataflowTemplateDestination
    {
        public DataflowTemplateDestinationEdiFile()
        {
            Name = "EdiDestinationFile";
            Category = Selmerel.Localization.Localizable.TemplateCategories.Edi;
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.EdiDestinationFile;
            Image = Selmerel.WindowsControls.IconManager.GetImage("EDI");
            // After this line the template carries both MarkSingleton, from the base constructor,
            // and FlowCommandEditPartnerProfile. EdiBuilder and EDIParser add the same
            // partner-profile command.
            ContextCommandTypes.Add(new Selmerel.TransferControls.FlowCommandEditPartnerProfile());
        }

        /// <summary>
        /// A single page and no layout editor, unlike the other file destinations.
        /// </summary>
        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageEdiDocumentDestinationWPF),
            };
        }
    }

    /// <summary>
    /// Excel destination. No GroupCategory is assigned here, unlike the Avro, delimited and Parquet
    /// destinations, which set TagGroup.File.
    /// </summary>
    public class DataflowTemplateDestinationExcel : DataflowTemplateDestination
    {
        public DataflowTemplateDestinationExcel()
        {
            Name = "ExcelDest";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.ExcelDest;
            Image = Selmerel.WindowsControls.IconManager.GetImage("Document_Excel");
        }

        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageFileExcelDestinationWPF),
                typeof(Transfer.Wizards.WizardPageLayoutEditorWPF),
            };
        }
    }

    /// <summary>
    /// Fixed-length file destination. It uses the same FixedLengthFileSource icon as
    /// FixedLengthBuilder and FixedLengthParser, and, like Excel, sets no GroupCategory.
    /// </summary>
    public class DataflowTemplateDestinationFixed : DataflowTemplateDestination
    {
        public DataflowTemplateDestinationFixed()
        {
            Name = "FixedDest";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.FixedDest;
            Image = Selmerel.WindowsControls.IconManager.GetImage("FixedLengthFileSource");
        }

        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageFileFixedLengthDestinationWPF),
                typeof(Transfer.Wizards.WizardPageLayoutEditorWPF),
            };
        }
    }

    /// <summary>
    /// JSON destination. Its second page is the JSON-specific WizardPageJsonDestinationLayoutWPF
    /// rather than the generic layout editor.
    /// </summary>
    public class DataflowTemplateDestinationJson : DataflowTemplateDestination
    {
        public DataflowTemplateDestinationJson()
        {
            Name = "JsonDestination";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.JsonDestination;
            Image = Selmerel.WindowsControls.IconManager.GetImage("Document_JSON");
        }

        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageFileJsonDestinationWPF),
                typeof(Transfer.Wizards.WizardPageJsonDestinationLayoutWPF)
            };
        }
    }

    /// <summary>
    /// Message queue destination configured through a single page. It has no separate layout page.
    /// </summary>
    public class DataflowTemplateDestinationMessageQueue : DataflowTemplateDestination
    {
        public DataflowTemplateDestinationMessageQueue()
        {
            Name = "MQDest";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.MQDest;
            Image = Selmerel.WindowsControls.IconManager.GetImage("MessageQueueDestination");
        }

        public override Type[] GetEditorPages()
        {
            return new Type[]
            {
                typeof(Transfer.Wizards.WizardPageDestinationMQWPF),
            };
        }
    }

    /// <summary>
    /// MongoDB destination that also turns off default expansion.
    /// </summary>
    public class DataflowTemplateDestinationMongoDb : DataflowTemplateDestination
    {
        public DataflowTemplateDestinationMongoDb()
        {
            // Category and TemplateType receive the same values the DataflowTemplateDestination
            // constructor already assigned, so the template stays under Destinations as a
            // CustomDestination.
            Category = Selmerel.Localization.Localizable.TemplateCategories.Destinations;
            Name = "MongoDbDest";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.MongoDbDest;
            IsDefaultExpanded = false;
            TemplateType = Selmerel.Transfer.FlowActionTemplateType.CustomDestination;
            Image = Selmerel.WindowsControls.IconManager.GetImage("MongoDb");
        }

        /// <summary>
        /// Returns true unconditionally, whatever the base property would return.
        /// </summary>
        public override bool ShowInToolbox => true;

        /// <summary>
        /// Three pages: connection first, then collection pick, then the MongoDB-specific layout
        /// page in place of the generic layout editor.
        /// </summary>
        public override Type[] GetEditorPages()
        {
            return new Type[]
            {
                typeof(Transfer.Wizards.WizardPageMongoConnectionWPF),
                typeof(Transfer.Wizards.WizardPagePickCollectionMongoDbWriterWPF),
                typeof(Transfer.Wizards.WizardPageMongoLayoutWPF)
            };
        }
    }

    /// <summary>
    /// Parquet destination with its own icon, grouped under TagGroup.File.
    /// </summary>
    public class DataflowTemplateDestinationParquet : DataflowTemplateDestination
    {
        public DataflowTemplateDestinationParquet()
        {
            Name = "ParquetDest";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.ParquetDest;
            Image = Selmerel.WindowsControls.IconManager.GetImage("ParquetFileSource");
            GroupCategory = Selmerel.Localization.TagGroup.File;
        }

        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageFileParquetDestinationWPF),
                typeof(Transfer.Wizards.WizardPageLayoutEditorWPF),
            };
        }
    }

    /// <summary>
    /// SQL statement destination, marked stateless. Its two pages are connection then query, with
    /// no layout editor page.
    /// </summary>
    public class DataflowTemplateDestinationSqlQuery : DataflowTemplateDestination
    {
        public DataflowTemplateDestinationSqlQuery()
        {
            Name = "SQLStatementDestination";
            Descriptor =  Selmerel.Localization.Localizable.FlowTemplates.SQLQueryDestination;
            Image = Selmerel.WindowsControls.IconManager.GetImage("sql"); 
            IsStateless = true;
        }

        public override Type[] GetEditorPages()
        {

            return new Type[]
            {
                typeof(Transfer.Wizards.WizardpageDataflowDbInfoAndSharedConnectionWPF),
                typeof(Transfer.Wizards.WizardPageSqlQueryDestinationWPF),
            };
        }
    }

    /// <summary>
    /// XML destination. Its second page is the XML-specific WizardPageLayoutXmlWPF.
    /// </summary>
    public class DataflowTemplateDestinationXml : DataflowTemplateDestination
    {
        public DataflowTemplateDestinationXml()
        {
            Name = "XmlDest";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.XmlDest;
            Image = Selmerel.WindowsControls.IconManager.GetImage("Document_XML");
        }

        public override Type[] GetEditorPages()
        {
            return new Type[] { typeof(Transfer.Wizards.WizardPageFileXmlDestinationDataflowWPF), typeof(Transfer.Wizards.WizardPageLayoutXmlWPF) };
        }
    }

    /// <summary>
    /// Dimension lookup built on DataflowTemplateMap. It inherits TemplateType CustomMap and
    /// IsStateless true, but moves into the DataWarehouse category and group. Its Name is the
    /// literal "DBLookup2", which does not follow the class name, so search for that string when
    /// tracing it.
    /// </summary>
    public class DataflowTemplateDimLookup : DataflowTemplateMap
    {
        public DataflowTemplateDimLookup()
        {
            Name = "DBLookup2";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.DimLookup;
            Category = Selmerel.Localization.Localizable.TemplateCategories.DataWarehouse;
            GroupCategory = Selmerel.Localization.TagGroup.DataWarehouse;
            Image = Selmerel.WindowsControls.IconManager.GetImage("MultiColumnLookup16");
            // Overrides the IsDefaultExpanded value of true that DataflowTemplateMap set.
            IsDefaultExpanded = false;
            ContextCommandTypes.Add(new Selmerel.TransferControls.FlowCommandMarkDetached());
        }

        /// <summary>
        /// The lookup has the longest page list in this file, five pages: connection, lookup
        /// definition, layout, then the cache and option pages. WizardPageLookupOptionsWPF is
        /// shared with FileLookup.
        /// </summary>
        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardpageDataflowDbInfoAndSharedConnectionWPF),
                typeof(Transfer.Wizards.WizardPageMapDbLookup2WPF),
                typeof(Transfer.Wizards.WizardPageLayoutEditorWPF),
                typeof(Transfer.Wizards.WizardPageLookupCacheWPF),
                typeof(Transfer.Wizards.WizardPageLookupOptionsWPF),
            };
        }
    }

    /// <summary>
    /// Distinct set transformation, marked stateless. It shows the layout editor first and the
    /// distinct-settings page second.
    /// </summary>
    public class DataflowTemplateDistinctTransformation : DataflowTemplateSetTransformation
    {
        public DataflowTemplateDistinctTransformation()
        {
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.Distinct;
            Name = "Distinct";
            Image = Selmerel.WindowsControls.IconManager.GetImage("Distinct");
            IsStateless = true;
        }

        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageLayoutEditorWPF),
                typeof(Transfer.Wizards.WizardPageDistinctWPF),
            };
        }
    }

    /// <summary>
    /// Visualization named "Histogram". Its image key comes from Localizable.Images instead of a
    /// string literal.
    /// </summary>
    public class DataflowTemplateDistributionPlots : DataflowTemplateVisualization
    {
        public DataflowTemplateDistributionPlots()
        {
            Name = "Histogram";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.Histogram;
            Image = Selmerel.WindowsControls.IconManager.GetImage(Selmerel.Localization.Localizable.Images.Histogram);
        }

        /// <summary>
        /// Three of these four pages also appear in DataflowTemplateLineCharts. Only the second
        /// page, which configures distribution plots, differs.
        /// </summary>
        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageAnalyticsLayoutWPF),
                typeof(Transfer.Wizards.WizardPageDistributionPlotsWPF),
                typeof(Transfer.Wizards.WizardPageVisualizationPlotLabelsWPF),
                typeof(Transfer.Wizards.WizardPageVisualizationPlotsGeneralOptionsWPF),
            };
        }
    }

    /// <summary>
    /// Document metadata transformation. It does not set IsStateless, so it keeps whatever
    /// DataflowTemplateSetTransformation gives, unlike Filter, Join and Distinct. It has a single
    /// page.
    /// </summary>
    public class DataflowTemplateDocumentMetadataTransformation : DataflowTemplateSetTransformation
    {
        public DataflowTemplateDocumentMetadataTransformation()
        {
            Name = "DocumentMetadata";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.DocumentMetadata;
            Image = Selmerel.WindowsControls.IconManager.GetImage("DocumentMetadata");
        }

        public override Type[] GetEditorPages()
        {
            return new Type[] {

                typeof(Transfer.Wizards.WizardPageDocumentMetadataWPF),
            };
        }
    }

    /// <summary>
    /// Data-vault style table load. It is a destination, but its Category and GroupCategory are
    /// reassigned to DataWarehouse, and it is marked stateless.
    /// </summary>
    public class DataflowTemplateDvTableLoad : DataflowTemplateDestination
    {
        public DataflowTemplateDvTableLoad()
        {
            Name = "DvLoad";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.DvTableLoad;
            Image = Selmerel.WindowsControls.IconManager.GetImage("DataBaseTableDestination");
            GroupCategory = Selmerel.Localization.TagGroup.DataWarehouse;
            Category = Selmerel.Localization.Localizable.TemplateCategories.DataWarehouse;
            IsStateless = true;
        }

        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardpageDataflowDbInfoAndSharedConnectionWPF),
                typeof(Transfer.Wizards.WizardPageDataflowPickDvTableWPF),
                typeof(Transfer.Wizards.WizardPageLayoutEditorWPF),
            };
        }
    }

    /// <summary>
    /// Destination that derives directly from FlowActionTemplateBaseBuiltIn rather than
    /// DataflowTemplateDestination. For that reason it sets Category and TemplateType itself, and
    /// the DataflowTemplateDestination constructor, with its MarkSingleton command and Destinations
    /// category, never runs for it.
    /// </summary>
    public class DataflowTemplateDynGpDestination : Selmerel.Transfer.FlowActionTemplateBaseBuiltIn
    {
        public DataflowTemplateDynGpDestination()
        {
            Category = Selmerel.Localization.Localizable.TemplateCategories.DynGp;
            Name = "DynGpDest";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.DynGpDest;
            IsDefaultExpanded = true;
            TemplateType = Selmerel.Transfer.FlowActionTemplateType.CustomDestination;
            Image = Selmerel.WindowsControls.IconManager.GetImage("MicrosoftDynamics");
        }

        /// <summary>
        /// Only the shared connection page is returned.
        /// </summary>
        public override Type[] GetEditorPages()
        {
            return new Type[]
            {
                typeof(Transfer.Wizards.WizardpageDataflowDbInfoAndSharedConnectionWPF),
            };
        }
    }

    /// <summary>
    /// EDI builder built on the parser base. Its Category is reassigned to Edi, and it adds the
    /// partner-profile command.
    /// </summary>
    public class DataflowTemplateEdiBuilder : DataflowTemplateParserBase
    {
        public DataflowTemplateEdiBuilder()
        {
            Name = "EdiBuilder";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.EdiBuilder;
            Category = Selmerel.Localization.Localizable.TemplateCategories.Edi;
            Image = Selmerel.WindowsControls.IconManager.GetImage("EDI");
            ContextCommandTypes.Add(new Selmerel.TransferControls.FlowCommandEditPartnerProfile());
        }

        /// <summary>
        /// Its second page is the inbound metadata filter, whereas EDIParser pairs its page with
        /// the outbound filter.
        /// </summary>
        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageEdiBuilderWPF),
                typeof(Transfer.Wizards.WizardPageMetaFilterInboundWPF),
            };
        }
    }

    /// <summary>
    /// EDI parser. Apart from Name, Descriptor and pages, it is set up the same way as EdiBuilder.
    /// </summary>
    public class DataflowTemplateEdiParser : DataflowTemplateParserBase
    {
        public DataflowTemplateEdiParser()
        {
            Name = "EDIParser";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.EdiParser;
            Category = Selmerel.Localization.Localizable.TemplateCategories.Edi;
            Image = Selmerel.WindowsControls.IconManager.GetImage("EDI");
            ContextCommandTypes.Add(new Selmerel.TransferControls.FlowCommandEditPartnerProfile());
        }

        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageEdiParserWPF),
                typeof(Transfer.Wizards.WizardPageMetaFilterOutboundWPF),
            };
        }
    }

    /// <summary>
    /// Abstract base for templates that start as custom sources. It sets Category Sources and
    /// TemplateType CustomSource.
    /// </summary>
    public abstract class DataflowTemplateEmpty : DataflowTemplateWithMeta
    {
        protected DataflowTemplateEmpty()
        {
            Category = Selmerel.Localization.Localizable.TemplateCategories.Sources;
            Image = Selmerel.WindowsControls.IconManager.GetImage("BatchNew16.Image");
            TemplateType = Selmerel.Transfer.FlowActionTemplateType.CustomSource;

            // All six mark commands are added in one AddRange, in the order listed. This gives
            // such templates the widest set of context commands in this file.
            ContextCommandTypes.AddRange([
                new Selmerel.TransferControls.FlowCommandMarkSource(),
                new Selmerel.TransferControls.FlowCommandMarkTransformation(),
                new Selmerel.TransferControls.FlowCommandMarkSingleton(),
                new Selmerel.TransferControls.FlowCommandMarkWorkflowSingleton(),
                new Selmerel.TransferControls.FlowCommandMarkLoop(),
                new Selmerel.TransferControls.FlowCommandMarkSubflowInput()]);
        }
    }

    /// <summary>
    /// Abstract base for ERP templates. It fixes Category Erp and TemplateType ErpTemplate and adds
    /// no context commands.
    /// </summary>
    public abstract class DataflowTemplateErp : DataflowTemplateWithMeta
    {
        protected DataflowTemplateErp()
        {
            Category = Selmerel.Localization.Localizable.TemplateCategories.Erp;
            Image = Selmerel.WindowsControls.IconManager.GetImage("BatchNew16.Image");
            TemplateType = Selmerel.Transfer.FlowActionTemplateType.ErpTemplate;
        }
    }

    /// <summary>
    /// Shared ERP connection resource. Its TemplateType SharedErpConnection replaces whatever
    /// DataflowTemplateResource assigned, and it is edited through a single connection page.
    /// </summary>
    public class DataflowTemplateErpSharedConnection : DataflowTemplateResource
    {
        public DataflowTemplateErpSharedConnection()
        {
            Name = "SharedErpConnection";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.SharedSapConnection;
            Image = Selmerel.WindowsControls.IconManager.GetImage(Selmerel.Localization.Localizable.Images.SapErpConnection);
            TemplateType = Selmerel.Transfer.FlowActionTemplateType.SharedErpConnection;
        }

        public override Type[] GetEditorPages()
        {
            return new Type[] { typeof(Transfer.Wizards.WizardPageErpConnectionWPF) };
        }
    }

    /// <summary>
    /// Expression map. It inherits CustomMap, stateless and expanded-by-default from
    /// DataflowTemplateMap and adds the MarkDetached command.
    /// </summary>
    public class DataflowTemplateExpressionMap : DataflowTemplateMap
    {
        public DataflowTemplateExpressionMap()
        {
            Name = "Expression";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.Expression;
            Image = Selmerel.WindowsControls.IconManager.GetImage("Expression");
            ContextCommandTypes.Add(new Selmerel.TransferControls.FlowCommandMarkDetached());
        }

        public override Type[] GetEditorPages()
        {
            // Only the generic layout editor page is returned.
            return new Type[] { typeof(Transfer.Wizards.WizardPageLayoutEditorWPF)};
        }
    }

    /// <summary>
    /// Fact table load. It is a destination placed in the DataWarehouse category and group, and it
    /// is marked stateless.
    /// </summary>
    public class DataflowTemplateFactTableLoad : DataflowTemplateDestination
    {
        public DataflowTemplateFactTableLoad()
        {
            Name = "FactLoad";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.FactTableLoad;
            Image = Selmerel.WindowsControls.IconManager.GetImage(Selmerel.Localization.Localizable.Images.DataModelFact);
            GroupCategory = Selmerel.Localization.TagGroup.DataWarehouse;
            Category = Selmerel.Localization.Localizable.TemplateCategories.DataWarehouse;
            IsStateless = true;
        }

        public override Type[] GetEditorPages()
        {

            // The page types are mixed. The connection page is the Adm variant, and the last page
            // type lives in the Transfer namespace rather than Transfer.Wizards.
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageDataflowAdmDbInfoAndSharedConnectionWPF),
                typeof(Transfer.Wizards.WizardpageDataflowPickTableFactWPF),
                typeof(Transfer.Wizards.WizardPageFactLoadLayoutEditorWPF),
                typeof(Transfer.WizardPageDataFlowSelectAggregateForFactWPF),
            };
        }
    }

    /// <summary>
    /// Field profile built on DataflowTemplateProfileBase. Its constructor sets TemplateType to
    /// ErpTemplate and expands the template by default.
    /// </summary>
    public class DataflowTemplateFieldProfile : DataflowTemplateProfileBase
    {
        public DataflowTemplateFieldProfile()
        {
            TemplateType = Selmerel.Transfer.FlowActionTemplateType.ErpTemplate; 
            Image = Selmerel.WindowsControls.IconManager.GetImage("FieldProfile");
            IsDefaultExpanded = true;
            Name = "FieldProfile";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.FieldProfile;
        }

        public override Type[] GetEditorPages()
        {
            return new Type[]
            {
                typeof(Transfer.Wizards.WizardPageLayoutEditorWPF),
                typeof(Transfer.Wizards.WizardPageFieldProfileWPF),
            };
        }
    }


    /// <summary>
    /// File-based lookup map, expanded by default, with the MarkDetached command added like the
    /// other lookups.
    /// </summary>
    public class DataflowTemplateFileLookupMap : DataflowTemplateMap
    {
        public DataflowTemplateFileLookupMap()
        {
            Name = "FileLookup";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.FileLookup;
            Image = Selmerel.WindowsControls.IconManager.GetImage("FileLookup");
            IsDefaultExpanded = true;
            ContextCommandTypes.Add(new Selmerel.TransferControls.FlowCommandMarkDetached());
        }

        public override Type[] GetEditorPages()
        {
            // Four pages: the file lookup and its details, then layout, then the lookup options
            // page shared with DBLookup2.
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageMapFileLookupWPF), 
                typeof(Transfer.Wizards.WizardPageMapFileLookupDetailsWPF),
                typeof(Transfer.Wizards.WizardPageLayoutEditorWPF),
                typeof(Transfer.Wizards.WizardPageLookupOptionsWPF)
            };
        }
    }

    /// <summary>
    /// File reader source. It assigns TemplateType CustomSource explicitly and uses a report-model
    /// image key from Localizable.Images.
    /// </summary>
    public class DataflowTemplateFileReader : DataflowTemplateSource
    {
        public DataflowTemplateFileReader()
        {
            Name = "FileReader";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.FileReader;
            Image = Selmerel.WindowsControls.IconManager.GetImage(Selmerel.Localization.Localizable.Images.ReportModelFile);
            TemplateType = Selmerel.Transfer.FlowActionTemplateType.CustomSource;
        }

        public override Type[] GetEditorPages()
        {
            return new Type[]
            {
                typeof(Transfer.Wizards.WizardPageFileReaderWpf),
            };
        }
    }

    /// <summary>
    /// Filter set transformation, marked stateless. It shows the layout editor before the filter
    /// page.
    /// </summary>
    public class DataflowTemplateFilter : DataflowTemplateSetTransformation
    {
        public DataflowTemplateFilter()
        {
            Name = "Filter";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.Filter;
            Image = Selmerel.WindowsControls.IconManager.GetImage("Filter");
            IsStateless = true;
        }

        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageLayoutEditorWPF),
                typeof(Transfer.Wizards.WizardPageFilterWPF),
            };
        }
    }

    /// <summary>
    /// Fixed-length builder. It shares the icon and layout page with FixedLengthParser, but its
    /// first page is the serializer options page rather than the parser options page.
    /// </summary>
    public class DataflowTemplateFixedLengthBuilder : DataflowTemplateParserBase
    {
        public DataflowTemplateFixedLengthBuilder()
        {
            Name = "FixedLengthBuilder";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.FixedLengthBuilder;
            Image = Selmerel.WindowsControls.IconManager.GetImage("FixedLengthFileSource");
        }

        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageFixedSerializerOptionsWPF),
                typeof(Transfer.Wizards.WizardPageLayoutEditorWPF),
            };
        }
    }

    /// <summary>
    /// Fixed-length parser. Its parser options page comes before the layout editor.
    /// </summary>
    public class DataflowTemplateFixedLengthParser : DataflowTemplateParserBase
    {
        public DataflowTemplateFixedLengthParser()
        {
            Name = "FixedLengthParser";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.FixedLengthParser;
            Image = Selmerel.WindowsControls.IconManager.GetImage("FixedLengthFileSource");
        }

        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageFixedParserOptionsWPF),
                typeof(Transfer.Wizards.WizardPageLayoutEditorWPF),
            };
        }
    }

    /// <summary>
    /// Function map. It sets IsDoubleTree to false and keeps IsDefaultExpanded true, matching the
    /// value DataflowTemplateMap already set.
    /// </summary>
    public class DataflowTemplateFunctionMap : DataflowTemplateMap
    {
        public DataflowTemplateFunctionMap()
        {
            Name = "Function";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.Function;
            IsDoubleTree = false;
            IsDefaultExpanded = true;
            Image = Selmerel.WindowsControls.IconManager.GetImage("Function");
        }

        /// <summary>
        /// A single function page and no layout editor.
        /// </summary>
        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageMapFucntionWPF),
            };
        }
    }

    /// <summary>
    /// HTML table builder set transformation. Its image key comes from Localizable.Images, and
    /// IsStateless is left to the base class.
    /// </summary>
    public class DataflowTemplateHTML : DataflowTemplateSetTransformation
    {
        public DataflowTemplateHTML()
        {
            Name = "HTMLBuilder";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.HTMLTableTransformation;
            Image = Selmerel.WindowsControls.IconManager.GetImage(Selmerel.Localization.Localizable.Images.HtmlTransformation);
        }

        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageLayoutEditorWPF),
                typeof(Selmerel.DataTransfer.Wizards.WizardPageHTMLTableWPF),
            };
        }
    }

    /// <summary>
    /// Join set transformation, marked stateless. It shows the layout editor, then the join page.
    /// </summary>
    public class DataflowTemplateJoin : DataflowTemplateSetTransformation
    {
        public DataflowTemplateJoin()
        {
            Name = "Join";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.Join;
            Image = Selmerel.WindowsControls.IconManager.GetImage("Join");
            IsStateless = true;
        }


        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageLayoutEditorWPF),
                typeof(Transfer.Wizards.WizardPageJoinWPF),
            };
        }
    }

    /// <summary>
    /// JSON builder. It returns the same single WizardPageJsonParserLayoutWPF page as JsonParser,
    /// so the two differ here only by Name and Descriptor.
    /// </summary>
    public class DataflowTemplateJsonBuilder : DataflowTemplateParserBase
    {
        public DataflowTemplateJsonBuilder()
        {
            Name = "JsonBuilder";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.JsonBuilder;
            Image = Selmerel.WindowsControls.IconManager.GetImage("Document_JSON");
        }

        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageJsonParserLayoutWPF),
            };
        }
    }

    /// <summary>
    /// JSON parser that shares its icon and page with JsonBuilder.
    /// </summary>
    public class DataflowTemplateJsonParser : DataflowTemplateParserBase
    {
        public DataflowTemplateJsonParser()
        {
            Name = "JsonParser";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.JsonParser;
            Image = Selmerel.WindowsControls.IconManager.GetImage("Document_JSON");
        }

        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageJsonParserLayoutWPF),
            };
        }
    }

    /// <summary>
    /// Key map. It inherits the map defaults and edits its settings through a property grid page
    /// before the layout editor.
    /// </summary>
    public class DataflowTemplateKeyMap : DataflowTemplateMap
    {
        public DataflowTemplateKeyMap()
        {
            Name = "KeyMap";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.KeyMap;
            Image = Selmerel.WindowsControls.IconManager.GetImage("KeyMap");
        }

        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPagePropertyGridWPF),
                typeof(Transfer.Wizards.WizardPageLayoutEditorWPF),
            };    
        }
    }

    /// <summary>
    /// Line chart built on DataflowTemplateBasicPlots. It uses the same analytics layout, label and
    /// general-options pages as the histogram.
    /// </summary>
    public class DataflowTemplateLineCharts : DataflowTemplateBasicPlots
    {
        public DataflowTemplateLineCharts()
        {
            Name = "LineChart";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.Linecharts;
            Image = Selmerel.WindowsControls.IconManager.GetImage(Selmerel.Localization.Localizable.Images.Line);
        }

        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageAnalyticsLayoutWPF),
                typeof(Transfer.Wizards.WizardPageBasicPlotsWPF),
                typeof(Transfer.Wizards.WizardPageVisualizationPlotLabelsWPF),
                typeof(Transfer.Wizards.WizardPageVisualizationPlotsGeneralOptionsWPF),
            };
        }
    }

    /// <summary>
    /// Abstract base for map templates. Every map here inherits Transformations, CustomMap, default
    /// expansion and IsStateless true from it, and none of them assigns IsStateless again.
    /// </summary>
    public abstract class DataflowTemplateMap : DataflowTemplateBase
    {
        protected DataflowTemplateMap()
        {
            Category = Selmerel.Localization.Localizable.TemplateCategories.Transformations;
            TemplateType = Selmerel.Transfer.FlowActionTemplateType.CustomMap;
            Image = Selmerel.WindowsControls.IconManager.GetImage("BatchNew16.Image");
            IsDefaultExpanded = true;
            IsStateless = true;
        }
    }

    /// <summary>
    /// Original merge transformation, marked stateless. It shares Descriptor and Image with Merge2
    /// and differs only in Name, its second page and toolbox visibility.
    /// </summary>
    public class DataflowTemplateMerge : DataflowTemplateSetTransformation
    {
        public DataflowTemplateMerge()
        {
            Name = "Merge";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.Merge;
            Image = Selmerel.WindowsControls.IconManager.GetImage("Merge");
            IsStateless = true;
        }

        /// <summary>
        /// Returns false unconditionally. Merge2 does not override this property, so only Merge has
        /// this value fixed here.
        /// </summary>
        public override bool ShowInToolbox
        {
            get
            {
                return false;
            }
        }

        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageLayoutEditorWPF),
                typeof(Transfer.Wizards.WizardPageMergeWPF),
            };
        }
    }

    /// <summary>
    /// Second merge transformation, named "Merge2". It uses WizardPageMerge2WPF as its second page.
    /// </summary>
    public class DataflowTemplateMerge2 : DataflowTemplateSetTransformation
    {
        public DataflowTemplateMerge2()
        {
            Name = "Merge2";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.Merge;
            Image = Selmerel.WindowsControls.IconManager.GetImage("Merge");
            IsStateless = true;
        }

        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageLayoutEditorWPF),
                typeof(Transfer.Wizards.WizardPageMerge2WPF),
            };
        }
    }

    /// <summary>
    /// Name-value parser named "NVParser". It returns only the generic layout editor page.
    /// </summary>
    public class DataflowTemplateNameValueParser : DataflowTemplateParserBase
    {
        public DataflowTemplateNameValueParser()
        {
            Name = "NVParser";
            Descriptor = Selmerel.Localization.Localizable.FlowTemplates.NameValueParser;
            Image = Selmerel.WindowsControls.IconManager.GetImage("NameValueParser");
        }

        public override Type[] GetEditorPages()
        {
            return new Type[] {
                typeof(Transfer.Wizards.WizardPageLayoutEditorWPF),
            };
        }
    }
}
