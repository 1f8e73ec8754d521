using System;
using System.Collections;
using System.Text;

namespace browserClient
{
	/// <summary>
	/// One record of a data view: the values of the task's fields with their null flags, its mode
	/// for the server and its marks. It is read from
	/// &lt;rec id=".." mode=".." dc_refs="ditidx:dcId,..."&gt; holding one
	/// &lt;fld val=".." null="1" invalidate="1"/&gt; for each field, in the fields' order.
	/// </summary>
	class Record
	{
		private int id;
		private char mode = ConstInterface.OP_NONE;
		private string[] values;
		private bool[] nulls;
		private bool[] linkInvalid;
		// the fields changed since the flags were last cleared
		private bool[] changed;
		// ditidx -> the id of the DcValues that the control of that ditidx shows in this record
		private Hashtable dcRefs = new Hashtable();
		private bool modified_ = false;
		private bool updated_ = false;
		private bool newRec = false;
		private bool sendToServer_ = true;
		private bool lateCompute = false;
		private bool inCompute_ = false;
		private bool inRecompute_ = false;

		protected internal Record(int id, int fieldsCount)
		{
			this.id = id;
			values = new string[fieldsCount];
			nulls = new bool[fieldsCount];
			linkInvalid = new bool[fieldsCount];
			changed = new bool[fieldsCount];
		}

		/// <summary>
		/// reads the &lt;rec&gt; at the parser's cursor
		/// </summary>
		protected internal virtual void fillData(XMLparser xmlParser, FieldsTable fieldsTab)
		{
			Hashtable attrs = xmlParser.getTagAttributes();
			id = XMLparser.getInt((string)attrs[ConstInterface.MG_ATTR_ID]);
			string recMode = (string)attrs[ConstInterface.MG_ATTR_MODE];
			if (recMode != null && recMode.Length > 0)
				mode = recMode[0];
			string refs = (string)attrs[ConstInterface.MG_ATTR_DC_REFS];
			if (refs != null)
			{
				foreach (string pair in XMLparser.tokenize(refs, ","))
				{
					string[] parts = pair.Split(':');
					dcRefs[XMLparser.getInt(parts[0])] = XMLparser.getInt(parts[1]);
				}
			}
			for (int i = 0; i < values.Length; i++)
				values[i] = fieldsTab.getField(i).getDefaultValue();
			int fld = 0;
			string tag;
			while ((tag = xmlParser.getNextTag()) != null)
			{
				if (tag.Equals(ConstInterface.MG_TAG_FLD) && fld < values.Length)
				{
					Hashtable fldAttrs = xmlParser.getTagAttributes();
					values[fld] = (string)fldAttrs[ConstInterface.MG_ATTR_VALUE];
					nulls[fld] = XMLparser.getBoolean((string)fldAttrs[ConstInterface.MG_ATTR_NULL]);
					linkInvalid[fld] = XMLparser.getBoolean((string)fldAttrs[ConstInterface.MG_ATTR_INVALIDATE]);
					if (values[fld] == null)
						values[fld] = Field.getMagicDefaultValue(fieldsTab.getField(fld).getType());
					fld++;
				}
				else
				{
					if (tag.Equals("/" + ConstInterface.MG_TAG_REC))
						xmlParser.setCurrIndex2EndOfTag();
					break;
				}
			}
		}

		protected internal virtual int getId()
		{
			return id;
		}

		protected internal virtual string getFieldValue(int fldId)
		{
			return values[fldId];
		}

		protected internal virtual bool isNull(int fldId)
		{
			return nulls[fldId];
		}

		protected internal virtual void setFieldValue(int fldId, string val, bool isNull)
		{
			values[fldId] = val;
			nulls[fldId] = isNull;
			changed[fldId] = true;
		}

		protected internal virtual bool isLinkInvalid(int fldId)
		{
			return linkInvalid[fldId];
		}

		/// <summary>
		/// the id of the DcValues that the control of the ditidx shows in this record; -2 when it
		/// shows none
		/// </summary>
		protected internal virtual int getDcId(int ditIdx)
		{
			return dcRefs.ContainsKey(ditIdx) ? (int)dcRefs[ditIdx] : -2;
		}

		/// <summary>
		/// the operation for the server: 'i' insert, 'u' update, 'd' delete or ' ' none
		/// </summary>
		protected internal virtual char getMode()
		{
			return mode;
		}

		/// <summary>
		/// sets the mode of a record that has none; a record that has one keeps it
		/// </summary>
		protected internal virtual void setMode(char newMode)
		{
			if (mode == ConstInterface.OP_NONE)
				mode = newMode;
		}

