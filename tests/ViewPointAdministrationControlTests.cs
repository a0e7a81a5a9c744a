namespace ViewPointAdministrationControl.Tests
{
    using System;
    using System.IO;
    using System.Reflection;
    using Xunit;

    /// <summary>
    /// Tests the control through its public interface, as its host uses it, and the rules that
    /// DoModal rests on that touch no WPF.
    /// </summary>
    public class ViewPointAdministrationControlTests
    {
        /// <summary>
        /// IsEnabled is true only when the output folder's Manifest.xml holds a Display element
        /// inside an Application element.
        /// </summary>
        [Fact]
        public void IsEnabledReadsDisplayInsideApplication()
        {
            string directory = CreateTempDirectory();
            try
            {
                IViewPointAdministrationControl control = new ViewPointAdministrationControl();
                Assert.False(control.IsEnabled());

                control.OutputPath = directory;
                Assert.False(control.IsEnabled());

                string manifest = Path.Combine(directory, "Manifest.xml");
                File.WriteAllText(manifest, "<Package><Application><Display/></Application></Package>");
                Assert.True(control.IsEnabled());

                File.WriteAllText(manifest, "<Package><Application><Name/></Application><Display/></Package>");
                Assert.False(control.IsEnabled());
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        /// <summary>
        /// The available versions follow the targeted View version, and an unknown target gives
        /// an empty array, never null.
        /// </summary>
        [Fact]
        public void GetAvailableViewPointVersionsFollowsTarget()
        {
            IViewPointAdministrationControl control = new ViewPointAdministrationControl();
            Assert.Equal(new[] { "1.20", "2.10" }, control.GetAvailableViewPointVersions());

            control.ViewMajorVersion = 5;
            control.ViewMinorVersion = 10;
            Assert.Equal(new[] { "1.20" }, control.GetAvailableViewPointVersions());

            control.ViewMajorVersion = 6;
            control.ViewMinorVersion = 5;
            Assert.Empty(control.GetAvailableViewPointVersions());

            control.ViewMajorVersion = 12;
            control.ViewMinorVersion = 0;
            Assert.Empty(control.GetAvailableViewPointVersions());
        }

        /// <summary>
        /// Each argument passed to the configuration tool is quoted so that it reads back as
        /// one argument, whatever quotes and backslashes it holds.
        /// </summary>
        [Fact]
        public void QuoteArgumentEscapesQuotesAndTrailingBackslashes()
        {
            Assert.Equal("\"plain\"", Invoke("QuoteArgument", "plain"));
            Assert.Equal("\"my app\"", Invoke("QuoteArgument", "my app"));
            Assert.Equal("\"a\\\\\\\"b\"", Invoke("QuoteArgument", "a\\\"b"));
            Assert.Equal("\"C:\\dir\\\\\"", Invoke("QuoteArgument", "C:\\dir\\"));
        }

        /// <summary>
        /// The XAP folder beside an existing output folder is deleted with its contents; with an
        /// output folder that does not exist, nothing is deleted and nothing throws.
        /// </summary>
        [Fact]
        public void CleanupXAPDirectoryDeletesSiblingOfExistingOutput()
        {
            string directory = CreateTempDirectory();
            try
            {
                string output = Directory.CreateDirectory(Path.Combine(directory, "App.raml")).FullName;
                string xap = Directory.CreateDirectory(Path.Combine(directory, "XAP")).FullName;
                File.WriteAllText(Path.Combine(xap, "Old.xap"), "old");

                Invoke("CleanupXAPDirectory", Path.Combine(directory, "Missing"));
                Assert.True(File.Exists(Path.Combine(xap, "Old.xap")));

                Invoke("CleanupXAPDirectory", output);
                Assert.False(Directory.Exists(xap));
                Assert.True(Directory.Exists(output));
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        /// <summary>
        /// Calls one of the control's private static methods with a single argument.
        /// </summary>
        /// <param name="name">the method name</param>
        /// <param name="argument">the argument</param>
        /// <returns>what the method returns</returns>
        private static object Invoke(string name, string argument)
        {
            MethodInfo method = typeof(ViewPointAdministrationControl).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static);
            return method.Invoke(null, new object[] { argument });
        }

        /// <summary>
        /// Creates a new, empty temporary folder.
        /// </summary>
        /// <returns>the folder's full path</returns>
        private static string CreateTempDirectory()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        }
    }
}
