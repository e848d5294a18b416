/*
 * Sorts a single text value into a domain category. The general data-type detector runs first, and
 * integer, real, date, time and boolean results map straight across. Any other value is tested
 * against text patterns: email, US zip code, US phone, SSN and address, in that order. A value
 * that matches none of them is reported as String.
 */
using Selmerel.Core;
using Selmerel.Functions;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer.AutoLayout;

internal class AglFieldTypeDetector
{
	public enum DomainDataType
	{
		Unknown,
		Email,
		UsPhone,
		NonUsPhone,
		SSN,
		Real,
		Integer,
		Date,
		DateRange,
		Time,
		Boolean,
		PersonName,
		CompanyName,
		Percent,
		MultiLineText,
		Address,
		PostalCode,
		UsZipCode,
		City,
		CountryName,
		ProvinceState,
		String
	}

	public static DomainDataType GetFieldType(string value)
	{
		DataType dataType = DataTypeHelper.GetDataType(value);
		return GetDomainDataType(dataType, value);
	}

	private static DomainDataType GetDomainDataType(DataType dataType, string value)
	{
		DomainDataType result = dataType switch
		{
			DataType.Integer => DomainDataType.Integer, 
			DataType.Real => DomainDataType.Real, 
			DataType.Date => DomainDataType.Date, 
			DataType.Time => DomainDataType.Time, 
			DataType.Boolean => DomainDataType.Boolean, 
			_ => DetectDomainDataType(value), 
		};
		return result;
	}

	/// <summary>
	/// The first test that matches decides the result, so a value that more than one check would
	/// accept gets the earlier category in this chain.
	/// </summary>
	private static DomainDataType DetectDomainDataType(string value)
	{
		if (value.IsValidEmail())
		{
			return DomainDataType.Email;
		}
		if (RegexFunctions.IsUSZipCode(value))
		{
			return DomainDataType.UsZipCode;
		}
		if (RegexFunctions.IsUSPhone(value))
		{
			return DomainDataType.UsPhone;
		}
		if (RegexFunctions.IsSSN(value))
		{
			return DomainDataType.SSN;
		}
		if (RegexFunctions.MightBeAddress(value))
		{
			return DomainDataType.Address;
		}
		return DomainDataType.String;
	}
}
