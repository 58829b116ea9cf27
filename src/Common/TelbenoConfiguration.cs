using System;
using System.Configuration;
using System.IO;

namespace Telbeno.Lmo.Common
{
    /// <summary>
    /// The program's settings, read from its appSettings.
    /// </summary>
    public class TelbenoConfiguration
    {
        static TelbenoConfiguration _instance;

        public static TelbenoConfiguration TelbenoConfigurationInstance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TelbenoConfiguration();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The folder the program runs from, ending with a separator.
        /// </summary>
        public string TelbenoFolderPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar; }
        }

        /// <summary>
        /// Returns the appSettings value of the key, or null when it is not set.
        /// </summary>
        public string GetSingleValue(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }
}
