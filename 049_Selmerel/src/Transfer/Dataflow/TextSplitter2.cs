/*
 * Splits a string into pieces by fixed length, words, sentences or paragraphs, as chosen by the
 * SplitterType in the options given at construction. SplitText dispatches to one of four
 * iterators, each walking the text once while tracking where the current piece starts and how many
 * characters it has, yielding a substring at each break plus a final piece for leftover
 * characters.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Transfer.Dataflow;

public class TextSplitter2
{
    private readonly SplitterOptions _options;

    public TextSplitter2(SplitterOptions options)
    {
        _options = options;
    }

    public IEnumerable<string> SplitText(string text)
    {
        // The switch runs eagerly, so an unknown SplitterType throws here, while the helper
        // iterators do no work until enumerated; None returns the whole text as one piece.
        return _options.SplitterType switch
        {
            SplitterType.None => new string[] { text },
            SplitterType.FixedLength => SplitByFixedLength(text),
            SplitterType.Word => SplitByWord(text),
            SplitterType.Sentence => SplitBySentence(text),
            SplitterType.Paragraph => SplitByParagraph(text),
            _ => throw new ArgumentException("Invalid splitter type")
        };
    }

    private IEnumerable<string> SplitByFixedLength(string text)
    {
        var start = 0;
        var current = 0;
        while (current < text.Length)
        {
            // The last piece takes whatever remains: for 10 characters and TokenLength 4 the
            // pieces are 4, 4 and 2 characters long.
            var length = Math.Min(_options.TokenLength, text.Length - start);
            yield return text.Substring(start, length);
            start += length;
            current += length;
        }
    }

    private IEnumerable<string> SplitByWord(string text)
    {
        var start = 0;
        var current = 0;
        var length = 0;

        while (current < text.Length)
        {
            // Whitespace ends a word and is not counted in length; with single spaces, "ab cd"
            // yields "ab" and "cd".
            if (char.IsWhiteSpace(text[current]))
            {
                if (length > 0)
                {
                    yield return text.Substring(start, length);
                    length = 0; 
                    start = current + 1; 
                }
            }
            else
            {
                length++; 
            }
            current++;
        }

        if (length > 0)
        {
            yield return text.Substring(start, length);
        }
    }

    private IEnumerable<string> SplitBySentence(string text)
    {
        var start = 0;
        int length = 0;

        for (int current = 0; current < text.Length; current++)
        {
            if (text[current] is '.' or '!' or '?')
            {
                // A terminator ends a sentence only when whitespace follows it and is left out of
                // the piece, so "Hi. Yo" yields "Hi" and " Yo", while the period in "3.5" is kept
                // as text; a terminator at the very end is dropped, so "Hi." yields "Hi".
                if (length > 0 && current + 1 < text.Length && char.IsWhiteSpace(text[current + 1]))
                {
                    yield return text.Substring(start, length);
                    length = 0; 
                    start = current + 1; 
                }
                else if (current + 1 < text.Length)
                {
                    length++;
                }
            }
            else
            {
                length++; 
            }
        }

        if (length > 0)
        {
            yield return text.Substring(start, length);
        }
    }

    private IEnumerable<string> SplitByParagraph(string text)
    {
        var start = 0;
        var current = 0;
        var length = 0;

        while (current < text.Length)
        {
            var currentChar = text[current];

            // Line feed, form feed and a carriage return directly before a line feed count as
            // breaks and are left out of length; a lone carriage return counts as text.
            if (currentChar == '\n' ||
                (currentChar == '\r' && text.Length > current + 1 && text[current + 1] == '\n' || currentChar == '\f'))
            {
                if (length > 0)
                {
                    yield return text.Substring(start, length);
                    length = 0; 
                    start = current + 1; 
                }
            }
            else
            {
                length++; 
            }

            current++;
        }

        if (length > 0)
        {
            yield return text.Substring(start, length);
        }
    }
    
}
