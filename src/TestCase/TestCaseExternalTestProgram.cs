/*
 * Case data for running an outside program: its path and argument text.
 */
namespace InstallVerification.TestCase
{
    public class TestCaseExternalTestProgram : TestCaseBase
    {
        public string ProgramPath { get; set; }
        public string Arguments { get; set; }
    }
}
