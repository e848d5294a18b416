/*
 * Replaces and reads back the tenant database's catalog of template categories and their
 * templates, which is kept as two independent sets told apart by the IsTool flag. Artifacts are
 * grouped into categories by the second dot-separated segment of their artifact path. XML files
 * named after a category supply its description, tags and icon, and the other accepted files
 * become templates. Saving first deletes the rows whose IsTool matches the deployment kind, then
 * inserts the new categories and templates in one transaction that is rolled back if any step
 * throws. The read methods each open their own connection and do not use a transaction.
 */
using Selmerel.AI.Tools;
using Selmerel.Core;
using Selmerel.DataContracts.Server;
using Selmerel.Oql;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using System.Data;

namespace Selmerel.Transfer
{
    public class ProjectCatalogLandlordPersister
    {
        // Landlord persisters
        private DbPersister2<TemplateCategoryModel> _templateCategoryPersister;
        private DbPersister2<TemplateModel> _templateModelPersister;

        /// <summary>
        /// Both persisters are built from the same tenant database info, which is null when no
        /// multitenant configuration is set.
        /// </summary>
        public ProjectCatalogLandlordPersister()
        {
            _templateCategoryPersister = new DbPersister2<TemplateCategoryModel>(JaldaLinContext.MultitenantConfig?.TenantDbInfo, true);
            _templateModelPersister = new DbPersister2<TemplateModel>(JaldaLinContext.MultitenantConfig?.TenantDbInfo, true);
        }
        protected IDbConnection CreateAndOpenConnection(HostConnectionUsage usage = HostConnectionUsage.General)
        {
            // Yields null when either the multitenant configuration or its TenantDbInfo is null.
            return JaldaLinContext.MultitenantConfig?.TenantDbInfo?.CreateAndOpenConnection(usage);
        }

        /// <summary>
        /// Each category is saved before its templates, and each template then takes the category's
        /// Id as it stands after that save. Only rows whose IsTool equals isToolDeployment are
        /// deleted, so the other set survives a save.
        /// </summary>
        internal void Save(IEnumerable<TemplateCategoryModel> categories, bool isToolDeployment)
        {
            using (var connection = CreateAndOpenConnection(HostConnectionUsage.WriteWait))
            using (var transaction = connection.BeginTransaction())
            {
                try
                {
                    // The delete runs inside the same transaction as the inserts, so a failed
                    // insert also restores the deleted rows.
                    TruncateTemplateTables(connection, transaction, isToolDeployment);
                    foreach (TemplateCategoryModel category in categories)
                    {
                        _templateCategoryPersister.Save(category, connection, transaction);
                        foreach (TemplateModel template in category.Templates)
                        {
                            template.TemplateCategoryModelId = category.Id;
                            _templateModelPersister.Save(template, connection, transaction);
                        }
                    }

                    transaction.Commit();
                }
                catch
                {
                    transaction.Rollback();
                    // The bare rethrow keeps the original exception and stack trace once the
                    // rollback has run.
                    throw;
                }
            }
        }

        /// <summary>
        /// Only categories are filtered by IsTool. All templates are read in one unfiltered query
        /// and matched to categories in memory, so templates belonging to categories outside the
        /// result are dropped.
        /// </summary>
        public List<TemplateCategoryModel> GetAllCatalogs(bool isTool = false)
        {
            using (var connection = CreateAndOpenConnection(HostConnectionUsage.ReadWait))
            {
                var query = new SqlQuery()
                {
                    Select = new SqlSelect(),
                    Where = new SqlWhere()
                    {
                        Expression = new SqlBinaryOperator(
                            new SqlColumn("IsTool"),
                            new SqlConstant(isTool),
                            SqlBinaryOperatorType.Equal)
                    }
                };

                query.Select.AddStar();
                query.From = new SqlFrom(new TableInfo(nameof(TemplateCategoryModel)));

                var categories = _templateCategoryPersister.RunSqlQuery(query, connection, null).ToList();

                var templateQuery = new SqlQuery() { Select = new SqlSelect() };
                templateQuery.Select.AddStar();
                templateQuery.From = new SqlFrom(new TableInfo(nameof(TemplateModel)));
                var templates = _templateModelPersister.RunSqlQuery(templateQuery, connection, null).ToList();

                foreach (var category in categories)
                {
                    // A category with no matching templates gets an empty list rather than null.
                    // Each category scans the whole template list.
                    category.Templates = templates.Where(t => t.TemplateCategoryModelId == category.Id).ToList();
                }

                return categories;
            }
        }

        /// <summary>
        /// Passing the mapped List binds to the IEnumerable overload, so mapping and the
        /// transactional replace run in that order.
        /// </summary>
        internal void Save(List<ResourceCatalogArtifact> artifacts, bool isToolDeployment)
        {
            var templatecategories = MapArtifactsToTemplateCategories(artifacts, isToolDeployment);
            Save(templatecategories, isToolDeployment);
        }

