/*
 * Checks that hand-built ATL command objects print back to exactly the script text expected of
 * them. Each test builds one command from column, identifier, constant and expression nodes. It
 * may set optional parts such as a destination dataset, then compares GenerateCode with a literal
 * string. The expected strings fix the layout: a keyword line, tab-indented clause lines, a
 * semicolon closing the last line, and an unindented INTO line when a destination dataset is set.
 * Private helpers build the nested read sources and join keys shared by the join, union and lookup
 * tests, and the constants for the find-and-replace rows.
 */
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine.Atl;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Collections.Generic;
using DataType = Selmerel.Core.DataType;

namespace Selmerel.RulesEngine.Parser_Files.Atl;

/// <summary>
/// MSTest runs the public methods marked TestMethod. The class keeps no fields, so each test builds
/// its own command and the tests do not depend on run order.
/// </summary>
[TestClass]
public class AtlOnGenerateCodeTester
{
    /// <summary>
    /// Builds a read command for nesting inside JOIN, UNION or LOOKUP, one per source type, with
    /// IsEmbedded set to true in each branch. The tests that use it expect the source as an
    /// indented clause of the enclosing command, such as DATASET [DatasetName], not as a READ
    /// statement with its own semicolon. Any value without its own case, AtlSourceType.Dataset
    /// included, falls to the default branch and gives a dataset read of DatasetName.
    /// </summary>
    private AtlRead GetSource(AtlSourceType sourceType)
    {
        // The branch picked here decides the source clause the calling test expects: FILE, SOURCE,
        // CONNECTION plus TABLE, CONNECTION plus SQL, or DATASET.
        switch (sourceType)
        {
            // The path constant already holds its @ prefix and double quotes, and the tests expect
            // it after FILE exactly as written, with nothing added.
            case AtlSourceType.File:
                return new AtlReadFromFile(new AtlDelimitedFileInfo(new AtlExpression(new AeConstant("@\"StringLiteralFilePath\"", DataType.String)))) { IsEmbedded = true };
            // A shared source is referred to only by name; the tests expect it printed as SOURCE
            // [SharedActionName].
            case AtlSourceType.SharedSource:
                return new AtlReadFromSource(new AeIdentifier("SharedActionName")) { IsEmbedded = true };
            case AtlSourceType.Table:
                {
                    // The connection identifier becomes a CONNECTION line, printed before the
                    // TABLE line in the expected output.
                    var identifier = new AeIdentifier("SharedConnectionName");
                    var tableName = new AeIdentifier("TableName");
                    var schema = new AeIdentifier("Schema");
                    // The constructor takes the table name first and the schema second, yet the
                    // expected text puts the schema first, as TABLE [Schema].[TableName].
                    var tableInfo = new AtlTableInfo(tableName, schema);

                    // The initializer sets IsEmbedded after the constructor has run, so the
                    // returned object is already marked for nesting.
                    return new AtlReadFromTable(identifier, tableInfo) { IsEmbedded = true };
                }
            case AtlSourceType.Aql:
                // Builds a query read whose query object is created with no statement set, using
                // the same connection name as the table and SQL branches.
                return new AtlReadFromQuery(new AeIdentifier("SharedConnectionName"), new AtlAqlQuery()) { IsEmbedded = true };
            case AtlSourceType.Sql:
                // The SQL text is a plain constant without quotes; the join and union tests expect
                // it wrapped in double quotes after the SQL keyword.
                var query = new AtlSqlQuery { SqlStatement = new AtlExpression(new AeConstant("SELECT CustomerID FROM Customers", DataType.String) )};
                var obj = new AtlReadFromQuery(new AeIdentifier("SharedConnectionName"), query);
                // IsEmbedded is set by a plain assignment here rather than an initializer, which
                // has the same effect as in the other branches.
                obj.IsEmbedded = true;
                return obj;
            default:
                // Reached for AtlSourceType.Dataset and for any other value without a case above;
                // prints as DATASET [DatasetName] in the calling tests.
                return new AtlReadFromDataset(new AeIdentifier("DatasetName")) { IsEmbedded = true };
        }
    }

    /// <summary>
    /// Builds the key list for a join or lookup ON clause. Each AtlKey pairs two dataset column
    /// keys and prints as [Left] = [Right]. The second pair is added only when both of the last two
    /// names are non-empty; if either keeps its empty default, one key is returned. With four names
    /// the tests expect [LeftJoinKey] = [RightJoinKey] AND [LeftJoinKey2] = [RightJoinKey2].
    /// </summary>
    private AtlSelectedKeys GetJoinKeys(string columnIdentifier1, string columnIdentifier2, string columnIdentifier3 = "", string columnIdentifier4 = "")
    {
        var column1 = new AtlColumn(columnIdentifier1);
        var column2 = new AtlColumn(columnIdentifier2);

        // Each column is wrapped in a dataset column key before pairing, so the key holds the
        // column node, not a bare name.
        var joinedColumn1 = new AtlDatasetColumnKey() { Column = column1 };
        var joinedColumn2 = new AtlDatasetColumnKey() { Column = column2 };
        // The first argument is the left side of the printed equality and the second the right
        // side, matching the argument order of the call.
        var key1 = new AtlKey(joinedColumn1, joinedColumn2);

        // The test is against the empty string only, so passing null for both optional names would
        // still enter this branch and build columns from null.
        if (columnIdentifier3 != "" && columnIdentifier4 != "")
        {
            var column3 = new AtlColumn(columnIdentifier3);
            var column4 = new AtlColumn(columnIdentifier4);

            var joinedColumn3 = new AtlDatasetColumnKey() { Column = column3 };
            var joinedColumn4 = new AtlDatasetColumnKey() { Column = column4 };
            var key2 = new AtlKey(joinedColumn3, joinedColumn4);

            // List order is the order of the AND terms in the printed ON clause: key1 first, then
            // key2.
            var keys2 = new AtlSelectedKeys(new List<AtlKey> { key1, key2 });

            return keys2;
        }

        // Reached when fewer than four names are given, so the ON clause holds a single equality.
        var keys1 = new AtlSelectedKeys(new List<AtlKey> { key1 });

        return keys1;
    }

