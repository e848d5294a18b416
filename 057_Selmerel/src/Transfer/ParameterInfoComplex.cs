/*
 * Generic base for parameters whose value is an object of type T that is persisted as XML.
 * SetValues deserializes the strings with XmlConverter, and SetStrings serializes the objects
 * back. Both setters pass values through GetValidatedValue. A new value may also be a string that
 * ParameterContext says needs resolving; it is kept as a plain string rather than converted to T.
 */
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
	[XmlInclude(typeof(ParameterInfoDbInfo))]
	[XmlInclude(typeof(ParameterInfoNoSqlInfo))]
	[XmlInclude(typeof(ParameterInfoWebConnectInfo))]
	[XmlInclude(typeof(ParameterInfoFilePathWithIterationOption))]
	[XmlInclude(typeof(ParameterRestApiConnectInfo))]
	public abstract class ParameterInfoComplex<T> : ParameterInfoBase
	{
		public override void SetValues()
		{
			// The current object is deserialized only once, and an object that is already loaded
			// is kept; the new value, by contrast, is reparsed on every call.
			if (!string.IsNullOrEmpty(CurrentValueStr) && _CurrentValue == null)
			{
				_CurrentValue = (T)XmlConverter.XmlToClassObject(CurrentValueStr, typeof(T));
			}

			if (!string.IsNullOrEmpty(NewValueStr))
			{
				// A string that still needs resolving cannot be turned into T, so it is read back
				// as a plain string.
				if (!ParameterContext.NeedsResolving(NewValueStr))
				{
					_NewValue = (T)XmlConverter.XmlToClassObject(NewValueStr, typeof(T));
				}
				else
				{
					_NewValue = XmlConverter.XmlToClassObject(NewValueStr, typeof(string));
				}
			}
		}

		public override object GetCurrentValueClone()
		{
			if (string.IsNullOrEmpty(CurrentValueStr) == false)
			{
				return (T)XmlConverter.XmlToClassObject(CurrentValueStr, typeof(T));
			}

			return null;
		}

		public override void SetStrings()
		{
			// Only non-null objects are serialized, so a null object leaves its string as it was.
			if (_CurrentValue != null)
			{
				CurrentValueStr = XmlConverter.ClassObjectToXml(_CurrentValue);
			}

			if (_NewValue != null)
			{
				NewValueStr = XmlConverter.ClassObjectToXml(_NewValue);
			}
		}

		protected override void SetNewValueImp(object value)
		{
			_NewValue = GetValidatedValue(value);
		}

		private object GetValidatedValue(object value)
		{
			// Accepts a T, a string that needs resolving, or null, which is stored as default(T);
			// any other value throws a TransferException that names the parameter.
			return value switch
			{
				T tValue => tValue,
				string {} strValue when ParameterContext.NeedsResolving(strValue) => strValue,
				null => default(T),
				_ => throw new TransferException(string.Format(Localizable.Messages.InvalidValueForParameterP0.Text, Name))
			};
		}
		protected override void SetCurrentValueImp(object value)
		{
			_CurrentValue = GetValidatedValue(value);
		}
	}
}
