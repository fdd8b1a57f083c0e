using System;
using System.Configuration;
using System.Globalization;
using System.Xml;

namespace Belmebex.Utilities
{
    /// <summary>
    /// The newest released spec server version and where to get it, read from the version
    /// document that the application setting "LatestVersionUrl" names (a web address or a file):
    /// <c>&lt;LatestVersion&gt;&lt;EspecsVersion&gt;10.1&lt;/EspecsVersion&gt;&lt;EspecsVersionHyperlink&gt;address&lt;/EspecsVersionHyperlink&gt;&lt;/LatestVersion&gt;</c>
    /// </summary>
    public class LatestVersion
    {
        /// <summary>
        /// Name of the application setting that holds the address of the version document.
        /// </summary>
        public const string UrlSettingName = "LatestVersionUrl";

        private LatestVersion(double especsVersion, string especsVersionHyperlink)
        {
            EspecsVersion = especsVersion;
            EspecsVersionHyperlink = especsVersionHyperlink;
        }

        /// <summary>
        /// The newest spec server version as major.minor, e.g. 10.1.
        /// </summary>
        public double EspecsVersion { get; private set; }

        /// <summary>
        /// The address where the newest version can be requested.
        /// </summary>
        public string EspecsVersionHyperlink { get; private set; }

        /// <summary>
        /// Downloads and reads the version document. Throws when the setting is missing, the
        /// document cannot be read or the version is not a number.
        /// </summary>
        public static LatestVersion GetLatestVersion()
        {
            string url = ConfigurationManager.AppSettings[UrlSettingName];
            if (string.IsNullOrEmpty(url))
                throw new InvalidOperationException("The application setting " + UrlSettingName + " is missing.");

            var doc = new XmlDocument();
            doc.Load(url);

            XmlElement root = doc.DocumentElement;
            double version = double.Parse(root["EspecsVersion"].InnerText.Trim(), CultureInfo.InvariantCulture);
            string hyperlink = root["EspecsVersionHyperlink"].InnerText.Trim();

            return new LatestVersion(version, hyperlink);
        }
    }
}
