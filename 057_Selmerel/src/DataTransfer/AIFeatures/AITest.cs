/*
 * Runs the AI feature classes against sample inputs. Each test builds one feature object (map
 * builder, field domain detector, delimiter detector, regex detector, field length detector,
 * document type detector, or natural-language SQL generator), passes it text, and blocks on the
 * returned task with .Result. Most tests share a prompt manager built from a fresh TransferServer,
 * an AiCacheManager and an AiPromptDbCache. Document detection and SQL generation instead build
 * their own manager through AiPromptManager.Build. Every test except NaturalLanguageSqlGenerator
 * carries [Ignore], so the runner skips it, and several tests have no assertion and only check
 * that the call completes without throwing.
 */
using Selmerel.Core;
using Selmerel.Core.CommonAIModels;
using Selmerel.DataTransfer.AIFeatures.Features;
using Selmerel.Persistence;
using Selmerel.TransferServiceSkeleton.Services;
using Selmerel.Transfer.Server;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Assert = Microsoft.VisualStudio.TestTools.UnitTesting.Assert;
// ReSharper disable InconsistentNaming

namespace Selmerel.DataTransfer.AIFeatures;

[TestClass]
public class AiTest
{
    /// <summary>
    /// Builds the chain server → cache manager → DB-backed prompt cache → prompt manager. The cache
    /// manager and the cache both receive the same server instance.
    /// </summary>
    private static AiPromptManager GetAiPromptManager()
    {
        var api = new TransferServer(new());
        var cacheManager = new AiCacheManager(api);
        var cache = new AiPromptDbCache(cacheManager, api);
        var manager = new AiPromptManager(cache);
        return manager;
    }

    /// <summary>
    /// Passes the provider as the enum member's name string rather than the enum value.
    /// </summary>
    private AiSdk sdk = new(nameof(LlmProvider.OpenAi));

    /// <summary>
    /// MSTest creates a new class instance for each test method, so this initializer runs again per
    /// test and each test gets its own manager.
    /// </summary>
    private readonly AiPromptManager _aiPromptManager = GetAiPromptManager();

    /// <summary>
    /// Holds the names of every DocumentTypes member; DocumentTypeDetector receives them as its
    /// candidate labels.
    /// </summary>
    private readonly string[] _candidateTypes = GetCanidateTypes();
    
    [TestMethod]
    [Ignore]
    public void TestMapping()
    {
        
        // Both lists have ten entries, but some pairs differ in wording ("ZipCode" vs "Zip",
        // "Email address" vs "Email"), so a correct map cannot come from exact name equality
        // alone.
        var sources = new[]
            { "CustomerId", "FirstName", "LastName", "Address", "City", "State", "ZipCode", "Country", "Phone", "Email address" };
        var targets = new[]
        {
            "Customer_Num", "FirstName", "LastName", "Full address", "City", "State", "Zip", "Country", "Phone number",
            "Email"
        };

        // CancellationTokenSource must be set: BuildMap reads both its Token and
        // IsCancellationRequested.
        var model = new MapsModel()
        {
            Sources = sources, Targets = targets, CancellationTokenSource = new()
        };

        var aiMapper = new AiMapBuilder(_aiPromptManager);
        // The map is not asserted; the test passes whenever BuildMap finishes without an
        // exception.
        var map = aiMapper.BuildMap(model).Result;
    }

