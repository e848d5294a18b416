using System.Collections.Generic;
using System.Text;

namespace JaldaLin
{
    /// <summary>
    /// One element: its tag, attributes, child elements and text (Value, the text outside the
    /// children, entities decoded). Parsing starts just past the element's '&lt;' and ends just
    /// past its closing tag.
    /// </summary>
    public class NanoXmlNode : NanoXmlBase
    {
        private readonly string _tag;
        private readonly string _value;
        private readonly List<NanoXmlNode> _children = new List<NanoXmlNode>();
        private readonly List<NanoXmlAttribute> _attributes = new List<NanoXmlAttribute>();

        public string Tag => _tag;
        public string Value => _value;
        public IEnumerable<NanoXmlNode> Children => _children;
        public IEnumerable<NanoXmlAttribute> Attributes => _attributes;

        internal NanoXmlNode(string str, ref int i)
        {
            var attributes = _attributes;
            _tag = ParseElement(str, ref i, ref attributes, '>', '/');

            if (str[i] == '/')
            {
                // "<tag/>"
                i++;
                if (str[i] != '>')
                    throw new NanoXmlException("Unexpected token");
                i++;
                _value = string.Empty;
                return;
            }

            // past '>'
            i++;

            var text = new StringBuilder();
            while (true)
            {
                var next = str.IndexOf('<', i);
                if (next < 0)
                    throw new NanoXmlException("Unexpected end");

                text.Append(str, i, next - i);
                i = next + 1;

                if (str[i] == '/')
                {
                    i++;
                    var closing = GetName(str, ref i, '>');
                    if (closing != _tag)
                        throw new NanoXmlException($"Closing tag {closing} does not match {_tag}");
                    SkipSpaces(str, ref i);
                    if (str[i] != '>')
                        throw new NanoXmlException("Unexpected token");
                    i++;
                    break;
                }

                if (str[i] == '!')
                {
                    // comment or CDATA inside the element
                    if (str.Substring(i).StartsWith("![CDATA["))
                    {
                        var end = str.IndexOf("]]>", i);
                        text.Append(str, i + 8, end - i - 8);
                        i = end + 3;
                    }
                    else
                    {
                        i = str.IndexOf('>', i) + 1;
                    }
                    continue;
                }

                _children.Add(new NanoXmlNode(str, ref i));
            }

            _value = Decode(text.ToString().Trim());
        }
    }
}
