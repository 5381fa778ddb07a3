/*
 * Case data naming a registry value, its expected text and a split string for that text.
 */
namespace InstallVerification.TestCase
{
    public class TestCaseRegistry : TestCaseBase
    {
        public string RegKey { get; set; }
        public string RegName { get; set; }
        public string ExpectedResult { get; set; }
        public string ExpectedResultSplitChar { get; set; }
    }
}
