using System;

namespace browserClient
{
	/// <summary>
	/// A task of a window: its properties, data view, form and run-time state, filled from its <task> XML.
	/// </summary>
	class Task
	{
		protected internal const int FLOW_BACK = -1;

		protected internal virtual bool checkAndCommit(bool reversibleExit, char when)
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool checkProp(int propId, bool defaultRet)
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool checkRefreshSubTasks()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool endTask(bool reversibleExit, bool onlyDescs)
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool evalEndCond(string evalTime)
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool getAfterRetry()
		{
			throw new NotImplementedException();
		}

		protected internal virtual int getCompIdx()
		{
			throw new NotImplementedException();
		}

		protected internal virtual Task getContextTask()
		{
			throw new NotImplementedException();
		}

		protected internal virtual Field getCurrField()
		{
			throw new NotImplementedException();
		}

		protected internal virtual Control getCurrVerifyCtrl()
		{
			throw new NotImplementedException();
		}

		protected internal virtual DataView getDataView()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool getExecEndTask()
		{
			throw new NotImplementedException();
		}

		protected internal virtual Expression getExpById(int id)
		{
			throw new NotImplementedException();
		}

		protected internal virtual Field getField(int taskIdx, int fldIdx, bool flag)
		{
			throw new NotImplementedException();
		}

		protected internal virtual int getFlowMode()
		{
			throw new NotImplementedException();
		}

		protected internal virtual Form getForm()
		{
			throw new NotImplementedException();
		}

		protected internal virtual string getHelpItem(int idx)
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool getInCreateLine()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool getInRecordSuffix()
		{
			throw new NotImplementedException();
		}

		protected internal virtual Control getLastParkedCtrl()
		{
			throw new NotImplementedException();
		}

		protected internal virtual char getLevel()
		{
			throw new NotImplementedException();
		}

		protected internal virtual MGData getMGData()
		{
			throw new NotImplementedException();
		}

		protected internal virtual char getMode()
		{
			throw new NotImplementedException();
		}

		protected internal virtual char getOriginalTaskMode()
		{
			throw new NotImplementedException();
		}

		protected internal virtual Task getParent()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool getPreventRecordSuffix()
		{
			throw new NotImplementedException();
		}

		protected internal virtual Property getProp(int id)
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool getRecordSpinning()
		{
			throw new NotImplementedException();
		}

		protected internal virtual TaskCache getTaskCache()
		{
			throw new NotImplementedException();
		}

		protected internal virtual string getTaskId()
		{
			throw new NotImplementedException();
		}

		protected internal virtual int getWinNum()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void handleEventOnSlaveTasks(int internalEvtCode)
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool hasSubTasks()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool inSelect()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool inheritPropertyFromParent(int propId)
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool isAborting()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool isDescendentOf(Task task)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void isFirstRecordCycle(bool val)
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool isStarted()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool isSubForm()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool isTryingToStop()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void moveToFirstCtrl()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool mustConfirmInDeleteMode()
		{
			throw new NotImplementedException();
		}

		protected internal virtual string queryTaskPath()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void refreshDisplay(bool flag)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setAfterRetry(bool val)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setContextTask(Task context)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setCurrVerifyCtrl(Control ctrl)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setDirection(int direction)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setFlowMode(int flowMode)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setInCreateLine(bool val)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setInRecordSuffix(bool val)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setInSelect(bool val)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setLastModifiedCtrl(Control ctrl)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setLastParkedCtrl(Control ctrl)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setLevel(char level)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setOriginalTaskMode(char mode)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setPreventRecordSuffix(bool val)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setProp(int propId, char val)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setRecordSpinning(bool val)
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool startProcess()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool transactionFailed(char level)
		{
			throw new NotImplementedException();
		}

		protected internal Task(ClientManager cm)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// reads the &lt;task&gt; at the parser's cursor into the window's tasks
		/// </summary>
		protected internal virtual void fillData(MGData mgd, Task parent)
		{
			throw new NotImplementedException();
		}
	}
}
