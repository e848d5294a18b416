/*
 * Holds the model, base object, schema and provider that object paths are checked against, and
 * validates filter and result paths against that state. A protected copy constructor lets
 * subclasses start from an existing context.
 */
namespace Selmerel.Core
{
    public class DataModelContext
    {
        private string _BaseObjectAlias;

        public string Subdomain { get; set; }
        public string BaseObjectName;
        public DataProviderType DataProviderType;
        public IDataModel Model;

        public DataModelContext()
        {
        }

        /// <summary>
        /// Copies every setting except Subdomain. Reading BaseObjectAlias stores the resolved
        /// value, so an empty alias with BaseObjectName "Order" becomes a fixed alias "Order" in
        /// the copy.
        /// </summary>
        protected DataModelContext(DataModelContext context)
        {
            Model = context.Model;
            BaseObjectName = context.BaseObjectName;
            BaseObjectAlias = context.BaseObjectAlias;
            DataProviderType = context.DataProviderType;
            Schema = context.Schema;
            BaseMeta = context.BaseMeta;
        }

        public string Schema { get; set; }

        public string BaseObjectAlias
        {
            // An alias that is null, empty or whitespace falls back to BaseObjectName, so the
            // alias is never blank while a name is set.
            get => !string.IsNullOrWhiteSpace(_BaseObjectAlias) ? _BaseObjectAlias : BaseObjectName;
            set => _BaseObjectAlias = value;
        }

        public IMetaObject BaseMeta { get; set; }

        // Intentionally on this Class vs. ObjectPath due to
        // the heavier machinery (I.e. rules eval) required by Paths in general
        public void ValidateFilterPath(string filterPath)
        {
            // The string overloads parse the text into an ObjectPath first. Filter and result
            // validation differ only in the flag passed to Validate.
            var path = new ObjectPath(filterPath);
            path.Validate(this, false);
        }

        public void ValidateFilterPath(ObjectPath path)
        {
            path.Validate(this, false);
        }

        public void ValidateResultPath(string filterPath)
        {
            var path = new ObjectPath(filterPath);
            path.Validate(this, true);
        }

        public void ValidateResultPath(ObjectPath path)
        {
            path.Validate(this, true);
        }
    }
}
