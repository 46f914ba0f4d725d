/*
 * Persists a Loader's key-to-path list as an XML file named after the owning GameObject and
 * UniqueID. SavePaths writes it under Assets/Resources/XML/ResourceAssetLoader, and LoadPaths
 * reads it back through Resources, so the same name must resolve both ways. Both return null on
 * success and a message string otherwise.
 */
using System;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

namespace ResourceAssetLoader
{
    [Serializable]
    [XmlRoot("PathCollection")]
    public class PathHandler
    {

        [XmlArray("Paths")]
        public List<sAssetKeyValuePair> AssetPathList = new List<sAssetKeyValuePair>();

        [SerializeField]
        public string UniqueID = string.Empty;

        /// <summary>
        /// Private, so XmlSerializer leaves it out of the file; it remembers the last file this
        /// instance wrote.
        /// </summary>
        private string m_CurrentPath = string.Empty;

        private const string XML_PATH_BASE = "Assets/Resources/XML/ResourceAssetLoader";
        public string LoadPaths(GameObject gameObjectInstance)
        {
            try
            {

                // Uses the same "<name>_<UniqueID>" as GeneratePath but without the extension, as
                // Resources.Load expects.
                TextAsset fileToLoad = (TextAsset) Resources.Load("XML/ResourceAssetLoader/" + (gameObjectInstance.name + "_" + UniqueID).ToString());
                if (fileToLoad == null)
                {
                    return "Path asset not found for " + gameObjectInstance.name + "_" + UniqueID;
                }
                MemoryStream memStr = new MemoryStream(fileToLoad.bytes);

                XmlReader reader = XmlReader.Create(memStr);
                XmlSerializer serializer = new XmlSerializer(typeof(PathHandler));

                PathHandler tempPathHandler = (serializer.Deserialize(reader) as PathHandler);
                // Only the list is copied from the file; UniqueID keeps its current value.
                AssetPathList = tempPathHandler.AssetPathList;
                tempPathHandler = null;

                memStr.Close();
                memStr = null;

                return null;
            }
            catch (IOException e)
            {
                return e.ToString();
            }
        }

		public string SavePaths(GameObject gameObjectInstance)
		{
			string pathToSave = GeneratePath(gameObjectInstance);

			// The relative path resolves against the process's working directory.
			if (!Directory.Exists(XML_PATH_BASE))
			{
				Directory.CreateDirectory(XML_PATH_BASE);
			}

			// After the object is renamed or UniqueID changes, the file from this instance's
			// previous save is removed.
			if(!string.IsNullOrEmpty(m_CurrentPath) && !string.Equals(pathToSave, m_CurrentPath))
			{
				File.Delete(m_CurrentPath);
			}

			m_CurrentPath = pathToSave;

			try
			{
				FileStream stream = new FileStream(m_CurrentPath,FileMode.Create);
				XmlSerializer serializer = new XmlSerializer(typeof(PathHandler));

				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Indent = true;
				settings.IndentChars = "\t ";
				settings.NewLineChars = "\r\n";
				settings.NewLineHandling = NewLineHandling.Replace;

				serializer.Serialize(XmlWriter.Create(stream,settings), this);

				stream.Flush();
				stream.Close();

				return null;
			}
			catch (IOException e)
			{
				return e.ToString();
			}
		}

    	public string GeneratePath(GameObject gameObjectInstance)
    	{
    		// An object named "Door" with UniqueID "A1" maps to
    		// Assets/Resources/XML/ResourceAssetLoader/Door_A1.xml.
    		return Path.Combine(XML_PATH_BASE, gameObjectInstance.name + "_" + UniqueID + ".xml");
    	}
    }
}