    [TestMethod]
    [Ignore]
    public void TestFieldDomainDetector()
    {
        // These are the candidate domains the detector assigns to columns of the comma-separated
        // rows below. Some rows quote a value that itself contains a comma.
        var fields = new[] { "Full Name", "First Name", "Address", "Phone", "Email", "postalcode", "company name" };
        var fileText = @"ALFKI,Alfreds Futterkiste,Maria Anders,Sales Representative,Obere Str. 57,Berlin,,12209,Germany,030-0074321,030-0076545
ANATR,Ana Trujillo Emparedados y helados,Ana Trujillo,Owner,Avda. de la Constitución 2222,México D.F.,,05021,Mexico,(5) 555-4729,(5) 555-3745
ANTON,Antonio Moreno Taquería,Antonio Moreno,Owner,Mataderos  2312,México D.F.,,05023,Mexico,(5) 555-3932,
AROUT,Around the Horn,Thomas Hardy,Sales Representative,120 Hanover Sq.,London,,WA1 1DP,UK,(171) 555-7788,(171) 555-6750
BERGS,Berglunds snabbköp,Christina Berglund,Order Administrator,Berguvsvägen  8,Luleå,,S-958 22,Sweden,0921-12 34 65,0921-12 34 67
BLAUS,Blauer See Delikatessen,Hanna Moos,Sales Representative,Forsterstr. 57,Mannheim,,68306,Germany,0621-08460,0621-08924
BLONP,Blondesddsl père et fils,Frédérique Citeaux,Marketing Manager,""24, place Kléber"",Strasbourg,,67000,France,88.60.15.31,88.60.15.32
        BOLID,Bólido Comidas preparadas,Martín Sommer,Owner,""C/ Araquil, 67"",Madrid,,28023,Spain,(91) 555 22 82,(91) 555 91 99
        BONAP,Bon app',Laurence Lebihan,Owner,""12, rue des Bouchers"",Marseille,,13008,France,91.24.45.40,91.24.45.41";
        var aiMapper = new FieldDomainDetector(fields, _aiPromptManager);
        // No assertion follows; only completion of Detect is checked.
        var map = aiMapper.Detect(fileText).Result;
    }
    
    [TestMethod]
    [Ignore]
    public void TestDelimiterDetector()
    {
        // The header uses '|', but the rows also contain commas and single-quoted values that
        // include commas. To pass, the detector has to prefer '|' as the field delimiter and the
        // single quote as the qualifier.
        var text = @"Name| Age| Department| City
Mike,| 21| Manufacturing| 'St Louis,'
John,| 20| Finance,| New York,45
William,| 25| Research,| Palo Alto
Robert,| 31| 'Customer Service,'| Omaha
George| 40| Media| Los Angeles
";

        var delimiterDetector = new AiDelimiterDetector(_aiPromptManager);
        var result = delimiterDetector.Detect(text).Result;

        Assert.AreEqual("|", result.field_delimiter);
        Assert.AreEqual("\n", result.record_delimiter);
        // (char)39 is the single-quote character. If text_qualifier is null or empty, the fallback
        // '"' is compared instead, so the assertion fails.
        Assert.AreEqual((char)39, result.text_qualifier?.FirstOrDefault() ?? '"');
    }
    
    [TestMethod]
    [Ignore]
    public void TestRegexDetector()
    {
        // Build turns this English description into a regex string, and TestString applies that
        // regex to a sample.
        var description = "It should accept 3 or more alphabets in starting and then followed with a dash and then any amount of numbers onwards";
        var regexDetector = new RegexDetector(description, _aiPromptManager);
        var regex = regexDetector.Build().Result;
        // "ABCD-556895" has four letters, a dash and digits, so the built pattern is expected to
        // match.
        var result = regexDetector.TestString(regex, "ABCD-556895");
        Assert.AreEqual(result, true);
    }
    
    [TestMethod]
    [Ignore]
    public void NegativeTestRegexDetector()
    {
        var description = "It should accept 3 or more alphabets in starting and then followed with a dash and then any amount of numbers onwards";
        var regexDetector = new RegexDetector(description, _aiPromptManager);
        var regex = regexDetector.Build().Result;
        // "AB-7784" has only two leading letters, fewer than the three the description requires,
        // so no match is expected.
        var result = regexDetector.TestString(regex, "AB-7784");
        Assert.AreEqual(result, false);
    }
    
