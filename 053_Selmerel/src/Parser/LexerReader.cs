using Selmerel.Localization;
using System.IO;

namespace Selmerel.Parser
{
	/// <summary>
	/// Walks a TextReader one character at a time, tracking Line, Column and Position, with a
	/// one-character lookahead.
	/// </summary>
	public class LexerReader
	{
		public int Column = 0;
		private readonly TextReader Reader;
		private int Peeked = -1;
		public int Line;
		public int Position;

		public LexerReader(TextReader reader)
		{
			Reader = reader;
		}

		public bool Eof { get; private set; }

		/// <summary>
		/// A peeked character is consumed here with the same line, column and position update
		/// as a character read directly.
		/// </summary>
		public char Read()
		{
			if (Peeked != -1)
			{
				int result = Peeked;
				Peeked = -1;
				if (result == '\n')
				{
					Line++;
					Column = 0;
				}
				else
					Column++;
				Position = Position + 1;
				return (char)result;
			}
			var ch = Reader.Read();
			if (ch == -1)
				Eof = true;
			else if (ch == '\n')
			{
				Line++;
				Column = 0;
			}
			else
				Column++;
			Position++;
			return (char)ch;
		}

		public char Peek()
		{
			if (Peeked != -1)
				return (char)Peeked;
			Peeked = Reader.Read();
			if (Peeked == -1)
				Eof = true;
			return (char)Peeked;
		}
	}
}
