using System;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Xml.Serialization;

namespace Lobster.Components.XmlSerialization
{
    /// <summary>
    /// 
    /// </summary>
    public class ObjectFileSerializer
    {
        /// <summary>
        /// Gets the application data folder, creating it if needed.
        /// </summary>
        /// <returns></returns>
        public static string GetAppDataPath()
        {
            // Creates the per-user folder named after the entry assembly, so data is kept per
            // application.
            string appData = 
                System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            // Throws when there is no entry assembly, e.g. when called from unmanaged code.
            string appName = Assembly.GetEntryAssembly().GetName().Name;
            appData = Path.Combine(appData, appName);
            if (!Directory.Exists(appData))
            {
                Directory.CreateDirectory(appData);
            }
            return appData;
        }

        /// <summary>
        /// 
        /// </summary>
        public string LastError { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="t"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public object Load(Type t, string path)
        {
            // The path is relative to the app-data folder; Combine returns a rooted path
            // unchanged.
            string fileName = Path.Combine(GetAppDataPath(), path);
            // A missing file returns null without setting LastError, unlike a read failure.
            if (!File.Exists(fileName))
                return null;

            // Open an XML file and deserialize the 
            // object from it.
            try
            {
                using (TextReader tr = new StreamReader(fileName))
                {
                    XmlSerializer xmlSer = new XmlSerializer(t);
                    return xmlSer.Deserialize(tr);
                }
            }
            catch (Exception e)
            {
                // Full exception text; LastError keeps its last value after later successes.
                LastError = e.ToString();
            }
            return null;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="t"></param>
        /// <param name="o"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool Save(Type t, object o, string path)
        {
            string fileName = Path.Combine(GetAppDataPath(), path);

            // Create a new file by serializing 
            // the object.
            try
            {
                // StreamWriter overwrites an existing file; a failure midway can leave it partly
                // written.
                using (TextWriter tw = new StreamWriter(fileName))
                {
                    XmlSerializer xmlSer = new XmlSerializer(t);
                    xmlSer.Serialize(tw, o);
                    return true;
                }
            }
            catch (Exception e)
            {
                LastError = e.ToString();
            }
            return false;
        }
    }
}
