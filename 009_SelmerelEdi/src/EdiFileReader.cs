/*
 * Parses a sectioned text dictionary file into a VersionList of EDI elements, composites,
 * segments, messages, code lists and descriptions. ReadVersions scans for header lines, picks a
 * section kind from the three-letter prefix and the version number from the first dash field, and
 * hands the shared reader to one loader, which consumes lines up to a dashed separator (or a blank
 * line for messages). Reading goes through ReadLine, which first pops a pushback stack and turns
 * '#' lines into blanks. Support sections fill a per-message disambiguation dictionary that
 * AddMember consults while building message loops, so a support section must come before the
 * message it serves. Composite and element sections must also precede the segment sections that
 * refer to them.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Edi
{
	/// <summary>
	/// Instance fields are not reset between calls, so pushed-back lines, bad tags and the
	/// disambiguation dictionary carry over if one reader parses several files.
	/// </summary>
	public class EdiFileReader
	{
		/// <summary>
		/// None marks an unrecognised header; ReadVersions then treats each following line as a
		/// possible header, so the lines of an unknown section are skipped one by one.
		/// </summary>
		public enum EdiObjectType
		{
			None = 0,
			Element = 1,
			ElementLookupCodes = 2,
			CompositeElement = 3,
			Segment = 4,
			Message = 5,
			FunctionalArea = 6,
			HipaaMessage = 7,
			MessageDescription = 8,
			MessageStructureSupport = 9
		}

		/// <summary>
		/// Lines pushed back by Unread are returned by ReadLine before any new stream line.
		/// </summary>
		private readonly Stack<string> _UnreadLines = new Stack<string>();
		
		/// <summary>
		/// Key and value are the same header text; only lines that neither start with '[' nor
		/// contain '=' are recorded, once each.
		/// </summary>
		public Dictionary<string, string> BadTags = new Dictionary<string, string>();
		
		/// <summary>
		/// Incremented only for lines taken from the stream, so re-read pushed-back lines are not
		/// counted again.
		/// </summary>
		private int LineCount;

		/// <summary>
		/// One four-field support line, e.g. "M/G.2/S.3/V=2,x" gives MessageID "M", GroupName
		/// "G.2", LoopLevel "2", SegmentName "S", Position 3, Value "V" and DisambiguationNumber
		/// "2".
		/// </summary>
		private class SegmentDisambiguation
		{
			public string MessageID { get; set; }
			public string GroupName { get; set; }
			public string SegmentName { get; set; }
			public int Position { get; set; }
			public string Value { get; set; }
			public string DisambiguationNumber { get; set; }
			public string LoopLevel { get; set; }
		}
		
		/// <summary>
		/// Keys are "messageId/supportText"; values list the records whose Value strings become a
		/// loop's LoopElementValue.
		/// </summary>
		private Dictionary<string, List<SegmentDisambiguation>> _DisambiguationDictionary;

		private string _currentDictionaryMessage;
		
		/// <summary>
		/// Version numbers accumulate in vl keyed by the full header number, then every version is
		/// re-keyed with its first two characters removed, e.g. "12345" becomes "345"; Substring
		/// throws for numbers shorter than two characters, and two numbers that trim to the same
		/// key leave only the last.
		/// </summary>
		public VersionList ReadVersions(string filePath)
		{
			VersionList vl = new VersionList();
			using (StreamReader reader = CPStreamReader.Create(filePath))
			{
				string sLine;
				while ((sLine = ReadLine(reader)) != null)
				{
					// Blank lines and '#' lines, which ReadLine returns as empty, separate
					// sections.
					if (string.IsNullOrWhiteSpace(sLine)) continue;
					EdiObjectType ot = GetObjectType(sLine);
					if (ot != EdiObjectType.None)
					{
						string ss = GetVersionNum(sLine);
						
						// GetVersion returns the existing Version for a repeated number, so all
						// sections of one version fill the same object.
						Version version = vl.GetVersion(ss);
						LoadObjectList(reader, version, ot, sLine);


					}
				}
			}
			
			var vl2 = new VersionList();
			foreach (var v in vl.Values)
			{
				v.VersionNum = v.VersionNum.Substring(2);
				vl2[v.VersionNum] = v;
			}
			
			return vl2;
		}


		/// <summary>
		/// Each loader reads its own section from the shared reader; the header line is passed
		/// because several loaders take an ID from it.
		/// </summary>
		private void LoadObjectList(StreamReader reader, Version version, EdiObjectType objectType, string line)
		{
			switch (objectType)
			{
				case EdiObjectType.Element:
					LoadElements(reader, version);
					break;
				case EdiObjectType.Segment:
					LoadSegments(reader, version);
					break;
				case EdiObjectType.Message:
					LoadMessage(reader, version, line, false);
					break;
				case EdiObjectType.ElementLookupCodes:
					LoadLookupCodes(reader, version, line);
					break;
				case EdiObjectType.CompositeElement:
					LoadCompositeElements(reader, version, line);
					break;
				case EdiObjectType.FunctionalArea:
					LoadFunctionalArea(reader, version, line);
					break;
				case EdiObjectType.HipaaMessage:
					LoadMessage(reader, version, line, true);
					break;
				case EdiObjectType.MessageStructureSupport:
					CreateEphemeralSupportDictionaries(reader, version, line);
					break;
				case EdiObjectType.MessageDescription:
					LoadMessageDescription(reader, version, line);
					break;
				default:
					AddBadTag(line);
					SkipTillEndOfSection(reader);
					break;
			}
		}

		/// <summary>
		/// A new empty dictionary replaces the old one whenever the message ID changes, so only
		/// consecutive support sections for the same message accumulate.
		/// </summary>
		private Dictionary<string, List<SegmentDisambiguation>> GetDisambiguationDictionary(string messageID)
		{
			if (_currentDictionaryMessage != messageID)
			{
				_DisambiguationDictionary = new Dictionary<string, List<SegmentDisambiguation>>();
				_currentDictionaryMessage = messageID;
			}
			return _DisambiguationDictionary;
		}
		
		/// <summary>
		/// Two passes: two-slash lines map a "message/group" key to its support text, four-slash
		/// lines become records, one- and three-slash lines are ignored and any other count throws.
		/// Each record then gets its key, e.g. group "G.2" looks up "M/G"; support text "L+" loses
		/// '+' and gains the letters from GetLoopSubGroupTranslation ("BC" for level 2, number 3),
		/// giving list key "M/LBC".
		/// </summary>
		private void CreateEphemeralSupportDictionaries(StreamReader reader, Version version, string line)
		{
			string transactionID = GetMessageId(line);
			// The whole section is read first, so a record may come before or after its group
			// line.
			string[] lines = ReadLines(reader).ToArray();
			var idCountOrLoopLevelDictionary = new Dictionary<string, string>();
			List<SegmentDisambiguation> disambiguations = new List<SegmentDisambiguation>();
			foreach (string item in lines)
			{
				var equalTokens = item.Split('=');

				var slashTokens = equalTokens[0].Split('/');

				if (slashTokens.Length == 2)
				{
					var key = equalTokens[0];
					idCountOrLoopLevelDictionary.Add(key, equalTokens[1]);
				}
				else if (slashTokens.Length == 4)
				{
					var disambiguation = GetDisambiguationObject(equalTokens, slashTokens);
					disambiguations.Add(disambiguation);
				}
				else if (slashTokens.Length == 3 || slashTokens.Length == 1) // blank and hwsegrqd .1 segments (respectively)
				{
					// we can't do anything with these right now so just skip them
					continue;
				}
				else
				{
					throw new InvalidOperationException(Localizable.Messages.RanIntoUnexpectedSupportLine.Text);
				}
			}

			var dictionary = GetDisambiguationDictionary(transactionID);
			foreach (var disambiguation in disambiguations)
			{
				string key;
				if (disambiguation.GroupName.Contains('.'))
				{
					key = string.Join("/", disambiguation.MessageID, disambiguation.GroupName.GetLeftOf('.'));
				}
				else
				{
					key = string.Join("/", disambiguation.MessageID, disambiguation.GroupName);
				}

				// The indexer throws KeyNotFoundException when the section has no two-slash line
				// for the record's group.
				var mySupportLine = idCountOrLoopLevelDictionary[key];

				var hasSupportLine = mySupportLine.Contains("+");
				mySupportLine = mySupportLine.RemoveChars('+', '|');

				if (hasSupportLine)
				{
					mySupportLine += GetLoopSubGroupTranslation(disambiguation);
				}

				mySupportLine = string.Join("/", disambiguation.MessageID, mySupportLine);

				// A null result means this is the first record for the key, so a new list is
				// stored.
				var disambiguationList = dictionary.GetValueOrDefaultDictionary(mySupportLine);
				if (disambiguationList == null)
				{
					disambiguationList = new List<SegmentDisambiguation>();
					dictionary.Add(mySupportLine, disambiguationList);
				}
				disambiguationList.Add(disambiguation);
			}
		}

		private SegmentDisambiguation GetDisambiguationObject(string[] equalTokens, string[] slashTokens)
		{
			var disType = new SegmentDisambiguation();
			disType.MessageID = slashTokens[0];
			disType.GroupName = slashTokens[1];
			if (disType.GroupName.Contains("."))
			{
				disType.LoopLevel = disType.GroupName.GetRightOf('.');
			}
			disType.SegmentName = slashTokens[2].GetLeftOf('.');
			// int.Parse throws when the text after the dot in the third field is not a number.
			disType.Position = int.Parse(slashTokens[2].GetRightOf('.'));
			disType.Value = slashTokens[3];
			disType.DisambiguationNumber = equalTokens[1].GetLeftOf(',');
			return disType;
		}
		
		/// <summary>
		/// Numbers 1 to 26 map to "A" to "Z", e.g. "3" gives "C"; with LoopLevel "2" the level
		/// letter "B" is prefixed, giving "BC". Values outside 1 to 26 throw
		/// IndexOutOfRangeException.
		/// </summary>
		private string GetLoopSubGroupTranslation(SegmentDisambiguation disambiguation)
		{
			var id = int.Parse(disambiguation.DisambiguationNumber);
			id--;
			string alpha = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
			string letter = alpha[id].ToString();

			if (disambiguation.LoopLevel != null)
			{
				return alpha[int.Parse(disambiguation.LoopLevel) - 1] + letter;
			}

			return letter;
		}

		private void LoadMessageDescription(StreamReader reader, Version version, string line)
		{
			// Each line is "Name=Description"; text after a second '=' is dropped.
			var descriptions =
				ReadLines(reader).ToArray().Select(desc => desc.Split('='))
				                 .Select(
					                 tokens => new EdiMessageInfo()
					                 {
						                 Name = tokens[0],
						                 Description = tokens[1]
					                 });

			foreach (var desc in descriptions)
			{
				version.MessageDescriptions.Add(desc);
			}
		}

		private void LoadFunctionalArea(StreamReader reader, Version version, string line)
		{
			var areaLines = ReadLines(reader).ToArray();

			foreach (var item in areaLines)
			{
				SetFunctionalArea(version, item);
			}
		}

		private void SetFunctionalArea(Version version, string line)
		{
			string[] tokens = line.Split('=');
			// Indexer assignment lets a repeated area key overwrite the earlier value.
			version.FunctionalAreas[tokens[0]] = tokens[1];
		}

		private void AddBadTag(string line)
		{
			if (line.StartsWith("[") || line.Contains('='))
			{
				return;
			}

			if (!BadTags.ContainsKey(line))
			{
				BadTags.Add(line, line);
			}
		}

		private void LoadCompositeElements(StreamReader reader, Version version, string line)
		{
			string[] lines = ReadLines(reader).ToArray();

			foreach (var item in lines)
			{
				LoadCompositeElement(item, reader, version, line);
			}
		}

		/// <summary>
		/// Each comma field is an element ID followed by '!' (required) or another one-character
		/// marker, e.g. "C5=E1!,E2?" adds C500 requiring E1 and C501 referring to E2 optionally;
		/// the last character is always cut off.
		/// </summary>
		private void LoadCompositeElement(string compElementLine, StreamReader reader, Version version, string line)
		{
			var tokens = compElementLine.Split('=');
			var subTokens = tokens[1].Split(',');
			string compElementName = tokens[0];

			var compElement = new EdiCompositeElement() { Name = compElementName };

			for (int i = 0; i < subTokens.Length; i++)
			{
				var subToken = subTokens[i];

				bool isRequired = subToken[subToken.Length - 1] == '!';
				string dataElement = subToken.Substring(0, (subToken.Length) - 1);
				
				var child = new EdiElementRef() { Name = compElementName + i.ToString("00"), IsRequired = isRequired};
				child.DictionaryItemName = dataElement;
				compElement.Nodes.Add(child);
			}

			version.CompositeElements.Add(compElement);
		}

		private void LoadLookupCodes(StreamReader reader, Version version, string line)
		{
			// The third dash field names the element, e.g. "XTB-12345-E7" looks up "E7", so the
			// element section must have been read already.
			string elementName = line.Split('-')[2];
			
			var element = version.Elements.GetForID(elementName);
			if (element == null)
			{
				AddBadTag(line);
				// Returning without consuming the code lines leaves them to ReadVersions, which
				// skips them as non-headers; those containing '=' are not added to BadTags.
				return;
			}

			string[] codeLines = ReadLines(reader).ToArray();
			
			foreach (var codeLine in codeLines)
			{
				string[] parts = codeLine.Split('=');

				var code = new EdiCode {ID = parts[0], Definition = parts[1]};

				element.Codes.Add(code);
			}
		}

		/// <summary>
		/// The "_HIPAA" suffix changes only the message name; Transaction and disambiguation keys
		/// use the plain ID.
		/// </summary>
		private void LoadMessage(StreamReader reader, Version version, string line, bool withLoops)
		{
			string messageId = GetMessageId(line);

			string inMemoryMessageId = messageId;

			if (withLoops)
			{
				messageId += "_HIPAA";
			}

			// Message sections also end at a blank or '#' line, and a section of zero or one line
			// adds no message.
			string[] lines = ReadLines(reader, true).ToArray();

			if (lines.Length <= 1)
			{
				return;
			}
			
			var message = new EdiMessage { Name = messageId };
			
			BuildComposite(message, lines, 0, inMemoryMessageId);
			
			message.Transaction = inMemoryMessageId;
			version.Messages.Add(message);
		}

		private string GetMessageId(string line)
		{
			return line.Split('-').Last();
		}

		/// <summary>
		/// Each comma member of the definition line is added through AddMember, which recurses back
		/// here for loops, so nesting depth follows the loop references.
		/// </summary>
		private void BuildComposite(EdiComposite composite, string[] lines, int compositeLine, string transactionId = null)
		{
			var tokens = lines[compositeLine].Split('=');
			var subTokens = tokens[1].Split(',');
			// 		Example: ST=X     "Transaction Set Header",ST,SE-GE-IEA
			
			for (int i = 0; i < subTokens.Length; i++) 
			{
				string subToken = subTokens[i];

				// For a first member such as "\"Header\"ST!1", the quoted text becomes the
				// description and "ST!1" the member.
				if (i == 0 && subTokens[i].StartsWith("\""))
				{
					composite.Description = subTokens[i].GetBetween('"', '"');
					int lastQuote = subTokens[i].LastIndexOf('"');
					subToken = subTokens[i].Substring(lastQuote + 1);
				}

				if (subToken.StartsWith("-"))
				{
					subToken = subToken.Substring(1);
				}

				AddMember(composite, subToken, lines, transactionId);
				// 		Add segments/loops to composite
			}
		}
		
		/// <summary>
		/// A member is a name, then '!' or '?', then an occurrence count and optionally
		/// "[index:value]". E.g. "N1?5" is an optional segment with MaxOccurs 5, and "$N1!*" a
		/// required unbounded loop; a node with neither marker makes tokens[1] throw.
		/// </summary>
		private void AddMember(EdiComposite container, string node, string[] lines, string transactionid = null)
		{
			var tokens = node.Split('!', '?');
			var name = tokens[0];
			var isLoop = name.Contains("$");
			bool isRequired = node.Contains('!'); // true if "!" exists, false if "?" exists
			int loopElementNum = -1;
			string loopElementValue = null;
			int maxOccurs;
			if (tokens[1].Contains('['))
			{
				var indexVal = tokens[1].GetBetween('[', ']');
				tokens[1] = tokens[1].GetLeftOf('[');
				var prefixName = indexVal.Split(':');
				loopElementNum = Convert.ToInt32(prefixName[0]);
				
				List<SegmentDisambiguation> disambiguations = null;
				// The key has the same "messageId/supportText" form as the dictionary entries; the
				// dictionary is read without checking which message it was built for.
				if (_DisambiguationDictionary != null && container is EdiGroup)
				{
					var key = string.Join("/", transactionid, ((EdiGroup) container).LoopIdentifierCode);
					_DisambiguationDictionary.TryGetValue(key, out disambiguations);
				}
				string[] disambiguationValues = null;

				if (disambiguations != null)
				{
					var disamValues = new List<string>();
					foreach (var dis in disambiguations)
					{
						disamValues.Add(dis.Value);
					}

					disambiguationValues = disamValues.ToArray();
				}
				
				if(disambiguationValues != null && disambiguationValues.Length > 0)
				{
					// Support values replace the bracket value and are joined with '|', e.g.
					// "V1|V2".
					loopElementValue = string.Join("|", disambiguationValues);
				}
				else
				{
					loopElementValue = prefixName[1];
				}
			}
			
			// Empty count gives 1, "*" gives -1, and the next line maps "0" to -1 as well, so -1
			// stands for unbounded.
			maxOccurs = string.IsNullOrWhiteSpace(tokens[1]) ? 1 : tokens[1] == "*" ? -1 : Convert.ToInt32(tokens[1]);
			maxOccurs = maxOccurs == 0 ? -1 : maxOccurs;

			if (isLoop)
			{
				// loop
				EdiGroup loop = new EdiGroup
				{
					IsRequired = isRequired,
					MaxOccurs = maxOccurs
				};

				// The first character is dropped, so "$N1" becomes "LOOP_N1".
				loop.Name = "LOOP_" + name.Substring(1);

				// The definition line starts with the loop name including '$' followed by '='.
				int compositeIndex = FindCompositeDefinition(lines, name);
				BuildComposite(loop, lines, compositeIndex, transactionid);
				container.Nodes.Add(loop);
			}
			else
			{
				// segment reference
				EdiSegmentRef segToadd = new EdiSegmentRef()
				{
					Name = name,
					DictionaryItemName = name,
					IsRequired = isRequired,
					MaxOccurs = maxOccurs,
					LoopElementIndex = loopElementNum,
					LoopElementValue = loopElementValue
				};
				container.Nodes.Add(segToadd);
			}
		}

		/// <summary>
		/// Returns the first line from index 1 that begins with "name=", and throws when none does.
		/// </summary>
		private int FindCompositeDefinition(string[] lines, string name)
		{
			string find = name + "=";

			for (int i = 1; i < lines.Length; i++)
			{
				if (lines[i].StartsWith(find))
				{
					return i;
				}
			}

			throw new Exception();
		}

		/// <summary>
		/// Each pass builds one segment; an empty batch from ReadSegmentLines means the separator
		/// or end of stream was reached.
		/// </summary>
		private void LoadSegments(StreamReader reader, Version version)
		{
			while (true)
			{
				string[] sectionLines = ReadSegmentLines(reader);

				if (sectionLines.Length == 0)
				{
					return;
				}

				EdiSegment seg = BuildSegment(sectionLines, version);
				version.Segments.Add(seg);
			}
		}

		/// <summary>
		/// Validation lines are held back until all element lines are added, since AddValidation
		/// checks positions against the node count and names.
		/// </summary>
		private EdiSegment BuildSegment(string[] lines, Version version)
		{
			var validations = new List<string>();
			
			var segment = new EdiSegment();
			var first = lines[0].Split('=');
			// First token is name, Second token is description
			segment.Name = first[0];
			segment.Description = first[1];

			for (int i = 1; i < lines.Length; i++)
			{
				string line = lines[i];
				
				if (IsSegmentValidation(line))
				{
					validations.Add(line);
					continue;
				}

				ProcessSegmentElement(segment, line, version);

			}

			foreach (string line in validations)
			{
				ProcessValidation(segment, line);
			}
			
			return segment;
		
		}
		
		/// <summary>
		/// E.g. "AB.2=?E7:desc" gives an optional reference AB02 to element E7 with no MaxOccurs,
		/// and "AB.3=!C5" a required composite reference AB03. The referenced element or composite
		/// must already be loaded, since dataNode.Name is read directly.
		/// </summary>
		private void ProcessSegmentElement(EdiSegment segment, string line, Version version)
		{
		// 1.0=50!AN:Item Identification Qualifier
		// 1.Element position = Maximum Length Indicator Requirement Data type: Element reference 
			string[] parts = line.Split('=');
			if (parts.Length != 2)
			{
				Debugger.Break();
			}

			// When both markers occur, '?' is the one used to split.
			var maxLength = parts[1].GetLeftOf(parts[1].Contains('?') ? '?' : '!');
			// The requirement marker is read right after the count text before it.
			var mlr = parts[1][maxLength.Length];
			var annot = parts[1].GetRightOf(parts[1].Contains('?') ? '?' : '!');
			if (annot.Contains(':'))
			{
				annot = annot.GetLeftOf(':');
			}

			IRefNode childNode;
			EdiBase dataNode;

			if (annot.StartsWith("C"))
			{
				dataNode = version.CompositeElements.GetForID(annot);
				childNode = new EdiCompositeElementRef();
			}
			else
			{
				dataNode = version.Elements.GetForID(annot);
				childNode = new EdiElementRef();
			}

			var temp = parts[0].Split('.');
			childNode.Name = temp[0] + Convert.ToInt32(temp[1]).ToString("00");

			childNode.DictionaryItemName = dataNode.Name;
			childNode.IsRequired = mlr == '!';
			if (!string.IsNullOrWhiteSpace(maxLength))
			{
				childNode.MaxOccurs = Convert.ToInt32(maxLength);
			}

			if (childNode.DictionaryItemName == null)
			{
				Debugger.Break();
			}
			
			segment.Nodes.Add((EdiBase)childNode);

		}

		/// <summary>
		/// E.g. "AB.V=P0102;R03" adds a Pair rule over AB01 and AB02 and a Required rule over AB03.
		/// </summary>
		private void ProcessValidation(EdiSegment segment, string line)
		{
			var parts = line.Split('=');
			var validStrs = parts[1].Split(';');
			foreach (var validStr in validStrs)
			{
				AddValidation(segment, validStr);
			}
		}
		
		/// <summary>
		/// After the type letter the text is read two digits at a time; a position above the
		/// segment's node count drops the whole rule, since the method returns before adding it.
		/// </summary>
		private void AddValidation(EdiSegment segment, string validStr)
		{
			// create new annotation object
			var annotation = new EdiValidationRule();

			// add validation type
			annotation.ValidationType = GetValidationType(validStr[0]);
			string cleanStr = validStr.Substring(1);

			// add element name(s)
			while (cleanStr.Length > 0)
			{
				var posInt = Convert.ToInt32(cleanStr.Substring(0, 2));
				if (posInt > segment.Nodes.Count)
				{
					return;
				}

				cleanStr = cleanStr.Substring(2);
				string newName = segment.Name + posInt.ToString("00");
				if (!segment.Nodes.Contains(newName))
				{
					Debugger.Break();
				}

				annotation.ElementNames.Add(newName);
			}

			// add annotation to segment
			segment.Validations.Add(annotation);
		}

		private EdiValidationType GetValidationType(char validationType)
		{
			switch (validationType)
			{
				case 'P':
					return EdiValidationType.Pair;
				case 'C':
					return EdiValidationType.Conditional;
				case 'L':
					return EdiValidationType.ListConditional;
				case 'E':
					return EdiValidationType.Exclusion;
				case 'R':
					return EdiValidationType.Required;
				default:
					// Any letter other than P, C, L, E or R throws.
					throw new Exception();
			}
		}
		
		/// <summary>
		/// True only when "V=" starts right after the first '.', e.g. "AB.V=P0102" but not
		/// "AB.1=..." or ".V=".
		/// </summary>
		private bool IsSegmentValidation(string line)
		{
			var dotIdx = line.IndexOf('.');
			var vIdx = line.IndexOf("V=", JaldaLinContext.CaseSensitiveStringComparison);
			
			return dotIdx > 0 && vIdx == (dotIdx + 1);
		}

		/// <summary>
		/// Collects one segment header and its following lines. The next header is pushed back for
		/// the next call; the separator is pushed back only after lines were collected, so the
		/// following call consumes it, returns empty and ends LoadSegments.
		/// </summary>
		private string[] ReadSegmentLines(StreamReader reader)
		{
			string line;
			var lines = new List<string>();
			while ((line = ReadLine(reader)) != null)
			{
				if (IsEndOfSection(line))
				{
					if (lines.Count > 0) Unread(line);

					return lines.ToArray();
				}
				if (IsNewSegment(line))
				{
					if (lines.Count == 0)
					{
						// first line
						lines.Add(line);
						continue;
					}
					
					Unread(line);
					return lines.ToArray();
				}

				lines.Add(line);
			}
			return lines.ToArray();
		}

		/// <summary>
		/// True when '=' is not the first character and no '.' comes before it, e.g. "AB=desc" but
		/// not "AB.1=50!E7".
		/// </summary>
		private bool IsNewSegment(string line)
		{
			var eqIdx = line.IndexOf('=');
			var dotIdx = line.IndexOf('.');
			return eqIdx > 0 && (dotIdx < 0 || dotIdx > eqIdx);
		}

		/// <summary>
		/// Lines split on '=' and ',': e.g. "E7=s,1,35,x,Name" gives ID E7, type "AN", MinLength 1,
		/// MaxLength 35 and description "Name". Lengths are set only when the field is a valid
		/// integer, and lines with an empty name are skipped.
		/// </summary>
		private void LoadElements(StreamReader reader, Version version)
		{
			var lines = ReadLines(reader);
			
			foreach (var line in lines)
			{
				// Lines starting with 'C' only update composites that the composite section
				// already loaded.
				if (line.StartsWith("C"))
				{
					ProcessCompositeElement(line, version);
					continue;
				}
				var parts = line.Split(new[] { '=', ',' });

				var element = new EdiElement
				{
					Description = parts[5],
					Name = parts[0],
					ID = parts[0],
					EdiDataType = GetEdiDataType(parts[1])
				};

				if (!string.IsNullOrWhiteSpace(parts[2]) &&
					ValueConverter.IsValueValidForType(parts[2], DataType.Integer.GetSystemType(), false))
				{
					element.MinLength = Convert.ToInt32(parts[2]);
				}

				if (!string.IsNullOrWhiteSpace(parts[3]) &&
					ValueConverter.IsValueValidForType(parts[3], DataType.Integer.GetSystemType(), false))
				{
					element.MaxLength = Convert.ToInt32(parts[3]);
				}

				if (!string.IsNullOrWhiteSpace(element.Name))
				{
					version.Elements.Add(element);
				}
			}
		}

		private void ProcessCompositeElement(string line, Version version)
		{
			var strs = line.Split('=');
			var name = strs[0];
			// The fifth comma field is the description, e.g. "C5=a,b,c,d,Desc" gives "Desc".
			var description = strs[1].Split(',')[4];

			EdiCompositeElement compElem;
			if (version.CompositeElements.TryGet(name, out compElem))
			{
				compElem.Description = description;
			}
		}

		/// <summary>
		/// Maps a lower-case type code to a data type name: "n" and "n0" both give "N0", "*" gives
		/// null, and an unknown code throws.
		/// </summary>
		public static string GetEdiDataType(string dataType)
		{
			switch (dataType)
			{
				case "n":
					return "N0";
				case "n0":
				case "n1":
				case "n2":
				case "n3":
				case "n4":
				case "n5":
				case "n6":
				case "n7":
				case "n8":
				case "n9":
					return dataType.ToUpper();
				case "s":
					return "AN";
				case "d":
					return "DT";
				case "t":
					return "TM";
				case "r":
					return "R";
				case "b":
					return "B";
				case "id":
					return "ID";
				case "*":
					return null;
				default:
					throw new Exception();
			}
		}

		/// <summary>
		/// Takes the text after the first dash up to the next one, e.g. "XGB-12345" gives "12345".
		/// </summary>
		private string GetVersionNum(string line)
		{
			// XEB-12345-foo
			var versionNum = line.GetRightOf('-');
			if (versionNum.Contains('-'))
			{
				versionNum = versionNum.GetLeftOf('-');
			}
			return versionNum;
		}

		private EdiObjectType GetObjectType(string line)
		{
			// Substring throws for a non-blank line shorter than three characters.
			var prefix = line.Substring(0, 3);
			switch (prefix)
			{
				case "XEB":
					return EdiObjectType.Element;
				case "XCB":
					return EdiObjectType.CompositeElement;
				case "XSB":
					return EdiObjectType.Segment;
				case "XGB":
					return EdiObjectType.Message;
				case "XTF":
					return EdiObjectType.FunctionalArea;
				case "XMB":
					return EdiObjectType.MessageDescription;
				// XTL headers with three dash fields are HIPAA messages and with two are support
				// sections; other counts fall through to the bad-tag case.
				case "XTL":
				{
					var splits = line.Split('-');

					if (splits.Length == 3)
						return EdiObjectType.HipaaMessage;

					if (splits.Length == 2)
						return EdiObjectType.MessageStructureSupport;
				}

					AddBadTag(line);
					break;
				case "XTB":
				{
					var splits = line.Split('-');

					// XTB headers with more than three dash fields are recorded as bad tags and
					// not loaded.
					if (splits.Length > 3)
					{
						AddBadTag(line);
						break;
					}
					return EdiObjectType.ElementLookupCodes;
				}
				default:

					AddBadTag(line);
					break;
			}

			return EdiObjectType.None;
		}

		private void Unread(string line)
		{
			_UnreadLines.Push(line);
		}

		/// <summary>
		/// Comment lines starting with '#' come back as empty strings, so they act as blank lines
		/// and also end message sections.
		/// </summary>
		private string ReadLine(StreamReader reader)
		{
			if (_UnreadLines.Count > 0)
			{
				return _UnreadLines.Pop();
			}
			LineCount++;
			var nextLine = reader.ReadLine();
			if (nextLine != null && nextLine.StartsWith("#"))
			{
				return string.Empty;
			}

			return nextLine;
		}

		/// <summary>
		/// Lazy iterator over the reader; callers that read further after it call ToArray first.
		/// Here a separator must be longer than ten characters, so a line of exactly ten dashes is
		/// yielded as data.
		/// </summary>
		private IEnumerable<string> ReadLines(StreamReader reader, bool stopOnBlank = false)
		{
			string line;
			while ((line = ReadLine(reader)) != null)
			{
				if (string.IsNullOrWhiteSpace(line))
				{
					if (stopOnBlank)
					{
						break;
					}
					continue;
				}
				if (line.Length > 10 && IsEndOfSection(line)) break;
				
				yield return line;
			}
		}

		private static bool IsEndOfSection(string line)
		{
			return line.StartsWith("----------");
		}

		/// <summary>
		/// Returns false when a separator ends the section and true when the stream runs out first.
		/// </summary>
		private bool SkipTillEndOfSection(StreamReader reader)
		{
			string line;
			while ((line = ReadLine(reader)) != null)
			{
				if (line.Length > 10)
				{
					if (IsEndOfSection(line)) return false;
				}
			}
			return true;
		}
		
		

	}
}
