using System;
using System.IO;
using System.Xml.Linq;
using Telbeno.Lmo.Common;

namespace Telbeno.LMO.Manager.Client
{
    /// <summary>
    /// Gives the panes their configuration and images from the program's folder.
    /// </summary>
    public class PaneNotifierManager : IPaneNotifierManager
    {
        private const string ConfigurationFileName = "PaneConfiguration.xml";

        static PaneNotifierManager _current;

        public static PaneNotifierManager Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new PaneNotifierManager();
                }
                return _current;
            }
        }

        public XDocument ConfigurationDocument
        {
            get { return XDocument.Load(TelbenoConfiguration.TelbenoConfigurationInstance.TelbenoFolderPath + ConfigurationFileName); }
        }

        /// <summary>
        /// Returns the named image file as base64 text.
        /// </summary>
        public string GetStringEncodedImage(string imageName)
        {
            return Convert.ToBase64String(File.ReadAllBytes(TelbenoConfiguration.TelbenoConfigurationInstance.TelbenoFolderPath + imageName));
        }
    }
}
