using System;
using System.IO;
using Xunit;

namespace Ralnotro.Punchline.Tests.DataAccess
{
    /// <summary>
    /// A program AppDomain with a data folder of its own (BaseDataPath in its configuration), so
    /// SqliteHelper makes its database there on first use, as the program does. Jobs run in it as
    /// static methods; a failure comes back as the exception's text.
    /// </summary>
    public class DatabaseDomain : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "punchline-db-" + Guid.NewGuid().ToString("N"));
        private AppDomain domain;

        public DatabaseDomain()
        {
            Directory.CreateDirectory(Folder);
            // SqliteHelper copies the template from the working folder.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Start();
        }

        /// <summary>
        /// A new domain on the same data folder: SqliteHelper starts again as at program start.
        /// </summary>
        public void Restart()
        {
            AppDomain.Unload(domain);
            Start();
        }

        private void Start()
        {
            string configFile = Path.Combine(Folder, "program.exe.config");
            File.WriteAllText(configFile, "<configuration><appSettings><add key=\"BaseDataPath\" value=\"" + Path.Combine(Folder, "data") + "\" /></appSettings></configuration>");
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile };
            domain = AppDomain.CreateDomain("program", null, setup);
        }

        public void Run(Action job)
        {
            var runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
            string error = runner.Run(job);
            Assert.True(error == null, error);
        }

        public void Dispose()
        {
            AppDomain.Unload(domain);
            Directory.Delete(Folder, true);
        }

        public class Runner : MarshalByRefObject
        {
            public string Run(Action job)
            {
                try
                {
                    job();
                    return null;
                }
                catch (Exception e)
                {
                    return e.ToString();
                }
            }
        }
    }
}
