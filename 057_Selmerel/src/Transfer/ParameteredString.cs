/*
 * Parses a statement whose parameters are marked with ParamChar ('@' by default) into a composite
 * format string with numbered placeholders and an ordered list of distinct parameter names. A
 * doubled marker stands for one literal marker. Reading Parameters runs the parse and refills
 * FormatStatement as a side effect, while FormatStatement parses lazily. Subclasses can change the
 * marker and, through IsPath, allow dots in names.
 */
using static Selmerel.Localization.Localizable;
using System.Text;

namespace Selmerel.Transfer
{
    public class ParameteredString
    {
        private string _FormatStatement;
        public ParameteredString(string statement)
        {
            Statement = statement;
        }

        public string Statement { get; set; }
        public virtual char ParamChar => '@';

        public virtual bool IsPath => false;

        public string FormatStatement
        {
            get
            {
                // The cache counts as unset while null or empty, so a statement that formats to an
                // empty string is parsed again on every read.
                if (string.IsNullOrEmpty(_FormatStatement))
                {
                    ParseStatement();
                }
                return _FormatStatement;
            }
            set
            {
                _FormatStatement = value;
            }
        }

        public string[] Parameters
        {
            get
            {
                if (string.IsNullOrEmpty(Statement))
                {
                    return Array.Empty<string>();
                }
                return ParseStatement();
            }
        }

        public static bool IsParameterized(string str)
        {
            // Looks for a literal '@' whatever ParamChar a subclass uses, and an escaped "@@" also
            // counts.
            return str.Contains("@");
        }

        protected virtual string[] ParseStatement()
        {
            var builder = new StringBuilder(Statement.Length);
            var parameters = new List<string>();
            for (var i = 0; i < Statement.Length; ++i)
            {
                var current = Statement[i];
                if (current == ParamChar && NextCharIsParamChar(Statement, i + 1))
                {
                    builder.Append(current);
                    ++i;
                }
                else if (current == ParamChar)
                {
                    var name = GetName(Statement, i + 1);
                    var index = parameters.IndexOf(name);
                    if (index < 0)
                    {
                        parameters.Add(name);
                        index = parameters.Count - 1;
                    }

                    if (name.Length == 0)
                    {
                        // A marker followed by no valid name character, such as a trailing "@",
                        // throws with the marker's position.
                        throw new TransferException(string.Format(Messages.ParameterNamepathMustFollowP0CharacterInStatementAtPositionP1.Text, ParamChar, i));
                    }

                    builder.Append($"{{{index}}}");
                    // Skips the name's characters; the loop's own increment then moves past the
                    // last one.
                    i += name.Length;
                }
                else
                {
                    builder.Append(current);
                }
            }

            _FormatStatement = builder.ToString();

            return parameters.ToArray();
        }

        private bool NextCharIsParamChar(string statement, int index)
        {
            return statement.Length > index && statement[index] == ParamChar;
        }
        private string GetName(string str, int startAt)
        {
            var name = string.Empty;
            for (var i = startAt; i < str.Length; ++i)
            {
                var c = str[i];
                if (!IsValidChar(c))
                {
                    break;
                }
                name += c;
            }

            return name;
        }

        private bool IsValidChar(char c)
        {
            // Dots are accepted only when IsPath is true, so "@Order.Id" otherwise yields the name
            // "Order" followed by the literal text ".Id".
            return char.IsLetter(c) || char.IsDigit(c) || c == '_' || (IsPath && c == '.');
        }
    }
}
