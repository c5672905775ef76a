/*
 * Pairs a table name with the delegates called before, during and after parsing that table, plus
 * an optional delegate for delayed loading. The delegates are fixed by the constructor and exposed
 * read-only; only the name can change later.
 */
namespace Com {
	public class TDTableMetaData {
		public DTableOnPreParse onPreParse {get { return m_OnPreParse; }}
		public DTableOnParse onParse { get { return m_OnParse; } }
		public DTableOnPostParse onPostParse { get { return m_OnPostParse; } }
		public DTableOnDelayLoadParse onDelayLoadParse { get { return m_OnDelayLoadParse; } }
	    public string tableName { get; set; }
       
	    private DTableOnPreParse m_OnPreParse;
		private DTableOnParse m_OnParse;
		private DTableOnPostParse m_OnPostParse;
		private DTableOnDelayLoadParse m_OnDelayLoadParse;
        
		/// <summary>
		/// onDelayLoadParse defaults to null, so a table built without it has no delayed-load
		/// delegate.
		/// </summary>
		public TDTableMetaData(DTableOnPreParse onPreParse, DTableOnParse onParse, DTableOnPostParse onPostParse, string tName, DTableOnDelayLoadParse onDelayLoadParse = null) {
			m_OnPreParse = onPreParse;
			m_OnParse = onParse;
			m_OnPostParse = onPostParse;
			m_OnDelayLoadParse = onDelayLoadParse;
		    tableName = tName;
		}
	}
}
