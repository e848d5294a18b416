/*
 * Unit tests for the ATL script parser. Each test hands one script string and an expected
 * LangErrorType to RunTest, which is inherited from LangTesterBase. The OnRunTest override
 * supplies the parsing step: it builds an AtlScriptParser over a TextReader, calls ParseScript,
 * and turns the first reported message, if there is one, into a LangException carrying that
 * message's error type, token and expected tokens. The negative cases, grouped in a region, expect
 * SyntaxError, and the remaining tests expect LangErrorType.None. Most tests are data-driven, so
 * each DataRow script runs as its own case.
 */
using System;
using System.IO;
using Selmerel.Parser;
using Selmerel.RulesEngine.Atl;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Parsers.Atl
{
    /// <summary>
    /// MSTest discovers this class through the TestClass attribute. Each TestMethod below only
    /// picks a script and an expected error type, and the parsing work is routed through the
    /// OnRunTest override.
    /// </summary>
    [TestClass]
    public class AtlScriptParserTester : LangTesterBase
    {
        /// <summary>
        /// Override of the base hook that receives a TextReader over the script. It signals a parse
        /// failure only by throwing, so a script that parses with no messages makes the method
        /// return normally.
        /// </summary>
        protected override void OnRunTest(TextReader reader)
        {
            // A fresh parser is built for each call, so no parser state carries over from one test
            // case or DataRow to the next.
            var parser = new AtlScriptParser(reader);

            // Only the Messages collection of the ParseScript result is read here. Whatever else
            // the result holds is not checked by these tests.
            var messages = parser.ParseScript().Messages;

            // An empty Messages collection is treated as success, and nothing is thrown.
            if (messages.Count > 0)
            {
                // Only the first message is used. For a script with several bad statements, the
                // error type reported is whichever message the parser placed at index 0, and later
                // messages are dropped.
                var message = messages[0];

                // The exception carries the message's error type, offending token and expected
                // tokens.
                throw new LangException(message.ErrorType, message.Token, message.ExpectedTokens);
            }
        }

        #region Negative Test Cases

        /// <summary>
        /// Fixed script with no DataRow. It mixes a valid statement with invalid ones, so the
        /// expected SyntaxError has to come from the later statements.
        /// </summary>
        [TestMethod]
        public void AddColumnWithInvalidCommand()
        {
            // The three statements are joined into one string with no separators added, so the
            // parser sees them as consecutive statements. The first one matches the AddColumn
            // positive rows, while the second has no column name and the third has no VALUE
            // clause.
            var script = "ADD COLUMN columnName VALUE 1234;" + //Correct statement.
                "ADD COLUMN  ; "                 +              //Operand not specified.
                "ADD COLUMN colName;";                          //Column value not specified.

            // No message is given in any test here. Negative cases check only that the
            // error type is SyntaxError.
            RunTest(script, LangErrorType.SyntaxError);
        }

        /// <summary>
        /// Fixed script with no DataRow. It is checked against the SortColumns rows below.
        /// </summary>
        [TestMethod]
        public void SortOnInvalidCommand()
        {
            // Every positive SORT row has ON followed by a column and a direction. This script has
            // neither ON nor a direction, and it puts INTO before the column name.
            var script = "Sort INTO DestDataset ColName;";

            RunTest(script, LangErrorType.SyntaxError);
        }


        /// <summary>
        /// Each row trims a valid ROUTE shape. The first has INTO with no dataset, the second ends
        /// in DEFAULT with no INTO, and the third has DEFAULT INTO with no dataset. Unlike every
        /// positive Route row, none of them ends in a semicolon.
        /// </summary>
        [TestMethod]
        [DataRow("ROUTE ON IsNotNull(ShipAddress) INTO")]
        [DataRow("ROUTE ON IsNotNull(ShipAddress) INTO NotNullDataset, DEFAULT")]
        [DataRow("ROUTE ON IsNotNull(ShipAddress) INTO NotNullDataset, DEFAULT INTO")]
        public void RouteNegativeCases(string command)
        {
            RunTest(command, LangErrorType.SyntaxError);
        }

        /// <summary>
        /// Both rows give the OUTPUT column as a quoted string, while every positive Unstack row
        /// names identifiers. The second row also places OUTPUT before INPUT, which is the reverse
        /// of the positive order.
        /// </summary>
        [TestMethod]
        [DataRow("Unstack KEY (CategoryID1) GROUP COUNT = 2 INPUT ([NCategoryName] ) OUTPUT ( \"CategoryName\");")]
        [DataRow("Unstack KEY (CategoryID1) GROUP COUNT = 2 OUTPUT ( \"CategoryName\") INPUT ([NCategoryName] ) ;")]
        public void UnstackNegativeCases(string command)
        {
            RunTest(command, LangErrorType.SyntaxError);
        }

        /// <summary>
        /// The positive ModifyColumn rows each use a single HEADER TO, TYPE TO or VALUE TO clause
        /// with no INTO. These rows use NAME TO, and the first also chains two clauses and adds
        /// INTO.
        /// </summary>
        [TestMethod]
        [DataRow("MODIFY COLUMN columnName TYPE TO STRING NAME TO newName INTO DestDataset;")]
        [DataRow("MODIFY COLUMN columnName NAME TO newName INTO DestDataset;")]
        public void ModifyColumnNegative(string command)
        {
            RunTest(command, LangErrorType.SyntaxError);
        }

        /// <summary>
        /// The first row puts the word CUSTOM before the row delimiter literal. The second gives
        /// ROW and COLUMN with no delimiter values and has no closing semicolon. Compare with the
        /// DELIMITERS rows in WriteToFile.
        /// </summary>
        [TestMethod]
        [DataRow("WRITE DELIMITED @'StringLiteralFilePath' DELIMITERS ROW CUSTOM\",\" COLUMN '-';")]
        [DataRow("WRITE DELIMITED @'StringLiteralFilePath' DELIMITERS ROW COLUMN")]
        public void WriteToFileNegativeCases(string command)
        {
            RunTest(command, LangErrorType.SyntaxError);
        }


        /// <summary>
        /// Every positive Join row names a join kind such as Inner, Left Outer or Full Outer before
        /// the source, and these rows omit it. The last row has a join kind but adds a Select
        /// clause after an unbracketed source name.
        /// </summary>
        [TestMethod]
        [DataRow("JOIN DATASET DatasetName ON LeftJoinKey = RightJoinKey;")]
        [DataRow("JOIN SOURCE [SharedActionName];\n")]
        [DataRow("JOIN FILE @\"StringLiteralFilePath\" ON LeftJoinKey = RightJoinKey;\n")]
        [DataRow("JOIN inner source SharedActionName Select Column1 ON LeftJoinKey = RightJoinKey;")]
        public void JoinNegativeCases(string command)
        {
            RunTest(command, LangErrorType.SyntaxError);
        }

        /// <summary>
        /// Same statement as the second positive Union row, except for the added Select clause
        /// after the source.
        /// </summary>
        [TestMethod]
        [DataRow("UNION SOURCE [SharedActionName] Select Column1 RETURNING ALL INTO DestinationDataset;")]
        public void UnionNegativeCases(string command)
        {
            RunTest(command, LangErrorType.SyntaxError);
        }

        /// <summary>
        /// Same shape as the positive LOOKUP SOURCE row, except for a Select clause placed between
        /// the source and ON.
        /// </summary>
        [TestMethod]
        [DataRow("LOOKUP SOURCE [northwind] Select ID ON ID = ProductID SELECT ColumnName;")]
        public void LookupNegativeCases(string command)
        {
            RunTest(command, LangErrorType.SyntaxError);
        }
        
        /// <summary>
        /// The positive ReadFile rows take only a path and an optional INTO. These rows add a
        /// delimiters or worksheet option after a single-quoted path.
        /// </summary>
        [TestMethod]
        [DataRow("Read File 'filePath' delimiters row 'a';")]
        [DataRow("Read File 'filePath' worksheet 'abc';")]
        public void ReadFileNegativeCases(string command)
        {
            RunTest(command, LangErrorType.SyntaxError);
        }

        #endregion

        /// <summary>
        /// Covers several statements in one string and optional clauses in varying order: AT, TYPE
        /// and HEADER can appear before or after VALUE. The last row omits VALUE entirely but still
        /// has TYPE and HEADER, unlike the rejected bare "ADD COLUMN colName;".
        /// </summary>
        [TestMethod]
        [DataRow("ADD COLUMN columnName VALUE 1234;ADD COLUMN columnName2 VALUE 4567; ")]
        [DataRow("ADD COLUMN columnName VALUE 1234 INTO DestDataset;")]
        [DataRow("ADD COLUMN columnName AT 2 VALUE 1234 TYPE Integer HEADER columnHeader;")]
        [DataRow("ADD COLUMN columnName TYPE Integer VALUE 1234;")]
        [DataRow("ADD COLUMN columnName AT 2 VALUE 1234 TYPE Integer HEADER columnHeader INTO DestDataset;")]
        [DataRow("ADD COLUMN columnName AT 2 HEADER columnHeader TYPE String INTO DestDataset;")]
        public void AddColumn(string command)
        {
            RunTest(command, LangErrorType.None);
        }

        /// <summary>
        /// The last row selects with a bracketed name followed by a double-asterisk suffix,
        /// alongside plain single and comma-separated column lists.
        /// </summary>
        [TestMethod]
        [DataRow("READ SOURCE TestSource;")]
        [DataRow("READ SOURCE TestSource Into DestDataset;")]
        [DataRow("READ SOURCE TestSource Select CustomerID;")]
        [DataRow("READ SOURCE TestSource Select CustomerID, CustomerName;")]
        [DataRow("READ SOURCE TestSource SELECT [District].**;")]
        public void ReadSource(string command)
        {
            RunTest(command, LangErrorType.None);
        }

        /// <summary>
        /// Only the bare path form and the INTO form are accepted here. Keyword case is mixed, as
        /// "Read file".
        /// </summary>
        [TestMethod]
        [DataRow("Read file \"filePath\";")]
        [DataRow("Read file \"filePath\" into destDataset;")]
        public void ReadFile(string command)
        {
            RunTest(command, LangErrorType.None);
        }

        /// <summary>
        /// Covers column lists and the EXCEPT form, each with and without an INTO clause.
        /// </summary>
        [TestMethod]
        [DataRow("SELECT COLUMN abc;")]
        [DataRow("SELECT COLUMN abc, def;")]
        [DataRow("SELECT COLUMN abc, def INTO DestDataset;")]
        [DataRow("SELECT COLUMN EXCEPT abc, def;")]
        [DataRow("SELECT COLUMN EXCEPT abc, def INTO DestDataset;")]
        public void SelectColumns(string command)
        {
            RunTest(command, LangErrorType.None);
        }

        /// <summary>
        /// Covers each positioning form: relative to another column, to either end, or shifted LEFT
        /// or RIGHT BY a count. INTO can follow either the BY form or the END form.
        /// </summary>
        [TestMethod]
        [DataRow("MOVE COLUMN columnName AFTER def;")]
        [DataRow("MOVE COLUMN columnName BEFORE def;")]
        [DataRow("MOVE COLUMN columnName TO START;")]
        [DataRow("MOVE COLUMN columnName TO END;")]
        [DataRow("MOVE COLUMN columnName TO LEFT BY 2;")]
        [DataRow("MOVE COLUMN columnName TO RIGHT BY 2;")]
        [DataRow("MOVE COLUMN columnName TO LEFT BY 2 INTO DestDataset;")]
        [DataRow("MOVE COLUMN columnName TO END INTO DestDataset;")]
        public void MoveColumn(string command)
        {
            RunTest(command, LangErrorType.None);
        }

        /// <summary>
        /// The new name can be bracketed with two inner spaces, or contain a dollar sign, so both
        /// quoted and unusual identifiers are exercised.
        /// </summary>
        [TestMethod]
        [DataRow("RENAME COLUMN columnName TO newColumnName;")]
        [DataRow("RENAME COLUMN columnName TO existingColumnName;")]
        [DataRow("RENAME COLUMN columnName TO [a  b];")]
        [DataRow("RENAME COLUMN columnName TO a$b;")]
        public void RenameColumn(string command)
        {
            RunTest(command, LangErrorType.None);
        }

        /// <summary>
        /// Each row has exactly one change clause. The NAME TO form and chained clauses live in
        /// ModifyColumnNegative.
        /// </summary>
        [TestMethod]
        [DataRow("MODIFY COLUMN columnName HEADER TO columnHeader;")]
        [DataRow("MODIFY COLUMN columnName TYPE TO STRING;")]
        [DataRow("MODIFY COLUMN columnName VALUE TO 25;")]
        public void ModifyColumn(string command)
        {
            RunTest(command, LangErrorType.None);
        }

        /// <summary>
        /// The expression after AS can be a function call with arguments in either order, or a
        /// plain numeric literal followed by INTO.
        /// </summary>
        [TestMethod]
        [DataRow("COMPUTE ALL AS Contains('HelloWorld', columnName);")]
        [DataRow("COMPUTE ALL AS StartsWith('A',columnName);")]
        [DataRow("COMPUTE ALL AS 10 INTO DestDataset;")]
        public void ComputeAll(string command)
        {
            RunTest(command, LangErrorType.None);
        }

        /// <summary>
        /// The delimiter is a single-quoted character, and the NAMES list is accepted with or
        /// without spaces after commas.
        /// </summary>
        [TestMethod]
        [DataRow("SPLIT COLUMN columnName ON ',' NAMES newColumn1,newColumn2,newColumn3;")]
        [DataRow("SPLIT COLUMN columnName ON '?' NAMES newColumn1, newColumn2, newColumn3 Into DestDataset;")]
        public void SplitColumns(string command)
        {
            RunTest(command, LangErrorType.None);
        }

        /// <summary>
        /// The third row has no DELIMITER clause, so DELIMITER is optional before AS. Doubled
        /// spaces before DELIMITER and AS are also exercised.
        /// </summary>
        [TestMethod]
        [DataRow("CONCATENATE COLUMNS column1, column2, column3  DELIMITER '-' AS newColumn;")]
        [DataRow("CONCATENATE COLUMNS column1, column2, column3  DELIMITER '?' AS newColumn INTO DestDataset;")]
        [DataRow("CONCATENATE COLUMNS column1, column2, column3  AS newColumn;")]
        public void ConcatenateColumns(string command)
        {
            RunTest(command, LangErrorType.None);
        }

        /// <summary>
        /// DISTINCT is an optional word before ON, and both ASC and DESC combine with INTO. Keyword
        /// case varies, as "Into".
        /// </summary>
        [TestMethod]
        [DataRow("SORT DISTINCT ON columnName ASC;")]
        [DataRow("SORT DISTINCT ON columnName DESC;")]
        [DataRow("SORT ON columnName ASC;")]
        [DataRow("SORT ON columnName DESC;")]
        [DataRow("SORT ON columnName ASC Into DestDataset;")]
        [DataRow("SORT DISTINCT ON columnName DESC Into DestDataset;")]
        public void SortColumns(string command)
        {
            RunTest(command, LangErrorType.None);
        }

        /// <summary>
        /// ON takes one column or a comma-separated list, optionally followed by INTO.
        /// </summary>
        [TestMethod]
        [DataRow("DISTINCT ON columnName;")]
        [DataRow("DISTINCT ON column1,column2,column3;")]
        [DataRow("DISTINCT ON columnName INTO newDataset;")]
        public void DistinctColumns(string command)
        {
            RunTest(command, LangErrorType.None);
        }


        /// <summary>
        /// Same predicate with and without INTO.
        /// </summary>
        [TestMethod]
        [DataRow("FILTER ON IsNotNull(ColumnName) INTO newDataset;")]
        [DataRow("FILTER ON IsNotNull(ColumnName);")]
        public void Filter(string command)
        {
            RunTest(command, LangErrorType.None);
        }

        /// <summary>
        /// The FOR column list and INTO each appear optionally after either the numeric or the
        /// string variant.
        /// </summary>
        [TestMethod]
        [DataRow("REPLACE NULL NUMERICS WITH ZEROS;")]
        [DataRow("REPLACE NULL STRINGS WITH BLANKS;")]
        [DataRow("REPLACE NULL NUMERICS WITH ZEROS FOR col1, col2;")]
        [DataRow("REPLACE NULL NUMERICS WITH ZEROS FOR col1, col2 INTO DestDataset;")]
        [DataRow("REPLACE NULL STRINGS WITH BLANKS Into DestDataset;")]
        public void Replace(string command)
        {
            RunTest(command, LangErrorType.None);
        }

        /// <summary>
        /// Each option appears alone, and the last three rows combine all eight options as a
        /// comma-separated list in three different orders, two of them with INTO. This shows the
        /// option order is not fixed.
        /// </summary>
        [TestMethod]
        [DataRow("REMOVE TABS AND LINE BREAKS;")]
        [DataRow("REMOVE PUNCTUATIONS;")]
        [DataRow("REMOVE ALL WHITESPACES;")]
        [DataRow("REMOVE LEADING AND TRAILING WHITESPACES;")]
        [DataRow("REMOVE LETTERS;")]
        [DataRow("REMOVE DUPLICATE WHITESPACES;")]
        [DataRow("REMOVE DIGITS;")]
        [DataRow("REMOVE DIGITS FOR abc, def;")]
        [DataRow("REMOVE CHARACTERS '!,@';")]
        [DataRow("REMOVE TABS AND LINE BREAKS, PUNCTUATIONS, ALL WHITESPACES, LETTERS, DUPLICATE WHITESPACES, DIGITS, CHARACTERS '!,@', LEADING AND TRAILING WHITESPACES;")]
        [DataRow("REMOVE ALL WHITESPACES, LETTERS, TABS AND LINE BREAKS, DUPLICATE WHITESPACES, DIGITS, PUNCTUATIONS, CHARACTERS '!,@' INTO DestDataset;")]
        [DataRow("REMOVE TABS AND LINE BREAKS, PUNCTUATIONS, ALL WHITESPACES, LEADING AND TRAILING WHITESPACES, LETTERS, DUPLICATE WHITESPACES, DIGITS, CHARACTERS '!,@' INTO DestDataset;")]
        public void Remove(string command)
        {
            RunTest(command, LangErrorType.None);
        }

        /// <summary>
        /// MATCH CASE, FOR and INTO are optional trailing clauses. The third row also has a space
        /// before the semicolon.
        /// </summary>
        [TestMethod]
        [DataRow("FIND 'a' REPLACE WITH 'b';")]
        [DataRow("FIND 'a' REPLACE WITH 'b' INTO DestDataset;")]
        [DataRow("FIND 'a' REPLACE WITH 'b' FOR optColumnName ;")]
        [DataRow("FIND 'a' REPLACE WITH 'b' MATCH CASE FOR optColumnName;")]
        [DataRow("FIND 'a' REPLACE WITH 'b' MATCH CASE FOR optColumnName INTO DestDataset;")]
        public void FindReplace(string command)
        {
            RunTest(command, LangErrorType.None);
        }

        /// <summary>
        /// APPEND is accepted both before and after WORKSHEET for EXCEL, and after DELIMITERS for
        /// DELIMITED. The COLUMN delimiter can appear without a ROW delimiter. LOG accepts TYPE,
        /// LIMIT and an optional GENERATE NEW.
        /// </summary>
        [TestMethod]
        [DataRow("WRITE EXCEL 'D:Location/To/File';")]
        [DataRow("WRITE Delimited 'D:Location/To/File';")]
        [DataRow("WRITE LOG 'D:Location/To/File';")]
        [DataRow("WRITE EXCEL @\"D:Location/To/File\" START ADDRESS \"F16\";\n")]
        [DataRow("WRITE EXCEL @\"D:Location/To/File\" APPEND WORKSHEET \"StringLiteralWorksheet\" START ADDRESS 'LM10';")]
        [DataRow("WRITE EXCEL @\"D:Location/To/File\" WORKSHEET \"StringLiteralWorksheet\" APPEND START ADDRESS 'LM10';")]
        [DataRow("WRITE DELIMITED @'StringLiteralFilePath' APPEND DELIMITERS ROW \",\" COLUMN '-';")]
        [DataRow("WRITE DELIMITED @'StringLiteralFilePath' DELIMITERS COLUMN '-' APPEND;")]
        [DataRow("WRITE DELIMITED @'StringLiteralFilePath' DELIMITERS ROW \",\" COLUMN '-';")]
        [DataRow("WRITE LOG 'D:Location/To/File' TYPE ERRORS LIMIT 5;")]
        [DataRow("WRITE LOG 'D:Location/To/File' TYPE ERRORS AND WARNINGS LIMIT 5 GENERATE NEW;")]
        [DataRow("WRITE LOG 'D:Location/To/File' TYPE ERRORS LIMIT 5;")]
        [DataRow("WRITE LOG 'D:Location/To/File' TYPE WARNINGS LIMIT 5 GENERATE NEW;")]
        public void WriteToFile(string command)
        {
            RunTest(command, LangErrorType.None);
        }

        /// <summary>
        /// Covers DATASET, SOURCE, FILE and CONNECTION sources. CONNECTION takes TABLE, a quoted
        /// SQL string, or an unquoted AQL query. RETURNING and INTO are both optional, as the bare
        /// FILE and AQL rows show.
        /// </summary>
        [TestMethod]
        [DataRow("UNION DATASET DatasetName RETURNING MATCHING;")]
        [DataRow("UNION SOURCE [SharedActionName] RETURNING ALL INTO DestinationDataset;")]
        [DataRow("UNION FILE @\"StringLiteralFilePath\" RETURNING REMAINING;\n")]
        [DataRow("UNION FILE @\"StringLiteralFilePath\";\n")]
        [DataRow("UNION CONNECTION Northwind TABLE [dbo].[Customers] RETURNING MATCHING;\n")]
        [DataRow("UNION CONNECTION SharedConnectionName SQL \"SELECT CustomerID FROM Customers\" RETURNING MATCHING;\n")]
        [DataRow("UNION CONNECTION SharedConnectionName SQL \"SELECT CustomerID FROM Customers\" RETURNING MATCHING INTO DestinationDataset;\n")]
        [DataRow("UNION CONNECTION SharedConnectionName AQL SELECT CustomerID FROM Customers RETURNING ALL INTO DestinationDataset;\n")]
        [DataRow("UNION CONNECTION SharedConnectionName AQL SELECT CustomerID FROM Customers RETURNING MATCHING;\n")]
        [DataRow("UNION CONNECTION SharedConnectionName AQL SELECT CustomerID FROM Customers;\n")]
        public void Union(string command)
        {
            RunTest(command, LangErrorType.None);
        }

        /// <summary>
        /// Every row names a join kind, in any letter case. ON is optional and may chain keys with
        /// AND, and INTO is optional. An AQL query can be followed directly by ON or INTO.
        /// </summary>
        [TestMethod]
        [DataRow("JOIN Full Outer DATASET DatasetName ON LeftJoinKey = RightJoinKey;")]
        [DataRow("JOIN Left Outer SOURCE [SharedActionName];\n")]
        [DataRow("JOIN Right Outer SOURCE [SharedActionName] INTO DestinationDataset;\n")]
        [DataRow("JOIN INNER SOURCE [SharedActionName] ON LeftJoinKey = RightJoinKey AND LeftJoinKey2 = RightJoinKey2 INTO DestinationDataset;\n")]
        [DataRow("JOIN Inner FILE @\"StringLiteralFilePath\" ON LeftJoinKey = RightJoinKey;\n")]
        [DataRow("JOIN Inner FILE @\"StringLiteralFilePath\" ON LeftJoinKey = RightJoinKey INTO DestinationDataset;\n")]
        [DataRow("JOIN Inner FILE @\"StringLiteralFilePath\";\n")]
        [DataRow("JOIN FULL OUTER CONNECTION SharedConnectionName TABLE [Schema].[TableName] ON LeftJoinKey = RightJoinKey;\n")]
        [DataRow("JOIN Right Outer CONNECTION SharedConnectionName SQL \"SELECT CustomerID FROM Customers\" ON LeftJoinKey = RightJoinKey INTO DestinationDataset;\n")]
        [DataRow("JOIN Inner CONNECTION SharedConnectionName AQL SELECT CustomerID FROM Customers ON LeftJoinKey = RightJoinKey INTO DestinationDataset;\n")]
        [DataRow("JOIN Full Outer CONNECTION SharedConnectionName AQL SELECT CustomerID FROM Customers INTO DestinationDataset;\n")]
        [DataRow("JOIN Right Outer CONNECTION SharedConnectionName AQL SELECT CustomerID FROM Customers;\n")]
        [DataRow("JOIN left outer CONNECTION SharedConnectionName AQL SELECT CustomerID FROM Customers ON LeftJoinKey1 = RightJoinKey1 AND LeftJoinKey2 = RightJoinKey2;\n")]
        public void Join(string command)
        {
            RunTest(command, LangErrorType.None);
        }

        /// <summary>
        /// The three case targets appear alone, and TITLE is also combined with a FOR column list
        /// and INTO.
        /// </summary>
        [TestMethod]
        [DataRow("CHANGE CASE TO LOWER;")]
        [DataRow("CHANGE CASE TO UPPER;")]
        [DataRow("CHANGE CASE TO TITLE;")]
        [DataRow("CHANGE CASE TO TITLE FOR abc, def INTO DestDataset;")]
        public void ChangeCase(string command)
        {
            RunTest(command, LangErrorType.None);
        }

        /// <summary>
        /// Each aggregate function takes one identifier. Several can be comma-separated, with INTO
        /// optional.
        /// </summary>
        [TestMethod]
        [DataRow("AGGREGATE AVG(identifier);")]
        [DataRow("AGGREGATE SUM(identifier);")]
        [DataRow("AGGREGATE MIN(identifier);")]
        [DataRow("AGGREGATE MAX(identifier);")]
        [DataRow("AGGREGATE MAX(identifier), MIN(ident2) INTO DatasetDest;")]
        [DataRow("AGGREGATE MAX(identifier) INTO DatasetDest;")]
        public void Aggregate(string command)
        {
            RunTest(command, LangErrorType.None);
        }

        /// <summary>
        /// In the C# literal the doubled backslashes become single backslashes, so the script
        /// itself holds a verbatim path containing spaces and single backslashes. SELECT accepts
        /// one column or a list.
        /// </summary>
        [TestMethod]
        [DataRow("LOOKUP FILE @\"D:\\Product Training\\Assignment 2\" ON CurrentDatasetKey = LookupSourceKey SELECT ColumnName;")]
        [DataRow("LOOKUP FILE @\"D:\\Product Training\\Assignment 2\" ON CurrentDatasetKey = LookupSourceKey SELECT ColumnName INTO DestinationDataset;\n")]
        [DataRow("LOOKUP SOURCE [northwind] ON ID = ProductID SELECT ColumnName;")]
        [DataRow("LOOKUP SOURCE [SourceA] ON CurrentDatasetKey = LookupSourceKey SELECT ColumnName1, ColumnName2;\n")]
        [DataRow("LOOKUP CONNECTION northwind TABLE [dbo].[Customers] ON CurrentDatasetKey = LookupSourceKey SELECT ColumnName INTO DestDataset;\n")]
        public void LookUp(string command)
        {
            RunTest(command, LangErrorType.None);
        }

        /// <summary>
        /// The DEFAULT INTO branch is optional, and extra conditions are separated by commas. The
        /// comparison is accepted both as ID&gt;5 and with spaces.
        /// </summary>
        [TestMethod]
        [DataRow("ROUTE ON IsNotNull(ShipAddress) INTO NotNullDataset DEFAULT INTO DefaultRouteDataset;")]
        [DataRow("ROUTE ON IsNotNull(ShipAddress) INTO NotNullDataset, ID>5 INTO IdGreaterTh5 DEFAULT INTO DefaultRouteDataset;")]
        [DataRow("ROUTE ON IsNotNull(ShipAddress) INTO NotNullDataset;")]
        [DataRow("ROUTE ON IsNotNull(ShipAddress) INTO NotNullDataset, ID > 5 INTO IdGreaterThan5;")]
        public void Route(string command)
        {
            RunTest(command, LangErrorType.None);
        }

        /// <summary>
        /// Single fixed case with no DataRow, using a bracketed dataset name.
        /// </summary>
        [TestMethod]
        public void ChangeDataset()
        {
            RunTest("USE DATASET [datasetName];", LangErrorType.None);
        }

        /// <summary>
        /// SEVERITY, Description and Message are optional and order-free. The last row has no
        /// SEVERITY and gives Message before Description. The COLUMN clause is also optional.
        /// </summary>
        [TestMethod]
        [DataRow("VALIDATE AS IsNotNull(columnName) SEVERITY ERROR;")]
        [DataRow("VALIDATE AS IsNotNull(columnName) SEVERITY Warning Description 'test desc' Message 'test msg';")]
        [DataRow("VALIDATE AS IsNotNull(columnName) SEVERITY Warning Message 'test msg' INTO DestDataset;")]
        [DataRow("VALIDATE COLUMN col1 AS IsNotNull(columnName) SEVERITY ERROR Description 'test desc' Message 'test msg';")]
        [DataRow("VALIDATE COLUMN col1 AS IsNotNull(columnName) Message 'test msg' Description 'test desc' Into DestDataset;")]
        public void Validate(string command)
        {
            RunTest(command, LangErrorType.None);
        }


        /// <summary>
        /// TYPE and VALUE are each optional, and VALUE can be a number or a double-quoted string.
        /// The first row ends with a line break after the semicolon.
        /// </summary>
        [TestMethod]
        [DataRow("DECLARE INPUT VARIABLE VariableName TYPE DECIMAL VALUE 10;\n")]
        [DataRow("DECLARE INPUT VARIABLE VariableName VALUE \"hello\";")]
        [DataRow("DECLARE INPUT VARIABLE VariableName TYPE REAL;")]
        [DataRow("DECLARE INPUT VARIABLE VariableName;")]
        public void DeclareVariable(string command)
        {
            RunTest(command, LangErrorType.None);
        }

        /// <summary>
        /// A COLUMNS entry may carry a Type clause or be bracketed. Several VALUES groups are
        /// comma-separated, and INTO is optional. The third row has no space between COLUMNS and
        /// the parenthesis.
        /// </summary>
        [TestMethod]
        [DataRow("Stack ON COLUMNS ( EmployeeIDNew) VALUES ( \"ShipName\", ShipName, EmployeeID) , VALUES ( \"Freight\", Freight, EmployeeID) into new2;")]
        [DataRow("Stack ON COLUMNS ( [Type] Type INTEGER, [Value], EmployeeIDNew) VALUES ( \"ShipName\", ShipName, EmployeeID) , VALUES ( \"Freight\", Freight, EmployeeID);")]
        [DataRow("Stack ON COLUMNS( EmployeeIDNew Type STRING) VALUES ( \"ShipName\", ShipName, EmployeeID) , VALUES ( \"Freight\", Freight, EmployeeID) into new2;")]
        public void Stack(string command)
        {
            RunTest(command, LangErrorType.None);
        }

        /// <summary>
        /// Covers both the PIVOT with DRIVER VALUES form and the GROUP COUNT form. OUTPUT entries
        /// are identifiers with an optional Type in either letter case. The key can list several
        /// bracketed columns.
        /// </summary>
        [TestMethod]
        [DataRow("UNSTACK KEY ( [EmployeeID]) PIVOT [Value]  DRIVER VALUES (\"FirstName\", \"LastName\", \"Title\") INPUT (  [ValueType])  OUTPUT  (FirstName Type STRING, LastName Type STRING, Designation);")]
        [DataRow("UNSTACK KEY ( [EmployeeID]) PIVOT [Value]  DRIVER VALUES (\"FirstName\", \"LastName\", \"Title\") INPUT (  [ValueType])  OUTPUT  (FirstName, LastName, Designation) INTO DestDataset;")]
        [DataRow("Unstack KEY (CategoryID) GROUP COUNT = 2 INPUT ([NCategoryName] ) OUTPUT (CategoryName Type STRING, CategoryDescription) into new2;")]
        [DataRow("Unstack KEY (CategoryID) GROUP COUNT = 2 INPUT ([NCategoryName] ) OUTPUT (CategoryName, CategoryDescription);")]
        [DataRow("Unstack KEY ([Symbol]) PIVOT [Sector] DRIVER VALUES ( \"Industrials\" , \"Utilities\" , \"Materials\", \"Financials\") INPUT ( [Name] ) OUTPUT ( Industrials type integer , Utilities , Materials, Financials) into Unstacked;")]
        [DataRow("Unstack KEY (  [CustomerID], [CompanyName]) PIVOT [City] DRIVER VALUES ( \"London\", \"Lyon\") INPUT ( [PostalCode]) OUTPUT ( London1234 Type string, Lyon);")]
        [DataRow("Unstack KEY (CategoryID) GROUP COUNT = 2 INPUT ([NCategoryName] ) OUTPUT ( CategoryName, CategoryDescription);")]
        [DataRow("Unstack KEY (CategoryID1) GROUP COUNT = 2 INPUT ([NCategoryName] ) OUTPUT ( CategoryName);")]
        [DataRow("Unstack KEY (CategoryID1) GROUP COUNT = 2 INPUT ([NCategoryName] ) OUTPUT ( CategoryName, CategoryDescription);")]
        [DataRow("Unstack KEY ( [OrderID] ) PIVOT [CustomerID] DRIVER VALUES (\"HANAR\", \"VINET\" ) INPUT ( [Freight] ) OUTPUT ( HANAR, VINET) into A;")]
        public void Unstack(string command)
        {
            RunTest(command, LangErrorType.None);
        }

    }
}
