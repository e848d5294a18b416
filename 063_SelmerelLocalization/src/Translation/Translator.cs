/*
 * Runs a localization pass over an XML file and writes both a translated XML copy and a correction
 * CSV. Text nodes are collected into a dictionary keyed by their element path plus their text.
 * They are sent to a provider chosen by TranslatorFactory, then overridden from an optional
 * correction CSV. The dictionary is the shared state: each step mutates its TranslationText
 * entries in place, so the order of steps in Translate matters. Line breaks are encoded as spaced
 * numeric markers before the provider call and decoded after it. A separate check reads a
 * correction-style CSV and reports brace mismatches and overlong control texts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml;


namespace Selmerel.Localization.Translation;

public class Translator
{
    /// <summary>
    /// Overwritten at the start of each run. TranslateAsync copies it to a local, so its background
    /// work keeps the provider it started with.
    /// </summary>
    private ITranslationProvider Provider;

    public void TranslateXml()
    {
    }

    /// <summary>
    /// "\r\n" must be replaced before "\n" alone, otherwise its "\n" would become " 2 " and leave a
    /// stray "\r". The spaces around each marker make a word splitter see it as a separate
    /// all-digit token, so "a\r\nb" becomes "a 12 b".
    /// </summary>
    private string EncodeNewLineAndCarrigeReturn(string Text)
    {
        Text = Text.Replace("\r\n", " 12 ");
        Text = Text.Replace("\n\r", " 21 ");
        Text = Text.Replace("\n", " 2 ");
        return Text;
    }

    /// <summary>
    /// inputFile must exist. When skipTranslated is true, outputFile must exist too, because it is
    /// read before being recreated. writeOutput is attached to Progress only for the duration of
    /// the provider call.
    /// </summary>
    public void Translate(string inputFile, string outputFile, string inCorrectionFile,
        string outCorrectionFile, string language, bool skipTranslated, TranslatorEvent writeOutput)
    {
        Provider = TranslatorFactory.Create(language);

        // Keys are computed here from the raw text, so the encoding below changes SourceText but
        // never the key.
        Dictionary<string, TranslationText> dict = BuildInput(inputFile);

        foreach (var dictItem in dict.Values)
        {
            dictItem.SourceText = EncodeNewLineAndCarrigeReturn(dictItem.SourceText);
        }

        if (skipTranslated)
        {
            // Pre-fills TranslatedText from the existing output file; the provider call below
            // still receives every entry.
            AddTranslatedValues(outputFile, dict);
        }

        Provider.Progress += writeOutput;
        Provider.Translate(dict.Values.ToArray());
        Provider.Progress -= writeOutput;

        foreach (var dictItem in dict.Values)
        {
            // SourceText is decoded as well, so the correction lookup below compares against the
            // original text.
            dictItem.TranslatedText = DecodeNewLineAndCarrigeReturn(dictItem.TranslatedText);
            dictItem.SourceText = DecodeNewLineAndCarrigeReturn(dictItem.SourceText);
        }

        // Applied after the provider so that a CSV override wins over the provider's output.
        LoadCorrectionFile1(inCorrectionFile, dict);

        BuildTranslatedFile(inputFile, outputFile, dict);

        // Runs last because it rewrites SourceText and TranslatedText in place, flattening line
        // breaks and escaping quotes.
        BuildCorrectionFile(outCorrectionFile, dict);
    }

    /// <summary>
    /// Inverse of EncodeNewLineAndCarrigeReturn. The markers only round-trip if the provider keeps
    /// the surrounding spaces and digits, as Reverser does.
    /// </summary>
    private string DecodeNewLineAndCarrigeReturn(string Text)
    {
        Text = Text.Replace(" 12 ", "\r\n");
        Text = Text.Replace(" 21 ", "\n\r");
        Text = Text.Replace(" 2 ", "\n");
        return Text;
    }

    /// <summary>
    /// Same pipeline without the line-break encoding. The provider call and the file writing run in
    /// a thread-pool task that is neither returned nor awaited, so this method returns before the
    /// output files are written.
    /// </summary>
    public void TranslateAsync(string inputFile, string outputFile, string inCorrectionFile,
        string outCorrectionFile, string language, bool skipTranslated, TranslatorEvent writeOutput)
    {
        Provider = TranslatorFactory.Create(language);
        Dictionary<string, TranslationText> dict = BuildInput(inputFile);

        if (skipTranslated)
        {
            AddTranslatedValues(outputFile, dict);
        }

        ITranslationProvider provider = Provider;
        provider.Progress += writeOutput;
        Task.Run(async () =>
        {
            await provider.TranslateAsync(dict.Values.ToArray());
            // Progress is detached once the provider finishes, before any file is written.
            provider.Progress -= writeOutput;
            LoadCorrectionFile1(inCorrectionFile, dict);

            BuildTranslatedFile(inputFile, outputFile, dict);

            BuildCorrectionFile(outCorrectionFile, dict);
        });
    }

    /// <summary>
    /// Walks the XML once and returns one entry per distinct key. A key is the open element names
    /// from the root down, joined by "/", plus the text with every '.' turned into '_'. For
    /// &lt;Root&gt;&lt;Title&gt;Save.&lt;/Title&gt;&lt;/Root&gt; the key is "Root/Title/Save_".
    /// Elements whose name contains "NoLoc" are skipped together with their subtree.
    /// </summary>
    private Dictionary<string, TranslationText> BuildInput(string inputFile)
    {
        Dictionary<string, TranslationText> dict = new Dictionary<string, TranslationText>();
        using (FileStream fs = new FileStream(inputFile, FileMode.Open, FileAccess.Read))
        {
            using (XmlReader xmlReader = XmlReader.Create(fs))
            {
                bool skip = false;
                var elementStack = new Stack<string>();

                while (!xmlReader.EOF)
                {
                    // After Skip the reader already sits on the next node, so reading again here
                    // would pass over it unprocessed.
                    if (!skip)
                    {
                        xmlReader.Read();
                    }

                    skip = false;

                    switch (xmlReader.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (xmlReader.Name.Contains("NoLoc"))
                            {
                                xmlReader.Skip();
                                skip = true;
                            }
                            else
                            {
                                // Self-closing elements produce no EndElement, so pushing them
                                // would leave the stack unbalanced.
                                if (!xmlReader.IsEmptyElement)
                                {
                                    elementStack.Push(xmlReader.LocalName);
                                }
                            }

                            break;

                        case XmlNodeType.Text:
                            if (xmlReader.Value != null)
                            {
                                // A Stack enumerates top-first; Reverse puts the root name first.
                                string key = string.Join("/", elementStack.Reverse())
                                             + "/"
                                             + xmlReader.Value.Replace(".", "_");
                                // Identical text under the same path maps to one key, and the last
                                // occurrence replaces the entry.
                                dict[key] = new TranslationText { SourceText = xmlReader.Value };
                            }

                            break;

                        case XmlNodeType.EndElement:
                            elementStack.Pop();
                            break;
                    }
                }

                return dict;
            }
        }
    }

    /// <summary>
    /// Reads the existing output file with the same traversal and key rule as BuildInput. When a
    /// text node's key is already in the dictionary, its value is copied into TranslatedText; other
    /// keys are ignored. FileMode.Open throws if outputFile does not exist.
    /// </summary>
    private void AddTranslatedValues(string outputFile, Dictionary<string, TranslationText> dict)
    {
        using (FileStream fs = new FileStream(outputFile, FileMode.Open, FileAccess.Read))
        {
            using (XmlReader xmlReader = XmlReader.Create(fs))
            {
                var elementStack = new Stack<string>();
                bool skipped = false;

                // skipped bypasses Read for the node that Skip has already moved to.
                while (skipped || xmlReader.Read())
                {
                    skipped = false;
                    switch (xmlReader.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (xmlReader.Name.Contains("NoLoc"))
                            {
                                xmlReader.Skip();
                                skipped = true;
                            }
                            else
                            {
                                if (!xmlReader.IsEmptyElement)
                                {
                                    elementStack.Push(xmlReader.LocalName);
                                }
                            }

                            break;
                        case XmlNodeType.EndElement:
                            elementStack.Pop();
                            break;
                        case XmlNodeType.Text:
                            if (xmlReader.Value != null)
                            {
                                string key = string.Join("/", elementStack.Reverse())
                                             + "/"
                                             + xmlReader.Value.Replace(".", "_");
                                if (dict.ContainsKey(key))
                                {
                                    dict[key].TranslatedText = xmlReader.Value;
                                }
                            }

                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies manual overrides from CSV lines of the form "source","translation",…; a missing file
    /// makes this a silent no-op.
    /// </summary>
    private void LoadCorrectionFile1(string inCorrectionFile, Dictionary<string, TranslationText> dict)
    {
        if (!File.Exists(inCorrectionFile))
        {
            return;
        }



        // Splits on commas followed by an even number of quotes, i.e. commas outside quoted
        // fields. "Save","Sichern, jetzt","Root/Save" gives three parts.
        var splitter = new Regex(@",(?=(?:[^""]*""[^""]*"")*(?![^""]*""))");

        using (StreamReader sr = new StreamReader(inCorrectionFile))
        {
            string line;
            while ((line = sr.ReadLine()) != null)
            {
                string[] parts = splitter.Split(line);

                for (int n = 0; n < parts.Length; n++)
                {
                    // Strips the surrounding quotes and leading spaces, and undoes the \" escaping
                    // that BuildCorrectionFile writes.
                    parts[n] = parts[n].TrimStart(new[] { ' ', '"' });
                    parts[n] = parts[n].TrimEnd('"');
                    parts[n] = parts[n].Replace("\\\"", "\"");
                }


                // Linear scan for each CSV line. Only the first entry with matching SourceText is
                // updated, so entries with the same text under another path keep their value.
                foreach (var item in dict)
                {
                    if (item.Value.SourceText == parts[0])
                    {
                        item.Value.TranslatedText = parts[1];
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Copies the input XML node by node into outputFile. Each text node is replaced by the
    /// TranslatedText of its key, or kept as is when the key is unknown. Node types without a case,
    /// such as comments, CDATA and plain whitespace, are not written; the writer re-indents with
    /// one space.
    /// </summary>
    private void BuildTranslatedFile(string inputFile, string outputFile, Dictionary<string, TranslationText> dict)
    {
        var xmlWriterSettings = new XmlWriterSettings { Indent = true, IndentChars = " " };
        using (FileStream msInput = new FileStream(inputFile, FileMode.Open, FileAccess.Read))
        {
            using (FileStream msOutput = new FileStream(outputFile, FileMode.Create, FileAccess.Write))
            {
                using (XmlReader xmlReader = XmlReader.Create(msInput))
                {
                    using (XmlWriter xmlWriter = XmlWriter.Create(msOutput, xmlWriterSettings))
                    {
                        var elementStack = new Stack<string>();

                        while (xmlReader.Read())
                        {
                            switch (xmlReader.NodeType)
                            {
                                case XmlNodeType.Element:
                                    xmlWriter.WriteStartElement(xmlReader.Prefix, xmlReader.Name,
                                        xmlReader.NamespaceURI);
                                    xmlWriter.WriteAttributes(xmlReader, true);
                                    // Empty elements get no EndElement from the reader, so they
                                    // are closed here and not pushed.
                                    if (xmlReader.IsEmptyElement)
                                    {
                                        xmlWriter.WriteEndElement();
                                    }

                                    if (!xmlReader.IsEmptyElement)
                                    {
                                        elementStack.Push(xmlReader.LocalName);
                                    }

                                    break;

                                case XmlNodeType.Text:
                                    if (xmlReader.Value != null)
                                    {
                                        if (xmlReader.Name.Contains("NoLoc"))
                                        {
                                            xmlWriter.WriteString(xmlReader.Value);
                                        }
                                        else
                                        {
                                            string key
                                                = string.Join("/", elementStack.Reverse())
                                                + "/"
                                                + xmlReader.Value.Replace(".", "_");

                                            string res = dict.ContainsKey(key)
                                                ? dict[key].TranslatedText
                                                : xmlReader.Value;
                                            xmlWriter.WriteString(res);
                                        }
                                    }

                                    break;

                                case XmlNodeType.EndElement:
                                    // WriteFullEndElement writes an explicit closing tag even when
                                    // the element has no content.
                                    xmlWriter.WriteFullEndElement();
                                    elementStack.Pop();
                                    break;
                                case XmlNodeType.ProcessingInstruction:
                                case XmlNodeType.XmlDeclaration:
                                    xmlWriter.WriteProcessingInstruction(xmlReader.Name, xmlReader.Value);
                                    break;
                                case XmlNodeType.SignificantWhitespace:
                                    xmlWriter.WriteWhitespace(xmlReader.Value);
                                    break;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes one CSV line per entry in the form "source","translation","key". It mutates the
    /// entries while doing so: in both texts, line breaks become spaces and quotes are escaped as
    /// \".
    /// </summary>
    private void BuildCorrectionFile(string outCorrectionFile, Dictionary<string, TranslationText> dict)
    {
        using (StreamWriter sw = new StreamWriter(outCorrectionFile))
        {
            foreach (var textItem in dict)
            {
                textItem.Value.SourceText = textItem.Value.SourceText.Replace('\n', ' ');
                textItem.Value.SourceText = textItem.Value.SourceText.Replace('\r', ' ');
                textItem.Value.SourceText = textItem.Value.SourceText.Replace("\"", "\\\"");

                // Texts with fewer than two ASCII letters, such as "{0}:" or "42", get their
                // source as their translation.
                if (Regex.Matches(textItem.Value.SourceText, "[a-zA-Z]").Count < 2)
                {
                    textItem.Value.TranslatedText = textItem.Value.SourceText;
                }
                else if (textItem.Key.Contains("FlowTemplates") &&
                         textItem.Key.Contains("Prefix"))
                {
                    textItem.Value.TranslatedText = textItem.Value.SourceText;
                }

                // Entries never filled by the provider or by corrections may still be null here,
                // and Replace below would throw on them.
                if (textItem.Value.TranslatedText == null)
                {
                    textItem.Value.TranslatedText = "";
                }

                textItem.Value.TranslatedText = textItem.Value.TranslatedText.Replace('\n', ' ');
                textItem.Value.TranslatedText = textItem.Value.TranslatedText.Replace('\r', ' ');
                textItem.Value.TranslatedText = textItem.Value.TranslatedText.Replace("\"", "\\\"");

                sw.WriteLine(
                    $"\"{textItem.Value.SourceText}\",\"{textItem.Value.TranslatedText}\",\"{textItem.Key}\"");
            }
        }
    }

    /// <summary>
    /// Checks a correction-style CSV and returns false if any row fails. Each failing row is
    /// written, with a reason, to a CSV at a fixed path, which is created or overwritten on every
    /// call.
    /// </summary>
    public bool IsTransledFileValid(string filePath)
    {
        bool result = true;
        using (var sw = new StreamWriter(@"c:\test data\out-validation.csv"))
        {
            foreach (KeyValuePair<string, TranslationText> textItem in BuildTranslatedDict(filePath))
            {
                int openBracketCounterSource = 0;
                int closeBracketCounterSource = 0;
                CountBrackets(textItem.Value.SourceText, ref openBracketCounterSource, ref closeBracketCounterSource);

                int openBracketCounterTranslatrd = 0;
                int closeBracketCounterTranslatrd = 0;
                CountBrackets(textItem.Value.TranslatedText, ref openBracketCounterTranslatrd,
                    ref closeBracketCounterTranslatrd);

                //length
                if (textItem.Key.Contains("Controls/"))
                {
                    // These lengths include the quote characters that BuildTranslatedDict leaves
                    // in each field.
                    double sourceLength = textItem.Value.SourceText.Length;
                    double translatedLength = textItem.Value.TranslatedText.Length;
                    // Applies only to keys containing "Controls/". A source of 8 characters
                    // against a translation of 11 gives 0.73 and fails, while 8 against 10 gives
                    // exactly 0.8 and passes.
                    if (sourceLength < translatedLength && Convert.ToDouble(sourceLength) / Convert.ToDouble(translatedLength) < .8)
                    {
                        sw.WriteLine(
                            $"\"{textItem.Value.SourceText}\",\"{textItem.Value.TranslatedText}\",\"{textItem.Key}\",\"Translated text too long. \"");
                        result = false;
                    }
                }

                // Braces must balance in the source and occur equally often in the translation.
                // "{0} of {1}" against "{0} de 1}" fails on the open count, 2 versus 1.
                if (openBracketCounterSource != closeBracketCounterSource ||
                    openBracketCounterSource != openBracketCounterTranslatrd ||
                    closeBracketCounterSource != closeBracketCounterTranslatrd)
                {
                    sw.WriteLine(
                        $"\"{textItem.Value.SourceText}\",\"{textItem.Value.TranslatedText}\",\"{textItem.Key}\",\" Parameter Inconsistencies\"");
                    result = false;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Splits each line on every comma and keeps the quote characters in the fields. Only lines
    /// with exactly three fields are kept, so a row whose text contains a comma is dropped. A
    /// repeated key makes Dictionary.Add throw ArgumentException.
    /// </summary>
    private static Dictionary<string, TranslationText> BuildTranslatedDict(string filePath)
    {
        Dictionary<string, TranslationText> dict = new Dictionary<string, TranslationText>();
        using (var streamReader = new StreamReader(filePath))
        {
            while (streamReader.EndOfStream == false)
            {
                string[] bodyLine = streamReader.ReadLine().Split(',');
                if (bodyLine.Length == 3)
                {
                    TranslationText translationText = new TranslationText()
                    {
                        SourceText = bodyLine[0],
                        TranslatedText = bodyLine[1]
                    };
                    dict.Add(bodyLine[2], translationText);
                }
            }

            return dict;
        }
    }

    /// <summary>
    /// Adds to the caller's counters rather than resetting them, so callers must start them at
    /// zero.
    /// </summary>
    private static void CountBrackets(string text, ref int openBracketCounter, ref int closeBracketCounter)
    {
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '{')
            {
                openBracketCounter++;
            }

            if (text[i] == '}')
            {
                closeBracketCounter++;
            }
        }
    }
}
