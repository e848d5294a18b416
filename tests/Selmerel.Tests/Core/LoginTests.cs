using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Login;

namespace Selmerel.Tests.Core;

[TestClass]
public class LoginTests
{
    private string _dir;
    private DatabaseInfo _dbInfo;

    [TestInitialize]
    public void CreateRepositoryWithAUser()
    {
        _dir = Directory.CreateTempSubdirectory("selmerel-login-").FullName;
        _dbInfo = SqliteRepository.Create(_dir);
        SqliteRepository.AddObject(_dbInfo, "AppUser",
            ("UserLogin", DataType.String), ("UserPassword", DataType.String), ("UTCOffset", DataType.Real),
            ("TimeZone", DataType.String), ("IsActive", DataType.Integer), ("IsLocked", DataType.Integer),
            ("IsAdministrator", DataType.Integer), ("IsAdminUser", DataType.Integer), ("UserLanguage", DataType.String),
            ("RoleCd", DataType.String), ("IsPasswordChangeRequired", DataType.Integer));
        new AppUserPersister().Save(new AppUser { UserLogin = "ann", Password = "secret1", ConfirmPassword = "secret1", Name = "Ann", IsActive = true });
        JaldaLinContext.UserContext.PriorAttempts = 0;
        JaldaLinContext.UserContext.LogonStatus = LogonStatus.NotLoggedIn;
    }

    [TestCleanup]
    public void DeleteDirectory() => Directory.Delete(_dir, true);

    [TestMethod]
    public void AUserIsLockedOutAfterTheAllowedNumberOfFailedAttempts()
    {
        var context = JaldaLinContext.UserContext;
        var logon = new UserLogon();

        for (var i = 0; i < context.MaxAttempts; i++)
            Assert.IsFalse(logon.AttemptLogon("ann", "wrong-password", _dbInfo));

        Assert.AreEqual(LogonStatus.LockedOut, context.LogonStatus);
        Assert.IsTrue(new AppUserPersister().Load("ann").IsLocked);
        Assert.ThrowsException<LoginException>(() => logon.AttemptLogon("ann", "secret1", _dbInfo));
    }

    [TestMethod]
    public void AnUnknownUserIsRefusedWithLoginException()
    {
        Assert.ThrowsException<LoginException>(() => new UserLogon().AttemptLogon("bob", "secret1", _dbInfo));
        Assert.AreEqual(0, JaldaLinContext.UserContext.PriorAttempts);
    }
}