    [TestMethod]
    [Ignore]
    public void TestFieldLengthDetector()
    {
        // Five fixed-width rows joined by "\r\n". The call splits them back into a list of lines.
        var input = "John  Doe   123 Main St.  Anytown USA\r\nJane  Smith 456 Oak Ave.   Anytown USA\r\nBob   Brown 789 Elm St.   Anytown USA\r\nSue   Green 101 Maple St. Anytown USA\r\nJim   Black 111 Pine St.  Anytown USA";
        var model = new FieldLengthDetector(_aiPromptManager);
        var response = model.Detect(input.Split("\r\n").ToList()).Result;
        // These are column start offsets, traced on the first row: "John  " spans 0–5, "Doe   "
        // spans 6–11, "123 Main St.  " spans 12–25, "Anytown " spans 26–33, and "USA" starts at
        // 34.
        var expected = new List<int>() { 0, 6, 12, 26, 34 };
        Assert.IsTrue(expected.SequenceEqual(response));
    }
     
    [TestMethod]
    [Ignore]
    public void TestFieldLengthDetector2()
    {
        // The rows are separated by "\r\n\r\n", so splitting on "\r\n" leaves an empty string
        // between each pair of data lines, and the detector receives those too.
        var input = "  10001201False Maria Anders           Sales Representative          Alfreds Futterkiste                            400006/15/2007 8:00:14 AM \r\n\r\n   10001207False Frdrique Citeaux       Marketing Manager             Blondesddsl pre et fils                        270006/23/2004 12:30:30 PM\r\n\r\n   10001210True  Elizabeth Lincoln      Accounting Manager            Bottom-Dollar Markets                          640006/22/2007 12:00:00 AM\r\n\r\n   10001213True  Francisco Chang        Marketing Manager             Centro comercial Moctezuma                     129006/25/2007 12:00:00 AM\r\n\r\n   10001222True  Diego Roel             Accounting Manager            FISSA Fabrica Inter. Salchichas S.A.           230006/20/2007 6:00:14 AM \r\n\r\n   10001242True  Yoshi Tannamuri        Marketing Assistant           Laughing Bacchus Wine Cellars                  860006/26/2007 12:30:30 PM\r\n\r\n   10001265True  Paula Wilson           Assistant Sales RepresentativeRattlesnake Canyon Grocery                    3570006/21/2007 7:00:29 AM ".Split("\r\n");
        var model = new FieldLengthDetector(_aiPromptManager, true);
        var response = model.Detect(input.ToList()).Result;
        // Traced on the first row: two leading spaces put the 8-digit number at 2, "False " at 10,
        // the 23-character name column at 16, the 30-character title at 39 (39+30=69), and the
        // 47-character company at 69 (69+47=116). Only the first six offsets returned are
        // compared.
        var expected = new List<int>() { 2, 10, 16, 39, 69, 116 };
        Assert.IsTrue(
            expected.SequenceEqual(response.Take(6))
        );
    }

    /// <summary>
    /// Enum.GetNames yields the member names in the enum's value order.
    /// </summary>
    private static string[] GetCanidateTypes() =>
        new List<string>(Enum.GetNames(typeof(DocumentTypes))).ToArray();

    [TestMethod]
    [Ignore]
    public void TestDocumentDetectorJson()
    {
        var json = @"{""fruit"": ""Apple"",""size"": ""Large"",""color"": ""Red""}";
        // DetectPositiveDocument expects the type's GetDescription() text, not its enum name.
        DetectPositiveDocument(json, DocumentTypes.JSON);
    }

    [TestMethod]
    [Ignore]
    public void TestDocumentDetectorInvalidJson()
    {
        // The outer braces and one comma are missing. The test passes only if the detector returns
        // something other than the JSON description.
        var json = @"""fruit"":""Apple"",""size"": ""Large""""color"": ""Red""";

        DetectNegativeDocument(json, DocumentTypes.JSON);
    }

