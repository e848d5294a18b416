/*
 * Rewrites a dataflow document so that every fact-load action gets lookups for its dimensions. For
 * each fact-load action, a FactInboundMetaBulilder yields lookup infos. General dimensions get a
 * DBLookup2 action with maps from the business keys and to the fact's surrogate key, plus an
 * optional fact-date map. Date dimensions get a DateToIntegerYYYYMMDD function feeding the fact
 * field. BuildDimensionLookupInfoList sets FactTableItemData and FactDateMap, which the Add
 * methods read, so it must run before them for each fact action.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer.Dataflow
{
    public class FactLoaderLookupResolver
    {
        private readonly DataModelDocument DimModel;
        private readonly DataflowDocument Document;
        /// <summary>
        /// The fact-load item currently being processed; it is replaced for each fact action.
        /// </summary>
        private DataflowItemDataFactLoad FactTableItemData;
        private const string DIMLKUP = "DimLkp";
        
        /// <summary>
        /// The document map ending at the fact's TxnDate-role field, or null when the fact has no
        /// such field.
        /// </summary>
        private FlowDocumentItemMap FactDateMap;

        public FactLoaderLookupResolver(DataflowDocument document, DataModelDocument dimModel)
        {
            this.DimModel = dimModel;
            this.Document = document;
        }

        public void Process()
        {
            // Names are collected into a list before any lookup action is added to the document.
            Document.Actions
                .Where(item => item.ItemData is DataflowItemDataFactLoad)
                .Select(item => item.Name)
                .ToList()
                .ForEach(Process);
        }
        
        private void Process(string name)
        {
            BuildDimensionLookupInfoList(name)
                .ForEach(AddLookup);

            // Runs after all lookups for this fact action are added, so metadata and map validity
            // reflect the new actions.
            Document.ResetMetaObjects();
            Document.RemoveInvalidMaps();

            FactTableItemData.IsRuntime = true;  //This is needed so that the item can know if it is being run in Dataflow or not cause the new multi-destination can have different targets
        }
        
        private LoadLookupList BuildDimensionLookupInfoList(string name)
        {
            FactTableItemData = (DataflowItemDataFactLoad)Document.Actions[name].ItemData;

            var txnDateField = FactTableItemData.DbFields.FirstOrDefault(item=>item.DataModelRole == DataModelFieldRole.TxnDate);

            FactDateMap = null;
            if (txnDateField   != null)
            {
                // The map key is "<fact name>.<field name>"; for example, fact "Sales" with
                // TxnDate field "OrderDate" gives "Sales.OrderDate".
                FactDateMap = Document.Maps[FactTableItemData.Name + "." + txnDateField.Name];
            }

            var builder = new FactInboundMetaBulilder(FactTableItemData.DataModel, name, FactTableItemData.TableInfo.Name);
            builder.Build();
            return builder.LoadLookups;
        }

        private void AddLookup(LoadLookupInfo info)
        {
            // Dimension types other than General and Date get no lookup.
            switch (info.DimensionType)
            {
                case DimensionType.General:
                    AddGeneralDimensionLookup(info);
                    return;

                case DimensionType.Date:
                    AddDateDimensionFunction(info);
                    break;
            }
        }

        /// <summary>
        /// Names the function "&lt;entity&gt;_&lt;child element of the first relationship
        /// field&gt;". It maps the first business key's source into the function's first input and
        /// the function's Output.Key into the fact field with that child element name. For example,
        /// entity DimDate with child DateKey gives action "DimDate_DateKey" feeding
        /// "&lt;fact&gt;.DateKey".
        /// </summary>
        private void AddDateDimensionFunction(LoadLookupInfo info)
        {
            var lookupEntity = DimModel.Actions[info.EntityName]; //ENTITY 

            var newItem = new FlowDocumentItemAction("Function",
                lookupEntity.Name + "_" + info.Relationship.Fields.Cast<IDbRelationshipField>().First().ChildElementName);

            var itemData = (DataflowItemDataFunctionMap)newItem.ItemData;

            // First throws if no function of that name is returned.
            var metaFunction = JaldaLinContext.Functions.Functions.GetFunction("DateToIntegerYYYYMMDD", true).First();

            itemData.Function = metaFunction.Display;

            Document.AddAction(newItem, new FlowDocumentTransaction());

            newItem.NodeBounds.NormalBounds.IsExpanded = true;
            newItem.NodeBounds.NormalBounds.Width = 200f;
            newItem.NodeBounds.NormalBounds.Height = 150f;

            // The function's input parameter is the first element of its first referenced meta.
            var parameter = itemData.DisplayMeta.GetReferencedAt(0).Elements.Cast<IMetaElement>().First();

            var mapValue = new FlowDocumentItemMap
            {
                Start = newItem.Name + ".Output.Key",
                End = FactTableItemData.Name + "." + info.Relationship.Fields.Cast<IDbRelationshipField>().First().ChildElementName,
            };

            Document.Maps.Add(new FlowDocumentItemMap
            {
                Start = info.BusinessKeyMaps[0].Start,
                End = newItem.Name + ".Input." + parameter.Name
            });

            Document.Maps.Add(mapValue);
        }

        private void AddGeneralDimensionLookup(LoadLookupInfo info)
        {
            var lookupEntity = DimModel.Actions[info.EntityName];

            var dimensionItemData = (DataModelItemDataEntityTable)(lookupEntity.ItemData);

            var layout = dimensionItemData.Layout;

            var dimLookup = CreateLookupAction();

            FlowDocumentItemAction CreateLookupAction()
            {
                // Named "DimLkp_<entity>", with a cloned dimension layout, the dimension model's
                // database and table, and a static cache.
                var action = new FlowDocumentItemAction("DBLookup2", DIMLKUP + "_" + lookupEntity.Name);
                var setupData = (DataflowItemDataDimLookup)action.ItemData;

                setupData.Layout = dimensionItemData.Layout.CloneWithXmlSerialization();
                setupData.DbInfo = DimModel.DbInfo;
                setupData.TableInfo = dimensionItemData.TableInfo;
                setupData.CacheType = LookupCacheType.Static;

                Document.AddAction(action, new FlowDocumentTransaction());

                return action;
            }

            void AddEffectiveDateMap()
            {
                // No effective-date map is added when the fact has no TxnDate field.
                if (FactDateMap == null)
                {
                    return;
                }

                // Skipped when the lookup does not expose "$FactDate", as the map would have no
                // valid end.
                if (!dimLookup.InboundMeta.Elements.Contains("$FactDate"))
                {
                    return;
                }

                Document.Maps.Add(new FlowDocumentItemMap { Start = FactDateMap.Start, End = dimLookup.Name + ".$FactDate" });
            }

            //Map dim table business keys to lookup
            foreach (var item in info.BusinessKeyMaps)
            {
                // The lookup element is derived from the business key's end by taking its last
                // node after '.' and then its last node after '_'.
                Document.Maps.Add(new FlowDocumentItemMap
                {
                    Start = item.Start,
                    End = dimLookup.Name + "." + item.End.GetLastNode('.').GetLastNode(separator: '_')
                });
            }

            // First throws if the dimension layout has no primary-key field.
            var dimKeyField = layout.Fields.Cast<DbLayoutField>().First(item => item.ScdFieldType == ScdFieldType.PrimaryKey);

            // Maps the dimension primary key to the fact's surrogate key; when none is given, the
            // map ends at an empty string.
            Document.Maps.Add(new FlowDocumentItemMap
            {
                Start = dimLookup.Name + "." + dimKeyField.Name,
                End = info.SurrogateKeyInFactTable ?? ""
            });

            // Added after the lookup action exists, because it checks the lookup's inbound
            // metadata for "$FactDate".
            AddEffectiveDateMap();
        }
    }
}
