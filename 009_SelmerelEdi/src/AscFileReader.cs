/*
 * Builds an EDI Version model from folders of comma-separated dictionary text files. ReadVersions
 * treats each top-level subfolder as one version. ReadVersion takes a version number from the
 * folder name, can seed it with X12 5010 envelope segments, and then reads either the folder
 * itself or every nested folder that holds sethead.txt. ReadTxnSet runs a fixed order of readers
 * (exact version, elements, composites, segments, messages), because each step looks up items that
 * earlier steps added to the same Version. Set detail rows become a tree of loop groups and
 * segment refs through AddMember, and subclasses can change how those rows are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Edi
{
    public class AscFileReader 
    {
        /// <summary>
        /// File names looked for inside each transaction-set folder; each reader combines one with
        /// the folder path.
        /// </summary>
        internal const string STR_CompDetaill = "comdetl.txt";
        internal const string STR_CompHead = "comhead.txt";
        internal const string STR_CondDetail = "condetl.txt";
        internal const string STR_CondText = "context.txt";
        internal const string STR_EleDetail = "eledetl.txt";
        internal const string STR_EleHead = "elehead.txt";
        internal const string STR_FreeForm = "freeform.txt";
        internal const string STR_Readme = "readme.txt";
        internal const string STR_SegDetail = "segdetl.txt";
        internal const string STR_SegHead = "seghead.txt";
        internal const string STR_SetDetail = "setdetl.txt";
        internal const string STR_SetHead = "sethead.txt";

        /// <summary>
        /// Column positions in a setdetl.txt record. LoopIdentifier, at 8, is optional, because
        /// ReadSetDetail only requires 8 columns (0 to 7).
        /// </summary>
        protected const int Txnid = 0, Area = 1, Sequence = 2, SegmentId = 3, Requirement = 4, MaxUse = 5, LoopLevel = 6, LoopRepeat = 7, LoopIdentifier = 8;

        /// <summary>
        /// Reads each top-level subfolder as one version and keys the result by its final
        /// VersionNum.
        /// </summary>
        public VersionList ReadVersions(string directory, bool addEnvelope = true)
        {
            var versions = new VersionList();

            foreach (var subDirectory in FilePath.GetDirectories(directory, "*", System.IO.SearchOption.TopDirectoryOnly))
            {
                var version = ReadVersion(subDirectory, addEnvelope);
                // The key is read after ReadVersion has finished, so it reflects any number that
                // context.txt set. Folders whose number ends up blank, such as one named "00", are
                // left out.
                if (!string.IsNullOrWhiteSpace(version.VersionNum))
                    versions.Add(version.VersionNum, version);
            }
            
            return versions;
        }
        
        /// <summary>
        /// Derives the number from the folder name. For example, "004010X098A1 Claims" loses its
        /// leading "00" to give "4010X098A1 Claims", and the text left of the space then gives
        /// "4010X098A1".
        /// </summary>
        public Version ReadVersion(string directory, bool addEnvelope)
        {
            var version = FilePath.GetFileName(directory);
            if (version.StartsWith("00"))
                version = version.Substring(2);
            version = version.Contains(" ") ? version.GetLeftOf(' ') : version;

            var edition = new Version { VersionNum = version };

            if (addEnvelope)
                AddEnvelopeSegments(edition);

            // A folder with no subfolders is read as a single transaction set.
            if(FilePath.GetDirectories(directory).Length == 0)
            {
                ReadTxnSet(edition, directory);

                return edition;
            }

            // Every nested folder that has sethead.txt feeds the same Version, so elements,
            // segments and messages build up across folders.
            foreach (var subDirectory in FilePath.GetDirectories(directory, "*", System.IO.SearchOption.AllDirectories))
            {
                if (FilePath.FileExists(FilePath.Combine(subDirectory, STR_SetHead)))
                    ReadTxnSet(edition, subDirectory);
            }

            return edition;
        }

        /// <summary>
        /// Loads the ISA, IEA, GS and GE segments from the system repository for X12 5010. It adds
        /// each one, with the elements and composites it references, unless an item with that name
        /// or ID is already present.
        /// </summary>
        private void AddEnvelopeSegments(Version version)
        {
            var persister = new EdiPersister("X12", "5010", null, false);
            EdiDialectProvider.Create("X12").Options.Version = "5010";
            var segments = persister.LoadSegments(new[] { "ISA", "IEA", "GS", "GE" }, "5010", EdiRepositoryType.System);
            foreach (var segment in segments)
            {
                if (!version.Segments.Contains(segment.Name))
                    version.Segments.Add(segment);

                foreach (var node in segment.Nodes)
                {
                    var elementRef = node as EdiElementRef;
                    if (elementRef != null)
                    {
                        if (!version.Elements.Contains(elementRef.Element.Name))
                            version.Elements.Add(elementRef.Element);
                    }

                    var compositeRef = node as EdiCompositeElementRef;
                    if (compositeRef != null)
                    {
                        if (!version.CompositeElements.Contains(compositeRef.CompositeElement.ID))
                            version.CompositeElements.Add(compositeRef.CompositeElement);
                    }
                }
            }
        }

        /// <summary>
        /// The order matters. Element refs need ReadElements to have run first. comhead.txt
        /// descriptions are applied before ReadSegments, so composite refs in segments copy them.
        /// ReadMessages comes last.
        /// </summary>
        private void ReadTxnSet(Version version, string subDirectory)
        {
            try
            {
                ReadExactVersion(version, subDirectory);
                ReadElements(version, subDirectory);
                ReadCompositeElements(version, subDirectory);
                ReadSegments(version, subDirectory);
                ReadMessages(version, subDirectory);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// A folder without setdetl.txt adds no messages. sethead.txt is read after it because that
        /// step only annotates messages the detail pass created.
        /// </summary>
        private void ReadMessages(Version version, string subDirectory)
        {
            if (!FilePath.FileExists(FilePath.Combine(subDirectory, STR_SetDetail))) return;

            ReadSetDetail(version, subDirectory);

            ReadSetHead(version, subDirectory);
        }

        /// <summary>
        /// Needs at least 2 columns; an optional third column sets FunctionalIdentifierCode. Names
        /// are normalized the same way as in ReadSetDetail, and names with no matching message are
        /// ignored.
        /// </summary>
        protected virtual void ReadSetHead(Version version, string subDirectory)
        {
            using (var reader = new System.IO.StreamReader(FilePath.Combine(subDirectory, STR_SetHead)))
            {
                var iter = ReadRecords(reader, 2);

                foreach (var record in iter)
                {
                    var name = record[0].Replace('-', '_');
                    name = GetTrueTransactionName(name);
                    var message = version.Messages.GetValueOrDefault(name);
                    if (message != null)
                    {
                        message.Description = record[1];
                        if (record.Length > 2)
                            message.FunctionalIdentifierCode = record[2];
                    }
                }
            }
        }

        /// <summary>
        /// Rows for one transaction must be contiguous. A new message starts whenever the
        /// normalized ID differs from the previous row's, so an ID that appears again later starts
        /// another message with the same ID. current holds the innermost composite that AddMember
        /// returned, which is where the next row is attached.
        /// </summary>
        protected virtual void ReadSetDetail(Version version, string subDirectory)
        {
            using (var reader = new System.IO.StreamReader(FilePath.Combine(subDirectory, STR_SetDetail)))
            {
                EdiMessage message = null;
                EdiComposite current = null;
                var iter = ReadSetDetailRecords(reader, 8);

                foreach (var record in iter)
                {
                    var name = record[Txnid].Replace('-', '_');
                    name = GetTrueTransactionName(name);
                    if (message == null || message.ID != name)
                        AddNewMessage(version, out message, out current, name);

                    current = AddMember(current, reader, record);
                }
            }
        }

        /// <summary>
        /// Cuts at the first '-' or '_' and appends "_HIPAA". For example, "837-Q1" becomes
        /// "837_Q1" in the caller, and this method turns that into "837_HIPAA".
        /// </summary>
        private string GetTrueTransactionName(string name)
        {
            var indexOf = name.IndexOf(c => c == '-' || c == '_');
            string tranName;
            if(indexOf < 0)
                tranName = name;
            else
                tranName = name.Left(indexOf);

            return tranName + "_HIPAA";
        }

        private static void AddNewMessage(Version version, out EdiMessage message, out EdiComposite current, string name)
        {
            message = new EdiMessage { ID = name, Name = name };
            // The message itself is the first container, so rows before any loop attach at the top
            // level.
            current = message;
            message.Version = version.VersionNum;
            message.Transaction = message.ID;
            version.Messages.Add(message);
        }

        /// <summary>
        /// Turns one set detail row into an EdiSegmentRef and returns the container that the next
        /// row should go into.
        /// </summary>
        protected EdiComposite AddMember(EdiComposite container, System.IO.StreamReader reader, string[] record)
        {

            var loopIdentifier = record.Length > LoopIdentifier ? record[LoopIdentifier] : null;
            var item = new EdiSegmentRef
            {
                ID = record[SegmentId],
                Name = record[SegmentId],
                IsRequired = record[Requirement] == "M",
                DictionaryItemName = record[SegmentId],
                MaxOccurs = Convert.ToInt32(GetMaxOccurs(record[MaxUse]))
            };

            // LoopLevel must be an integer. Convert.ToInt32 throws a FormatException on
            // non-numeric text, including an empty column.
            var level = Convert.ToInt32(record[LoopLevel]);
            if (string.IsNullOrWhiteSpace(loopIdentifier))
            {
                // A row shallower than the current container climbs to its parent and tries again,
                // recursing until a container at or above the row's level is found.
                if (level < container.Level)
                    return AddMember((EdiComposite)container.Parent, reader, record);

                item.Parent = container;
                item.Index = container.Nodes.Count;
                // Repeated segment names in one container get numeric suffixes: a second "NM1"
                // becomes "NM1_1" and a third becomes "NM1_2".
                var cnt = 1;
                var name = item.Name;
                while (container.Nodes.Contains(name))
                    name = item.Name + "_" + cnt++;

                item.Name = name;
                container.Nodes.Add(item);
                // A plain segment leaves the container unchanged, so following rows keep nesting
                // there.
                return container;
            }
            // A row with a loop identifier opens a group named "LOOP_" plus that identifier, and
            // the segment becomes the group's first node.
            var loopName = "LOOP_" + loopIdentifier;
            var group = new EdiGroup
            {
                Name = loopName,
                ID = loopName,
                MaxOccurs = GetMaxOccurs(record[LoopRepeat]),
                IsRequired = record[Requirement] == "M"
            };

            group.MinOccurs = group.IsRequired ? 1 : 0;
            // The row's requirement code is carried by the group's MinOccurs, so the segment that
            // opens the loop is always required inside it.
            item.IsRequired = true;
            item.Index = group.Nodes.Count;
            group.Nodes.Add(item);

            var previousContainer = container;
            // The code walks up to the nearest ancestor whose Level is below the row's level. When
            // the level is 0 there is no walk, and the group nests directly in the current
            // container.
            while (previousContainer.Level >= level && level != 0)
                previousContainer = (EdiComposite)previousContainer.Parent;

            group.Index = previousContainer.Nodes.Count;
            previousContainer.Nodes.Add(group);
            group.Parent = previousContainer;

            // The new group is returned so that the rows after it are placed inside the loop.
            return group;
        }

        /// <summary>
        /// A blank value or "&gt;1" gives -1. Any other value must be an integer, so "10" gives 10,
        /// while text such as "2+" throws.
        /// </summary>
        private int GetMaxOccurs(string occurs)
        {
            return (string.IsNullOrWhiteSpace(occurs) || occurs == ">1") ? -1 : Convert.ToInt32(occurs);
        }

        /// <summary>
        /// comdetl.txt rows, with at least 4 columns, must be grouped by composite ID. A new
        /// composite starts whenever the ID changes, and each row adds an element ref, unless
        /// CreateElementRef returns null.
        /// </summary>
        private void ReadCompositeElements(Version version, string subDirectory)
        {
            using (var reader = new System.IO.StreamReader(FilePath.Combine(subDirectory, STR_CompDetaill)))
            {
                EdiCompositeElement current = null;
                var iter = ReadRecords(reader, 4);
                foreach (var record in iter)
                {
                    if (current == null || current.ID != record[0])
                    {
                        current = new EdiCompositeElement { ID = record[0], Name = record[0] };
                        version.CompositeElements.Add(current);
                    }

                    EdiBase item = CreateElementRef(current, record, version);

                    if(item!=null)
                        current.Nodes.Add(item);
                }
            }

            // Descriptions come from comhead.txt afterwards. Rows for unknown composite IDs are
            // ignored.
            using (var reader = new System.IO.StreamReader(FilePath.Combine(subDirectory, STR_CompHead)))
            {
                var iter = ReadRecords(reader, 2);
                foreach (var record in iter)
                {
                    var composite = version.CompositeElements.GetValueOrDefault(record[0]);
                    if (composite != null)
                        composite.Description = record[1];
                }
            }
        }

        /// <summary>
        /// Column 2 names the dictionary item: IDs starting with "C" or "S" are looked up as
        /// composites, and all others as elements. An unknown element ID returns null, and callers
        /// skip that row.
        /// </summary>
        private static EdiBase CreateElementRef(EdiNodeMeta container, string[] record, Version version)
        {
            IRefNode refNode;

            EdiBase bae;
            var dictionaryItem = record[2];
            if (dictionaryItem.StartsWith("C") || dictionaryItem.StartsWith("S"))
            {
                bae = version.CompositeElements.GetForID(dictionaryItem);
                refNode = new EdiCompositeElementRef { Description = bae.Description };
            }
            else
            {
                bae = version.Elements.GetForID(dictionaryItem);
                if (bae == null)
                    return null;
                refNode = new EdiElementRef { Description = bae.Description };
            }

            // The position is the count of nodes already added plus one. For example, a third ref
            // in "NM1" becomes "NM103", and skipped rows use up no number.
            refNode.Name = container.Name + (container.Nodes.Count + 1).ToString("00");
            refNode.DictionaryItemName = bae.Name;
            refNode.IsRequired = record[3] == "M";
            
            // An optional fifth column sets MaxOccurs and must be an integer.
            if(record.Length > 4)
                refNode.MaxOccurs = Convert.ToInt32(record[4]);

            if (refNode.DictionaryItemName == null)
            {
                System.Diagnostics.Debugger.Break();
            }
            return (EdiBase)refNode;
        }

        /// <summary>
        /// Each eledetl.txt row, with at least 4 columns, becomes an EdiElement. The query runs
        /// lazily while elements are being added, so the Contains check also drops duplicates
        /// within the same file, as well as names that envelope segments or earlier folders already
        /// added.
        /// </summary>
        private void ReadElements(Version version, string subDirectory)
        {

            using (var reader = new System.IO.StreamReader(FilePath.Combine(subDirectory, STR_EleDetail)))
            {
                var elements = ReadRecords(reader, 4);
                var iter = from edata in elements
                           select CreateElement(edata);

                foreach (var element in iter.Where(element => !version.Elements.Contains(element.Name)))
                    version.Elements.Add(element);
            }
            
            // elehead.txt supplies descriptions. An unknown ID only breaks into the debugger when
            // one is attached, and is otherwise ignored.
            using (var reader = new System.IO.StreamReader(FilePath.Combine(subDirectory, STR_EleHead)))
            {
                var iter = ReadRecords(reader, 2);
                foreach (var record in iter)
                {
                    if (version.Elements.Contains(record[0]))
                    {
                        version.Elements[record[0]].Description = record[1];
                    }
                    else if (System.Diagnostics.Debugger.IsAttached)
                    {
                        System.Diagnostics.Debugger.Break();
                    }
                }
            }
            
        }

        /// <summary>
        /// Looks in context.txt for a sample ST segment and, if one is found, replaces VersionNum
        /// with the version it carries. For example, "ST*837*0001*005010X222A1~" gives
        /// "5010X222A1".
        /// </summary>
        private void ReadExactVersion(Version version, string subDirectory)
        {
            var arg = FilePath.Combine(subDirectory, STR_CondText);
            if (!FilePath.FileExists(arg))
                return;
            
            using (var reader = new System.IO.StreamReader(arg))
            {
                string line = null;
                // Scanning stops at the first match, at the end of the file, or at the first empty
                // line.
                do
                {
                    line = reader.ReadLine();
                    if (line == null)
                        break;

                    var pattern = new System.Text.RegularExpressions.Regex("ST\\*\\d{3}\\*\\d+\\*(\\d+X\\d+.{2}?)~");

                    var matches = pattern.Match(line);
                    if (matches.Success && matches.Groups.Count >= 2)
                    {
                        var edition = matches.Groups[1].Value.TrimStart('0');
                        version.VersionNum = edition;
                        break;
                    }
                }
                while (!string.IsNullOrEmpty(line));
            }
        }

        /// <summary>
        /// Column 0 must be numeric because it is also converted to X12ElementReferenceNumber.
        /// Blank length columns become 0.
        /// </summary>
        private static EdiElement CreateElement(string[] record)
        {
            var element = new EdiElement
            {
                Name = record[0],
                ID = record[0],
                X12ElementReferenceNumber = Convert.ToInt32(record[0]),
                EdiDataType = record[1],
                MinLength = string.IsNullOrWhiteSpace(record[2]) ? 0 : Convert.ToInt32(record[2]),
                MaxLength = string.IsNullOrWhiteSpace(record[3]) ? 0 : Convert.ToInt32(record[3])
            };
            
            return element;
        }

        /// <summary>
        /// Works like ReadCompositeElements but requires at least 5 columns, so rows with an
        /// explicit MaxOccurs column are the only ones accepted.
        /// </summary>
        private void ReadSegments(Version version, string subDirectory)
        {
            using (var reader = new System.IO.StreamReader(FilePath.Combine(subDirectory, STR_SegDetail)))
            {
                EdiSegment current = null;
                var iter = ReadRecords(reader, 5);
                foreach (var record in iter)
                {
                    if (current == null || current.ID != record[0])
                    {
                        current = new EdiSegment { ID = record[0], Name = record[0] };
                        version.Segments.Add(current);
                    }


                    EdiBase item = CreateElementRef(current, record, version);
                    if (item != null)
                        current.Nodes.Add(item);
                }
            }
            
            using (var reader = new System.IO.StreamReader(FilePath.Combine(subDirectory, STR_SegHead)))
            {
                var iter = ReadRecords(reader, 2);
                foreach (var record in iter)
                {
                    var segment = version.Segments.GetValueOrDefault(record[0]);
                    if (segment != null)
                        segment.Description = record[1];
                }
            }
        }

        /// <summary>
        /// Hook for set detail parsing; by default it is the same as ReadRecords.
        /// </summary>
        protected virtual IEnumerable<string[]> ReadSetDetailRecords(System.IO.StreamReader reader, int colCount)
        {
            return ReadRecords(reader, colCount);
        }

        /// <summary>
        /// A lazy iterator, so callers must enumerate it while the reader is still open. Blank
        /// lines and rows with fewer than colCount fields are skipped without error.
        /// </summary>
        protected IEnumerable<string[]> ReadRecords(System.IO.StreamReader reader, int colCount)
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (string.IsNullOrWhiteSpace(line))
                    continue;

                var record = line.SplitCsv().ToArray();
                if (record.Length >= colCount)
                    yield return record; 
            }
        }
    }
}
