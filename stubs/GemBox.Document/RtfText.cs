// Stand-in for the GemBox.Document library (which no registry serves): a plain reading of an RTF
// document's control words into paragraphs of text. Formatting, pictures, fields' codes, headers,
// footers, footnotes and the document's tables (font, colour, style, list) are left out; \par, \line
// and \cell end a paragraph.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GemBox.Document
{
    internal static class RtfText
    {
        // Destinations whose text is not part of the document body.
        private static readonly HashSet<string> SkippedDestinations = new HashSet<string>(StringComparer.Ordinal)
        {
            "fonttbl", "colortbl", "stylesheet", "info", "pict", "object", "header", "headerl", "headerr",
            "headerf", "footer", "footerl", "footerr", "footerf", "footnote", "fldinst", "listtable",
            "listoverridetable", "rsidtbl", "generator", "themedata", "colorschememapping", "latentstyles",
            "datastore", "xmlnstbl", "filetbl", "revtbl", "bkmkstart", "bkmkend", "annotation", "atnid",
            "atnauthor", "shppict", "nonshppict", "xe", "tc", "txe", "userprops", "docvar",
        };

        private sealed class State
        {
            public bool Skip;
            public int UnicodeSkip = 1;
        }

        public static void Read(string rtf, Element document)
        {
            var encoding = Encoding.Latin1;
            var text = new StringBuilder();
            var bytes = new List<byte>();
            var states = new Stack<State>();
            var state = new State();
            var pendingSkip = 0; // fallback characters still to drop after a \uN

            void FlushBytes()
            {
                if (bytes.Count == 0)
                    return;
                text.Append(encoding.GetString(bytes.ToArray()));
                bytes.Clear();
            }

            void Append(string s)
            {
                FlushBytes();
                text.Append(s);
            }

            void EndParagraph()
            {
                FlushBytes();
                var paragraph = document.Add(new Element(ElementType.Paragraph));
                if (text.Length > 0)
                    paragraph.Add(new Run(text.ToString()));
                text.Clear();
            }

            var i = 0;
            while (i < rtf.Length)
            {
                var c = rtf[i];
                if (c == '{')
                {
                    states.Push(state);
                    state = new State { Skip = state.Skip, UnicodeSkip = state.UnicodeSkip };
                    pendingSkip = 0;
                    i++;
                    // "{\*\dest" marks a destination a reader that does not know it skips.
                    if (i + 1 < rtf.Length && rtf[i] == '\\' && rtf[i + 1] == '*')
                    {
                        state.Skip = true;
                        i += 2;
                    }
                    continue;
                }
                if (c == '}')
                {
                    if (states.Count > 0)
                        state = states.Pop();
                    pendingSkip = 0;
                    i++;
                    continue;
                }
                if (c == '\r' || c == '\n')
                {
                    i++;
                    continue;
                }
                if (c != '\\')
                {
                    if (pendingSkip > 0)
                        pendingSkip--;
                    else if (!state.Skip)
                        Append(c.ToString());
                    i++;
                    continue;
                }

                // A control symbol or control word.
                i++;
                if (i >= rtf.Length)
                    break;
                var symbol = rtf[i];
                if (!char.IsLetter(symbol))
                {
                    i++;
                    string output = null;
                    switch (symbol)
                    {
                        case '\'':
                            if (i + 2 <= rtf.Length
                                && byte.TryParse(rtf.AsSpan(i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var b))
                            {
                                i += 2;
                                if (pendingSkip > 0)
                                    pendingSkip--;
                                else if (!state.Skip)
                                    bytes.Add(b);
                            }
                            continue;
                        case '\\':
                        case '{':
                        case '}':
                            output = symbol.ToString();
                            break;
                        case '~':
                            output = "\u00A0";
                            break;
                        case '_':
                            output = "\u2011";
                            break;
                        case '\r':
                        case '\n':
                            if (!state.Skip)
                                EndParagraph();
                            continue;
                    }
                    if (output != null)
                    {
                        if (pendingSkip > 0)
                            pendingSkip--;
                        else if (!state.Skip)
                            Append(output);
                    }
                    continue;
                }

                var start = i;
                while (i < rtf.Length && char.IsLetter(rtf[i]))
                    i++;
                var word = rtf.Substring(start, i - start);
                int? parameter = null;
                var numberStart = i;
                if (i < rtf.Length && rtf[i] == '-')
                    i++;
                while (i < rtf.Length && char.IsDigit(rtf[i]))
                    i++;
                if (i > numberStart && int.TryParse(rtf.AsSpan(numberStart, i - numberStart), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var number))
                    parameter = number;
                if (i < rtf.Length && rtf[i] == ' ')
                    i++;

                if (SkippedDestinations.Contains(word))
                {
                    state.Skip = true;
                    continue;
                }
                switch (word)
                {
                    case "ansicpg":
                        if (parameter.HasValue)
                            encoding = EncodingOf(parameter.Value);
                        break;
                    case "uc":
                        state.UnicodeSkip = parameter ?? 1;
                        break;
                    case "u":
                        if (parameter.HasValue && !state.Skip)
                            Append(((char)(short)parameter.Value).ToString());
                        pendingSkip = state.UnicodeSkip;
                        break;
                    case "bin":
                        // Binary data of the given length follows.
                        i += Math.Max(parameter ?? 0, 0);
                        break;
                    case "par":
                    case "line":
                    case "cell":
                        if (!state.Skip)
                            EndParagraph();
                        break;
                    case "tab":
                        if (!state.Skip)
                            Append("\t");
                        break;
                    case "emdash":
                        if (!state.Skip)
                            Append("\u2014");
                        break;
                    case "endash":
                        if (!state.Skip)
                            Append("\u2013");
                        break;
                    case "bullet":
                        if (!state.Skip)
                            Append("\u2022");
                        break;
                    case "lquote":
                        if (!state.Skip)
                            Append("\u2018");
                        break;
                    case "rquote":
                        if (!state.Skip)
                            Append("\u2019");
                        break;
                    case "ldblquote":
                        if (!state.Skip)
                            Append("\u201C");
                        break;
                    case "rdblquote":
                        if (!state.Skip)
                            Append("\u201D");
                        break;
                }
            }

            FlushBytes();
            if (text.Length > 0)
                EndParagraph();
        }

        private static Encoding EncodingOf(int codePage)
        {
            try
            {
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                return Encoding.GetEncoding(codePage);
            }
            catch (Exception e) when (e is ArgumentException || e is NotSupportedException)
            {
                return Encoding.Latin1;
            }
        }
    }
}