        /// <summary>
        /// Matches ArtifactPath exactly and does not filter by IsTool. Returns the first matching
        /// row, or null when none matches. Templates saved from artifacts here hold the
        /// Catalog-prefixed form built by FormatArtifactPath, so lookups must use that form.
        /// </summary>
        public TemplateModel GetToolByArtifactPath(string artifactPath)
        {
            using (var connection = CreateAndOpenConnection(HostConnectionUsage.ReadWait))
            {
                var query = new SqlQuery()
                {
                    Select = new SqlSelect(),
                    Where = new SqlWhere()
                    {
                        Expression = new SqlBinaryOperator(
                            new SqlColumn("ArtifactPath"),
                            new SqlConstant(artifactPath),
                            SqlBinaryOperatorType.Equal)
                    }
                };

                query.Select.AddStar();
                query.From = new SqlFrom(new TableInfo(nameof(TemplateModel)));

                var itemModel = _templateModelPersister.RunSqlQuery(query, connection, null).FirstOrDefault();

                return itemModel;
            }
        }

        /// <summary>
        /// Templates go first, through a correlated EXISTS against their category's IsTool. If the
        /// categories were deleted first, the subquery would find no category and the templates
        /// would remain. Templates whose category Id matches no category row are not deleted.
        /// </summary>
        private void TruncateTemplateTables(IDbConnection connection ,IDbTransaction transaction,bool isTool)
        {
            // Delete TemplateModel entries for categories matching the isTool condition using normal persister approach
            var templateModelDelete = new SqlDelete
            {
                From = new SqlFrom(new TableInfo(nameof(TemplateModel))),
                Where = new SqlWhere
                {
                    Expression = new SqlExists
                    {
                        ExistsQuery = new SqlQuery
                        {
                            Select = new SqlSelect { SelectItems = new SqlSelectItemList { new SqlSelectItemExpression(new SqlConstant(1)) } },
                            From = new SqlFrom(new TableInfo(nameof(TemplateCategoryModel))),
                            Where = new SqlWhere
                            {
                                Expression = new SqlBinaryOperator(
                                    new SqlBinaryOperator(new SqlColumn("Id"), new SqlColumn("TemplateCategoryModelId", "TemplateModel"), SqlBinaryOperatorType.Equal),
                                    new SqlBinaryOperator(new SqlColumn("IsTool"), new SqlConstant(isTool), SqlBinaryOperatorType.Equal), 
                                    SqlBinaryOperatorType.And)
                            }
                        }
                    }
                }
            };

            _templateModelPersister.RunSqlNonQuery(templateModelDelete, connection, transaction);

            // Delete TemplateCategoryModel entries with IsTool condition using normal persister approach
            var templateCategoryDelete = new SqlDelete
            {
                From = new SqlFrom(new TableInfo(nameof(TemplateCategoryModel))),
                Where = new SqlWhere
                {
                    Expression = new SqlBinaryOperator(
                        new SqlColumn("IsTool"),
                        new SqlConstant(isTool),
                        SqlBinaryOperatorType.Equal)
                }
            };

            _templateCategoryPersister.RunSqlNonQuery(templateCategoryDelete, connection, transaction);
        }

        private List<TemplateCategoryModel> MapArtifactsToTemplateCategories(List<ResourceCatalogArtifact> artifacts,bool isToolDeployment)
        {
            // Keyed by the category name after underscores become spaces, using the default
            // case-sensitive comparer, so names differing only in case make separate categories.
            var categories = new Dictionary<string, TemplateCategoryModel>();

            foreach (var artifact in artifacts)
            {
                var filePath = artifact.FilePath?.Path ?? string.Empty;
                if (!IsProcessableFileType(filePath, isToolDeployment))
                    continue;

                // For example, "Catalog.Sales_Reports.Invoice" splits into three parts and gives
                // category "Sales Reports". Paths with fewer than three segments, or a null path,
                // are skipped without any notice.
                var artifactParts = artifact.ArtifactPath?.Split('.') ?? Array.Empty<string>();

                if (artifactParts.Length >= 3)
                {
                    var categoryName = artifactParts[1].Replace('_', ' ');

                    if (!categories.ContainsKey(categoryName))
                    {
                        // The Id is generated here in memory, and IsTool comes from the deployment
                        // kind rather than from the artifact.
                        categories[categoryName] = new TemplateCategoryModel
                        {
                            Id = Guid.NewGuid(),
                            Name = categoryName,
                            Templates = new List<TemplateModel>(),
                            IsTool = isToolDeployment
                        };
                    }

                    var category = categories[categoryName];

                    // Handle XML files - process metadata directly into category
                    if (IsXmlFile(filePath))
                    {
                        var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(filePath);
                        // Compared case-sensitively with the space-converted name, so "Sales
                        // Reports.xml" matches category "Sales Reports" while "Sales_Reports.xml"
                        // does not. Other XML files neither set metadata nor become templates, yet
                        // they can still create an empty category.
                        if (fileNameWithoutExtension == categoryName)
                        {
                            ProcessCategoryMetadataXml(category, filePath);
                        }
                    }
                    else
                    {
                        // A missing long description is stored as an empty string.
                        var template = new TemplateModel
                        {
                            Id = Guid.NewGuid(),
                            Name = artifact.Name,
                            FilePath = filePath,
                            ArtifactPath = FormatArtifactPath(artifact.ArtifactPath,filePath),
                            TemplateCategoryModelId = category.Id,
                            Description = artifact.LongDescription ?? string.Empty
                        };

                        category.Templates.Add(template);
                    }
                }
            }

            return categories.Values.ToList();
        }

