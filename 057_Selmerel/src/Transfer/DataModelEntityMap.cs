/*
 * Describes how one target entity is filled from one source entity, as a list of field maps that
 * each pair a target field name with source expression text. GetOql turns those field maps into a
 * query over the source entity.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Parsers.Aql;
using System.Linq;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    public class DataModelEntityMap : NamedBase
    {
        public string SourceEntity { get; set; }
        public DataModelFieldMapList Maps = new DataModelFieldMapList();
        public List<string> SelectedPaths { get; set; } = new List<string>();
        public FilePath UserCreateFlowPath = new FilePath();

        public bool RunUserCreatedFlow { get; set; }

        /// <summary>
        /// Each field map with a non-blank Source becomes one select item, its text inserted as a
        /// raw snippet and aliased by the map's Name; maps with blank Source are left out of the
        /// query.
        /// </summary>
        public AqlQuery GetOql()
        {
            var ret = new AqlQuery
            {
                From = new AqlFrom
                {
                    FromObject = new AeIdentifier(SourceEntity)
                }
            };

            foreach (var field in Maps.Where(item => !string.IsNullOrWhiteSpace(item.Source)))
            {
                ret.Select.Items.Add(new AqlSelectItem
                {
                    Expression = new AeSnippet(field.Source),
                    Alias = field.Name
                });
            }

            return ret;
        }

    }
}
