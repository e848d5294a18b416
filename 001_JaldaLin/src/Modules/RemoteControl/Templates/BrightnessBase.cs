/*
 * Supplies the runtime that the generated Razor template's Execute relies on to render HTML.
 * Generate stores the target writer in a field, runs Execute and then clears the field, so the
 * Write helpers only have a destination during that call. WriteLiteral emits text unchanged. Write
 * HTML-encodes a value's ToString, or lets an Action<TextWriter> write for itself.
 * WriteAttributeTo builds one attribute from a list of parts, dropping null and false parts.
 */
namespace JaldaLin.Modules.RemoteControl.Templates
{
    #pragma warning disable 1591

    using System;
    using System.IO;
    using System.Net;

    public abstract class BrightnessBase
    {
        private System.IO.TextWriter __razor_writer;

        /// <summary>
        /// Created per instance, so a caller can swap in its own helper before generating.
        /// </summary>
        public RemoteControlHtml Html { get; set; } = new RemoteControlHtml();

        public abstract void Execute();

        public string GenerateString()
        {
            using(var writer = new StringWriter())
            {
                Generate(writer);

                return writer.ToString();
            }
        }

        public void Generate(TextWriter writer)
        {
            // Every Write helper reads this field, so the order set, Execute, clear must stay
            // intact; reset afterwards so the writer is not kept alive.
            __razor_writer = writer;

            Execute();

            __razor_writer = null;
        }

        protected void WriteLiteral(string value)
        {
            __razor_writer.Write(value);
        }

        protected static void WriteLiteralTo(TextWriter writer, string value)
        {
            writer.Write(value);
        }

        protected void Write(object value)
        {
            WriteTo(__razor_writer, value);
        }

        protected static void WriteTo(TextWriter writer, object value)
        {
            // A null value writes nothing at all, not even an empty string.
            if (value == null) return;

            switch (value)
            {
                // A delegate writes straight to the output, so its text bypasses HTML encoding.
                case Action<TextWriter> act:
                    act(writer);
                    break;
                default:
                    writer.Write(WebUtility.HtmlEncode(value.ToString()));
                    break;
            }
        }

        protected void WriteAttribute(string name, string prefix, string suffix, params System.Tuple<string, object, bool>[] values)
        {
            WriteAttributeTo(__razor_writer, name, prefix, suffix, values);
        }

        protected static void WriteAttributeTo(TextWriter writer, string name, string prefix,
            string suffix, params System.Tuple<string, object, bool>[] values)
        {
            // With no parts the attribute still appears, empty, e.g. ` id=""`.
            if (values.Length == 0)
            {
                writer.Write(prefix);
                writer.Write(suffix);

                return;
            }

            var first = true;
            var wroteSomething = false;
            for (var i = 0; i < values.Length; i++)
            {
                // Each part carries its own separator, its value, and whether the value is written
                // raw or through WriteTo.
                var (prefix1, item, literal) = values[i];

                switch (item)
                {
                    case null:
                        continue;
                    // A true part is replaced by the attribute name, e.g. checked="checked"; false
                    // and null parts are skipped.
                    case bool b when b:
                        item = name;
                        break;
                    case bool _:
                        continue;
                }

                // The first written part gets the attribute prefix instead of its own separator.
                // For the brightness slider with Id 7 this yields `
                // onchange="brightness_onchange(7, this.value)"`.
                if (first)
                {
                    writer.Write(prefix);
                    first = false;
                }
                else
                {
                    writer.Write(prefix1);
                }

                if (literal)
                {
                    writer.Write(item);
                }
                else
                {
                    WriteTo(writer, item);
                }
                wroteSomething = true;
            }
            // If every part was skipped, neither prefix nor suffix is written, so the attribute
            // disappears entirely.
            if (wroteSomething)
            {
                writer.Write(suffix);
            }
        }
    }
}
