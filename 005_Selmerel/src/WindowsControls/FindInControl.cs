/*
 * Searches the items of a control for the next one whose text matches the find options. It matches
 * either as plain text or as a regular expression, and can be case-sensitive or whole-word.
 * Subclasses supply the current position, the items below or above it in visit order, and each
 * item's text. FindNext walks that sequence and returns the first matching item, or null when none
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
	public abstract class FindInControl
	{
		public FindInControl(FindOptions options)
		{
			Options = options;
		}

		public object FindNext()
		{
			// Empty or null search text returns null at once, without asking for a search
			// position.
			if (string.IsNullOrEmpty(Options.FindText))
			{
				return null;
			}

			var position = GetSearchPosition();

			if (Options.SearchUp)
			{
				return FindUp(position);
			}

			return FindDown(position);
		}

		private object FindDown(SearchPosition position)
		{
			var objectsToSearch = GetObjectsDown(position);
			foreach (var objectToSearch in objectsToSearch)
			{
				if (IsMatch(objectToSearch))
				{
					return objectToSearch;
				}
			}

			return null;
		}

		private object FindUp(SearchPosition position)
		{
			var objectsToSearch = GetObjectsUp(position);
			foreach (var objectToSearch in objectsToSearch)
			{
				if (IsMatch(objectToSearch))
				{
					return objectToSearch;
				}
			}

			return null;
		}

		/// <summary>
		/// In normal mode every occurrence is tried until one stands as a whole word. For example,
		/// "cat" in "concat cat" fails at index 3, because 'n' comes before it, and then succeeds
		/// at index 7.
		/// </summary>
		protected virtual bool IsMatch(object objectToMatch)
		{
			var valueStr = GetObjectValue(objectToMatch);
			if (Options.SearchType == FindReplaceSearchType.Normal)
			{
				var comparison = Options.MatchCase ? JaldaLinContext.CaseSensitiveStringComparison : JaldaLinContext.CaseInsensitiveStringComparison;
				var index = valueStr.IndexOf(Options.FindText, comparison);

				//Not found
				if (index < 0)
				{
					return false;
				}

				//No need to see whole word so normally found
				if (!Options.MatchWholeWord)
				{
					return true;
				}

				//Whole word should be checked

				while (index >= 0)
				{
					var wholeWord = IsWholeWord(valueStr, index, Options.FindText.Length);
					if (wholeWord)
					{
						return true;
					}

					// Restarting from index + 1 also lets overlapping occurrences be checked.
					index = valueStr.IndexOf(Options.FindText, index + 1, comparison);
				}

				return false;
			}

			// In regex mode FindText is the pattern itself. Each match Regex returns is then
			// tested for whole-word boundaries in turn.
			var matches = Regex.Matches(valueStr, Options.FindText, Options.MatchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
			if (matches == null || matches.Count == 0)
			{
				return false;
			}

			if (!Options.MatchWholeWord)
			{
				return true;
			}

			foreach (Match match in matches)
			{
				var wholeWord = IsWholeWord(valueStr, match.Index, match.Length);
				if (wholeWord)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// A match counts as whole when the characters just before and just after it are absent or
		/// are a space, newline, tab or carriage return. Punctuation counts as part of a word, so
		/// "cat," does not match "cat".
		/// </summary>
		private bool IsWholeWord(string valueStr, int start, int length)
		{
			//if there is a character before start then check...
			if (start != 0)
			{
				var charAtBefore = valueStr[start - 1];
				//is character before match not breaker for a word then notFound
				if (IsNotWordBreaker(charAtBefore))
				{
					return false;
				}
			}

			//if there is a character after match then check
			if (valueStr.Length > start + length)
			{
				var charAtAfter = valueStr[start + length];
				//is this a character then notFound
				if (IsNotWordBreaker(charAtAfter))
				{
					return false;
				}
			}

			return true;
		}

		private bool IsNotWordBreaker(char p)
		{
			return " \n\t\r".IndexOf(p) < 0;
		}

		public FindOptions Options { get; private set; }

		protected abstract string GetObjectValue(object childObject);
		protected abstract SearchPosition GetSearchPosition();

		protected abstract IEnumerable<object> GetObjectsDown(SearchPosition position);
		protected abstract IEnumerable<object> GetObjectsUp(SearchPosition position);
	}
}
