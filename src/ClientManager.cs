using System;
using System.Text;
using mshtml;

namespace browserClient
{
	/// <summary>
	/// The object that the page hosts: it starts the program, owns its parts and runs the events of the page.
	/// </summary>
	public class ClientManager
	{
		internal void addLateCmd(int mgdId, GUICommands cmd)
		{
			throw new NotImplementedException();
		}

		internal string buildXML(StringBuilder message)
		{
			throw new NotImplementedException();
		}

		internal bool canSpawnIEonNewMergeWin()
		{
			throw new NotImplementedException();
		}

		internal void clearEOW()
		{
			throw new NotImplementedException();
		}

		internal string encryptString(string plain)
		{
			throw new NotImplementedException();
		}

		internal Object getContainer()
		{
			throw new NotImplementedException();
		}

		internal Control getCurrClickedRadio()
		{
			throw new NotImplementedException();
		}

		internal KeyboardItem getCurrKbdItm()
		{
			throw new NotImplementedException();
		}

		internal MGData getCurrMGData()
		{
			throw new NotImplementedException();
		}

		internal DisplayConvertor getDisplayConvertor()
		{
			throw new NotImplementedException();
		}

		internal DcValues getEmptyChoice()
		{
			throw new NotImplementedException();
		}

		internal Environment getEnvironment()
		{
			throw new NotImplementedException();
		}

		internal EventProcessor getEventProcessor()
		{
			throw new NotImplementedException();
		}

		internal IHTMLWindow2 getEventWindow()
		{
			throw new NotImplementedException();
		}

		internal EventsManager getEventsManager()
		{
			throw new NotImplementedException();
		}

		internal GUIManager getGUIManager()
		{
			throw new NotImplementedException();
		}

		internal bool getInJsLoop()
		{
			throw new NotImplementedException();
		}

		internal bool getIsSystemEvent()
		{
			throw new NotImplementedException();
		}

		internal Control getLastFocusedControl()
		{
			throw new NotImplementedException();
		}

		internal string getMessageString(int msgId)
		{
			throw new NotImplementedException();
		}

		internal MGDataTable getMgDataTab()
		{
			throw new NotImplementedException();
		}

		internal JSeventDetails getMouseDownJsed()
		{
			throw new NotImplementedException();
		}

		internal Control getNextParkedCtrl()
		{
			throw new NotImplementedException();
		}

		internal Server getServer()
		{
			throw new NotImplementedException();
		}

		internal IHTMLWindow2 getWindowsArrayElement(int winNum)
		{
			throw new NotImplementedException();
		}

		internal int getWindowsArraySize()
		{
			throw new NotImplementedException();
		}

		internal XMLparser getXMLParser()
		{
			throw new NotImplementedException();
		}

		internal void initData(string xmlData, int winNum, bool inPlace, bool isModal, Task callingTask, Object reserved)
		{
			throw new NotImplementedException();
		}

		internal bool isAstra()
		{
			throw new NotImplementedException();
		}

		internal static bool isMagicThread()
		{
			throw new NotImplementedException();
		}

		internal bool isScrambled()
		{
			throw new NotImplementedException();
		}

		internal bool isServerAccess()
		{
			throw new NotImplementedException();
		}

		internal bool logGuiMsgs()
		{
			throw new NotImplementedException();
		}

		internal void logit(string msg)
		{
			throw new NotImplementedException();
		}

		internal int modalWinsStackPeek()
		{
			throw new NotImplementedException();
		}

		internal void modalWinsStackPush(int winNum)
		{
			throw new NotImplementedException();
		}

		internal void printConsole(string msg)
		{
			throw new NotImplementedException();
		}

		internal string processEvent(string type, string name, string val, string srcNum, string tsk, string winNum, string modifier, string keyCode, bool isCtrlParkable, string partName, string partNum, string partTaskId, bool isPartParkable)
		{
			throw new NotImplementedException();
		}

		internal void resetClick()
		{
			throw new NotImplementedException();
		}

		internal void resetInJsLoop()
		{
			throw new NotImplementedException();
		}

		internal void saveClickCoordinates(string ctrlNum, int winNum, int clientX, int clientY, int offsetX, int offsetY)
		{
			throw new NotImplementedException();
		}

		internal void setCurrWindow(int winNum)
		{
			throw new NotImplementedException();
		}

		internal void setEventWindow(IHTMLWindow2 win)
		{
			throw new NotImplementedException();
		}

		internal void setLastFocusedCtrl(Control ctrl)
		{
			throw new NotImplementedException();
		}

		internal void setNextParkedCtrl(Control ctrl)
		{
			throw new NotImplementedException();
		}

		internal void setReturnToCtrl(Control ctrl)
		{
			throw new NotImplementedException();
		}

		internal void setScramble()
		{
			throw new NotImplementedException();
		}

		internal void setWindowsArrayElement(int winNum, IHTMLWindow2 win)
		{
			throw new NotImplementedException();
		}

		internal void signalEOW()
		{
			throw new NotImplementedException();
		}

		internal void startProg()
		{
			throw new NotImplementedException();
		}

		internal void writeDevToLog(string msg)
		{
			throw new NotImplementedException();
		}

		internal void writeErrorToLog(string msg)
		{
			throw new NotImplementedException();
		}

		internal void writeErrorToLog(string msg, Exception ex)
		{
			throw new NotImplementedException();
		}

		internal void writeGuiToLog(string msg)
		{
			throw new NotImplementedException();
		}

		internal void writePerfToLog(string msg)
		{
			throw new NotImplementedException();
		}

		internal void writeQcToLog(string msg)
		{
			throw new NotImplementedException();
		}
	}
}
