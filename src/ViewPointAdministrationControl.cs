/*
 * Starts an external configuration tool as a child process, waits for it, and reports the outcome
 * through a COM-visible control. The constructor finds the tool's executable once, from a registry
 * value, and stores it in a field. DoModal clears a sibling XAP folder next to the output path,
 * then starts the tool with quoted positional arguments, waits for it to exit and maps the outcome
 * to 1, 2 or 3. IsEnabled checks Manifest.xml in the output path through ManifestHelper. The two
 * version properties pick a fixed list of version strings.
 */
namespace ViewPointAdministrationControl
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Security.AccessControl;
    using System.Text;
    using System.Windows;
    using Microsoft.Win32;

    /// <summary>
    /// A class that implements the IViewPointAdministrationControl interface and
    /// therefore can be used to launch the ViewPoint Configuration Tool.
    /// </summary>
    [Guid("DDF3C6CA-8994-4486-96CC-6FB33F7F6A0F")]
    [ProgId("ViewPointAdministrationControl.ViewPointAdministrationControl")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class ViewPointAdministrationControl : IViewPointAdministrationControl
    {
        private string applicationName;
        
        private string outputPath;
        
        private string scopeADsPath;
        
        /// <summary>
        /// Set only by the constructor and null when the executable could not be located, a state
        /// LaunchConfigurationTool reports as an error on every call.
        /// </summary>
        private FileInfo configurationTool;

        public string ApplicationName
        {
            get { return this.applicationName; }
            set { this.applicationName = value; }
        }

        public string OutputPath
        {
            get { return this.outputPath; }
            set { this.outputPath = value; }
        }

        public string ScopeADsPath
        {
            get { return this.scopeADsPath; }
            set { this.scopeADsPath = value; }
        }

        /// <summary>
        /// Defaults to 6.0, so a new instance's GetAvailableViewPointVersions returns "1.20" and
        /// "2.10".
        /// </summary>
        private byte viewMajorVersion = 6;
        private byte viewMinorVersion = 0;

        public ViewPointAdministrationControl()
        {
            // The returned bool is discarded; a failed lookup shows up later as a null
            // configurationTool.
            FindConfigurationTool(out configurationTool);
        }
 
        /// <summary>
        /// Maps the nullable launch result. Null, meaning the tool was not found or did not start,
        /// gives 3. Exit code 0 gives 1. Any other exit code, or one that could not be read, gives
        /// 2. Every value is below 4, and parentWindowHandle is not used.
        /// </summary>
        public int DoModal(int parentWindowHandle)
        {
            bool? result = LaunchConfigurationTool();
            if (!result.HasValue)
            {
                return 3;
            }
            if (result == true)
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }

        public bool IsEnabled()
        {
            // The output path doubles as the folder holding Manifest.xml, so a null or empty path,
            // a missing file or an unreadable manifest all give false.
            return ManifestHelper.DisplayEnabledInManifest(outputPath);
        }
        
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "No actions will be taken upon exceptions: FactoryTalk ViewPoint will be presented as not taking part in the package. ")]
        private static bool FindConfigurationTool(out FileInfo configurationTool)
        {
            // Assigned first so that every exit, including the catch block, leaves the out
            // parameter null unless the executable exists.
            configurationTool = null;
            try
            {
                string location;
                // OpenSubKey returns null when the key is absent, and the following GetValue call
                // then throws; the catch below turns that into false.
                using (RegistryKey key = Registry.LocalMachine
                    .OpenSubKey(@"SOFTWARE\Fenlevio Software\FactoryTalk ViewPoint", RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.QueryValues))
                {
                    // A missing value yields the empty string, so Path.Combine returns the bare
                    // file name, which FileInfo resolves against the current directory.
                    location = (string)key.GetValue("WpfConfiguratorExeFolderPath", string.Empty);
                }

                FileInfo result = new FileInfo(Path.Combine(location, "ViewPoint.Tools.WpfConfigurator.exe"));

                if (!result.Exists)
                {
                    return false;
                }
                else
                {
                    configurationTool = result;
                    return true;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        [SuppressMessage(
            "Microsoft.Design", 
            "CA1031:DoNotCatchGeneralExceptionTypes", 
            Justification = "In case of exception, error will be presented to the user")]
        private bool? LaunchConfigurationTool()
        {
            // Exists is checked again because the file can disappear between construction and
            // launch.
            if (configurationTool == null || !configurationTool.Exists)
            {
                MessageBox.Show("Could not find ViewPoint Configuration Tool", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return null;
            }

            // Runs before any check on OutputPath, so a null or empty path reaches
            // CleanupXAPDirectory, where the DirectoryInfo constructor throws and the exception is
            // swallowed.
            CleanupXAPDirectory(this.OutputPath);

            Process process = new Process();
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.UseShellExecute = false;
            startInfo.FileName = configurationTool.FullName;
            startInfo.WorkingDirectory = configurationTool.Directory.FullName;
            // Arguments are positional. The application name is added only after an output path,
            // and the scope path only after both. For example, an output path and name with an
            // empty scope give two quoted arguments.
            if (!string.IsNullOrEmpty(this.OutputPath))
            {
                startInfo.Arguments = QuoteArgument(this.OutputPath);
                if (!string.IsNullOrEmpty(this.ApplicationName))
                {
                    startInfo.Arguments += " " + QuoteArgument(this.ApplicationName);
                    if (!string.IsNullOrEmpty(this.ScopeADsPath))
                    {
                        startInfo.Arguments += " " + QuoteArgument(this.ScopeADsPath);
                    }
                }            
            }

            process.StartInfo = startInfo;
            bool result = false;

            try
            {
                // Start may throw instead of returning false; either way result stays false and
                // the same error message is shown.
                result = process.Start();
            }
            catch (System.Exception)
            {
                // launch not possible continues.
            }

            if (!result)
            {
                process.Dispose();
                MessageBox.Show("Could not launch ViewPoint Configuration Tool", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return null;
            }

            // Stays -1 if waiting or reading ExitCode throws, so the caller treats it as a
            // non-zero exit, not success.
            int exitCode = -1;
            try
            {
                // Blocks the calling thread with no timeout until the tool exits.
                process.WaitForExit();
                exitCode = process.ExitCode;
            }
            catch (System.Exception)
            {
                // exception trying to read the exit code.
                // continue.
            }

            process.Dispose();
            return exitCode == 0;
        }

        /// <summary>
        /// Wraps a value in quotes so that it is passed as a single command line argument.
        /// </summary>
        /// <param name="value">the argument value</param>
        /// <returns>the quoted and escaped argument</returns>
        private static string QuoteArgument(string value)
        {
            // Backslashes are counted and written out only when the next character is known.
            // Before a quote the run is doubled and one more is added to escape the quote. Before
            // any other character the run is copied unchanged. A trailing run is doubled so the
            // closing quote is not escaped. For example, C:\dir\ becomes "C:\dir\\", and an empty
            // value becomes two quotes.
            StringBuilder builder = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }

                if (c == '"')
                {
                    builder.Append('\\', (backslashes * 2) + 1);
                }
                else
                {
                    builder.Append('\\', backslashes);
                }

                backslashes = 0;
                builder.Append(c);
            }

            builder.Append('\\', backslashes * 2);
            return builder.Append('"').ToString();
        }

        /// <summary>
        /// The temporary XAP directory is created in the ...\XAP\..\Client. 
        /// CAB producing program does not search the ...\XAP directory recursively 
        /// thus producing a CAB file with only a subset of XAP files. We need to cleanup 
        /// the XAP directory to ensure it only has ApplicationName.xap file.
        /// </summary>
        /// <param name="strRamlDirectory">ApplicationName.raml directory.</param>
        [SuppressMessage(
            "Microsoft.Design", 
            "CA1031:DoNotCatchGeneralExceptionTypes", 
            Justification = "If there is an error, let it go since this is just cleanup. If cleanup can not happen, it will only insert few additional files in the package")]
        private static void CleanupXAPDirectory(string strRamlDirectory)
        {
            try
            {
                // Deletes, with all its contents, a folder named XAP that sits beside the output
                // directory, and only when exactly one matches. A root path has no Parent, so the
                // resulting exception is swallowed.
                DirectoryInfo directory = new DirectoryInfo(strRamlDirectory);
                if (directory.Exists)
                {
                    DirectoryInfo[] XAPDirs = directory.Parent.GetDirectories("XAP");
                    if (XAPDirs.Length == 1)
                    {
                        XAPDirs[0].Delete(true);
                    }
                }
            }
            catch
            {
                //Don't want to execept on any exceptions
            }
        }
        public byte ViewMajorVersion
        {
            get { return this.viewMajorVersion; }
            set { this.viewMajorVersion = value; }
        }

        public byte ViewMinorVersion
        {
            get { return this.viewMinorVersion; }
            set { this.viewMinorVersion = value; }
        }

        public string[] GetAvailableViewPointVersions()
        {
            // A fixed table keyed by major and minor version. Any pair not listed, such as 6.5 or
            // 12.0, falls through to the empty array at the end; only 6.0 yields two entries.
            if (this.viewMajorVersion == 5 && this.viewMinorVersion == 10)
            {
                return new string[] { "1.20" };
            }
            else if (this.viewMajorVersion == 6)
            {
                switch (this.viewMinorVersion)
                {
                    case 0:
                        return new string[] { "1.20", "2.10" };
                    case 10:
                        return new string[] { "2.10" };
                }
            }
            else if (this.viewMajorVersion == 7)
            {
                switch (this.viewMinorVersion)
                {
                    case 0:
                        return new string[] { "2.60" };
                }
            }
            else if (this.viewMajorVersion == 8)
            {
                switch (this.viewMinorVersion)
                {
                    case 0:
                        return new string[] { "8.00" };
                    case 10:
                        return new string[] { "8.10" };
                    case 20:
                        return new string[] { "8.20" };
                }
            }
            else if (this.viewMajorVersion == 9)
            {
                switch (this.viewMinorVersion)
                {
                    case 0:
                        return new string[] { "9.00" };
                }
            }
            else if (this.viewMajorVersion == 10)
            {
                switch (this.viewMinorVersion)
                {
                    case 0:
                        return new string[] { "10.00" };
                }
            }
            else if (this.viewMajorVersion == 11)
            {
                switch (this.viewMinorVersion)
                {
                    case 0:
                        return new string[] { "11.00" };
                }
            }

            return new string[] { };
        }
    }
}
