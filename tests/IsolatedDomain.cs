using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A temp folder holding copies of bin/* (and of the named plug-ins of bin/Searches in its Searches folder),
    /// where static test methods run in a new AppDomain. Per-AppDomain singletons (SearchProviders, MediaKeys)
    /// start fresh there, and SearchProviders looks for plug-ins in that Searches folder.
    /// </summary>
    public sealed class IsolatedDomain : IDisposable
    {
        public IsolatedDomain(params string[] plugIns)
        {
            // CodeBase rather than Location: the runner may shadow-copy Tests.dll.
            string bin = Path.GetDirectoryName(new Uri(typeof(IsolatedDomain).Assembly.CodeBase).LocalPath);
            BaseDir = Path.Combine(Path.GetTempPath(), "ProvidersTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(BaseDir);
            foreach (string file in Directory.GetFiles(bin))
                File.Copy(file, Path.Combine(BaseDir, Path.GetFileName(file)));
            if (plugIns.Length > 0)
            {
                Directory.CreateDirectory(Path.Combine(BaseDir, "Searches"));
                foreach (string plugIn in plugIns)
                    File.Copy(Path.Combine(bin, "Searches", plugIn), Path.Combine(BaseDir, "Searches", plugIn));
            }
        }

        public string BaseDir { get; }

        /// <summary>
        /// Runs the static method in a new AppDomain based in BaseDir; a failure there fails the calling test.
        /// </summary>
        public void Run(Action staticTest)
        {
            // The domain is not unloaded: Mono may crash unloading a domain whose provider threads still run.
            AppDomain domain = AppDomain.CreateDomain("IsolatedDomain", null, new AppDomainSetup { ApplicationBase = BaseDir });
            var runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
            string error = runner.Run(staticTest.Method.DeclaringType.AssemblyQualifiedName, staticTest.Method.Name);
            Assert.True(error == null, error);
        }

        public void Dispose()
        {
            Directory.Delete(BaseDir, true);
        }

        private sealed class Runner : MarshalByRefObject
        {
            /// <summary>
            /// Returns null, or the failure as text (exceptions need not cross the domain boundary).
            /// </summary>
            public string Run(string typeName, string methodName)
            {
                try
                {
                    Type.GetType(typeName, true).GetMethod(methodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null);
                    return null;
                }
                catch (TargetInvocationException e)
                {
                    return e.InnerException.ToString();
                }
            }
        }
    }
}
