namespace InstallVerification.TestCase
{
    /// <summary>
    /// One case of a suite. The JSON keys are the property names, and JsonTestCaseConverter picks
    /// the subclass from the keys an object holds.
    /// </summary>
    public class TestCaseBase
    {
        public string Name { get; set; }
        public bool Mandatory { get; set; }
        public string FailComment { get; set; }
    }
}