		protected internal virtual void clearMode()
		{
			mode = ConstInterface.OP_NONE;
		}

		/// <summary>
		/// makes a new record that was not stored an insert again, to be sent again
		/// </summary>
		protected internal virtual void restart(char newMode)
		{
			mode = newMode;
			newRec = true;
			sendToServer_ = true;
		}

		protected internal virtual bool modified()
		{
			return modified_;
		}

		protected internal virtual void setModified()
		{
			modified_ = true;
		}

		protected internal virtual void resetModified()
		{
			modified_ = false;
		}

		/// <summary>
		/// whether one of the fields was changed since the flags were last cleared
		/// </summary>
		protected internal virtual bool realModified()
		{
			return Array.IndexOf(changed, true) >= 0;
		}

		protected internal virtual void clearFlagsHistory()
		{
			changed = new bool[values.Length];
		}

		/// <summary>
		/// whether the record was updated in a way that cancelling it cannot undo
		/// </summary>
		protected internal virtual bool updated()
		{
			return updated_;
		}

		protected internal virtual void resetUpdated()
		{
			updated_ = false;
		}

		/// <summary>
		/// the server has taken the record's changes
		/// </summary>
		protected internal virtual void setUpdated()
		{
			updated_ = true;
		}

		protected internal virtual void setLateCompute(bool val)
		{
			lateCompute = val;
		}

		protected internal virtual bool isNewRec()
		{
			return newRec;
		}

		protected internal virtual void setNewRec()
		{
			newRec = true;
		}

		protected internal virtual void setOldRec()
		{
			newRec = false;
		}

		protected internal virtual bool sendToServer()
		{
			return sendToServer_;
		}

		protected internal virtual void setSendToServer(bool val)
		{
			sendToServer_ = val;
		}

		protected internal virtual bool inCompute()
		{
			return inCompute_;
		}

		protected internal virtual void setInCompute(bool val)
		{
			inCompute_ = val;
		}

		protected internal virtual bool inRecompute()
		{
			return inRecompute_;
		}

		protected internal virtual void setInRecompute(bool val)
		{
			inRecompute_ = val;
		}

		/// <summary>
		/// a copy of the record: its values, flags, mode and marks
		/// </summary>
		protected internal virtual Record replicate()
		{
			Record copy = (Record)MemberwiseClone();
			copy.values = (string[])values.Clone();
			copy.nulls = (bool[])nulls.Clone();
			copy.linkInvalid = (bool[])linkInvalid.Clone();
			copy.changed = (bool[])changed.Clone();
			copy.dcRefs = (Hashtable)dcRefs.Clone();
			return copy;
		}

		/// <summary>
		/// takes the values and marks of the copy back
		/// </summary>
		protected internal virtual void restore(Record copy)
		{
			values = (string[])copy.values.Clone();
			nulls = (bool[])copy.nulls.Clone();
			changed = (bool[])copy.changed.Clone();
			mode = copy.mode;
			modified_ = copy.modified_;
			updated_ = copy.updated_;
		}

		/// <summary>
		/// appends the record to a request: its id, mode and the values with their null flags
		/// </summary>
		protected internal virtual void buildXML(StringBuilder message)
		{
			message.Append(ConstInterface.START_TAG + ConstInterface.MG_TAG_REC + " " + ConstInterface.MG_ATTR_ID + "=\"" + id + "\" "
				+ ConstInterface.MG_ATTR_MODE + "=\"" + mode + "\"" + ConstInterface.TAG_CLOSE);
			for (int i = 0; i < values.Length; i++)
				message.Append(ConstInterface.TAG_OPEN + ConstInterface.MG_TAG_FLD + " " + ConstInterface.MG_ATTR_VALUE + "=\""
					+ System.Security.SecurityElement.Escape(values[i]) + "\"" + (nulls[i] ? " " + ConstInterface.MG_ATTR_NULL + "=\"1\"" : "")
					+ ConstInterface.TAG_TERM);
			message.Append(ConstInterface.TAG_OPEN + "/" + ConstInterface.MG_TAG_REC + ConstInterface.TAG_CLOSE);
		}

		/// <summary>
		/// a value as a byte stream: its UTF-8 bytes, a character each
		/// </summary>
		protected internal static string byteStreamToString(string stream)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(stream);
			StringBuilder chars = new StringBuilder(bytes.Length);
			foreach (byte b in bytes)
				chars.Append((char)b);
			return chars.ToString();
		}
	}
}
