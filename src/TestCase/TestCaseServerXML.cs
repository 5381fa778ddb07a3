/*
 * Case data: a registry key and value name, a server XML path and connector text.
 */
namespace InstallVerification.TestCase
{
    public class TestCaseServerXML : TestCaseBase
    {
        public string RegKey { get; set; }
        public string RegName { get; set; }
        public string ServerXMLFilePath { get; set; }
        public string ConnectorContent { get; set; }
    }
}