    [TestMethod]
    [Ignore]
    public void TestDocumentDetectorNestedJson()
    {
        var json = @"{
    ""id"": ""0001"",
    ""type"": ""donut"",
    ""name"": ""Cake"",
    ""ppu"": 0.55,
    ""batters"": {
        ""batter"": [
            { ""id"": ""1001"", ""type"": ""Regular"" },
            { ""id"": ""1002"", ""type"": ""Chocolate"" },
            { ""id"": ""1003"", ""type"": ""Blueberry"" },
            { ""id"": ""1004"", ""type"": ""Devil's Food"" }
        ]
    },
    ""topping"": [
        { ""id"": ""5001"", ""type"": ""None"" },
        { ""id"": ""5002"", ""type"": ""Glazed"" },
        { ""id"": ""5005"", ""type"": ""Sugar"" },
        { ""id"": ""5007"", ""type"": ""Powdered Sugar"" },
        { ""id"": ""5006"", ""type"": ""Chocolate with Sprinkles"" },
        { ""id"": ""5003"", ""type"": ""Chocolate"" },
        { ""id"": ""5004"", ""type"": ""Maple"" }
    ]
}";
        DetectPositiveDocument(json, DocumentTypes.JSON);
    }

    [TestMethod]
    [Ignore]
    public void TestDocumentDetectorXml()
    {
        var xml = @"<catalog>
   <book id=""bk101"">
                <author>Gambardella, Matthew</author>
            <title>XML Developer's Guide</title>
            <genre>Computer</genre>
            <price>44.95</price>
            <publish_date>2000-10-01</publish_date>
            <description>An in-depth look at creating applications 
        with XML.</description>
            </book>
            <book id=""bk102"">
            <author>Ralls, Kim</author>
            <title>Midnight Rain</title>
            <genre>Fantasy</genre>
            <price>5.95</price>
            <publish_date>2000-12-16</publish_date>
            <description>A former architect battles corporate zombies, 
            an evil sorceress, and her own childhood to become queen 
        of the world.</description>
            </book>
            </catalog>";
        DetectPositiveDocument(xml, DocumentTypes.XML);
    }

    [TestMethod]
    [Ignore]
    public void TestDocumentDetectorInvalidXml()
    {
        // The tags lack angle brackets in several places; the test still asserts that the detector
        // returns the XML description.
        var xml = @"catalog>
                       book id=""bk101""
                           <author>Gambardella, Matthewauthor>
                           title XML Developer's Guide/title>
                       </book>
                    catalog";

        DetectPositiveDocument(xml, DocumentTypes.XML);
    }

    [TestMethod]
    [Ignore]
    public void TestDocumnetDetectorNestedXml()
    {
        var xml = @"<items>
                        <item id=""0001"" type=""donut"">
                            <name>Cake</name>
                            <ppu>0.55</ppu>
                            <batters>
                                <batter id=""1001"">Regular</batter>
                                <batter id=""1002"">Chocolate</batter>
                                <batter id=""1003"">Blueberry</batter>
                            </batters>
                            <topping id=""5001"">None</topping>
                            <topping id=""5002"">Glazed</topping>
                            <topping id=""5005"">Sugar</topping>
                            <topping id=""5006"">Sprinkles</topping>
                            <topping id=""5003"">Chocolate</topping>
                            <topping id=""5004"">Maple</topping>
                        </item>
                    </items>";

        DetectPositiveDocument(xml, DocumentTypes.XML);
    }

    [TestMethod]
    [Ignore]
    public void TestDocumentDetectorSql()
    {
        // This is a single-line query with misspelled words, asserted to be classified as SQL.
        var sql = "select min(salary)from(select distisnct salary from emp order by saladry desc)where rownum<=2;";

        DetectPositiveDocument(sql, DocumentTypes.SQL);
    }

