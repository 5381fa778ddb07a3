/*
 * Drives the program through failure paths. The first test runs the whole window through
 * Harness.Start and checks exit codes and screen text. The others feed one-category JSON to
 * Harness.Run and compare Vertification.FailList or the log lines. Each test begins with
 * Harness.NewFolder, which sets a fresh current folder holding the conf/config.properties the run
 * sees.
 */
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace InstallVerification.Tests
{
    public class FailPathTests
    {
        [Fact]
        public void AnUnreadableJsonFileOrAWrongArgumentCountEndsOnTheFailScreen()
        {
            string dir = Harness.NewFolder();
            string log = null, label = null;

            int unreadable = Harness.Start(new[] { dir + "/none.json", dir }, form =>
            {
                log = Harness.Text(form, "textBoxLog");
                label = Harness.Text(form, "labelStatus");
            });
            int wrongCount = Harness.Start(new[] { "only-one" }, form => { });

            // A JSON path that does not exist ends with exit code 2 on the fail screen; one
            // argument instead of two ends with 3.
            Assert.Equal(2, unreadable);
            Assert.Contains("[FAIL]", log);
            Assert.StartsWith("Status Checking Process shows fail item(s).", label);
            Assert.Equal(3, wrongCount);
        }

        [Fact]
        public void ConfigVersionWithoutTheKeyInConfigPropertiesFailsTheCase()
        {
            // These properties leave out the wsrm.premiumVersion line that Harness.Properties
            // carries, so the expected "$ConfigVersion" finds no data.
            Harness.NewFolder("wsrm.url=jdbc:postgresql://localhost/ivtest\n");
            Registry.SetValue(Harness.RegKey, "Version", "9.0.1");
            LogLines log = new LogLines();

            Vertification v = Harness.Run(Harness.Json("REGISTRY",
                new { Name = "Version", Mandatory = true, RegKey = Harness.RegKey, RegName = "Version", ExpectedResult = "$ConfigVersion" }), log);

            Assert.Equal(new[] { "[FAIL] Check MagicInfo Version. Registry = 9.0.1, no data in config.properties " }, v.FailList);
        }

        [Fact]
        public void TomcatVersionFailNamesTheVersionFoundInBin()
        {
            string dir = Harness.NewFolder();
            // Only tomcat9.exe sits in bin, so the version found is 9, which matches neither "8"
            // nor any entry of "7,8".
            Directory.CreateDirectory(dir + "/bin");
            File.WriteAllText(dir + "/bin/tomcat9.exe", "");

            Vertification v = Harness.Run(Harness.Json("TOMCATVERSION",
                new { Name = "Single", Mandatory = true, TomcatPath = dir, ExpectedResult = "8" },
                new { Name = "AnyOf", Mandatory = true, TomcatPath = dir, ExpectedResult = "7,8" }), new LogLines());

            Assert.Equal(2, v.FailList.Length);
            Assert.StartsWith("[FAIL] Tomcat Version Check : Your tomcat version is 9. But expected tomcat version is 8\r\n", v.FailList[0]);
            Assert.StartsWith("[FAIL] Tomcat Version Check : Your tomcat version is 9. But expected tomcat version is 7,8\r\n", v.FailList[1]);
        }

        [Fact]
        public void OnlyTheFirmwareCheckItselfGetsTheFirmwareArguments()
        {
            Harness.NewFolder();
            // The script echoes its first argument, so each run leaves in the log the flag it was
            // given.
            string program = Harness.Script("validate", "echo \"$1\"");
            LogLines log = new LogLines();

            Harness.Run(Harness.Json("DATABASEVALIDATION",
                new { Name = "Database", ProgramPath = program },
                new { Name = "", ProgramPath = program },
                new { Name = "Database Firmware Check", ProgramPath = program }), log, "ivtest", "ivtest", true);

            // Only the case named "Database Firmware Check" gets -fc; the others, including the
            // unnamed one, get -c.
            Assert.Equal(new[] { "-c\n", "-c\n", "-fc\n" }, log.Lines.FindAll(l => l.EndsWith("c\n")));
        }
    }
}
