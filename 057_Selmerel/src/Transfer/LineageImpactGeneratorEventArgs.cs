/*
 * Carries a document path, an action and a message for lineage impact events.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
	public class LineageImpactGeneratorEventArgs : EventArgs
	{
		public string DocumentPath { get; set; } = string.Empty;

		public DocumentAction Action { get; set; }

		public string Message { get; set; } = string.Empty;

		/// <summary>
		/// With a blank message, it prints the path and action; otherwise, only the localized error
		/// text containing the message.
		/// </summary>
		public override string ToString()
		{
			if (string.IsNullOrWhiteSpace(Message))
			{
				return string.Format("{0} {1}", DocumentPath, Action);
			}

			return string.Format(Localizable.Strings.ErrorP0, Message);
		}
	}
}