    [TestMethod]
    [Ignore]
    public void TestDocumentDetectorInvalidSql()
    {
        // The SELECT, JOIN and WHERE keywords are partly missing or split by spaces; the assertion
        // still expects SQL.
        var sql = @"    categories.*, product.*
FROM (categories, product, product_category) 
LEFT  varietycategory ON varietycategory.prod uctid = product.id
LEFT JO IN varietycateg    oryoption  = varietycategory.id
 product_category.categoryid=4 
AND product.id=product_category.productid 
AND categories.category_id=product_category.categoryid 
 (
      (varietycategory.cat     egory = 'color' AND (varietycategoryoption.descriptor='red' OR varietycategoryoption.descriptor='blue'))
      OR 
      (varietycategory.categ   ory = 'size' AND (varietycatego   ryoption.descriptor = 'small' OR varietycategoryoption.descriptor='medium'))
    )";

        DetectPositiveDocument(sql, DocumentTypes.SQL);
    }

    [TestMethod]
    [Ignore]
    public void TestDocumentDetectorInvalidComplexSql()
    {
        // The SELECT and FROM keywords are absent and some tokens are broken, yet the assertion
        // expects SQL.
        var sql = @" 
    customers.customer_id, 
    customers.customer_name, 
    (order_items.quantity * products.unit_price) AS total_spent

    customers 
    INNERJOIN orders 
         customers.customer_id = orders.customer_id 
    INNER JOIN order_items 
        ON orders.order_id = order_items.order_id 
    INNER JOIN products 
        ON orderduct_id = products.product_id 
WHERE 
    customers.country = 'USA' 
    AND D '2022-03-31'
GROUP BY 
    customers.customer_id, 
    customers.customer_name 
HAVING 
    total_spent > 1000 

    total_spen";

        DetectPositiveDocument(sql, DocumentTypes.SQL);
    }

    [TestMethod]
    [Ignore]
    public void TestDocumentDetectorCSV()
    {
        // The header and two records run together on one line, with commas inside unquoted values.
        var csv =
            @"Year,Industry_aggregation_NZSIOC,Industry_code_NZSIOC,Industry_name_NZSIOC,Units,Variable_code,Variable_name,Variable_category,Value,Industry_code_ANZSIC062021,Level 1,99999,All industries,Dollars (millions),H01,Total income,Financial performance,757,504,ANZSIC06 divisions A-S (excluding classes K6330, L6711, O7552, O760, O771, O772, S9540, S9601, S9602, and S9603)2021,Level 1,99999,All industries,Dollars (millions),H04,Sales, government funding, grants and subsidies,Financial performance,674,890,ANZSIC06 divisions A-S (excluding classes K6330, L6711, O7552, O760, O771, O772, S9540, S9601, S9602, and S9603)";

        DetectPositiveDocument(csv, DocumentTypes.CSV);
    }

    [TestMethod]
    [Ignore]
    public void TestDocumentDetectorInvalidCsv()
    {
        // Separators are dropped or replaced with stray symbols; the assertion still expects CSV.
        var csv = @"YearIndustry_aggregation_NZSIOC,Industry_code_NZSIOC,Industry_name_NZSIOCUnitsVariable_code,Variable_name,Variable_category,Value,Industry_code_ANZSIC06
                     2021Level 199industries/Dollars (millions),H01.Total incomeFinancial performance757,504ANZSIC06 divisions A-S (excluding classes K6330, L6711, O7552, O760, O771, O772, S9540, S9601, S9602, and S9603)
                     2021Level 1@@99999,All industries%%#$Dollars (madsadillions)H04Sales, government funding, grants and subsidies,Financial performance674890,ANZSIC06 divisions A-S (excluding classes K6330, L6711, O7552, O760, O771, O772, S9540, S9601, S9602, and S9603";

        DetectPositiveDocument(csv, DocumentTypes.CSV);
    }

