using System.IO;
using Microsoft.Win32;
using Xunit;

namespace InstallVerification.Tests
{
    public class ServerXmlAndFirmwareTests
    {
        [Fact]
        public void ServerXmlSuiteFindsTheConnectorAndTheContext()
        {
            // The suite appends ServerXMLFilePath to the folder stored in this registry value, so
            // both cases resolve under the fresh folder.
            string dir = Harness.NewFolder();
            Registry.SetValue(Harness.RegKey, "TomcatPath", dir);
            string connector = "<Connector port=\"7001\" protocol=\"HTTP/1.1\" />";
            File.WriteAllText(dir + "/server.xml", "<Server><Service>" + connector +
                "<Engine><Host><Context path=\"/MagicInfoLayoutEditor\" /></Host></Engine></Service></Server>");
            LogLines log = new LogLines();

            // Only the Missing case is mandatory, so its failed lookup alone is what turns
            // TotalResult false.
            Vertification v = Harness.Run(Harness.Json("SERVERXML",
                new { Name = "Found", RegKey = Harness.RegKey, RegName = "TomcatPath", ServerXMLFilePath = "/server.xml", ConnectorContent = connector },
                new { Name = "Missing", Mandatory = true, RegKey = Harness.RegKey, RegName = "TomcatPath", ServerXMLFilePath = "/none.xml", ConnectorContent = connector }), log);

            Assert.Contains(" Server XML Check : SERVERXML", log.Lines);
            Assert.Contains("[PASS] ServerXML Test", log.Lines);
            Assert.Contains("[FAIL] Can't get Server.xml from tomcat\\conf", log.Lines);
            Assert.False(v.TotalResult);
        }

        [Fact]
        public void AFailedFirmwareCheckShowsItsInstructionsUntilNext()
        {
            Harness.NewFolder();
            string program = Harness.Script("firmware", "echo 'Update the devices first.'; exit 1");
            LogLines log = new LogLines();
            Vertification v = null;

            // The firmware case opens a dialog, so the run goes on a UI thread while this thread
            // reads the guide and presses Next, then waits up to 30 s for the run to end.
            var ended = Harness.OnUiThread(() => v = Harness.Run(Harness.Json("DATABASEVALIDATION",
                new { Name = "Database Firmware Check", Mandatory = true, ProgramPath = program }), log, "ivtest", "ivtest", true));
            DBValidationForm form = Harness.WaitFor<DBValidationForm>(f => true);
            // Read before Next is clicked, which closes the dialog with OK.
            string guide = Harness.Text(form, "guideMessage");
            Harness.Click(form, "buttonNext");

            Assert.True(ended.WaitOne(30000));
            // The script's output, trailing newline included, becomes the guide text.
            Assert.Equal("Update the devices first.\n", guide);
            Assert.Equal(System.Windows.Forms.DialogResult.OK, form.DialogResult);
            Assert.Contains(v.FailList, f => f.Contains("Test Failed. Name: Database Firmware Check"));
        }
    }
}
