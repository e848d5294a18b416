/*
 * Draws a single-line mask of column layout in a fixed-width buffer of spaces. Numeric columns are
 * marked with '$' at their start and a marker character across the rest of their width. Text
 * columns are filled with a different marker. Columns are clipped at the buffer width. The result
 * is cut after the last non-space position. The buffer persists, so successive Build calls add to
 * earlier marks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	internal class FieldPatternBuilder
	{
		private readonly char[] _pattern;

		public FieldPatternBuilder(int maxLength)
		{
			_pattern = new char[maxLength];
			_pattern.SetAll(' ');
		}

		/// <summary>
		/// Example with maxLength 10: numeric at 2, length 3, fills positions 2 to 4; text at 6,
		/// length 2, fills 6 to 7; the returned string has 8 characters.
		/// </summary>
		public string Build(List<(string FieldName, int Position, int Length, bool IsNumeric)> columns)
		{
			foreach (var column in columns)
			{
				if (column.IsNumeric)
				{
					// Numeric columns are marked only when they start inside the pattern.
					if (column.Position >= 0 && column.Position < _pattern.Length)
					{
						_pattern[column.Position] = '$';
						for (int i = 1; i < column.Length; i++)
						{
							if (column.Position + i < _pattern.Length)
							{
								_pattern[column.Position + i] = '\u0084';
							}
						}
					}
				}
				else
				{
					for (int i = 0; i < column.Length; i++)
					{
						if (column.Position + i < _pattern.Length)
						{
							_pattern[column.Position + i] = '\u0080';
						}
					}
				}
			}

			// Max needs at least one non-space position; if no column marks anything, it throws.
			var maxContentLength = _pattern.Select((c, i) => new { Char = c, Index = i })
										   .Where(x => x.Char != ' ')
										   .Max(x => x.Index);

			return new string(_pattern, 0, maxContentLength + 1);
		}

		private char GetPatternChar(char c)
		{
			return c switch
			{
				'-' => '-',
				'.' => '.',
				',' => ',',
				' ' => ' ',
				_ when char.IsDigit(c) => '\u0084',
				_ when char.IsLetter(c) => '\u0080',
				_ => '\u00AF'
			};
		}
	}
}
