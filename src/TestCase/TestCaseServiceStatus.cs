/*
 * Case data: a service name and the status text expected for it.
 */
namespace InstallVerification.TestCase
{
    public class TestCaseServiceStatus : TestCaseBase
    {
        public string ServiceName { get; set; }
        public string ExpectedResult { get; set; }
    }
}
