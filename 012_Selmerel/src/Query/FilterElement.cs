/*
 * Holds one filter condition of a query: a path into the data model, an operator, a data type and
 * one or two values. It also produces the OQL text for that condition. Values are checked as they
 * are set, against the current operator's input type from QbeOperatorList and against the system
 * type behind DataType; invalid input raises FilterException. Verify resolves the path against the
 * DataModelContext and records problems as verification errors instead of throwing. Path, and with
 * it GetOql's output, stays empty until Verify or the copy constructor sets it. The XML attributes
 * let the element round-trip through XmlSerializer, with Context, ErrorMessage and the parsed Path
 * left out.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Oql;
using Selmerel.Oql.Qbe_and_Filter;

namespace Selmerel.Query
{
    /// <summary>
    /// Derives from CPException, so the catch in Verify also picks up the errors this class raises.
    /// </summary>
    [Serializable]
    public class FilterException : CPException
    {
        public FilterException(string message)
            : base(message)
        {
        }

        public FilterException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }


	[Serializable]
	public class FilterElement : IVerifiable
	{
        private string _Caption;
	    private DataType _DataType = DataType.Any;
	    private object _ItemFrom;
        private object _ItemTo;
	    private Operator _Operator;
	    private string _PathString;
	    /// <summary>
	    /// Not serialized; it must be assigned before Verify or GetOql, since both read it.
	    /// </summary>
	    [XmlIgnore] public DataModelContext Context;
	    [XmlIgnore] public string ErrorMessage;

	    /// <summary>
	    /// The default CanProvideValue makes Verify require a value whenever the operator takes
	    /// input.
	    /// </summary>
	    [XmlAttribute] public UserAccessType AccessType = UserAccessType.CanProvideValue;

		public FilterElement()
		{
		}

	    /// <summary>
	    /// Only PathString is set here. Path stays null until Verify resolves it, so GetOql returns
	    /// an empty string before then.
	    /// </summary>
	    public FilterElement(DataModelContext context, string path)
	    {
	        Context = context;
	        PathString = path;
	    }

	    public FilterElement(FilterElement source)
	    {
	        Context = source.Context;
	        PathString = source.PathString;
	        // Caption is read through its getter, so a source without a caption hands over its
	        // PathString, and the copy stores it as an explicit caption.
	        Caption = source.Caption;
	        // Fields are copied directly, bypassing the DataType and range setters. No validation
	        // runs, and SetDefaultValue does not clear the copied values.
	        _DataType = source._DataType;
	        _ItemFrom = source._ItemFrom;
	        _ItemTo = source._ItemTo;
	        _Operator = source._Operator;
	        AccessType = source.AccessType;
	        ErrorMessage = source.ErrorMessage;
	        // An element whose Path was never set is copied with a null Path.
	        Path = source.Path == null ? null : new ObjectPath(source.Path);
	    }

	    /// <summary>
	    /// Serialized under the attribute name Path, while the parsed ObjectPath below is skipped
	    /// by XML. After deserialization Path is null until VerifyPath rebuilds it.
	    /// </summary>
	    [XmlAttribute("Path")]
		public string PathString
		{
			get { return _PathString; }
            set { _PathString = value; }
		}

	    [XmlIgnore]
	    public ObjectPath Path { get; set; }

	    [XmlAttribute]
	    public string Caption
	    {
	        // Falls back to PathString when no caption is set, so it is empty only when both are
	        // empty.
	        get { return string.IsNullOrEmpty(_Caption) ? PathString : _Caption; }
	        set { _Caption = value; }
	    }

	    [XmlAttribute]
	    public DataType DataType
	    {
	        get { return _DataType; }
	        set
	        {
	            // Assigning the same type does nothing. A different type is stored first and then
	            // SetDefaultValue clears both values, so any value set before DataType is lost.
	            // The store must come first because SetDefaultValue validates its Date default
	            // against the new type.
	            var setDefaultValue = false;

                if (_DataType != value)
                    setDefaultValue = true;

	            _DataType = value;

                if (setDefaultValue)
                    SetDefaultValue();
            }
	    }

	    [XmlAttribute]
	    public Operator Operator
	    {
	        get { return _Operator; }
	        set { _Operator = value; }
	    }

	    [XmlElement]
	    public object RangeFrom
	    {
	        get { return _ItemFrom; }
	        set
	        {
	            // List operators route the value through ListItemString, which validates each
	            // comma-separated item. RelativeRange skips the data type check, and every other
	            // operator validates the whole value.
	            if (QbeOperatorList.Instance[_Operator].InputType == InputType.List)
	            {
	                ListItemString = Convert.ToString(value);
	            }
	            else
	            {
	                if (_Operator != Operator.RelativeRange)
	                {
	                    CheckInputForDataType(value);
	                }
	            }

                CheckInputForOperator(QbeOperatorList.Instance[_Operator].InputType);
	            // The raw value overwrites what ListItemString stored, so a non-string list input
	            // is kept in its original type.
	            _ItemFrom = value;

                // Operators that take no input or a list have no upper bound, so any earlier
                // RangeTo value is dropped.
                if (QbeOperatorList.Instance[_Operator].InputType == InputType.None || QbeOperatorList.Instance[_Operator].InputType == InputType.List)
	                _ItemTo = null;
	        }
	    }

		[XmlElement]
	    public object RangeTo
	    {
	        get { return _ItemTo; }
	        set
	        {
                // Unlike RangeFrom, no RelativeRange or list exception applies here: the value is
                // always checked against DataType.
                CheckInputForDataType(value);
                CheckInputForOperator(QbeOperatorList.Instance[_Operator].InputType);
	            _ItemTo = value;
	        }
	    }

		[XmlIgnore]
		public string ListItemString
		{
			get
			{
                // Returns _ItemFrom as text whatever the operator, or an empty string when no
                // value is set.
                if (_ItemFrom != null)
                {
                    return _ItemFrom.ToString();
                }

                return string.Empty;
			}
			set
			{
				// Throws unless the current operator takes a list, so Operator must be set before
				// the list text.
				CheckInputForOperator(InputType.List);

				// For "1, 2,,3" the items are "1", "2" and "3". Each one is validated, yet the
				// whole original string is what gets stored.
				var items = SplitCommaSeparatedList(value);

				if (items != null)
				{
					foreach (var item in items)
					{
						CheckInputForDataType(item);
					}
				}
				_ItemFrom = value;
			}
		}

        private void VerifyPath(string pathString)
        {
            // Path is replaced before these checks, so it changes even when verification then
            // throws.
            Path = new ObjectPath(pathString);

            if(Context == null)
                throw new FilterException(string.Format(Localizable.Messages.DataModelContextIsNotProvided.Text));

	        if(string.IsNullOrEmpty(pathString))
                throw new FilterException(string.Format(Localizable.Messages.PathIsEmpty.Text));

            // An OqlException from path validation is rewrapped as a FilterException, so Verify's
            // CPException handler records it.
            try
            {
                Oql.Oql.ValidateFilterPath(Context, Path);
            }
            catch (OqlException ex)
            {
                throw new FilterException(String.Format(Resources.InvalidPath01, 
                                                        pathString, 
                                                        ex.Message), 
                                                        ex);
            }
        }
        
        private void CheckInputForOperator(InputType inputType)
        {
            // Compares the caller's expected input type with the one the current operator
            // declares, and on a mismatch throws with the operator's description.
            QbeOperator oper = QbeOperatorList.Instance[_Operator];
            if (inputType != oper.InputType)
                throw new FilterException(String.Format(Resources.Operator0DoesNotRequireA1,
                    oper.Description, inputType));
        }

	    private void CheckInputForDataType(object input)
        {
            // Null and empty strings count as no value and always pass; Verify enforces the
            // required-value rule separately.
            if (input == null || (input is string && string.IsNullOrEmpty((string)input)))
                return;

            Type type = DataType.GetSystemType();

            if (!ValueConverter.IsValueValidForType(input, type, false))
                throw new FilterException(String.Format(Resources.InvalidValue0ForDataType1, 
                                                        input,
                                                        DataType));
        }

	    private string[] SplitCommaSeparatedList(object input)
        {
            // Empty input gives null rather than an empty array. A non-string becomes a one-item
            // array holding its ToString text.
            if (input == null || (input is string && string.IsNullOrEmpty((string)input)))
                return null;

            if (!(input is string tempString))
            {
                var item = input.ToString();
                var items = new string[1];
                items[0] = item;
                
                return items;
            }

		    // Empty segments from doubled commas are dropped before trimming. A segment of only
		    // spaces therefore survives as an empty string, which CheckInputForDataType then
		    // accepts.
		    var splitItems = tempString.Split(',');
		    
		    var trimmedItems = new List<string>();
		    for (var i = 0; i < splitItems.Length; i++)
		    {
		        if (!string.IsNullOrEmpty(splitItems[i]))
		        {
		            trimmedItems.Add(splitItems[i].Trim());
		        }
		    }

		    return trimmedItems.ToArray();
        }

	    public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            // Errors are added to context.Messages rather than thrown. A CPException from
            // VerifyPath skips the remaining checks and is recorded under the invalid-path
            // heading.
            try
            {
                var inputType = QbeOperatorList.Instance[_Operator].InputType;
                VerifyPath(PathString);

                // A value is required only when the user may provide one and the type is not
                // ByteArray. Even then, operators whose input type is None need no value.
                if (AccessType == UserAccessType.CanProvideValue && DataType != DataType.ByteArray)
                {
                    if (RangeFrom == null || string.IsNullOrEmpty(Convert.ToString(RangeFrom)))
                    {
                        if (inputType != InputType.None)
                        {
                            context.Messages.Add(
                                new VerificationError(
                                    string.Format(Resources.ValueForFilterElement0IsNotValid, Caption),
                                    Resources.AccessType));
                        }
                    }
                }

                if (string.IsNullOrEmpty(Caption))
                {
                    context.Messages.Add(new VerificationError(
                        string.Format(Resources.CaptionForFilterElementPath0IsSetToNull, PathString),
                        Resources.Caption));
                }
            }
            catch (CPException ex)
            {
                context.Messages.Add(new VerificationError(ex.Message, Resources.InvalidPath));
            }
        }

        public void SetRange(object from, object to)
        {
            // RangeFrom goes first because its setter clears _ItemTo for None and List operators;
            // in the other order the upper bound could be wiped.
            RangeFrom = from;
            RangeTo = to;
        }

	    public void SetValue(object value)
        {
            // BoolValueType input is mapped to true, false or null before validation. The operator
            // must take a single value, or FilterException is thrown.
            value = ConvertIfBoolValue(value);
            CheckInputForOperator(InputType.SingleValue);
            CheckInputForDataType(value);
            _ItemFrom = value;

            if (QbeOperatorList.Instance[_Operator].InputType == InputType.None)
                _ItemTo = null;
	    }

	    private void SetDefaultValue()
        {
            // Called from the DataType setter when the type changes. Both values are cleared, and
            // a Date type gets the EqualTo operator with today's date as its value.
            _ItemFrom = null;
            _ItemTo = null;

            if (DataType == DataType.Date)
            {
                Operator = Operator.EqualTo;
                SetValue(DateTime.Today);
            }
        }

        public object GetValue()
        {
            // Returns only the single or lower value; the upper bound is read through RangeTo.
            return _ItemFrom;
        }

        private object ConvertIfBoolValue(object value)
        {
            // Any other BoolValueType member, and any value that is not a BoolValueType, passes
            // through unchanged.
            if(value != null && value is BoolValueType typedValue)
            {
                if (typedValue == BoolValueType.True)
                    value = true;
                else if (typedValue == BoolValueType.False)
                    value = false;
                else if (typedValue == BoolValueType.NotSet)
                    value = null;
            }

            return value;
        }

        public string GetOqlWithParameter()
        {
            // Returns the operator's parameterised OQL template without inserting this element's
            // values.
            return QbeOperatorList.Instance[_Operator].OqlStatement;
        }

		public string GetOql(DatabaseInfo dbInfo)
		{
			// Path is null until Verify or the copy constructor sets it, so an element that has
			// not been verified yields no OQL.
			if (Path == null)
				return string.Empty;

		    var oper = QbeOperatorList.Instance[_Operator];
            
	        // Metadata is looked up from the parsed Path, while the path text passed into the
	        // statement comes from PathString.
	        var metaElement = Oql.Oql.GetMetaElement(Context, Path.ToString());
			
			// With a base object alias set, PathString is rewritten by ReplacePath using the alias
			// and the base object name; a blank alias leaves it unchanged.
			var path = string.IsNullOrWhiteSpace(Context.BaseObjectAlias) 
				? PathString 
				: PathString.ReplacePath(Context.BaseObjectAlias, Context.BaseObjectName);

            return oper.BuildOqlStatement(metaElement, dbInfo, path, DataType, _ItemFrom, _ItemTo);
		}

        public override string ToString()
        {
            // Describes the condition through the operator's GetDetail, using both stored values.
            return QbeOperatorList.Instance[_Operator].GetDetail(_ItemFrom, _ItemTo);
        }
	}
}
