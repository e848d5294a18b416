using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Oql.Qbe_and_Filter;
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace Selmerel.Query
{
    /// <summary>
    /// A filter defines a QBE screen. It contains a number of filter elements (columns) and
    /// provides support for storing and loading filter objects,
    /// converting filter objects into sql and executing filter queries
    /// </summary>
    [Serializable]
    public class Filter : PersistableBase, ICloneable
    {
        #region Constructors

        /// <summary>
        /// This constructor is required by the serializer.
        /// </summary>
        public Filter() : base()
        {
            
        }

        /// <summary>
        /// Copy constructor. Elements are rebuilt through the FilterElement copy constructor, so
        /// the copy can be edited without touching the source list.
        /// </summary>
        public Filter(Filter source) : base()
        {
            Name = source.Name;
            DataModelName = source.DataModelName;
            // This runs while Elements is still empty, so the Context setter does not reach the
            // copied elements here; each element takes whatever its own copy constructor gives it.
            Context = source.Context;
            AdditionalOQL = source.AdditionalOQL;
            IsTemplate = source.IsTemplate;
            IsHidden = source.IsHidden;
            // Id and IsDirty are copied too, so a clone keeps the source's identity and dirty
            // state.
            Id = source.Id;
            IsDirty = source.IsDirty;

            foreach (FilterElement element in source.Elements)
            {
                Elements.Add(new FilterElement(element));
            }
        }

        public object Clone()
        {
            return new Filter(this);
        }
        #endregion

        #region Instance Data
        private string _DataModelName;
        [XmlAttribute]
        public string DataModelName
        {
            get { return _DataModelName; }
            set { _DataModelName = value; }
        }
        [XmlAttribute]
        public string AdditionalOQL;

        [XmlAttribute]
        public bool IsHidden;

        private DataModelContext _Context;

        [XmlAttribute]
        public bool IsTemplate;

        [XmlIgnore]
        public DataModelContext Context
        {
            get { return _Context; }
            // Pushes the context down to every current element. Elements added later, or a list
            // assigned through Elements, do not receive it until Context is set again.
            set
            {
                _Context = value;
                foreach (FilterElement element in Elements)
                {
                    element.Context = value;
                }
            }
        }
        
        /// <summary>
        /// Both shortcuts throw NullReferenceException while Context is null.
        /// </summary>
        public IDataModel DataModel => Context.Model;
        
        public string BaseObject => Context.BaseObjectName;

        private FilterElementList _Elements = new FilterElementList();

        [XmlElement]
        public FilterElementList Elements
        {
            get { return _Elements; }
            set { _Elements = value; }
        }
        #endregion

        #region Instance Methods
        /// <summary>
        /// Prepends copies of the specified nodes to the path of every filter element.
        /// </summary>
        public void AddPathNodes(ObjectPathNode[] nodes)
        {
            // Nodes are inserted at index 0 from last to first, so they keep their order. For
            // example, nodes [A,B] on path X.Y give A.B.X.Y.
            if (nodes.Length == 0) return;
            foreach (var path in Elements.Cast<FilterElement>().Select((element) => element.Path))
            {
                for (var i = nodes.Length - 1; i >= 0; i--)
                {
                    // Each element gets its own copy of every node, so paths never share node
                    // instances.
                    var node = new ObjectPathNode(nodes[i]);
                    path.Nodes.Insert(0, node);
                }
            }
        }
        /// <summary>
        /// Assembles a string of OQL statements reflecting the current user inputs
        /// </summary>
        /// <param name="dbInfo">Pass this to the operator translator to build db level oql statements for filters.</param>
        /// <returns>An appropriate Oql partial query.</returns>
        public string GetOql(DatabaseInfo dbInfo)
        {
            var sb = new StringBuilder();

            int actualElem = 0;

            for (var i = 0; i < _Elements.Count; i++)
            {
                var element = _Elements[i];

                // element has byRange
                if (element.AccessType == UserAccessType.CanProvideValue && !string.IsNullOrEmpty(Convert.ToString(element.RangeFrom)))
                {
                    if (actualElem > 0)
                    {
                        sb.Append(" and ");
                    }
                    sb.Append(_Elements[i].GetOql(dbInfo));
                    actualElem++;
                }
                else if (element.AccessType == UserAccessType.MustProvideValue || element.AccessType == UserAccessType.NoRestriction)
                {
                    // Required and unrestricted elements are verified first. The first
                    // verification message is thrown as a FilterException, so one bad element
                    // aborts the whole OQL.
                    VerifyFilterElementForValue(element);

                    if (actualElem >= 1)
                    {
                        sb.Append(" and ");
                    }

                    sb.Append(_Elements[i].GetOql(dbInfo));
                    actualElem++;
                }
            }

            // Append additional oql at the end.
            if (!string.IsNullOrEmpty(AdditionalOQL))
            {
                // The extra OQL is joined with "and" only when there are element conditions before
                // it. It is wrapped in parentheses so its operators stay grouped on their own.
                if (sb.Length > 0)
                {
                    sb.Append(" and ");
                }

                sb.Append("(" + AdditionalOQL + ")");
            }

            return sb.ToString();
        }

        private void VerifyFilterElementForValue(FilterElement filterElement)
        {
            var verificationContext = new VerificationContext();
            filterElement.Verify(verificationContext);

            if (verificationContext.Messages.Count > 0)
            {
                throw new FilterException(string.Format(Resources.FilterElementValueIsNotValid0, verificationContext.Messages[0].Message));
            }
        }

        /// <summary>
        /// Causes the filter to generate a simple test sql query and passes
        /// it to the CP Sql compiler for testing against the available metadata
        /// </summary>
        /// <exception cref="FilterException">Thrown when the oql didn't compile for any
        /// reason.
        /// </exception>
        public string GetSql(DatabaseInfo dbInfo)
        {
            try
            {
                // With no context, returns an empty string. With no conditions, returns null, so
                // callers need to handle both.
                if (Context == null)
                {
                    return string.Empty;
                }

                string oql = GetOql(dbInfo);

                if (!string.IsNullOrEmpty(oql))
                {
                    // create the test query
                    string topPart = "select 1 from " + Context.BaseObjectName + " where ";
                    // Wraps the conditions in a probe query so the compiler checks them against
                    // metadata. For example, base object Order and condition a = 1 give "select 1
                    // from Order where a = 1 ;".
                    oql = topPart + oql + " ";
                    // now run it through the CP Sql Builder
                    oql = Selmerel.Oql.Oql.GetSQL(Context, oql + ";");
		
                    return oql;
                }
                else
                {
                    return null;
                }
            }
            catch (OqlException e)
            {
                // Only OqlException is rewrapped as FilterException; any other exception passes
                // through unchanged.
                throw new FilterException(e.Message, e);
            }
        }

        /// <summary>
        /// Verifies the filter for the available metadata
        /// </summary>
        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            // Stops at the first missing prerequisite (base object, then model), so the element
            // checks run only when both are present.
            if (string.IsNullOrEmpty(Context?.BaseObjectName))
            {
                context.Messages.Add(new VerificationError(Resources.FilterBaseObjectCannotBeNull, Resources.NullBaseObject));
            }
            else if (Context.Model == null)
            {
                context.Messages.Add(new VerificationError(Resources.DataModelIsNotProvided, Resources.DataModelNull));
            }
            else
            {
                try
                {
                    // This reads BaseMeta purely to trigger resolution. A CPException means the
                    // base object is invalid, and the element checks are skipped.
                    _ = (IDbMetaObject)Context.BaseMeta;
                }
                catch (CPException e)
                {
                    context.Messages.Add(new VerificationError(Resources.InvalidBaseObject, e.Message));
                    return;
                }
                foreach (FilterElement filterElement in Elements)
                {
                    filterElement.Verify(context);
                }
            }            
        }
        #endregion

        #region ToString() Override
        /// <summary>
        /// Build a string of caption: value, caption: value.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            var result = new StringBuilder();

            result.Append(Name);
            result.Append(": ");

            for (int i = 0; i < Elements.Count; i++)
            {
                var ele = Elements[i];

                // Elements whose RangeFrom is not a non-empty string are left out of the text,
                // including non-string values.
                if (String.IsNullOrEmpty(ele.RangeFrom as String))
                    continue;

                // i < 0 is never true inside this loop, so no separator is ever written between
                // entries.
                if (i != Elements.Count - 1 && i < 0)
                {
                    result.Append(",");
                }

                result.Append(ele.PathString);
                result.Append(ele);

            }

            return result.ToString();
        }
        #endregion
    }
}
