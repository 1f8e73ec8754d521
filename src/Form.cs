using System;
using System.Collections;
namespace browserClient
{
	
	/// <summary> This class holds the list of fields
    /// </summary>
	
	class Form
	{
		private const int PROP_VISIBLE = 61;
		private const int PROP_TASK_MODE = 197;
		private const int PROP_ALLOW_CREATE = 202;

		private const int EXIT = 14;
		private const int ADD_RECORD = 37;
		private const int RECORD_PREFIX = 1003;
		private const int RECORD_SUFFIX = 1004;
		private const int CONTROL_SUFFIX = 1006;
		private const int MSG_CANT_PARK = 11;

		private System.String name = null;
        private PropTable propTab = null;
		private ControlTable ctrlTab = null;
		private Task task = null;
		
		private int currTblRow = System.Int32.MinValue;
		private int destTblRow = System.Int32.MinValue;
		private int tableSize = System.Int32.MinValue;
		private int lastValidRow = System.Int32.MinValue;
		
		private DataView dv = null;
		private FieldsTable fieldsTab = null;
		private ClientManager clientManager = null;
		private EventsManager eventsManager = null;
		private GUIManager guiManager = null;
		private XMLparser xmlParser = null;
		
		private bool inRefreshDisp = false;
		private bool inRestore_ = false;
		
		//Head of the tabbing order controls list 
		private Control ctrlOrderHead = null;
		
		//Tail of the tabbing order controls list 
		private Control ctrlOrderTail = null;

        private bool tableRefreshed = false;

        private bool formRefreshed_ = false;

        //Used to accelerate the refresh display of repeatable controls in line mode 
        private System.Collections.ArrayList ctrlsOfDiffTabs = null;

        //Indicates whether suffix of a modifyed record was done 
        private bool suffixDone = false;
		
		internal Form(ClientManager clientManager_)
		{
            clientManager = clientManager_;
            eventsManager = clientManager.getEventsManager();
            guiManager = clientManager.getGUIManager();
            xmlParser = clientManager.getXMLParser();
            propTab = new PropTable(clientManager);
            ctrlTab = new ControlTable(clientManager);
		}
		
		internal void  fillData(Task taskRef)
		{
			// The first non-null task passed in is kept; later calls never replace it, and dv is
			// bound from that task only once.
			if (task == null && taskRef != null)
			{
				task = taskRef;
			}
			
			if (dv == null)
			{
				dv = task.getDataView();
				fieldsTab = dv.getFieldsTab();
			}
			
			String tag;
			// Tags are consumed until doWithInternal returns false, so a null tag, the closing
			// form tag or any unknown tag ends the loop.
			do 
             {
                 tag = xmlParser.getNextTag();
             }while (doWithInternal(tag));
		}

        //Returns false at close tag (FINISH_Form_TAG) or at an unknown tag 
        private bool doWithInternal(System.String foundTagName)
        {
            if (foundTagName == null)
            {
                return false;
            }

            if (foundTagName.Equals(ConstInterface.MG_TAG_FORM))
            {
                FillName();
            }
            else if (foundTagName.Equals(ConstInterface.MG_TAG_PROP))
            {
                propTab.fillData(this, Property.PARENT_TYPE_FORM, task);
            }
            else if (foundTagName.Equals(ConstInterface.MG_TAG_CONTROL))
            {
                ctrlTab.fillData(task);
            }
            else if (foundTagName.Equals('/' + ConstInterface.MG_TAG_FORM))
            {
                xmlParser.setCurrIndex2EndOfTag();
                return false;
            }
            else
            {
                return false;
            }

            return true;
        }
		
		
		private void  FillName()
		{
			
			//start_of_tag <FS N="Form_Name" /> end_of_tag
			int indexOfNextChar = xmlParser.getXMLdata().IndexOf(ConstInterface.TAG_CLOSE, xmlParser.getCurrIndex());
			// Guards the case where no tag close follows the current index; the name is then left
			// null and only an error is logged.
			if (indexOfNextChar != -1 && indexOfNextChar < xmlParser.getXMLdata().Length)
			{
				String subString = xmlParser.getXMLsubstring(indexOfNextChar);
				
				// Skips past the form tag name so the attribute tokens that follow are read from
				// after it.
				xmlParser.add2CurrIndex(subString.IndexOf(ConstInterface.MG_TAG_FORM) + ConstInterface.MG_TAG_FORM.Length);
				
				System.Collections.ArrayList tokens = XMLparser.getTokens(xmlParser.getXMLsubstring(indexOfNextChar), ConstInterface.XML_ATTR_DELIM);
				// Tokens come as name/value pairs, so the step is 2 and an odd token count would
				// index past the end at tokens[i + 1].
				for (int i = 0; i < tokens.Count; i += 2)
				{
					String aName = (String) tokens[i];
					String value_ = (String) tokens[i + 1];
					
					if (aName.Equals(ConstInterface.MG_ATTR_NAME))
					{
						name = xmlParser.ChangeSpecial(value_);
					}
					else
					{
						clientManager.writeErrorToLog("There is no such attr. to<form> tag, insert case to Form.FillName for " + aName);
					}
				}
				
				// Moves the parser one past the tag close character so the next getNextTag starts
				// after this tag.
				indexOfNextChar++;
				xmlParser.setCurrIndex(indexOfNextChar);
				
				return ;
			}
			
			clientManager.writeErrorToLog("in Form.FillName() out of bounds");
		}
		
		
		/// <summary>
		/// 'F' refreshes table and controls, 'T' only the table rows, 'C' only the controls and
		/// properties.
		/// </summary>
		internal void  refreshDisplay(char refreshType)
		{
			// 'F', 'T', 'C' 
			
			if (task.isAborting())
			{
				return ;
			}
			
			Record currRec = dv.getCurrRec();
			// Skips refreshing while the current record is being computed, unless it is a new
			// record.
			if (currRec.inCompute() && !currRec.isNewRec())
			{
				return ;
			}

            // The lock only guards the test-and-set of inRefreshDisp, so a nested call made while
            // redrawing returns at once instead of recursing.
            lock (this)
            {
                if (inRefreshDisp)
                {
                    return;
                }

                inRefreshDisp = true;
            }
			
			// The window number from beforeGUICommands must be handed back to afterGUICommands, which
			// the finally block always does.
			int oldWinNum = guiManager.beforeGUICommands(task);
			try
			{
				if ((refreshType == 'F' || refreshType == 'T') && isLineMode())
				{
					refreshTable();
                    displayRow(true);
				}
				if (refreshType == 'F' || refreshType == 'C')
				{
					refreshControls(false);
					refreshProps();
				}
			}
			finally
			{
				inRefreshDisp = false;
				guiManager.afterGUICommands(oldWinNum);
			}

            // The form counts as refreshed after a controls refresh in screen mode, or in line
            // mode once the table has been drawn; displayRow draws rows only after that.
            if (refreshType == 'C')
            {
                if (!isLineMode() || tableRefreshed)
                {
                    formRefreshed_ = true;
                }
            }
		}
		
		
		private void  refreshProps()
		{
			propTab.refreshDisplay(false, false);
		}
		
