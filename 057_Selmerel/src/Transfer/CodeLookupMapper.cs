/*
 * Maps a source field to a destination field through a fixed list of code pairs, each pairing an
 * incoming text value with the value to write. Verification must run before Process.
 * VerifyLookupEntry converts each row's incoming text (uppercased when matching ignores case) and
 * its result text to the destination field's type, and VerifyLookupEntries then builds the hash
 * that Process searches. At run time the source value is put into the same key form and looked up,
 * and a miss goes to the unmapped-value handling. AutoFillLookup can rebuild the list from the
 * distinct values a reader finds in the source data, keeping results already entered.
 */
using System.Collections;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    [Serializable]
    public class CodeLookupMapper : LookupMapperBase, IDirectMapper, IFieldMap
    {
        /// <summary>
        /// Matching is case-sensitive unless this is turned off; when it is off, both the keys
        /// stored by verification and the values looked up in Process are uppercased.
        /// </summary>
        private bool _IsCaseSensitive = true;

        public CodeLookupMapper() { }

        /// <summary>
        /// Builds a new LookupList that holds the same Lookup objects and a shallow copy of their
        /// hash, so converted values from an earlier verification carry over to the clone; rows
        /// with an empty incoming value and a non-null result are dropped by Add on the way.
        /// </summary>
        public CodeLookupMapper(CodeLookupMapper source)
            : base(source)
        {
            IsCaseSensitive = source.IsCaseSensitive;
            LookupList = new LookupList(source.LookupList);
        }

        /// <summary>
        /// Takes over the stored map's case option, unmapped-value handling and rows; no hash is
        /// built here, so Verify must run before Process can find anything.
        /// </summary>
        public CodeLookupMapper(DataflowItemDataCodeLookupMap dataflowItemDataListLookupMap)
        {
            IsCaseSensitive = dataflowItemDataListLookupMap.IsCaseSensitive;
            UnmappedValueOption = dataflowItemDataListLookupMap.UnmappedValueOption;
            UnmappedValueDefault = dataflowItemDataListLookupMap.UnmappedValueDefault;
            LookupList = new LookupList(dataflowItemDataListLookupMap.LookupList);
        }

        [XmlAttribute]
        public bool IsCaseSensitive
        {
            get => _IsCaseSensitive;
            set => _IsCaseSensitive = value;
        }

        public LookupList LookupList { get; private set; } = new LookupList();

        public override void MakePathsRelativeTo(NetInterpreter interpreter, ObjectPath[] relativePaths)
        {
            base.MakePathsRelativeTo(interpreter, relativePaths);

            // Rewrites the source path relative to the given paths and stores the path object and
            // its text form together so they stay in step.
            var path = ObjectPath.BuildRelativeTo(SourcePath, relativePaths);
            SetSourcePath(path, path.ToString());
        }

        /// <summary>
        /// Returns the row count of the rebuilt list, which is at most maxEntriesCount. A
        /// TransferException from reading is rethrown with a localized prefix and the original as
        /// inner exception; other exceptions pass through unchanged.
        /// </summary>
        public int AutoFillLookup(int maxEntriesCount, BaseLayout source)
        {
            try
            {
                // The layout is cloned so that setting the record range on the next line leaves
                // the caller's layout untouched.
                var sourceLayout = source.Clone();
                sourceLayout.ReaderOptions.StartRecord = sourceLayout.ReaderOptions.EndRecord = 0;
                using (var reader = ReaderFactory.CreateReader(sourceLayout, null))
                {
                    reader.Initialize();
                    var uniqueSourceValues = (reader as BaseReader).GetUniqueValues(SourceFieldPath, true);
                    RebuildLookupList(maxEntriesCount, uniqueSourceValues);
                }
            }
            catch (TransferException te)
            {
                throw new TransferException(Localizable.Messages.ErrorInFillingTheListLookupItemsFromSourceData.Text + te.Message, te);
            }

            return LookupList.Count;
        }

        /// <summary>
        /// Replaces the whole list: incoming values not among the source values are lost, and a
        /// value already mapped keeps its result if the old hash finds it. Example:
        /// case-insensitive, limit 2, old row "A" mapped to "1" with its hash built, source values
        /// "a", "b", "c": the new list holds "a" with "1" and "b" with an empty result, and "c" is
        /// cut off by the limit. A limit of zero or less gives an empty list.
        /// </summary>
        private void RebuildLookupList(int maxEntriesCount, object[] uniqueSourceValues)
        {
            var buildAppLookupList = new LookupList();
            foreach (var value in uniqueSourceValues)
            {
                // The limit counts rows actually added; a value whose text is empty is refused by
                // Add and does not use up a slot.
                if (buildAppLookupList.Count >= maxEntriesCount)
                    break;

                var item = new Lookup(value.ToString(),string.Empty);
                // The key is formed as verification forms hash keys, so a match depends on the old
                // list's hash, which exists only after BuildHash has run.
                var key = IsCaseSensitive ? value.ToString() : value.ToString().ToUpper();
                if (LookupList.Contains(key))
                {
                    item.OurValue = LookupList[key].OurValue;
                }
                buildAppLookupList.Add(item);
            }
            // The new list's hash is empty until the next verification calls BuildHash, so until
            // then Process treats every value as unmapped.
            LookupList = buildAppLookupList;
        }

        public override void Process(IDataflowTask args, IDataObject obj = null)
        {
            object currSourceValue = GetSourceValue(args);

            if (currSourceValue == null)
            {
                args.Destination[DestinationFieldIndex] = null;
                return;
            }

            // Non-string sources are compared by their ToString text; the uppercasing matches keys
            // uppercased in VerifyLookupEntry.
            if (!IsCaseSensitive)
                currSourceValue = currSourceValue.ToString().ToUpper();
            else
                currSourceValue = currSourceValue.ToString();

            // A hit whose converted result is null differs from a miss: the hit writes null, and
            // only the miss applies the unmapped-value option.
            var value = LookupList.GetOurValue(currSourceValue, out bool entryFound);
            if (value == null && entryFound == false)
            {
                HandleUnmappedValue(currSourceValue, args);
                return;
            }

            if (value == null)
                args.Destination[DestinationFieldIndex] = null;
            else
                args.Destination[DestinationFieldIndex] = ChangeType(args.Source, value, args.Destination);
        }

        /// <summary>
        /// Checks each row with text in either column, reporting its own problems and whether its
        /// incoming value repeats, then rebuilds the hash Process uses. Rows blank in both columns
        /// are skipped, but they still serve as the other side of the repeat check.
        /// </summary>
        private void VerifyLookupEntries(VerificationContext svc, object contextType)
        {
            for (int index = 0; index < LookupList.Count; index++)
            {
                var lookup = LookupList[index];
                if (string.IsNullOrWhiteSpace(lookup.IncomingValue) && string.IsNullOrWhiteSpace(lookup.OurValue))
                    continue;

                VerifyLookupEntry(svc as MapperVerificationContext, index, contextType, lookup);

                // A duplicate is reported at most once for each row, and the comparison on
                // IncomingValue ignores case when matching is case-insensitive.
                foreach (Lookup otherLookup in LookupList)
                {
                    // Do not check for repetition if
                    // - it finds the same lookup value
                    if (otherLookup != lookup && string.Compare(otherLookup.IncomingValue, lookup.IncomingValue, !IsCaseSensitive) == 0)
                    {
                        // The != test compares references, since Lookup defines no operator, so a
                        // row is excluded only from comparison with itself and two rows with the
                        // same text are both reported; the index ties each message to its row.
                        var vm = string.Format(Localizable.Messages.SourceValueP0IsRepeatedInTheLookupForTheDestinationFieldP1.Text, otherLookup.IncomingValue, DestinationFieldPath);

                        svc.Errors.Add(new VerificationMessage(vm, "", index, contextType));
                        break;
                    }
                }
            }

            // Build hash for value retrieval
            LookupList.BuildHash(false);
        }

        /// <summary>
        /// ConvertedIncomingValue is set only for a non-blank incoming value, uppercased when
        /// matching ignores case. ConvertedOurValue is set whenever the result text is empty or
        /// valid for the destination type, so an empty result is converted too.
        /// </summary>
        private void VerifyLookupEntry(MapperVerificationContext svc, int index, object contextType, Lookup lookup)
        {
            var incValue = lookup.IncomingValue;

            bool lookupValuesOk = true;
            if (string.IsNullOrWhiteSpace(incValue))
            {
                var message = string.Format(Localizable.Messages.OneOrMoreLookupValuesForTheDestinationFieldP0AreMissingOrNull_NullsAreNotAllowedInCodeLookupMapping.Text, DestinationFieldPath);
                svc.Errors.Add(new VerificationMessage(message, "", index, contextType));
                lookupValuesOk = false;
            }
            else
                lookup.ConvertedIncomingValue = incValue;

            if (lookupValuesOk && !IsCaseSensitive)
                lookup.ConvertedIncomingValue = incValue.ToUpper();

            // The destination type is resolved against the destination metadata once per row; it
            // decides both the validity check and the conversion below.
            var destPath = new ObjectPath(DestinationFieldPath, true);
            destPath.Validate(svc.MapContext.DestinationMeta);
            var fieldType = destPath.Type;

            incValue = lookup.OurValue;
            var valueOk = true;
            if (!string.IsNullOrEmpty(incValue) && !ValueConverter.IsValueValidForType(incValue, fieldType))
            {
                var vm = string.Format(Localizable.Messages.CodeLookupValueP0IsNotValidForDestinationFieldP1P2.Text,
                    incValue, DestinationFieldPath, fieldType.Name);
                svc.Errors.Add(new VerificationMessage(vm, "", index, contextType));
                valueOk = false;
            }

            if (valueOk)
                lookup.ConvertedOurValue = ValueConverter.ConvertIncomingData(incValue, fieldType);
        }

        public override object Clone()
        {
            return new CodeLookupMapper(this);
        }

        /// <summary>
        /// Row checks run only if base verification added no error, and IsValidated is set only if
        /// they add none either; counting from prevErrorCount keeps errors already in the shared
        /// context from counting against this mapper.
        /// </summary>
        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            var prevErrorCount = context.Errors.Count;
            base.Verify(context, contextIndex, contextType);
            if (context.Errors.Count > prevErrorCount)
                return;

            VerifyLookupEntries(context, ContextType.CodeLookupEntry);
            if (prevErrorCount == context.Errors.Count)
                IsValidated = true;
        }

        [XmlIgnore]
        public override string Detail => string.Format(Localizable.Strings.SourceFieldP0LookupValuesP1, SourceFieldPath, LookupList.Detail);

        [XmlIgnore]
        public override string MapperType => Localizable.Strings.CodeLookup;
    }

    /// <summary>
    /// One lookup row; the two XML attributes are what gets saved, while the converted fields are
    /// filled by verification and not serialized.
    /// </summary>
    [Serializable]
    public class Lookup
    {
        public Lookup() { }

        public Lookup(string lookupValue, string resultValue)
        {
            IncomingValue = lookupValue;
            OurValue = resultValue;
        }

        [XmlAttribute]
        public string IncomingValue { get; set; }
        [XmlAttribute]
        public string OurValue { get; set; }

        /// <summary>
        /// Hash key form of IncomingValue, uppercased when matching ignores case; BuildHash falls
        /// back to the raw IncomingValue when this is unset.
        /// </summary>
        [XmlIgnore]
        internal object ConvertedIncomingValue;

        /// <summary>
        /// OurValue converted to the destination field's type; Process writes this, not the text.
        /// </summary>
        [XmlIgnore]
        internal object ConvertedOurValue;


        /// <summary>
        /// Two rows are equal when their incoming values match ignoring case; OurValue plays no
        /// part.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Lookup))
                return false;

            var other = (Lookup)obj;
            return string.Compare(IncomingValue, other.IncomingValue, true) == 0;
        }

        public override int GetHashCode()
        {
            if (IncomingValue != null)
                return IncomingValue.GetHashCode();
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Ordered rows plus a hash from converted incoming value to row. Add, AddRange and the
    /// indexers never fill the hash; only BuildHash does, while Clear and RemoveAt take entries out
    /// of it.
    /// </summary>
    [Serializable]
    public class LookupList : CollectionBase
    {
        private readonly Hashtable _IncomingValueHash = new();

        public LookupList() { }

        /// <summary>
        /// Adds the same Lookup objects through Add, so its filtering applies, and copies the hash
        /// as it stands.
        /// </summary>
        internal LookupList(LookupList list)
        {
            foreach (Lookup item in list)
            {
                Add(item);
            }

            _IncomingValueHash = (Hashtable)list._IncomingValueHash.Clone();
        }

        [XmlIgnore]
        internal string Detail
        {
            get
            {
                string output = string.Empty;
                return output;
            }
        }

        /// <summary>
        /// Searches the hash, so it returns null for any key absent from it, which is every key
        /// before BuildHash has run.
        /// </summary>
        public Lookup this[string incomingValue] => (Lookup)_IncomingValueHash[incomingValue];

        public Lookup this[int index]
        {
            get => (Lookup)List[index];
            set => List[index] = value;
        }

        /// <summary>
        /// foreach over the list gives the lookups typed.
        /// </summary>
        public new IEnumerator<Lookup> GetEnumerator()
        {
            foreach (var item in List)
                yield return (Lookup)item;
        }

        /// <summary>
        /// Returns -1 for a row with a null or empty incoming value unless its result is also null.
        /// Example: ("", "X") is refused, while ("", null) and ("A", "X") are added.
        /// </summary>
        public int Add(Lookup lookup)
        {
            if (!string.IsNullOrEmpty(lookup.IncomingValue) || lookup.OurValue == null)
                return List.Add(lookup);
            return -1;
        }

        /// <summary>
        /// Each item is cast to Lookup, so a sequence holding anything else throws
        /// InvalidCastException.
        /// </summary>
        public void AddRange(IEnumerable items)
        {
            foreach (Lookup item in items)
                Add(item);
        }

        /// <summary>
        /// Clears the hash as well, so it cannot point at rows that were removed.
        /// </summary>
        protected override void OnClearComplete()
        {
            base.OnClearComplete();
            _IncomingValueHash.Clear();
        }

        public bool Contains(string lookupValue)
        {
            return _IncomingValueHash[lookupValue] != null;
        }

        /// <summary>
        /// Removes the hash entry keyed by the row's IncomingValue text, then the row itself.
        /// </summary>
        public void RemoveAt(int index)
        {
            _IncomingValueHash.Remove(this[index].IncomingValue);
            List.RemoveAt(index);
        }

        /// <summary>
        /// entryFound separates a missing key from a row whose converted result is null.
        /// </summary>
        internal object GetOurValue(object incomingValue, out bool entryFound)
        {
            var lookup = (Lookup)_IncomingValueHash[incomingValue];
            if (lookup == null)
            {
                entryFound = false;
                return null;
            }

            entryFound = true;
            return lookup.ConvertedOurValue;
        }

        /// <summary>
        /// Clears and refills the hash from every row in order. When two rows share a key the first
        /// one wins, and rows with a null key are left out.
        /// </summary>
        public void BuildHash(bool isCaseSensitive = false)
        {
            _IncomingValueHash.Clear();
            foreach (Lookup lookup in this)
            {
                if (lookup.ConvertedIncomingValue == null)
                    lookup.ConvertedIncomingValue = lookup.IncomingValue;

                if (lookup.ConvertedIncomingValue != null && !_IncomingValueHash.ContainsKey(lookup.ConvertedIncomingValue))
                    _IncomingValueHash.Add(lookup.ConvertedIncomingValue, lookup);
            }
        }
    }
}
