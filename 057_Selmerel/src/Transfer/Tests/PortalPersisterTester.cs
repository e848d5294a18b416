/*
 * Runs the same generic DbPersisterTester round for six portal types, pairing each entity type
 * with a new instance of its persister and calling RunTest. Before every test, SetDbInfo turns off
 * the license picker, installs a server DB provider manager and sets the server database to
 * DbInfo. As a result, each tester runs against that SQL Server instance with Windows
 * authentication.
 */
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Persistence;
using Selmerel.Serialization;
using Selmerel.TransactionalService;
using Selmerel.TransactionalService.Common;
using Selmerel.TransactionalService.Persisters;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Rebex.Net;

namespace Selmerel.Transfer.Tests
{
    [TestClass]
    public class PortalPersisterTester
    {
        [TestMethod]
        public void AUser()
        {
            var tester = new DbPersisterTester<AUser>(new UserPersister());

            tester.RunTest();
        }

        [TestMethod]
        public void BusinesEntity()
        {
            var tester = new DbPersisterTester<BusinessEntity>(new EntityPersister());

            tester.RunTest();
        }

        [TestMethod]
        public void TargetFlow()
        {
            var tester = new DbPersisterTester<TargetFlow>(new TargetFlowPersister());

            tester.RunTest();
        }

        [TestMethod]
        public void Submission()
        {
            var tester = new DbPersisterTester<Submission>(new SubmissionPersister());

            tester.RunTest();
        }

        [TestMethod]
        public void SubmissionAction()
        {
            var tester = new DbPersisterTester<SubmissionAction>(new SubmissionActionPersister());

            tester.RunTest();
        }

        [TestMethod]
        public void Mapping()
        {
            var tester = new DbPersisterTester<Core.Mapping>(new MappingPersister());

            tester.RunTest();
        }

        /// <summary>
        /// Virtual so a subclass can point the same tests at another database; a new DatabaseInfo
        /// is built on each get.
        /// </summary>
        protected virtual DatabaseInfo DbInfo
        {
            get
            {
                return new DatabaseInfo("lorlavia", "mapping", ".\\sqlexpress2k14")
                                {
                                    DataProvider = DataProviderType.SqlServer,
                                    UseWindowsAuthentication = true,
                                };
            }
        }

        /// <summary>
        /// TestInitialize runs this before each test method, so the shared context is set again for
        /// every test.
        /// </summary>
        [TestInitialize]
        public void SetDbInfo()
        {
            JaldaLinContext.LicenseManager.AllowLicensePicker = false;
            JaldaLinContext.DbProviders = new DbProviderManagerServer() ;
            JaldaLinContext.ServerDbInfo = DbInfo;
        }
    }
}
