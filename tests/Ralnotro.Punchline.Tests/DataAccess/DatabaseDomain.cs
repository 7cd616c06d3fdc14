using System;
using System.IO;
using System.Linq;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Xunit;

namespace Ralnotro.Punchline.Tests.DataAccess
{
    /// <summary>
    /// A program AppDomain with a data folder of its own (BaseDataPath in its configuration), so
    /// SqliteHelper makes its database there on first use, as the program does, and the providers
    /// initialized as at program start. Jobs run in it as static methods; a failure comes back as
    /// the exception's text.
    /// </summary>
    public class DatabaseDomain : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "punchline-db-" + Guid.NewGuid().ToString("N"));
        private readonly string settings;
        private AppDomain domain;

        public DatabaseDomain() : this(new string[0])
        {
        }

        /// <param name="settings">More appSettings for the configuration: key, value, key, value...</param>
        protected DatabaseDomain(params string[] settings)
        {
            this.settings = string.Concat(Enumerable.Range(0, settings.Length / 2).Select(i => "<add key=\"" + settings[2 * i] + "\" value=\"" + settings[2 * i + 1] + "\" />"));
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
            File.WriteAllText(configFile, "<configuration><appSettings><add key=\"BaseDataPath\" value=\"" + Path.Combine(Folder, "data") + "\" />" + settings + "</appSettings></configuration>");
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile };
            domain = AppDomain.CreateDomain("program", null, setup);
            Run(EntityProviderFactory.Initialize);
        }

        public void Run(Action job)
        {
            string error = Create<Runner>().Run(job);
            Assert.True(error == null, error);
        }

        /// <summary>An object of the tests' assembly living in the program's domain.</summary>
        public T Create<T>() where T : MarshalByRefObject
        {
            return (T)domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
        }

        /// <summary>Inside the domain: leaves a value for the test to read with Kept.</summary>
        public static void Keep(string name, object value)
        {
            AppDomain.CurrentDomain.SetData(name, value);
        }

        public T Kept<T>(string name)
        {
            return (T)domain.GetData(name);
        }

        public virtual void Dispose()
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
