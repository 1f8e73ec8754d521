using System;
using System.Collections;

namespace browserClient
{
	/// <summary>
	/// The records of a task that the client holds, in display order, with the current record, the
	/// record shown in the table's first row, the records changed for the server and the
	/// selection-list values. The fields come from &lt;dvheader has_main_tbl=".."&gt;&lt;fldh .../&gt;...,
	/// the records from &lt;dataview include_first=".." include_last=".." curr_rec="id"&gt; holding
	/// &lt;dc_vals .../&gt; and &lt;rec&gt; elements.
	/// </summary>
	class DataView
	{
		private const int RECORD_SUFFIX = 1004;
		// the events that ask the server for the records before and after those held
		private const int PREV_CHUNK = 66;
		private const int NEXT_CHUNK = 67;
		private const string INSERT_AT_BEGIN = "B";
		private const string INSERT_AT_END = "E";

		private readonly Task task;
		private readonly ClientManager clientManager;
		private readonly FieldsTable fieldsTab = new FieldsTable();
		private readonly ArrayList records = new ArrayList();
		private readonly Hashtable dcValues = new Hashtable();
		private readonly ArrayList modifiedRecs = new ArrayList();
		private int currRecIdx = Int32.MinValue;
		private int topRecIdx = Int32.MinValue;
		private int prevTopRecIdx = Int32.MinValue;
		private bool topRecIdxModified = false;
		private bool includesFirst_ = true;
		private bool includesLast_ = true;
		private bool hasMainTable_ = false;
		// the current record as it was when it was entered, for cancelling its changes
		private Record original;
		private Record prevCurrRec;
		// changed records went to the server since the task's transaction was last committed
		private bool sentSinceCommit;
		// the id the next record that the client creates gets
		private int newRecId = -1;

		protected internal DataView(Task task, ClientManager clientManager)
		{
			this.task = task;
			this.clientManager = clientManager;
		}

		protected internal virtual Task getTask()
		{
			return task;
		}

		protected internal virtual FieldsTable getFieldsTab()
		{
			return fieldsTab;
		}

		/// <summary>
		/// reads the &lt;dvheader&gt; at the parser's cursor: the task's fields
		/// </summary>
		protected internal virtual void fillHeaderData()
		{
			XMLparser xmlParser = clientManager.getXMLParser();
			Hashtable attrs = xmlParser.getTagAttributes();
			hasMainTable_ = XMLparser.getBoolean((string)attrs[ConstInterface.MG_ATTR_HAS_MAIN_TBL]);
			string tag;
			while ((tag = xmlParser.getNextTag()) != null)
			{
				if (tag.Equals(ConstInterface.MG_TAG_FLDH))
				{
					Field field = new Field(this, fieldsTab.getSize());
					field.fillData(xmlParser);
					fieldsTab.addField(field);
				}
				else
				{
					if (tag.Equals("/" + ConstInterface.MG_TAG_DVHEADER))
						xmlParser.setCurrIndex2EndOfTag();
					break;
				}
			}
		}

		/// <summary>
		/// reads the &lt;dataview&gt; at the parser's cursor: the selection-list values and the
		/// records, which replace those held (the current record is the one curr_rec names, or
		/// the first), or with insert_at="E" or "B" come after or before them
		/// </summary>
		protected internal virtual void fillData()
		{
			XMLparser xmlParser = clientManager.getXMLParser();
			Hashtable attrs = xmlParser.getTagAttributes();
			if (attrs.ContainsKey(ConstInterface.MG_ATTR_INCLUDE_FIRST))
				includesFirst_ = XMLparser.getBoolean((string)attrs[ConstInterface.MG_ATTR_INCLUDE_FIRST]);
			if (attrs.ContainsKey(ConstInterface.MG_ATTR_INCLUDE_LAST))
				includesLast_ = XMLparser.getBoolean((string)attrs[ConstInterface.MG_ATTR_INCLUDE_LAST]);
			string insertAt = (string)attrs[ConstInterface.MG_ATTR_INSERT_AT];
			ArrayList chunk = new ArrayList();
			string tag;
			while ((tag = xmlParser.getNextTag()) != null)
			{
				if (tag.Equals(ConstInterface.MG_TAG_DC_VALS))
				{
					DcValues dcVals = new DcValues(clientManager);
					dcVals.fillData(xmlParser);
					dcValues[dcVals.getId()] = dcVals;
				}
				else if (tag.Equals(ConstInterface.MG_TAG_REC))
				{
					Record rec = new Record(0, fieldsTab.getSize());
					rec.fillData(xmlParser, fieldsTab);
					chunk.Add(rec);
				}
				else
				{
					if (tag.Equals("/" + ConstInterface.MG_TAG_DATAVIEW))
						xmlParser.setCurrIndex2EndOfTag();
					break;
				}
			}
			if (INSERT_AT_END.Equals(insertAt))
			{
				records.AddRange(chunk);
				return;
			}
			if (INSERT_AT_BEGIN.Equals(insertAt))
			{
				records.InsertRange(0, chunk);
				if (currRecIdx != Int32.MinValue)
					currRecIdx += chunk.Count;
				if (topRecIdx != Int32.MinValue)
					topRecIdx += chunk.Count;
				return;
			}
			records.Clear();
			records.AddRange(chunk);
			currRecIdx = records.Count == 0 ? Int32.MinValue : 0;
			if (attrs.ContainsKey(ConstInterface.MG_ATTR_CURR_REC))
			{
				int idx = getIdxById(XMLparser.getInt((string)attrs[ConstInterface.MG_ATTR_CURR_REC]));
				if (idx >= 0)
					currRecIdx = idx;
			}
		}