        /// <summary>
        /// The name is "Catalog" plus the category derived from the file's type, a dot, and the
        /// function name built from the artifact path.
        /// </summary>
        private string FormatArtifactPath(string artifactPath, string filePath)
        {
            var artifactCategory = CatalogArtifactAiFunctionCallPathBuilder.GetArtifactCategory(FilePath.GetFileType(filePath));
            return "Catalog" + artifactCategory + "." + CatalogArtifactAiFunctionCallPathBuilder.BuildFunctionName(artifactPath);
        }

        /// <summary>
        /// Non-tool deployments accept process, flow and XML files, and tool deployments accept
        /// tool, schedule and XML files. Each match is on the full dotted extension and ignores
        /// case. An empty or null path is rejected.
        /// </summary>
        private bool IsProcessableFileType(string filePath, bool isToolDeployment)
        {
            if (string.IsNullOrEmpty(filePath))
                return false;

            if (!isToolDeployment)
            {

                return filePath.EndsWith($".{FileType.ProcessFile}".ToLower(), StringComparison.OrdinalIgnoreCase) ||
                 filePath.EndsWith($".{FileType.FlowFile}".ToLower(), StringComparison.OrdinalIgnoreCase) ||
                 filePath.EndsWith($".{FileType.Xml}".ToLower(), StringComparison.OrdinalIgnoreCase);
            }

            return filePath.EndsWith($".{FileType.Tool}".ToLower(), StringComparison.OrdinalIgnoreCase) ||
                filePath.EndsWith($".{FileType.SelmerelSchedule}".ToLower(), StringComparison.OrdinalIgnoreCase) ||
                filePath.EndsWith($".{FileType.Xml}".ToLower(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Uses the same case-insensitive dotted-extension test as IsProcessableFileType.
        /// </summary>
        private bool IsXmlFile(string filePath)
        {
            return !string.IsNullOrEmpty(filePath) &&
                   filePath.EndsWith($".{FileType.Xml}".ToLower(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Reads the file directly from the local file system at the artifact's path. A missing
        /// file, an I/O error or malformed XML is swallowed, and the category's description, tags
        /// and icon are left as they were.
        /// </summary>
        private void ProcessCategoryMetadataXml(TemplateCategoryModel category, string xmlFilePath)
        {
            try
            {
                if (!File.Exists(xmlFilePath))
                    return;

                var serializer = new XmlSerializer(typeof(CategoryMetadata));

                using (var fileStream = new FileStream(xmlFilePath, FileMode.Open, FileAccess.Read))
                {
                    var metadata = serializer.Deserialize(fileStream) as CategoryMetadata;

                    // The "as" cast yields null for any other deserialized type. Elements missing
                    // from the file keep the empty-string defaults, and those defaults overwrite
                    // the category's fields.
                    if (metadata != null)
                    {
                        category.Description = metadata.Description;
                        category.Tags = metadata.Tags;
                        category.Icon = metadata.Icon;
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }

    /// <summary>
    /// Matches a CategoryMetadata root element with optional Description, Tags and Icon child
    /// elements, each read as a plain string. The parameterless constructor is what XmlSerializer
    /// uses when deserializing.
    /// </summary>
    [XmlRoot("CategoryMetadata")]
    public class CategoryMetadata
    {
        [XmlElement("Description")]
        public string Description { get; set; } = string.Empty;

        [XmlElement("Tags")]
        public string Tags { get; set; } = string.Empty;

        [XmlElement("Icon")]
        public string Icon { get; set; } = string.Empty;

        public CategoryMetadata() { }

        /// <summary>
        /// Sets all three fields exactly as given, so null arguments replace the empty-string
        /// defaults.
        /// </summary>
        public CategoryMetadata(string description, string tags, string icon)
        {
            Description = description;
            Tags = tags;
            Icon = icon;
        }
    }
}
