using System;

namespace browserClient
{
	/// <summary>
	/// The records of a task that the client holds, with the current and the top record.
	/// </summary>
	class DataView
	{
		protected internal virtual void addCurrToModified()
		{
			throw new NotImplementedException();
		}

		protected internal virtual int addRecord(bool doSuffix, bool ignoreCurrRec)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void cancelEdit()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void cancelEdit(bool onlyCurr, bool keepRec)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void computeSubForms()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void currRecCompute(bool forceClientCompute)
		{
			throw new NotImplementedException();
		}

		protected internal virtual Record getCurrRec()
		{
			throw new NotImplementedException();
		}

		protected internal virtual Record getRecByIdx(int idx)
		{
			throw new NotImplementedException();
		}

		protected internal virtual int getCurrRecIdx()
		{
			throw new NotImplementedException();
		}

		protected internal virtual DcValues getDcValues(int dcId)
		{
			throw new NotImplementedException();
		}

		protected internal virtual string[] getDitto(Field field)
		{
			throw new NotImplementedException();
		}

		protected internal virtual FieldsTable getFieldsTab()
		{
			throw new NotImplementedException();
		}

		protected internal virtual int getSize()
		{
			throw new NotImplementedException();
		}

		protected internal virtual int getTopRecIdx()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool hasMainTable()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool includesFirst()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool includesLast()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool isEmpty()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool recExists(int idx)
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool recExistsById(int id)
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool recInModifiedTab(int id)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void removeCurrRec()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void restoreTopRecIdx()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void saveOriginal()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setCurrRec(int id, bool doSuffix)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setCurrRecByIdx(int idx, bool doSuffix, bool ignoreCurrRec, bool refreshForm)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setPrevCurrRec()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setPrevCurrRec(Record rec)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setTopRecIdx(int idx)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setTopRecIdxModified(bool val)
		{
			throw new NotImplementedException();
		}
	}
}
