/*
 * Finds a Java runtime and learns its version and location by running it. Either a home directory
 * is given, so java.exe under its bin folder is run, or the plain java command is run from the
 * search path and its location is found afterwards with where. Each public property and isOK call
 * init while nothing has been learned yet, so the child processes run on first use rather than in
 * the constructor. init runs java -version, parses the version from the first error-output line
 * and then fills javaHome and javaExe, reporting failures as JREException.
 */
using System;
using System.Diagnostics;
using NUnit.Framework;

namespace PrintClient_Java
{
    /// <summary>
    /// Thrown for failures while probing the runtime or comparing versions, with the underlying
    /// exception kept as the inner one.
    /// </summary>
    public class JREException : ApplicationException
    {
        public JREException()
        { }
        public JREException(string message)
            : base(message)
        { }
        public JREException(string message, Exception inner)
            : base(message, inner)
        { }
     }

    class JRE
    {
        /// <summary>
        /// Empty means no home was given; init then runs java from the search path, and
        /// retrieveJavaHome fills this field from the output of where.
        /// </summary>
        private System.String javaHome = "";
        private System.String javaExe = "";
        /// <summary>
        /// Null until a version has been parsed, and it stays null when java exits with a nonzero
        /// code.
        /// </summary>
        private int? majorVersion = null;
        private System.String fullVersion = "";
        private System.Boolean? isInstalled = null;
        /// <summary>
        /// Set only after init finishes without an exception, so a failed probe runs again on the
        /// next access.
        /// </summary>
        private bool isInitialized = false;

        public JRE()
        { }

        /// <summary>
        /// path is the runtime root, and java.exe is expected at path\bin\java.exe; the path is not
        /// checked here.
        /// </summary>
        public JRE(System.String path)
        {
            this.javaHome = path;
        }

        public System.Boolean IsInstalled
        {
            get
            {
                if (!isInitialized)
                {
                    init();
                }
                return isInstalled.Value;
            }
        }

        public System.String FullVersion
        {
            get
            {
                if (!isInitialized)
                {
                    init();
                }
                return fullVersion;
            }
        }

        public Int32 MajorVersion
        {
            get
            {
                if (!isInitialized)
                {
                    init();
                }
                return majorVersion.Value;
            }
        }

        public System.String JavaHome
        {
            get
            {
                if (!isInitialized)
                {
                    init();
                }
                return javaHome;
            }
        }

        public System.String JavaExe
        {
            get
            {
                if (!isInitialized)
                {
                    init();
                }
                return javaExe;
            }
        }

        /// <summary>
        /// version is the required major version as text. When both sides are numeric the test is
        /// numeric: installed 8 against "11" gives 8 &gt;= 11, which is false. Otherwise the major
        /// version's text is compared with version as strings, and anything that does not sort
        /// before it passes. Any exception, including one from init, is rewrapped as JREException.
        /// </summary>
        public System.Boolean isOK(System.String version)
        {
            try
            {
                if (!isInitialized)
                {
                    init();
                }
                int requiredVersion;
                if (majorVersion.HasValue && Int32.TryParse(version, out requiredVersion))
                    return majorVersion.Value >= requiredVersion;
                if (majorVersion.ToString().CompareTo(version) < 0) return false;
                else return true;
            }
            catch (Exception e)
            {
                throw new JREException("Can't compare Java versions.",e);
            }
        }

        private void init()
        {
            try
            {
                Process process = new Process();
                if (javaHome == "")
                {
                    process.StartInfo = new ProcessStartInfo("java");
                }
                else
                {
                    process.StartInfo = new ProcessStartInfo(javaHome + "\\bin\\java.exe");
                }
                // java prints its version banner to standard error, so only that stream is
                // redirected.
                process.StartInfo.Arguments = "-version";
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardError = true;
                process.Start();
                // Only the first line is read before waiting, and extractVersion expects the
                // quoted version to be in it.
                System.String versionString = process.StandardError.ReadLine();
                process.WaitForExit();
                int exitCode = process.ExitCode;
                process.Close();
                // Exit code 0 is taken as a working runtime; the version and paths are read only
                // in that case.
                if (exitCode == 0)
                {
                    isInstalled = true;
                    extractVersion(versionString);
                    retrieveJavaHome();
                }
                else isInstalled = false;
                isInitialized = true;
            }
            catch(Exception e)
            {
                // isInitialized stays false here, so the next property access runs java again.
                isInstalled = false;
                throw new JREException("Command java can't be executed successfully.", e);
            }
        }

        private void extractVersion(System.String versionString)
        {
            try
            {
                // A line such as openjdk version "17.0.1" splits on quotes into three parts with
                // the version in the middle; the Assert throws when the line holds other than two
                // quotes.
                System.String[] parts = versionString.Split(new char[] { '"' });
                Assert.AreEqual(parts.Length, 3);
                fullVersion = parts[1];
                System.String[] moreParts = fullVersion.Split(new char[] { '.' });
                // In the old 1.x scheme the major number comes second, so "1.8.0_291" gives 8
                // while "17.0.1" gives 17.
                if (fullVersion.StartsWith("1."))
                    majorVersion = Int32.Parse(moreParts[1]);
                else
                    majorVersion = Int32.Parse(moreParts[0]);
            }
            catch(Exception e)
            {
                throw new JREException("Can't extract installed Java version.", e);
            }
        }

        private void retrieveJavaHome()
        {

            try
            {
                // When java came from the search path, the first line printed by where java is
                // taken as the executable, and the home is that path with \bin\java.exe removed.
                if (javaHome == "")
                {
                    Process process = new Process();
                    process.StartInfo = new ProcessStartInfo("where");
                    process.StartInfo.Arguments = "java";
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.RedirectStandardOutput = true;
                    process.Start();
                    javaExe = process.StandardOutput.ReadLine();
                    process.WaitForExit();
                    process.Close();
                    javaHome = javaExe.Replace("\\bin\\java.exe", "");
                } else
                {
                    // With a given home the executable path is only built and not checked; the
                    // caller tests it with File.Exists.
                    javaExe = javaHome + "\\bin\\java.exe";
                }
            }
            catch(Exception e)
            {
                throw new JREException("Command 'where java' can't be executed successfully.", e);
            }
        }
    }
}
