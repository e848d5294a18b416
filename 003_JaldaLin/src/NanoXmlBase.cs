using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace JaldaLin
{
    /// <summary>
    /// Shared scanning steps of the small XML parser used for bridge replies: white space, names,
    /// attribute lists and text with the five predefined entities.
    /// </summary>
    public abstract class NanoXmlBase
    {
        protected static bool IsSpace(char c)
        {
            return c == ' ' || c == '\t' || c == '\n' || c == '\r';
        }

        protected static void SkipSpaces(string str, ref int i)
        {
            while (i < str.Length)
            {
                if (!IsSpace(str[i]))
                {
                    // "<!-- ... -->" comments count as white space.
                    if (str[i] == '<' && i + 3 < str.Length && str[i + 1] == '!' && str[i + 2] == '-' && str[i + 3] == '-')
                    {
                        i += 4;
                        while (i + 2 < str.Length && !(str[i] == '-' && str[i + 1] == '-' && str[i + 2] == '>'))
                            i++;
                        i += 3;
                        continue;
                    }

                    break;
                }

                i++;
            }
        }

        /// <summary>
        /// Reads a name up to white space or any of the given end characters.
        /// </summary>
        protected static string GetName(string str, ref int i, params char[] ends)
        {
            var start = i;
            while (i < str.Length && !IsSpace(str[i]) && !ends.Contains(str[i]))
                i++;

            if (i == start)
                throw new NanoXmlException("Name expected");

            return str.Substring(start, i - start);
        }

        protected static string GetValue(string str, ref int i)
        {
            var quote = str[i];
            if (quote != '"' && quote != '\'')
                throw new NanoXmlException("Unexpected token");

            i++;
            var start = i;
            i = str.IndexOf(quote, i);
            if (i < 0)
                throw new NanoXmlException("Unexpected end");

            var value = str.Substring(start, i - start);
            i++;
            return Decode(value);
        }

        /// <summary>
        /// Reads a name and its attributes, up to endChar: "version="1.0"?" with endChar '?'
        /// leaves i on the '?'. The attributes are added to the list, which is created if null.
        /// </summary>
        protected static string ParseElement(string str, ref int i, ref List<NanoXmlAttribute> attributes, char endChar, char endChar2)
        {
            attributes ??= new List<NanoXmlAttribute>();

            SkipSpaces(str, ref i);
            var name = GetName(str, ref i, endChar, endChar2);

            while (true)
            {
                SkipSpaces(str, ref i);
                if (i >= str.Length)
                    throw new NanoXmlException("Unexpected end");

                if (str[i] == endChar || str[i] == endChar2)
                    return name;

                var attributeName = GetName(str, ref i, '=', endChar, endChar2);
                SkipSpaces(str, ref i);
                if (str[i] != '=')
                    throw new NanoXmlException("Unexpected token");
                i++;
                SkipSpaces(str, ref i);
                attributes.Add(new NanoXmlAttribute(attributeName, GetValue(str, ref i)));
            }
        }

        protected static string Decode(string text)
        {
            return text.IndexOf('&') < 0 ? text : WebUtility.HtmlDecode(text);
        }

        /// <summary>
        /// The parameter number of a reply element: its name less the leading letters, so "s501"
        /// and "sh12" give 501 and 12; -1 where no number follows.
        /// </summary>
        public static int ParseTag(string tag)
        {
            var digits = new string(tag.SkipWhile(c => !char.IsDigit(c)).ToArray());
            return int.TryParse(digits, out var param) ? param : -1;
        }
    }
}
