/*
 * Case data: a Tomcat folder and the expected version, such as "8" or "7,8".
 */
namespace InstallVerification.TestCase
{
    public class TestCaseTomcatVersion : TestCaseBase
    {
        public string TomcatPath { get; set; }
        public string ExpectedResult { get; set; }
    }
}
