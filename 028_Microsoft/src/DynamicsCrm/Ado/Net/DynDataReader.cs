using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Oql.Ado;
using static Selmerel.Localization.Localizable;

namespace DynamicsCrm.Ado.Net
{
    /// <summary>
    /// Runs an OQL query as a query expression against the organization service and reads the
    /// records one page at a time.
    /// </summary>
    public class DynDataReader : BaseDataReader
    {
        /// <summary>
        /// Records fetched per request.
        /// </summary>
        private const int PageSize = 5000;

        private List<Entity> _Records = new List<Entity>();
        private QueryExpression _Query;
        private ObjectPath[] _Paths;

        internal DynCommand Command;

        public DynDataReader(DynConnection connection, string queryText)
            : base(connection, queryText)
        {
        }

        private new DynConnection Connection => (DynConnection)base.Connection;

        protected override void ExecuteQuery(OqlQuery query)
        {
            var builder = new DynCrmFetchBuilder();
            _Query = builder.BuildQueryExpression(query);
            _Paths = builder.GetColumns();
            BuildColumnList(_Paths);

            _Query.PageInfo = new PagingInfo { PageNumber = 1, Count = PageSize };
            LoadPage();
        }

        public override bool Read()
        {
            if (Command?.IsCancelled == true)
                throw new DynException(Messages.CommandWasCancelled.Text);

            if (_CurrentRecord >= _Records.Count && MoreItems)
                LoadPage();

            if (_CurrentRecord >= 0 && _CurrentRecord < _Records.Count)
            {
                Values = GetValues(_Records[_CurrentRecord++]);
                return true;
            }

            Values = null;
            Eof = true;
            return false;
        }

        /// <summary>
        /// The paging cookie of each page is sent with the request for the next one.
        /// </summary>
        private void LoadPage()
        {
            var result = Connection.CrmOrganizationService.RetrieveMultiple(_Query);
            _Records = result.Entities.ToList();
            MoreItems = result.MoreRecords;
            if (MoreItems)
            {
                _Query.PageInfo.PageNumber++;
                _Query.PageInfo.PagingCookie = result.PagingCookie;
            }

            _CurrentRecord = 0;
            Eof = _Records.Count == 0 && !MoreItems;
        }

        /// <summary>
        /// One value per selected column, in column order. An attribute the record lacks gives
        /// DBNull; a field of a linked entity is looked up among the record's aliased values.
        /// </summary>
        private object[] GetValues(Entity entity)
        {
            var values = new object[_Paths.Length];
            for (var i = 0; i < _Paths.Length; i++)
            {
                var path = _Paths[i];
                var name = path.MetaElement.Name;
                object value;
                if (!entity.Attributes.TryGetValue(name, out value))
                {
                    value = entity.Attributes.Values.OfType<AliasedValue>()
                        .FirstOrDefault(aliased => aliased.AttributeLogicalName == name && aliased.EntityLogicalName == path.Meta.Name);
                }

                values[i] = ToPlainValue(value);
            }

            return values;
        }

        private static object ToPlainValue(object value)
        {
            switch (value)
            {
                case null:
                    return DBNull.Value;
                case AliasedValue aliased:
                    return ToPlainValue(aliased.Value);
                case EntityReference reference:
                    return reference.Id;
                case OptionSetValue optionSet:
                    return optionSet.Value;
                case Money money:
                    return money.Value;
                default:
                    return value;
            }
        }
    }
}
