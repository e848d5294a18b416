/*
 * Abstract base for flow parameters that keep each value in two forms. One is a serialized string
 * in CurrentValueStr or NewValueStr, which XML serialization persists; the other is an object in
 * _CurrentValue or _NewValue, which serialization ignores. Reads rebuild the objects lazily
 * through SetValues when only the strings are present. Writes go through the subclass's Set...Imp
 * method and then SetStrings, so both forms stay in step. The XmlInclude list names the concrete
 * subclasses the serializer may meet in place of this type.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer
{
	[DebuggerDisplayAttribute("{GetType().Name} {Name}, Cur={CurrentValueStr}, New={NewValueStr}")]
	[XmlInclude(typeof(ParameterInfoDbInfo))]
	[XmlInclude(typeof(ParameterInfoNoSqlInfo))]
	[XmlInclude(typeof(ParameterInfoWebConnectInfo))]
	[XmlInclude(typeof(ParameterInfoFtpConnectInfo))]
	[XmlInclude(typeof(ParameterInfoAS2ConnectInfo))]
	[XmlInclude(typeof(ParameterInfoSingleValue))]
	[XmlInclude(typeof(ParameterInfoFilePath))]
	[XmlInclude(typeof(ParameterInfoDirectoryPath))]
	[XmlInclude(typeof(ParameterInfoFilePathWithIterationOption))]
	[XmlInclude(typeof(ParameterRestApiConnectInfo))]
	public abstract class ParameterInfoBase : NamedBase
	{
		public abstract void SetValues();
		public abstract void SetStrings();
		public abstract object GetCurrentValueClone();
		protected abstract void SetNewValueImp(object value);
		protected abstract void SetCurrentValueImp(object value);
		public abstract bool CurrentValueEquals(object value);
		protected abstract bool AreCurrentAndNewValuesSameImp();

		[XmlIgnore]
		public bool ShouldUseLegacyParameterSyntax { get; set; }
		public string CurrentValueStr { get; set; }
		public string NewValueStr { get; set; }

		[XmlIgnore]
		protected object _CurrentValue { get; set; }
		[XmlIgnore]
		protected object _NewValue { get; set; }

		public DataType DataType { get; set; }
		public ParameterDirection Direction { get; set; }
		public bool IsDynamic { get; set; }
		public string ParameterPath  { get; set; }

		[XmlIgnore]
		public object NewValue
		{
			get
			{
				// After deserialization only NewValueStr is filled, so the first read builds the
				// object; the subclass SetValues fills the current object too.
				if (_NewValue == null && string.IsNullOrEmpty(NewValueStr) == false)
				{
					SetValues();
				}

				return _NewValue;
			}

			set
			{
				// The value is validated and stored first, and then the strings are regenerated
				// from it, so the order of these two calls matters.
				SetNewValueImp(value);
				SetStrings();
			}
		}

		[XmlIgnore]
		public ParameterPropertyInfo PropertyInfo { get; set; }

		public ParameterValueType ValueType { get; set; }

		public bool SupportsInterpolation { get; set; }
		
		public object GetCurrentValue()
		{
			if (_CurrentValue == null && string.IsNullOrEmpty(CurrentValueStr) == false)
			{
				SetValues();
			}

			return _CurrentValue;
		}

		public void SetCurrentValue(object value)
		{
			SetCurrentValueImp(value);
			SetStrings();
		}

		public virtual string GetCurrentValueStringForDistinct()
		{
			return CurrentValueStr;
		}

		public virtual ParameterInfoBase GetParameterInfoForDistinct()
		{
			return this;
		}

		/// <summary>
		/// The default assumes the other parameter is a ParameterInfoSingleValue; subclasses that
		/// hold other value types override it.
		/// </summary>
		public virtual void SetCurrentValueFromDistinct(object value)
		{
			NewValue = ((ParameterInfoSingleValue)value).NewValue;
		}

		public virtual void Verify(string name, FlowDocumentVerifier verifier)
		{
		}

		public void SetPropertyValue(object obj)
		{
			// Writes the raw _NewValue field, so a value that exists only in NewValueStr is not
			// loaded first; when PropertyInfo is null, nothing happens.
			PropertyInfo?.SetValue(obj, _NewValue);
		}

		public object GetPropertyValue(object obj)
		{
			return PropertyInfo?.GetPropertyValue(obj);
		}

		public bool AreCurrentAndNewValueSame()
		{
			// The fields are read directly, so values not yet deserialized count as different; the
			// subclass comparison runs only on non-null values of the same runtime type.
			return _CurrentValue != null && _NewValue != null &&
				  _CurrentValue.GetType() == _NewValue.GetType() && AreCurrentAndNewValuesSameImp();
		}
	}
}
