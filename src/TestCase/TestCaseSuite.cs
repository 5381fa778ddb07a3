/*
 * One suite in the JSON array: its category, its name and its cases.
 */
namespace InstallVerification.TestCase
{
    public class TestCaseSuite
    {
        public string TestCategory { get; set; }
        public string TestName { get; set; }
        public TestCaseBase[] TestCases { get; set; }
    }
}
