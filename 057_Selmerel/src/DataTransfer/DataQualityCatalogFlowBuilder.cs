/*
 * Builds a data quality catalog flow around the rules loaded for an artifact. Each rule box the
 * base builder configures receives the next rule in turn, and a name carrying a running index. A
 * field profile action and a delimited destination at the quality output path are added as extra
 * actions. The extra maps then wire source fields into the rule boxes, rule boxes into the profile
 * input, and the profile's error percentage into the delimited file. Subclasses supply the source
 * action and its fields.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System;
using System.Runtime.CompilerServices;

namespace Selmerel.DataTransfer 
{
    public abstract class DataQualityCatalogFlowBuilder : CatalogFlowBuilderBase
    {
        /// <summary>
        /// Index of the next rule to hand out, and the number in the current box name. Only
        /// GetCurrentRule advances it.
        /// </summary>
        private int _CurrentIndex;
        private readonly ResourceCatalogArtifact _Artifact;
        private readonly DataflowItemDataRules _DataQualityItemData;
        private readonly CatalogDataQualityRuleManager _CatalogDataQualityRuleManager;
        private readonly string _DataQualityPath;
        private readonly string _FieldProfilesActionName = Localizable.FlowTemplates.FieldProfile.Prefix;
        private readonly string _DelimitedDestinationName = Localizable.FlowTemplates.DelimitedDest.Prefix; 

        /// <summary>
        /// Example: at index 0 the name is the validation rules prefix followed by 0; at index 1 it
        /// is followed by 1.
        /// </summary>
        protected override string DestinationItemDataPrefix => $"{Localizable.FlowTemplates.ValidationRules.Prefix}{_CurrentIndex}";
        protected override string DestinationItemDataTemplate => "DataQualityRule";

        protected DataQualityCatalogFlowBuilder(ResourceCatalogArtifact artifact, string qualityOutputPath, IServerComponentHost host)
            : base(host)
        {
            // The rule manager is created first because ExtractDataQualityItemData, called next,
            // queries it.
            _CatalogDataQualityRuleManager = new CatalogDataQualityRuleManager(host);
            _Artifact = artifact;
            _DataQualityItemData = ExtractDataQualityItemData(artifact);
            _CurrentIndex = 0;
            _DataQualityPath = qualityOutputPath;
        }

        private DataflowItemDataRules ExtractDataQualityItemData(ResourceCatalogArtifact artifact)
        {
            DataflowItemDataRules qualityItemData = new DataflowItemDataRules
            {
                Name = Localizable.FlowTemplates.ValidationRules.Prefix
            };

            var rulesList = _CatalogDataQualityRuleManager.GetAllDataQualityRules(artifact);
            // RulesCount, which is inherited, is set from the loaded list and bounds the loops in
            // AddSourceMapsToAllDataQualityRules and QualityToProfile.
            RulesCount = rulesList.Count;
            qualityItemData.RulesList.AddRange(rulesList);

            return qualityItemData;
        }

        protected override void SetDestinationSpecificProperties(DataflowItemDataWithLayout destinationItemData)
        {
            var fields = GetSourceFields();
            SetFieldsNameForHierarchicalLayout(fields);

            if(destinationItemData is DataflowItemDataRules dataQualityItemData)
            {
                // The name is read before GetCurrentRule advances the index, so the box named with
                // 0 holds rule 0. Clearing the list first leaves one rule per box.
                dataQualityItemData.Name = DestinationItemDataPrefix;
                dataQualityItemData.RulesList.Clear();

                var rule = GetCurrentRule(dataQualityItemData.Name, fields);
                dataQualityItemData.RulesList.Add(rule);
            }
        }

        private ValidationRule GetCurrentRule(string dataQualityBoxName, LayoutFieldList fields)
        {
            // Takes the rule at the current index, then moves the counter on for the next box.
            var rule = _DataQualityItemData.RulesList[_CurrentIndex++];
            var indexOfFieldInLayout = GetIndexOfField(rule.FieldName, fields);

            // A rule whose field is not in the layout is returned as loaded, with no field path.
            if (indexOfFieldInLayout == -1)
            {
                return rule;
            }

            // Example: a rule field 'email' that matches layout field 'Email' gets a path built
            // from the box name plus 'Email', and its FieldName becomes 'Email'.
            rule.FieldPath = new ObjectPath(dataQualityBoxName);
            rule.FieldPath.Nodes.Add(fields[indexOfFieldInLayout].Name);
            rule.FieldName = fields[indexOfFieldInLayout].Name;

            return rule;
        }

        private int GetIndexOfField(string dataQualityRuleField, LayoutFieldList fields)
        {
            // Ordinal, case-insensitive scan. The first match wins, and -1 means none.
            for (int indexOfField = 0; indexOfField < fields.Count; indexOfField++)
            {
                if (dataQualityRuleField.Equals(fields[indexOfField].Name, StringComparison.OrdinalIgnoreCase))
                {
                    return indexOfField;
                }
            }

            return -1;
        }

        protected override void AddAdditionalActions()
        {
            var profileItemData = BuildFieldProfileItemData();
            var profileAction = new FlowDocumentItemAction("FieldProfile", profileItemData.Name);
            _DataflowDocument.Actions.Add(profileAction);

            AddDelimitedDestination(profileItemData.Layout.Fields);
        }

        private void AddDelimitedDestination(LayoutFieldList fields)
        {
            var delimitedDest = new DataflowItemDataDestinationDelimited
            {
                Name = _DelimitedDestinationName
            };

            delimitedDest.FilePath = _DataQualityPath;
            var delimitedAction = new FlowDocumentItemAction("DelimitedDest", delimitedDest.Name)
            {
                ItemData = delimitedDest
            };
            _DataflowDocument.Actions.Add(delimitedAction);
        }

        private DataflowItemDataFieldProfile BuildFieldProfileItemData()
        {
            return new DataflowItemDataFieldProfile { Name = _FieldProfilesActionName };
        }

        protected override void AddAdditionalMaps()
        {
            // The maps follow the data: source into rule boxes, rule boxes into the profile, and
            // profile into the delimited file.
            AddSourceMapsToAllDataQualityRules();

            QualityToProfile();

            ProfileToDestination();
        }

        private void AddSourceMapsToAllDataQualityRules()
        {
            var sourceFields = GetSourceFields();
            for (int index = 0; index < RulesCount - 1; index++)
            {
                // Built like DestinationItemDataPrefix, so each map targets the box holding rule
                // number index.
                var dataQualityBoxName = Localizable.FlowTemplates.ValidationRules.Prefix + index;
                MapFieldsFromSourceToIndividualDataQualityBox(dataQualityBoxName, sourceFields);
            }
        }

        private void MapFieldsFromSourceToIndividualDataQualityBox(string dataQualityBoxName, LayoutFieldList fields)
        {
            foreach (var field in fields)
            {
                var map = new FlowDocumentItemMap(CreateMapSource(field.Name),
                CreateMapDestinationField(dataQualityBoxName, field.Name).ToString(), MapType.Data);

                // Wait blocks until each map is added, so the maps are added one after another.
                _DataflowDocument.AddMap(map).Wait();
            }
        }

        protected string CreateCustomMapSource(string source, string fieldName)
        {
            return CreateMap(source, fieldName).ToString();
        }

        private void ProfileToDestination()
        {
            // Maps the profile's Output.ErrorPercentage into a new field of the delimited
            // destination, addressed through SurroundedNew.
            var map = new FlowDocumentItemMap($"{_FieldProfilesActionName}.{"Output"}" +
            $".{"ErrorPercentage"}", CreateCustomMapSource(_DelimitedDestinationName, ParameterConstants.SurroundedNew), MapType.Data);
            _DataflowDocument.AddMap(map).Wait();
        }

        private void QualityToProfile()
        {
            var sourceFields = GetSourceFields();
            // Applies the same hierarchical-layout naming used when rules were assigned, so map
            // sources match the boxes' field names.
            SetFieldsNameForHierarchicalLayout(sourceFields);

            int prefix = 0;

            for (int index = 0; index < RulesCount; index++)
            {
                var dataQualityBoxName = Localizable.FlowTemplates.ValidationRules.Prefix + index;
                MapFieldsFromDataQualityBoxToFieldProfile(dataQualityBoxName, sourceFields, prefix++);
            }
        }

        private void MapFieldsFromDataQualityBoxToFieldProfile(string dataQualityName, LayoutFieldList fields, int prefix)
        {
            foreach (var field in fields)
            {
                // Every field of every box targets the same profile input path.
                var map = new FlowDocumentItemMap(CreateCustomMapSource(dataQualityName, field.Name),
                $"{_FieldProfilesActionName}.{"Input"}.{ParameterConstants.SurroundedNew}", MapType.Data);

                _DataflowDocument.AddMap(map).Wait();
            }
        } 
    }
}
