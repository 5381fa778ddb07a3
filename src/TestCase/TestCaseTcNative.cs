/*
 * Case data: a registry key and value name, plus the two paths FilePathBin and FilePathTomcat.
 */
namespace InstallVerification.TestCase
{
    public class TestCaseTcNative : TestCaseBase
    {
        public string RegKey { get; set; }
        public string RegName { get; set; }
        public string FilePathBin { get; set; }
        public string FilePathTomcat { get; set; }
    }
}
