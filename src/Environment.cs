using System;
using System.Collections;

namespace browserClient
{
	/// <summary>
	/// The environment settings that the server sends in &lt;env&gt;. An &lt;env&gt; may name its
	/// component; one without a component sets component 0, the main one, whose settings the
	/// members without a component index read.
	/// </summary>
	class Environment
	{
		private const int MAIN_COMPONENT = 0;

		private readonly ClientManager clientManager;
		// component index -> (attribute name -> value)
		private readonly Hashtable components = new Hashtable();
		private int bcRecoveryTime = 0;

		protected internal Environment(ClientManager clientManager)
		{
			this.clientManager = clientManager;
		}

		/// <summary>
		/// reads the &lt;env .../&gt; tag at the parser's cursor and moves the cursor past it
		/// </summary>
		protected internal virtual void fillData()
		{
			Hashtable attrs = clientManager.getXMLParser().getTagAttributes();

			int component = MAIN_COMPONENT;
			if (attrs.ContainsKey(ConstInterface.MG_ATTR_COMPONENT))
				component = XMLparser.getInt((string)attrs[ConstInterface.MG_ATTR_COMPONENT]);
			Hashtable settings = (Hashtable)components[component];
			if (settings == null)
				components[component] = settings = new Hashtable();
			foreach (DictionaryEntry attr in attrs)
				settings[attr.Key] = attr.Value;
			if (component == MAIN_COMPONENT && attrs.ContainsKey(ConstInterface.MG_ATTR_BROWSERCLIENT_RECOVERY_TIME))
				bcRecoveryTime = XMLparser.getInt((string)attrs[ConstInterface.MG_ATTR_BROWSERCLIENT_RECOVERY_TIME]);
		}

		/// <summary>
		/// the value of a setting of the component; the main component's when the component has
		/// none, null when neither has it
		/// </summary>
		private string getValue(int compIdx, string name)
		{
			Hashtable settings = (Hashtable)components[compIdx];
			if (settings != null && settings.ContainsKey(name))
				return (string)settings[name];
			settings = (Hashtable)components[MAIN_COMPONENT];
			return settings == null ? null : (string)settings[name];
		}

		/// <summary>
		/// the seconds of the idle timer, which runs the timers and expression events; 0 unset
		/// </summary>
		protected internal virtual int getIdleTime(int compIdx)
		{
			string idle = getValue(compIdx, ConstInterface.MG_ATTR_IDLETIME);
			return idle == null ? 0 : XMLparser.getInt(idle);
		}

		/// <summary>
		/// whether a record may be created in a task that started in modify mode
		/// </summary>
		protected internal virtual bool allowCreateInModifyMode(int compIdx)
		{
			return XMLparser.getBoolean(getValue(compIdx, ConstInterface.MG_ATTR_CRE_IN_MODIFY));
		}

		/// <summary>
		/// whether a record may be updated in query mode
		/// </summary>
		protected internal virtual bool allowUpdateInQueryMode(int compIdx)
		{
			return XMLparser.getBoolean(getValue(compIdx, ConstInterface.MG_ATTR_UPD_IN_QUERY));
		}

		/// <summary>
		/// the seconds that a request may take before the client asks the server for it again;
		/// 0 turns the recovery off
		/// </summary>
		protected internal virtual int getBCRecoveryTime()
		{
			return bcRecoveryTime;
		}

		protected internal virtual void setBCRecoveryTime(int seconds)
		{
			bcRecoveryTime = seconds;
		}

		/// <summary>
		/// whether the point keys type the decimal separator in numeric fields
		/// </summary>
		protected internal virtual bool getChangePoint()
		{
			return XMLparser.getBoolean(getValue(MAIN_COMPONENT, ConstInterface.MG_ATTR_POINT_TRANSLATION));
		}

		/// <summary>
		/// the encoding of the requests; null for the page's
		/// </summary>
		protected internal virtual string getCharset()
		{
			string charset = getValue(MAIN_COMPONENT, ConstInterface.MG_ATTR_ENCODING);
			return (charset == null || charset.Length == 0) ? null : charset;
		}

		/// <summary>
		/// the decimal separator; '.' unless the server sets another
		/// </summary>
		protected internal virtual char getDecimal()
		{
			string dec = getValue(MAIN_COMPONENT, ConstInterface.MG_ATTR_DECIMAL);
			return (dec == null || dec.Length == 0) ? '.' : dec[0];
		}

		/// <summary>
		/// the application's name, posted with each request
		/// </summary>
		protected internal virtual string getSystem()
		{
			string system = getValue(MAIN_COMPONENT, ConstInterface.MG_ATTR_SYSTEM);
			return system == null ? "" : system;
		}

		/// <summary>
		/// the first letter of a setting of the component, or dflt when it is unset
		/// </summary>
		private char getChar(int compIdx, string name, char dflt)
		{
			string val = getValue(compIdx, name);
			return (val == null || val.Length == 0) ? dflt : val[0];
		}

		/// <summary>
		/// the order of a date's parts: 'E' day/month/year, 'A' month/day/year, 'B' year/month/day
		/// </summary>
		protected internal virtual char getDateMode(int compIdx)
		{
			return getChar(compIdx, ConstInterface.MG_ATTR_DATEMODE, 'E');
		}

		/// <summary>
		/// the date separator; '/' by default
		/// </summary>
		protected internal virtual char getDate(int compIdx)
		{
			return getChar(compIdx, ConstInterface.MG_ATTR_DATE, '/');
		}

		/// <summary>
		/// the time separator; ':' by default
		/// </summary>
		protected internal virtual char getTime(int compIdx)
		{
			return getChar(compIdx, ConstInterface.MG_ATTR_TIME, ':');
		}

		/// <summary>
		/// the thousands separator; ',' by default
		/// </summary>
		protected internal virtual char getThousands(int compIdx)
		{
			return getChar(compIdx, ConstInterface.MG_ATTR_THOUSANDS, ',');
		}

		/// <summary>
		/// the decimal separator of the component; '.' by default
		/// </summary>
		protected internal virtual char getDecimal(int compIdx)
		{
			return getChar(compIdx, ConstInterface.MG_ATTR_DECIMAL, '.');
		}

		/// <summary>
		/// the first year of the hundred years that two-digit years fall in; 1920 by default
		/// </summary>
		protected internal virtual int getCentury(int compIdx)
		{
			string val = getValue(compIdx, ConstInterface.MG_ATTR_CENTURY);
			return (val == null || val.Trim().Length == 0) ? 1920 : XMLparser.getInt(val);
		}
	}
}