		/// <summary>
		/// asks the server for the records after (or before) those held, when the view has more;
		/// it tells how many came, and moves the index of a record before the first ones over
		/// those put before
		/// </summary>
		private int fetchChunk(ref int idx)
		{
			bool after = idx >= records.Count;
			if (after ? includesLast_ : includesFirst_)
				return 0;
			int held = records.Count;
			task.getMGData().getServerCmdsTab().addCmd(Command.createEventCommand(task.getTaskId(), after ? NEXT_CHUNK : PREV_CHUNK, clientManager));
			clientManager.getServer().execRequest();
			int fetched = records.Count - held;
			// a server that has no more ends the view there
			if (fetched == 0 && after)
				includesLast_ = true;
			else if (fetched == 0)
				includesFirst_ = true;
			if (!after)
				idx += fetched;
			return fetched;
		}

		private int getIdxById(int id)
		{
			for (int i = 0; i < records.Count; i++)
			{
				if (((Record)records[i]).getId() == id)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// the current record; null when there is none
		/// </summary>
		protected internal virtual Record getCurrRec()
		{
			return currRecIdx == Int32.MinValue ? null : (Record)records[currRecIdx];
		}

		/// <summary>
		/// the index of the current record; Int32.MinValue when there is none
		/// </summary>
		protected internal virtual int getCurrRecIdx()
		{
			return currRecIdx;
		}

		protected internal virtual Record getRecByIdx(int idx)
		{
			return (Record)records[idx];
		}

		protected internal virtual int getSize()
		{
			return records.Count;
		}

		protected internal virtual bool isEmpty()
		{
			return records.Count == 0;
		}

		protected internal virtual bool recExists(int idx)
		{
			return idx >= 0 && idx < records.Count;
		}

		protected internal virtual bool recExistsById(int id)
		{
			return getIdxById(id) >= 0;
		}

		/// <summary>
		/// makes the record of the id current, with no event
		/// </summary>
		protected internal virtual void setCurrRec(int id, bool doSuffix)
		{
			int idx = getIdxById(id);
			if (idx >= 0)
				currRecIdx = idx;
		}

		/// <summary>
		/// the index of the record in the table's first row; Int32.MinValue when unset
		/// </summary>
		protected internal virtual int getTopRecIdx()
		{
			return topRecIdx;
		}

		protected internal virtual void setTopRecIdx(int idx)
		{
			prevTopRecIdx = topRecIdx;
			topRecIdx = idx;
		}

		/// <summary>
		/// takes back the last setTopRecIdx
		/// </summary>
		protected internal virtual void restoreTopRecIdx()
		{
			topRecIdx = prevTopRecIdx;
		}

		/// <summary>
		/// set while a scroll of the table moves the current record
		/// </summary>
		protected internal virtual void setTopRecIdxModified(bool val)
		{
			topRecIdxModified = val;
		}

		protected internal virtual bool includesFirst()
		{
			return includesFirst_;
		}

		protected internal virtual bool includesLast()
		{
			return includesLast_;
		}

		protected internal virtual bool hasMainTable()
		{
			return hasMainTable_;
		}

		/// <summary>
		/// makes the record of the index current (Int32.MinValue: the first, Int32.MaxValue: the
		/// last). A move past the records held first asks the server for more, when the view has
		/// more; past those it throws RecordOutOfDataViewException. With doSuffix, the
		/// record left goes through its record suffix first; a suffix that stops the execution
		/// keeps it current and throws. With ignoreCurrRec the move is a plain rebind: no suffix,
		/// and the current record is set again.
		/// </summary>
		protected internal virtual void setCurrRecByIdx(int idx, bool doSuffix, bool ignoreCurrRec, bool refreshForm)
		{
			if (idx == ConstInterface.MG_DATAVIEW_FIRST_RECORD)
				idx = 0;
			else if (idx == ConstInterface.MG_DATAVIEW_LAST_RECORD)
				idx = records.Count - 1;
			// a record past those held is asked from the server, when the view has more
			if (!recExists(idx))
				fetchChunk(ref idx);
			if (!recExists(idx))
				throw new RecordOutOfDataViewException("in DataView.setCurrRecByIdx(): no record at index " + idx);
			Record target = (Record)records[idx];
			if (!ignoreCurrRec)
			{
				if (idx == currRecIdx)
					return;
				if (doSuffix && currRecIdx != Int32.MinValue && task.getLevel() != 'T')
				{
					EventsManager eventsManager = clientManager.getEventsManager();
					eventsManager.handleInternalEvent(task, RECORD_SUFFIX);
					if (task.getForm() != null)
						task.getForm().setSuffixDone();
					if (eventsManager.stopExecution())
						throw new RecordOutOfDataViewException("in DataView.setCurrRecByIdx(): the record suffix stopped the move");
					// the suffix may have removed a new record, so the target is found again
					idx = records.IndexOf(target);
					if (idx < 0)
						throw new RecordOutOfDataViewException("in DataView.setCurrRecByIdx(): the record moved to is gone");
				}
			}
			currRecIdx = idx;
		}

		/// <summary>
		/// adds a new record after the current one and makes it current; with doSuffix the
		/// current record goes through its record suffix first, and a stopped suffix adds none
		/// (-1). It returns the new record's index.
		/// </summary>
		protected internal virtual int addRecord(bool doSuffix, bool ignoreCurrRec)
		{
			if (doSuffix && currRecIdx != Int32.MinValue && task.getLevel() != 'T')
			{
				clientManager.getEventsManager().handleInternalEvent(task, RECORD_SUFFIX);
				if (clientManager.getEventsManager().stopExecution())
					return -1;
			}
			Record rec = new Record(newRecId--, fieldsTab.getSize());
			for (int i = 0; i < fieldsTab.getSize(); i++)
			{
				Field field = fieldsTab.getField(i);
				rec.setFieldValue(i, field.getDefaultValue(), false);
			}
			rec.clearFlagsHistory();
			rec.setMode(ConstInterface.OP_INSERT);
			rec.setNewRec();
			int idx = currRecIdx == Int32.MinValue ? 0 : currRecIdx + 1;
			records.Insert(idx, rec);
			currRecIdx = idx;
			return idx;
		}

		/// <summary>
		/// takes the current record out of the view; one that the server has stays in the
		/// changed records as a deletion. The record at the same place becomes current, or the
		/// one before it.
		/// </summary>
		protected internal virtual void removeCurrRec()
		{
			Record rec = getCurrRec();
			if (rec == null)
				return;
			records.RemoveAt(currRecIdx);
			if (rec.sendToServer() && !rec.isNewRec())
			{
				rec.clearMode();
				rec.setMode(ConstInterface.OP_DELETE);
				if (!modifiedRecs.Contains(rec))
					modifiedRecs.Add(rec);
			}
			else
				modifiedRecs.Remove(rec);
			if (records.Count == 0)
				currRecIdx = Int32.MinValue;
			else if (currRecIdx >= records.Count)
				currRecIdx = records.Count - 1;
		}

		/// <summary>
		/// cancels the changes of the current record: a new record is removed and the one before
		/// it becomes current; another gets back the values it had when it was entered
		/// </summary>
		protected internal virtual void cancelEdit()
		{
			cancelEdit(true, true);
		}

		/// <summary>
		/// cancels the changes of the current record; removeFromModified also takes it out of the
		/// records changed for the server, restoreValues gives it back its values
		/// </summary>
		protected internal virtual void cancelEdit(bool removeFromModified, bool restoreValues)
		{
			Record rec = getCurrRec();
			if (rec == null)
				return;
			if (rec.isNewRec())
			{
				records.RemoveAt(currRecIdx);
				modifiedRecs.Remove(rec);
				currRecIdx = records.Count == 0 ? Int32.MinValue : Math.Max(0, currRecIdx - 1);
				return;
			}
			if (removeFromModified)
				modifiedRecs.Remove(rec);
			if (restoreValues && original != null && original.getId() == rec.getId())
				rec.restore(original);
			rec.clearMode();
			rec.resetModified();
			rec.resetUpdated();
		}

		/// <summary>
		/// keeps the current record's values as they are, for cancelling later changes
		/// </summary>
		protected internal virtual void saveOriginal()
		{
			Record rec = getCurrRec();
			original = rec == null ? null : rec.replicate();
		}

		/// <summary>
		/// puts the current record in the records changed for the server
		/// </summary>
		protected internal virtual void addCurrToModified()
		{
			Record rec = getCurrRec();
			if (rec != null && !modifiedRecs.Contains(rec))
				modifiedRecs.Add(rec);
		}

		/// <summary>
		/// appends the records changed for the server, &lt;dataview taskid=".."&gt; with their
		/// &lt;rec&gt;s, and empties the changed records
		/// </summary>
		protected internal virtual void buildXML(System.Text.StringBuilder message)
		{
			if (modifiedRecs.Count == 0)
				return;
			message.Append(ConstInterface.START_TAG + ConstInterface.MG_TAG_DATAVIEW + " " + ConstInterface.MG_ATTR_TASKID
				+ "=\"" + task.getTaskId() + "\"" + ConstInterface.TAG_CLOSE);
			foreach (Record rec in modifiedRecs)
			{
				rec.buildXML(message);
				rec.setUpdated();
			}
			message.Append(ConstInterface.START_TAG + "/" + ConstInterface.MG_TAG_DATAVIEW + ConstInterface.TAG_CLOSE);
			modifiedRecs.Clear();
			sentSinceCommit = true;
		}

		protected internal virtual bool hasModifiedRecs()
		{
			return modifiedRecs.Count > 0;
		}

		/// <summary>
		/// whether records changed since the task's transaction was last committed: still to
		/// send, or gone with an earlier request
		/// </summary>
		protected internal virtual bool changedSinceCommit()
		{
			return hasModifiedRecs() || sentSinceCommit;
		}

		protected internal virtual void setCommitted()
		{
			sentSinceCommit = false;
		}

		protected internal virtual bool recInModifiedTab(int id)
		{
			foreach (Record rec in modifiedRecs)
			{
				if (rec.getId() == id)
					return true;
			}
			return false;
		}

		/// <summary>
		/// keeps the current record as the one before
		/// </summary>
		protected internal virtual void setPrevCurrRec()
		{
			prevCurrRec = getCurrRec();
		}

		protected internal virtual void setPrevCurrRec(Record rec)
		{
			prevCurrRec = rec;
		}

		/// <summary>
		/// the value and null flag ("1" null, "0" not) that the field has in the record before
		/// the current one; null when there is none
		/// </summary>
		protected internal virtual string[] getDitto(Field field)
		{
			Record source = prevCurrRec;
			if (source == null || source == getCurrRec())
				source = currRecIdx > 0 ? (Record)records[currRecIdx - 1] : null;
			if (source == null)
				return null;
			return new string[]{source.isNull(field.getId()) ? "1" : "0", source.getFieldValue(field.getId())};
		}

		/// <summary>
		/// computes the current record again: the controls that depend on expressions show their
		/// values again
		/// </summary>
		protected internal virtual void currRecCompute(bool forceClientCompute)
		{
			Record rec = getCurrRec();
			if (rec == null || task.getForm() == null)
				return;
			rec.setInCompute(true);
			try
			{
				task.getForm().refreshOnExpressions();
			}
			finally
			{
				rec.setInCompute(false);
			}
		}

		/// <summary>
		/// shows the subform tasks again for the record entered
		/// </summary>
		protected internal virtual void computeSubForms()
		{
			foreach (Task subTask in task.getSubTasks())
			{
				if (subTask.isSubForm() && subTask.getForm() != null)
					subTask.getForm().refreshDisplay('F');
			}
		}

		/// <summary>
		/// the selection-list values of the id; the empty choice for a negative id
		/// </summary>
		protected internal virtual DcValues getDcValues(int dcId)
		{
			DcValues dcVals = dcId < 0 ? null : (DcValues)dcValues[dcId];
			return dcVals == null ? clientManager.getEmptyChoice() : dcVals;
		}
	}
}
