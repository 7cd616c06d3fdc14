using System.IO;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Punchline.Tests.DataAccess;
using Xunit;

namespace Ralnotro.Punchline.Tests.Enviroment
{
    public class AppVariablesTests : IClassFixture<AppVariablesTests.TestFlag>
    {
        private readonly TestFlag program;

        public AppVariablesTests(TestFlag program)
        {
            this.program = program;
        }

        /// <summary>A program configuration that also sets IsTest.</summary>
        public sealed class TestFlag : DatabaseDomain
        {
            public TestFlag() : base("IsTest", "True")
            {
            }
        }

        /// <summary>
        /// Runs in the AppDomain given the program's configuration file.
        /// </summary>
        public class Probe : System.MarshalByRefObject
        {
            public string[] Read()
            {
                return new[] { AppVariables.BASE_DATA_PATH, AppVariables.IsTest.ToString(), AppVariables.QueryLogEnabled.ToString() };
            }
        }

        [Fact]
        public void DataFolderAndFlagsComeFromAppSettings()
        {
            Assert.Equal(new[] { Path.Combine(program.Folder, "data"), "True", "False" }, program.Create<Probe>().Read());
        }
    }
}
