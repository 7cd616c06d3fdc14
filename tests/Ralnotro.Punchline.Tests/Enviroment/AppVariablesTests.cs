using System;
using System.IO;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Xunit;

namespace Ralnotro.Punchline.Tests.Enviroment
{
    public class AppVariablesTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "punchline-appvariables-" + Guid.NewGuid().ToString("N"));

        public AppVariablesTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Runs in the AppDomain given the program's configuration file.
        /// </summary>
        public class Probe : MarshalByRefObject
        {
            public string[] Read()
            {
                return new[] { AppVariables.BASE_DATA_PATH, AppVariables.IsTest.ToString(), AppVariables.QueryLogEnabled.ToString() };
            }
        }

        [Fact]
        public void DataFolderAndFlagsComeFromAppSettings()
        {
            string dataFolder = Path.Combine(folder, "data");
            string configFile = Path.Combine(folder, "program.exe.config");
            File.WriteAllText(configFile, "<configuration><appSettings>"
                + "<add key=\"BaseDataPath\" value=\"" + dataFolder + "\" />"
                + "<add key=\"IsTest\" value=\"True\" />"
                + "</appSettings></configuration>");
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile };
            AppDomain domain = AppDomain.CreateDomain("program", null, setup);
            try
            {
                var probe = (Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName);

                Assert.Equal(new[] { dataFolder, "True", "False" }, probe.Read());
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }
}