    [TestMethod]
    [Ignore]
    public void TestDocumentDetectorComplexCsv()
    {
        // Records run on without line breaks, so only commas separate the values.
        var csv = @"id,name,age,city,phone1,John Smith,35,New York,(123) 456-78902,Jane Doe,28,San Francisco,(234) 567-89013,Bob Johnson,42,Chicago,(345) 678-90124,Emily Davis,29,Miami,(456) 789-01235,David Lee,38,Los Angeles,(567) 890-12346,Samantha Jones,31,Houston,(678) 901-23457,Michael Brown,47,Philadelphia,(789) 012-34568,Amy Green,25,Phoenix,(890) 123-45679,Richard Wilson,39,Dallas,(901) 234-567810,Sarah Lee,33,Atlanta,(012) 345-678911,Steven Chen,36,Seattle,(123) 456-789012,Kelly Kim,27,Portland,(234) 567-890113,Joshua Baker,43,Boston,(345) 678-901214,Julie Park,30,San Diego,(456) 789-012315,Andrew Lee,37,Austin,(567) 890-123416,Rebecca Davis,26,Denver,(678) 901-234517,Nathan Wilson,40,Charlotte,(789) 012-345618,James Brown,34,Detroit,(890) 123-456719,Lauren Wilson,41,Memphis,(901) 234-567820,Brandon Thomas,32,Baltimore,(012) 345-6789";

        DetectPositiveDocument(csv, DocumentTypes.CSV);
    }

    [TestMethod]
    [Ignore]
    private void DetectPositiveDocument(string document, DocumentTypes documentType)
    {
        // Detect returns a description string, so the expected value is GetDescription() rather
        // than documentType.ToString().
        Assert.AreEqual(documentType.GetDescription(), DetectDocument(document, documentType));
    }

    private void DetectNegativeDocument(string document, DocumentTypes documentType)
    {
        // This passes for any detector result except the given type's description, including an
        // empty or null result.
        Assert.AreNotEqual(documentType.GetDescription(), DetectDocument(document, documentType));
    }

    [Ignore]
    private string DetectDocument(string document, DocumentTypes documentType)
    {
        // Each call builds a new server, cache manager and manager through AiPromptManager.Build
        // instead of reusing _aiPromptManager.
        var api = new TransferServer(new());
        var cacheManager = new AiCacheManager(api);
        var manager = AiPromptManager.Build(api, cacheManager);
        var documentTypeDetector = new DocumentTypeDetector(_candidateTypes, manager);

        return documentTypeDetector.Detect(document).Result;
    }

    [TestMethod]
    [Ignore]
    public void TestDocumentDetectorIrrevlantDocument()
    {
        // This is plain prose with no delimiters or structure; it must not be classified as CSV.
        var fileText = "Hello, This is an Sample Documnet . Its Just for Testing";
        DetectNegativeDocument(fileText, DocumentTypes.CSV);

    }

    /// <summary>
    /// This is the only test without [Ignore], so it runs with the suite and builds its manager
    /// through AiPromptManager.Build.
    /// </summary>
    [TestMethod]
    public void NaturalLanguageSqlGenerator()
    {
        var api = new TransferServer(new());
        var cacheManager = new AiCacheManager(api);
        var manager = AiPromptManager.Build(api, cacheManager);
        var naturalLanguageSqlGenerator = new NaturalLanguageSqlGenerator(manager);
        var dbInfo = CreateDbInfo();
        var result = naturalLanguageSqlGenerator.Generate(dbInfo, "Give me all the data from the table EmployeeBenefits");

        // The only check is that Generate returned a non-null value; the generated SQL itself is
        // not inspected.
        Assert.IsNotNull(result);
    }

    private DatabaseInfo CreateDbInfo()
    {
        // Only the database name, port and server are set; no credentials are supplied.
        return new DatabaseInfo() { Database = "Garbage1", Port = 1443, Server = "dbserver.example" };
    }
}
