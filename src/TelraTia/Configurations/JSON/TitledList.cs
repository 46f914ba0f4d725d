/*
 * Pairs a name with a list of entries, built either directly or from a parsed hashtable read
 * through its Entries and Name keys; both properties stay settable afterwards.
 */
using System.Collections;

namespace TelraTia.Configurations.JSON
{
	public class TitledList
	{
		#region Fields

		private ArrayList m_Entries;
		private string    m_Name;

		#endregion

		public TitledList(string name, ArrayList entries)
		{
			m_Entries = (entries ?? new ArrayList());
			m_Name    = (name ?? string.Empty);
		}

		public TitledList(Hashtable hashtable)
		{
			// Unlike the other constructor, a missing or non-ArrayList Entries value leaves
			// Entries null here, while Name still falls back to empty.
			m_Entries = hashtable[Keys.ENTRIES] as ArrayList;
			m_Name    = hashtable[Keys.NAME] as string ?? string.Empty;
		}

		#region Properties

		public ArrayList Entries
		{
			get { return m_Entries; }
			set { m_Entries = value; }
		}

		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		#endregion

		#region Nested Classes

		private static class Keys
		{
			public const string ENTRIES = "Entries";
			public const string NAME = "Name";
		}

		#endregion
	}
}
