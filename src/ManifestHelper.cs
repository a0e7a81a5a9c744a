namespace ViewPointAdministrationControl
{
    using System.Xml;
    using System.IO;
    using System.Diagnostics.CodeAnalysis;
    /// <summary>
    /// Read Manifest
    /// </summary>
    internal static class ManifestHelper
    {
        internal const string ManifestFileName = "Manifest.xml";

        /// <summary>
        /// Test whether display is enabled in the manifest file
        /// </summary>
        /// <param name="sourceRamlDirectory">the source RAML directory</param>
        /// <returns>true if there's a display element in the Manifest.</returns>
        public static bool DisplayEnabledInManifest(string sourceRamlDirectory)
        {
            // A null reader is allowed in a using statement, so a missing or unreadable manifest
            // falls through to return false without disposing anything.
            using (var ramlManifest = ManifestHelper.LoadManifest(sourceRamlDirectory))
            {
                if (ramlManifest == null)
                {
                    return false;
                }

                return IsConversionNeeded(ramlManifest);
            }
        }
        /// <summary>
        /// Load the manifest file
        /// </summary>
        /// <param name="sourceRamlDirectory">the source RAML directory</param>
        /// <returns>the manifest file</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "No actions will be taken upon exceptions. Downstream code will address that Manifest is null")]
        private static XmlReader LoadManifest(string sourceRamlDirectory)
        {
            XmlReader manifest = null;
            if (!string.IsNullOrEmpty(sourceRamlDirectory))
            {
                // The manifest is looked up directly in the given directory, never in
                // subdirectories.
                var manifestPath = Path.Combine(sourceRamlDirectory, ManifestFileName);
                if (File.Exists(manifestPath))
                {
                    try
                    {
                        // Creating the reader opens the file but parses nothing, so malformed XML
                        // surfaces later as an exception from ReadToDescendant rather than being
                        // caught here.
                        manifest = XmlReader.Create(manifestPath);
                    }
                    catch (System.Exception)
                    {
                        manifest = null;
                    }
                }
            }

            return manifest;
        }

        /// <summary>
        /// Checks whether a conversion from RAW to RAM is needed.
        /// This conversion will happen only for applications with HMI/Display Server support.
        /// </summary>
        /// <param name="ramlManifest">the manifest of the raml package</param>
        /// <returns>true if a conversion is needed, false otherwise</returns>
        private static bool IsConversionNeeded(XmlReader ramlManifest)
        {
            // Both reads move forward only and look beneath the current node, so a Display element
            // counts only when it sits inside an Application element. Display outside Application
            // gives false.
            return ramlManifest.ReadToDescendant("Application") && ramlManifest.ReadToDescendant("Display");
        }
    }
}
