/*
 * Extends the base completion builder for the ATL parser so that variables can be offered with an
 * '@' prefix. A token starting with '@' yields only the variables of the context entry whose
 * object name equals the localized Variables string. Ordinary context listing inserts those
 * variables with '@' prepended and still lists the members of default entries.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using Selmerel.RulesEngine.Parser_Files.ParserAutoComplete;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Provides autocomplete suggestions for the ATL Parser
    /// </summary>
    public class AtlAeBuilder : AeBuilder
    {
        private bool _IsVerbatimPrefix;

        public AtlAeBuilder(NetInterpreter interpreter, bool isParentOnly, bool identifiersOnly = false)
            : base(interpreter, isParentOnly, identifiersOnly)
        {
        }

        public override ILanguageOperation PopulateIntellisenseForVerbatimPrefix(LexerToken token)
        {
            // FirstOrDefault on empty text gives the char default, which never equals '@', so an
            // empty token falls through to the base listing of all context items.
            if (token.Text.FirstOrDefault().Equals('@'))
            {
                _IsVerbatimPrefix = true;
                return CompletionResponseWithItems(GetVariables());
            }

            return base.PopulateIntellisenseForVerbatimPrefix(token);
        }

        private IEnumerable<CompletionOperationItem> GetVariables()
        {
            // A null Interpreter makes the whole chain null, so an empty list is returned; entries
            // without Meta are skipped so AddVariables never reads a null meta.
            var contextEntry = Interpreter
                ?.Context.Cast<NetContextEntry>()
                .FirstOrDefault(entry => entry.Meta is not null && entry.ObjectName == Localizable.Strings.Variables);

            if (contextEntry is null)
            {
                return [];
            }

            return AddVariables(contextEntry.Meta);
        }

        protected override IEnumerable<CompletionOperationItem> GetContextEntryItems(NetContextEntry entry)
        {
            var items = new List<CompletionOperationItem>();
            // Unlike the base version, the entry's own name is not offered; an entry can
            // contribute both its prefixed variables and its members.
            if (entry.ObjectName == Localizable.Strings.Variables)
            {
                items.AddRange(AddVariables(entry.Meta, "@"));
            }

            if (entry.IsDefault)
            {
                items.AddRange(AddMembers(entry.Meta));
            }

            return items;
        }

        private IEnumerable<CompletionOperationItem> AddVariables(IMetaObject meta, string prependText = "")
        {
            // The displayed name stays bare while the insert text carries the prefix, e.g. element
            // Total with prefix '@' shows Total and inserts @Total.
            return meta.Elements.Cast<IMetaElement>().Where(HasValidDataType).Select(item => new CompletionOperationItem(
                item.Name, ImageType.Variable, CreateDescription(item), InsertText(item.Name), string.Empty));

            string CreateDescription(IMetaElement item)
            {
                return $"{GetItemDataType(item)} <b>Variable</b>";
            }
            string InsertText(string itemName) => $"{prependText}{itemName}";
        }
    }
}
