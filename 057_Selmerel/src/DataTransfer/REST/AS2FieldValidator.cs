using Selmerel.Localization;
using Selmerel.Transfer.Workflow;
using System.Security.Cryptography.X509Certificates;

namespace Selmerel.DataTransfer.REST;

/// <summary>
/// Keeps the current field in per-thread static members, so calls running at the same time on
/// different threads do not read each other's values.
/// </summary>
public class AS2FieldValidator
{
	[System.ThreadStatic]
	private static string _fieldValue;
	[System.ThreadStatic]
	private static string _errorMessage;

	/// <summary>
	/// Method to validate the check implementation to all fields in the array of fields
	/// </summary>
	public static void ValidateFields(
		ref bool result, 
		ref string message,
		FieldValidationInfo[] fields)
	{
		// Stops at the first empty field, leaving its message in the ref message.
		foreach (var field in fields)
		{
			SetFields(field);

			ValidateField(ref result, ref message);

			if(!result) break;
		}
	}

	/// <summary>
	/// Method to set fields value to private fields used in validation
	/// </summary>
	private static void SetFields(FieldValidationInfo field)
	{
		_fieldValue = field.FieldValue;
		_errorMessage = field.ErrorMessage;
	}

	/// <summary>
	/// Method to validate if fields are empty or not
	/// </summary>
	private static void ValidateField(ref bool result, ref string message)
	{
		// Null, empty and whitespace-only values all count as not provided.
		if (string.IsNullOrWhiteSpace(_fieldValue))
		{
			result = false;
			message = _errorMessage;
		}
	}


	/// <summary>
	/// Verifies if the certificate password is able to unlock the certificate or not
	/// </summary>
	public static void ValidateCertificate(
		ref bool result,
		ref string message,
		CertificateInfo certificateInfo)
	{
		// Skipped when an earlier check already failed, keeping that earlier message.
		if (!result)
			return;

		try
		{
			// Loading the file with the password is the test; any exception, including a missing
			// file, is reported as a wrong password.
			new X509Certificate2(certificateInfo.CertificateFilePath.Path, certificateInfo.CertificatePassword);
		}
		catch
		{
			result = false;
			message = Localizable.Messages.ThePasswordDoesNotMatchTheCertificatePassword.Text;
		}
	}
}
