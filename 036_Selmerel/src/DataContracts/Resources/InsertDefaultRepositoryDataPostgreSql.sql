-- PostgreSQL. The default rows of a tenant repository: one cluster settings row holding the defaults of
-- ClusterSettings, and the built-in super-user role ROOT that the default admin user holds (UserProcessingUtility.RootRole),
-- each written only when the repository has none yet. <repo_db_schema> is replaced by the
-- schema before the script runs. A line holding only GO ends one command.
INSERT INTO "<repo_db_schema>"."ClusterSettings"
    ("Name", "IsInstrumentationOn", "PauseAllServers", "SendErrorInfoToSelmerel", "PurgeJobInfoAfter",
     "PurgeEventInfoAfter", "PurgeRestRequestInfoAfter", "AllowAllUsers", "ClientAndServersShareTheSameFileSystem",
     "CreateDtTm", "UpdateDtTm")
SELECT '', FALSE, FALSE, TRUE, 7, 7, 60, TRUE, TRUE,
       CURRENT_TIMESTAMP AT TIME ZONE 'UTC', CURRENT_TIMESTAMP AT TIME ZONE 'UTC'
WHERE NOT EXISTS (SELECT 1 FROM "<repo_db_schema>"."ClusterSettings");
GO
INSERT INTO "<repo_db_schema>"."Role"
    ("Name", "RoleType", "IsSuperUser", "IsEntityAdmin", "IsActive", "CreateDtTm", "UpdateDtTm")
SELECT 'ROOT', 'BuiltIn', TRUE, TRUE, TRUE,
       CURRENT_TIMESTAMP AT TIME ZONE 'UTC', CURRENT_TIMESTAMP AT TIME ZONE 'UTC'
WHERE NOT EXISTS (SELECT 1 FROM "<repo_db_schema>"."Role" WHERE "Name" = 'ROOT');
GO
