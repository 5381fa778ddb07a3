/*
 * End-to-end tests of start-up and of a whole verification run. Each test calls Harness.NewFolder
 * and writes a test-case JSON built by Harness.Json. It then either calls Harness.Start with
 * command-line arguments and reads the form's log and result text boxes in the callback, or calls
 * Harness.Run and checks the returned Vertification's FailList, InfoList and TotalResult.
 */
using System.IO;
using Xunit;

namespace InstallVerification.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartRunsTheSuitesShowsTheFailItemsAndExitsWithTheResult()
        {
            string dir = Harness.NewFolder();
            // /bin/false exits non-zero, so this mandatory case fails and its FailComment is
            // expected in the fail item.
            File.WriteAllText("tc.json", Harness.Json("EXTERNALTESTPROGRAM",
                new { Name = "Fails", Mandatory = true, FailComment = "Fix it.", ProgramPath = "/bin/false" }));
            string log = null, result = null;

            // Arguments are the test-case file and the folder, then option pairs and the -patch
            // flag. The callback reads the form before Start returns, and a failed mandatory case
            // is expected to give exit code 1.
            int exitCode = Harness.Start(new[] { "tc.json", dir, "-dbuser", "admin", "-dbpassword", "secret-pw", "-patch" }, form =>
            {
                log = Harness.Text(form, "textBoxLog");
                result = Harness.Text(form, "textBoxResult");
                Assert.Equal("admin", form.DbUserName);
                Assert.True(form.PatchServerUpgrade);
            });

            Assert.Equal(1, exitCode);
            Assert.Contains("args count = 2", log);
            // The password given after -dbpassword must never be echoed into the log.
            Assert.DoesNotContain("secret-pw", log);
            Assert.Contains("[FAIL] Test Fail.", log);
            Assert.Contains("[FAIL] Database Validation : Test Failed. Name: Fails", result);
        }

        [Fact]
        public void APassShowsTheInfoItemsAndTheHardwareSection()
        {
            string dir = Harness.NewFolder();
            File.WriteAllText("tc.json", Harness.Json("EXTERNALTESTPROGRAM", new { Name = "Passes", Mandatory = true, ProgramPath = "/bin/true" }));
            string result = null;

            // With every mandatory case passing, exit code 0 and the "No issue found." result are
            // expected.
            int exitCode = Harness.Start(new[] { "tc.json", dir }, form => result = Harness.Text(form, "textBoxResult"));

            Assert.Equal(0, exitCode);
            Assert.Contains("No issue found.", result);
            Assert.Contains("Windows User Name : ", result);
            // The hardware section must list a non-empty CPU name, a RAM size in whole MB with no
            // leading zero, and the free space on the root drive in GB.
            Assert.Matches(@"\[H/W Information\]\s+CPU : \S.*\s+RAM : [1-9]\d*MB\s+HDD \(/\) : [\d.]+GB available.", result);
        }

        [Fact]
        public void MissingConfigPropertiesGivesItsFailItemAndRunsNoSuite()
        {
            // NewFolder gets null here, and the asserts below expect the run to find no loadable
            // config.properties.
            Harness.NewFolder(null);
            LogLines log = new LogLines();

            Vertification v = Harness.Run(Harness.Json("EXTERNALTESTPROGRAM",
                new { Name = "Never", Mandatory = true, ProgramPath = "/bin/true" }), log);

            Assert.False(v.TotalResult);
            Assert.Contains("[FAIL] Can't get \"config.properties.\"", log.Lines);
            Assert.Contains(v.FailList, f => f.StartsWith("[FAIL] Load config.properties : Config.properties load failed."));
            // No "[Never]" header means the suite never started after the config failure, while
            // the user info is still collected.
            Assert.DoesNotContain("[Never]", log.Lines);
            Assert.Contains(v.InfoList, i => i.StartsWith("Windows User Name : "));
        }
    }
}
