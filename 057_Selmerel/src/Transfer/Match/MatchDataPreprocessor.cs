/*
 * Turns each queued input record into an array of FieldValue slots, laid out by the engine field
 * list that the constructor builds from the settings' input fields. GetEngineFields walks the
 * input fields in order. Name-type fields add a shared block of six name engine fields and
 * address-type fields add a shared block of ten address fields, each block added once with its
 * start position kept. The remaining types except None each add one "IN_"-prefixed engine field
 * and record which slot their input position feeds. GetMatchRecord sizes its output by
 * EngineFields.Count, so the list must be complete before items arrive. SetOtherValues and
 * ProcessInputValue normalize values into the mapped slots according to each input field's match
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Core;

namespace Selmerel.Transfer.Match
{
	internal class MatchDataPreprocessor : ConcurrentQueuedProcessor<MatchInputRecord>
	{
		private readonly MatchSettings Settings;
		/// <summary>
		/// Start position of the name block in EngineFields, or -1 while no name-type input field
		/// has been seen.
		/// </summary>
		private int nameIndex = -1;		
		private int addressIndex = -1;
		/// <summary>
		/// Guards AddNameFields so the six name engine fields are added once, however many
		/// name-type input fields exist.
		/// </summary>
		private bool nameAdded;
		private bool addressAdded;

		/// <summary>
		/// GetEngineFields sets an entry for every input field, None included, so when two fields
		/// share a match type the later position wins.
		/// </summary>
		private readonly Dictionary<FieldMatchType, int> NameAddressInputIndexes = new();
		/// <summary>
		/// Gets entries only from AddEngineField, so name, address and None fields have no entry
		/// and SetOtherValues skips them.
		/// </summary>
		private readonly Dictionary<int, int> OtherInputIndexes = new Dictionary<int, int>();

		/// <summary>
		/// The order of this list fixes each field's position in every FieldValue array built from
		/// a record.
		/// </summary>
		public List<EngineFieldInfo> EngineFields = new List<EngineFieldInfo>();

		private readonly DoubleMetaphone DoubleMetaphone = new();
		private readonly RefinedSoundex RefinedSoundex = new();

		/// <summary>
		/// GetEngineFields runs here so the engine field layout is fixed before any queued item is
		/// processed.
		/// </summary>
		public MatchDataPreprocessor(MatchSettings settings) : base(1000, settings.ConcurrentIndexDbPreprocessors)
		{
			Settings = settings;
			GetEngineFields();
		}

		protected override object ProcessItem(MatchInputRecord item)
		{
			return GetMatchRecord(item.InputValues);
		}

		private FieldValue[] GetMatchRecord(IReadOnlyCollection<object> inputRecord)
		{
			// Every slot gets an empty FieldValue so callers can set Value or add Alternates
			// without null checks; with no engine fields the count-down loop never runs and an
			// empty array is returned.
			var output = new FieldValue[EngineFields.Count];

			for (var i = output.Length; --i >= 0;)
			{
				output[i] = new FieldValue();
			}

			try
			{
				return output;
			}
			catch (Exception ex)
			{
				// The failure is reported through RaiseUnhandledException and the partly filled
				// array is still returned.
				RaiseUnhandledException(ex);
				return output;
			}
		}

		private void SetOtherValues(FieldValue[] output, object[] inputRecord)
		{
			// One value per configured input field is required, because an input position indexes
			// both Settings.InputFields and OtherInputIndexes.
			if (Settings.InputFields.Length != inputRecord.Length)
				throw new CPException(
					$"Input record field count {inputRecord.Length} does not match input specification field count {Settings.InputFields.Length}.");

			for (var inputIndex = 0; inputIndex < inputRecord.Length; inputIndex++)
			{
				var value = inputRecord[inputIndex];

				// Null or empty values leave the slot's Value null.
				if ((value == null) || (value.ToString().Length == 0))
					continue;

				// OtherInputIndexes is keyed by input position and holds engine field positions.
				if (this.OtherInputIndexes.TryGetValue(inputIndex, out var outputIndex))
				{
					output[outputIndex].Value = ProcessInputValue(value, inputIndex, outputIndex);
				}
			}
		}

		private string ProcessInputValue(object value, int inputIndex, int outputIndex)
		{
			// The match type comes from the input field's settings, not from the engine field at
			// outputIndex.
			var matchType = Settings.InputFields[inputIndex].MatchType;

			var str = value.ToString();
			str = str.Compact();

			switch (matchType)
			{
				case FieldMatchType.Organization:
				case FieldMatchType.Department:
				case FieldMatchType.Email:
					// Lower-casing makes these comparisons ignore letter case.
					return str.ToLower();

				case FieldMatchType.UniqueRef:
					return str;

				case FieldMatchType.Phone:
				case FieldMatchType.Fax:
					// For example "(020) 7946-0018" becomes "02079460018".
					return RemoveNonDigitsFromPhoneNumber(str);

				// Casts the original value rather than the compacted string, so a non-DateTime
				// value throws InvalidCastException; 7 March 1990 becomes "19900307".
				case FieldMatchType.DateOfBirth:
					return ((DateTime)value).ToString("yyyyMMdd");

				case FieldMatchType.Soundex:
					return SoundexImp.GetSoundex(str);

				case FieldMatchType.RefinedSoundex:
					return RefinedSoundex.soundex(str);

				case FieldMatchType.DoubleMetaphone:
					return DoubleMetaphone.doubleMetaphone(str);

				case FieldMatchType.ExactMatch:
					return str;

				case FieldMatchType.JarroWinkler:
					return str;
			}

			// Types with no case here, such as JobTitle, FuzzyMatch and CreateDate, yield null.
			return null;
		}

		private string RemoveNonDigitsFromPhoneNumber(string valueStr)
		{
			var sb = new StringBuilder();

			// char.IsDigit accepts any Unicode decimal digit, not only ASCII 0-9.
			foreach (var ch in valueStr.Where(char.IsDigit))
			{
				sb.Append(ch);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Returns a name or address part with a leading separator for joining into one line: State
		/// "CA" gives ", CA", Plus4 "1234" gives "-1234" and City "Leeds" gives " Leeds"; an
		/// unconfigured type or an empty value gives an empty string.
		/// </summary>
		private string GetValue(FieldMatchType fieldMatchType, object[] inputRecord, bool addPunctuation = true)
		{
			if (!NameAddressInputIndexes.TryGetValue(fieldMatchType, out var inputIndex))
				return string.Empty;

			var obj = inputRecord[inputIndex];
			if ((obj == null) || string.IsNullOrEmpty(obj.ToString()))
				return string.Empty;

			var sb = new StringBuilder();

			if (addPunctuation)
			{
				if ((fieldMatchType == FieldMatchType.Suffix) || (fieldMatchType == FieldMatchType.State))
					sb.Append(", ");
				else if (fieldMatchType == FieldMatchType.Plus4)
					sb.Append("-");
				else
					sb.Append(" ");
			}

			sb.Append(obj);
			return sb.ToString();
		}

		private void AddNicknames(FieldValue fieldValue, string nicknames1, string nicknames2)
		{
			AddNicknames(fieldValue, nicknames1);
			AddNicknames(fieldValue, nicknames2);
		}

		/// <summary>
		/// fieldValue.Value must already be set, because a blank or one-character Value, or
		/// nicknames text, makes this return without adding anything.
		/// </summary>
		private void AddNicknames(FieldValue fieldValue, string nicknames)
		{
			if (string.IsNullOrWhiteSpace(nicknames) || (nicknames.Length <= 1) ||
				string.IsNullOrWhiteSpace(fieldValue.Value) || (fieldValue.Value.Length <= 1))
				return;

			var names = nicknames.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

			for (var i = 0; i < names.Length; i++)
			{
				var name = names[i];

				// The first token is skipped and each later token loses its first character: "A
				// #Bob #Rob" adds "Bob" and "Rob"; single-character tokens are ignored.
				if ((i > 0) && (name.Length > 1))
				{
					name = name.Substring(1);
					fieldValue.Alternates.Add(name);
				}
			}
		}

		private void GetEngineFields()
		{
			var inputEngineFields = new List<MatchFieldInfo>();

			for (var i = 0; i < Settings.InputFields.Length; i++)
			{
				var inputField = Settings.InputFields[i];

				// Recorded before the switch, so None and unknown types are stored too; an unknown
				// type then throws below.
				NameAddressInputIndexes[inputField.MatchType] = i;

				switch (inputField.MatchType)
				{
					case FieldMatchType.None:
						break;

					case FieldMatchType.Salutation:
					case FieldMatchType.FirstName:
					case FieldMatchType.MiddleName:
					case FieldMatchType.LastName:
					case FieldMatchType.FullName:
					case FieldMatchType.Suffix:
					case FieldMatchType.Qualification:
						AddNameFields();
						break;

					case FieldMatchType.Address1:
					case FieldMatchType.Address2:
					case FieldMatchType.Address3:
					case FieldMatchType.Address4:
					case FieldMatchType.Address5:
					case FieldMatchType.City:
					case FieldMatchType.State:
					case FieldMatchType.Zip:
					case FieldMatchType.Plus4:
					case FieldMatchType.DeliveryPoint:
					case FieldMatchType.Country:
						AddAddressFields();
						break;

					case FieldMatchType.Organization:
					case FieldMatchType.Department:
					case FieldMatchType.JobTitle:
					case FieldMatchType.UniqueRef:
					case FieldMatchType.Email:
					case FieldMatchType.Phone:
					case FieldMatchType.Fax:
					case FieldMatchType.DateOfBirth:
					case FieldMatchType.FuzzyMatch:
						AddEngineField(inputField, i, EngineMatchType.QGram);
						break;

					case FieldMatchType.Soundex:
					case FieldMatchType.RefinedSoundex:
					case FieldMatchType.DoubleMetaphone:
					case FieldMatchType.ExactMatch:
					case FieldMatchType.JarroWinkler:
					case FieldMatchType.CreateDate:
						AddEngineField(inputField, i);
						break;

					// A FieldMatchType value with no case here stops construction, so new values
					// need a case.
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
		}

		/// <summary>
		/// For example, a Phone field first gets Ordinal from GetEngineMatchType, but
		/// GetEngineFields passes QGram, so the list entry ends as QGram; the change after the Add
		/// still reaches the listed object because it is the same instance.
		/// </summary>
		private void AddEngineField(MatchFieldInfo inputField, int inputFieldIndex,
			EngineMatchType type = EngineMatchType.Exact)
		{
			var fieldInfo = new EngineFieldInfo
			{
				Name = "IN_" + inputField.Name,
				MatchType = GetEngineMatchType(inputField.MatchType)
			};

			EngineFields.Add(fieldInfo);
			// The key is this field's input position and the value is its engine position.
			OtherInputIndexes[inputFieldIndex] = EngineFields.Count - 1;


			// A type other than the default overwrites the engine type set above.
			if (type != EngineMatchType.Exact)
				fieldInfo.MatchType = type;
		}

		private void AddAddressFields()
		{
			if (addressAdded) return;
			addressAdded = true;

			var engineFields = new[]
			{
				new EngineFieldInfo(EngineFieldType.BoxNumber, EngineMatchType.QGram),
				new EngineFieldInfo(EngineFieldType.City, EngineMatchType.QGram),
				new EngineFieldInfo(EngineFieldType.Country, EngineMatchType.QGram),
				new EngineFieldInfo(EngineFieldType.State, EngineMatchType.QGram),
				new EngineFieldInfo(EngineFieldType.Street, EngineMatchType.QGram),
				new EngineFieldInfo(EngineFieldType.StreetName, EngineMatchType.QGram),
				new EngineFieldInfo(EngineFieldType.StreetNumber, EngineMatchType.QGram),
				new EngineFieldInfo(EngineFieldType.SuiteNumber, EngineMatchType.QGram),
				new EngineFieldInfo(EngineFieldType.Zip, EngineMatchType.QGram),
				new EngineFieldInfo(EngineFieldType.Zip4, EngineMatchType.QGram)
			};

			// Taken before AddRange, so it points at BoxNumber; if two "IN_" fields came first,
			// addressIndex is 2 and the block fills positions 2 to 11.
			addressIndex = EngineFields.Count;
			EngineFields.AddRange(engineFields);
		}

		private void AddNameFields()
		{
			if (nameAdded)
			{
				return;
			}

			nameAdded = true;

			var engineFields = new[]
			{
				new EngineFieldInfo(EngineFieldType.NamePrefix, EngineMatchType.QGram),
				new EngineFieldInfo(EngineFieldType.FirstName, EngineMatchType.QGram),
				new EngineFieldInfo(EngineFieldType.MiddleName, EngineMatchType.QGram),
				new EngineFieldInfo(EngineFieldType.LastName, EngineMatchType.QGram),
				new EngineFieldInfo(EngineFieldType.NameSuffix, EngineMatchType.QGram),
				new EngineFieldInfo(EngineFieldType.Qualification, EngineMatchType.QGram)
			};

			// As with the address block, this is the position of NamePrefix, the block's first
			// field.
			nameIndex = EngineFields.Count;
			EngineFields.AddRange(engineFields);
		}

		/// <summary>
		/// Only decides the result when AddEngineField is called with the default Exact type; for
		/// example CreateDate falls to the default and stays None.
		/// </summary>
		private EngineMatchType GetEngineMatchType(FieldMatchType matchType)
		{
			switch (matchType)
			{
				case FieldMatchType.UniqueRef:
					return EngineMatchType.None;

				case FieldMatchType.Email:
					return EngineMatchType.QGram;

				case FieldMatchType.Phone:
				case FieldMatchType.Fax:
				case FieldMatchType.DateOfBirth:
				case FieldMatchType.Soundex:
				case FieldMatchType.RefinedSoundex:
				case FieldMatchType.DoubleMetaphone:
				case FieldMatchType.ExactMatch:
					return EngineMatchType.Ordinal;

				case FieldMatchType.JarroWinkler:
					return EngineMatchType.JarroWinkler;

				default:
					return EngineMatchType.None;
			}
		}
	}

	public class EngineFieldInfo : NamedBase
	{
		public EngineFieldInfo()
		{
		}

		/// <summary>
		/// Name is the enum member name, e.g. "FirstName"; the parameterless constructor is used
		/// where the name is set separately.
		/// </summary>
		public EngineFieldInfo(EngineFieldType fieldType, EngineMatchType matchType)
		{
			Name = fieldType.ToString();
			EngineFieldType = fieldType;
			MatchType = matchType;
		}

		public EngineFieldType EngineFieldType { get; set; }

		public EngineMatchType MatchType { get; set; }
	}
}