		/// <summary> This method is for the Form.toggleTableCollapsExpanded</summary>
		
		internal void  changeTableVisibility(bool visible, Control tableControl)
		{
			// save original cursor position 
			int origCurrRow = getCurrRow();
            // Walking past the last fetched record throws RecordOutOfDataViewException, which ends
            // the walk early and is not an error.
            try
            {
                // for all rows 
                for (int i = 0; i <= lastValidRow; i++)
                {
                    setCurrRow(i, false, true);
                    displayRow(visible);

                    // for all controls in form 
                    for (int ctrlNum = 0; ctrlNum < ctrlTab.getSize() && (visible && i != origCurrRow); ctrlNum++)
                    {
                        Control ctrl = ctrlTab.getCtrl(ctrlNum);
                        // if the  control belongs to the current table 
                        if (ctrl.getParentTable() == tableControl)
                        {
                            // For each row whose saved value of PROP_VISIBLE reads false, the
                            // control is redrawn so it stays hidden once the table is shown.
                            Property visualProp = ctrl.getProp(PROP_VISIBLE);
                            if (visualProp != null)
                            {
                                System.String prevValue = visualProp.getPrevValue(i);
                                if (prevValue != null)
                                {
                                    bool isControlVisible = DisplayConvertor.toBoolean(prevValue);
                                    // if the control is NOT visible 
                                    if (!isControlVisible)
                                    {
                                        visualProp.refreshDisplay(true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (RecordOutOfDataViewException)
            {
                //done with refresh
            }

			// restore original cursor position 
			restoreOldCurrRow(origCurrRow);
			
			// The cursor row is restored before this final refresh so the controls show the
			// original record.
			refreshDisplay('C');
		}
		

        private void refreshTable()
        {
            clientManager.writeDevToLog("Start form.refreshTable()");

            // original cursor row 
            int origCurrRow = getCurrRow();
            int origCurrRec = dv.getCurrRecIdx();
            // On the first table refresh the top record is placed so the current record is
            // visible: with 10 rows and current index 14, top becomes 14 - 5 + 1 = 10 and the
            // cursor row 4.
            if (!tableRefreshed && origCurrRec >= 0)
            {
                origCurrRow = dv.getCurrRecIdx();
                if (origCurrRow + 1 > getTableSize())
                {
                    dv.setTopRecIdx(origCurrRow - (getTableSize() / 2) + 1);
                    origCurrRow -= dv.getTopRecIdx();
                }
                else
                {
                    dv.setTopRecIdx(0);
                }
            }
            else
            {
                // On later refreshes an unset row becomes row 0, and an unset top index takes the
                // current record index.
                if (origCurrRow == System.Int32.MinValue)
                {
                    origCurrRow = 0;
                }
                if (dv.getTopRecIdx() == System.Int32.MinValue)
                {
                    dv.setTopRecIdx(origCurrRec);
                }
            }

            tableRefreshed = true;
            // Reset so that only rows that really hold a record are counted while the rows are
            // drawn below.
            lastValidRow = System.Int32.MinValue;

            // for all rows 
            for (int rowNum = 0; rowNum < tableSize; rowNum++)
            {
                // A row past the end of the data view throws; that row is hidden and lastValidRow
                // keeps the previous row.
                try
                {
                    setCurrRow(rowNum, false, true);
                    displayRow(true);
                    lastValidRow = rowNum;
                }
                catch (RecordOutOfDataViewException)
                {
                    // row was not set - continue to next row 
                    displayRow(false);
                }
                // Repeatable controls are drawn for every filled row except the cursor row, whose
                // controls refreshControls(false) draws later.
                if (rowNum != origCurrRow && rowNum == lastValidRow)
                {
                    refreshControls(true);
                }
            }

            // restore original cursor 
            if (origCurrRow <= lastValidRow)
            {
                restoreOldCurrRow(origCurrRow);
            }
            else
            {
                currTblRow = origCurrRow;
                displayRow(false);
                restoreOldCurrRow(lastValidRow);
            }

            clientManager.writeDevToLog("End form.refreshTable()");
        }
		
		
		private void  refreshControls(bool repeatableOnly)
		{
			// Nothing is drawn while the data view has no current record.
			if (dv.getCurrRecIdx() == System.Int32.MinValue)
			{
				return ;
			}
			
			// THE FIRST PASS handles only non-repeatable array controls 
			int ctrlIdx = 0;
			while (ctrlIdx < ctrlTab.getSize())
			{
				Control currCtrl = ctrlTab.getCtrl(ctrlIdx);
				if (currCtrl.getType() == 'A')
				{
					currCtrl.refreshDisplay();
				}
				ctrlIdx++;
			}
			
			// THE SECOND PASS- all other controls, except those which are FORM control type 
			ctrlIdx = 0;
			while (ctrlIdx < ctrlTab.getSize())
			{
				Control currCtrl = ctrlTab.getCtrl(ctrlIdx);
				if (currCtrl.getType() != 'A')
				{
					if (currCtrl.isRepeatable() || !repeatableOnly)
					{
						currCtrl.refreshDisplay();
					}
				}
				ctrlIdx++;
			}
			
			// show the selected row of each table 
            if (!repeatableOnly)
            {
                if (ctrlsOfDiffTabs == null)
                {
                    createCtrlsOfDiffTabsVec();
                }
                ctrlIdx = 0;
                while (ctrlIdx < ctrlsOfDiffTabs.Count)
                {
                    Control currCtrl = ((Control)ctrlsOfDiffTabs[ctrlIdx]);
                    Control parentTable = currCtrl.getParentTable();
                    // The selected row is shown only where the parent table has both property 216
                    // and PROP_VISIBLE set.
                    if (parentTable.checkProp(216, true) && parentTable.checkProp(PROP_VISIBLE, true))
                    {
                        guiManager.selectRow(currCtrl);
                    }
                    ctrlIdx++;
                }
            }
		}
		
		
		internal Control getControlFromTable(Control table)
		{
			return ctrlTab.getControlFromTable(table);
		}

        internal void setStyle2D()
        {
            for (int ctrlIdx = 0; ctrlIdx < ctrlTab.getSize(); ctrlIdx++)
            {
                Control ctrl = ctrlTab.getCtrl(ctrlIdx);
                ctrl.setStyle(true, true);
            }
        }

        /// <summary>
        /// Drawing is skipped until the form has been marked refreshed; one control per table
        /// stands for each table's rows.
        /// </summary>
        void displayRow(bool val)
        {
            if (ctrlsOfDiffTabs == null)
            {
                createCtrlsOfDiffTabsVec();
            }
            if (formRefreshed())
            {
                for (int ctrlIdx = 0; ctrlIdx < ctrlsOfDiffTabs.Count; ctrlIdx++)
                {
                    Control ctrl = ((Control)ctrlsOfDiffTabs[ctrlIdx]);
                    guiManager.displayRow(ctrl, val);
                }
            }
        }

        /// <summary> Creates a vector that contains all repeatable controls, each from a different</summary>
        /// <summary> table.
        /// This vector is used in Form.refreshControls() to hide the rows that are
        /// not in range (between lastValidRow and tableSize)
        /// </summary>
        internal void createCtrlsOfDiffTabsVec()
        {
            
            ctrlsOfDiffTabs = new System.Collections.ArrayList();
            Control currCtrl;
            Control ctrlParentTable;
            System.Collections.ArrayList usedParentsVec = new System.Collections.ArrayList();
            for (int ctrlIdx = 0; ctrlIdx < ctrlTab.getSize(); ctrlIdx++)
            {
                currCtrl = ctrlTab.getCtrl(ctrlIdx);
                if (currCtrl.isRepeatable())
                {
                    ctrlParentTable = currCtrl.getParentTable();
                    if (ctrlParentTable != null)
                    {
                        if (!usedParentsVec.Contains(ctrlParentTable))
                        {
                            usedParentsVec.Add(ctrlParentTable);
                            ctrlsOfDiffTabs.Add(currCtrl);
                        }
                    }
                }
            }
        }

        internal Control getCtrl(int ctrlIdx)
        {
            return ctrlTab.getCtrl(ctrlIdx);
        }

        internal int getCtrlCount()
        {
            return ctrlTab.getSize();
        }
		
		/// <summary>
		/// The table size can be set only once; a later call is logged and ignored, leaving the
		/// first size.
		/// </summary>
		internal void  setTableSize(int size)
		{
			if (tableSize != System.Int32.MinValue)
			{
				clientManager.writeErrorToLog("in Form.setTableSize() an attempt to redefine the size of the table: " + size);
				return ;
			}
			tableSize = size;
		}
		
		internal int getTableSize()
		{
			return tableSize;
		}
		
		/*
		If doSuffix = false, then don't do suffix logic on the current record. 
		Moves the current row to rowNum.
		*/
        internal void setCurrRow(int rowNum, bool doSuffix, bool ignoreCurrRec)
        {
            if (isScreenMode() || rowNum >= tableSize || dv == null)
            {
                throw new System.ApplicationException("in Form.setCurrRow() no table or illegal row number: " + rowNum);
            }
            int topRecIdx = dv.getTopRecIdx();
            if (topRecIdx < 0)
            {
                topRecIdx = 0;
                dv.setTopRecIdx(topRecIdx);
            }
            // currTblRow and destTblRow are set to rowNum in finally, even when moving to the
            // record throws, so a failed move still leaves rowNum as the current row;
            // restoreOldCurrRow relies on this.
            try
            {
                destTblRow = rowNum;
                // The record index is the top index plus the row: top 20, row 3 gives record 23.
                dv.setCurrRecByIdx(topRecIdx + rowNum, doSuffix, ignoreCurrRec, true);
            }
            finally
            {
                currTblRow = rowNum;
                destTblRow = rowNum;
            }
        }
		
		
		internal int getCurrRow()
		{
			return currTblRow;
		}
		
		/// <summary> Scroll the current table horizontally or vertically</summary>
		
		internal void  moveInView(char unit, char direction)
		{
			moveInView(unit, direction, true);
		}

        /// <summary>
        /// returnToCtrl false leaves focus placement to the caller, as moveInRow does when it wraps
        /// to the next record.
        /// </summary>
        void moveInView(char unit, char direction, bool returnToCtrl)
        {

            int addOnValue; // rows related 
            int origCurrRow = getCurrRow();
            int oldCurrRecId = int.MinValue;
            int currRecId;
            Control lastParkedCtrl = null;
            bool succeded = false;
            Record currRec = dv.getCurrRec();
            char oldMode = ' ';

            // 'T' means table, 'P' means page, 'R' means record 
            if (unit == 'T')
            {
                try
                {
                    if (direction == 'B')
                    {
                        // MinValue and MaxValue ask the data view for its first and last record.
                        dv.setCurrRecByIdx(System.Int32.MinValue, true, false, true);
                        if (isLineMode())
                        {
                            dv.setTopRecIdx(0);
                            setCurrRow(0, false, false);
                        }
                    }
                    else
                    {
                        dv.setCurrRecByIdx(System.Int32.MaxValue, true, false, true);
                        if (isLineMode())
                        {
                            // last record, will be calcualted to be at the end of table displayed 
                            dv.setTopRecIdx(dv.getCurrRecIdx() - tableSize + 1);
                            if (dv.getTopRecIdx() >= 0)
                            {
                                setCurrRow(tableSize - 1, false, false);
                            }
                            else
                            {
                                // set lastRecord to be at the beginning of table displayed 
                                dv.setTopRecIdx(0);
                                setCurrRow(dv.getCurrRecIdx(), false, false);
                            }
                        }
                    }

                    refreshDisplay('F');
                }
                catch (RecordOutOfDataViewException)
                {
                    // can not move to last/first record 
                    guiManager.beep();
                }
            }
            else
            {
                // set the value by which to move 
                if (unit == 'P' && isLineMode())
                {
                    // A page up by 'B' moves back to row 0 and 'E' moves down to the last valid
                    // row; other directions move a whole table.
                    switch (direction)
                    {

                        case 'B':
                            addOnValue = currTblRow;
                            break;

                        case 'E':
                            addOnValue = lastValidRow - currTblRow;
                            break;

                        default:
                            addOnValue = tableSize;
                            break;

                    }
                }
                else
                {
                    addOnValue = 1;
                }

                // 'P' and 'B' move backward, so the step is made negative.
                addOnValue = (direction == 'P' || direction == 'B') ? -addOnValue : addOnValue;

                if (isLineMode())
                {
                    // The view scrolls for page next or previous, or for a record move off the top
                    // or bottom row; every other move stays within the shown rows.
                    if (unit == 'P' && (direction == 'N' || direction == 'P') || unit == 'R' && ((direction == 'N' && getCurrRow() == tableSize - 1) || (direction == 'P' && getCurrRow() == 0)))
                    {
                        // Returns without a beep when already at the very first record and the
                        // view holds the first record.
                        if (direction == 'P'
                                && (unit == 'R' || unit == 'P')
                                && getCurrRow() == 0
                                && dv.getCurrRecIdx() == 0
                                && dv.includesFirst()
                            )
                        {
                            return;
                        }

                        if (direction == 'N'
                                && unit == 'P'
                                && getCurrRow() == getLastValidRow()
                                && dv.getCurrRecIdx() == dv.getSize() - 1
                                && dv.includesLast()
                            )
                        {
                            return;
                        }

                        // The old record id tells below whether the failed move still left the
                        // same record current.
                        oldCurrRecId = dv.getCurrRec().getId();
                        dv.setTopRecIdx(dv.getTopRecIdx() + addOnValue);
                        dv.setTopRecIdxModified(true);
                        try
                        {
                            // setSuffixDone may set this during the move; it is read below to tell
                            // whether suffix work already ran.
                            suffixDone = false;
                            // error may be thrown from here 
                            dv.setCurrRecByIdx(dv.getCurrRecIdx() + addOnValue, true, false, true);
                            dv.setTopRecIdxModified(false);
                            refreshDisplay('F');
                        }
                        catch (RecordOutOfDataViewException)
                        {
                            dv.setTopRecIdxModified(false);
                            // abort scrolling if mode was not suffix- no update 
                            if (eventsManager.stopExecution())
                            {
                                dv.restoreTopRecIdx();
                                restoreOldCurrRow(origCurrRow);
                                return;
                            }
                            // Scrolling back past the start clamps the top to 0 and puts the
                            // cursor on row 0.
                            if (dv.getTopRecIdx() < 0)
                            {
                                dv.setTopRecIdx(0);
                                try
                                {
                                    setCurrRow(0, true, false);
                                }
                                catch (System.SystemException)
                                {
                                    if (eventsManager.stopExecution())
                                    {
                                        dv.restoreTopRecIdx();
                                        restoreOldCurrRow(origCurrRow);
                                        return;
                                    }
                                }
                                refreshDisplay('F');
                            }
                            else if (unit != 'R' && dv.recExists(dv.getTopRecIdx()))
                            {
                                currRecId = dv.getCurrRec().getId();
                                // Still on the same record with no suffix done means the page
                                // could not be filled; RECORD_SUFFIX is raised and as many records as
                                // exist are shown.
                                if ((currRecId == oldCurrRecId) && !suffixDone)
                                {
                                    eventsManager.handleInternalEvent(task, RECORD_SUFFIX);
                                    if (eventsManager.stopExecution())
                                    {
                                        dv.restoreTopRecIdx();
                                        restoreOldCurrRow(origCurrRow);
                                        return;
                                    }
                                    // fill as much records as possible 
                                    try
                                    {
                                        refreshDisplay('F');
                                        setCurrRow(lastValidRow, false, true);
                                    }
                                    catch (System.SystemException)
                                    {
                                    }
                                }
                            }
                            else
                            {
                                // No record at the new top: the scroll is undone, and a record
                                // move forward raises ADD_RECORD instead.
                                dv.restoreTopRecIdx();
                                restoreOldCurrRow(origCurrRow);
                                if (unit == 'R' && direction == 'N')
                                {
                                    eventsManager.handleInternalEvent(task, ADD_RECORD);
                                }
                                return;
                            }
                            guiManager.beep();
                        }

                    }
                    else
                    { // move inside the displayed rows 
                        try
                        {
                            currRec = dv.getCurrRec();
                            oldCurrRecId = currRec.getId();
                            oldMode = task.getMode();

                            setCurrRow(origCurrRow + addOnValue, true, false);

                            // The old record is gone after the move, so the cursor is put back on
                            // the original row and the display is redrawn.
                            if (!dv.recExistsById(oldCurrRecId))
                            {
                                // When moving up by one from a record in mode 'C', the original
                                // row is kept only if a record still exists there.
                                if (addOnValue > 0 || oldMode != 'C')
                                {
                                    if (addOnValue != -1 || dv.recExists(dv.getTopRecIdx() + origCurrRow))
                                    {
                                        setCurrRow(origCurrRow, false, false);
                                    }
                                    else
                                    {
                                        clientManager.logit("skipped setcurrRow for row " + origCurrRow);
                                    }
                                }
                                refreshDisplay('F');
                            }
                            else if (eventsManager.stopExecution())
                            {
                                // event was stoped (due to close for example) 
                                refreshDisplay('C');
                            }
                        }
                        catch (RecordOutOfDataViewException)
                        {
                            if (dv.recExistsById(oldCurrRecId))
                            {
                                // do nothing (went back to current record) 
                                restoreOldCurrRow(origCurrRow);
                                // In mode 'C' the failed move restores the record as a new record
                                // in mode 'i'.
                                if (oldMode == 'C')
                                {
                                    task.setProp(PROP_TASK_MODE, 'C');
                                    currRec.clearMode();
                                    currRec.setMode(ConstInterface.OP_INSERT);
                                    currRec.setNewRec();
                                }
                                refreshDisplay('C');
                                guiManager.setSelect(task.getLastParkedCtrl());
                            }
                            else
                            {
                                // A record dropped in mode 'C' removes a row, so the cursor goes
                                // to the row above.
                                if (oldMode == 'C' && origCurrRow > 0)
                                {
                                    restoreOldCurrRow(origCurrRow - 1);
                                }
                                refreshDisplay('F');
                            }
                            // A forward move past the end raises ADD_RECORD; a backward move, or a
                            // stopped event, only beeps.
                            if (addOnValue <= 0 || eventsManager.stopExecution())
                            {
                                guiManager.beep();
                            }
                            else
                            {
                                eventsManager.handleInternalEvent(task, ADD_RECORD);
                            }
                            guiManager.setSelect(task.getLastParkedCtrl());
                            return;
                        }
                    }
                }
                else
                { // move in view but not line mode 
                    try
                    {
                        dv.setCurrRecByIdx(dv.getCurrRecIdx() + addOnValue, true, false, true);
                        refreshDisplay('F');
                    }
                    catch (RecordOutOfDataViewException)
                    {
                        if (addOnValue > 0)
                        {
                            eventsManager.handleInternalEvent(task, ADD_RECORD);
                        }
                        else
                        {
                            guiManager.beep();
                        }
                        return;
                    }
                    catch (System.SystemException)
                    {
                        guiManager.beep();
                        return;
                    }
                }
            }

            // RECORD_PREFIX is raised after every successful move; then focus goes back to the last
            // parked control, or to the next control that takes it.
            eventsManager.handleInternalEvent(task, RECORD_PREFIX);
            if (returnToCtrl)
            {
                lastParkedCtrl = task.getLastParkedCtrl();
                if (lastParkedCtrl != null)
                {
                    succeded = lastParkedCtrl.invoke();
                    if (!succeded)
                    {
                        succeded = moveInRow('N');
                        if (!succeded)
                        {
                            // no focusable controls 
                            throw new System.ApplicationException(clientManager.getMessageString(MSG_CANT_PARK).ToString());
                        }
                    }
                }
            }
        }
		
		
		
		
		/// <summary> Scroll the record form horizontally or vertically</summary>
		
		internal void  moveInField(char direction)
		{
			Control lastParkedCtrl = task.getLastParkedCtrl();
			if (lastParkedCtrl != null)
			{
				bool ret = guiManager.moveInField(lastParkedCtrl, direction);
				if (!ret)
				{
                    // When the field cannot scroll, EXIT goes to the first task of this task's
                    // MGData.
                    eventsManager.handleNonReversibleEvent(lastParkedCtrl.getTask().getMGData().getFirstTask(), EXIT);
				}
			}
		}
		
		
		
		
		/// <summary> goes over the order in which the fields were inserted to the form (as the<br>
		/// fields were recieved from the server), in order to switch to the next<br>
		/// (previous, first, last) field in the current record.<br>
		/// if the record is not inputtable, the current, first or last field<br>
		/// are switched to.<br>
		/// if there is no current, return an error.<br>
		/// </summary>
		
		internal bool moveInRow(char direction)
		{
			Control ctrl, lastParkedCtrl;
			bool isSpinable;
			bool res = false;
			
			lastParkedCtrl = task.getLastParkedCtrl();
			if (lastParkedCtrl != null)
			{
				// CONTROL_SUFFIX is raised on the control being left; if it stops execution the cursor
				// does not move.
				eventsManager.handleInternalEvent(lastParkedCtrl, CONTROL_SUFFIX);
				if (eventsManager.stopExecution())
				{
					return res;
				}
			}
			
			switch (direction)
			{
				
				case 'B': 
					ctrl = ctrlOrderHead;
					res = moveToFirstParkableCtrl(ctrl);
					break;
				
				case 'E': 
					ctrl = ctrlOrderTail;
					while (ctrl != null)
					{
						res = ctrl.invoke();
						if (res)
						{
							break;
						}
						ctrl = ctrl.getPrevCtrl();
					}
					break;
				
				case 'P': 
					ctrl = lastParkedCtrl;
					
					if (ctrl != null)
					{
						ctrl = ctrl.getPrevCtrl();
					}
					
					while (ctrl != null)
					{
						res = ctrl.invoke();
						if (res)
						{
							break;
						}
						ctrl = ctrl.getPrevCtrl();
					}
					break;
				
				case 'N': 
					ctrl = lastParkedCtrl;
					
					if (ctrl != null)
					{
						// With property 226 set, moving past the last control wraps to the first
						// control of the same record instead of moving to the next record.
						isSpinable = task.checkProp(226, true);
						
						ctrl = ctrl.getNextCtrl();
						// The walk stops on reaching the starting control again, so a full cycle
						// with no control that takes focus ends the loop.
						while (ctrl != lastParkedCtrl)
						{
							if (ctrl == null)
							{
								if (isSpinable)
								{
									ctrl = lastParkedCtrl;
									while (ctrl.getPrevCtrl() != null)
									{
										ctrl = ctrl.getPrevCtrl();
									}
									// to show the last record again, but we don't want to change the current record
									ctrl.getTask().setRecordSpinning(true);
								}
								else
								{
									eventsManager.handleInternalEvent(task, CONTROL_SUFFIX);
									if (eventsManager.stopExecution())
									{
										break;
									}
									
									// At the end of the order, non-spinning forms move to the next
									// record, keep focus placement here, then park on its first
									// control.
									moveInView('R', 'N', false);
									if (eventsManager.stopExecution())
									{
										return res;
									}
									res = moveInRow('B');
									
									if (!eventsManager.stopExecution())
									{
										break;
									}
									return res;
								}
							}
							res = ctrl.invoke();
							if (res)
							{
								break;
							}
							if (ctrl != lastParkedCtrl)
							{
								ctrl = ctrl.getNextCtrl();
							}
						}
					}
					break;
				
				default: 
					clientManager.writeErrorToLog("in Form.moveInRow() illigal move direction: " + direction);
					return res;
				
			}
			
			// When no other control takes focus, the cursor goes back to the control it started
			// on.
			if (!res)
			{
				if (lastParkedCtrl != null)
				{
					res = lastParkedCtrl.invoke();
				}
			}
			
			return res;
		}
		
		/// <summary> Fills the current position (last parked control)
		/// by the field expected to be in reference position  
		/// in the DYNAMIC method 
		/// which provide Ditto value for a given field.
		/// </summary>
		internal void ditto()
		{
			String[] ditto = null;
            Field currField;
            currField = task.getCurrField();
            if (currField == null)
            {
                return;
            }

            // ditto[0] holds the "1" flag passed to setValueAndStartRcmp and ditto[1] holds the
            // value.
            ditto = dv.getDitto(currField);
			if (ditto != null)
			{
                currField.setValueAndStartRcmp(ditto[1], ditto[0].Equals("1"), true, true); 
				currField.updateDisplay();
			}
		}
		
		/*
		Restores the old current row. This method is to be called in case an error is thrown from setCurrRow,
		otherwise, there is no need to use this method.
		*/
		
		internal void  restoreOldCurrRow(int oldCurrRow)
		{
			// The flag is raised while the row is reset, so code running meanwhile can test
			// inRestore; a record missing from the data view is ignored.
			try
			{
                inRestore_ = true;
				setCurrRow(oldCurrRow, false, true);
			}
			catch (RecordOutOfDataViewException)
			{
			}
            finally
            {
                inRestore_ = false;
            }
		}
		
		internal bool inRestore()
		{
			return inRestore_;
		}
		
		internal void  addRec(bool doSuffix)
		{
			// A negative index means no record was added, and nothing moves.
			int newRec = dv.addRecord(doSuffix, false);
			
			if (newRec > -1)
			{
				if (isLineMode())
				{
					int newRecIdx;
					
					// A new record goes below the current row; on the bottom row the view scrolls
					// one down and the row number stays the same.
					if (currTblRow < 0 || dv.getTopRecIdx() == System.Int32.MinValue)
					{
						dv.setTopRecIdx(0);
						newRecIdx = 0;
					}
					else if (currTblRow == tableSize - 1)
					{
						dv.setTopRecIdx(dv.getTopRecIdx() + 1);
						newRecIdx = currTblRow;
					}
					else
					{
						newRecIdx = currTblRow + 1;
					}
					
					try
					{
                        // PROP_TASK_MODE is set to 'C' before moving, so the new row is entered in
                        // that mode.
                        task.setProp(PROP_TASK_MODE, 'C');
						setCurrRow(newRecIdx, false, false);
					}
					catch (RecordOutOfDataViewException e)
					{
						clientManager.writeErrorToLog("in Form.addRec() " + e.Message);
					}
					refreshDisplay('T');
				}
			}
		}
		
		
        internal void delCurrRec()
        {

            // to set the topRecIdx in case RecordDelete is user initiated
            // and it (topRecIdx) is bigger than CurrRecIdx
            bool vertLineTable = isLineMode();
            // Computed before the removal, while the current index still names the deleted record.
            bool setTopRecIdx = vertLineTable && (dv.getTopRecIdx() == dv.getCurrRecIdx());
            dv.removeCurrRec();

            // An empty view raises ADD_RECORD when PROP_ALLOW_CREATE is set, after switching to mode 'C';
            // otherwise it raises EXIT.
            if (dv.isEmpty() && !task.isTryingToStop())
            {
                if (task.checkProp(PROP_ALLOW_CREATE, true))
                {
                    if (task.getMode() != 'C')
                    {
                        task.setProp(PROP_TASK_MODE, 'C');
                    }

                    // fire prefixs 
                    eventsManager.handleInternalEvent(task, ADD_RECORD);
                }
                else
                {
                    eventsManager.handleInternalEvent(task, EXIT);
                }
            }

            if (!dv.isEmpty())
            {
                if (setTopRecIdx)
                {
                    dv.setTopRecIdx(dv.getCurrRecIdx());
                }

                if (vertLineTable)
                {
                    refreshDisplay('T');
                    return;
                }
                try
                {
                    dv.setCurrRecByIdx(dv.getCurrRecIdx(), true, true, true);
                }
                catch (RecordOutOfDataViewException)
                {
                }
                refreshDisplay('C');
            }
        }
		
		internal  void  cancelEdit()
		{
			char oldMode, newMode;
			int newCurrRec = 0;
			oldMode = task.getMode();
            // The mode stays 'C' only when the cancelled record was the sole record; otherwise it
            // becomes 'M'.
            if ((dv.getSize() == 1) && (oldMode == 'C'))
			{
				newMode = 'C';
			}
			else
			{
				newMode = 'M';
			}
			
            dv.cancelEdit();
            if (dv.isEmpty() && !task.isTryingToStop())
		    {
                    eventsManager.handleInternalEvent(task, ADD_RECORD);
		    }
			
			if (!dv.isEmpty())
			{
				if (oldMode == 'C')
				{
					if (isLineMode())
					{
						try
						{
							// In line mode the cursor moves to the row above the cancelled new
							// record; row -1 is clamped to row 0 with the top index moved up to
							// the current record.
							newCurrRec = getCurrRow() - 1;
							if (newCurrRec < 0 || newCurrRec >= tableSize)
							{
                                // Align topRecIdx to be the same as currRecIdx.
								int topRecIdx = dv.getTopRecIdx();
								int currRecIdx = dv.getCurrRecIdx();
								if (topRecIdx > currRecIdx)
								{
									dv.setTopRecIdx(currRecIdx);
								}

								newCurrRec = 0;
							}
							setCurrRow(newCurrRec, false, true);
						}
						// t.i. all rows are empty 
						catch (RecordOutOfDataViewException e)
						{
							// An exception at row 0 means every row is empty, so it is not logged.
							if (newCurrRec != 0)
							{
								clientManager.writeErrorToLog("in Form.cancelEdit() " + e.Message);
							}
						}
					}
					else
					{
						// form 
						try
						{
                            dv.setCurrRecByIdx(dv.getCurrRecIdx(), false, true, true);
						}
						catch (RecordOutOfDataViewException)
						{
							clientManager.writeErrorToLog("in Form.cancelEdit() error in Screen mode for Current Record");
						}
					}
					task.setProp(PROP_TASK_MODE, newMode);
					refreshDisplay('F');
				}
				refreshDisplay('C');
			}
		}
		
		internal System.String getHelpUrl()
		{
			if (propTab == null)
			{
				return null;
			}
			Property p = propTab.getPropById(54);
			if (p == null)
			{
				return null;
			}
			return p.getValue();
		}
		
		internal Task getTask()
		{
			return task;
		}
		
		/// <summary>
		/// tableSize stays MinValue until setTableSize is called, so a form with no table is in
		/// screen mode.
		/// </summary>
		internal bool isScreenMode()
		{
			return tableSize == System.Int32.MinValue;
		}
		private bool isLineMode()
		{
			return tableSize > System.Int32.MinValue;
		}
		
        /// <summary> Returns the property with the given id, or null if such a property does not exist.</summary>
        internal Property getProp(int propId)
        {
            if (propTab != null)
            {
                return propTab.getPropById(propId);
            }
            return null;
        }

        internal void refreshOnExpressions()
        {
            for (int ctrlIdx = 0; ctrlIdx < ctrlTab.getSize(); ctrlIdx++)
            {
                Control ctrl = ctrlTab.getCtrl(ctrlIdx);
                ctrl.refreshOnExpression();
            }
        }

        internal Control getFirstParkableCtrl()
        {
            Control ctrl = ctrlOrderHead;
            while (ctrl != null && !ctrl.isParkable())
            {
                ctrl = ctrl.getNextCtrl();
            }

            return ctrl;
        }

        internal Control getNextParkableCtrl(Control currCtrl)
        {
            // Starts from the control after currCtrl and returns null when none after it is
            // parkable; currCtrl must not be null.
            do
            {
                currCtrl = currCtrl.getNextCtrl();
            }
            while (currCtrl != null && !currCtrl.isParkable());

            return currCtrl;
        }
		
		internal Control getPrevParkableCtrl(Control currCtrl)
        {
            do
            {
                currCtrl = currCtrl.getPrevCtrl();
            }
            while (currCtrl != null && !currCtrl.isParkable());

			return currCtrl;
		}

        internal int getLastValidRow()
        {
            return lastValidRow;
        }

        internal bool formRefreshed()
        {
            return this.formRefreshed_;
        }

        internal void setFormRefreshed()
        {
            this.formRefreshed_ = true;
        }

		// <summary> 
		// Initialize all the subforms related stuff
		// </summary>
		
		internal void  init()
		{
			int oldWinNum;
			int i;
			Control ctrl;
			
			oldWinNum = guiManager.beforeGUICommands(task);
			
			try
			{
				
				// first initialize primedsubform task
				for (i = 0; i < ctrlTab.getSize(); i++)
				{
					ctrl = ctrlTab.getCtrl(i);
					
					// initialize subform task and it's subtasks if required
					ctrl.initSubformTask();
				}
				
			}
			finally
			{
				guiManager.afterGUICommands(oldWinNum);
			}
			
			buildTabbingOrder();
		}
		
		private void  buildTabbingOrder()
		{
			Control ctrl, ctrlPrev, ctrlNext;
			Field field;
			int i, j;
			int numOfFields = fieldsTab.getSize();
			
			ctrlOrderHead = null;
			ctrlOrderTail = null;

            // The order is built first from fields that own a control, in field table order.
            for (j = 0; j < numOfFields; j++)
            {
                field = fieldsTab.getField(j);
                ctrl = field.getCtrl();
                if (ctrl != null)
                {
                    if (ctrlOrderHead == null)
                    {
                        ctrlOrderHead = ctrlOrderTail = ctrl;
                    }
                    else
                    {
                        ctrl.setPrevCtrl(ctrlOrderTail);
                        ctrlOrderTail.setNextCtrl(ctrl);
                        ctrlOrderTail = ctrl;
                    }
                }
            }
            
            // actually only subforms need this
            for (i = 0; i < ctrlTab.getSize(); i++)
			{
				ctrl = ctrlTab.getCtrl(i);
				// Subform controls with property 269 set are then placed right after the nearest
				// earlier control that has a field or is such a subform, or at the head when there
				// is none.
				if (ctrl.isSubform() && ctrl.checkProp(269, true))
				{
					if (ctrlOrderHead == null)
					{
						ctrlOrderHead = ctrlOrderTail = ctrl;
					}
					else
					{
						ctrlPrev = null;
						// we just look in the ctrlTab,
						// getPrevCtrl() will return the control before it goes through it's own ctrlTab
						for (j = i - 1; j >= 0; j--)
						{
							ctrlPrev = ctrlTab.getCtrl(j);
							if (ctrlPrev.getField() != null || ctrlPrev.isSubform() && ctrlPrev.checkProp(269, true))
							{
								break;
							}
                            ctrlPrev = null;
						}
						ctrl.setPrevCtrl(ctrlPrev);
                        if (ctrlPrev == null)
                        {
                            ctrlOrderHead.setPrevCtrl(ctrl);
                            ctrl.setNextCtrl(ctrlOrderHead);
                            ctrlOrderHead = ctrl;
                        }
                        else
                        {
                            ctrlNext = ctrlPrev.getNextCtrl();
                            ctrl.setNextCtrl(ctrlNext);
                            ctrlPrev.setNextCtrl(ctrl);
                            if (ctrlNext == null)
                            {
                                ctrlOrderTail = ctrl;
                            }
                            else
                            {
                                ctrlNext.setPrevCtrl(ctrl);
                            }
                        }
					}
				}
			}
		}
		
		/// <summary> connects this task to the tabbing order intended
		/// for outer tasks. assumes it's called before initSubformTask
		/// that correct the tree of tasks, and is called exactly
		/// once for each task
		/// </summary>
		internal void  combineTabbingOrder(Control parentSubformCtrl)
		{
			Control ctrl;
			if (task.isSubForm())
			{
				Control ctrlPrevParent = parentSubformCtrl.getPrevCtrl();
				Control ctrlNextParent = parentSubformCtrl.getNextCtrl();
				
				ctrlOrderHead.setPrevCtrl(ctrlPrevParent);
				ctrlOrderTail.setNextCtrl(ctrlNextParent);
				
				if (ctrlPrevParent != null)
				{
					ctrlPrevParent.setNextCtrl(ctrlOrderHead);
				}
				if (ctrlNextParent != null)
				{
					ctrlNextParent.setPrevCtrl(ctrlOrderTail);
				}
			}
			// recursively add subforms own tabbing order 
			for (int i = 0; i < ctrlTab.getSize(); i++)
			{
				ctrl = ctrlTab.getCtrl(i);
				if (ctrl.isSubform())
				{
					Form subForm = ctrl.getSubformTask().getForm();
					subForm.combineTabbingOrder(ctrl);
				}
			}
		}
		
		/// <summary> moves to the first focusable control</summary>
		
		internal void  moveToFirstCtrl(bool subTree)
		{
			bool succeded = false;
			Control firstCtrl = ctrlOrderHead;
			// if subtree == true go to first control down the tree of subform controls
			// else go to the first control in current record of this form.
			if (subTree)
			{
				// descend the tree
				while (firstCtrl.getType() == 'F')
				{
					firstCtrl = firstCtrl.getNextCtrl();
				}
				// go to the first in current tab
				while (firstCtrl.getPrevCtrl() != null)
				{
					firstCtrl = firstCtrl.getPrevCtrl();
				}
			}

            succeded = moveToFirstParkableCtrl(firstCtrl);
            if (!succeded)
            {
                // no controls in form
                throw new System.ApplicationException(clientManager.getMessageString(MSG_CANT_PARK).ToString());
            }
		}

        bool moveToFirstParkableCtrl(Control ctrl)
        {
            bool succeded = false;
            while (ctrl != null)
			{
				succeded = ctrl.invoke();
				if (succeded)
					break;
				ctrl = ctrl.getNextCtrl();
			}
            return succeded;
        }

        internal bool inRefreshDisplay()
        {
            return inRefreshDisp;
        }
		
		/// <summary> Removes the references from the fields to the controls of this form
		/// </summary>
		internal void  removeRefsToCtrls()
		{
            for (int ctrlIdx = 0; ctrlIdx < ctrlTab.getSize(); ctrlIdx++)
            {
                ctrlTab.getCtrl(ctrlIdx).removeRefFromField();
            }
        }

        /// <summary> Returns the control with the specifid Prog. Name.  Doesn't check that
        /// the control is the same type (Combo/Edit) as the type specified in the 
        /// Program (e.g., if PgID=TEXT exists this returns the editor Text, even 
        /// if TEXT in program is of type combo).
        /// </summary>
        internal Control getCtrl(System.String ctrlName)
        {
            return ctrlTab.getCtrl(ctrlName);
        }

        internal void setSuffixDone()
        {
            this.suffixDone = true;
        }
        internal Control getSubFormControl(System.String taskId)
        {
            Control currCtrl = null;
            for (int i = 0; i < ctrlTab.getSize(); i++)
            {
                currCtrl = ctrlTab.getCtrl(i);
                if (currCtrl.isSubform() && currCtrl.getSubformTaskId().Equals(taskId))
                {
                    return currCtrl;
                }
            }
            return null;
        }

        internal int getDestinationRow()
        {
            return destTblRow;
        }

        int getControlIdx(Control ctrl)
        {
            return ctrlTab.getControlIdx(ctrl, true);
        }

        //form class
    }
}
