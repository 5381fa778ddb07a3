/*
 * Runs a set of post-install checks and gathers the outcome into one pass flag plus lists of
 * informational and failure items. Run first reports the Windows user and administrator privilege,
 * then loads conf\config.properties, then deserializes the JSON test-case text into suites and
 * hands each suite to a handler chosen by its category. Each handler walks its test cases and logs
 * a [PASS] or [FAIL] line through Utils.WriteLine. A failed mandatory case usually adds a failure
 * entry and clears totalResult, which only the constructor sets to true. The handlers share the
 * loaded properties, the database credentials and the patch-upgrade flag held in fields, so
 * TotalResult, InfoList and FailList only mean something after Run.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

namespace InstallVerification
{
    /// <summary>
    /// Holds the state of one verification run; each call to Run appends to the same lists and can
    /// only lower the shared result.
    /// </summary>
    public class Vertification
    {
        /// <summary>
        /// Raw JSON text of the test-case suites; Run deserializes it only after config.properties
        /// has loaded successfully.
        /// </summary>
        private string tc;
        private string targetVersion;
        /// <summary>
        /// Overall verdict: set to true in the constructor and afterwards only ever set to false,
        /// so one failed mandatory check, a missing administrator privilege or a config load error
        /// is enough to fail the run.
        /// </summary>
        private bool totalResult;

        /// <summary>
        /// Key/value pairs from conf\config.properties, assigned in Run; the DATABASE branch and
        /// RegistryTest read wsrm.premiumVersion and wsrm.url from it, so it must be loaded before
        /// any suite runs.
        /// </summary>
        private Dictionary<string, string> properties;

        /// <summary>
        /// Database credentials: used to connect in DatabaseTest and, after quoting, passed on the
        /// command line to the database validation programs.
        /// </summary>
        private string dbUserName;
        private string dbPassword;

        /// <summary>
        /// When false, ExternalTestProgram skips any test case named Database Firmware Check.
        /// </summary>
        private bool patchServerUpgrade;
        public bool TotalResult { get { return totalResult; } }

        /// <summary>
        /// Collects InfoItem values describing what was found, such as the user name, matched
        /// registry values, the Tomcat version and the database type.
        /// </summary>
        private ArrayList infoList = new ArrayList();
        /// <summary>
        /// Holds mostly FailItem objects, but some branches add plain formatted strings instead, so
        /// the list is untyped and FailList turns every entry into text with ToString.
        /// </summary>
        private ArrayList failList = new ArrayList();
        /// <summary>
        /// Builds a new string array on every read, so a caller gets a snapshot that later
        /// additions to the list don't change.
        /// </summary>
        public string[] InfoList
        {
            get
            {
                string[] infoList = new string[this.infoList.Count];
                for (int i = 0; i < this.infoList.Count; i++)
                {
                    infoList[i] = this.infoList[i].ToString();
                }
                return infoList;
            }
        }
        /// <summary>
        /// Same snapshot copy as InfoList; each entry's own ToString decides the text, whether it
        /// is a FailItem or a plain string.
        /// </summary>
        public string[] FailList
        {
            get
            {
                string[] failList = new string[this.failList.Count];
                for (int i = 0; i < this.failList.Count; i++)
                {
                    failList[i] = this.failList[i].ToString();
                }
                return failList;
            }
        }

        /// <summary>
        /// Only stores its arguments and sets totalResult to true; no check runs until Run is
        /// called.
        /// </summary>
        public Vertification(string jsonTC, string targetVersion, string dbUserName, string dbPassword, bool patchServerUpgrade)
        {
            totalResult = true;

            tc = jsonTC;
            this.targetVersion = targetVersion;

            this.dbUserName = dbUserName;
            this.dbPassword = dbPassword;

            this.patchServerUpgrade = patchServerUpgrade;
        }
        /// <summary>
        /// Runs every stage in order on the calling thread and reports only through the fields and
        /// the Utils log; a config load exception or a null property set returns early, before any
        /// suite runs.
        /// </summary>
        public void Run()
        {
            Utils.WriteLine("=================================================================");
            Utils.WriteLine(" User Info");
            Utils.WriteLine("=================================================================");
            // The user name is always recorded as info and logged as PASS; this step has no
            // failure case.
            string currentUser = Utils.GetCurrentUserName();
            Utils.WriteLine("[PASS] Windows User Name : " + currentUser);
            infoList.Add(new InfoItem("Windows User Name", currentUser));
            // A missing administrator privilege fails the run but doesn't stop it, so every later
            // check still executes and reports.
            bool isAdmin = Utils.IsAdministrator();
            if (isAdmin)
            {
                Utils.WriteLine("[PASS] administrator privilege = TRUE");
            }
            else
            {
                Utils.WriteLine("[FAIL] administrator privilege = FALSE");
                failList.Add(new FailItem("Authority Check", "You don't have administrator authority.", "You need to run as administrator."));
                totalResult = false;
            }
            Utils.WriteLine();

            Utils.WriteLine("=================================================================");
            Utils.WriteLine(" Load \"config.properties\"");
            Utils.WriteLine("=================================================================");

            // A load exception clears totalResult and stops the run without adding a FailItem, so
            // FailList can be empty while TotalResult is false.
            try
            {
                // The path is relative, so it resolves against the process's current directory,
                // the same directory the null-case failure message points to.
                properties = Utils.GetJavaProperties("conf\\config.properties");
            }
            catch (Exception e)
            {
                Utils.WriteLine(e.Message);
                totalResult = false;
                return;
            }
            // A null result is handled apart from an exception, and it is the only config failure
            // that adds a FailItem.
            if (properties == null)
            {
                Utils.WriteLine("[FAIL] Can't get \"config.properties.\"");
                failList.Add(new FailItem("Load config.properties", "Config.properties load failed.", "Check " + Directory.GetCurrentDirectory() + "\\conf\\config.properties"));
                totalResult = false;
                return;
            }
            else
            {
                Utils.WriteLine("[PASS] \"config.properties\" loaded.");
            }
            Utils.WriteLine();

            // JsonTestCaseConverter produces the test-case objects; each handler below casts them
            // with as to the subclass it needs, so a category and its case types must agree in the
            // JSON.
            TestCase.TestCaseSuite[] testCaseSuites = JsonConvert.DeserializeObject<TestCase.TestCaseSuite[]>(tc, new JsonTestCaseConverter());
            foreach (TestCase.TestCaseSuite testCaseSuite in testCaseSuites)
            {
                // Categories match case-insensitively because of ToUpper, so Registry and REGISTRY
                // pick the same handler; an unknown category runs nothing and only prints the
                // trailing blank line.
                switch (testCaseSuite.TestCategory.ToUpper())
                {
                    case "DATABASE":
                        Utils.WriteLine("=================================================================");
                        Utils.WriteLine(" Database Check");
                        Utils.WriteLine("=================================================================");
                        // This registry value gates the database check: empty or missing fails it,
                        // exactly 1 runs DatabaseTest, and any other value skips the check without
                        // a PASS or FAIL line.
                        string bComplete = RegistryCheck.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Quavilor\\MagicInfo-i\\Server\\Premium", "bComplete");
                        if (string.IsNullOrEmpty(bComplete))
                        {
                            Utils.WriteLine("[FAIL] Get Registry Error");
                            failList.Add(new FailItem("Database Check", "The MagicINFO server installation information could not be retrieved from the Registry.", "Check the Registry"));
                            totalResult = false;
                        }
                        else if (bComplete.Equals("1"))
                        {
                            // Uses the Dictionary indexer, so both wsrm.premiumVersion and
                            // wsrm.url must exist in config.properties; a missing key throws
                            // KeyNotFoundException.
                            DatabaseTest(properties["wsrm.premiumVersion"], targetVersion, properties["wsrm.url"], dbUserName, dbPassword);
                        }
                        break;
                    case "REGISTRY":
                        Utils.WriteLine("=================================================================");
                        Utils.WriteLine(" Registry Check : " + testCaseSuite.TestName);
                        Utils.WriteLine("=================================================================");
                        RegistryTest(testCaseSuite.TestCases);
                        break;
                    case "SERVICESTATUS":
                        Utils.WriteLine("=================================================================");
                        Utils.WriteLine(" Service Status Check : " + testCaseSuite.TestName);
                        Utils.WriteLine("=================================================================");
                        ServiceStatusTest(testCaseSuite.TestCases);
                        break;
                    case "TOMCATVERSION":
                        Utils.WriteLine("=================================================================");
                        Utils.WriteLine(" Tomcat Version Check : " + testCaseSuite.TestName);
                        Utils.WriteLine("=================================================================");
                        TomcatVersionCheck(testCaseSuite.TestCases);
                        break;
                    case "FILEAUTHORITY":
                        Utils.WriteLine("=================================================================");
                        Utils.WriteLine(" File / Directory Writable Check : " + testCaseSuite.TestName);
                        Utils.WriteLine("=================================================================");
                        FileAuthorityTest(testCaseSuite.TestCases);
                        break;
                    case "TCNATIVE":
                        Utils.WriteLine("=================================================================");
                        Utils.WriteLine(" TC Native File Size Check : " + testCaseSuite.TestName);
                        Utils.WriteLine("=================================================================");
                        TcNativeTest(testCaseSuite.TestCases);
                        break;
                    case "SERVERXML":
                        Utils.WriteLine("=================================================================");
                        Utils.WriteLine(" Server XML Check : " + testCaseSuite.TestName);
                        Utils.WriteLine("=================================================================");
                        ServerXMLTest(testCaseSuite.TestCases);
                        break;
                    // Runs the programs with the Arguments given in the JSON unchanged, unlike the
                    // DATABASEVALIDATION branch, which overwrites them first.
                    case "EXTERNALTESTPROGRAM":
                        Utils.WriteLine("=================================================================");
                        Utils.WriteLine(" External Test Program");
                        Utils.WriteLine("=================================================================");
                        ExternalTestProgram(testCaseSuite.TestCases);
                        break;
                    case "DATABASEVALIDATION":
                        Utils.WriteLine("=================================================================");
                        Utils.WriteLine(" Database Validation");
                        Utils.WriteLine("=================================================================");
                        // Overwrites each external-program case's Arguments with the quoted
                        // credentials before running: the firmware check gets -fc, every other
                        // case -c; user sa and password pw become -c "sa" "pw". Cases of another
                        // type are left unchanged here.
                        for (int i = 0; i < testCaseSuite.TestCases.Length; i++)
                        {
                            TestCase.TestCaseExternalTestProgram testCase = testCaseSuite.TestCases[i] as TestCase.TestCaseExternalTestProgram;
                            if (testCase != null)
                            {                      
                                if ("Database Firmware Check".Equals(testCase.Name))
                                {
                                    testCase.Arguments = String.Format("-fc {0} {1}", QuoteArgument(dbUserName), QuoteArgument(dbPassword));
                                }
                                else
                                {
                                    testCase.Arguments = String.Format("-c {0} {1}", QuoteArgument(dbUserName), QuoteArgument(dbPassword));
                                }
                            }
                        }

                        ExternalTestProgram(testCaseSuite.TestCases);
                        break;
                }
                // Printed after every suite, whatever its category, to separate the sections in
                // the log.
                Utils.WriteLine();
            }
        }

        /// <summary>
        /// Wraps a value in double quotes so it reaches the child program as a single argument
        /// under the usual Windows command-line parsing rules; a null value yields an empty string
        /// without quotes, so it adds no argument at all.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            // Doubles any run of backslashes directly before a quote and escapes the quote itself:
            // a, backslash, quote, b becomes a, three backslashes, quote, b, which the child
            // parses back to the original a, backslash, quote, b.
            string escaped = Regex.Replace(value, "(\\\\*)\"", "$1$1\\\"");
            // Doubles trailing backslashes so they can't escape the closing quote added next:
            // C:\dir\ becomes C:\dir\\, and the final argument "C:\dir\\" parses back to C:\dir\.
            escaped = Regex.Replace(escaped, "(\\\\+)$", "$1$1");
            return "\"" + escaped + "\"";
        }

        /// <summary>
        /// Starts each case's program as a child process, waits for it, logs its standard output
        /// and judges the case by exit code; cases run one after another, so a program that never
        /// exits blocks the rest.
        /// </summary>
        private void ExternalTestProgram(TestCase.TestCaseBase[] testCases)
        {
            foreach (TestCase.TestCaseBase testCaseBase in testCases)
            {
                try
                {
                    // A case of another type makes this null; the member access further down then
                    // throws, and the catch handles it like a failed launch.
                    TestCase.TestCaseExternalTestProgram testCase = testCaseBase as TestCase.TestCaseExternalTestProgram;
                    // The firmware check runs only for a patch server upgrade.
                    if (!patchServerUpgrade && "Database Firmware Check".Equals(testCaseBase.Name))
                    {
                        // A skipped case writes no header line and never touches totalResult or
                        // failList.
                        continue;
                    }
                    Utils.WriteLine("[" + testCaseBase.Name + "]");
                    System.Diagnostics.Process process = new System.Diagnostics.Process();
                    // UseShellExecute must be false for standard output to be redirected; FileName
                    // is then started directly as an executable.
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.FileName = testCase.ProgramPath;
                    process.StartInfo.Arguments = testCase.Arguments;
                    process.Start();

                    // Reads all output before WaitForExit, because waiting first could deadlock
                    // once the child fills the redirected pipe and blocks on writing.
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    Utils.WriteLine(output);
                    // Exit code 0 passes, 1 means the test failed, 2 means the program itself
                    // failed, and any other code is logged with its number; only the message
                    // differs, since every non-zero code is handled the same below.
                    switch (process.ExitCode)
                    {
                        case 0:
                            Utils.WriteLine("[PASS] " + testCase.Name);
                            break;
                        case 1:
                            Utils.WriteLine("[FAIL] Test Fail.");
                            // A failed firmware check shows its instructions before the run goes on.
                            if ("Database Firmware Check".Equals(testCase.Name))
                            {
                                // ShowDialog blocks this thread until the user closes the form,
                                // which receives the program's full output; the using block
                                // disposes the form afterwards.
                                using (DBValidationForm form = new DBValidationForm(output, "MagicInfo Setup"))
                                {
                                    form.ShowDialog();
                                }
                            }
                            break;
                        case 2:
                            Utils.WriteLine("[FAIL] Program Error.");
                            break;
                        default:
                            Utils.WriteLine("[FAIL] Exit Code: " + process.ExitCode);
                            break;
                    }
                    // Optional cases still log their FAIL line but add nothing here; mandatory
                    // ones are filed under Database Validation, whichever suite called this
                    // method.
                    if (process.ExitCode != 0 && testCase.Mandatory)
                    {
                        failList.Add(new FailItem("Database Validation", "Test Failed. Name: " + testCase.Name, testCase.FailComment));
                        totalResult = false;
                    }
                    // Releases the process resources after the exit code has been read; this line
                    // is reached only when nothing above threw.
                    process.Dispose();
                    Utils.WriteLine();
                } catch (Exception e)
                {
                    // A launch failure, such as a missing program file, clears totalResult for a
                    // mandatory case but adds no FailItem.
                    Utils.WriteLine(e.Message);
                    if (testCaseBase.Mandatory)
                    {
                        totalResult = false;
                    }
                }
            }
        }

        /// <summary>
        /// Passes a case when two files under a base directory read from the registry have the same
        /// size in bytes; only sizes are compared, never contents.
        /// </summary>
        private void TcNativeTest(TestCase.TestCaseBase[] testCases)
        {
            foreach (TestCase.TestCaseBase testCaseBase in testCases)
            {
                try
                {
                    TestCase.TestCaseTcNative testCase = testCaseBase as TestCase.TestCaseTcNative;
                    // The registry value is joined to both relative paths by plain concatenation,
                    // so the separator must come from one side: C:\srv plus \bin\x.dll gives
                    // C:\srv\bin\x.dll.
                    string path = RegistryCheck.GetValue(testCase.RegKey, testCase.RegName);
                    string tcNativeBase = path + testCase.FilePathBin;
                    string tcNativeTomcat = path + testCase.FilePathTomcat;
                    // FileInfo.Length throws FileNotFoundException when a file is missing, which
                    // the catch below reports as not finding the files.
                    if (new FileInfo(tcNativeBase).Length == new FileInfo(tcNativeTomcat).Length)
                    {
                        Utils.WriteLine("[PASS] TC Native Test");
                    }
                    else
                    {
                        Utils.WriteLine("[FAIL] TC Native Test");
                        if (testCase.Mandatory)
                        {
                            failList.Add(new FailItem("TC Native Test Test", "File size equal check", testCase.FailComment));
                            totalResult = false;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any error, including a missing file or a case of another type, lands here; a
                    // mandatory case gets a FailItem pointing at the tomcat folder under the
                    // current directory.
                    Utils.WriteLine(e.Message);
                    Utils.WriteLine("[FAIL] Can't get TC Native-dll.");
                    if (testCaseBase.Mandatory)
                    {
                        failList.Add(new FailItem("TcNative Check", "Can't get TC Native files.", "Check your bin and tomcat directories " + Directory.GetCurrentDirectory() + "\\tomcat"));
                        totalResult = false;
                    }
                }
            }
        }
        /// <summary>
        /// Passes only when both a Service Connector whose XML exactly equals ConnectorContent and
        /// mentions 7001, and a Host Context mentioning MagicInfoLayoutEditor, are found. The two
        /// flags persist across test cases, and this method writes no failure entry. A mandatory
        /// case whose file can't be read fails the total result.
        /// </summary>
        private void ServerXMLTest(TestCase.TestCaseBase[] testCases)
        {
            // Declared outside the loop, so once both have matched, every later case prints PASS
            // again.
            bool connectorResult = false;
            bool contextResult = false;
            foreach (TestCase.TestCaseBase test in testCases)
            {
                try
                {
                    TestCase.TestCaseServerXML testCase = test as TestCase.TestCaseServerXML;
                    // The file path is the registry value followed directly by ServerXMLFilePath,
                    // with no separator added.
                    string path = RegistryCheck.GetValue(testCase.RegKey, testCase.RegName);
                    string filePath = path + testCase.ServerXMLFilePath;
                    XmlDocument xdoc = new XmlDocument();
                    xdoc.Load(filePath);
                    // Only direct Service children of the root element are scanned; inside a
                    // Service, Connector children are compared, and Engine children are searched
                    // down through Host to Context.
                    foreach (XmlNode nodeServices in xdoc.DocumentElement.ChildNodes)
                    {
                        if (nodeServices.Name.Equals("Service"))
                        {
                            foreach (XmlNode nodeService in nodeServices.ChildNodes)
                            {
                                if (nodeService.Name.Equals("Connector"))
                                {
                                    if (nodeService.OuterXml.Contains("7001"))
                                    {
                                        // OuterXml equality compares the whole serialized element
                                        // as text, so ConnectorContent must match the element
                                        // exactly as XmlDocument writes it out, attributes in the
                                        // same order.
                                        if (nodeService.OuterXml.Equals(testCase.ConnectorContent))
                                        {
                                            connectorResult = true;
                                        }
                                    }
                                }
                                else if (nodeService.Name.Equals("Engine"))
                                {
                                    foreach (XmlNode nodeEngine in nodeService.ChildNodes)
                                    {
                                        if (nodeEngine.Name.Equals("Host"))
                                        {
                                            foreach (XmlNode nodeHost in nodeEngine.ChildNodes)
                                            {
                                                if (nodeHost.Name.Equals("Context"))
                                                {
                                                    if (nodeHost.OuterXml.Contains("MagicInfoLayoutEditor"))
                                                    {
                                                        contextResult = true;
                                                        break;
                                                    }
                                                }
                                            }
                                            // Once a matching Context is found, the remaining Host
                                            // elements of this Engine are skipped.
                                            if (contextResult)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // If either flag is still false, nothing at all is logged for this case,
                    // neither PASS nor FAIL.
                    if (connectorResult)
                    {
                        if (contextResult)
                        {
                            Utils.WriteLine("[PASS] ServerXML Test");
                        }
                    }
                }
                catch (Exception e)
                {
                    // Load or parse errors and a case of another type end up here and cut short
                    // any further matching for that case.
                    Utils.WriteLine(e.Message);
                    Utils.WriteLine("[FAIL] Can't get Server.xml from tomcat\\conf");
                    if (test.Mandatory)
                    {
                        totalResult = false;
                    }
                }
            }
        }
        /// <summary>
        /// Decides whether an expected Tomcat version is installed by looking for
        /// bin\tomcat&lt;version&gt;.exe under the case's TomcatPath; ExpectedResult holds one
        /// version or a comma-separated list, and the two branches differ only in how many file
        /// names they try.
        /// </summary>
        private void TomcatVersionCheck(TestCase.TestCaseBase[] testCases)
        {
            foreach (TestCase.TestCaseBase test in testCases)
            {
                try
                {
                    TestCase.TestCaseTomcatVersion testCase = test as TestCase.TestCaseTomcatVersion;
                    // With ExpectedResult 8, 9 the code tries tomcat8.exe and then tomcat9.exe
                    // after trimming, and the first that exists passes; the info entry records the
                    // whole text 8, 9, not the version that matched.
                    if (testCase.ExpectedResult.Contains(","))
                    {
                        string[] targetResults = testCase.ExpectedResult.Split(',');
                        bool successResult = false;
                        foreach (string targetResult in targetResults)
                        {
                            string filePath = String.Format("{0}\\bin\\tomcat{1}.exe", testCase.TomcatPath, targetResult.Trim());
                            if (File.Exists(filePath))
                            {
                                Utils.WriteLine("[PASS] Expected Result : {0}", testCase.ExpectedResult);
                                infoList.Add(new InfoItem(testCase.Name, testCase.ExpectedResult));
                                successResult = true;
                                break;
                            }
                        }
                        if (!successResult)
                        {
                            Utils.WriteLine("[FAIL] Expected Result : {0}", testCase.ExpectedResult);
                            // On failure the bin folder is scanned to report what is installed; a
                            // missing folder throws, and the outer catch handles it.
                            string[] files = Directory.GetFiles(testCase.TomcatPath + "\\bin");
                            int tomcatVersion = 0;
                            foreach (string file in files)
                            {
                                if (file.Contains(".exe"))
                                {
                                    // Cuts the name at the last .exe and drops the directory part:
                                    // C:\t\bin\tomcat9.exe becomes tomcat9.
                                    string program = Path.GetFileName(file.Remove(file.LastIndexOf(".exe")));
                                    // The name must start with tomcat and continue past its six
                                    // letters; tomcat9 yields 9, while tomcat9w fails int.Parse
                                    // and is ignored, leaving the previous value.
                                    if (program.IndexOf("tomcat") == 0)
                                    {
                                        if (program.Length > 6)
                                        {
                                            // The version is what follows "tomcat".
                                            string tomcat = program.Substring(6);
                                            try
                                            {
                                                // Each successful parse overwrites tomcatVersion, so
                                                // with several tomcatN.exe files the last one in
                                                // Directory.GetFiles order wins.
                                                tomcatVersion = int.Parse(tomcat);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                }
                            }
                            // A version above zero is named in the failure text, as in Your tomcat
                            // version is 9. But expected tomcat version is 8, 10; zero means no
                            // parsable tomcatN.exe was found.
                            if (testCase.Mandatory)
                            {
                                if (tomcatVersion > 0)
                                    failList.Add(new FailItem("Tomcat Version Check", String.Format("Your tomcat version is {0}. But expected tomcat version is {1}", tomcatVersion, testCase.ExpectedResult), testCase.FailComment));
                                else
                                    failList.Add(new FailItem("Tomcat Version Check", "Can't find tomcat.", testCase.FailComment));
                                totalResult = false;
                            }
                        }
                    }
                    else
                    {
                        // Single-version case: ExpectedResult 9 checks only
                        // TomcatPath\bin\tomcat9.exe, with the value used untrimmed; the failure
                        // scan below repeats the list branch.
                        string filePath = String.Format("{0}\\bin\\tomcat{1}.exe", testCase.TomcatPath, testCase.ExpectedResult);
                        if (File.Exists(filePath))
                        {
                            Utils.WriteLine("[PASS] Expected Result : {0}", testCase.ExpectedResult);

                            infoList.Add(new InfoItem(testCase.Name, testCase.ExpectedResult));
                        }
                        else
                        {
                            Utils.WriteLine("[FAIL] Expected Result : {0}", testCase.ExpectedResult);
                            string[] files = Directory.GetFiles(testCase.TomcatPath + "\\bin");
                            int tomcatVersion = 0;
                            foreach (string file in files)
                            {
                                if (file.Contains(".exe"))
                                {
                                    string program = Path.GetFileName(file.Remove(file.LastIndexOf(".exe")));
                                    if (program.IndexOf("tomcat") == 0)
                                    {
                                        if (program.Length > 6)
                                        {
                                            string tomcat = program.Substring(6);
                                            try
                                            {
                                                tomcatVersion = int.Parse(tomcat);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                }
                            }
                            if (testCase.Mandatory)
                            {
                                if (tomcatVersion > 0)
                                    failList.Add(new FailItem("Tomcat Version Check", String.Format("Your tomcat version is {0}. But expected tomcat version is {1}", tomcatVersion, testCase.ExpectedResult), testCase.FailComment));
                                else
                                    failList.Add(new FailItem("Tomcat Version Check", "Can't find tomcat.", testCase.FailComment));
                                totalResult = false;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any exception, such as a null ExpectedResult, a case of another type or a
                    // missing bin folder, becomes a generic failure pointing at the tomcat folder
                    // under the current directory for mandatory cases.
                    Utils.WriteLine(e.Message);
                    Utils.WriteLine("[FAIL] Can't get Tomcat version.");
                    if (test.Mandatory)
                    {
                        failList.Add(new FailItem("Tomcat Version Check", "Can't get Tomcat version.", "Check your tomcat directory. " + Directory.GetCurrentDirectory() + "\\tomcat"));
                        totalResult = false;
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether a file, or a directory when FileName is empty, is writable as expected;
        /// ExpectedResult true means the path must not be locked, and false means it must be
        /// locked.
        /// </summary>
        private void FileAuthorityTest(TestCase.TestCaseBase[] testCases)
        {
            foreach (TestCase.TestCaseBase test in testCases)
            {
                try
                {
                    TestCase.TestCaseFileAuthority testCase = test as TestCase.TestCaseFileAuthority;
                    if (!String.IsNullOrEmpty(testCase.FileName))
                    {
                        // The path is FilePath, a backslash and FileName; the case passes when
                        // ExpectedResult equals not locked, so a true expectation passes only when
                        // IsFileLocked returns false.
                        bool isLocked = FileCheck.IsFileLocked(testCase.FilePath + "\\" + testCase.FileName);
                        if (testCase.ExpectedResult == (!isLocked))
                        {
                            Utils.WriteLine("[PASS] File Writable Test ({0})", testCase.FilePath + "\\" + testCase.FileName);
                        }
                        else
                        {
                            Utils.WriteLine("[FAIL] File Writable Test ({0})", testCase.FilePath + "\\" + testCase.FileName);
                            if (testCase.Mandatory)
                            {
                                failList.Add(new FailItem("File Writable Test",
                                    String.Format("There is no writable \"{0}\\{1}\"", testCase.FilePath, testCase.FileName), testCase.FailComment));
                                totalResult = false;
                            }
                        }
                    }
                    else
                    {
                        // Same comparison for the directory itself, through IsDirectoryLocked.
                        if (testCase.ExpectedResult == !FileCheck.IsDirectoryLocked(testCase.FilePath))
                        {
                            Utils.WriteLine("[PASS] Directory Writable Test ({0})", testCase.FilePath);
                        }
                        else
                        {
                            Utils.WriteLine("[FAIL] Directory Writable Test ({0})", testCase.FilePath);
                            if (testCase.Mandatory)
                            {
                                failList.Add(new FailItem("Directory Writable Test",
                                    String.Format("There is no writable \"{0}\"", testCase.FilePath), testCase.FailComment));
                                totalResult = false;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Errors such as a case of another type log only the exception message and
                    // clear totalResult for a mandatory case, with no FAIL line or FailItem.
                    Utils.WriteLine(e.Message);
                    if (test.Mandatory)
                    {
                        totalResult = false;
                    }
                }
            }
        }
        /// <summary>
        /// Compares each service's current status text with the expected status; the cast happens
        /// before the try, so the catch can tell a case of the wrong type from a failed status
        /// lookup.
        /// </summary>
        private void ServiceStatusTest(TestCase.TestCaseBase[] testCases)
        {
            foreach (TestCase.TestCaseBase test in testCases)
            {
                TestCase.TestCaseServiceStatus testCase = test as TestCase.TestCaseServiceStatus;
                try
                {
                    // The status is compared as text with both sides upper-cased, so an expected
                    // value of running matches a status whose ToString is Running.
                    string checkResult = Utils.GetWindowsServiceStatus(testCase.ServiceName).ToString();
                    if (checkResult.ToUpper().Equals(testCase.ExpectedResult.ToUpper()))
                    {
                        Utils.WriteLine("[PASS] Service Name = {0}, Expected Result = {1}, Current Status = {2}", testCase.ServiceName, testCase.ExpectedResult, checkResult);
                    }
                    else
                    {
                        Utils.WriteLine("[FAIL] Service Name = {0}, Expected Result = {1}, Current Status = {2}", testCase.ServiceName, testCase.ExpectedResult, checkResult);
                        if (testCase.Mandatory)
                        {
                            failList.Add(new FailItem("Service Status Check", String.Format("Service Name is {0}. Current status is {1}. Expected status is {2}", testCase.ServiceName, checkResult, testCase.ExpectedResult), testCase.FailComment));
                            totalResult = false;
                        }
                    }
                }
                catch (Exception e)
                {
                    // A FailItem is built and logged even for an optional case, but only a
                    // mandatory one adds it to failList; a case of another type gets a plain
                    // string entry instead.
                    Utils.WriteLine(e.Message);
                    if (testCase != null)
                    {
                        Utils.WriteLine("[FAIL] Service Name = {0}, Expected Result = {1}", testCase.ServiceName, testCase.ExpectedResult);
                        FailItem failItem = new FailItem("Service Status Check", e.Message, testCase.FailComment);
                        Utils.WriteLine(failItem.ToString());
                        if (testCase.Mandatory)
                        {
                            failList.Add(failItem);
                            totalResult = false;
                        }
                    }
                    else
                    {
                        Utils.WriteLine("[FAIL] Test Case Name = {0}", test.Name);
                        if (test.Mandatory)
                        {
                            failList.Add(String.Format("[FAIL] Test Case Name = {0}", test.Name));
                            totalResult = false;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Connects with the URL from config.properties and the given credentials, then for
        /// PostgreSQL requires major version 9 or higher and for MSSQL only records the type; Close
        /// is called whether or not the connection opened.
        /// </summary>
        private void DatabaseTest(string currentVersion, string destVersion, string configDBURL, string id, string password)
        {
            // The runtime type of the returned IDatabase decides the follow-up checks below; a
            // type other than PostgreSQLTest or MSSQLTest gets only the connect check.
            IDatabase database = Utils.GetDatabaseTest(configDBURL, id, password);
            if (database.Connect())
            {
                Utils.WriteLine("[PASS] DB Connect Test");
                if (database is PostgreSQLTest)
                {
                    PostgreSQLTest postgreSQLTest = (PostgreSQLTest)database;
                    string version = postgreSQLTest.GetPostgresVersion();

                    // An empty or null version string counts as a failed check and adds a
                    // FailItem.
                    if (String.IsNullOrEmpty(version))
                    {
                        Utils.WriteLine("[FAIL] PostgreSQL Version Check Failed.");
                        failList.Add(new FailItem("PostgreSQL Version Check", "PostgreSQL Version Check Failed.", "Check your PostgreSQL."));
                        totalResult = false;
                    }
                    else
                    {
                        try
                        {
                            // The major part is everything before the first dot: 9.6 gives 9 and
                            // passes, 8.4 gives 8 and fails, 12.1 gives 12 and passes. A version
                            // without a dot makes Remove throw, and the empty catch then records
                            // neither PASS nor FAIL.
                            String major = version.Remove(version.IndexOf('.'));
                            int majorNumber = int.Parse(major);
                            if (majorNumber < 9)
                            {
                                Utils.WriteLine("[FAIL] PostgreSQL Version Check Failed. Current Version is " + version);
                                failList.Add(new FailItem("PostgreSQL Version Check", "PostgreSQL Version Check Failed. Current Version is " + version, "The MagicInfo Server version which will be installed does not support PostgreSQL version less than 9. Please follow the step below and retry updating MagicInfo Server.\r\n" +
                                    "\r\n" +
                                    "1) Backup current database\r\n" +
                                    "2) Install PostgreSQL version same or above 9.0\r\n" +
                                    "3) Restore the database"));
                                totalResult = false;
                            }
                            else
                            {
                                Utils.WriteLine("[PASS] PostgreSQL Version Check. Current Version is {0}", version);
                                infoList.Add(new InfoItem("Database ", "PostgreSQL " + version));
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
                else if (database is MSSQLTest)
                {
                    // MSSQL gets no version check; only its type is recorded as info.
                    infoList.Add(new InfoItem("Database : ", "MSSQL"));
                }
            }
            else
            {
                Utils.WriteLine("[FAIL] DB Connect Check");
                // A failed connection adds a FailItem and still reaches Close below.
                failList.Add(new FailItem("Database Connect Check", "DB Connect failed.", "Check your database."));
                totalResult = false;
            }
            database.Close();
        }
        /// <summary>
        /// Reads one registry value per case and applies the first rule that fits, in this order:
        /// an empty ExpectedResult only needs the value to exist, $ConfigVersion compares it with
        /// config.properties, a missing value fails, a split character allows several accepted
        /// values, and otherwise the value must equal ExpectedResult.
        /// </summary>
        private void RegistryTest(TestCase.TestCaseBase[] testCases)
        {
            foreach (TestCase.TestCaseBase test in testCases)
            {
                TestCase.TestCaseRegistry testCase = test as TestCase.TestCaseRegistry;
                string result = RegistryCheck.GetValue(testCase.RegKey, testCase.RegName);
                if (String.IsNullOrEmpty(testCase.ExpectedResult))
                {
                    if (String.IsNullOrEmpty(result))
                    {
                        Utils.WriteLine("[FAIL] Registry Not Found : " + testCase.RegName);
                        if (testCase.Mandatory)
                        {
                            failList.Add(new FailItem("Registry Check", String.Format("Registry Not Found : {0}\\{1}", testCase.RegKey, testCase.RegName), testCase.FailComment));
                            totalResult = false;
                        }
                    }
                    else
                    {
                        Utils.WriteLine("[PASS] Name : {0}, Expected Result : Not Null, Current Value : {1}", testCase.Name, result);
                        infoList.Add(new InfoItem(testCase.Name, result));
                    }                    
                }
                else if (testCase.ExpectedResult.Equals("$ConfigVersion"))
                {
                    // A missing key leaves configVersion null and takes the else branch.
                    String configVersion;
                    properties.TryGetValue("wsrm.premiumVersion", out configVersion);
                    if (configVersion != null)
                    {
                        // Keeps the text after the last hyphen: x-100 gives 100, and with no
                        // hyphen LastIndexOf returns -1, so the whole value is kept. The registry
                        // value is compared with it exactly, even when the registry value is
                        // empty.
                        configVersion = configVersion.Substring(configVersion.LastIndexOf('-') + 1);
                        if (configVersion.Equals(result))
                        {
                            Utils.WriteLine("[PASS] Check MagicInfo Version");

                            infoList.Add(new InfoItem(testCase.Name, result));
                        }
                        else
                        {
                            Utils.WriteLine("[FAIL] Check MagicInfo Version. Registry = {0}, config.properties = {1}", result, configVersion);
                            if (testCase.Mandatory)
                            {
                                failList.Add(new FailItem(testCase.Name, String.Format("Registry = {0}, config.properties = {1}", result, configVersion), testCase.FailComment));
                                totalResult = false;
                            }
                        }
                    }
                    else
                    {
                        Utils.WriteLine("[FAIL] Check MagicInfo Version. Registry = {0}, no data in config.properties ", result);
                        if (testCase.Mandatory)
                        {
                            // This branch adds a plain string rather than a FailItem, as does the
                            // not-found branch below.
                            failList.Add(String.Format("[FAIL] Check MagicInfo Version. Registry = {0}, no data in config.properties ", result));
                            totalResult = false;
                        }
                    }
                }
                else if (String.IsNullOrEmpty(result))
                {
                    Utils.WriteLine("[FAIL] Registry Not Found : " + testCase.RegName);
                    if (testCase.Mandatory)
                    {
                        failList.Add(String.Format("[FAIL] Registry Not Found : " + testCase.RegName));
                        totalResult = false;
                    }
                }
                else if (!String.IsNullOrEmpty(testCase.ExpectedResultSplitChar) && testCase.ExpectedResult.Contains(testCase.ExpectedResultSplitChar))
                {
                    string[] targetResult = testCase.ExpectedResult.Split(new string[] { testCase.ExpectedResultSplitChar }, StringSplitOptions.None);
                    bool isSame = false;
                    foreach (string t in targetResult)
                    {
                        if (t.Equals(result))
                        {
                            isSame = true;
                            break;
                        }
                    }
                    if (isSame)
                    {
                        Utils.WriteLine("[PASS] Name : {0}, Expected Result : {1}, Current Value : {2}", testCase.Name, testCase.ExpectedResult, result);
                        infoList.Add(new InfoItem(testCase.Name, result));
                    }
                    else
                    {
                        Utils.WriteLine("[FAIL] Name : {0}, Expected Result : {1}, Current Value : {2}", testCase.Name, testCase.ExpectedResult, result);
                        if (testCase.Mandatory)
                        {
                            failList.Add(new FailItem("Registry Check",
                                String.Format("{0}\\{1}\r\n  Current Value = {2}, Expected Value = {3}", testCase.RegKey, testCase.RegName, result, testCase.ExpectedResult), testCase.FailComment));
                            totalResult = false;
                        }
                    }
                }
                else if (result.Equals(testCase.ExpectedResult))
                {
                    Utils.WriteLine("[PASS] Name : {0}, Expected Result : {1}, Current Value : {2}", testCase.Name, testCase.ExpectedResult, result);
                    infoList.Add(new InfoItem(testCase.Name, result));
                }
                else
                {
                    Utils.WriteLine("[FAIL] Name : {0}, Expected Result : {1}, Current Value : {2}", testCase.Name, testCase.ExpectedResult, result);
                    if (testCase.Mandatory)
                    {
                        failList.Add(new FailItem("Registry Check", String.Format("Registry Not Found : {0}\\{1}", testCase.RegKey, testCase.RegName), testCase.FailComment));
                        totalResult = false;
                    }
                }
            }
        }
    }
}
