/*
 * Holds a fixed catalogue of prompt templates, each an AIPromptInfo built from a lookup name and
 * an XML document whose Text element carries the instructions for a model. Numbered placeholders
 * such as {0} mark where callers insert lists, data or descriptions. Literal JSON braces are
 * written doubled, so string.Format would turn them into single braces instead of reading them as
 * placeholders. Every template is an instance field set inline, so each new AIPrompts object
 * builds its own set and nothing is static or shared. Most templates spell out a strict reply
 * shape, such as CSV lines, space-separated records or JSON with a sample.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class AIPrompts
    {
        /// <summary>
        /// Two delimited lists fill {0} and {1}, in the same order as the declared List1 and List2,
        /// and the reply asked for is one "name,value" pair per line with names left unchanged. For
        /// example, lists "Cust_Name|Qty" and "CustomerName|Quantity" would ask for
        /// "Cust_Name,CustomerName" on one line and "Qty,Quantity" on the next.
        /// </summary>
        public AIPromptInfo MapBuilderPrompt = new AIPromptInfo(
            "MapBuilder",
            @"<?xml version=""1.0"" encoding=""utf-8""?>
<AiPrompt Name = ""MapBuilder"">
    <Description>Sample Prompt</Description>
    <Parameters>
        <Parameter Name = ""List1"" Required = ""True"" />
        <Parameter Name = ""List2"" Required = ""True"" />
    </Parameters>
    <Text>i will give you two delimited lists of strings, you need to build a map between them based on semantic similarity. 
        Return results as individual pair name and value separated by comma and the pairs separated by newline and dont modify the names in lists provided.
        List 1: {0}
        List 2: {1}
    </Text>
</AiPrompt>"
            );

        /// <summary>
        /// The single {0} slot takes a plain description of the strings, and the reply is a JSON
        /// object with one Regex key. The Parameters element is empty, so the slot is described
        /// only by the text.
        /// </summary>
        public AIPromptInfo RegexDetectorPrompt = new AIPromptInfo(
            "RegexDetector",
            @"<?xml version=""1.0"" encoding=""utf-8""?>
<AiPrompt xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance""
    xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" Name=""RegexDetector"">
    <Description>This prompt asks GPT to detect the regex for the provided strings</Description>
    <Text> I will give you description of my strings you need to provide me one generic regex pattern which can detect strings on the basis of those instruction.

        the return result should be in C# JSON format like
		{{
		""Regex"":""pattern""
		}}
        here is the description: {0}
    </Text>
    <Parameters />
</AiPrompt>"
        );

        /// <summary>
        /// {0}, {1} and {2} take the table count, industry type and provider, in the order of the
        /// three declared parameters. The text asks for DDL first, then two insert batches: 6 rows
        /// for each dimension-candidate table and 17 for every other table. The text has no braces,
        /// so it needs no escaping, and its XML Name attribute differs from the lookup name.
        /// </summary>
        public AIPromptInfo CreateSampleOLTPSystemPrompt = new AIPromptInfo(
            "CreateSampleOLTPSystemPrompt",
            @"<?xml version=""1.0"" encoding=""utf-8""?>
<AiPrompt Name = ""Create Sample OLTP System"">
    <Description>Creates tables with relationships and records for a specific industry type</Description>
    <Parameters>
        <Parameter Name = ""Tables"" Required = ""True"" />
	<Parameter Name = ""Industry Type"" Required = ""True"" />
	<Parameter Name = ""Provider"" Required = ""True"" />
    </Parameters>
    <Text>
        I want you to create a DDL Script of {0} tables for a {1} dataset. The data types and DB types of these tables should be specific to {2} provider. All the tables should be related by one to one relationships, one to many relationships and many to many relationships. Provide only the DDL script in the output without any headings, footers or additional wordings.
	    I want you to insert 6 records in all the tables that are candidates for dimensions. Provide only the SQL scripts in the output without headings, footers or additional wordings.
	    I want you to insert 17 records in all the tables that you have not provided INSERT scripts for. Provide only the SQL scripts in the output without headings, footers or additional wordings.
    </Text>	
</AiPrompt>"
        );

        /// <summary>
        /// {0} takes a sample of the data, and the reply is JSON with four keys: field delimiter,
        /// record delimiter, text qualifier and a has_headers boolean. In this verbatim literal the
        /// \n in the sample stays as a backslash and the letter n, not a line break.
        /// </summary>
        public AIPromptInfo DelimiterDetector = new AIPromptInfo(
            "DelimiterDetector",
            @"<?xml version=""1.0"" encoding=""utf-8""?>
<AiPrompt Name = ""DelimiterDetector"">
    <Description>Sample Prompt</Description>
    <Parameters>
        <Parameter Name = ""Data"" Required = ""True"" />
     </Parameters>
    <Text>I will give some delimited data and you need to figure out the field delimiter, record delimiter, 
        and text qualifier (quote character) from it and tell me whether the file has headers. 
        Return result as json like this:

        {{
        ""field_delimiter"": "","",
        ""record_delimiter"": "",\n"",
        ""text_qualifier"": """",
        ""has_headers"": false
        }}
        
        
        Data: {0}
    </Text>
</AiPrompt>"
        );

        /// <summary>
        /// {0} takes the entity list in the format the text lays out: a name line, then CSV field
        /// records of "field name, datatype, isPK, isFk, ParentTable" with the last three optional.
        /// The reply is one "entity,Fact" or "entity,Dimension" line per entity. The literal ends
        /// with a newline after the closing AiPrompt tag.
        /// </summary>
        public AIPromptInfo DimensionalModeling = new AIPromptInfo(
            "DimensionalModeling",
            @"<?xml version=""1.0"" encoding=""utf-8""?>
<AiPrompt Name = ""DimensionalModeling"">
    <Description>Infers facts and dimension tables from given entities</Description>
    <Parameters>
        <Parameter Name = ""Entities"" Required = ""True"" />
    </Parameters>
    <Text>
You are provided with a list of entities and their fields for an OLTP database. The list format is as follows.
Each entity is separated by a line break. The first line contains the entity name followed by a list of comma separated values representing fields. Each csv record is of the format ""field name, datatype, isPK, isFk, ParentTable"". The last three fields are optional. If a field is a foreign key, then the next value will contain the name of the parent table from where the foreign key is coming.

Your job is to identify which of these entities should be marked as Fact table or dimension table for dimension modelling. Your result should be a list of CSV where the first value is the entity name and the second value is ""Fact"" or ""Dimension"". Please do not provide or write anything else in the output. Make sure each record is terminated by a newline character.

OLTP entities:

{0}
    </Text>
</AiPrompt>
"
        );

        /// <summary>
        /// {0} takes the list of allowed document types and {1} the document contents, and the
        /// reply is JSON with one DocumentType key. The lookup name "DocumentTypeDectector" and the
        /// XML Name "DocumentTypeDetector" are different strings, so a lookup has to use the C#
        /// one.
        /// </summary>
        public AIPromptInfo DocumentTypeDectectorPrompt = new AIPromptInfo(
            "DocumentTypeDectector",
            @"<?xml version=""1.0"" encoding=""utf-8""?>
<AiPrompt xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" Name=""DocumentTypeDetector"">
  <Description>This prompt asks GPT to detect the type of a document.</Description>
  <Text>I will give you the contents of a document and you need to tell me what type of document it is. It could be one of the following types: {0}

The returned data should be in the following json format.

{{
    ""DocumentType"": ""CSV"",
}}

Here is the document: {1}
</Text>
  <Parameters />
</AiPrompt>"
        );

        /// <summary>
        /// The text has no placeholders, only escaped braces. It opens with "###" and refers to
        /// "the above request", so it reads as a suffix placed after another prompt's text. It asks
        /// for an errorMsg and an errorType of Info or Error.
        /// </summary>
        public AIPromptInfo ErrorHandlingPrompt = new AIPromptInfo(
            "ErrorHandling",
            @"<?xml version=""1.0"" encoding=""utf-8""?>
<AiPrompt xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance""
    xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" Name=""RegexDetector"">
    <Description>Asks the AI to return error if unsure instead of returning false response.</Description>
    <Text>
        ###
        If you're unsure about the response to the above request or need clarification or further information or if there's some error, please respond in this format:
        {{
            errorMsg: """",
            errorType: """" // Info, Error
        }}
    </Text>
    <Parameters />
</AiPrompt>"
        );

        /// <summary>
        /// The Name attribute differs from the lookup name. The placeholders are filled in reverse order relative to
        /// their appearance in the text: {2} functions, then {1} variables, then {0} the natural
        /// language input.
        /// </summary>
        public AIPromptInfo ExpressionBuilderPrompt = new AIPromptInfo(
            "ExpressionBuilder",
            @"<?xml version=""1.0"" encoding=""utf-8""?>
<AiPrompt Name = ""FixedLengthFieldMarker"">
    <Description>Converts natural language input into Selmerel Expression</Description>
    <Parameters>
        <Parameter Name = ""NaturaLangInput"" Required = ""True"" />
        <Parameter Name = ""Variables"" Required = ""True"" />
        <Parameter Name = ""Functions"" Required = ""True"" />
    </Parameters>
    <Text>
        Following is a list of functions that can be used to build an expression:
        {2}
        Following is a list of variables that can be used to build an expression:
        {1}
        Here's the natural language prompt that you need to convert into an Selmerel Expression using the functions and variables.
        {0}
        Give back the data in this format:
{{
	Expression: """",
}}
    </Text>
</AiPrompt>"
        );

        /// <summary>
        /// {0} takes the domain list and {1} the comma-separated lines. The reply is one
        /// "columnIndex,domain" pair per line, with "Unknown" for columns that match no listed
        /// domain; for example, "1,City" would name the domain of column 1. The XML Name
        /// "DomainDetector" differs from the lookup name.
        /// </summary>
        public AIPromptInfo FieldDomainDetectorPrompt = new AIPromptInfo(
            "FieldDomainDetector",
            @"<?xml version=""1.0"" encoding=""utf-8""?>
<AiPrompt Name = ""DomainDetector"">
    <Description>Domain detector</Description>
    <Parameters>
        <Parameter Name = ""ListOfDomains"" Required = ""True"" />
        <Parameter Name = ""DelimitedData"" Required = ""True"" />
    </Parameters>
    <Text>
        I will give you a list of lines that contains fields separated by comma. This is my data file. For each field in that file, I want you to identify a domain from a list that I will give you. 
        If you identify a domain that is not in the list, you should return ""Unknown"". Return results as the index value pair where the index is the column number and the value is the domain. 
        Separate name value by comma and each pair by newline.
        
        Domains List: {0}
        Delimited Data: {1}
    </Text>
</AiPrompt>"
        );

        /// <summary>
        /// {0} takes the raw fixed-length text. The reply is JSON whose Data array holds one
        /// header/field object for each field of the longest record. The sample nests two levels of
        /// braces, and every level is doubled.
        /// </summary>
        public AIPromptInfo FixedLengthFieldMarkerPrompt = new AIPromptInfo(
            "FixedLengthFieldMarker",
            @"<?xml version=""1.0"" encoding=""utf-8""?>
<AiPrompt Name = ""FixedLengthFieldMarker"">
    <Description>Detects the length of fields in a given fixed-length file format</Description>
    <Parameters>
        <Parameter Name = ""FileData"" Required = ""True"" />
    </Parameters>
    <Text>
        I will give you fixed length data that may or may not contain headers. 
        Split the single longest record into a list of fields and its headers and return the data in the following json format. 
        Please do not include any further information.
{{
	Data: [
        {{
            header: """",
            field: """",
        }}
    ]
}}

Fixed length data follows:
{0}
    </Text>
</AiPrompt>"
        );

        /// <summary>
        /// {0} takes the raw fixed-length text. The reply is JSON with a field_names array, read
        /// from the header when there is one and suggested otherwise, plus a has_headers boolean.
        /// Blank lines after {0} stay inside the Text element.
        /// </summary>
        public AIPromptInfo FixedLengthFieldNamesPrompt = new AIPromptInfo(
            "FixedLengthFieldNames",
            @"<?xml version=""1.0"" encoding=""utf-8""?>
<AiPrompt Name = ""FixedLengthFieldNames"">
    <Description>Obtains field names from a fixed length file</Description>
    <Parameters>
        <Parameter Name = ""FileData"" Required = ""True"" />
    </Parameters>
    <Text>
I will give you fixed length data that may or may not have headers. 
If the file contains headers, return the field names from the header.
Otherwise, suggest field names based on the data you see. 
Return only the field names. return results as json. 
Also return whether the file contains headers. json should look like this:

{{
  ""field_names"": [
    ""ID"",
    ""Unknown2""
  ],
  ""has_headers"": false
}}


Fixed length data follows:

{0}


    </Text>
</AiPrompt>"
        );

        /// <summary>
        /// In this text the JSON braces are doubled, like the other templates that
        /// use format placeholders.
        /// </summary>
        public AIPromptInfo GlossaryDomainDefinitionGeneratorPrompt = new AIPromptInfo(
           "GlossaryDomainDefinitionGenerator",
           @"<?xml version=""1.0"" encoding=""utf-8""?>
<AiPrompt Name = ""GlossaryDomainDefinitionGenerator"">
    <Description>Generates the domain and definition of glossary terms</Description>
    <Parameters>
        <Parameter Name = ""Terms"" Required = ""True"" />
    </Parameters>
    <Text>
        I will provide you with the business glossary terms for the data catalog. You will generate the domain name to which that term belongs and the definition for that term.

        glossary terms:
        {0}

        The output should be in this format
        [
        {{
            ""GlossaryTerm"" :  """",
            ""GlossaryDescription"": """",
            ""Domain"" : """"
        }}
        ]
    </Text>
</AiPrompt>


"
        );

        /// <summary>
        /// The text has four slots: {0} and {1} fill the entity wording, {2} the target provider
        /// and {3} the source script. When formatted with string.Format, four arguments are needed
        /// in that order, or it throws FormatException. The reply is one space-separated "field
        /// indexName indexType" record per line.
        /// </summary>
        public AIPromptInfo IndexGeneratorPrompt = new AIPromptInfo(
            "IndexGenerator",
            @"<?xml version=""1.0"" encoding=""utf-8""?>
<AiPrompt Name = ""Index Generator"">
    <Description>Generates indexes for fields in a table</Description>
    <Parameters>
        <Parameter Name = ""Script"" Required = ""True"" />
	<Parameter Name = ""Entity type"" Required = ""True"" />
	<Parameter Name = ""Provider"" Required = ""True"" />
    </Parameters>
    <Text>
        I will provide you a SQL script of a {0} with fields and indexes and you have to provide me a create index script for all the important fields of the {1} table. The output should be specific to {2}. Your answer should be a list of space separated values, and each record should have the field name, and the index name and the index type followed by a newline character. 
	Only provide the list, do not write or add anything else. 
    Source SQL script:
	{3}
    </Text>
</AiPrompt>"
        );

        /// <summary>
        /// {0} takes the tables and their fields. Each reply line is "parent parentfield child
        /// childField", and self relationships are asked for too, so a table may appear as its own
        /// parent.
        /// </summary>
        public AIPromptInfo InferRelationshipPrompt = new AIPromptInfo(
            "InferRelationship",
            @"<?xml version=""1.0"" encoding=""utf-8""?>
<AiPrompt Name = ""InferRelationship"">
    <Description>Infers relationships amongst the database tables</Description>
    <Parameters>
        <Parameter Name = ""TablesAndFields"" Required = ""True"" />
    </Parameters>
    <Text>
        Please give me all the relationships, including self relationships, among the entities given in the list provided. Your response should be in a list format. Do not include any further information, header, or footer. Just the list. The list should contain Parent, Child, and their fields.
	The table list follows:
	{0}

	Each element of the list should be a space separated string of the format ""parent parentfield child childField"" followed by one new line character.
    </Text>
</AiPrompt>


"
        );

        /// <summary>
        /// The lookup name matches the XML Name, "RmFullDocumentTemplate". {0}, {1} and {2} take
        /// the document type, field list and document text, matching the three listed parameters in
        /// order. The reply is JSON objects tagged top, middle or bottom, and only the first row of
        /// the item table is extracted. The sample uses single quotes, and its {{'top', 'middle',
        /// 'bottom'}} also formats to single braces.
        /// </summary>
        public AIPromptInfo RmDocumentTemplateDetectorPrompt = new AIPromptInfo(
            "RmFullDocumentTemplate",
            @"<?xml version=""1.0"" encoding=""utf-8""?>
<AiPrompt xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" Name=""RmFullDocumentTemplate"">
  <Description>Generates full layout for RM including tables and KV pairs</Description>
  <Text>Extract the given fields from the given {0} document in the desired JSON format given below. Create separate JSON for each input text. Flatten the output for each JSON.

Using semantic mapping, extract only the following fields from the given text:
{1}

Divide page in three sections:
Above Table,
The Table itself,
Below The table

Create three objects in JSON according to how they are found in the document:
1. contains fields found in the area first section
2: one contained fields of first row in the second section
3. contains fields found in area below the third section

Use this in determining the region value in desired JSON format given below. (1 should be labeled as 'top', 2 as 'middle', 3 as 'bottom')

When extracting the fields from the item data table, only the first record should be extracted according to the desired JSON format.

### Instructions ###

1. Field Names should be valid. Any whitespace or special characters i.e. ., #, $, - should be removed. Any whitespace should be replaced with an '_' character.
2. No additional fields, other than those mentioned above, should be provided in the output.
3. Name property should be from the field names provided. Only key and value can be different according to the document.
    Desired Output Format:
[
  {{
      'Type': {{'top', 'middle', 'bottom'}}
      'Fields': [
      {{
          'Key': {{Actual field name from inside the purchase order document}}
          'Name': {{ValidFieldName}}
          'Values': [
              Field text on the first line of the text,
              Field text on the second line in the text...],
      }},
      ...
  }}
]

### Document Text ###
{2}</Text>
  <Parameters>
    <AiPromptParameter Name=""Document Type"" />
    <AiPromptParameter Name=""Fields"" />
    <AiPromptParameter Name=""Document Text"" />
  </Parameters>
</AiPrompt>"
        );

        /// <summary>
        /// Field initialisers run before this empty body, so a new instance already holds every
        /// template.
        /// </summary>
        public AIPrompts() { }

        /// <summary>
        /// Built with the parameterless AIPromptInfo constructor, so this class gives it no lookup
        /// name or XML text.
        /// </summary>
        public AIPromptInfo name = new AIPromptInfo();

        /// <summary>
        /// {0} takes one glossary term, and the reply is JSON with the term and a Domain array of
        /// three entries.
        /// </summary>
        public AIPromptInfo GlossaryDomainGenerator = new AIPromptInfo(
            "GlossaryDomainGenerator",
            @"<?xml version=""1.0"" encoding=""utf-8""?>
<AiPrompt Name = ""GlossaryDomainGenerator"">
    <Description>Generates the domain for the glossary term.</Description>
    <Parameters>
        <Parameter Name = ""glossaryTerms"" Required = ""True"" />
    </Parameters>
    <Text>
    I will provide a business glossary term for the data catalog, and you will generate three domains for the term.

    term: {0}

    The output should be in this format
    {{
        ""GlossaryTerm"": """",
        ""Domain"": []
    }}

    </Text>
</AiPrompt>"
        );

        /// <summary>
        /// {0} takes the term and {1} the domain, which is declared Required="False". The text asks
        /// for three descriptions of under 200 characters each, made up freely when no domain is
        /// given. Formatting still needs a second argument for {1}, even when there is no domain.
        /// </summary>
        public AIPromptInfo GlossaryDefinitionGenerator = new AIPromptInfo(
            "GlossaryDefinitionGenerator",
            @"<?xml version=""1.0"" encoding=""utf-8""?>
<AiPrompt Name = ""GlossaryDefinitionGenerator"">
    <Description>Generates the definition for the glossary term.</Description>
    <Parameters>
        <Parameter Name = ""glossaryTerms"" Required = ""True"" />
        <Parameter Name = ""domain"" Required = ""False"" />
    </Parameters>
    <Text>
    I will provide a business glossary term and the domain for the data catalog. You will generate three brief descriptions based on the domain if it's available; otherwise, you will generate them randomly. The character count for each description should be under 200 chars.

    term: {0}
    domain: {1}

    The output should be in this format
    {{
        ""GlossaryTerm"": """",
        ""Domain"": """",
        ""Description"": []
    }}

    </Text>
</AiPrompt>"
        );
    }
}
