/*
 * Tests each suite type a JSON test case can name: REGISTRY, SERVICESTATUS, TOMCATVERSION,
 * FILEAUTHORITY, TCNATIVE, EXTERNALTESTPROGRAM, DATABASEVALIDATION and DATABASE. Each test
 * prepares a folder and, where needed, registry values, files or helper processes. It then runs
 * the cases through Harness.Run with a LogLines collector and, for the database suites, a user and
 * password, and checks the log lines and the Vertification lists. In the registry and
 * external-program tests, failing non-mandatory cases appear only in the log, never in FailList.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Microsoft.Win32;
using Xunit;

namespace InstallVerification.Tests
{
    public class SuiteTests
    {
        /// <summary>
        /// Registry key whose bComplete value the DATABASE tests set to "1" before running that
        /// suite.
        /// </summary>
        const string DatabaseFlagKey = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Quavilor\\MagicInfo-i\\Server\\Premium";

        [Fact]
        public void RegistrySuiteComparesValuesWithTheirExpectedResults()
        {
            // The config holds '#' and '!' comment lines and a key written with " : " as
            // separator. $ConfigVersion below is expected to resolve to its 9.0.1.
            Harness.NewFolder("# comment\n! comment\nwsrm.premiumVersion : server-9.0.1\n");
            Registry.SetValue(Harness.RegKey, "Version", "9.0.1");
            Registry.SetValue(Harness.RegKey, "Edition", "Premium");
            LogLines log = new LogLines();

            // Version matches through $ConfigVersion and Edition through the '|' split list, so
            // both land in InfoList. Exact is mandatory and does not match. Optional and Unset
            // read an absent value and only write to the log.
            Vertification v = Harness.Run(Harness.Json("REGISTRY",
                new { Name = "Version", RegKey = Harness.RegKey, RegName = "Version", ExpectedResult = "$ConfigVersion" },
                new { Name = "Edition", RegKey = Harness.RegKey, RegName = "Edition", ExpectedResult = "Standard|Premium", ExpectedResultSplitChar = "|" },
                new { Name = "Exact", Mandatory = true, RegKey = Harness.RegKey, RegName = "Edition", ExpectedResult = "Standard" },
                new { Name = "Optional", RegKey = Harness.RegKey, RegName = "Missing", ExpectedResult = "" },
                new { Name = "Unset", RegKey = Harness.RegKey, RegName = "Missing", ExpectedResult = "$ConfigVersion" }), log);

            Assert.Contains("Version : 9.0.1", v.InfoList);
            Assert.Contains("Edition : Premium", v.InfoList);
            Assert.Contains("[FAIL] Registry Not Found : Missing", log.Lines);
            Assert.Contains("[FAIL] Check MagicInfo Version. Registry = , config.properties = 9.0.1", log.Lines);
            // Fail items read "[FAIL] <check> : <message>\r\n<To Do>\r\n<FailComment>", with an
            // empty tail when the case has no FailComment.
            Assert.Equal(new[] { "[FAIL] Registry Check : Registry Not Found : " + Harness.RegKey + "\\Edition\r\n<To Do>\r\n" }, v.FailList);
            Assert.False(v.TotalResult);
        }

        [Fact]
        public void ServiceStatusSuiteComparesTheStatusWithTheExpectedOne()
        {
            Harness.NewFolder();
            LogLines log = new LogLines();
            Vertification v;

            // A "sleep 60" process is started so a process named sleep is running during the run.
            // It is killed inside the using block so it does not outlive the test.
            using (Process service = Process.Start("sleep", "60"))
            {
                v = Harness.Run(Harness.Json("SERVICESTATUS",
                    new { Name = "Runs", Mandatory = true, ServiceName = "sleep", ExpectedResult = "running" },
                    new { Name = "Stopped", Mandatory = true, ServiceName = "iv-no-such-service", ExpectedResult = "Running", FailComment = "Start it." }), log);
                service.Kill();
            }

            // Expected "running" passes against status "Running", so the comparison ignores case.
            // The unknown service is reported as Stopped.
            Assert.Contains("[PASS] Service Name = sleep, Expected Result = running, Current Status = Running", log.Lines);
            Assert.Equal(new[] { "[FAIL] Service Status Check : Service Name is iv-no-such-service. Current status is Stopped. Expected status is Running\r\n<To Do>\r\nStart it." }, v.FailList);
        }

        [Fact]
        public void TomcatVersionSuiteLooksForTheExpectedExecutable()
        {
            string dir = Harness.NewFolder();
            Directory.CreateDirectory(dir + "/tomcat/bin");
            // Only tomcat9.exe exists, and the expected list "8, 9" is reported in InfoList. The
            // /none path has no such file and gives the single fail item.
            File.WriteAllText(dir + "/tomcat/bin/tomcat9.exe", "");
            LogLines log = new LogLines();

            Vertification v = Harness.Run(Harness.Json("TOMCATVERSION",
                new { Name = "Tomcat", Mandatory = true, TomcatPath = dir + "/tomcat", ExpectedResult = "8, 9" },
                new { Name = "Nowhere", Mandatory = true, TomcatPath = dir + "/none", ExpectedResult = "9" }), log);

            Assert.Contains("Tomcat : 8, 9", v.InfoList);
            Assert.Contains("[FAIL] Can't get Tomcat version.", log.Lines);
            Assert.Single(v.FailList);
            Assert.StartsWith("[FAIL] Tomcat Version Check : Can't get Tomcat version.", v.FailList[0]);
        }

        [Fact]
        public void FileAuthoritySuiteChecksFilesAndFoldersAreWritable()
        {
            string dir = Harness.NewFolder();
            LogLines log = new LogLines();

            // File checks FilePath joined to FileName with a backslash. Folder omits FileName and
            // checks the directory itself. Missing names a file that was never created.
            Vertification v = Harness.Run(Harness.Json("FILEAUTHORITY",
                new { Name = "File", Mandatory = true, FilePath = dir + "/conf", FileName = "config.properties", ExpectedResult = true },
                new { Name = "Folder", Mandatory = true, FilePath = dir + "/conf", ExpectedResult = true },
                new { Name = "Missing", Mandatory = true, FilePath = dir, FileName = "none.txt", ExpectedResult = true, FailComment = "Create it." }), log);

            Assert.Contains("[PASS] File Writable Test (" + dir + "/conf\\config.properties)", log.Lines);
            Assert.Contains("[PASS] Directory Writable Test (" + dir + "/conf)", log.Lines);
            // The directory check must leave the folder in place.
            Assert.True(Directory.Exists(dir + "/conf"));
            Assert.Equal(new[] { "[FAIL] File Writable Test : There is no writable \"" + dir + "\\none.txt\"\r\n<To Do>\r\nCreate it." }, v.FailList);
        }

        [Fact]
        public void TcNativeSuiteComparesTheSizesOfBothCopies()
        {
            string dir = Harness.NewFolder();
            // InstallPath is the base folder, and FilePathBin and FilePathTomcat are appended to
            // it.
            Registry.SetValue(Harness.RegKey, "InstallPath", dir);
            // bin.dll and same.dll are both 5 bytes, so Same passes. other.dll is 3 bytes and
            // fails the size check, and none.dll is never written.
            File.WriteAllText(dir + "/bin.dll", "12345");
            File.WriteAllText(dir + "/same.dll", "abcde");
            File.WriteAllText(dir + "/other.dll", "abc");
            LogLines log = new LogLines();

            Vertification v = Harness.Run(Harness.Json("TCNATIVE",
                new { Name = "Same", Mandatory = true, RegKey = Harness.RegKey, RegName = "InstallPath", FilePathBin = "/bin.dll", FilePathTomcat = "/same.dll" },
                new { Name = "Other", Mandatory = true, RegKey = Harness.RegKey, RegName = "InstallPath", FilePathBin = "/bin.dll", FilePathTomcat = "/other.dll" },
                new { Name = "Missing", Mandatory = true, RegKey = Harness.RegKey, RegName = "InstallPath", FilePathBin = "/bin.dll", FilePathTomcat = "/none.dll" }), log);

            Assert.Contains("[PASS] TC Native Test", log.Lines);
            Assert.Equal(2, v.FailList.Length);
            Assert.StartsWith("[FAIL] TC Native Test Test : File size equal check", v.FailList[0]);
            Assert.StartsWith("[FAIL] TcNative Check : Can't get TC Native files.", v.FailList[1]);
        }

        [Fact]
        public void ExternalTestProgramSuiteFailsOnlyMandatoryCasesThatDoNotExitWithZero()
        {
            Harness.NewFolder();
            LogLines log = new LogLines();

            // The first case's stdout "checked\n" is expected as its own log line. Optional exits
            // with 2 and only logs Program Error. Required runs /bin/false and is the one fail
            // item, labelled Database Validation.
            Vertification v = Harness.Run(Harness.Json("EXTERNALTESTPROGRAM",
                new { Name = "Passes", Mandatory = true, ProgramPath = "/bin/sh", Arguments = "-c \"echo checked\"" },
                new { Name = "Optional", ProgramPath = "/bin/sh", Arguments = "-c \"exit 2\"" },
                new { Name = "Required", Mandatory = true, ProgramPath = "/bin/false", FailComment = "Fix it." }), log);

            Assert.Contains("checked\n", log.Lines);
            Assert.Contains("[PASS] Passes", log.Lines);
            Assert.Contains("[FAIL] Program Error.", log.Lines);
            Assert.Equal(new[] { "[FAIL] Database Validation : Test Failed. Name: Required\r\n<To Do>\r\nFix it." }, v.FailList);
        }

        [Fact]
        public void DatabaseValidationSuiteHandsTheCredentialsToEachProgram()
        {
            Harness.NewFolder();
            // The script prints its argument count and first three arguments, exposing exactly
            // what the suite passes to the program.
            string program = Harness.Script("validate", "echo \"$# [$1] [$2] [$3]\"");
            LogLines log = new LogLines();

            // Arguments "ignored" is expected to be replaced. The program receives -c, the user
            // and the password as three arguments, with the quote and space in the password
            // intact.
            Vertification v = Harness.Run(Harness.Json("DATABASEVALIDATION",
                new { Name = "Schema Check", Mandatory = true, ProgramPath = program, Arguments = "ignored" },
                new { Name = "Database Firmware Check", Mandatory = true, ProgramPath = program }), log, "ivtest", "p\"w d");

            Assert.Contains("3 [-c] [ivtest] [p\"w d]\n", log.Lines);
            // Database Firmware Check is expected to write no bracketed header to the log, while
            // the run still passes overall.
            Assert.DoesNotContain("[Database Firmware Check]", log.Lines);
            Assert.True(v.TotalResult);
        }

        [Fact]
        public void DatabaseSuiteConnectsToPostgreSQLAndChecksItsVersion()
        {
            Harness.NewFolder();
            Registry.SetValue(DatabaseFlagKey, "bComplete", "1");
            LogLines log = new LogLines();
            LogLines badLog = new LogLines();

            // The right password is expected to connect and report a version starting "PostgreSQL
            // 1". The wrong one gives exactly one connect fail item.
            Vertification v = Harness.Run(Harness.Json("DATABASE"), log, "ivtest", "ivtest");
            Vertification bad = Harness.Run(Harness.Json("DATABASE"), badLog, "ivtest", "wrong");

            Assert.Contains("[PASS] DB Connect Test", log.Lines);
            Assert.Contains(v.InfoList, i => i.StartsWith("Database  : PostgreSQL 1"));
            Assert.True(v.TotalResult);
            Assert.Contains("[FAIL] DB Connect Check", badLog.Lines);
            Assert.StartsWith("[FAIL] Database Connect Check : DB Connect failed.", Assert.Single(bad.FailList));
        }

        [Fact]
        public void DatabaseSuiteConnectsToSqlServer()
        {
            // Binding port 0 lets the OS pick a free loopback port. The listener is stopped so the
            // stub server can bind that same port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // The jdbc:sqlserver URL in the config points the DATABASE suite at that port and
            // database iv.
            Harness.NewFolder("wsrm.premiumVersion=9.0\nwsrm.url=jdbc:sqlserver://localhost:" + port + ";databaseName=iv\n");
            Registry.SetValue(DatabaseFlagKey, "bComplete", "1");
            LogLines log = new LogLines();
            LogLines badLog = new LogLines();
            Vertification v, bad;

            // The stub runs under mono with the port, user sa and a password containing a
            // semicolon. Its stdout is redirected so the test can wait on it.
            using (Process server = Process.Start(new ProcessStartInfo("mono", "\"" + typeof(SqlServerStub.Program).Assembly.Location + "\" " + port + " sa Secret;1") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                // ReadLine blocks until the stub writes its first line, so the runs begin only
                // after that.
                server.StandardOutput.ReadLine();
                v = Harness.Run(Harness.Json("DATABASE"), log, "sa", "Secret;1");
                bad = Harness.Run(Harness.Json("DATABASE"), badLog, "sa", "wrong");
                server.Kill();
            }

            Assert.Contains("[PASS] DB Connect Test", log.Lines);
            // After the first info item, the only entry expected is "Database :  : MSSQL".
            Assert.Equal(new[] { "Database :  : MSSQL" }, v.InfoList.Skip(1));
            Assert.Contains("[FAIL] DB Connect Check", badLog.Lines);
            // The server's login error text is expected to be copied into the log.
            Assert.Contains(badLog.Lines, l => l.StartsWith("Login failed for user 'sa'."));
            Assert.StartsWith("[FAIL] Database Connect Check : DB Connect failed.", Assert.Single(bad.FailList));
        }

        [Fact]
        public void DatabaseSuiteRefusesAnUnknownDatabaseUrl()
        {
            Harness.NewFolder("wsrm.premiumVersion=9.0\nwsrm.url=jdbc:oracle:thin:@localhost:1521:iv\n");
            Registry.SetValue(DatabaseFlagKey, "bComplete", "1");

            // An Oracle jdbc URL makes Run throw ArgumentException, and its message is expected to
            // quote the URL.
            System.ArgumentException e = Assert.Throws<System.ArgumentException>(() => Harness.Run(Harness.Json("DATABASE"), new LogLines()));

            Assert.Contains("jdbc:oracle:thin:@localhost:1521:iv", e.Message);
        }
    }
}
