/*
 * Sets the current thread's culture to a document's culture for the life of the object and, on
 * Dispose, sets it back to the culture that was current at construction, so it suits a using
 * block. When the document does not maintain its locale or names no culture, nothing is captured
 * and Dispose does nothing.
 */
using System;
using System.Globalization;
using System.Threading;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Perservers culture info
	/// </summary>
	public class LocaleState : IDisposable
	{
		private CultureInfo OriginalCulture { get; }

		private bool HasCultureChanged
		{
			get
			{
				if (OriginalCulture == null)
					return false;
				return Thread.CurrentThread.CurrentCulture != OriginalCulture;
			}
		}

		public LocaleState(UdDocument doc) : this(null, doc.Options.MaintainLocale ? doc.Options.Culture : null)
		{
		}

		private LocaleState(string cultureName, string newCultureName)
		{
			if (string.IsNullOrEmpty(newCultureName))
				return;
			
			OriginalCulture = string.IsNullOrEmpty(cultureName) ? CultureInfo.CurrentCulture : new CultureInfo(cultureName);
			SetCulture(newCultureName);
		}

		public void Dispose()
		{
			if (HasCultureChanged)
				SetCulture(OriginalCulture);
		}

		private void SetCulture(CultureInfo culture)
		{
			Thread.CurrentThread.CurrentCulture = culture;
		}

		private void SetCulture(string cultureName)
		{
			var culture = new CultureInfo(cultureName);
			SetCulture(culture);
		}
	}
}
