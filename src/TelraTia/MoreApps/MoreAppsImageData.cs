/*
 * A mutable holder that pairs one registered image's texture with its download result, remote URL
 * and local filename. The downloader creates it with an empty placeholder texture and later
 * updates Image and Result in place.
 */
using UnityEngine;

namespace TelraTia.MoreApps {

	public class MoreAppsImageData {
		private Texture2D m_Image;		
		private eDownloadResult m_Result;
		private string m_Url;
		private string m_Filename;

		public MoreAppsImageData (Texture2D image, eDownloadResult result, string url, string filename) {
			m_Image = image;
			m_Result = result;
			m_Url = url;
			m_Filename = filename;
		}

		public Texture2D Image {
			get { return m_Image; }
			set { m_Image = value; }
		}

		public eDownloadResult Result {
			get { return m_Result; }
			set { m_Result = value; }
		}

		public string Url {
			get { return m_Url; }
			set { m_Url = value; }
		}

		public string Filename {
			get { return m_Filename; }
			set { m_Filename = value; }
		}
	}
}
