/*
 * Case data: a file's folder and name, and the boolean result expected.
 */
namespace InstallVerification.TestCase
{
    public class TestCaseFileAuthority : TestCaseBase
    {
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public bool ExpectedResult { get; set; }
    }
}
