/*
 * Unit tests for PropertyModificationApplier, which sets a property on a dataflow action object
 * given a property path and a new value. Each test builds one action (file, email, run-program,
 * sort or relational join), calls ApplyModification one or more times, then reads the properties
 * back. Paths are built with PropertyPath.Of from a lambda, optionally followed by a nested member
 * name, while the failure tests pass raw strings. The negative cases expect ArgumentException for
 * an unknown path or a value of the wrong type, and ArgumentNullException for a null target.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Lib.Serializers;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Workflow;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.DataTransfer.ObjectManipulation
{
    [TestClass]
    public class PropertyModificationApplierTests
    {
        /// <summary>
        /// Recreated before every test by Initialize, so no test sees state left by another.
        /// </summary>
        private PropertyModificationApplier _applier;

        [TestInitialize]
        public void Initialize()
        {
            _applier = new PropertyModificationApplier();
        }

        /// <summary>
        /// Covers an enum, a nested member and a bool on one file action. Each value changes from
        /// its arranged starting value, so a call that did nothing would fail the asserts.
        /// </summary>
        [TestMethod]
        public void ApplyModification_FileSystemAction_ModifiesProperties()
        {
            // Arrange
            var fileAction = new DataflowItemDataFile
            {
                Name = "TestFileAction",
                FileTaskType = FileTaskType.FileCopy,
                SourcePath = new FilePath { Path = "C:\\source.txt" },
                DestinationPath = new FilePath { Path = "C:\\dest.txt" },
                OverwriteDestination = false
            };

            // Act
            _applier.ApplyModification(fileAction, PropertyPath.Of<DataflowItemDataFile, FileTaskType>(fileAction, f=>f.FileTaskType), FileTaskType.FileMove);
            // The trailing nameof argument extends the path one level, from SourcePath into its
            // Path member, and the assert reads that nested value back.
            _applier.ApplyModification(fileAction, PropertyPath.Of<DataflowItemDataFile,FilePath>(fileAction, f => f.SourcePath, nameof(FilePath.Path)), @"D:\new_source.txt");
            _applier.ApplyModification(fileAction, PropertyPath.Of<DataflowItemDataFile,bool>(fileAction, f => f.OverwriteDestination), true);

            // Assert
            Assert.AreEqual(FileTaskType.FileMove, fileAction.FileTaskType);
            Assert.AreEqual(@"D:\new_source.txt", fileAction.SourcePath.Path);
            Assert.IsTrue(fileAction.OverwriteDestination);
        }

        /// <summary>
        /// Only From, Subject and IsBodyHtml are changed. To and Body keep their arranged values
        /// and are not checked.
        /// </summary>
        [TestMethod]
        public void ApplyModification_SendEmailAction_ModifiesProperties()
        {
            // Arrange
            var emailAction = new DataflowItemDataSendEmail
            {
                Name = "TestEmailAction",
                From = "sender@test.com",
                To = "recipient@test.com",
                Subject = "Test Subject",
                Body = "Test Body",
                IsBodyHtml = false
            };

            // Act
            _applier.ApplyModification(emailAction, PropertyPath.Of<DataflowItemDataSendEmail,string>(emailAction, e => e.From), "new_sender@test.com");
            _applier.ApplyModification(emailAction, PropertyPath.Of<DataflowItemDataSendEmail,string>(emailAction, e => e.Subject), "New Subject");
            _applier.ApplyModification(emailAction, PropertyPath.Of<DataflowItemDataSendEmail,bool>(emailAction, e => e.IsBodyHtml), true);

            // Assert
            Assert.AreEqual("new_sender@test.com", emailAction.From);
            Assert.AreEqual("New Subject", emailAction.Subject);
            Assert.IsTrue(emailAction.IsBodyHtml);
        }

        /// <summary>
        /// Exercises string, bool and int properties. Timeout goes from 30 to 60, so a change that
        /// was not applied would leave 30 and fail the assert.
        /// </summary>
        [TestMethod]
        public void ApplyModification_RunProgramAction_ModifiesProperties()
        {
            // Arrange
            var programAction = new DataflowItemDataRunProgram
            {
                Name = "TestProgramAction",
                ProgramName = new FilePath { Path = "C:\\program.exe" },
                Parameters = "param1 param2",
                WaitForJobToFinish = true,
                Timeout = 30
            };

            // Act
            _applier.ApplyModification(programAction, PropertyPath.Of<DataflowItemDataRunProgram,string>(programAction, p => p.Parameters), "new_param1 new_param2");
            _applier.ApplyModification(programAction, PropertyPath.Of<DataflowItemDataRunProgram, bool>(programAction, p => p.WaitForJobToFinish), false);
            _applier.ApplyModification(programAction, PropertyPath.Of<DataflowItemDataRunProgram, int>(programAction, p => p.Timeout), 60);

            // Assert
            Assert.AreEqual("new_param1 new_param2", programAction.Parameters);
            Assert.IsFalse(programAction.WaitForJobToFinish);
            Assert.AreEqual(60, programAction.Timeout);
        }

        /// <summary>
        /// A plain string is passed as the path here, unlike the PropertyPath values elsewhere. A
        /// name that matches no property must raise ArgumentException.
        /// </summary>
        [TestMethod]
        [ExpectedException(typeof(ArgumentException))]
        public void ApplyModification_InvalidPropertyPath_ThrowsArgumentException()
        {
            // Arrange
            var fileAction = new DataflowItemDataFile
            {
                Name = "TestFileAction"
            };

            // Act
            _applier.ApplyModification(fileAction, "NonExistentProperty", "value");
        }

        /// <summary>
        /// With a null target the call must throw ArgumentNullException, whatever the path and
        /// value are.
        /// </summary>
        [TestMethod]
        [ExpectedException(typeof(ArgumentNullException))]
        public void ApplyModification_NullTarget_ThrowsArgumentNullException()
        {
            // Act
            _applier.ApplyModification(null, "Property", "value");
        }

        /// <summary>
        /// The path resolves to the FileTaskType enum, but the value is a string, and the call is
        /// expected to reject it with ArgumentException.
        /// </summary>
        [TestMethod]
        [ExpectedException(typeof(ArgumentException))]
        public void ApplyModification_InvalidValueType_ThrowsArgumentException()
        {
            // Arrange
            var fileAction = new DataflowItemDataFile
            {
                Name = "TestFileAction"
            };

            // Act
            _applier.ApplyModification(fileAction, PropertyPath.Of<DataflowItemDataFile,FileTaskType>(fileAction, f=>f.FileTaskType), "InvalidValue");
        }

        /// <summary>
        /// Each of the three bool flags is flipped to the opposite of its arranged value through
        /// the applier.
        /// </summary>
        [TestMethod]
        public void ApplyModification_SortAction_ModifiesSortKeys()
        {
            // Arrange
            var sortAction = new DataflowItemDataSort
            {
                Name = "TestSortAction",
                IsCaseSensitive = true,
                IsNullHighest = false,
                DistinctValuesOnly = false
            };
            sortAction.SortKeys.Add(new SortKey { FieldName = "FirstName", SortOrder = SortOrder.Ascending });
            sortAction.SortKeys.Add(new SortKey { FieldName = "LastName", SortOrder = SortOrder.Descending });

            // Act
            _applier.ApplyModification(sortAction, PropertyPath.Of<DataflowItemDataSort,bool>(sortAction, s => s.IsCaseSensitive), false);
            _applier.ApplyModification(sortAction, PropertyPath.Of<DataflowItemDataSort, bool>(sortAction, s => s.IsNullHighest), true);
            _applier.ApplyModification(sortAction, PropertyPath.Of<DataflowItemDataSort, bool>(sortAction, s => s.DistinctValuesOnly), true);

            // The sort keys are replaced by direct list edits, not through the applier. The
            // SortKeys asserts therefore check that the list holds the two new keys in insertion
            // order after the flag changes.
            sortAction.SortKeys.Clear();
            sortAction.SortKeys.Add(new SortKey { FieldName = "Age", SortOrder = SortOrder.Ascending });
            sortAction.SortKeys.Add(new SortKey { FieldName = "Salary", SortOrder = SortOrder.Descending });

            // Assert
            Assert.IsFalse(sortAction.IsCaseSensitive);
            Assert.IsTrue(sortAction.IsNullHighest);
            Assert.IsTrue(sortAction.DistinctValuesOnly);
            Assert.AreEqual(2, sortAction.SortKeys.Count);
            Assert.AreEqual("Age", sortAction.SortKeys[0].FieldName);
            Assert.AreEqual(SortOrder.Ascending, sortAction.SortKeys[0].SortOrder);
            Assert.AreEqual("Salary", sortAction.SortKeys[1].FieldName);
            Assert.AreEqual(SortOrder.Descending, sortAction.SortKeys[1].SortOrder);
        }

        [TestMethod]
        public void ApplyModification_RelationalJoin_ModifiesJoinType()
        {
            // Arrange
            var joinAction = new DataflowItemDataRelationalJoin()
            {
                Name = "TestJoinAction",
                JoinType = RelationalJoinType.Inner,
                SortLeftInput = true,
                SortRightInput = true,
            };

            // The join key is never modified. The last three asserts check that it is still the
            // single CustomerId pair after the join type and sort flags change.
            joinAction.JoinKeys.Add(new JoinMergeKey() { LeftKey = "CustomerId", RightKey = "CustomerId" });

            // Act
            _applier.ApplyModification(joinAction, PropertyPath.Of<DataflowItemDataRelationalJoin,RelationalJoinType>(joinAction, j => j.JoinType), RelationalJoinType.LeftOuter);
            _applier.ApplyModification(joinAction, PropertyPath.Of<DataflowItemDataRelationalJoin, bool>(joinAction, j => j.SortLeftInput), false);
            _applier.ApplyModification(joinAction, PropertyPath.Of<DataflowItemDataRelationalJoin, bool>(joinAction, j => j.SortRightInput), false);

            // Assert
            Assert.AreEqual(RelationalJoinType.LeftOuter, joinAction.JoinType);
            Assert.IsFalse(joinAction.SortLeftInput);
            Assert.IsFalse(joinAction.SortRightInput);
            Assert.AreEqual(1, joinAction.JoinKeys.Count);
            Assert.AreEqual("CustomerId", joinAction.JoinKeys[0].LeftKey);
            Assert.AreEqual("CustomerId", joinAction.JoinKeys[0].RightKey);
        }
    }
}
