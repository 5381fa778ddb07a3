/*
 * Picks the concrete TestCaseBase subclass for a JSON object from the property names it contains,
 * for use by the JsonCreationConverter base.
 */
using System;
using Newtonsoft.Json.Linq;
using InstallVerification.TestCase;


namespace InstallVerification
{
    public class JsonTestCaseConverter : JsonCreationConverter<TestCaseBase>
    {
        protected override TestCaseBase Create(Type objectType, JObject jsonObject)
        {
            // Checks run in this order and the first key found wins, so an object with both
            // FilePathBin and FilePath becomes TestCaseTcNative; a key whose JSON value is null
            // still counts, because the indexer then returns a null token rather than C# null.
            if (jsonObject["FilePathBin"] != null)
            {
                return new TestCaseTcNative();
            }
            else if (jsonObject["ServerXMLFilePath"] != null)
            {
                return new TestCaseServerXML();
            }
            else if (jsonObject["FilePath"] != null)
            {
                return new TestCaseFileAuthority();
            }
            else if (jsonObject["TomcatPath"] != null)
            {
                return new TestCaseTomcatVersion();
            }
            else if (jsonObject["RegKey"] != null)
            {
                return new TestCaseRegistry();
            }
            else if (jsonObject["ServiceName"] != null)
            {
                return new TestCaseServiceStatus();
            }
            else if (jsonObject["ProgramPath"] != null)
            {
                return new TestCaseExternalTestProgram();
            }
            else
            {
                // Objects with none of these keys fall back to the plain base type.
                return new TestCaseBase();
            }
        }
    }
}