        /// <summary>
        /// The smallest ADD form: with only a column name, the output is the keyword line plus one
        /// COLUMN clause, and the semicolon closes that clause.
        /// </summary>
        [TestMethod]
        public void AddColumn()
        {
            //Arrange
            //ADD COLUMN
            AtlCommand command = new AtlAddColumn(new AtlColumn("ColumnName"));

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "ADD\n" +
                "	COLUMN [ColumnName];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Index is a string-typed constant holding 1. The expected AT clause prints it bare, with
        /// no quotes, on its own indented line after COLUMN.
        /// </summary>
        [TestMethod]
        public void AddColumnAtIndex()
        {
            //Arrange
            //ADD COLUMN
            AtlCommand command = new AtlAddColumn(new AtlColumn("ColumnName")
            {
	            Index = new AeConstant("1" , DataType.String)
            });

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "ADD\n" +
                "	COLUMN [ColumnName]\n" +
                "	AT 1;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// A string-typed constant in the VALUE clause is expected bare, as 10. The destination
        /// dataset adds an unindented INTO line, and the semicolon moves from the VALUE line to
        /// that INTO line.
        /// </summary>
        [TestMethod]
        public void AddColumnWithValueAndOptionalDataset()
        {
            //Arrange
            //ADD COLUMN WITH VALUE AND OPTIONAL DATASET
            AtlCommand command = new AtlAddColumn(new AtlColumn("ColumnName")
            {
                Expression = new AtlExpression(new AeConstant("10",DataType.String ))
            })
            {
                // DestinationDataset belongs to the command, not to the column, so it prints after
                // all of the column's clauses.
                DestinationDataset = new AeIdentifier("IdentifierNewDatasetName")
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "ADD\n" +
                "	COLUMN [ColumnName]\n" +
                "	VALUE 10\n" +
                "INTO [IdentifierNewDatasetName];\n",
                actual: command.GenerateCode()
                );
        }

        [TestMethod]
        public void AddColumnWithExpressionBasedValueAndOptionalDataset()
        {
            //Arrange
            //ADD COLUMN WITH VALUE AND OPTIONAL DATASET
            AtlCommand command = new AtlAddColumn(new AtlColumn("ColumnName")
            {
                Expression = new AtlExpression(new ExpressionParser("10 + Variables.a + Variables.b").ParseExpression())
            })
            {
                // Same destination as the constant-value case, so only the VALUE line differs
                // between the two tests.
                DestinationDataset = new AeIdentifier("IdentifierNewDatasetName")
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "ADD\n" +
                "	COLUMN [ColumnName]\n" +
                "	VALUE 10 + @a + @b\n" +
                "INTO [IdentifierNewDatasetName];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// The initializer sets Header before DataType, yet TYPE STRING is expected before HEADER,
        /// so the printed order is fixed by the command and not by assignment order. ADD prints
        /// both without the TO keyword that MODIFY uses.
        /// </summary>
        [TestMethod]
        public void AddColumnWithTypeAndHeader()
        {
            //Arrange
            //ADD COLUMN WITH TYPE AND HEADER
            AtlCommand command = new AtlAddColumn(new AtlColumn("ColumnName")
            {
                Header = new AeIdentifier("IdentifierNewHeader"),
                DataType = new AtlDataType(DataType.String)
            });

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "ADD\n" +
                "	COLUMN [ColumnName]\n" +
                "	TYPE STRING\n" +
                "	HEADER [IdentifierNewHeader];\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        [TestMethod]
        public void SelectColumn()
        {
            //Arrange
            //SELECT COLUMN
            AtlCommand command = new AtlSelectColumns(new List<AtlColumn> { new AtlColumn("ColumnName") });

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "SELECT\n" +
                "	COLUMN [ColumnName];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Several columns share one COLUMN clause, separated by a comma and a space, and the INTO
        /// line follows it.
        /// </summary>
        [TestMethod]
        public void SelectThreeColumnsWithOptionalDataset()
        {
            //Arrange
            //SELECT THREE COLUMNS WITH OPTIONAL DATASET
            AtlCommand command = new AtlSelectColumns(new List<AtlColumn> { new AtlColumn("ColumnName1"), new AtlColumn("ColumnName2"), new AtlColumn("ColumnName3") })
            {
                // The trailing comma in this initializer is allowed by C# and has no effect on the
                // command.
                DestinationDataset = new AeIdentifier("IdentifierDatasetName"),
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "SELECT\n" +
                "	COLUMN [ColumnName1], [ColumnName2], [ColumnName3]\n" +
                "INTO [IdentifierDatasetName];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// The except form reuses the COLUMN clause with EXCEPT placed before the list of names.
        /// </summary>
        [TestMethod]
        public void SelectExceptTwoColumnsWithOptionalDataset()
        {
            //Arrange
            //SELECT EXCEPT TWO COLUMNS WITH OPTIONAL DATASET
            AtlCommand command = new AtlSelectColumnsExcept(new List<AtlColumn> { new AtlColumn("ColumnName1"), new AtlColumn("ColumnName2") })
            {
                // The destination prints the same way as for a plain select, on an unindented INTO
                // line.
                DestinationDataset = new AeIdentifier("IdentifierDatasetName"),
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "SELECT\n" +
                "	COLUMN EXCEPT [ColumnName1], [ColumnName2]\n" +
                "INTO [IdentifierDatasetName];\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        [TestMethod]
        public void MoveColumnToStart()
        {
            //Arrange
            //MOVE COLUMN TO START
            AtlCommand command = new AtlMoveColumn(
                new AtlMoveToStart
                {
                    Column = new AtlColumn("ColumnName")
                }
                );

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "MOVE\n" +
                "	COLUMN [ColumnName]\n" +
                "	TO START;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Each move target is its own class wrapped by AtlMoveColumn. START and END need only the
        /// column, so the TO clause carries no amount.
        /// </summary>
        [TestMethod]
        public void MoveColumnToEnd()
        {
            //Arrange
            //MOVE COLUMN TO END
            AtlCommand command = new AtlMoveColumn(
                new AtlMoveToEnd
                {
                    Column = new AtlColumn("ColumnName")
                }
                );

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "MOVE\n" +
                "	COLUMN [ColumnName]\n" +
                "	TO END;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Displacement is the integer 2 held in a string-typed constant; the expected text prints
        /// it bare after TO LEFT BY.
        /// </summary>
        [TestMethod]
        public void MoveColumnToLeft()
        {
            //Arrange
            //MOVE COLUMN TO LEFT
            AtlCommand command = new AtlMoveColumn(
                new AtlMoveToLeft
                {
                    Column = new AtlColumn("ColumnName"),
                    Displacement = new AeConstant(2 , DataType.String)
                }
                );

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "MOVE\n" +
                "	COLUMN [ColumnName]\n" +
                "	TO LEFT BY 2;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// The variable is typed as AtlMoveColumn here, but the output is built the same way. The
        /// INTO line follows the TO LEFT BY clause and takes the semicolon.
        /// </summary>
        [TestMethod]
        public void MoveColumnToLeftWithOptionalDataset()
        {
            //Arrange
            //MOVE COLUMN TO LEFT WITH OPTIONAL DATASET
            AtlMoveColumn command = new AtlMoveColumn(
                new AtlMoveToLeft
                {
                    Column = new AtlColumn("ColumnName"),
                    Displacement = new AeConstant(2, DataType.String)
                })
            {
                // Set in the initializer of the outer command, not of the move target, since the
                // destination belongs to the command.
                DestinationDataset = new AeIdentifier("IdentifierNewDatasetName")
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "MOVE\n" +
                "	COLUMN [ColumnName]\n" +
                "	TO LEFT BY 2\n" +
                "INTO [IdentifierNewDatasetName];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Mirrors the left shift with a displacement of 3, printed as TO RIGHT BY 3.
        /// </summary>
        [TestMethod]
        public void MoveColumnToRight()
        {
            //Arrange
            //MOVE COLUMN TO RIGHT
            AtlCommand command = new AtlMoveColumn(
                new AtlMoveToRight
                {
                    Column = new AtlColumn("ColumnName"),
                    Displacement = new AeConstant(3, DataType.String)
                }
                );

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "MOVE\n" +
                "	COLUMN [ColumnName]\n" +
                "	TO RIGHT BY 3;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Relative moves name a second column. BEFORE prints it in brackets in place of a TO
        /// clause.
        /// </summary>
        [TestMethod]
        public void MoveColumnBefore()
        {
            //Arrange
            //MOVE COLUMN BEFORE
            AtlCommand command = new AtlMoveColumn(
                new AtlMoveBeforeColumn
                {
                    Column = new AtlColumn("ColumnName"),
                    DestinationColumn = new AtlColumn("BeforeColumnName")
                }
                );

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "MOVE\n" +
                "	COLUMN [ColumnName]\n" +
                "	BEFORE [BeforeColumnName];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Adds a destination to the BEFORE form; the BEFORE line gives its semicolon to the INTO
        /// line.
        /// </summary>
        [TestMethod]
        public void MoveColumnBeforeWithOptionalDataset()
        {
            //Arrange
            //MOVE COLUMN BEFORE WITH OPTIONAL DATASET
            AtlMoveColumn command = new AtlMoveColumn(
                new AtlMoveBeforeColumn
                {
                    Column = new AtlColumn("ColumnName"),
                    DestinationColumn = new AtlColumn("BeforeColumnName")
                })
            {
                // Set on the outer AtlMoveColumn initializer after the move target is built by the
                // constructor argument.
                DestinationDataset = new AeIdentifier("IdentifierNewDatasetName")
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "MOVE\n" +
                "	COLUMN [ColumnName]\n" +
                "	BEFORE [BeforeColumnName]\n" +
                "INTO [IdentifierNewDatasetName];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// AFTER prints like BEFORE, with the destination column bracketed after the keyword.
        /// </summary>
        [TestMethod]
        public void MoveColumnAfter()
        {
            //Arrange
            //MOVE COLUMN AFTER
            AtlCommand command = new AtlMoveColumn(
                new AtlMoveAfterColumn
                {
                    Column = new AtlColumn("ColumnName"),
                    DestinationColumn = new AtlColumn("AfterColumnName")
                }
                );

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "MOVE\n" +
                "	COLUMN [ColumnName]\n" +
                "	AFTER [AfterColumnName];\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        [TestMethod]
        public void ComputeAll()
        {
            //Arrange
            //Compute ALL
            AtlCommand command = new AtlApplyExpToAll
            {
                ApplyExpression = new AtlExpression(new AeConstant(100,DataType.String))
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "COMPUTE ALL\n" +
                "	AS 100;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Same expression as the plain COMPUTE ALL case, plus a destination set by assignment
        /// after construction.
        /// </summary>
        [TestMethod]
        public void ComputeAllWithOptionalDataset()
        {
            //Arrange
            //Compute ALL WITH OPTIONAL DATASET
            var command = new AtlApplyExpToAll
            {
                ApplyExpression = new AtlExpression(new AeConstant(100, DataType.String))
            }

            // The leading semicolon ends the declaration statement above. This assignment then
            // sets the destination, and the AS line gives its semicolon to the INTO line.
            ; command.DestinationDataset = new AeIdentifier("dataset");

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "COMPUTE ALL\n" +
                "	AS 100\n" +
                "INTO [dataset];\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        [TestMethod]
        public void SplitColumn()
        {
            //Arrange
            //SPLIT COLUMN
            AtlCommand command = new AtlSplitColumn(new AtlColumn("ColumnName"), new AtlSelectedColumns(new List<AtlColumn> { new AtlColumn("NewColumnName") }))
            {
                // The split string is bare text, and the expected ON clause wraps it in double
                // quotes. NAMES lists the new columns from the second constructor argument.
                SplitString = new AeConstant("??", DataType.String)
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "SPLIT\n" +
                "	COLUMN [ColumnName]\n" +
                "	ON \"??\"\n" +
                "	NAMES [NewColumnName];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Bare split text is expected to gain double quotes in the ON clause; the command adds the
        /// quotes, not the constant.
        /// </summary>
        [TestMethod]
        public void SplitColumnWithoutQuotationWrapping()
        {
            //Arrange
            //SPLIT COLUMN
            AtlCommand command = new AtlSplitColumn(new AtlColumn("ColumnName"), new AtlSelectedColumns(new List<AtlColumn> { new AtlColumn("NewColumnName") }))
            {
                // Same bare two-character constant as the test above, so the same quoted ON clause
                // is expected.
                SplitString = new AeConstant("??", DataType.String)
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "SPLIT\n" +
                "	COLUMN [ColumnName]\n" +
                "	ON \"??\"\n" +
                "	NAMES [NewColumnName];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Two output names are joined with a comma and a space on the NAMES line, and the INTO
        /// line follows it.
        /// </summary>
        [TestMethod]
        public void SplitColumnIntoTwoWithOptionalDataset()
        {
            //Arrange
            //SPLIT COLUMN INTO TWO COLUMNS WITH OPTIONAL DATASET
            AtlCommand command = new AtlSplitColumn(new AtlColumn("ColumnName"), new AtlSelectedColumns(new List<AtlColumn> { new AtlColumn("NewColumnName1"), new AtlColumn("NewColumnName2") }))
            {
                // Split string and destination are set in one initializer; their order there does
                // not change the printed order.
                SplitString = new AeConstant("??", DataType.String),
                DestinationDataset = new AeIdentifier("DestinationDataset")
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "SPLIT\n" +
                "	COLUMN [ColumnName]\n" +
                "	ON \"??\"\n" +
                "	NAMES [NewColumnName1], [NewColumnName2]\n" +
                "INTO [DestinationDataset];\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        [TestMethod]
        public void ModifyColumnHeader()
        {
            //Arrange
            //MODIFY COLUMN HEADER
            AtlModifyColumn command = new AtlModifyColumn(new AtlColumn("ColumnName"));

            // The command keeps the column passed to its constructor. Changes made through
            // command.Column after construction therefore still show up, and MODIFY prints each
            // with a TO keyword.
            command.Column.Header = new AeIdentifier("NewHeaderName");
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "MODIFY\n" +
                "	COLUMN [ColumnName]\n" +
                "	HEADER TO [NewHeaderName];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Only the data type is set, so the output has a single TYPE TO line after COLUMN.
        /// </summary>
        [TestMethod]
        public void ModifyColumnType()
        {
            //Arrange
            //MODIFY COLUMN TYPE
            AtlModifyColumn command = new AtlModifyColumn(new AtlColumn("ColumnName"));

            // DataType.Integer prints as INTEGER.
            command.Column.DataType = new AtlDataType(DataType.Integer);
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "MODIFY\n" +
                "	COLUMN [ColumnName]\n" +
                "	TYPE TO INTEGER;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// A value with no header or type set gives only a VALUE TO line.
        /// </summary>
        [TestMethod]
        public void ModifyColumnValue()
        {
            //Arrange
            //MODIFY COLUMN VALUE
            AtlModifyColumn command = new AtlModifyColumn(new AtlColumn("ColumnName"));

            // A string-typed constant in VALUE TO prints bare, as it does in the ADD form.
            command.Column.Expression = new AtlExpression(new AeConstant("10", DataType.String));
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "MODIFY\n" +
                "	COLUMN [ColumnName]\n" +
                "	VALUE TO 10;\n",
                actual: command.GenerateCode()
                );
        }

        [TestMethod]
        public void ModifyColumnValueWithExpression()
        {
            //Arrange
            //MODIFY COLUMN VALUE
            AtlModifyColumn command = new AtlModifyColumn(new AtlColumn("ColumnName"));

            // The parser builds the expression tree from text; only the variable references change
            // form in the output.
            command.Column.Expression = new AtlExpression(new ExpressionParser("Variables.a + Variables.b").ParseExpression());
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "MODIFY\n" +
                "	COLUMN [ColumnName]\n" +
                "	VALUE TO @a + @b;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Adds a destination to the value-only modify, which moves the semicolon to the INTO line.
        /// </summary>
        [TestMethod]
        public void ModifyColumnValueWithOptionalDataset()
        {
            //Arrange
            //MODIFY COLUMN VALUE WITH OPTIONAL DATASET
            AtlModifyColumn command = new AtlModifyColumn(new AtlColumn("ColumnName"));

            // Set through command.Column, the same column object the constructor received.
            command.Column.Expression = new AtlExpression(new AeConstant("10", DataType.String));
            // DestinationDataset is on the command itself, not on its column.
            command.DestinationDataset = new AeIdentifier("DestDataset");
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "MODIFY\n" +
                "	COLUMN [ColumnName]\n" +
                "	VALUE TO 10\n" +
                "INTO [DestDataset];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// RENAME names the old column in COLUMN and the new one in a TO clause, both in brackets.
        /// </summary>
        [TestMethod]
        public void RenameColumn()
        {
            //Arrange
            //RENAME COLUMN
            AtlRenameColumn command = new AtlRenameColumn(new AtlColumn("ColumnName"));

            // newColumnName receives only the Name of a temporary column, not the column itself;
            // the TO clause prints that name in brackets.
            command.newColumnName = new AtlColumn("NewColumnName").Name;
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "RENAME\n" +
                "	COLUMN [ColumnName]\n" +
                "	TO [NewColumnName];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// The destination line follows the TO clause and takes the semicolon.
        /// </summary>
        [TestMethod]
        public void RenameColumnWithOptionalDataset()
        {
            //Arrange
            //RENAME COLUMN WITH OPTIONAL DATASET
            AtlRenameColumn command = new AtlRenameColumn(new AtlColumn("ColumnName"));

            // Same temporary-column pattern as the plain rename, so only the INTO line differs.
            command.newColumnName = new AtlColumn("NewColumnName").Name;
            // Set after construction; the rename still prints the INTO line last.
            command.DestinationDataset = new AeIdentifier("DestDataset");
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "RENAME\n" +
                "	COLUMN [ColumnName]\n" +
                "	TO [NewColumnName]\n" +
                "INTO [DestDataset];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// With all three set, the expected clause order is HEADER TO, TYPE TO, VALUE TO, each on
        /// its own indented line. This differs from ADD, where TYPE comes before HEADER.
        /// </summary>
        [TestMethod]
        public void ModifyColumnHeaderTypeValueName()
        {
            //Arrange
            //MODIFY COLUMN HEADER
            AtlModifyColumn command = new AtlModifyColumn(new AtlColumn("ColumnName"));

            // Header, type and value are assigned in the printed order here; the ADD test shows
            // the command fixes the order, not the assignments.
            command.Column.Header = new AeIdentifier("NewHeaderName");
            command.Column.DataType = new AtlDataType(DataType.Integer);
            // The value constant is string-typed and still prints bare after VALUE TO.
            command.Column.Expression = new AtlExpression(new AeConstant("10", DataType.String));
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "MODIFY\n" +
                "	COLUMN [ColumnName]\n" +
                "	HEADER TO [NewHeaderName]\n" +
                "	TYPE TO INTEGER\n" +
                "	VALUE TO 10;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Adds a destination to the full modify; VALUE TO loses its semicolon to the INTO line.
        /// </summary>
        [TestMethod]
        public void ModifyColumnHeaderTypeValueNameWithOptionalDataset()
        {
            //Arrange
            //MODIFY COLUMN HEADER
            AtlModifyColumn command = new AtlModifyColumn(new AtlColumn("ColumnName"));

            command.Column.Header = new AeIdentifier("NewHeaderName");
            command.Column.DataType = new AtlDataType(DataType.Integer);
            command.Column.Expression = new AtlExpression(new AeConstant("10", DataType.String));
            // The destination is assigned last, but it prints last because INTO always follows the
            // clauses of this command in the expected text.
            command.DestinationDataset = new AeIdentifier("DestDataset");
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "MODIFY\n" +
                "	COLUMN [ColumnName]\n" +
                "	HEADER TO [NewHeaderName]\n" +
                "	TYPE TO INTEGER\n" +
                "	VALUE TO 10\n" +
                "INTO [DestDataset];\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        private static AeConstant GetAeConstantForUnclosedString(string value)
        {
            // Passes the same text as the first two arguments and false as the third, unlike the
            // constructor that takes a DataType used elsewhere. The find-and-replace rows built on
            // this expect plain text wrapped in double quotes. Text that starts with @ followed by
            // a quote character is expected unchanged.
            return new AeConstant(value, value, false);
        }

        /// <summary>
        /// Both rows are verbatim C# strings, so each backslash-n is two characters, not a newline.
        /// The expected text puts each value between added double quotes, unchanged. That includes
        /// @@, which starts with @ but has no quote after it.
        /// </summary>
        [TestMethod]
        [DataRow(@"FindString\n\n", @"ReplaceString\n\n")]
        [DataRow(@"FindString", @"@@")]
        public void FindReplaceWithoutQuotationWrapping(string findString, string replaceString)
        {
            //Arrange
            var command = new AtlFindReplace
            {
                FindString = GetAeConstantForUnclosedString(findString),
                ReplaceString = GetAeConstantForUnclosedString(replaceString)
            };

            //Act

            //Assert
            Assert.AreEqual(
                expected: $"FIND\n\t\"{findString}\"\n\tREPLACE WITH \"{replaceString}\";\n",
                actual: command.GenerateCode()
            );
        }

        /// <summary>
        /// Values that begin with @ and then a double or single quote are expected exactly as
        /// given, with no added quotes. The third row shows that @@ inside such a literal is also
        /// kept as is.
        /// </summary>
        [TestMethod]
        [DataRow(@"@""FindString""", @"@""ReplaceString""")]
        [DataRow(@"@'FindString'", @"@'ReplaceString'")]
        [DataRow(@"@'@@'", @"@'@@'")]
        public void FindReplaceWithVerbatimString(string findString, string replaceString)
        {
            //Arrange
            var command = new AtlFindReplace
            {
                FindString = GetAeConstantForUnclosedString(findString),
                ReplaceString = GetAeConstantForUnclosedString(replaceString)
            };

            //Act

            //Assert
            Assert.AreEqual(
                expected: $"FIND\n\t{findString}\n\tREPLACE WITH {replaceString};\n",
                actual: command.GenerateCode()
            );
        }

        /// <summary>
        /// FOR limits the replacement to the listed columns; with one column the clause holds a
        /// single bracketed name and ends the statement.
        /// </summary>
        [TestMethod]
        public void FindReplaceForOneColumn()
        {
            //Arrange
            AtlCommand command = new AtlFindReplace
            {
                FindString = new AeConstant("FindString", DataType.String),
                ReplaceString = new AeConstant("ReplaceString", DataType.String),
                Columns = new AtlSelectedColumns(new List<AtlColumn> { new AtlColumn("ColumnName1") })
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "FIND\n" +
                "	\"FindString\"\n" +
                "	REPLACE WITH \"ReplaceString\"\n" +
                "	FOR [ColumnName1];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// The INTO line follows FOR, which gives up its semicolon.
        /// </summary>
        [TestMethod]
        public void FindReplaceForOneColumnWithOptionalDataset()
        {
            //Arrange
            AtlCommand command = new AtlFindReplace
            {
                FindString = new AeConstant("FindString", DataType.String),
                ReplaceString = new AeConstant("ReplaceString", DataType.String),
                Columns = new AtlSelectedColumns(new List<AtlColumn> { new AtlColumn("ColumnName1") }),
                DestinationDataset = new AeIdentifier("DestDataset")
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "FIND\n" +
                "	\"FindString\"\n" +
                "	REPLACE WITH \"ReplaceString\"\n" +
                "	FOR [ColumnName1]\n" +
                "INTO [DestDataset];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// MATCH CASE is printed only because MatchCase is set. It appears after REPLACE WITH and
        /// ends the statement when no columns are given.
        /// </summary>
        [TestMethod]
        public void FindReplaceMatchCase()
        {
            //Arrange
            AtlCommand command = new AtlFindReplace
            {
                FindString = new AeConstant("FindString", DataType.String),
                ReplaceString = new AeConstant("ReplaceString", DataType.String),
                MatchCase = true
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                 "FIND\n" +
                "	\"FindString\"\n" +
                "	REPLACE WITH \"ReplaceString\"\n" +
                "	MATCH CASE;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// When both are present, MATCH CASE comes before FOR, and the two column names share the
        /// FOR line, separated by a comma and a space.
        /// </summary>
        [TestMethod]
        public void FindReplaceMatchCaseForTwoColumns()
        {
            //Arrange
            AtlCommand command = new AtlFindReplace
            {
                FindString = new AeConstant("FindString", DataType.String),
                ReplaceString = new AeConstant("ReplaceString", DataType.String),
                MatchCase = true,
                Columns = new AtlSelectedColumns(new List<AtlColumn> { new AtlColumn("ColumnName1"), new AtlColumn("ColumnName2") })
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "FIND\n" +
                "	\"FindString\"\n" +
                "	REPLACE WITH \"ReplaceString\"\n" +
                "	MATCH CASE\n" +
                "	FOR [ColumnName1], [ColumnName2];\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        [TestMethod]
        public void ReplaceNullString()
        {
            //Arrange
            AtlCommand command = new AtlReplaceNulls
            {
                ReplaceNullStringsWithBlanks = true
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "REPLACE\n" +
                "	NULL STRINGS WITH BLANKS;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Only the numeric flag is set, so the REPLACE block holds one option line.
        /// </summary>
        [TestMethod]
        public void ReplaceNullNumerics()
        {
            //Arrange
            AtlCommand command = new AtlReplaceNulls
            {
                ReplaceNullNumericsWithZeros = true
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "REPLACE\n" +
                "	NULL NUMERICS WITH ZEROS;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// With both flags set, NUMERICS is expected before STRINGS, and the first option line ends
        /// with a comma instead of a semicolon.
        /// </summary>
        [TestMethod]
        public void ReplaceNullNumericsAndNullString()
        {
            //Arrange
            AtlCommand command = new AtlReplaceNulls
            {
                ReplaceNullNumericsWithZeros = true,
                ReplaceNullStringsWithBlanks = true
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "REPLACE\n" +
                "	NULL NUMERICS WITH ZEROS,\n" +
                "	NULL STRINGS WITH BLANKS;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Declared as AtlReplaceNulls so the destination can be assigned after the initializer;
        /// the STRINGS line then passes its semicolon to INTO.
        /// </summary>
        [TestMethod]
        public void ReplaceNullNumericsAndNullStringWithOptionalDataset()
        {
            //Arrange
            AtlReplaceNulls command = new AtlReplaceNulls
            {
                ReplaceNullNumericsWithZeros = true,
                ReplaceNullStringsWithBlanks = true
            };

            // Assigned after the flags. The printed position is still last, after both option
            // lines.
            command.DestinationDataset = new AeIdentifier("DestDataset");
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "REPLACE\n" +
                "	NULL NUMERICS WITH ZEROS,\n" +
                "	NULL STRINGS WITH BLANKS\n" +
                "INTO [DestDataset];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// FOR follows the last null option, which then ends without punctuation.
        /// </summary>
        [TestMethod]
        public void ReplaceNullNumericsAndNullStringForTwoColumns()
        {
            //Arrange
            AtlReplaceNulls command = new AtlReplaceNulls
            {
                ReplaceNullNumericsWithZeros = true,
                ReplaceNullStringsWithBlanks = true
            };

            // The column list is assigned after construction. Both names print on the FOR line in
            // list order.
            command.Columns = new AtlSelectedColumns( new List<AtlColumn>
            {
                new AtlColumn("ColumnName1"),
                new AtlColumn("ColumnName2")
            });
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "REPLACE\n" +
                "	NULL NUMERICS WITH ZEROS,\n" +
                "	NULL STRINGS WITH BLANKS\n" +
                "	FOR [ColumnName1], [ColumnName2];\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        [TestMethod]
        public void RemoveLetters()
        {
            //Arrange
            AtlCommand command = new AtlRemoveCharacters
            {
                RemoveLetters = true
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "REMOVE\n" +
                "	LETTERS;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// The leading and trailing option prints as a single phrase on the REMOVE line.
        /// </summary>
        [TestMethod]
        public void RemoveLeadingAndTrailingWhitespaces()
        {
            //Arrange
            AtlCommand command = new AtlRemoveCharacters
            {
                RemoveLeadingAndTrailingWhitespaces = true
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "REMOVE\n" +
                "	LEADING AND TRAILING WHITESPACES;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// FOR follows the option line, which then loses its semicolon.
        /// </summary>
        [TestMethod]
        public void RemoveLettersForTwoColumns()
        {
            //Arrange
            AtlCommand command = new AtlRemoveCharacters
            {
                RemoveLetters = true,
                Columns = new AtlSelectedColumns( new List<AtlColumn>
                {
                    new AtlColumn("ColumnName1"),
                    new AtlColumn("ColumnName2")
                })
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "REMOVE\n" +
                "	LETTERS\n" +
                "	FOR [ColumnName1], [ColumnName2];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Chosen options share one comma-separated line in the command's own order. ALL
        /// WHITESPACES comes before LETTERS even though RemoveLetters is assigned first.
        /// </summary>
        [TestMethod]
        public void RemoveLettersAndAllWhiteSpacesForTwoColumns()
        {
            //Arrange
            AtlCommand command = new AtlRemoveCharacters
            {
                RemoveLetters = true,
                RemoveAllWhitespaces = true,
                Columns = new AtlSelectedColumns(new List<AtlColumn>
                {
                    new AtlColumn("ColumnName1"),
                    new AtlColumn("ColumnName2")
                })
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "REMOVE\n" +
                "	ALL WHITESPACES, LETTERS\n" +
                "	FOR [ColumnName1], [ColumnName2];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Three whitespace and letter flags give ALL WHITESPACES, LEADING AND TRAILING
        /// WHITESPACES, LETTERS in that order on one line.
        /// </summary>
        [TestMethod]
        public void RemoveLettersAllWhiteSpacesAndLeadingAndTrailingWhitespacesForTwoColumns()
        {
            //Arrange
            AtlCommand command = new AtlRemoveCharacters
            {
                RemoveLetters = true,
                RemoveAllWhitespaces = true,
                RemoveLeadingAndTrailingWhitespaces = true,
                Columns = new AtlSelectedColumns(new List<AtlColumn>
                {
                    new AtlColumn("ColumnName1"),
                    new AtlColumn("ColumnName2")
                })
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "REMOVE\n" +
                "	ALL WHITESPACES, LEADING AND TRAILING WHITESPACES, LETTERS\n" +
                "	FOR [ColumnName1], [ColumnName2];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Same options as the two-flag case. The destination is added by assignment, and the INTO
        /// line ends the statement.
        /// </summary>
        [TestMethod]
        public void RemoveLettersAndAllWhiteSpacesForTwoColumnsWithOptionalDataset()
        {
            //Arrange
            var command = new AtlRemoveCharacters
            {
                RemoveLetters = true,
                RemoveAllWhitespaces = true,
                Columns = new AtlSelectedColumns(new List<AtlColumn>
                {
                    new AtlColumn("ColumnName1"),
                    new AtlColumn("ColumnName2")
                })
            };

            // Set after construction; FOR keeps its place and the semicolon moves to INTO.
            command.DestinationDataset = new AeIdentifier("DestDataset");
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "REMOVE\n" +
                "	ALL WHITESPACES, LETTERS\n" +
                "	FOR [ColumnName1], [ColumnName2]\n" +
                "INTO [DestDataset];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// This is a regular C# string, so its backslash-n pairs are real newlines. The constant
        /// already holds its own double quotes and is expected unchanged after CHARACTERS.
        /// RemoveSpecifiedCharacters adds the CHARACTERS entry after DIGITS and PUNCTUATIONS.
        /// </summary>
        [TestMethod]
        public void RemoveDigitsPunctuationsCharactersForTwoColumns()
        {
            //Arrange
            AtlCommand command = new AtlRemoveCharacters
            {
                RemoveDigits = true,
                RemovePunctuationCharacters = true,
                RemoveSpecifiedCharacters = true,
                CharactersToRemove = new AeConstant("\"StringLiteral\n\n\"", DataType.String),
                Columns = new AtlSelectedColumns(new List<AtlColumn>
                {
                    new AtlColumn("ColumnName1"),
                    new AtlColumn("ColumnName2")
                })
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                $"REMOVE\n" +
                $"	DIGITS, PUNCTUATIONS, CHARACTERS \"StringLiteral\n\n\"\n" +
                $"	FOR [ColumnName1], [ColumnName2];\n",
                actual: command.GenerateCode()
            );
        }

        /// <summary>
        /// Same options with bare text in the constant; the expected output wraps StringLiteral in
        /// double quotes after CHARACTERS.
        /// </summary>
        [TestMethod]
        public void RemoveDigitsPunctuationsCharactersForTwoColumnsWithoutQuotationWrapping()
        {
            //Arrange
            AtlCommand command = new AtlRemoveCharacters
            {
                RemoveDigits = true,
                RemovePunctuationCharacters = true,
                RemoveSpecifiedCharacters = true,
                CharactersToRemove = new AeConstant("StringLiteral", DataType.String),
                Columns = new AtlSelectedColumns(new List<AtlColumn>
                {
                    new AtlColumn("ColumnName1"),
                    new AtlColumn("ColumnName2")
                })
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                $"REMOVE\n" +
                $"	DIGITS, PUNCTUATIONS, CHARACTERS \"StringLiteral\"\n" +
                $"	FOR [ColumnName1], [ColumnName2];\n",
                actual: command.GenerateCode()
            );
        }
//---------------------------------------------
        [TestMethod]
        public void ConcatenateTwoColumnsWithDefaultDelimiter()
        {
            //Arrange
            AtlCommand command = new AtlConcatenateColumns(
                new AtlColumn[]
                {
                    new AtlColumn("ColumnName1"),
                    new AtlColumn("ColumnName2")
                },
                null,
                new AtlColumn("Destination")
            );

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "CONCATENATE\n" +
                "	COLUMNS [ColumnName1], [ColumnName2]\n" +
                "	AS [Destination];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// The test above passes null as the delimiter, and its output has no DELIMITER line. Here
        /// the delimiter is a question mark followed by two real newlines. It is expected between
        /// added double quotes, newlines included, between the COLUMNS and AS lines.
        /// </summary>
        [TestMethod]
        public void ConcatenateTwoColumnsWithCustomDelimiter()
        {
            //Arrange
            AtlCommand command = new AtlConcatenateColumns(
                new AtlColumn[]
                {
                    new AtlColumn("ColumnName1"),
                    new AtlColumn("ColumnName2")
                },
                new AeConstant("?\n\n", DataType.String),
                new AtlColumn("Destination")
            );

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "CONCATENATE\n" +
                "	COLUMNS [ColumnName1], [ColumnName2]\n" +
                "	DELIMITER \"?\n\n\"\n" +
                "	AS [Destination];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// A single bare character also gains double quotes on the DELIMITER line.
        /// </summary>
        [TestMethod]
        public void ConcatenateTwoColumnsWithCustomDelimiterWithoutQuotationWrapping()
        {
            //Arrange
            AtlCommand command = new AtlConcatenateColumns(
                new AtlColumn[]
                {
                    new AtlColumn("ColumnName1"),
                    new AtlColumn("ColumnName2")
                },
                new AeConstant("?", DataType.String),
                new AtlColumn("Destination")
            );

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "CONCATENATE\n" +
                "	COLUMNS [ColumnName1], [ColumnName2]\n" +
                "	DELIMITER \"?\"\n" +
                "	AS [Destination];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Declared as AtlConcatenateColumns so the destination can be assigned afterwards. The AS
        /// line then passes its semicolon to INTO.
        /// </summary>
        [TestMethod]
        public void ConcatenateTwoColumnsWithCustomDelimiterAndOptionalDataset()
        {
            //Arrange
            AtlConcatenateColumns command = new AtlConcatenateColumns(
                new AtlColumn[]
                {
                    new AtlColumn("ColumnName1"),
                    new AtlColumn("ColumnName2")
                },
                new AeConstant("?", DataType.String),
                new AtlColumn("Destination")
            );

            // The destination dataset differs from the destination column given as the third
            // constructor argument; the column prints after AS and the dataset after INTO.
            command.DestinationDataset = new AeIdentifier("DestDataset");
            //Act

            //Assert
            Assert.AreEqual(
                expected:
                "CONCATENATE\n" +
                "	COLUMNS [ColumnName1], [ColumnName2]\n" +
                "	DELIMITER \"?\"\n" +
                "	AS [Destination]\n" +
                "INTO [DestDataset];\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        [TestMethod]
        public void DeclareVariable()
        {
            //Arrange
            //Declare TEST

            var command = new AtlVariable(new AeIdentifier("VariableName"));
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "DECLARE\n" +
                "	INPUT VARIABLE [VariableName];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// DataType.Real prints as REAL.
        /// </summary>
        [TestMethod]
        public void DeclareVariableWithType()
        {
            //Arrange
            //declare TEST WITH TYPE

            var command = new AtlVariable(new AeIdentifier("VariableName"))
            {
                DataType = new AtlDataType(DataType.Real)
            };
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "DECLARE\n" +
                "	INPUT VARIABLE [VariableName]\n" +
                "	TYPE REAL;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// VALUE prints the string constant 10 bare, as in the column commands.
        /// </summary>
        [TestMethod]
        public void DeclareVariableWithValue()
        {
            //Arrange
            //declare TEST WITH VALUE

            var command = new AtlVariable(new AeIdentifier("VariableName"))
            {
                ValueExpression = new AtlExpression(new AeConstant("10",DataType.String))
            };
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "DECLARE\n" +
                "	INPUT VARIABLE [VariableName]\n" +
                "	VALUE 10;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// With both set, TYPE DECIMAL is expected before VALUE 10, and the VALUE line ends the
        /// statement.
        /// </summary>
        [TestMethod]
        public void DeclareVariableWithTypeAndValue()
        {
            //Arrange
            //declare TEST WITH VALUE

            var command = new AtlVariable(new AeIdentifier("VariableName"))
            {
                DataType = new AtlDataType(DataType.Decimal),
                ValueExpression = new AtlExpression(new AeConstant("10", DataType.String))
            };
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "DECLARE\n" +
                "	INPUT VARIABLE [VariableName]\n" +
                "	TYPE DECIMAL\n" +
                "	VALUE 10;\n",
                actual: command.GenerateCode()
                );
        }

//---------------------------------------------
        [TestMethod]
        public void SortAsc()
        {
            //Arrange
            //SORTASC

            AtlCommand command = new AtlSort(new List<AtlSortKey> { new AtlSortKey(new AtlColumn("ColumnName"),SortOrder.Ascending) });
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "SORT ON\n" +
                "	[ColumnName] ASC;\n",
                actual: command.GenerateCode()
                );

        }

        /// <summary>
        /// SortOrder.Descending prints as DESC after the bracketed column name.
        /// </summary>
        [TestMethod]
        public void SortDsc()
        {
            //Arrange
            //SORTDSC

            AtlCommand command = new AtlSort(new List<AtlSortKey> { new AtlSortKey(new AtlColumn("ColumnName"),SortOrder.Descending) });
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "SORT ON\n" +
                "	[ColumnName] DESC;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Distinct sort with one ascending key.
        /// </summary>
        [TestMethod]
        public void SortDistinctAsc()
        {
            //Arrange
            //SORT_DISTINCT_ASC

            AtlSort sortExpr = new AtlSort(new List<AtlSortKey> { new AtlSortKey(new AtlColumn("ColumnName"),SortOrder.Ascending) });
            // IsDistinct changes the header: SORT stands alone and DISTINCT ON moves to its own
            // indented line, pushing the keys one line lower.
            sortExpr.IsDistinct = true;

            // The sort is first held as AtlSort so IsDistinct can be set, then viewed as an
            // AtlCommand for the GenerateCode call below.
            AtlCommand command = sortExpr;


            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "SORT\n" +
                "	DISTINCT ON\n" +
                "	[ColumnName] ASC;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Same distinct layout with a descending key.
        /// </summary>
        [TestMethod]
        public void SortDistinctDsc()
        {
            //Arrange
            //SORT_DISTINCT_DESC

            AtlSort sortExpr = new AtlSort(new List<AtlSortKey> { new AtlSortKey(new AtlColumn("ColumnName"), SortOrder.Descending) });
            // Without this flag the header would be the single line SORT ON, as in the plain sort
            // tests.
            sortExpr.IsDistinct = true;

            AtlCommand command = sortExpr;

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "SORT\n" +
                "	DISTINCT ON\n" +
                "	[ColumnName] DESC;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Each sort key gets its own indented line in list order. Every line but the last ends
        /// with a comma, and the last carries the semicolon.
        /// </summary>
        [TestMethod]
        public void SortTwoColumns()
        {
            //Arrange

            AtlCommand command = new AtlSort(new List<AtlSortKey>
            {
                new AtlSortKey(new AtlColumn("ColumnName1"), SortOrder.Ascending),
                new AtlSortKey(new AtlColumn("ColumnName2"), SortOrder.Descending)
            });

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "SORT ON\n" +
                "	[ColumnName1] ASC,\n" +
                "	[ColumnName2] DESC;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Declared as AtlSort so the destination can be assigned after construction.
        /// </summary>
        [TestMethod]
        public void SortTwoColumnsWithOptionalDataset()
        {
            //Arrange

            AtlSort command = new AtlSort(new List<AtlSortKey>
            {
                new AtlSortKey(new AtlColumn("ColumnName1"), SortOrder.Ascending),
                new AtlSortKey(new AtlColumn("ColumnName2"), SortOrder.Descending)
            });

            // The last key line gives its semicolon to the INTO line.
            command.DestinationDataset = new AeIdentifier("DestDataset");
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "SORT ON\n" +
                "	[ColumnName1] ASC,\n" +
                "	[ColumnName2] DESC\n" +
                "INTO [DestDataset];\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        [TestMethod]
        public void DistinctOnOneColumn()
        {
            //Arrange
            AtlCommand command = new AtlDistinct (
                new AtlSelectedColumns(new List<AtlColumn>
                {
                    new AtlColumn("ColumnName")
                })
            );

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "DISTINCT\n" +
                "	ON [ColumnName];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Two columns share the ON line, separated by a comma and a space.
        /// </summary>
        [TestMethod]
        public void DistinctOnTwoColumnsWithOptionalDataset()
        {
            //Arrange
            var command = new AtlDistinct (
                new AtlSelectedColumns (
                    new List<AtlColumn>
                    {
                        new AtlColumn("ColumnName1"),
                        new AtlColumn("ColumnName2")
                    }
                )
            );

            // Assigned after construction; the INTO line follows the ON line.
            command.DestinationDataset = new AeIdentifier("IdentifierNewDatasetName");
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "DISTINCT\n" +
                "	ON [ColumnName1], [ColumnName2]\n" +
                "INTO [IdentifierNewDatasetName];\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        [TestMethod]
        public void FilterOn()
        {
            //Arrange
            AtlCommand command = new AtlFilter
            {
                FilterExpression = new AtlExpression(new AeConstant("ID > 4", DataType.String))
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "FILTER\n" +
                "	ON ID > 4;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// The filter condition is one string constant holding the whole text, and it is expected
        /// bare after ON. The destination then adds the INTO line.
        /// </summary>
        [TestMethod]
        public void FilterOnWithOptionalDataset()
        {
            //Arrange
            AtlCommand command = new AtlFilter
            {
                FilterExpression = new AtlExpression(new AeConstant("ID > 4", DataType.String)),
                DestinationDataset = new AeIdentifier("IdentifierNewDatasetName")
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "FILTER\n" +
                "	ON ID > 4\n" +
                "INTO [IdentifierNewDatasetName];\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        [TestMethod]
        public void UseDataset()
        {
            //Arrange
            AtlCommand command = new AtlUseDataset(new AeIdentifier("DatasetName"));

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "USE DATASET [DatasetName];\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        [TestMethod]
        public void RouteOnOneRuleWithDefaultRule()
        {
            //Arrange
            AtlRouteRule rule = new AtlRouteRule(
                new AeIdentifier("RuleDatasetName"),
                new AtlExpression(
                    new AeBinaryOp(
                        AeBinaryOpType.GreaterThan,
                        ">",
                        new AeIdentifier("ID"),
                        new AeConstant(4, DataType.String)
                    )
                )
            );

            // The default rule holds only a dataset name and prints as DEFAULT INTO [name] on the
            // last line, after the conditional rules.
            AtlDefaultRouteRule defaultRouteRule = new
                AtlDefaultRouteRule(
                new AeIdentifier("DefaultRouteDataset")
            );

            // Rules are passed as an array, with the default rule as a separate argument.
            AtlCommand command = new AtlRoute(new AtlRouteRule[]{ rule }, defaultRouteRule);
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "ROUTE ON\n" +
                "	ID > 4 INTO [RuleDatasetName]\n" +
                "	DEFAULT INTO [DefaultRouteDataset];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Rules print in array order, one per line. Every rule but the last ends with a comma, and
        /// the last is followed by the DEFAULT line.
        /// </summary>
        [TestMethod]
        public void RouteOnTwoRulesWithDefaultRule()
        {
            //Arrange
            AtlRouteRule rule1 = new AtlRouteRule(
                new AeIdentifier("RuleDatasetName1"),
                new AtlExpression(
                    new AeBinaryOp(
                        AeBinaryOpType.GreaterThan,
                        ">",
                        new AeIdentifier("ID"),
                        new AeConstant(4, DataType.String)
                    )
                )
            );

            // The right operand already holds single quotes and prints as is. The operator text
            // printed comes from the second argument, not from the operator type.
            AtlRouteRule rule2 = new AtlRouteRule(
                new AeIdentifier("RuleDatasetName2"),
                new AtlExpression(
                    new AeBinaryOp(
                        AeBinaryOpType.NotEqual,
                        "!=",
                        new AeIdentifier("Title"),
                        new AeConstant("'TestTitle'", DataType.String)
                    )
                )
            );

            // Same default rule as the one-rule case; it prints once, after both conditional
            // rules.
            AtlDefaultRouteRule defaultRouteRule = new
                AtlDefaultRouteRule(
                new AeIdentifier("DefaultRouteDataset")
            );

            // The array order decides which rule comes first in the output.
            AtlCommand command = new AtlRoute(new AtlRouteRule[] { rule1, rule2 }, defaultRouteRule);
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "ROUTE ON\n" +
                "	ID > 4 INTO [RuleDatasetName1],\n" +
                "	Title != 'TestTitle' INTO [RuleDatasetName2]\n" +
                "	DEFAULT INTO [DefaultRouteDataset];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Route without a default rule.
        /// </summary>
        [TestMethod]
        public void RouteOnOneRuleWithoutDefaultRule()
        {
            //Arrange
            AtlRouteRule rule = new AtlRouteRule(
                new AeIdentifier("RuleDatasetName"),
                new AtlExpression(
                    new AeBinaryOp(
                        AeBinaryOpType.GreaterThan,
                        ">",
                        new AeIdentifier("ID"),
                        new AeConstant(4, DataType.String)
                    )
                )
            );

            // The constructor is called without a default rule, so the semicolon follows the only
            // rule line.
            AtlCommand command = new AtlRoute(new AtlRouteRule[] { rule });
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "ROUTE ON\n" +
                "	ID > 4 INTO [RuleDatasetName];\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        [TestMethod]
        public void ChangeCaseToUpper()
        {
            //Arrange
            AtlCommand command = new AtlChangeCase
            {
                AlphaCase = AlphaCase.Upper
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "CHANGE CASE\n" +
                "	TO UPPER;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// AlphaCase.Lower prints as TO LOWER, and FOR lists the columns the change is limited to.
        /// </summary>
        [TestMethod]
        public void ChangeCaseToLowerForTwoColumns()
        {
            //Arrange
            AtlCommand command = new AtlChangeCase
            {
                AlphaCase = AlphaCase.Lower,
                Columns = new AtlSelectedColumns( new List<AtlColumn>
                {
                    new AtlColumn("ColumnName1"),
                    new AtlColumn("ColumnName2")
                })
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "CHANGE CASE\n" +
                "	TO LOWER\n" +
                "	FOR [ColumnName1], [ColumnName2];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Same case change plus a destination, which takes the semicolon from the FOR line.
        /// </summary>
        [TestMethod]
        public void ChangeCaseToLowerForTwoColumnsWithOptionalDataset()
        {
            //Arrange
            var command = new AtlChangeCase
            {
                AlphaCase = AlphaCase.Lower,
                Columns = new AtlSelectedColumns( new List<AtlColumn>
                {
                    new AtlColumn("ColumnName1"),
                    new AtlColumn("ColumnName2")
                })
            };
            // Assigned after the initializer; it prints last.
            command.DestinationDataset = new AeIdentifier("DestDataset");
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "CHANGE CASE\n" +
                "	TO LOWER\n" +
                "	FOR [ColumnName1], [ColumnName2]\n" +
                "INTO [DestDataset];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// AlphaCase.Title prints as TO TITLE; a single column still gets a FOR line.
        /// </summary>
        [TestMethod]
        public void ChangeCaseToTitleForOneColumn()
        {
            //Arrange
            AtlCommand command = new AtlChangeCase
            {
                AlphaCase = AlphaCase.Title,
                Columns = new AtlSelectedColumns( new List<AtlColumn>
                {
                    new AtlColumn("ColumnName")
                })
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "CHANGE CASE\n" +
                "	TO TITLE\n" +
                "	FOR [ColumnName];\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        [TestMethod]
        public void JoinInnerDataset()
        {
            //Arrange
            var source = GetSource(AtlSourceType.Dataset);
            // Two names give one key pair, printed as [LeftJoinKey] = [RightJoinKey].
            var keys = GetJoinKeys("LeftJoinKey", "RightJoinKey");

            // The join type argument gives the keyword line right after JOIN, before the source
            // clause.
            AtlCommand command = new AtlJoin(source, keys, AtlJoinType.Inner);

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "JOIN\n" +
                "	INNER\n" +
                "	DATASET [DatasetName]\n" +
                "	ON [LeftJoinKey] = [RightJoinKey];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Full outer join of a shared source with a destination.
        /// </summary>
        [TestMethod]
        public void JoinFullOuterSourceWithOptionalDestination()
        {
            //Arrange
            var source = GetSource(AtlSourceType.SharedSource);
            // Same single key pair as the dataset join.
            var keys = GetJoinKeys("LeftJoinKey", "RightJoinKey");

            // Constructed as Inner, then the initializer sets JoinType to FullOuter. Initializers
            // run after the constructor, so FULL OUTER is printed.
            AtlCommand command = new AtlJoin(source, keys, AtlJoinType.Inner)
            {
                JoinType = AtlJoinType.FullOuter,
                DestinationDataset = new AeIdentifier("DestinationDataset")
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "JOIN\n" +
                "	FULL OUTER\n" +
                "	SOURCE [SharedActionName]\n" +
                "	ON [LeftJoinKey] = [RightJoinKey]\n" +
                "INTO [DestinationDataset];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Right outer join with two key pairs.
        /// </summary>
        [TestMethod]
        public void JoinRightOuterSourceWithTwoKeys()
        {
            //Arrange
            var source = GetSource(AtlSourceType.SharedSource);
            // Passing all four names gives two key pairs, joined by AND on one ON line.
            var keys = GetJoinKeys("LeftJoinKey", "RightJoinKey", "LeftJoinKey2", "RightJoinKey2");

            // The initializer replaces the constructor's Inner with RightOuter, printed as RIGHT
            // OUTER.
            AtlCommand command = new AtlJoin(source, keys, AtlJoinType.Inner)
            {
                JoinType = AtlJoinType.RightOuter,
                DestinationDataset = new AeIdentifier("DestinationDataset")
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "JOIN\n" +
                "	RIGHT OUTER\n" +
                "	SOURCE [SharedActionName]\n" +
                "	ON [LeftJoinKey] = [RightJoinKey] AND [LeftJoinKey2] = [RightJoinKey2]\n" +
                "INTO [DestinationDataset];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// File join with no destination.
        /// </summary>
        [TestMethod]
        public void JoinLeftOuterFile()
        {
            //Arrange
            var source = GetSource(AtlSourceType.File);
            // The file source prints its path constant unchanged after FILE.
            var keys = GetJoinKeys("LeftJoinKey", "RightJoinKey");

            // LeftOuter prints as LEFT OUTER. With no destination, the ON line ends the statement.
            AtlCommand command = new AtlJoin(source, keys, AtlJoinType.Inner)
            {
                JoinType = AtlJoinType.LeftOuter
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "JOIN\n" +
                "	LEFT OUTER\n" +
                "	FILE @\"StringLiteralFilePath\"\n" +
                "	ON [LeftJoinKey] = [RightJoinKey];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Table join.
        /// </summary>
        [TestMethod]
        public void JoinTable()
        {
            //Arrange
            var source = GetSource(AtlSourceType.Table);
            // The table source adds two lines, CONNECTION and TABLE, before ON.
            var keys = GetJoinKeys("LeftJoinKey", "RightJoinKey");

            // Setting JoinType to the value the constructor already used leaves INNER in the
            // output.
            AtlCommand command = new AtlJoin(source, keys, AtlJoinType.Inner)
            {
                JoinType = AtlJoinType.Inner
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "JOIN\n" +
                "	INNER\n" +
                "	CONNECTION [SharedConnectionName]\n" +
                "	TABLE [Schema].[TableName]\n" +
                "	ON [LeftJoinKey] = [RightJoinKey];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// SQL join with a destination.
        /// </summary>
        [TestMethod]
        public void JoinSqlWithOptionalDataset()
        {
            //Arrange
            var source = GetSource(AtlSourceType.Sql);
            // Same single key pair; the SQL source prints its statement quoted after SQL.
            var keys = GetJoinKeys("LeftJoinKey", "RightJoinKey");

            // No JoinType override, so the constructor's Inner is printed as INNER.
            AtlCommand command = new AtlJoin(source, keys, AtlJoinType.Inner)
            {
                DestinationDataset = new AeIdentifier("DestinationDataset")
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "JOIN\n" +
                "	INNER\n" +
                "	CONNECTION [SharedConnectionName]\n" +
                "	SQL \"SELECT CustomerID FROM Customers\"\n" +
                "	ON [LeftJoinKey] = [RightJoinKey]\n" +
                "INTO [DestinationDataset];\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        [TestMethod]
        public void UnionDataset()
        {
            //Arrange
            AtlCommand command = new AtlUnion(GetSource(AtlSourceType.Dataset));

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "UNION\n" +
                "	DATASET [DatasetName]\n" +
                "	RETURNING MATCHING;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// ReturnType is set to All here. The dataset union above leaves it unset and expects
        /// RETURNING MATCHING.
        /// </summary>
        [TestMethod]
        public void UnionSourceReturningAllWithOptionalDataset()
        {
            //Arrange
            AtlCommand command = new AtlUnion(GetSource(AtlSourceType.SharedSource))
            {
                DestinationDataset = new AeIdentifier("DestinationDataset"),
                ReturnType = UnionReturnType.All
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "UNION\n" +
                "	SOURCE [SharedActionName]\n" +
                "	RETURNING ALL\n" +
                "INTO [DestinationDataset];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Remaining prints as RETURNING REMAINING. With no destination, that line ends the
        /// statement.
        /// </summary>
        [TestMethod]
        public void UnionFileReturningRemaining()
        {
            //Arrange
            AtlCommand command = new AtlUnion(GetSource(AtlSourceType.File))
            {
                ReturnType = UnionReturnType.Remaining
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "UNION\n" +
                "	FILE @\"StringLiteralFilePath\"\n" +
                "	RETURNING REMAINING;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// The table source spans two lines, and the default RETURNING MATCHING follows them.
        /// </summary>
        [TestMethod]
        public void UnionTable()
        {
            //Arrange
            AtlCommand command = new AtlUnion(GetSource(AtlSourceType.Table));

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "UNION\n" +
                "	CONNECTION [SharedConnectionName]\n" +
                "	TABLE [Schema].[TableName]\n" +
                "	RETURNING MATCHING;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// The SQL source prints a CONNECTION line and the quoted SQL statement, followed by the
        /// default return clause.
        /// </summary>
        [TestMethod]
        public void UnionSql()
        {
            //Arrange
            AtlCommand command = new AtlUnion(GetSource(AtlSourceType.Sql));

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "UNION\n" +
                "	CONNECTION [SharedConnectionName]\n" +
                "	SQL \"SELECT CustomerID FROM Customers\"\n" +
                "	RETURNING MATCHING;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// With a destination, RETURNING MATCHING gives its semicolon to the INTO line.
        /// </summary>
        [TestMethod]
        public void UnionSqlWithOptionalDataset()
        {
            //Arrange
            AtlCommand command = new AtlUnion(GetSource(AtlSourceType.Sql))
            {
                DestinationDataset = new AeIdentifier("DestinationDataset")
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "UNION\n" +
                "	CONNECTION [SharedConnectionName]\n" +
                "	SQL \"SELECT CustomerID FROM Customers\"\n" +
                "	RETURNING MATCHING\n" +
                "INTO [DestinationDataset];\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        [TestMethod]
        public void LookupFile()
        {
            //Arrange
            var source = GetSource(AtlSourceType.File);
            // The selected columns become the SELECT clause, printed after ON.
            var columns = new AtlSelectedColumns(new List<AtlColumn> { new AtlColumn("ColumnName") });
            // The key helper serves lookups as well; the first name is the current dataset's key
            // and the second the lookup source's key.
            var keys = GetJoinKeys("CurrentDatasetKey", "LookupSourceKey");

            // The constructor takes source, columns, keys, but the expected output orders them
            // source, ON, SELECT.
            AtlCommand command = new AtlLookup(source, columns, keys);

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "LOOKUP\n" +
                "	FILE @\"StringLiteralFilePath\"\n" +
                "	ON [CurrentDatasetKey] = [LookupSourceKey]\n" +
                "	SELECT [ColumnName];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// File lookup with a destination.
        /// </summary>
        [TestMethod]
        public void LookupFileWithOptionalDataset()
        {
            //Arrange
            var source = GetSource(AtlSourceType.File);
            // One selected column gives a single bracketed name on the SELECT line.
            var columns = new AtlSelectedColumns(new List<AtlColumn> { new AtlColumn("ColumnName") });
            // Same key pair as the plain file lookup.
            var keys = GetJoinKeys("CurrentDatasetKey", "LookupSourceKey");

            // The destination moves the semicolon from the SELECT line to the INTO line.
            AtlCommand command = new AtlLookup(source, columns, keys)
            {
                DestinationDataset = new AeIdentifier("DestinationDataset")
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "LOOKUP\n" +
                "	FILE @\"StringLiteralFilePath\"\n" +
                "	ON [CurrentDatasetKey] = [LookupSourceKey]\n" +
                "	SELECT [ColumnName]\n" +
                "INTO [DestinationDataset];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Shared-source lookup.
        /// </summary>
        [TestMethod]
        public void LookupSource()
        {
            //Arrange
            var source = GetSource(AtlSourceType.SharedSource);
            // A single selected column.
            var columns = new AtlSelectedColumns(new List<AtlColumn> { new AtlColumn("ColumnName") });
            // Same key pair as the file lookup.
            var keys = GetJoinKeys("CurrentDatasetKey", "LookupSourceKey");

            // The shared source prints as SOURCE [SharedActionName] before ON.
            AtlCommand command = new AtlLookup(source, columns, keys);

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "LOOKUP\n" +
                "	SOURCE [SharedActionName]\n" +
                "	ON [CurrentDatasetKey] = [LookupSourceKey]\n" +
                "	SELECT [ColumnName];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Shared-source lookup of two columns.
        /// </summary>
        [TestMethod]
        public void LookupSourceSelectTwoColumns()
        {
            //Arrange
            var source = GetSource(AtlSourceType.SharedSource);
            // Two selected columns share the SELECT line, separated by a comma and a space.
            var columns = new AtlSelectedColumns(new List<AtlColumn> { new AtlColumn("ColumnName1"), new AtlColumn("ColumnName2") });
            // Same key pair as the other lookups.
            var keys = GetJoinKeys("CurrentDatasetKey", "LookupSourceKey");

            // No destination, so the SELECT line ends the statement.
            AtlCommand command = new AtlLookup(source, columns, keys);

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "LOOKUP\n" +
                "	SOURCE [SharedActionName]\n" +
                "	ON [CurrentDatasetKey] = [LookupSourceKey]\n" +
                "	SELECT [ColumnName1], [ColumnName2];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Table lookup of two columns with a destination.
        /// </summary>
        [TestMethod]
        public void LookupTable()
        {
            //Arrange
            var source = GetSource(AtlSourceType.Table);
            // Both names appear on the SELECT line in list order.
            var columns = new AtlSelectedColumns(new List<AtlColumn> { new AtlColumn("ColumnName1"), new AtlColumn("ColumnName2") });
            // Same key pair as the other lookups.
            var keys = GetJoinKeys("CurrentDatasetKey", "LookupSourceKey");

            // The table source gives two lines before ON, and the destination adds the final INTO
            // line.
            AtlCommand command = new AtlLookup(source, columns, keys)
            {
                DestinationDataset = new AeIdentifier("DestinationDataset")
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "LOOKUP\n" +
                "	CONNECTION [SharedConnectionName]\n" +
                "	TABLE [Schema].[TableName]\n" +
                "	ON [CurrentDatasetKey] = [LookupSourceKey]\n" +
                "	SELECT [ColumnName1], [ColumnName2]\n" +
                "INTO [DestinationDataset];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Table lookup of one column with a destination.
        /// </summary>
        [TestMethod]
        public void LookupTableSelectTwoColumnsWithOptionalDataset()
        {
            //Arrange
            var source = GetSource(AtlSourceType.Table);
            // One column is selected here, and the expected SELECT line holds only [ColumnName].
            var columns = new AtlSelectedColumns(new List<AtlColumn> { new AtlColumn("ColumnName") });
            // Same key pair as the other lookups.
            var keys = GetJoinKeys("CurrentDatasetKey", "LookupSourceKey");

            // The destination name DestDataset prints on the INTO line.
            AtlCommand command = new AtlLookup(source, columns, keys)
            {
                DestinationDataset = new AeIdentifier("DestDataset")
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "LOOKUP\n" +
                "	CONNECTION [SharedConnectionName]\n" +
                "	TABLE [Schema].[TableName]\n" +
                "	ON [CurrentDatasetKey] = [LookupSourceKey]\n" +
                "	SELECT [ColumnName]\n" +
                "INTO [DestDataset];\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        [TestMethod]
        public void ValidateAs()
        {
            //Arrange
            AtlCommand command = new AtlDataQualityRule
            {
                ValidationRule = new AtlDataValidationRule
                {
                    RuleExpression = new AtlExpression
                    (
                        new AeBinaryOp
                        (
                            AeBinaryOpType.GreaterThan,
                            ">",
                            new AeIdentifier("ID"),
                            new AeConstant(4, DataType.String)
                        )
                    )
                }
            };

            //Act



            //Assert
            Assert.AreEqual(
                expected:
                "VALIDATE\n" +
                "	AS ID > 4\n" +
                "	SEVERITY ERROR;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// IsWarning switches SEVERITY ERROR to SEVERITY WARNING. The message constant is bare text
        /// and is expected in double quotes on a MESSAGE line.
        /// </summary>
        [TestMethod]
        public void ValidateAsWarningWithMessage()
        {
            //Arrange
            AtlCommand command = new AtlDataQualityRule
            {
                ValidationRule = new AtlDataValidationRule
                {
                    RuleExpression = new AtlExpression(
                        new AeBinaryOp
                        (
                            AeBinaryOpType.GreaterThan,
                            ">",
                            new AeIdentifier("ID"),
                            new AeConstant(4, DataType.String)
                        )
                    ),
                    IsWarning = true,
                    ErrorMessage = new AeConstant("Test Error Message", DataType.String)
                }
            };

            //Act



            //Assert
            Assert.AreEqual(
                expected:
                "VALIDATE\n" +
                $"	AS ID > 4\n" +
                "	SEVERITY WARNING\n" +
                $"	MESSAGE \"Test Error Message\";\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// DESCRIPTION follows MESSAGE and is quoted the same way; the last of these lines carries
        /// the semicolon.
        /// </summary>
        [TestMethod]
        public void ValidateAsWarningWithMessageAndDescription()
        {
            //Arrange
            AtlCommand command = new AtlDataQualityRule
            {
                ValidationRule = new AtlDataValidationRule
                {
                    RuleExpression = new AtlExpression
                    (
                        new AeBinaryOp
                        (
                            AeBinaryOpType.GreaterThan,
                            ">",
                            new AeIdentifier("ID"),
                            new AeConstant(4, DataType.String)
                        )
                    ),
                    IsWarning = true,
                    ErrorMessage = new AeConstant("Test Error Message", DataType.String),
                    Description =  new AeConstant("Test Description", DataType.String)
                }
            };

            //Act



            //Assert
            Assert.AreEqual(
                expected:
                "VALIDATE\n" +
                $"	AS ID > 4\n" +
                "	SEVERITY WARNING\n" +
                $"	MESSAGE \"Test Error Message\"\n" +
                $"	DESCRIPTION \"Test Description\";\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// The destination is set on the outer rule command, not on the validation rule, so INTO
        /// prints after DESCRIPTION.
        /// </summary>
        [TestMethod]
        public void ValidateAsWarningWithMessageAndDescriptionWithOptionalDataset()
        {
            //Arrange
            AtlCommand command = new AtlDataQualityRule
            {
                ValidationRule = new AtlDataValidationRule
                {
                    RuleExpression = new AtlExpression
                    (
                        new AeBinaryOp
                        (
                            AeBinaryOpType.GreaterThan,
                            ">",
                            new AeIdentifier("ID"),
                            new AeConstant(4, DataType.String)
                        )
                    ),
                    IsWarning = true,
                    ErrorMessage = new AeConstant("Test Error Message", DataType.String),
                    Description =  new AeConstant("Test Description", DataType.String)
                },
                DestinationDataset = new AeIdentifier("DestDataset")
            };

            //Act



            //Assert
            Assert.AreEqual(
                expected:
                "VALIDATE\n" +
                $"	AS ID > 4\n" +
                "	SEVERITY WARNING\n" +
                $"	MESSAGE \"Test Error Message\"\n" +
                $"	DESCRIPTION \"Test Description\"\n" +
                "INTO [DestDataset];\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        [TestMethod]
        public void ValidateColumn()
        {
            //Arrange
            AtlCommand command = new AtlDataQualityRuleField
            {
                RuleField = new AtlColumn("ColumnName"),
                ValidationRule = new AtlDataValidationRule
                {
                    RuleExpression = new AtlExpression
                    (
                        new AeBinaryOp
                        (
                            AeBinaryOpType.GreaterThan,
                            ">",
                            new AeIdentifier("ID"),
                            new AeConstant(4, DataType.String)
                        )
                    )
                }
            };

            //Act



            //Assert
            Assert.AreEqual(
                expected:
                $"VALIDATE\n" +
                $"	COLUMN [ColumnName]\n" +
                $"	AS ID > 4\n" +
                $"	SEVERITY ERROR;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// A field rule with a destination. With no IsWarning set, SEVERITY ERROR is printed and
        /// then gives its semicolon to INTO.
        /// </summary>
        [TestMethod]
        public void ValidateColumnWithOptionalDataset()
        {
            //Arrange
            AtlCommand command = new AtlDataQualityRuleField
            {
                RuleField = new AtlColumn("ColumnName"),
                ValidationRule = new AtlDataValidationRule
                {
                    RuleExpression = new AtlExpression
                    (
                        new AeBinaryOp
                        (
                            AeBinaryOpType.GreaterThan,
                            ">",
                            new AeIdentifier("ID"),
                            new AeConstant(4, DataType.String)
                        )
                    )
                },
                DestinationDataset = new AeIdentifier("DestDataset")
            };

            //Act



            //Assert
            Assert.AreEqual(
                expected:
                $"VALIDATE\n" +
                $"	COLUMN [ColumnName]\n" +
                $"	AS ID > 4\n" +
                $"	SEVERITY ERROR\n" +
                $"INTO [DestDataset];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Message and description on a column rule print after the default SEVERITY ERROR, in the
        /// same order as on the plain rule.
        /// </summary>
        [TestMethod]
        public void ValidateColumnWithMessageAndDescription()
        {
            //Arrange
            AtlCommand command = new AtlDataQualityRuleField
            {
                RuleField = new AtlColumn("ColumnName"),
                ValidationRule = new AtlDataValidationRule
                {
                    RuleExpression = new AtlExpression
                    (
                        new AeBinaryOp
                        (
                            AeBinaryOpType.GreaterThan,
                            ">",
                            new AeIdentifier("ID"),
                            new AeConstant(4, DataType.String)
                        )
                    ),
                    ErrorMessage = new AeConstant("Test Error Message", DataType.String),
                    Description = new AeConstant("Test Description", DataType.String)
                }
            };

            //Act



            //Assert
            Assert.AreEqual(
                expected:
                $"VALIDATE\n" +
                $"	COLUMN [ColumnName]\n" +
                $"	AS ID > 4\n" +
                $"	SEVERITY ERROR\n" +
                $"	MESSAGE \"Test Error Message\"\n" +
                "	DESCRIPTION \"Test Description\";\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Both constants are bare text, and the expected output quotes each of them after MESSAGE
        /// and DESCRIPTION.
        /// </summary>
        [TestMethod]
        public void ValidateColumnWithMessageAndDescriptionWithoutQuotationWrapping()
        {
            //Arrange
            AtlCommand command = new AtlDataQualityRuleField
            {
                RuleField = new AtlColumn("ColumnName"),
                ValidationRule = new AtlDataValidationRule
                {
                    RuleExpression = new AtlExpression
                    (
                        new AeBinaryOp
                        (
                            AeBinaryOpType.GreaterThan,
                            ">",
                            new AeIdentifier("ID"),
                            new AeConstant(4, DataType.String)
                        )
                    ),
                    ErrorMessage = new AeConstant("Test Error Message", DataType.String),
                    Description = new AeConstant("Test Description", DataType.String)
                }
            };

            //Act



            //Assert
            Assert.AreEqual(
                expected:
                $"VALIDATE\n" +
                $"	COLUMN [ColumnName]\n" +
                $"	AS ID > 4\n" +
                $"	SEVERITY ERROR\n" +
                $"	MESSAGE \"Test Error Message\"\n" +
                "	DESCRIPTION \"Test Description\";\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Description without a message: no MESSAGE line is expected, and DESCRIPTION follows
        /// SEVERITY WARNING directly.
        /// </summary>
        [TestMethod]
        public void ValidateColumnWarningWithDescription()
        {
            //Arrange
            AtlCommand command = new AtlDataQualityRuleField
            {
                RuleField = new AtlColumn("ColumnName"),
                ValidationRule = new AtlDataValidationRule
                {
                    RuleExpression = new AtlExpression
                    (
                        new AeBinaryOp
                        (
                            AeBinaryOpType.GreaterThan,
                            ">",
                            new AeIdentifier("ID"),
                            new AeConstant(4, DataType.String)
                        )
                    ),
                    Description = new AeConstant("Test Description", DataType.String),
                    IsWarning = true
                }
            };

            //Act



            //Assert
            Assert.AreEqual(
                expected:
                $"VALIDATE\n" +
                $"	COLUMN [ColumnName]\n" +
                $"	AS ID > 4\n" +
                $"	SEVERITY WARNING\n" +
                $"	DESCRIPTION \"Test Description\";\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        [TestMethod]
        public void AggregateWithOneFunction()
        {
            //Arrange
            AtlCommand command = new AtlAggregate
            (
                new AtlSelectedAggregateFunctionsOnColumns(
                    new AtlAggregateFunctionOnExpression[]
                    {
                        new AtlAggregateFunctionOnExpression( AggregateMapFunctionType.Count,
                            new AtlExpression(new AeIdentifier("ID")),
                            new AtlColumn("Column")
                        )
                    })
            );

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "AGGREGATE\n" +
                "	COUNT(ID) AS [Column];\n",
                actual: command.GenerateCode());
        }

        /// <summary>
        /// Functions print in array order as NAME(expression) AS [column]. Each line but the last
        /// ends with a comma.
        /// </summary>
        [TestMethod]
        public void AggregateWithTwoFunctions()
        {
            //Arrange
            AtlCommand command = new AtlAggregate
            (
                new AtlSelectedAggregateFunctionsOnColumns(
                    new AtlAggregateFunctionOnExpression[]
                    {
                        new AtlAggregateFunctionOnExpression
                        (
                            AggregateMapFunctionType.Count,
                            new AtlExpression(new AeIdentifier("ID")),
                            new AtlColumn("Column1")
                        ),
                        new AtlAggregateFunctionOnExpression
                        (
                            AggregateMapFunctionType.Max,
                            new AtlExpression(new AeIdentifier("ID")),
                            new AtlColumn("Column2")
                        )
                    })
            );

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "AGGREGATE\n" +
                "	COUNT(ID) AS [Column1],\n" +
                "	MAX(ID) AS [Column2];\n",
                actual: command.GenerateCode());
        }

        /// <summary>
        /// First prints as FIRST. The last function line gives its semicolon to the INTO line.
        /// </summary>
        [TestMethod]
        public void AggregateWithThreeFunctionsAndOptionalDataset()
        {
            //Arrange
            var command = new AtlAggregate
            (
                new AtlSelectedAggregateFunctionsOnColumns(
                    new AtlAggregateFunctionOnExpression[]
                    {
                        new AtlAggregateFunctionOnExpression
                        (
                            AggregateMapFunctionType.Count,
                            new AtlExpression(new AeIdentifier("ID")),
                            new AtlColumn("Column1")
                        ),
                        new AtlAggregateFunctionOnExpression
                        (
                            AggregateMapFunctionType.Max,
                            new AtlExpression(new AeIdentifier("ID")),
                            new AtlColumn("Column2")
                        ),
                        new AtlAggregateFunctionOnExpression
                        (
                            AggregateMapFunctionType.First,
                            new AtlExpression(new AeIdentifier("Name")),
                            new AtlColumn("Column3")
                        )
                    })
            );

            // Assigned after construction; the three function lines keep their order.
            command.DestinationDataset = new AeIdentifier("DestinationDataset");
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "AGGREGATE\n" +
                "	COUNT(ID) AS [Column1],\n" +
                "	MAX(ID) AS [Column2],\n" +
                "	FIRST(Name) AS [Column3]\n" +
                "INTO [DestinationDataset];\n",
                actual: command.GenerateCode());
        }
//---------------------------------------------
        [TestMethod]
        public void StackWithTwoColumns()
        {
            //Arrange
            var command = new AtlStack
            (
                columns: new List<AtlColumn>
                {
                    new AtlColumn("OutputColumnName1"),
                    new AtlColumn("OutputColumnName2")
                },
                valueGroups: new List<AtlValueGroup> {
                    new AtlValueGroup(
                            new List<AtlSelectedExpressions>
                            {
                                new AtlSelectedExpressions(
                                    new List<AtlExpression>
                                    {
                                        new AtlExpression(new AeConstant(10, DataType.String))
                                    }
                                )
                            }
                        ) })
            {
                // This nested initializer does not replace Columns or its Nodes list. It indexes
                // the list the constructor filled and sets DataType on the first column. Only that
                // column is expected to print TYPE STRING.
                Columns = { Nodes = { [0] = { DataType = new AtlDataType(DataType.String) } } }
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "STACK\n" +
                "	ON COLUMNS ([OutputColumnName1] TYPE STRING, [OutputColumnName2])\n" +
                "	VALUES (10);\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Stack of three columns with a destination.
        /// </summary>
        [TestMethod]
        public void StackWithThreeColumnsAndOptionalDestination()
        {
            //Arrange
            var command = new AtlStack
            (
                columns: new List<AtlColumn>
                {
                    new AtlColumn("OutputColumnName1"),
                    new AtlColumn("OutputColumnName2"),
                    new AtlColumn("OutputColumnName3")
                },
                valueGroups: new List<AtlValueGroup>
                {
                    new AtlValueGroup(
                        new List<AtlSelectedExpressions>
                        {
                            new AtlSelectedExpressions(
                                new List<AtlExpression>
                                { new AtlExpression(new AeConstant(10, DataType.String) ) }
                            )
                        }
                    ) })
            {
                // Index 1 targets the second column, so TYPE INTEGER is expected in the middle of
                // the list. The single value group prints as VALUES (10).
                DestinationDataset = new AeIdentifier("DestinationDataset"),
                Columns = { Nodes = { [1] = { DataType = new AtlDataType(DataType.Integer) } } }
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "STACK\n" +
                "	ON COLUMNS ([OutputColumnName1], [OutputColumnName2] TYPE INTEGER, [OutputColumnName3])\n" +
                "	VALUES (10)\n" +
                "INTO [DestinationDataset];\n",
                actual: command.GenerateCode());
        }
//---------------------------------------------
        [TestMethod]
        public void UnstackSequence()
        {
            //Arrange
            var command = new AtlUnstackSequence(new AeConstant(2, DataType.String));

            // Keys, Columns and Output already exist after construction, and the expected output
            // lists only the columns added here. Each list prints in parentheses.
            command.Keys.Nodes.Add(new AtlColumn("Key1"));
            // Columns supplies the INPUT list, printed after GROUP COUNT.
            command.Columns.Nodes.Add(new AtlColumn("ColumnName"));

            // Output columns form the OUTPUT list, the last clause before the semicolon.
            command.Output.Nodes.Add(new AtlColumn("ColumnName1"));
            // Index 0 is the column just added, so it prints as [ColumnName1] TYPE STRING.
            command.Output.Nodes[0].DataType = new AtlDataType(DataType.String);

            // The second output column is added before its type is set through index 1.
            command.Output.Nodes.Add(new AtlColumn("ColumnName2"));
            // DataType.Real prints as TYPE REAL after the second output name.
            command.Output.Nodes[1].DataType = new AtlDataType(DataType.Real);

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "UNSTACK\n" +
                "	KEY ([Key1])\n" +
                "	GROUP COUNT = 2\n" +
                "	INPUT ([ColumnName])\n" +
                "	OUTPUT ([ColumnName1] TYPE STRING, [ColumnName2] TYPE REAL);\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        [TestMethod]
        public void UnstackSequenceWithOptionalDestination()
        {
            //Arrange
            var command = new AtlUnstackSequence(new AeConstant(2, DataType.String))
            {
                DestinationDataset = new AeIdentifier("DestinationDataset"),
            };

            // Same key and input as the plain sequence case; only one output column is added.
            command.Keys.Nodes.Add(new AtlColumn("Key1"));
            // One input column gives INPUT ([ColumnName]).
            command.Columns.Nodes.Add(new AtlColumn("ColumnName"));

            // The single output column is the last entry before the INTO line.
            command.Output.Nodes.Add(new AtlColumn("ColumnName1"));
            // The typed output column prints TYPE STRING inside the parentheses, and the OUTPUT
            // line ends without a semicolon.
            command.Output.Nodes[0].DataType = new AtlDataType(DataType.String);

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "UNSTACK\n" +
                "	KEY ([Key1])\n" +
                "	GROUP COUNT = 2\n" +
                "	INPUT ([ColumnName])\n" +
                "	OUTPUT ([ColumnName1] TYPE STRING)\n" +
                "INTO [DestinationDataset];\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        [TestMethod]
        public void UnstackSequenceWithTwoKeysTwoInputsTwoOutputs()
        {
            //Arrange
            var command = new AtlUnstackSequence(new AeConstant(2, DataType.String));

            // Two keys share the KEY parentheses, separated by a comma and a space.
            command.Keys.Nodes.Add(new AtlColumn("Key1"));
            // Added second, so it prints second.
            command.Keys.Nodes.Add(new AtlColumn("Key2"));

            // The input names repeat the output names here; the two lists are separate and print
            // independently.
            command.Columns.Nodes.Add(new AtlColumn("ColumnName1"));
            // Added second, so it prints second in INPUT.
            command.Columns.Nodes.Add(new AtlColumn("ColumnName2"));

            // The first output column is left untyped and prints as a bare name.
            command.Output.Nodes.Add(new AtlColumn("ColumnName1"));
            command.Output.Nodes.Add(new AtlColumn("ColumnName2"));
            // Only index 1 gets a type, so TYPE INTEGER follows [ColumnName2] alone.
            command.Output.Nodes[1].DataType = new AtlDataType(DataType.Integer);

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "UNSTACK\n" +
                "	KEY ([Key1], [Key2])\n" +
                "	GROUP COUNT = 2\n" +
                "	INPUT ([ColumnName1], [ColumnName2])\n" +
                "	OUTPUT ([ColumnName1], [ColumnName2] TYPE INTEGER);\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        [TestMethod]
        public void UnstackPivot()
        {
            //Arrange
            AtlUnstackPivot command = new AtlUnstackPivot
            (
                new AtlColumn("PivotColumn"),
                new AtlConstant[]
                {
                    new AtlConstant(new  AeConstant("\"DriverValues\"", DataType.String) )
                }
            );

            // The driver constant already holds double quotes, and the next test passes the bare
            // word. Both expect the same quoted entry in DRIVER VALUES.
            command.Keys.Nodes.Add(new AtlColumn("Keys"));
            // Pivot unstacking prints PIVOT and DRIVER VALUES where the sequence form has GROUP
            // COUNT.
            command.Columns.Nodes.Add(new AtlColumn("ColumnName"));

            // Output columns are untyped here and print as bare names in parentheses.
            command.Output.Nodes.Add(new AtlColumn("ColumnName1"));
            // Added second, so it prints second in OUTPUT.
            command.Output.Nodes.Add(new AtlColumn("ColumnName2"));

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "UNSTACK\n" +
                "	KEY ([Keys])\n" +
                "	PIVOT [PivotColumn]\n" +
                "	DRIVER VALUES (\"DriverValues\")\n" +
                "	INPUT ([ColumnName])\n" +
                "	OUTPUT ([ColumnName1], [ColumnName2]);\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Bare driver text is expected to gain double quotes inside the DRIVER VALUES parentheses.
        /// </summary>
        [TestMethod]
        public void UnstackPivotWithoutQuotationWrapping()
        {
            //Arrange
            AtlUnstackPivot command = new AtlUnstackPivot
            (
                new AtlColumn("PivotColumn"),
                new AtlConstant[]
                {
                    new AtlConstant(new  AeConstant("DriverValues", DataType.String) )
                }
            );

            // Keys are added after construction, as in the quoted-driver test.
            command.Keys.Nodes.Add(new AtlColumn("Keys"));
            // The input list holds one column.
            command.Columns.Nodes.Add(new AtlColumn("ColumnName"));

            // Same two untyped output columns as the test above.
            command.Output.Nodes.Add(new AtlColumn("ColumnName1"));
            // Added second, so it prints second in OUTPUT.
            command.Output.Nodes.Add(new AtlColumn("ColumnName2"));

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "UNSTACK\n" +
                "	KEY ([Keys])\n" +
                "	PIVOT [PivotColumn]\n" +
                "	DRIVER VALUES (\"DriverValues\")\n" +
                "	INPUT ([ColumnName])\n" +
                "	OUTPUT ([ColumnName1], [ColumnName2]);\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Two driver values print quoted inside one pair of parentheses, separated by a comma and
        /// a space.
        /// </summary>
        [TestMethod]
        public void UnstackPivotWithOptionalDestination()
        {
            //Arrange
            var command = new AtlUnstackPivot
            (
                new AtlColumn("Pivot"),
                new AtlConstant[]
                {
                    new AtlConstant(new AeConstant("DriverValue1", DataType.String)),
                    new AtlConstant(new AeConstant("DriverValue2", DataType.String))
                }
            )
            {
                // The trailing comma in this initializer is allowed by C#. The destination prints
                // after OUTPUT.
                DestinationDataset = new AeIdentifier("DestinationDataset"),
            };

            // Two keys print in order inside KEY.
            command.Keys.Nodes.Add(new AtlColumn("Key1"));
            command.Keys.Nodes.Add(new AtlColumn("Key2"));

            // Two input columns print in order inside INPUT.
            command.Columns.Nodes.Add(new AtlColumn("ColumnName1"));
            command.Columns.Nodes.Add(new AtlColumn("ColumnName2"));

            // Output names match the inputs but belong to a separate list.
            command.Output.Nodes.Add(new AtlColumn("ColumnName1"));
            command.Output.Nodes.Add(new AtlColumn("ColumnName2"));
            // Only the second output is typed, so TYPE INTEGER appears just before the closing
            // parenthesis.
            command.Output.Nodes[1].DataType = new AtlDataType(DataType.Integer);

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "UNSTACK\n" +
                "	KEY ([Key1], [Key2])\n" +
                "	PIVOT [Pivot]\n" +
                "	DRIVER VALUES (\"DriverValue1\", \"DriverValue2\")\n" +
                "	INPUT ([ColumnName1], [ColumnName2])\n" +
                "	OUTPUT ([ColumnName1], [ColumnName2] TYPE INTEGER)\n" +
                "INTO [DestinationDataset];\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        [TestMethod]
        public void WriteExcelWithStartAddress()
        {
            //Arrange
            AtlCommand command = new AtlWriteToExcel
            {
                FileInfo = new AtlExcelFileInfo(new AtlExpression(new AeConstant("@\"StringLiteralFilePath\"", DataType.String)))
                {
                    // StartAddress is bare text and is expected in double quotes after START
                    // ADDRESS. The path constant already has @ and quotes and prints as is after
                    // EXCEL.
                    StartAddress = new AeConstant("StringLiteralAddress", DataType.String),
                }
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "WRITE\n" +
                $"	EXCEL @\"StringLiteralFilePath\"\n" +
                $"	START ADDRESS \"StringLiteralAddress\";\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Excel write with append, worksheet and start address.
        /// </summary>
        [TestMethod]
        public void WriteExcelWithAppendAndWorkSheetAndStartAddress()
        {
            //Arrange
            AtlCommand command = new AtlWriteToExcel
            {
                FileInfo = new AtlExcelFileInfo(new AtlExpression(new AeConstant("@\"StringLiteralFilePath\"", DataType.String)))
                {
                    // The worksheet expression holds its own quotes and prints unchanged. The
                    // expected order is EXCEL, APPEND, WORKSHEET, then START ADDRESS, which ends
                    // the statement.
                    StartAddress = new AeConstant("StringLiteralAddress", DataType.String),
                    Worksheet =    new AtlExpression( new AeConstant("\"StringLiteralWorksheet\"", DataType.String) ),
                    IsAppend = true
                }
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "WRITE\n" +
                $"	EXCEL @\"StringLiteralFilePath\"\n" +
                $"	APPEND\n" +
                $"	WORKSHEET \"StringLiteralWorksheet\"\n" +
                $"	START ADDRESS \"StringLiteralAddress\";\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Delimited write with append and both delimiters.
        /// </summary>
        [TestMethod]
        public void WriteDelimitedWithAppendAndColumnAndRow()
        {
            //Arrange
            AtlCommand command = new AtlWriteToDelimited
            {
                FileInfo = new AtlDelimitedFileInfo(new AtlExpression(new AeConstant("@\"StringLiteralFilePath\"", DataType.String)))
                {
                    // FileDelimiters takes the row delimiter first and the column delimiter
                    // second. Both bare texts are expected quoted on one DELIMITERS line after
                    // APPEND.
                    IsAppend = true,
                    FileDelimiters = new FileDelimiters(new AeConstant("rowDelimiter", DataType.String), new AeConstant("columnDelimiter", DataType.String))
                }
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "WRITE\n" +
                $"	DELIMITED @\"StringLiteralFilePath\"\n" +
                $"	APPEND\n" +
                $"	DELIMITERS ROW \"rowDelimiter\" COLUMN \"columnDelimiter\";\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        [TestMethod]
        public void WriteLogTypeErrorsAndLimit()
        {
            //Arrange
            AtlCommand command = new AtlWriteToRecordLevelLog
            {
                FileInfo = new AtlRecordLevelLogFileInfo(new AtlExpression(new AeConstant("@\"StringLiteralFilePath\"", DataType.String)))
                {
                    // Limit is the integer 5 held in a string-typed constant and prints bare. With
                    // no RecordLogType set, TYPE ERRORS is expected.
                    Limit = new AeConstant(5, DataType.String)
                }
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "WRITE\n" +
                $"	LOG @\"StringLiteralFilePath\"\n" +
                "	TYPE ERRORS\n" +
                $"	LIMIT 5;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Log write with error-and-warning type, a limit and a new file.
        /// </summary>
        [TestMethod]
        public void WriteLogTypeErrorsWarningsAndLimitAndNew()
        {
            //Arrange
            AtlCommand command = new AtlWriteToRecordLevelLog
            {
                FileInfo = new AtlRecordLevelLogFileInfo(new AtlExpression(new AeConstant("@\"StringLiteralFilePath\"", DataType.String)))
                {
                    // ErrorAndWarning prints as ERRORS AND WARNINGS. GenerateNewFile adds GENERATE
                    // NEW as the last clause, after LIMIT.
                    Limit = new AeConstant(5, DataType.String),
                    GenerateNewFile = true,
                    RecordLogType = LogType.ErrorAndWarning
                }
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "WRITE\n" +
                $"	LOG @\"StringLiteralFilePath\"\n" +
                "	TYPE ERRORS AND WARNINGS\n" +
                $"	LIMIT 5\n" +
                "	GENERATE NEW;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Log write of type All with a new file.
        /// </summary>
        [TestMethod]
        public void WriteLogTypeAllAndNew()
        {
            //Arrange
            AtlCommand command = new AtlWriteToRecordLevelLog
            {
                FileInfo = new AtlRecordLevelLogFileInfo(new AtlExpression(new AeConstant("@\"StringLiteralFilePath\"", DataType.String)))
                {
                    // No Limit is set, yet the expected output has LIMIT 1000, so the command
                    // prints that figure when none is given.
                    GenerateNewFile = true,
                    RecordLogType = LogType.All
                }
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "WRITE\n" +
                $"	LOG @\"StringLiteralFilePath\"\n" +
                "	TYPE ALL\n" +
                "	LIMIT 1000\n" +
                "	GENERATE NEW;\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Log write of warnings with a new file.
        /// </summary>
        [TestMethod]
        public void WriteLogTypeWarningsAndNew()
        {
            //Arrange
            AtlCommand command = new AtlWriteToRecordLevelLog
            {
                FileInfo = new AtlRecordLevelLogFileInfo(new AtlExpression(new AeConstant("@\"StringLiteralFilePath\"", DataType.String)))
                {
                    // LogType.Warning prints as TYPE WARNINGS, and the LIMIT 1000 line appears
                    // here as well.
                    GenerateNewFile = true,
                    RecordLogType = LogType.Warning
                }
            };

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "WRITE\n" +
                $"	LOG @\"StringLiteralFilePath\"\n" +
                "	TYPE WARNINGS\n" +
                "	LIMIT 1000\n" +
                "	GENERATE NEW;\n",
                actual: command.GenerateCode()
                );
        }
//---------------------------------------------
        [TestMethod]
        public void ReadSharedSource()
        {
            //Arrange
            AtlCommand command = new AtlReadFromSource(new AeIdentifier("SharedSourceName"));

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "READ\n" +
                "	SOURCE [SharedSourceName];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// A standalone read, not embedded, prints READ on its own line and ends with a semicolon
        /// or an INTO line.
        /// </summary>
        [TestMethod]
        public void ReadSharedSourceWithOptionalDataset()
        {
            //Arrange
            AtlReadFromSource command = new AtlReadFromSource(new AeIdentifier("SharedSourceName"));

            // The SOURCE line gives its semicolon to the INTO line.
            command.DestinationDataset = new AeIdentifier("DestinationDataset");
            //Act


            //Assert
            Assert.AreEqual(
                expected:
                    "READ\n" +
                    "	SOURCE [SharedSourceName]\n" +
                    "INTO [DestinationDataset];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Reads through an Excel file info, yet the expected clause keyword is FILE, followed by
        /// the unchanged path constant.
        /// </summary>
        [TestMethod]
        public void ReadFileWithOptionalDataset()
        {
            //Arrange
            var readCommand = new AtlReadFromFile(new AtlExcelFileInfo(new AtlExpression(new AeConstant("@\"StringLiteralFilePath\"", DataType.String))));
            // Set on the concrete read command before it is viewed as an AtlCommand.
            readCommand.DestinationDataset = new AeIdentifier("DestinationDataset");
            // The upcast does not change the output; GenerateCode is called through the base type.
            AtlCommand command = readCommand;

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                    "READ\n" +
                    "	FILE @\"StringLiteralFilePath\"\n" +
                    "INTO [DestinationDataset];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Standalone table read.
        /// </summary>
        [TestMethod]
        public void ReadTable()
        {
            //Arrange
            var connectionName = new AeIdentifier("SharedConnectionName");
            // Schema is created before the table name here but passed second to the constructor.
            var schema = new AeIdentifier("Schema");
            // The table name is the constructor's first argument and is printed after the schema.
            var tableName = new AeIdentifier("TableName");

            // Same argument order as in GetSource, giving TABLE [Schema].[TableName].
            var tableInfo = new AtlTableInfo(tableName, schema);

            // Without IsEmbedded set, the table read is expected as a full READ statement ending
            // in a semicolon.
            AtlCommand command = new AtlReadFromTable(connectionName, tableInfo);

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "READ\n" +
                "	CONNECTION [SharedConnectionName]\n" +
                "	TABLE [Schema].[TableName];\n",
                actual: command.GenerateCode()
                );
        }

        /// <summary>
        /// Standalone SQL read. No destination is set, so the SQL line ends the statement.
        /// </summary>
        [TestMethod]
        public void ReadTableWithSqlAndOptionalDataSet()
        {
            //Arrange
            var connectionName = new AeIdentifier("SharedConnectionName");
            // Same bare SQL constant as in GetSource; the expected SQL line wraps it in double
            // quotes.
            var sqlQuery = new AtlSqlQuery { SqlStatement = new AtlExpression(new AeConstant("SELECT CustomerID FROM Customers", DataType.String)) };

            // The connection prints on its own CONNECTION line before the SQL statement.
            AtlCommand command = new AtlReadFromQuery(connectionName, sqlQuery);

            //Act


            //Assert
            Assert.AreEqual(
                expected:
                "READ\n" +
                "	CONNECTION [SharedConnectionName]\n" +
                "	SQL \"SELECT CustomerID FROM Customers\";\n",
                actual: command.GenerateCode()
                );
        }

    }
