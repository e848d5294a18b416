/*
 * Unit tests for MatchFinder using a synonym dictionary. Before each test the dictionary is loaded
 * from an embedded resource. Each test then sends the same three source names and a differently
 * spelled set of targets, and requires exactly three items in the result. The constant groups hold
 * those spellings: identical, case-changed, separator-changed, synonym-based and joined words.
 */
using System.IO;
using System.Reflection;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Core
{
	[TestClass]
	public class MatchFinderTester
	{
		/// <summary>
		/// Appended to a fixed prefix to form the manifest resource name that LoadDictionary reads.
		/// </summary>
		const string FileName = "TestSynonyms.syn";
		SynonymDictionary Dictionary;

		/// <summary>
		/// Used as Sources in every test, so the tests differ only in their targets.
		/// </summary>
		const string NameTarget= "Customer_Name";
		const string IdTarget = "Customer_Id";
		const string DepartmentTarget = "Department";

		/// <summary>
		/// Same words as the targets, with only the letter case changed.
		/// </summary>
		const string NameCi= "customer_Name";
		const string IdCi = "Customer_id";
		const string DepartmentCi = "department";

		/// <summary>
		/// A space or hyphen replaces the underscore and the case changes, while department differs
		/// from its target only in case.
		/// </summary>
		const string NameToken = "customer Name";
		const string IdToken = "Customer-id";
		const string DepartmentToken = "department";

		/// <summary>
		/// Abbreviated or symbol forms; whether they match depends on the entries in the loaded
		/// synonym file.
		/// </summary>
		const string NameSyn1 = "cust Name";
		const string IdSyn1 = "Customer #";
		const string DepartmentSyn1 = "dept";

		const string NameSynCamel = "CustName";
		const string IdSynCamel = "CustomerNum";
		const string DepartmentSynCamel = "dept";

		const string NameSynMissingToken = "Customer-Name";
		const string IdMissingToken = "Customer - id";
		const string DepartmentMissingToken = "department #";

		const string NameNoSeparators = "Customer-Name";
		const string IdNoSeparators = "Customer";
		const string DepartmentNoSeparator = "department";

		/// <summary>
		/// TestInitialize runs before every test method, so each test gets a freshly loaded
		/// dictionary.
		/// </summary>
		[TestInitialize]
		public void LoadDictionary()
		{
			string resource = "DataContracts.Match_Finder." + FileName;

			var assembly = Assembly.GetExecutingAssembly();
			// GetManifestResourceStream returns null when no resource has this exact name, and
			// that null is then passed to the dictionary constructor.
			using (Stream stream = assembly.GetManifestResourceStream(resource))
			{
				Dictionary = new SynonymDictionary(stream, '|');
			}
		}

		IMetaElement GetElement(string name, DataType dataType = DataType.String)
		{ 
			// Elements default to DataType.String and no test passes another type, so every source
			// and target has the same data type.
			return new MetaElement(name, dataType); 
		}

		[TestMethod]
		public void ExactMatch()
		{
			MatchRequest request = new MatchRequest();

			request.Sources = new IMetaElement[] { GetElement(NameTarget),GetElement(IdTarget), GetElement(DepartmentTarget) };
			// Targets is the very same array as Sources, so each element is compared with itself.
			request.Targets = request.Sources;

			var finder = new MatchFinder(Dictionary, MatchFinderDataTypeOption.DataTypeMustBeCompatible);

			var set = finder.FindMatches(request);
			// Only the number of matches is checked, not which source paired with which target.
			Assert.IsTrue(set.Items.Count == 3);
		}

		[TestMethod]
		public void CaseInsensitiveMatch()
		{
			MatchRequest request = new MatchRequest();

			request.Sources = new IMetaElement[] { GetElement(NameTarget), GetElement(IdTarget), GetElement(DepartmentTarget) };
			request.Targets = new IMetaElement[] { GetElement(NameCi), GetElement(IdCi), GetElement(DepartmentCi) };

			var finder = new MatchFinder(Dictionary, MatchFinderDataTypeOption.DataTypeMustBeCompatible);

			var set = finder.FindMatches(request);
			Assert.IsTrue(set.Items.Count == 3);
		}

		[TestMethod]
		public void TokenMatch()
		{
			MatchRequest request = new MatchRequest();

			request.Sources = new IMetaElement[] { GetElement(NameTarget), GetElement(IdTarget), GetElement(DepartmentTarget) };
			request.Targets = new IMetaElement[] { GetElement(NameToken), GetElement(IdToken), GetElement(DepartmentToken) };

			var finder = new MatchFinder(Dictionary, MatchFinderDataTypeOption.DataTypeMustBeCompatible);

			var set = finder.FindMatches(request);
			Assert.IsTrue(set.Items.Count == 3);
		}

		[TestMethod]
		public void SynMatchFull()
		{
			MatchRequest request = new MatchRequest();

			request.Sources = new IMetaElement[] { GetElement(NameTarget), GetElement(IdTarget), GetElement(DepartmentTarget) };
			request.Targets = new IMetaElement[] { GetElement(NameSyn1), GetElement(IdSyn1), GetElement(DepartmentSyn1) };

			var finder = new MatchFinder(Dictionary, MatchFinderDataTypeOption.DataTypeMustBeCompatible);

			var set = finder.FindMatches(request);
			Assert.IsTrue(set.Items.Count == 3);
		}

		[TestMethod]
		public void SynMatchCamel()
		{
			MatchRequest request = new MatchRequest();

			request.Sources = new IMetaElement[] { GetElement(NameTarget), GetElement(IdTarget), GetElement(DepartmentTarget) };
			request.Targets = new IMetaElement[] { GetElement(NameSynCamel), GetElement(IdSynCamel), GetElement(DepartmentSynCamel) };

			var finder = new MatchFinder(Dictionary, MatchFinderDataTypeOption.DataTypeMustBeCompatible);

			var set = finder.FindMatches(request);
			Assert.IsTrue(set.Items.Count == 3);
		}

		[TestMethod]
		public void MatchSansSeparators()
		{
			MatchRequest request = new MatchRequest();
			request.Sources = new IMetaElement[] { GetElement(NameTarget), GetElement(IdTarget), GetElement(DepartmentTarget) }; 
			// Here the Id source faces a target that is just Customer, yet three matches are still
			// required.
			request.Targets = new IMetaElement[] { GetElement(NameNoSeparators), GetElement(IdNoSeparators), GetElement(DepartmentNoSeparator) };

			var finder = new MatchFinder(Dictionary, MatchFinderDataTypeOption.DataTypeMustBeCompatible);

			var set = finder.FindMatches(request);
			Assert.IsTrue(set.Items.Count == 3);
		}
	}
}
