/*
 * Holds the settings for smart matching: which match steps run and in what order, the synonym
 * dictionary file, a caching flag and the generation template name. Verify reports settings that
 * cannot run.
 */
using Selmerel.Core;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    public class SmartMatchContext : IVerifiable
    {
        [Parameterize(
            Order = 18,
            ValueType = ParameterValueType.CheckList,
            ParameterLabel = "Match Sequence"
        )]
        public string MatchSequenceNames { get; set; } = nameof(SmartMatchType.Exact);

        /// <summary>
        /// The names are parsed anew on each read from the comma-separated string, with spaces
        /// removed, so "Exact, SynonymDictionary" yields [Exact, SynonymDictionary] in that order;
        /// a blank string yields an empty list.
        /// </summary>
        [XmlIgnore]
        public IReadOnlyList<SmartMatchType> MatchSequence
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(MatchSequenceNames))
                    return MatchSequenceNames.Split(',').Select(item => (SmartMatchType)EnumProcessor.Parse(typeof(SmartMatchType), item.Replace(" ", ""))).ToList();
                else
                    return new List<SmartMatchType>();
            }
        }

        [Parameterize(Order = 21)]
        public FilePath SynonymDictionaryFilePath { get; set; } = new();

        [Parameterize(Order = 23)]
        public bool UseCachedIfExist { get; set; } = true;

        [Parameterize(
            Order = 25,
            ValueType = ParameterValueType.LlmTemplate
        )]
        public string TemplateName {get;set;} = BuiltInLlmGenerationTemplates.SemanticMatching;

        public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            if (MatchSequence.Count == 0)
                context.AddError(Localizable.Messages.MatchSequenceCannotBeEmpty.Text);

            // The dictionary step needs a file, so a sequence that names it while the path is
            // blank is an error.
            if (MatchSequence.Contains(SmartMatchType.SynonymDictionary) && string.IsNullOrWhiteSpace(SynonymDictionaryFilePath.UncPath))
                context.AddError(Localizable.Messages.SynonymDictionaryFilePathisRequiredwhenSynonymDictionaryisinMatchSequence.Text);

        }
    }
}
