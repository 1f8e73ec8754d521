using System;
using MG.BC.IServerLink;
using mshtml;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;

namespace browserClient
{
    /// <summary>
    /// Summary description for DOMWndData.
    /// a class to save data about window
    /// </summary>
    internal class DOMWndData
    {
        //for the safeTop attribute
        private const int SAFE_TOP_UNKNOWN = 0;
        /// <summary>
        /// Cached state of the main window's top access, held by the GUI manager: unknown,
        /// accessible, not accessible.
        /// </summary>
        private const int SAFE_TOP_YES = 1;
        private const int SAFE_TOP_NO = 2;
        private const int PROP_WIDTH = 23;
        private const int PROP_HEIGHT = 24;
        /// <summary>
        /// System cursor ids passed to LoadCursor with a null instance.
        /// </summary>
        private const int IDC_WAIT = 32514;
        private const int IDC_HAND = 32649;
        
        protected internal const int DIR_LTR = 0;
        protected internal const int DIR_RTL = 1;

		private int winNum;

        private IHTMLWindow2 currWin
        {
            // Every read goes through getWinRef, which may re-verify and replace the stored
            // reference. Only the setter writes the backing field directly.
            get { return getWinRef(); }
            set { currWin__NEVER_ACCESS_DIRECTLY_USE_SETTER_GETTER = value; }
        }
        private IHTMLElementCollection allElements
        {
            // Every read re-fetches document.all from the current window. The stored collection is
            // only returned when the window reference is null.
            get { return getAllElements(); }
            set { allElements__NEVER_ACCESS_DIRECTLY_USE_SETTER_GETTER = value; }
        }
		/// <summary>
		/// Both arrays are indexed by control id - 1. Each slot holds an element, an ArrayList for
		/// a radio group, or null until resolved.
		/// </summary>
		private Object [] MagicCtrls = null;
		private Object [] MagicStyles = null;
		private IHTMLWindow2 mainWnd = null;
        private IHTMLWindow2 currWin__NEVER_ACCESS_DIRECTLY_USE_SETTER_GETTER = null;
        private IHTMLElementCollection allElements__NEVER_ACCESS_DIRECTLY_USE_SETTER_GETTER = null;
		private String[] ctrlNamesList = null;
		private TableDivs[] tablesDivArr = null;
        private int debugMode = 0;
        private bool doNullify = true;
        /// <summary>
        /// Interval id of the open-window polling timer, or -1 when none runs.
        /// </summary>
        private int newWinInterval = -1;
		private bool isFrameSet = false;
        private GUICmdsCollection commands = null;
        private GUIManager guiManager = null;
        private ClientManager clientManager = null;
        private bool isModal = false;
        private DOMWndData logicalOpener = null;
        private bool isNumberingDone = false;
        private bool isLoaded = true;
        private bool isMagicEvent = false;
        private ArrayList controlToClick = new ArrayList();
        private bool controlToClickBegin = false;
        /// <summary>
        /// Cursor handle returned by the last SetCursor call, used to restore the default cursor.
        /// </summary>
        private int prevCursor = 0;
        private bool winAsFrame = false;
        private bool abortFlag = false;
        private bool isAborting = false;
        private bool inOpenWinTimer = false;
        /// <summary>
        /// Cleared by resetVerify; getWinRef tests the window reference once while it is false.
        /// </summary>
        private bool verified = false;

        /// <summary>
        /// Interval ids created by runMagicTimer on this window.
        /// </summary>
        protected internal ArrayList Timers = new ArrayList();

        private IHTMLWindow2 standAloneWin = null;

        /// <summary>
        /// constructer
        /// </summary>
		public DOMWndData(IHTMLWindow2 mainWnd, GUIManager guiManager, ClientManager cm, int wndNum)
		{
			this.winNum = wndNum;
			this.mainWnd = mainWnd;
			this.guiManager = guiManager;
            this.clientManager = cm;
            this.commands = new GUICmdsCollection(guiManager);

            // Window 0 resets the safe-top probe so getSafeTop tests the new main window again.
            if (winNum == 0)
			{
				guiManager.setMainTopSafe(SAFE_TOP_UNKNOWN);
			}
		}

        /// <summary>
        /// get the ids of all magic controls in the window
        /// insert the controls to local variables, so can easily get control by these ids.
        /// also, there are a list of no magic controls that we want to have handlers for them
        /// </summary>
        protected internal virtual String getCtrlIds(String ctrlNames)
        {
            // Returns the 1-based ids of the controls, in the order of the names, each followed by
            // COM_DELIMITER. Three names give the ids 1, 2 and 3. These are the ids every other
            // ctrlIdx/ctrlId parameter in this class expects.
            String       retStr = "";
            //if no magic controls 
            if (ctrlNames == null || ctrlNames.Trim().Length == 0)
            {
                // An empty or blank list returns "" and leaves the arrays from any earlier call in
                // place.
                return retStr;
            }

            //all of the magic control names
            ctrlNamesList = XMLparser.tokenize(ctrlNames, ConstInterface.COM_DELIMITER);
            // All three arrays are sized to the name count and indexed by id-1. tablesDivArr is
            // indexed by the 0-based getCtrlIdx value of a magic table's id.
            tablesDivArr = new TableDivs[ctrlNamesList.Length];
            MagicCtrls = new Object[ctrlNamesList.Length];
            MagicStyles = new Object[ctrlNamesList.Length];
            for (int i=0;i<ctrlNamesList.Length;i++)
            {
                MagicCtrls[i] = null;
                MagicStyles[i] = null;
            }

            // A window that has not been given a reference yet is resolved by number, which for
            // window 0 is mainWnd.
            if (currWin == null)
            {
                currWin = getWin(winNum);
            }

            // Must be set before setMouseMove2VCR_EDIT, which looks its controls up through
            // allElements.
            allElements = currWin.document.all;

            //insert to string buffer ctrl ids, separated by ','
            StringBuilder tmpStrBuf = new StringBuilder();
            for (int i=0; i<ctrlNamesList.Length; i++)
            {
                tmpStrBuf.Append(i+1);
                tmpStrBuf.Append(ConstInterface.COM_DELIMITER);
            }
            retStr = tmpStrBuf.ToString();
            setMouseMove2VCR_EDIT();

            //adding _PrcsId to all controls that are inside a magic table and not magic controls
            execGenralJsCommand("addProcessingToNonMagicCtrls();", false);

            return retStr;
        }//getCtrlIds

        /// <summary>
        /// return the element that is associated with this control's id
        /// </summary>
        private IHTMLElement getCtrlById(int ctrlIdx, int internalIdx)
        {
            IHTMLElement elem = null;
            int brothersIdx = 0;
            bool break_cycle = false;
            bool ctrlIsNull = false;
            Object tmp;

            // A null slot means this name has not been resolved yet. A cached entry that throws
            // when touched, or holds no element, is treated the same way and looked up again.
            if (MagicCtrls[ctrlIdx-1] == null)
            {
                ctrlIsNull = true;
            }
            else
            {
                try
                {
                    tmp = MagicCtrls[ctrlIdx-1];
                    elem = tmp as IHTMLElement;
                    if (elem == null && tmp is ArrayList && ((ArrayList)tmp).Count > 0)
                    {
                        elem = ((ArrayList)tmp)[0] as IHTMLElement;
                    }
                    if (elem != null)
                    {
                        elem = MagicCtrls[ctrlIdx-1] as IHTMLElement;
                        String tmpStr = elem.id;
                    }
                    else
                    {
                        ctrlIsNull = true;
                    }
                }
                catch
                {
                    ctrlIsNull = true;
                }
            }

            if (ctrlIsNull)
            {
                //if the element that is sought has yet not been inserted into the MagicCtrls array 
                do
                {
                    // brothersIdx walks the elements that item() returns for this name. When the
                    // name or id does not match exactly, the continue below jumps to the do/while
                    // test with break_cycle still false, so the next index is tried. A null result
                    // ends the search and leaves the slot empty.
                    elem = allElements.item(ctrlNamesList[ctrlIdx-1], brothersIdx) as IHTMLElement;
                    if (elem != null)
                    {
                        //this condition is true when the html element have different name or id then the needed ctrlName 
                        if (!checkNameId(elem, ctrlNamesList[ctrlIdx-1]))
                        {
                            brothersIdx = brothersIdx + 1;
                            continue;
                        }
                        brothersIdx = 0;
                        // A radio input is never cached alone. The inner loop gathers every
                        // element from index 0 upward whose name or id matches, until item()
                        // returns null. The group's order is the document order of those matches,
                        // and that order is what internalIdx and getRadioFocusedIdx refer to.
                        if (elem is IHTMLInputElement && ((IHTMLInputElement)elem).type != null && ((IHTMLInputElement)elem).type.Equals("radio"))
                        {
                            // if the element is radio, that mean it's not unique, and there is more then one element with the same name
                            int i = 1;
                            ArrayList controlArrayList = new ArrayList();
                            ArrayList controlStyleArrayList = new ArrayList();
                            do
                            {
                                if (!checkNameId(elem, ctrlNamesList[ctrlIdx-1]))
                                {
                                    elem = allElements.item(ctrlNamesList[ctrlIdx-1], i) as IHTMLElement;
                                    i = i + 1;
                                }
                                else
                                {
                                    controlArrayList.Add(elem);
                                    controlStyleArrayList.Add(elem.style);
                                    elem = allElements.item(ctrlNamesList[ctrlIdx-1], i) as IHTMLElement;
                                    i = i + 1;
                                }
                            }
                            while (elem != null);

                            MagicCtrls[ctrlIdx-1] = controlArrayList;
                            MagicStyles[ctrlIdx-1] = controlStyleArrayList;
                        }
                        else
                        {
                            //if the element is unique
                            MagicCtrls[ctrlIdx-1] = elem;
                            MagicStyles[ctrlIdx-1] = elem.style;
                        }
                    }

                    // Reached after a match is cached, or when item() returned null and nothing
                    // matched, so the loop runs once per lookup apart from the skips above.
                    break_cycle = true;
                }
                while (!break_cycle);

            }

            Object current = MagicCtrls[ctrlIdx-1];

            // A name that was never found reports through abortOnError (an alert in the window)
            // and then falls through to return null. Callers that cast the result without a null
            // check fail after the alert.
            if (current == null)
            {
                abortOnError("the control " + ctrlNamesList[ctrlIdx-1] + " does not exist in HTML file");
            }
            else if (current is ArrayList)
            {
                // An index beyond the radio group's size gives null rather than throwing, so loops
                // bounded by getBrothersCount stay in range.
                if (internalIdx < ((ArrayList)current).Count)
                {
                    elem = ((ArrayList)current)[internalIdx] as IHTMLElement;
                }
                else
                {
                    elem = null;
                }
            }
            else
            {
                // A single cached element only answers internalIdx 0; any other index gives null.
                if (internalIdx == 0)
                {
                    elem = current as IHTMLElement;
                }
                else
                {
                    elem = null;
                }
            }

            return elem;
        }//getCtrlById


        /// <summary>
        /// checks if name or id of currElement equals to the checkedName
        /// </summary>
        private bool checkNameId(IHTMLElement currElement, String checkedName)
        {
            String elemName = currElement.getAttribute("name", 0) as String;

            if (elemName != null && elemName.Equals(checkedName))
            {
                return true;
            }

            String elemId = currElement.id;

            if (elemId != null && elemId.Equals(checkedName))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// return the style element that is associated with this control's id
        /// </summary>
        private IHTMLStyle getStyleById(int ctrlId, int internalIdx)
        {
            IHTMLStyle elem = null;
            // The lookup fills MagicStyles for this id; only its result is read below.
            IHTMLElement tmp = getCtrlById(ctrlId, 0);
            Object current = MagicStyles[ctrlId-1];

            if (current != null && current is ArrayList)
            {
                if (internalIdx < ((ArrayList)current).Count)
                {
                    elem = ((ArrayList)current)[internalIdx] as IHTMLStyle;
                }
                else
                {
                    elem = null;
                }
            }
            else
            {
                if (internalIdx == 0)
                {
                    elem = current as IHTMLStyle;
                }
                else
                {
                    elem = null;
                }
            }

            return elem;
        }//getStyleById


		/// <summary>
		/// get an index number for specific magic control
		/// </summary>
		private int getCtrlIdx(String ctrlName)
		{
			// Returns the 0-based position of the name in ctrlNamesList, or -1 for null, empty or
			// unknown names. This is one less than the id getCtrlById takes.
			if (ctrlName!=null && ctrlName.Length>0)
			{
				for (int i=0; i<ctrlNamesList.Length; i++)
				{
					if (ctrlName.Equals(ctrlNamesList[i]))
					{
						return i;
					}
				}
			}

			return -1;
		}//getCtrlIdx



		/// <summary>
		/// highlight the row/record that contains the control that has controlId. 
		/// </summary>
		/// <param name="ctrlId">control that own the GUI focus</param>
		/// <param name="forceSameRow">true if it is the highlight putted by magic, force rows are different(when the scroll change, move the record to up or down</param>
		protected internal virtual void selectRow(int ctrlId, bool forceSameRow)
		{
			// Moves the four border divs of the enclosing magic table so they frame the row that
			// holds the control. Nothing happens when the control is not inside a magic table.
			IHTMLElement recordRow = null;
			IHTMLElement selectedRow = null;
			IHTMLElement ctrl = getCtrlById(ctrlId, 0);
			int direction;
			int myTop;
			int myHeight;
			int myWidth;
			int borderWidth=0;	//the size of the border that will be displayed
			int dirShift = 0;
			String strBorder;
			int currBorderWidth;
			int borderStyleWidth = -1;
			int tabIdx = -1;
			TableDivs currDivs = null;

			if (ctrl != null)
			{
				Object [] parentInfo = GetParentMGTable(ctrl);

				if (parentInfo[0] != null && parentInfo[1] != null)
				{
					recordRow = (IHTMLElement)parentInfo[0];
					selectedRow = (IHTMLElement)parentInfo[1];
					tabIdx = (int)parentInfo[2];
                    currDivs = getTableDiv(recordRow, tabIdx);

					// With forceSameRow the frame is only redrawn when the row is still the one
					// framed last time. Any of the four divs missing from the page also aborts,
					// since each is written unconditionally below.
					if ((forceSameRow == true && selectedRow != currDivs.lastTableRow) || 
						currDivs.left == null || currDivs.top == null || 
						currDivs.right == null || currDivs.bottom == null)
					{
						return;
					}


                    if (recordRow != null)
                    {
                        direction = getDirection(ctrl, false);

						// In a right-to-left context every left offset is shifted back by the
						// table's full width.
						if (direction == DIR_RTL)
						{
							dirShift = recordRow.offsetWidth;
						}

						//calculate the parameters from last selected row
						myTop = selectedRow.offsetTop;
						myHeight = selectedRow.offsetHeight;
						myWidth = selectedRow.offsetWidth;
						// Recorded before the styles are written; the forceSameRow test above
						// compares against it.
						currDivs.lastTableRow = selectedRow;

						//find the border width
						strBorder = recordRow.getAttribute("border", 0) as String;

						// Border width precedence, lowest to highest: the table's border
						// attribute, then the computed left border width, then the inline left
						// border width, which overrides both whenever it parses.
						if (strBorder != null)
						{
							try
							{
								borderWidth = Int32.Parse(strBorder);
							}
							catch(FormatException){}
						}

						// A computed left border counts only when its style is set and is not
						// "none". A width string that SizeToNum cannot parse raises
						// FormatException, which is swallowed and keeps the earlier width.
						IHTMLCurrentStyle recordCurrentStyle = ((IHTMLElement2)recordRow).currentStyle;
						
						if (recordCurrentStyle != null && recordCurrentStyle.borderLeftStyle != null  											
							&& recordCurrentStyle.borderLeftStyle != "none")
						{
							String strBorderLeft = recordCurrentStyle.borderLeftWidth as String;

							if (strBorderLeft != null)
							{
								try
								{
									currBorderWidth = -1;

									currBorderWidth = SizeToNum(strBorderLeft);

									if (currBorderWidth != -1)
									{
										borderWidth = currBorderWidth;
									}
								}
								catch(FormatException){}
							}
						}
						
						IHTMLStyle recordStyle = recordRow.style;

						//check the style border
						if (recordStyle != null && recordStyle.borderLeftStyle != null && recordStyle.borderLeftStyle != "none")
						{
							String strBorderLeft = recordStyle.borderLeftWidth as String;

							//the width of the border specified
							if (strBorderLeft != null)
							{
								try
								{
									borderStyleWidth = this.SizeToNum(strBorderLeft);
								}
								catch(FormatException){}
							}
						}

						// -1 means the inline style gave no width, so the computed width or the
						// attribute value is used.
						if (borderStyleWidth == -1)
						{
							borderStyleWidth = borderWidth;
						}

						// Worked example, left to right: row offsetTop 40, height 20, width 300,
						// border 1. The left, top and right divs get top 40px. The top and bottom
						// divs get width 300px, the side divs height 20px. The bottom div's top is
						// 40+20-3 = 57px.
						currDivs.left.top = "" + myTop + "px";
						currDivs.top.top = "" + myTop + "px";
						currDivs.right.top = "" + myTop + "px";
						currDivs.top.width = "" + myWidth + "px";
						currDivs.bottom.width = "" + myWidth + "px";
						currDivs.left.height = "" + myHeight + "px";
						currDivs.right.height = "" + myHeight + "px";

						//end of the current row
						currDivs.bottom.top = "" + (myHeight + myTop - 3) + "px";

						// Continuing the example: right.left = 1+300-2-0 = 299px and the other
						// three lefts are 1px. In right-to-left with a 320px-wide table, dirShift
						// is 320, so left becomes 1-320 = -319px and right.left 1+300-2-320 =
						// -21px.
						currDivs.right.left = "" + (borderStyleWidth + myWidth - 2 - dirShift) + "px";
						//the left of the current row minus the borders'width
						currDivs.left.left = "" + (borderStyleWidth - dirShift) + "px";
						currDivs.top.left = "" + (borderStyleWidth - dirShift) + "px";
						currDivs.bottom.left = "" + (borderStyleWidth - dirShift) + "px";
						
					}//(recordRow != null)	
				}//(parentInfo[0] != null && parentInfo[1] != null)
			}//(ctrl != null)
		}//selectRow



        /// <summary>
        /// returns the direction of the element, the optional values are:
        /// DIR_LTR, DIR_RTL
        /// </summary>
        private int getDirection(IHTMLElement element, bool checkCurrent)
        {
            // Walks up from the element (or from its parent when checkCurrent is false). The first
            // non-table element with an explicit direction decides. The nearest enclosing table is
            // skipped. The first table above it supplies a fallback, used only when no ordinary
            // ancestor has a direction. When that table has no direction of its own, the fallback
            // is fixed at LTR and later tables are not consulted.
            bool found = false;
			int currDir = DIR_LTR;
			int tableDir = -1;
			bool firstTable = false;
            IHTMLElement currEle = null;

            if (element != null)
            {
                if (checkCurrent)
                {
                    currEle = element;
                }
                else
                {
                    currEle = element.parentElement;
                }
            }

            while (currEle != null && !found)
            {
                if (currEle is IHTMLTable)
                {
                    if (firstTable)
                    {
                        if (tableDir == -1)
                        {
                            int tmp = getDirectionValue(currEle);
                            tableDir = (tmp != -1) ? tmp : currDir;
                        }
                    }
                    else
                    {
                        // The first table met is only flagged, never asked for its direction.
                        firstTable = true;
                    }
                }
                else
                {
                    int tmp = getDirectionValue(currEle);

                    if (tmp != -1)
                    {
                        found = true;
                        currDir = tmp;
                    }
                }
                
                if (!found)
                {
                    currEle = currEle.parentElement;
                }
            }
			
			// tableDir stays -1 when fewer than two tables were crossed, and the default LTR is
			// returned.
			if (!found && tableDir >= 0)
			{
				currDir = tableDir;
			}

            return currDir;
        }//getDirection

        /// <summary>
        /// get the direction value of the element
        /// </summary>
        private int getDirectionValue(IHTMLElement elmnt)
        {
            // The inline style direction is checked before the dir attribute. A style value other
            // than "ltr" or "rtl" still counts as found, so it returns -1 without looking at the
            // dir attribute. -1 means no direction.
            bool found = false;
            int retVal = -1;
			IHTMLStyle2 elmntStyle2 = elmnt.style as IHTMLStyle2;        

			if (elmntStyle2 != null)
            {
                String dir = elmntStyle2.direction;

                if (dir != null && dir.Length > 0)
                {
                    found = true;

                    if (dir.Equals("ltr"))
                    {
                        retVal = DIR_LTR;
                    }
                    else if (dir.Equals("rtl"))
                    {
                        retVal = DIR_RTL;
                    }
                }
            }

            if (!found)
            {
                String dir = ((IHTMLElement2)elmnt).dir;

                if (dir != null && dir.Length > 0)
                {
                    if (dir.Equals("ltr"))
                    {
                        retVal = DIR_LTR;
                    }
                    else if (dir.Equals("rtl"))
                    {
                        retVal = DIR_RTL;
                    }
                }
            }

            return retVal;
        }//getDirectionValue

		/// <summary>
		/// init the divs that will frame the selected record in a magic table
		/// </summary>
		private TableDivs getTableDiv(IHTMLElement table, int tableIdx)
		{
			// One TableDivs per magic table, created on first use and kept. The divs are looked up
			// once by the names mg_<tableId>_left, _top, _right and _bottom. A div that is missing
			// then stays null for the life of this object, even if it appears later.
			TableDivs tmpTableDivs = tablesDivArr[tableIdx];
			String tableName = null;

			if (tmpTableDivs == null)
			{
				tmpTableDivs = new TableDivs();
				tablesDivArr[tableIdx] = tmpTableDivs;

				//get the id of the selected Table
				tableName = table.id;

				IHTMLElement divCtrl;
				divCtrl = getCtrlByName("mg_" + tableName + "_left");
							
				if (divCtrl != null)
				{
					tmpTableDivs.left = divCtrl.style;
				}

				divCtrl = getCtrlByName("mg_" + tableName + "_top");
							
				if (divCtrl != null)
				{
					tmpTableDivs.top = divCtrl.style;
				}

				divCtrl = getCtrlByName("mg_" + tableName + "_right");
							
				if (divCtrl != null)
				{
					tmpTableDivs.right = divCtrl.style;
				}

				divCtrl = getCtrlByName("mg_" + tableName + "_bottom");
							
				if (divCtrl != null)
				{
					tmpTableDivs.bottom = divCtrl.style;
				}
			}

			return tmpTableDivs;
		}//getTableDiv

		private IHTMLElement getCtrlByName(String name)
		{
			// Only the first element with this name or id is returned.
			return allElements.item(name,0) as IHTMLElement;
		}

		/// <summary>
		/// Walks up from the control. Every table row passed on the way overwrites slot 1, so slot
		/// 1 ends as the row nearest the magic table, not the row nearest the control. Slot 0 is
		/// the first ancestor whose id is one of the control names, slot 2 its boxed 0-based index.
		/// When no such ancestor exists, slot 0 stays null while slot 1 may still hold a row.
		/// </summary>
		private Object[] GetParentMGTable(IHTMLElement current)
		{
			Object [] retObject = new Object[3];

			IHTMLTableRow selectedRow = null;
			int idxInTablesDivArr = -1;
			Boolean isParentMGFound = false;
			IHTMLElement parentCtrl = current.parentElement;

			while (!isParentMGFound && parentCtrl != null)
			{
				selectedRow = parentCtrl as IHTMLTableRow;

				if (selectedRow != null)
				{
					retObject[1] = parentCtrl;
				}
				else
				{
					idxInTablesDivArr = getCtrlIdx(parentCtrl.id);

					if (idxInTablesDivArr >= 0)
					{					
						retObject[0] = parentCtrl;
						retObject[2] = idxInTablesDivArr;
						isParentMGFound = true;
					}
				}

				if (!isParentMGFound)
				{
					selectedRow = null;
					parentCtrl = parentCtrl.parentElement;
				}
			}

			return retObject;
		}//GetParentMGTable

		/// <summary>
		/// perform focus on the specific magic control
		/// </summary>
		/// <param name="ctrlId">control that own the focus</param>
		protected internal virtual void focus(int ctrlId)
		{
			IHTMLElement ctrl = getCtrlById(ctrlId, 0);

			((IHTMLElement2)ctrl).focus();
		}//focus

		/// <summary>
		/// perform select on the specific magic control
		/// </summary>
		/// <param name="ctrlId">control that own the focus</param>
		protected internal virtual void select(int ctrlId)
		{
			IHTMLElement ctrl = getCtrlById(ctrlId, 0);
			IHTMLInputElement input = ctrl as IHTMLInputElement;
				
            if (input != null)
			{
				input.select();
			}
		}//select




		/// <summary>
		/// unselect the specific magic control
		/// </summary>
		/// <param name="ctrlId">control to unselect</param>
		protected internal virtual void unSelect(int ctrlId)
		{
    		IHTMLElement ctrl = getCtrlById(ctrlId, 0);
			IHTMLInputElement input = ctrl as IHTMLInputElement;

            if (input != null)
			{
                // Writing the value back clears the text selection while keeping the content.
                String tmpString = input.value;
				input.value = ConstInterface.EMPTY_STR;
				input.value = tmpString;
			}
		}//select


		/// <summary>
		/// change the color of the specific magic control (Font/Back)
		/// </summary>
		protected internal virtual void changeCtrlColor(int ctrlIdx, String fgColor, String bgColor)
		{
			// Every member of a radio group is recolored; other controls count as one member.
			int brothersCount = getBrothersCount(ctrlIdx);
			IHTMLStyle ctrlStyle = null;
			for (int i=0; i<brothersCount; i++)
			{
				ctrlStyle = getStyleById(ctrlIdx, i);
				if (ctrlStyle != null)
				{
					ctrlStyle.color = fgColor;
					ctrlStyle.backgroundColor = bgColor;
				}
			}
		}//changeColor




        /// <summary>
        /// get the number of radio variables with same name, 1 if no radio
        /// this is relevant only if ctrlIdx is radio button
        /// </summary>
        private int getBrothersCount(int ctrlId)
        {
            int retVal = 0;
            // The lookup fills the MagicCtrls slot before it is inspected.
            IHTMLElement ext = getCtrlById(ctrlId, 0);

            if (MagicCtrls[ctrlId-1] is ArrayList)
            {
                retVal = ((ArrayList)MagicCtrls[ctrlId-1]).Count;
            }
            else
            {
                retVal = 1;
            }

            return retVal;
        }


		/// <summary>
		/// set the visibility of a given control
		/// </summary>
		/// <param name="visible">setvisibility(bool) recieved from gui manager</param>
		protected internal virtual void setCtrlVisibility(int ctrlIdx, bool visible)
		{
			IHTMLStyle ctrlStyle = getStyleById(ctrlIdx, 0);
				
            if (ctrlStyle != null)
			{
				ctrlStyle.visibility = visible ? "visible" : "hidden";
			}
		}//setVisibility

        /// <summary>
        /// set the visibility of the control's borders(left, top, right, bottom)
        /// </summary>
        protected internal virtual void updateBordersVisibility(int ctrlIdx, String visible)
        {
            IHTMLElement ctrl = getCtrlById(ctrlIdx, 0);
            // Borders exist only for controls whose own id is one of the control names. Visibility
            // is changed only when all four divs were found.
            int tableIdx = getCtrlIdx(ctrl.id);
            TableDivs borders = tableIdx >= 0 ? getTableDiv(ctrl, tableIdx) : null;

            if (borders != null && borders.top != null && borders.bottom != null && borders.left != null && borders.right != null)
            {
                borders.top.visibility = visible;
                borders.bottom.visibility = visible;
                borders.left.visibility = visible;
                borders.right.visibility = visible;
            }
        }


        /// <summary>
        /// set visibility to all controls that in the same group of the radio control
        /// </summary>
        /// <param name="visible">setvisibility(bool) recieved from gui manager</param>
        protected internal virtual void setRadioVisibility(int ctrlIdx, String visible)
        {
            IHTMLStyle ctrlStyle = null;
			int brothersCount = getBrothersCount(ctrlIdx);

			for (int i=0; i<brothersCount; i++)
			{
				ctrlStyle = getStyleById(ctrlIdx, i);
			
				if (ctrlStyle != null)
				{
					ctrlStyle.visibility = visible;
				}
			}
		}//setVisibility


        /// <summary>
        /// set the disable property of a given control
        /// </summary>
        protected internal virtual void setCtrlDisable(int ctrlIdx, bool disVal)
        {
			IHTMLElement3 element;
			int brothersCount = getBrothersCount(ctrlIdx);

			for (int i=0; i<brothersCount; i++)
			{
				element = getCtrlById(ctrlIdx, i) as IHTMLElement3;

				if (element != null)
				{
					element.disabled = disVal;
				}
			}
        }//setCtrlDisable

        /// <summary>
        /// set a boolean attribute of a given control
        /// </summary>
        protected internal virtual void setBoolAttr(int ctrlIdx, String attrName, bool attrVal)
        {
            IHTMLElement elem = getCtrlById(ctrlIdx, 0);
			
			if (elem != null)
			{
				elem.setAttribute(attrName, attrVal, 0);
			}
		}//setBoolAttr

        /// <summary>
        /// set a Position related attribute of a given control
        /// </summary>
        protected internal virtual void setPositionAttr(int ctrlIdx, String posType, String posLocation, int val)
        {
            // An empty posType leaves the position scheme unchanged and sets only the location
            // attribute.
            if (posType.Length >0)
            {
				IHTMLStyle2 style2 = getStyleById(ctrlIdx, 0) as IHTMLStyle2;
				if (style2 != null)
				{
					style2.position = posType;
				}
            }

			IHTMLStyle style = getStyleById(ctrlIdx, 0);
			if (style != null)
			{
				style.setAttribute(posLocation, val, 0);
			}
        }//setPositionAttr

        /// <summary>
        /// set the tooltip of a given control (all the controls of a radio group)
        /// </summary>
        protected internal virtual void setCtrlTooltip(int CtrlIdx, String tooltip)
        {
			IHTMLElement ctrl = null;
			int brothersCount = getBrothersCount(CtrlIdx);

			for (int i=0; i<brothersCount; i++)
			{
				ctrl = getCtrlById(CtrlIdx, i);
				if (ctrl != null)
				{
					ctrl.title = tooltip;
				}
			}
        }//setCtrlTooltip

        /// <summary>
        /// set the tooltip of the frame element with the given name or id
        /// </summary>
        protected internal virtual void setIframeToolTip(String frameName, String tooltip)
        {
            try
            {
                IHTMLFramesCollection2 frames = currWin.document.frames;

                for (int i = 0; i < frames.length; i++)
                {
                    Object idxObj = i;
                    IHTMLWindow4 frameWin = frames.item(ref idxObj) as IHTMLWindow4;

                    if (frameWin != null)
                    {
                        IHTMLElement frameElem = frameWin.frameElement as IHTMLElement;

                        if (frameElem != null)
                        {
                            // A frame matches by id or by its name attribute.
                            if ((frameElem.id != null && frameElem.id.Equals(frameName)) || 
                                ((String)frameElem.getAttribute("name", 0)).Equals(frameName))
                            {
                                frameElem.title = tooltip;
                            }
                        }
                    }
                }
            }
            catch (Exception er)
            {
                clientManager.writeQcToLog("in DOMWndData.setIframeToolTip(): " + er.Message);
            }
        }//setIframeToolTip

        /// <summary>
        /// set a String attribute of a given control
        /// </summary>
        protected internal virtual void setSimpleStringAtt(int ctrlIdx, String attrName, String attrVal)
        {
            IHTMLElement elem = getCtrlById(ctrlIdx, 0);

			elem.setAttribute(attrName, attrVal, 0);
        }//setDefaultTitle


        /// <summary>
        /// set the selection row attribute of a given selection control
        /// </summary>
        protected internal virtual void setSelectionRow(int ctrlIdx, int size)
        {
            IHTMLSelectElement selCtrl = getCtrlById(ctrlIdx, 0) as IHTMLSelectElement;
			
			if (selCtrl != null)
			{
				selCtrl.size = size;
			}
        }//setSelectionRow


        /// <summary>
        /// set the MaxLength attribute of a given control
        /// </summary>
        protected internal virtual void setMaxLength(int ctrlIdx, int lengthVal)
        {
            IHTMLElement ctrl = getCtrlById(ctrlIdx, 0);

			ctrl.setAttribute("maxlength", lengthVal, 0);
        }//setMaxLength


        /// <summary>
        /// set the Href & Target attributes of a given control
        /// </summary>
        protected internal virtual void setHyperAttrs(int ctrlIdx, String href, String target)
        {
            IHTMLElement ctrlHyper = getCtrlById(ctrlIdx, 0);

			if (ctrlHyper != null)
			{
				ctrlHyper.setAttribute("href", href, 0);
				ctrlHyper.setAttribute("target", target, 0);
			}
        }//setHyperAttrs


        /// <summary>
        /// sets the document title to title
        /// </summary>
        protected internal virtual void setDocTitle(String title)
        {
            currWin.document.title = title;
        }//setDocTitle


        /// <summary>
        /// move, resize a window
        /// </summary>
        protected internal virtual void winLocationFunctions(int funcId, int val1, int val2)
        {   
				bool isFrame;

            switch (funcId)
            {
                case ConstInterface.CS_WND_LOC_MOVETO:
					isFrame = winIsFrame(currWin);
							
					// For a frame, moveTo and resizeTo are skipped when both values are -1.
					if (!isFrame || val1 != -1 || val2 != -1)
					{
                    currWin.moveTo(val1, val2);
					}
                    break;
                case ConstInterface.CS_WND_LOC_MOVEBY:
                    currWin.moveBy(val1, val2);
                    break;
                case ConstInterface.CS_WND_LOC_RESIZETO:
					isFrame = winIsFrame(currWin);
							
					if (!isFrame || val1 != -1 || val2 != -1)
					{
                    currWin.resizeTo(val1, val2);
					}
                    break;
                case ConstInterface.CS_WND_LOC_RESIZEBY:
                    currWin.resizeBy(val1, val2);
                    break;
            }
        }


        /// <summary>
        /// set the document wallpaper - background picture
        /// </summary>
        protected internal virtual void setDocWallPaper(String val)
        {
            ((IHTMLBodyElement)currWin.document.body).background = val;
        }//setDocWallPaper

        /// <summary>
        /// sets the Default class of the form body (char)2
        /// </summary>
        protected internal virtual void setBodyDefualtClass(String val)
        {
            currWin.document.body.className = val;
        }


        /// <summary>
        /// Form/Frame/Movable Area - change the background color
        /// </summary>
        protected internal virtual void changeFormColor(String val)
        {
            ((IHTMLBodyElement)currWin.document.body).bgColor = val;
        }//changeFormColor




        /// <summary>
        /// set the dafault style of the control
        /// </summary>
        protected internal virtual void setDeafultStyle(int ctrlIdx, String val, bool isIFRAME)
        {
			IHTMLStyle ctrlStyle = null;
			int brothersCount = getBrothersCount(ctrlIdx);

			for (int i=0; i<brothersCount; i++)
			{
				ctrlStyle = getStyleById(ctrlIdx, i);
				if (ctrlStyle != null)
				{
					ctrlStyle.cssText = val;
				}
			}
        }//setDeafultStyle



        /// <summary>
        /// set the class of the specified control
        /// </summary>
        protected internal virtual void setCtrlClass(int ctrlIdx, String val)
        {
			IHTMLElement ctrl = null;
			int brothersCount = getBrothersCount(ctrlIdx);

			for (int i=0; i<brothersCount; i++)
			{
                ctrl = getCtrlById(ctrlIdx, i);
				if (ctrl != null)
				{
					ctrl.className = val;
				}
			}
        }//setCtrlClass

				/// <summary>
				/// sets options to the specified text entry control
				/// </summary>
				protected internal virtual void setOptionsToSelectCtrl(int ctrlIdx, String[] negativeText, String[] positiveText, bool optimize)
				{
					String addOption = "<OPTION value=";
					StringBuilder ghostHtml = new StringBuilder();
					IHTMLSelectElement ctrl = getCtrlById(ctrlIdx, 0) as IHTMLSelectElement;
                    String optionVal, optionsText;
					// Negative texts get the values -1, -2, ... and positive texts 0, 1, ... in
					// order. Two negatives "a","b" and one positive "x" give option values "-1",
					// "-2", "0". Either array may be null.
					int negativeSize = negativeText == null ? 0 : negativeText.Length;
					int positiveSize = positiveText == null ? 0 : positiveText.Length;
					int size = negativeSize + positiveSize;
					
					if (ctrl != null)
					{
						IHTMLWindow2 win = getWinRef();
                        // Setting the length to 0 removes all existing options before the new ones
                        // are added.
                        ctrl.length = 0;		//clear all options in this select control

						for (int i=0; i<size; i++)
						{
							if (i < negativeSize)
							{
								optionVal = ""  + (-1*(i+1));
								optionsText = guiManager.makePrintableOptions(negativeText[i]);
							}
							else
							{
								optionVal = "" + (i - negativeSize);
								optionsText = guiManager.makePrintableOptions(positiveText[i - negativeSize]);
							}

							IHTMLElement opt = (IHTMLElement)win.Option.create(optionsText, 
								optionVal, false, false);
							ctrl.add(opt, null);
						}
					}
				}//setOptionsToSelectCtrl

        /// <summary>
        /// return the value of the specified control
        /// if saveOld = true & value == maxLength, element's oldValue = value also in the html
        /// </summary>
        protected internal virtual void setCtrlValue(int ctrlIdx, String val, bool saveOld)
        {
            IHTMLElement ctrl = getCtrlById(ctrlIdx, 0);

			if (ctrl != null)
			{
				// oldValue is written before value and only when saveOld is set.
				if (saveOld)
				{
					ctrl.setAttribute("oldValue", val, 0);
				}
				
				ctrl.setAttribute("value", val, 0);
			}
        }//setCtrlValue


		/// <summary>
		/// sets the InnerHtml of the specified control
		/// </summary>
		protected internal virtual void setCtrlInnerHtml(int ctrlIdx, String val)
		{
			IHTMLElement ctrl = getCtrlById(ctrlIdx, 0);
			
			if (ctrl != null)
			{
				ctrl.innerHTML = val;
			}
		}//setCtrlInnerHtml

        /// <summary>
        /// if val = true - display the record - show he next Tr siblings, else -> hide
        /// </summary>
        protected internal virtual void displyRow(int ctrlIdx, bool val)
        {
            IHTMLElement ctrl = getCtrlById(ctrlIdx, 0);
            IHTMLElement selectedRow = null;

			if (ctrl != null)
			{
                Object[] retObject = GetParentMGTable(ctrl);
                selectedRow = (IHTMLElement)retObject[1];

				try
				{
					// The page script's changeSubtreeVisibility is called with the row nearest the
					// magic table; errors are ignored.
					currWin.GetType().InvokeMember("changeSubtreeVisibility", BindingFlags.InvokeMethod, null, currWin, new Object[] {selectedRow, val});
				}
				catch
				{}
			}
		}//displyRow


        /// <summary>
        /// mark the radio control who is the value ctride (the value attribute of the control)
        /// </summary>
		protected internal virtual IHTMLOptionButtonElement setRadioChecked(int ctrlIdx, String val)
		{
			IHTMLElement ctrlElem = null;
			IHTMLOptionButtonElement ctrl = null;
			int brothersCount = getBrothersCount(ctrlIdx);
			bool found = false;

			if (val != null)
			{
				// Pass 0 looks for an exact value match, pass 1 for a value that starts with val.
				// Every non-matching radio scanned before the match is unchecked along the way.
				for (int pass=0; pass<2 && !found; pass++)
				{
					if (!(pass==1 && val.Length==0))	//don't try startsWith('') since it will succeed incorrectly
					{
						for (int i=0; i<brothersCount && !found; i++)
						{
							ctrlElem = getCtrlById(ctrlIdx, i);

							if (ctrlValEq(ctrlElem, val, pass==0))
							{
								found = true;
							}
							else
							{
								//clean previous checked radio
								ctrl = ctrlElem as IHTMLOptionButtonElement;
								if(ctrl != null)
								{
									ctrl.@checked = false;
								}
							}
						}
					}
				}

				if (found)
				{
					//mark the control that is in the value
					ctrl = ctrlElem as IHTMLOptionButtonElement;
					if (ctrl != null)
					{
						ctrl.@checked = true;
					}
				}
				else
				{
					//return value to the operator
					ctrl = getCtrlById(ctrlIdx, 0) as IHTMLOptionButtonElement;
				}
			}
						
            // Returns the checked radio, or the first member when nothing matched. Returns null
            // when val is null, and in that case no radio is changed.
            return ctrl;
		}//setRadioChecked

		private bool ctrlValEq(IHTMLElement ctrl, String newVal, bool fullLength)
		{
			bool retVal = false;

			if (ctrl != null && newVal != null)
			{
				String value = (String)(ctrl.getAttribute("value", 0));
				
				// fullLength selects an exact comparison, otherwise a prefix comparison. A prefix
				// of "" matches any value, hence the guard in setRadioChecked.
				if (fullLength)
				{
					retVal = value.Equals(newVal);
				}
				else
				{
					retVal = value.StartsWith(newVal);
				}
			}

			return retVal;
		}//ctrlValEq



		/// <summary>
		/// set the debug mode
		/// </summary>
		protected internal virtual void setDebugMode(int dbgMode)
		{
            this.debugMode = dbgMode;
		}//setDebugMode
		


        /// <summary>
        /// sets the GUI focus of the radio control who is the value ctride (the value attribute of the control)
        /// </summary>
		protected internal virtual void setRadioFocus(int ctrlIdx, String val)
		{
			IHTMLOptionButtonElement ctrl = setRadioChecked(ctrlIdx, val);

			if (ctrl != null)
			{
				((IHTMLElement2)ctrl).focus();
			}
		}




        /// <summary>
        /// sets the status bar message with msg
        /// </summary>
        protected internal virtual void writeStatus(String msg)
        {
			IHTMLWindow2 win = getWinRef();

			if (win != null && !win.closed)
			{
				win.status = msg;
			}            
        }//writeStatus


		/// <summary>
		/// sets the picture of an image control, accourding to the new src
		/// </summary>
		protected internal virtual void setCtrlImage(int ctrlIdx, String src)
		{
			IHTMLImgElement ctrl =  (IHTMLImgElement)getCtrlById(ctrlIdx, 0);

            ctrl.src = src;
		}//setCtrlImage

		/// <summary>
		/// sets the cursor of the mouse
		/// 
		/// </summary>
		protected internal virtual void setCursor(String shape)
        {
            for (int i=0; i<allElements.length; i++)
            {
                IHTMLStyle ele = ((IHTMLElement)allElements.item(i, 0)).style;
				if (ele != null)
				{
                ele.cursor = shape;
				}
            }
            currWin.document.body.style.cursor = shape;
        }//setCursor


        /// <summary>
        /// executes cmd in the JScript's enviroment that is read only.
        /// you CANNOT declare vars, function or other objects using the var keyword in the command passed in the cmd param.
        /// However you can call other functions previously declared in the page script.
        /// </summary>
		protected internal virtual Object execGenralJsCommand(String cmd, bool withRet)
		{
			Object retVal = null;
            IHTMLWindow2 tempWin = getWinRef();

            // Without a return value the command runs through execScript; mainWnd is used only for
            // window 0 when this window has no reference. With a return value the page's callJs
            // function is invoked, and any error yields null.
            if (!withRet)
            {
                if (tempWin != null)
                {
                    tempWin.execScript(cmd, "JScript");
                }
                else if (mainWnd != null && winNum == 0)
                {
                    mainWnd.execScript(cmd, "JScript");
                }
            }
            else
            {
                try
                {
                    retVal = tempWin.GetType().InvokeMember("callJs", BindingFlags.InvokeMethod, null, tempWin, new Object[] {cmd});
                }
                catch
                {
                }
            }

			return retVal;
		}//execGenralJsCommand

		/// <summary>
		/// display message in a standard window
		/// </summary>
        protected internal virtual void writeToMessageBox(String msg)
        {
			IHTMLWindow2 win = getWinRef();

			if (win != null && !win.closed)
			{
                win.alert(msg);
			}
        }//writeToMessageBox


		protected internal virtual void writeToControl(int ctrlIdx, String newVal)
		{
			// 'R' checks the matching radio, 'C' checks the box only for "1", and 'S' also stores
			// the value as oldValue.
			char type = getCtrlType(ctrlIdx, null);
			IHTMLElement ctrl = getCtrlById(ctrlIdx, 0);

			switch (type)
			{
				case 'R':
					setRadioChecked(ctrlIdx, newVal);
					break;
				case 'C':
					((IHTMLInputElement)ctrl).@checked = newVal.Equals("1");
					break;
				case 'S':
					setCtrlValue(ctrlIdx, newVal, true);
					break;
				default:
					setCtrlValue(ctrlIdx, newVal, false);
					break;
			}
		}//writeToControl

		/// <summary>
		/// return the type of the given control
		/// </summary>
		private char getCtrlType(int ctrlIdx, IHTMLElement elem_NON_MAGIC_CTRL)
		{
			IHTMLElement ctrl;
			// ctrlIdx 0 or less classifies the given non-magic element instead of a cached
			// control. 'N' means none of the tag and type tests matched, including a null tag
			// name.
			if (ctrlIdx > 0)
			{
				ctrl = getCtrlById(ctrlIdx, 0);
			}
			else
			{
				ctrl = elem_NON_MAGIC_CTRL;
			}
			char type = 'N';
			
            if (ctrl != null)
            {

				String tagName = ctrl.tagName;
				IHTMLInputElement inputHtml = ctrl as IHTMLInputElement;
				IHTMLSelectElement selectHtml = ctrl as IHTMLSelectElement;

                if (tagName != null)
                {
					if (selectHtml !=null && tagName.ToUpper().StartsWith("SELECT"))
					{
						type = 'S';
					}
                    else if (inputHtml != null && inputHtml.type != null && inputHtml.type.ToUpper().Equals(ConstInterface.CTRL_HTMLTYPE_RADIO) && getBrothersCount(ctrlIdx) > 1)
                    {
                        // A radio is typed 'R' only when its group has more than one member. A
                        // lone radio falls through to the later tests.
                        type = 'R';
                    }
                    else if (inputHtml != null && inputHtml.type != null && inputHtml.type.ToUpper().Equals(ConstInterface.CTRL_HTMLTYPE_CHECKBOX))
                    {
                        type = 'C';
                    }
                    else if (inputHtml != null && inputHtml.type != null && inputHtml.type.ToUpper().Equals(ConstInterface.CTRL_HTMLTYPE_BUTTON))
                    {
                        type = 'B';
                    }
                    else if (inputHtml != null && inputHtml.type != null && (inputHtml.type.Equals(ConstInterface.EMPTY_STR) || inputHtml.type.ToUpper().Equals(ConstInterface.CTRL_HTMLTYPE_TEXT) || inputHtml.type.ToUpper().Equals(ConstInterface.CTRL_HTMLTYPE_PASSWORD)))
                    {
                        // An input with an empty type string is treated as text.
                        type = 'T';
                    }
                    else if (tagName.ToUpper().Equals(ConstInterface.CTRL_HTMLTYPE_TEXTAREA))
                    {
                        type = 'T';
                    }
                    else if (inputHtml != null && inputHtml.type != null && (inputHtml.type.ToUpper().Equals(ConstInterface.CTRL_HTMLTYPE_IMG) || inputHtml.type.ToUpper().Equals(ConstInterface.CTRL_HTMLTYPE_IMAGE)))
                    {
                        type = 'I';
                    }
                    else if (tagName.ToUpper().Equals(ConstInterface.CTRL_HTMLTYPE_IMG) || tagName.ToUpper().Equals(ConstInterface.CTRL_HTMLTYPE_IMAGE))
                    {
                        type = 'I';
                    }
                    else if (tagName.ToUpper().Equals(ConstInterface.CTRL_HTMLTYPE_ANCHOR) || tagName.ToUpper().Equals(ConstInterface.CTRL_HTMLTYPE_DIV))
                    {
                        type = 'H';
                    }
					else if (tagName.ToUpper().Equals(ConstInterface.CTRL_HTMLTYPE_TABLE))
					{
						type = 'A';
					}
                    else if (tagName.ToUpper().Equals(ConstInterface.CTRL_HTMLTYPE_IFRAME))
                    {
                        type = 'M';
                    }
                }
            }

            return type;
        }//getCtrlType


		/// <summary>
		/// get the ids of the tables that the control is inside them
		/// </summary>
		protected internal virtual String getMagicTableIDs(String ctrlNameList, String magicTableNameList, int winNum)
		{
            // For each name, appends the id of the nearest enclosing table listed in
            // magicTableNameList (or "undefined"), then "1" for a textarea or "0". Every part is
            // preceded by NAMES_SEPARATOR and one trails at the end. With separator S, a textbox
            // in table T1 and a missing element give "ST1S0SundefinedS0S". No names at all give
            // two separators.
            String retVal = "";
            Object elemObject = null;
            IHTMLElement parentTable = null;
            String[] nameArr = XMLparser.tokenize(ctrlNameList, ConstInterface.NAMES_SEPARATOR);
            IHTMLWindow2 tmpWin = getWinRef();

            // Without a window reference, the given window number is adopted for this object and
            // its elements are cached.
            if (currWin == null && allElements == null)
            {
                tmpWin = currWin = getWin(winNum);
				allElements = tmpWin.document.all;
                this.winNum = winNum;
            }
            else if (allElements == null)
            {
                allElements = tmpWin.document.all;
            }

            for (int i = 0; i < nameArr.Length; i++)
            {
                elemObject = allElements.item(nameArr[i], 0);

                if (elemObject == null)
                {
                    retVal = retVal + ConstInterface.NAMES_SEPARATOR + "undefined" 
                        + ConstInterface.NAMES_SEPARATOR + "0";
                }
                else
                {
                    do
                    {
                        parentTable = getParentTable((IHTMLElement)elemObject);

                        // magicTableNameList must start and end with NAMES_SEPARATOR, because each
                        // id is searched with a separator on both sides.
                        if (parentTable != null && 
							parentTable.id != null && !parentTable.id.Equals(ConstInterface.EMPTY_STR) && 
							magicTableNameList.IndexOf(ConstInterface.NAMES_SEPARATOR + parentTable.id + ConstInterface.NAMES_SEPARATOR) != -1)
                        {
                            retVal = retVal + ConstInterface.NAMES_SEPARATOR + parentTable.id;
                            break;
                        }
                        else if (parentTable != null)
                        {
                            // A table that is not a magic table is passed, and the search
                            // continues above it.
                            elemObject = parentTable.parentElement;
                        }
                    }
                    while (parentTable != null);

                    if (parentTable == null)
                    {
                        retVal = retVal + ConstInterface.NAMES_SEPARATOR + "undefined";
                    }

					// The element is fetched again here because elemObject was moved up the tree
					// by the search.
					String tagName = ((IHTMLElement)allElements.item(nameArr[i], 0)).tagName;

					if (tagName != null && tagName.ToUpper().Equals(ConstInterface.CTRL_HTMLTYPE_TEXTAREA))
					{
						retVal = retVal + ConstInterface.NAMES_SEPARATOR + "1";
					}
					else
					{
						retVal = retVal + ConstInterface.NAMES_SEPARATOR + "0";
					}
                }
            }

            if (retVal == "")
            {
				retVal = ConstInterface.NAMES_SEPARATOR + ConstInterface.NAMES_SEPARATOR;
            }
            else
            {
                retVal = retVal + ConstInterface.NAMES_SEPARATOR;
            }

            return retVal;
        }//getMagicTableIDs


        /// <summary>
        /// return the nearest magic parent of the element
        /// </summary>
        private IHTMLElement getParentTable(IHTMLElement element)
        {
            IHTMLElement retVal = null;
            String parentTagName = null;

            // Looks at an element and its parent, then steps two levels up at a time. Returns the
            // first table found, or null once the parent is BODY or HTML.
            while (element != null && retVal == null)
            {
				String tagName = element.tagName;
                parentTagName = element.parentElement.tagName;

                if (element.parentElement is IHTMLTable)
                {
                    retVal = element.parentElement;
                }
                else if (element is IHTMLTable)
                {
                    retVal = element;
                }
                else if (parentTagName.ToUpper().Equals(ConstInterface.CTRL_HTMLTYPE_BODY) || 
                    parentTagName.ToUpper().Equals(ConstInterface.CTRL_HTMLTYPE_HTML))
                {
                    element = null;
                }
                else
                {
                    element = element.parentElement.parentElement;
                }
            }

            return retVal;
        }//getParentTable
        
        
        /// <summary>
        /// returns the window object of the specified window by his ref. 
        /// </summary>
        private IHTMLWindow2 getWin(int wndNum)
        {
            IHTMLWindow2 win = null;
            

            // Window 0 is the main window; any other number is resolved through the GUI manager
            // and may be null.
            if (wndNum != 0)
            {
                DOMWndData wnd = guiManager.getWindowsArrayElement(wndNum);
                if (wnd != null)
                {
					win = wnd.getWinRef();
                }
            }
            else
            {
                win = mainWnd;
            }

            return win;
        }

        /// <summary>
        /// displays a new browser window with the specified URL
        /// </summary>
        protected internal virtual void displayUrlHelp(String url)
        {
            if (currWin != null)
            {
                currWin.showHelp(url, ConstInterface.EMPTY_STR, ConstInterface.EMPTY_STR);
            }
        }//displayUrlHelp


        /// <summary>
        /// display the confirm dialog, and return the answer - true/false
        /// </summary>
        protected internal virtual bool displyConfirmBox(String msg)
        {
            return currWin.confirm(msg);
        }//displyConfirmBox

        /// <summary>
        /// get the xml that contains data details about the window
        /// </summary>
		protected internal virtual String getXML()
        {
            String retVal = ConstInterface.EMPTY_STR;
            Object dataId = "MGDATA";
            IHTMLElement2 dataElem;

			if (currWin == null)
			{
				currWin = getWin(winNum);
			}
            
            dataElem = (IHTMLElement2)currWin.document.all.item(dataId, 0);

            // Empty until the MGDATA element is complete.
            if (dataElem != null && dataElem.readyState.Equals("complete"))
            {
                retVal = ((IHTMLElement)dataElem).innerHTML;
            }

            return retVal;
        }//getXML

        /// <summary>
        /// check if there is a radio var in this group that is checked
        /// </summary>
		protected internal virtual bool isRadioGroupChecked(int ctrlIdx)
		{
			int brothersCount = getBrothersCount(ctrlIdx);
			IHTMLInputElement ctrl = null;
			bool found = false;

			for (int i=0; i<brothersCount; i++)
			{
				ctrl = getCtrlById(ctrlIdx, i) as IHTMLInputElement;

				if (ctrl != null && ctrl.@checked == true)
				{
					found = true;
					break;
				}
			}

			return found;
		}//isRadioGroupChecked

        /// <summary>
        /// sets the window to it's size according to param, 
        /// normal = 0, heighMin = 1, preferedMin = 2, full = 3
        /// </summary>
        protected internal virtual void setMinMaxWin(int param)
        {
            if (currWin != null)
            {
                // The window is always moved to 0,0 first. 1 resizes to two thirds of the
                // available screen with integer math: 1920x1040 gives 1280x693. 2 gives the full
                // available size. 3 resizes to 0,0. 0 only moves.
                currWin.moveTo(0, 0);
                switch (param)
                {
                    case 0: break;
                    case 1: currWin.resizeTo(currWin.screen.availWidth * 2/3, currWin.screen.availHeight * 2/3); break;
                    case 2: currWin.resizeTo(currWin.screen.availWidth, currWin.screen.availHeight); break;
                    case 3: currWin.resizeTo(0, 0); break;
                }
            }
        }//setMinMaxWin

        /// <summary>
        /// returns the position/size of the window according to prop, 
        /// X, Y, H, W
        /// </summary>
        protected internal virtual int getWinProp(String prop)
        {
            int retVal = -1;
            
            if (currWin != null)
            {
                // -1 when there is no window; an unknown property gives 0.
                switch (prop)
                {
                    case "X": retVal = ((IHTMLWindow3)currWin).screenLeft; break;
                    case "Y": retVal = ((IHTMLWindow3)currWin).screenTop; break;
                    case "H": retVal = ((IHTMLElement2)currWin.document.body).clientHeight; break;
                    case "W": retVal = ((IHTMLElement2)currWin.document.body).clientWidth; break;
                    default: retVal = 0; break;
                }
            }

            return retVal;
        }//getWinProp

        /// <summary>
        /// returns the position/size of a given control according to propType
        /// </summary>
        protected internal virtual int getControlProp(int ctrlIdx, int propType)
        {
            IHTMLElement ctrl = null;
            int retVal = 0;

			if (currWin != null)
			{
				ctrl = getCtrlById(ctrlIdx, 0);

				if (ctrl != null)
				{
					// 248 and 249 select the padded size computed by getPadding (248 is width);
					// any other value selects the position computed by getClientLeftOrTop. 0 when
					// there is no window or control.
					if (propType == 248 || propType == 249)
					{
						//get number of padding pixels to be subtracted from height/width
						retVal = this.getPadding(ctrl, propType);
					}
					else
					{
						// get left / top actual position of control
						retVal = getClientLeftOrTop(ctrl, propType);
					}
				}
			}

			return retVal;
        }//getControlProp



		

		/// <summary>
		/// number pixels to be subtracted to client width/height
		/// padding on both sides of window is equal
		/// </summary>
		private int getPadding(IHTMLElement ctrl, int propType)
		{
			int retVal = 0;
			IHTMLStyle ctrlStyle = ctrl.style;
			IHTMLCurrentStyle ctrlCurrntStyle = ((IHTMLElement2)ctrl).currentStyle;
			String padStr1 = null;
			String padStr2 = null;

			if (propType == 248)	//width
			{
				// The result is the client size plus twice each side's padding. clientWidth 100
				// with 5px left and right padding gives 100 + 10 + 10 = 120.
				retVal = ((IHTMLElement2)ctrl).clientWidth;

				// the ?: operators handle the case where style element is null
				// & the case where the property name is null (or both cases)
				padStr1 = ctrlStyle != null ? (String)ctrlStyle.paddingLeft : ConstInterface.EMPTY_STR;
				padStr2 = ctrlCurrntStyle != null ? (String)ctrlCurrntStyle.paddingLeft : ConstInterface.EMPTY_STR;
				retVal += clacPadding(padStr1, padStr2) * 2;				

				padStr1 = ctrlStyle != null ? (String)ctrlStyle.paddingRight : ConstInterface.EMPTY_STR;
				padStr2 = ctrlCurrntStyle != null ? (String)ctrlCurrntStyle.paddingRight : ConstInterface.EMPTY_STR;
				retVal += clacPadding(padStr1, padStr2) * 2;		
			}
			else //height
			{
				retVal = ((IHTMLElement2)ctrl).clientHeight;
				
				// the ?: operators handle the case where style element is null
				// & the case where the property name is null (or both cases)
				padStr1 = ctrlStyle != null ? (String)ctrlStyle.paddingTop : ConstInterface.EMPTY_STR;
				padStr2 = ctrlCurrntStyle != null ? (String)ctrlCurrntStyle.paddingTop : ConstInterface.EMPTY_STR;
				retVal += clacPadding(padStr1, padStr2) * 2;				

				padStr1 = ctrlStyle != null ? (String)ctrlStyle.paddingBottom : ConstInterface.EMPTY_STR;
				padStr2 = ctrlCurrntStyle != null ? (String)ctrlCurrntStyle.paddingBottom : ConstInterface.EMPTY_STR;
				retVal += clacPadding(padStr1, padStr2) * 2;		
			}

			return retVal;
		}//getPadding

        /// <summary>
        /// checks which one of the Strings (of the form #px) is valid according to our standard, and return it value
        /// return 0 if the values are null or empty strings
        /// </summary>
		private int clacPadding(String padStr1, String padStr2)
		{
			String padStr = null;

			// Inline style padding takes precedence over computed padding. "12px" gives 12. A
			// value without "px" makes Substring throw, and 0 is returned.
			if (padStr1 != null && !padStr1.Equals(ConstInterface.EMPTY_STR))
			{
				padStr = padStr1;
			}
			else if (padStr2 != null && !padStr2.Equals(ConstInterface.EMPTY_STR))
			{
				padStr = padStr2;
			}
			else
			{
				return 0;
			}

			try
			{
				return Int32.Parse(padStr.Substring(0, padStr.IndexOf("px")));
			}
			catch (SystemException)
			{
				return 0;
			}			
		}//clacPadding
		


		/// <summary>
		/// get left/top actual position of the control by adding parent's left/top values recursively
		/// for absolutely positioned parent, adding value gives absolute pos on screen
		/// for non absolute parent, parent is container and value of pos is relation to parent (adding continues)
		/// </summary>
		private int getClientLeftOrTop(IHTMLElement ctrl, int propType)
		{
			int retVal = 0;

			if (ctrl != null && !ctrl.Equals(currWin))
			{
				// 244 selects offsetLeft, any other value offsetTop.
				if (propType==244)
				{
					retVal = ctrl.offsetLeft;
				}
				else
				{
					retVal = ctrl.offsetTop;
				}

				// Offsets are summed up the offsetParent chain and stop at an element positioned
				// absolute or with no position value. The chain ends when offsetParent is null.
				if (ctrl.style != null && ctrl.style.position != null && !ctrl.style.position.Equals("absolute"))
				{
					retVal += getClientLeftOrTop(ctrl.offsetParent, propType);
				}
			}

			return retVal;
		}//getClientLeftOrTop



        /// <summary>
        /// set cursor in a given field, acording to direction param
        /// </summary>
        protected internal virtual bool setCursorInField(int ctrlIdx, String direction)
        {
            IHTMLElement ctrl = null;
			int caretPos = 0;

			if (currWin == null || currWin.closed)
			{
				return false;
			}

            ctrl = getCtrlById(ctrlIdx, 0);

            if (ctrl != null)
            {
                switch (direction)
                {
                    //edge
                    case "E":
						// The caret is only moved into a field that is enabled, not hidden and not
						// display none. Errors from the text range are swallowed.
						if (((IHTMLElement3)ctrl).disabled || 
							(ctrl.style != null && ctrl.style.visibility != null && ctrl.style.visibility.ToLower().Equals("hidden"))  || 
							(ctrl.style != null && ctrl.style.display != null && ctrl.style.display.ToLower().IndexOf("none") != -1))
						{
							break;
						}

						try
						{
							IHTMLTxtRange caretColl = createTextRange(ctrlIdx);
							caretPos = caretColl.text.Length;
							caretPosSet(ctrlIdx, caretPos);
						}
						catch
						{}
						break;
                    //begin
                    case "B":
                        caretPosSet(ctrlIdx, 0);
                        break;
                    //new line
                    case "N":
                        IHTMLElement ctrlIHTML = getCtrlById(ctrlIdx, 0);
                        IHTMLDocument2 doc = (IHTMLDocument2)ctrlIHTML.document;
                        IHTMLTxtRange range = (IHTMLTxtRange)doc.selection.createRange();

                        // A newline is inserted only when the current selection lies inside this
                        // control.
                        if (range != null && range.parentElement() == ctrlIHTML)
                        {
                            range.text = "\n";
                            range.select();
                        }
                        break;
                    default:
                        break;
                }//switch
            }

            return true;
        }//setCursorInField


        /// <summary>
        /// set cursor in a given field in a radio group
        /// </summary>
        protected internal virtual bool setCursorInRadioField(int ctrlIdx)
        {
            IHTMLElement ctrl = null;
			
			if (currWin == null || currWin.closed)
			{
				return false;
			}

			ctrl = getRadioFocused(ctrlIdx);
        
            // Focuses the checked radio, or the first member when none is checked.
            ctrl = (ctrl == null) ? getCtrlById(ctrlIdx, 0) : ctrl;

            ((IHTMLElement2)ctrl).focus();

			return true;
        }

		private IHTMLElement getRadioFocused(int ctrlIdx)
		{
			IHTMLElement retVal = null;
			IHTMLInputElement ctrl = null;
			int brothersCount = getBrothersCount(ctrlIdx);

			for (int i=0; i<brothersCount; i++)
			{
				ctrl = getCtrlById(ctrlIdx, i) as IHTMLInputElement;
				if (ctrl != null && ctrl.@checked)
				{
					retVal = (IHTMLElement)ctrl;
					break;
				}
			}

			return retVal;
		}//getRadioFocused
        
        /// <summary>
        /// return the value of the field who owns the GUI focus
        /// </summary>
        protected internal virtual String getControlValue(int ctrlIdx)
        {
            String retVal = ConstInterface.EMPTY_STR;
            IHTMLElement ctrl = getCtrlById(ctrlIdx, 0);

            try
            {
                if (ctrl != null)
                {
                    // Any exception in reading the value gives "", as does a null value.
                    switch (getCtrlType(ctrlIdx, null))
                    {
                        //button
                        case 'B':
                        //link
                        case 'L':
                        //text
                        case 'T':
							IHTMLInputElement inputHtml = ctrl as IHTMLInputElement;
							if (inputHtml != null)
							{
								retVal = inputHtml.value;
							}
							else
							{
								retVal = ((IHTMLTextAreaElement)ctrl).value;
							}
                            break;
                        //select
                        case 'S':
							// A single-selection list returns its value; any other select type
							// returns the comma-joined escaped list from getMultipleSelectValue.
							if (((IHTMLSelectElement)ctrl).type.ToUpper().Equals(ConstInterface.CTRL_HTMLTYPE_SELECT_ONE))
							{
								retVal = ((IHTMLSelectElement)ctrl).value;
							}
							else
							{
                                retVal = getMultipleSelectValue(ctrl);
							}
                            break;
                        //check box
                        case 'C':
                            if (((IHTMLInputElement)ctrl).@checked)
                            {
                                retVal = "1";
                            }
                            else
                            {
                                retVal = "0";
                            }
                            break;
                        //image
                        case 'I':
                            retVal = ((IHTMLImgElement)ctrl).src;
                            break;
                        //radio
                        case 'R':
							// A radio group with nothing checked returns "".
							IHTMLElement currElement = getRadioFocused(ctrlIdx);
							if (currElement == null)
							{
								break;
							}

							retVal = ((IHTMLInputElement)currElement).value;
                            break;
                        default:
                            retVal = ConstInterface.EMPTY_STR;
                            break;
                    }//switch
                }
            }
            catch
            {
                retVal = null;
            }
            // Null from the catch or from a control is returned as "".
            if (retVal == null)
            {
                return ConstInterface.EMPTY_STR;
            }
            return retVal;
        }//getControlValue

		private String getMultipleSelectValue(IHTMLElement ctrl)
		{
			String retVal = ConstInterface.EMPTY_STR;
			IHTMLSelectElement selCtrl = ctrl as IHTMLSelectElement;

			if (selCtrl !=null)
			{
				for (int i=0; i < selCtrl.length; i++)
				{
					IHTMLOptionElement optCtrl = selCtrl.item(i, 0) as IHTMLOptionElement;
						
					if (optCtrl != null && optCtrl.selected)
					{
						String optVal = optCtrl.value;
						// Dashes and commas inside an option value are backslash-escaped, so the
						// comma can separate the selected values. "a,b" and "-1" selected give
						// "a\,b,\-1".
						optVal = optVal.Replace("-", "\\-");
						optVal = optVal.Replace(",", "\\,");

						if (retVal.Equals(ConstInterface.EMPTY_STR))
						{
							retVal = retVal + optVal;
						}
						else
						{
							retVal = retVal + "," + optVal;
						}
					}
				}
			}
			
			return retVal;
		}

        /// <summary>
        /// return the index of the checked radio control who owns the GUI focus
        /// </summary>
        protected internal virtual String getRadioFocusedIdx(int ctrlIdx)
        {
            // Returns the 0-based index of the checked member as a string, or the text "null" when
            // none is checked.
            String retVal = "null";
			IHTMLInputElement ctrl = null;
			int brothersCount = getBrothersCount(ctrlIdx);

			for (int i=0; i<brothersCount; i++)
			{
				ctrl = getCtrlById(ctrlIdx, i) as IHTMLInputElement;
				if (ctrl != null && ctrl.@checked)
				{
					retVal = "" + i;
					break;
				}
			}

			return retVal;
        }//getRadioFocusedIdx

        /// <summary>
        /// return the control class(char 2)
        /// </summary>
        protected internal virtual String getCtrlCssClass(int ctrlIdx)
        {
            return (getCtrlById(ctrlIdx, 0)).className;
        }//getCtrlCssClass

        /// <summary>
        /// return the control style(char 3)
        /// </summary>
        protected internal virtual String getCtrlCssStyle(int ctrlIdx)
        {
            String retVal = ConstInterface.EMPTY_STR;
            IHTMLStyle ctrlStyle = getCtrlById(ctrlIdx, 0).style;

            if (ctrlStyle != null)
            {
                retVal = ctrlStyle.cssText;
            }

			// cssText can be null; callers always get a string.
			if (retVal == null)
			{
				return ConstInterface.EMPTY_STR;
			}

            return retVal;
        }//getCtrlCssStyle

        /// <summary>
        /// return width or height of the window's client (inner) in pixels, according to PROP_TYPEs
        /// </summary>
		protected internal virtual int getFormSize(int propId)
        {
			int retVal = 0;

			switch (propId)
			{
				case PROP_WIDTH:
					retVal = ((IHTMLElement2)currWin.document.body).clientWidth;
					break;
				case PROP_HEIGHT:
					retVal = ((IHTMLElement2)currWin.document.body).clientHeight;
					break;
				default:
					clientManager.writeQcToLog("GUIManager.getFormSize() there is no Form property for " + propId);
					break;
			}

			return retVal;
        }//getFormSize

        /// <summary>
        /// return true/false, canPark (step in fields)
        /// </summary>
        protected internal virtual bool isParkable(int ctrlIdx)
        {
            bool parkable = true;
            IHTMLElement ctrl = null;

			if (currWin != null)
			{
				ctrl = getCtrlById(ctrlIdx, 0);

				if (ctrl != null)
				{
					// For a radio group the checked member is tested, or the first member when
					// none is checked.
					if (getBrothersCount(ctrlIdx) > 1)
					{
						ctrl = getRadioFocused(ctrlIdx);
    
						ctrl = (ctrl == null) ? getCtrlById(ctrlIdx, 0) : ctrl;
					}

					// A control is not parkable when it or any ancestor is disabled, has
					// visibility hidden, or has a display containing "none".
					while (ctrl != null)
					{
						// if the control or any of its parents are not visable, 
						// then the control is not parkable
						if (((IHTMLElement3)ctrl).disabled || (ctrl.style != null && ctrl.style.visibility != null  && ctrl.style.visibility.ToLower().Equals("hidden")) || (ctrl.style != null && ctrl.style.display != null && ctrl.style.display.ToLower().IndexOf("none") != -1))
						{
							parkable = false;
							break;
						}

						ctrl = ctrl.parentElement;
					}			
				}
			}

            return parkable;
        }//isParkable


        /// <summary>
        /// open new browser window
        /// </summary>
        protected internal virtual void openWin(int openerNum, int mgdNum, String frame, String winName, 
			String aURL, String aApp, String contextId, int sessionCount, String XMLData, bool standAlone, 
			bool byBatch, long reqId, int BCRecoveryTime)
        {
            String wndFeatures = null;
			IHTMLWindow2 openerWin = null;
            DOMWndData newWnd = null;
            DOMWndData openerWnd = null;
            IHTMLWindow2 mgNewWin = null;
            String addArgs = null;
            String addVars = null;

            // Only runs when the main window is known. The window being opened is registered under
            // mgdNum and its URL is posted. The opener polls the load through an interval.
            if (mainWnd != null)
			{
				if (!standAlone)
				{
            // Marks an open in progress on the GUI manager. isLoadComplete, isIslandLoadComplete
            // and allIslandsLoadComplete clear it on their failure paths.
            guiManager.setInOpenWinVal(true);
				}

                if (clientManager.isAstra())  
                {
                    wndFeatures = ConstInterface.WND_FEATURES_FULL;
                }
                else
                {
                    wndFeatures = ConstInterface.WND_FEATURES;
                }

                if (!standAlone)
                {
                    // A non-standalone window is placed at 10000,10000; initNewWindow later moves
                    // it to its stored location or next to its opener.
                    wndFeatures = wndFeatures + "left=10000, top=10000, scrollbars=yes";   
                }
                
                
				if (openerNum == winNum)
				{
					openerWnd = this;
					openerWin = this.currWin;
				}
				else
				{
					openerWnd = guiManager.getWindowsArrayElement(openerNum);
					openerWin = openerWnd.getWinRef();
				}
				// The thread runs at the lowest priority while the window is opened and posted.
				// The priority is restored at the end of this block.
				ThreadPriority currentPriority = Thread.CurrentThread.Priority;
				Thread.CurrentThread.Priority = ThreadPriority.Lowest;


				newWnd = guiManager.getWindowsArrayElement(mgdNum);

				// A batch run reuses the standalone window prepared earlier and takes ARGUMENTS
				// (or ARGS) and VARIABLES (or VARS) from its URL. The prepared window is cleared
				// so it is used once.
				if (byBatch && guiManager.getBatchStandAloneWin() != null)
				{
					mgNewWin = guiManager.getBatchStandAloneWin();

					newWnd = new DOMWndData(this.mainWnd, this.guiManager, clientManager, mgdNum);
					newWnd.setWinRef(mgNewWin);
					guiManager.setBatchStandAloneWin(null);

                    String openURL = guiManager.getBatchStandAloneURL();
                    
                    addArgs = cutURLParm("ARGUMENTS", openURL);
                    if (addArgs == null)
                    {
                        addArgs = cutURLParm("ARGS", openURL);
                    }
                    addVars = cutURLParm("VARIABLES", openURL);
                    if (addVars == null)
                    {
                        addVars = cutURLParm("VARS", openURL);
                    }
				}
                else if (winName != null && winName.Length > 0 && newWnd != null && newWnd.getWinRef() != null)
                {
                    // An existing named window is reused. Clearing isNumberingDone makes
                    // initNumbering set it up again for the new page, and doNullify false keeps
                    // its DOM reference.
                    newWnd.setIsNumberingDone(false);
                    newWnd.setWinAsFrame(false);
                    newWnd.setDoNullify(false);
                }
                else
                {
					bool inExistingFrame = false;
                    String nameOfFrame = "" + frame;
                    
                    if (nameOfFrame.Length == 0 && winName != null)
                    {
                        nameOfFrame = winName;
                    }

                    // The frame name, or the window name when no frame is given, is passed to the
                    // page's newWin() as a double-quoted JScript string literal.
                    nameOfFrame = "\"" + nameOfFrame + "\"";	

                    if(frame.Equals(ConstInterface.EMPTY_STR))
                    {
                        mgNewWin = (IHTMLWindow2)openerWnd.execGenralJsCommand("newWin(" + nameOfFrame + ",\"" + wndFeatures + "\")", true);
                    }
                    else
                    {
						// A named frame that already exists is loaded in place, and the page's
						// newWinRef field is pointed at it. A missing frame falls back to a new
						// window.
						mgNewWin = getFrameWnd(frame);
						
						if (mgNewWin == null)
						{
							mgNewWin = (IHTMLWindow2)openerWnd.execGenralJsCommand("newWin(" + nameOfFrame + ",\"" + wndFeatures + "\")", true);
						}						
						else
						{
							//when there is no new window (but a new frame) over-write the old win ref
							try
							{
                                mainWnd.GetType().InvokeMember("newWinRef", BindingFlags.SetField, null, mainWnd, new Object[] {mgNewWin});
							}
							catch
							{
								clientManager.writeErrorToLog("in DOMWndData.openWin - setting the new win ref for frame/Iframe failed");
							}

							inExistingFrame = true;
						}
                    }
                    
                    if (!standAlone)
                    {
                        newWnd = new DOMWndData(this.mainWnd, this.guiManager, clientManager, mgdNum);
                        newWnd.setWinRef(mgNewWin);
                        // A frame that already existed keeps its DOM reference (doNullify false);
                        // initNewWindow sets it back to true.
                        if (inExistingFrame)
                    {
                        newWnd.setDoNullify(false);
                    }
                }
                }

                if (!standAlone)
                {
                    guiManager.setWindowsArrayElement(mgdNum, newWnd); 
                }
				else
				{
					// Standalone windows are not registered. Only the opener keeps the reference,
					// which isLoadComplete reads as standAloneWin.
					openerWnd.setStandAloneRef(mgNewWin);
				}
				
				// One polling interval per opener; -1 means none is running. It calls runTimer
				// every 100 ms with the open-window timer id and the opener's number, until
				// clearOpenWinTimer stops it.
				if (!standAlone && openerWnd.getNewWinInterval() == -1)
				{
					Object jscript = "JScript";
					openerWnd.setNewWinInterval(openerWin.setInterval("mainWnd.runTimer(" + ConstInterface.OPENWIN_TIMER_STR + ", false, " + 
						openerWnd.getWinNum() + ")", 100, ref jscript));
				}

                if (!standAlone)
                {
                    newWnd.postURL(aURL, aApp, contextId, sessionCount, XMLData, null, addArgs, addVars, byBatch, standAlone, reqId, BCRecoveryTime);
                }
                else
                {
                    postURL(aURL, aApp, contextId, sessionCount, XMLData, mgNewWin, null, null, false, standAlone, reqId, BCRecoveryTime);
                }

				Thread.CurrentThread.Priority = currentPriority;
			}
        }//openWindow

        /// <summary>
        /// if nameOfFrame is an existing frame, returns the window object of it, else null
        /// </summary>
		private IHTMLWindow2 getFrameWnd(String nameOfFrame)
		{
			// Searches the safe top of every known window in index order and returns the first
			// frame named nameOfFrame. null for an empty name or no match. Exceptions for a window
			// count as no match.
			IHTMLWindow2 frame = null;

			if (nameOfFrame != null && nameOfFrame.Length > 0)
			{
				for (int i=0; i < guiManager.getWindowsArraySize() && frame == null; i++)
				{
					DOMWndData win = guiManager.getWindowsArrayElement(i);

					try
					{
						IHTMLWindow2 outSideWin = null;
						if (win != null)
						{
							outSideWin = win.getSafeTop();
						}

						if (outSideWin != null && outSideWin.frames != null)
						{
							// findFrameWnd returns [window, path]; only the window is used here.
							frame = this.findFrameWnd(outSideWin, nameOfFrame, false)[0] as IHTMLWindow2;
						}
					}
					catch
					{
						frame = null;
					}
				}	
			}			
			
			return frame;
		}//getFrameWnd
		
        /// <summary>
        /// search nameOfFrame by recursion
        /// </summary>
		private Object[] findFrameWnd(IHTMLWindow2 win, String nameOfFrame, bool returnPath)
		{
			IHTMLWindow2 frame = null;
			String path = null;
			Object idxObj = null;
			// Returns [frame, path]. The direct children of win are matched by name first, then
			// each child that has frames of its own is searched recursively. With returnPath, each
			// level prefixes its segment as "$%$" + name. Example: "inner" inside a frame "outer"
			// gives "$%$outer$%$inner", and a direct child gives "$%$inner".
			IHTMLFramesCollection2 frameSet = win.frames;

			//find the frame
			if (frameSet != null)
			{
				for (int i=0; i < frameSet.length; i++)
				{
					try
					{
						idxObj = i;
						frame = frameSet.item(ref idxObj) as IHTMLWindow2;
					
						if (frame != null && frame.name != null && frame.name.Equals(nameOfFrame))
						{
							break;
						}
						else
						{
							frame = null;
						}
					}
					catch
					{
						frame = null;
					}
				}//for

				// A direct hit without returnPath returns at once. With returnPath the frame stays
				// set, which makes the nested search below skip every iteration.
				if (frame != null)
				{
					if (returnPath)
					{
						path = "$%$" + nameOfFrame;
					}
					else
					{
						return new Object[] {frame, path};
					}
				}
				
				//if didn't find the frame, search each iframe
				Object [] retVal = null;
				IHTMLWindow2 temp;
				String pathPart = null;
				for (int i=0; i < frameSet.length && frame == null; i++)
				{
					idxObj = i;
					temp = frameSet.item(ref idxObj) as IHTMLWindow2;
					
					if (temp != null && temp.frames != null && temp.frames.length > 0)
					{
						retVal = findFrameWnd(temp, nameOfFrame, returnPath);

						frame = retVal[0] as IHTMLWindow2;
						path = (String)retVal[1];
						
						//if we find the frame in this subset, so add the name of the parent frame and return the new path
						if (frame != null)
						{
							if (returnPath)
							{
								// The segment is the child frame's own name. An unnamed
								// intermediate frame ends the climb and returns the path found
								// below it without its segment.
								pathPart = getSonFrameName(win, i);
								
								if (pathPart != null && pathPart.Length > 0)
								{
									path = "$%$" + pathPart + path;
								}
								else
								{
									return new Object[] {frame, path};
								}
							}
						}
					}
				}//for			
			}

			return new Object[] {frame, path};
        }//findFrameWnd

		private String getSonFrameName(IHTMLWindow2 win, Object idx)
		{
			String pathPart = null;
			IHTMLWindow2 tempFrame = win.frames.item(ref idx) as IHTMLWindow2;
						
			if (tempFrame != null)
			{
				pathPart = tempFrame.name;
				if (pathPart != null && pathPart.Length > 0)
				{
					return pathPart;
				}
				else
				{
					pathPart = null;
				}
			}

			return pathPart;
		}//getSonFrameName
		        
        /// <summary>
        /// perform post url
        /// if newWnd is not null, insert the post string to the win's html instead of the xml data
        /// </summary>
        private void postURL(String URL, String app, String CTX, int session, String XMLData, 
			IHTMLWindow2 newWnd, String additionalArgs, String additionalVars, bool byBatch, bool standAlone, 
			long reqId, int BCRecoveryTime)
        {
            String str;
            String method = "POST";
            String formName = "form" + session;
            IHTMLWindow2 currWnd = null;

            // The form is injected into newWnd when given, else into this object's window.
            if (newWnd == null)
            {
                currWnd = this.currWin;
            }
            else
            {
                currWnd = newWnd;
            }

            Object dataId = "MGDATA";
            IHTMLElement dataElem;

            //create the post url text
            str = "<FORM name='" + formName + "' method='" + method + "' action='" + HttpUtility.HtmlAttributeEncode(URL) + "' + " + 
				"ENCTYPE='application/x-www-form-urlencoded'>\n" +
                "<input type=hidden name='CTX'     value='" + HttpUtility.HtmlAttributeEncode(CTX) + "'>\n" +
                "<input type=hidden name='SESSION' value='" + session + "'>\n" +
                "<input type=hidden name='APPNAME' value='" + HttpUtility.HtmlAttributeEncode(app) + "'>";

			// The recovery fields are sent only when both the request id and the recovery time are
			// positive.
			if (reqId > 0 && BCRecoveryTime > 0)
			{
				str = str + "\n<input type=hidden name='REQID' value='" + reqId + "'>\n" + 
					"<input type=hidden name='REQRECOVERYTIME' value='" + BCRecoveryTime + "'>";
			}

			if (additionalArgs != null)
			{
				str = str + "\n<input type=hidden name='ARGUMENTS' value='" + HttpUtility.HtmlAttributeEncode(additionalArgs) + "'>";
			}

			if (additionalVars != null)
			{
				str = str + "\n<input type=hidden name='VARIABLES' value='" + HttpUtility.HtmlAttributeEncode(additionalVars) + "'>";
			}

			str = str + "\n<input type=hidden name='DATA'    value='" + HttpUtility.HtmlAttributeEncode(XMLData) + "'></FORM>";

            try
            {
                dataElem = currWnd.document.all.item(dataId, 0) as IHTMLElement;
                // Clicks and double clicks are cancelled while the post is in flight.
                currWnd.execScript("document.onclick = new Function(\"return false; \");", "Jscript");
                currWnd.execScript("document.ondblclick = new Function(\"return false; \");", "Jscript");

                if (dataElem != null)
                {
                    // Placeholder checked by isLoadComplete, which treats "MGMG" as not loaded
                    // yet.
                    dataElem.innerHTML = "MGMG";
                }

                // Ticks are 100 ns, so dividing by 10000 gives milliseconds. The constant offset
                // cancels in the difference below, so waitTime is the time spent in the loop in
                // ms.
                long currentTime = (System.DateTime.Now.Ticks - 621355968000000000L)/10000L;
                long waitTime = 0;

                // Waits at most 5000 ms for the document to finish loading before appending the
                // form. Batch and standalone posts do not wait.
                while (!byBatch && !standAlone && !(currWnd.document.readyState.Equals("complete")) && (waitTime < 5000L))
                {
                    try
                    {
                    // TimeSpan(100L) is 100 ticks, that is 10 microseconds, so the loop polls
                    // readyState between thread reschedules.
                    System.Threading.Thread.Sleep(new TimeSpan(100L));
                }
                    catch (ThreadInterruptedException) { }

                    waitTime = (System.DateTime.Now.Ticks - 621355968000000000L)/10000L - currentTime;
                }

                currWnd.document.body.innerHTML += str;
            }
            catch
            {
                // When appending fails, a body is created if there is none, then replaced by the
                // form alone.
                if (currWnd.document.body == null)
                {
                    ((IHTMLDOMNode)currWnd.document).appendChild((IHTMLDOMNode)currWnd.document.createElement("body"));
                }

                currWnd.document.body.innerHTML = ConstInterface.EMPTY_STR;
                currWnd.document.body.innerHTML += str;
            }

            ((IHTMLFormElement)currWnd.document.all.item(formName, 0)).submit();
        }//postURL

        /// <summary>
        /// check if the new open window has closed or the loading of the URL is completed
        /// </summary>
        protected internal virtual String isLoadComplete(int newWndNum, bool confirmWait, int openerWndNum, String confirmMsg, bool standAlone)
        {
            // Polled for a window being opened. Return codes: "-1" the window is gone, closed, or
            // showed the partitioning-error title. "-1" followed by the MGDATA content means the
            // page asked to be closed. "-2" the user declined the confirm. "0" still loading. "1"
            // loaded. "-4" an exception whose message starts with "ACC".
            IHTMLWindow2 tempWin = null;
            DOMWndData wnd = null;
            IHTMLElement dataElem = null;
            String XMLData = null;
            bool confiramAns = false;
            
            try
            {
				if (!standAlone)
				{
					if (newWndNum == winNum)
					{
						tempWin = currWin;
						wnd = this;
					}
					else
					{
						wnd = guiManager.getWindowsArrayElement(newWndNum);
						tempWin = wnd != null ? wnd.getWinRef() : null;
                	}
				}
				else
				{
					tempWin = standAloneWin;
				}

				if (!standAlone)
				{
					try
					{
						// Touching closed throws when the reference is stale. The catch below then
						// takes the reference stored in the page script's newWinRef field.
						if (wnd == null || tempWin == null || tempWin.closed)
						{
							guiManager.setInOpenWinVal(false);

							return "-1";
						}
					}
					catch
					{
						//in batch, the open window is a standAlone window, therefore the ref of the window in the opener is not good.
						//and this is the way to set it new
						try
						{
                            tempWin = (IHTMLWindow2) mainWnd.GetType().InvokeMember("newWinRef", BindingFlags.GetField, null, mainWnd, new Object[] {});
						}
						catch {}

						// The reference read from newWinRef replaces the stored one, so the next
						// poll uses it.
						wnd.setWinRef(tempWin);

						if (tempWin.closed)
						{
							guiManager.setInOpenWinVal(false);

							return "-1";
						}
					}
				}

				// When called on a window other than the opener, the check is forwarded to the
				// opener's object, so the confirm and the timers belong to the opener.
				if (winNum != openerWndNum)
				{
					DOMWndData openerWnd = guiManager.getWindowsArrayElement(openerWndNum);
					return openerWnd.isLoadComplete(newWndNum, confirmWait, openerWndNum, confirmMsg, standAlone);
				}
                else if (!standAlone)
                {

					// The two titles below are compared exactly. Any change to the page text must
					// keep them identical.
					if (tempWin.document.title.Equals("Magic partitioning error"))
					{
						if (!winIsFrame(tempWin))
						{
							tempWin.moveTo(10, 10);
						}

						guiManager.setInOpenWinVal(false);

						return "-1";
					}
					else if (tempWin.document.title.Equals("Magic is going to close this window"))
					{
						dataElem = tempWin.document.all.item("MGDATA", 0) as IHTMLElement;

						if (dataElem != null)
						{
							XMLData = dataElem.innerHTML;
						}
						else
						{
							XMLData = ConstInterface.EMPTY_STR;
						}

						//in case of exterenal close, we don't want to let event to run to close it,
						//as the server will prepare for data from it
						if (!winIsFrame(tempWin))
						{
							// The slot is cleared before close() so that the window's own close
							// event finds no registered window and does not run its close
							// handling.
							guiManager.setWindowsArrayElement(newWndNum, null);
							tempWin.close();
						}

						guiManager.setInOpenWinVal(false);

						return "-1" + XMLData;
					}
				}

				if (confirmWait)
				{
					if (!winIsFrame(tempWin))
					{
						tempWin.moveTo(10, 10);
					}

					confiramAns = tempWin.confirm(confirmMsg);

					if (!confiramAns)
					{
						guiManager.setInOpenWinVal(false);

						return "-2";
					}
				}

				if (!standAlone)
				{
					// Loading counts as done only when the script element with id MGscript exists
					// and is complete, and MGDATA holds content. "MGMG" is the placeholder postURL
					// writes before submitting, so it still means the answer has not arrived.
					if (wnd == null || tempWin == null || tempWin.document == null || tempWin.document.scripts == null
						|| tempWin.document.scripts.item("MGscript", 0) == null
						|| !((IHTMLElement2)(tempWin.document.scripts.item("MGscript", 0))).readyState.Equals("complete"))
					{
						return "0";
					}

					dataElem = tempWin.document.all.item("MGDATA", 0) as IHTMLElement;

					if (dataElem == null || dataElem.innerHTML == null || dataElem.innerHTML.Equals("MGMG") || dataElem.innerHTML.Equals(ConstInterface.EMPTY_STR))
					{
						return "0";
					}
					else
					{
						return "1";
					}
				}
				else
				{
					if (tempWin.document != null && tempWin.document.readyState.Equals("complete"))
					{
						// A standalone window is checked only for document completeness. On
						// success the opener's interval is replaced by a single runTimer call
						// after 500 ms.
						standAloneWin = null;

						clearOpenWinTimer();
						Object jscript = "JScript";
						currWin.setTimeout("mainWnd.runTimer(" + ConstInterface.OPENWIN_TIMER_STR + ", false, " + getWinNum() + ")", 
							500, ref jscript);

						return "1";
					}
					else
					{
						return "0";
					}
				}
            
			}
            catch (Exception er)
            {
				// Only this message prefix is mapped to a code; every other exception is rethrown
				// to the caller.
				if (er.Message != null && er.Message.ToUpper().StartsWith("ACC"))
				{
					return "-4";
				}

                throw;
            }

        }//isLoadComplete

        /// <summary>
        /// checks if the specified window is still open (by windows) otherwise its reference is broken
        /// </summary>
        private int getNumberWnd(IHTMLWindow2 win)
        {
            int retVal = -1;
            Object retObj;

            try
            {
                // -1 when the page script field is missing, null or unreadable.
                retObj = win.GetType().InvokeMember("numberWnd", BindingFlags.GetField, null, win, new Object[] {});
                if (retObj != null && !retObj.Equals(DBNull.Value))
                {
                    retVal = (int)retObj;
                }
            }
            catch
            {
                retVal = -1;
            }

            return retVal;
        }

		/// <summary>
		/// return true if the window is frame, false otherwise
		/// </summary>
		protected internal bool winIsFrame(IHTMLWindow2 win)
		{
			// A frame is a window whose self differs from its top. Any exception, such as a closed
			// window, reports false.
			bool retVal = false;
	
			try
			{
				// assigning document to reference, and verifying that window is not closed by accessing it
				if(win.self != win.self.top)
				{
					retVal = true;
				}
			}
			catch{}

			return retVal;
		}


		/// <summary>
		/// initialize the new open window
		/// </summary>
		protected internal virtual String initNewWindow(bool isModal, int newWndNum, int openerWndNum)
		{
			// Called once the new window has loaded. It replaces the opener's polling interval
			// with a single runTimer call after 500 ms, decides modality, numbers the window, and
			// positions and sizes it. Returns the MGDATA content, or null when that element is
			// missing.
			DOMWndData newWnd = guiManager.getWindowsArrayElement(newWndNum);
			IHTMLWindow2 newWin = newWnd.getWinRef();
			DOMWndData openerWnd = null;
			IHTMLWindow2 openerWin = null;
			IHTMLElement dataElem = null;
			String tempStr = null;

			if (winNum == openerWndNum)
			{
				openerWnd = this;
				openerWin = currWin;
			}
			else
			{
				openerWnd = guiManager.getWindowsArrayElement(openerWndNum);
				openerWin = openerWnd.getWinRef();
			}

			if (openerWnd.getNewWinInterval() != -1)
			{
				openerWnd.clearOpenWinTimer();
				Object jscript = "JScript";
				openerWin.setTimeout("mainWnd.runTimer(" + ConstInterface.OPENWIN_TIMER_STR + ", false, " + openerWnd.getWinNum() + ")", 500, ref jscript);
			}

			bool isFrame = winIsFrame(newWin);

			// A frame is never modal. Otherwise the window is modal when the caller said so or
			// when MGWINDATA contains <modal>1</modal>. Without MGWINDATA it is never modal.
			if (isFrame)
			{
				isModal = false;
			}
			else
			{
				dataElem = newWin.document.all.item("MGWINDATA", 0) as IHTMLElement; 
                if (dataElem != null)
                {
                    isModal = (dataElem.innerHTML.IndexOf("<modal>1</modal>") > -1) ? true : isModal;
                }
                else
                {
                    isModal = false;
                }
			}
			
			// Numbering is done by the opener so that the new window's logical opener and modal
			// inheritance come from it.
			openerWnd.initNumbering(false, isModal, newWnd, newWndNum);

			clientManager.getEventProcessor().setCurrFocussedWnd(newWndNum);

			if (!isFrame && winIsMoveable(newWin))
			{
				int top = -1;
				int left = -1;
				int width = -1;
				int height = -1;
				if (dataElem != null)
				{
					String dataHtml = dataElem.innerHTML;
					String startTag = "<location>";
					String endTag = "</location>";
					String locationStr;
					int startChars;
					int endChars;
					const String LOCATION_SEPARATOR = ",";

					startChars = dataHtml.IndexOf(startTag);
					endChars = dataHtml.IndexOf(endTag);

					// The location element holds top,left,width,height.
					// "<location>50,100,400,300</location>" gives top 50, left 100, width 400,
					// height 300. -1 in any field keeps the default.
					locationStr = dataHtml.Substring(startChars + startTag.Length, endChars - (startChars + startTag.Length));
					
					String [] locString = XMLparser.tokenize(locationStr, LOCATION_SEPARATOR);

					top = Int32.Parse(locString[0]);
					left = Int32.Parse(locString[1]);
					width = Int32.Parse(locString[2]);
					height = Int32.Parse(locString[3]);
				}
				
				// The window is resized when at least one size is given. The missing one comes
				// from the opener's body: width 400 with height -1 takes the opener's client
				// height.
				if (height != -1 || width != -1)
				{
					if (height == -1)
					{
						height = ((IHTMLElement2)openerWin.document.body).clientHeight;
					}
					if (width == -1)
					{
						width = ((IHTMLElement2)openerWin.document.body).clientWidth;
					}
					newWin.resizeTo(width, height);
				}
				
				// A missing position puts the window 10 pixels right of and below the opener's
				// screen position. An opener at 200,150 gives left 210, top 160.
				if (top == -1)
				{
					top = ((IHTMLWindow3)openerWin).screenTop + 10;
				}
				if (left == -1)
				{
					left = ((IHTMLWindow3)openerWin).screenLeft + 10;
				}
				
				newWin.moveTo(left, top);
			}

			newWnd.setIsFrameSet(isFrame);
			// Restores the default that openWin cleared for frames loaded in place.
			newWnd.setDoNullify(true);
			
			try
			{
				tempStr = ((IHTMLElement)(newWin.document.all.item("MGDATA", 0))).innerHTML;
			}
			catch
			{
				tempStr = null;
			}

			return tempStr;
		}//initNewWindow


		/// <summary>
		/// initialize all logical window data
		/// </summary>
		protected internal void initNumbering(bool isMainWnd, bool isModal, DOMWndData newWnd, int newWndNum)
		{
            IHTMLWindow2 win = newWnd.getWinRef();
            String cmd;
            IHTMLDocument3 newWinDoc;
            IHTMLElementCollection forms;
            IHTMLElement errorElem;

            // For the main window the page variables numberWnd, number, tsk and mainWnd are set by
            // script. A window with more than one sibling frame is flagged as a frameset.
            if (isMainWnd)
            {
                if(win == null)
                {
                    win = mainWnd;
                    newWnd.setWinRef(mainWnd);
                }
                // setting ini parameters to window
                cmd = "self.numberWnd = 0; ";
                cmd = cmd + "self.number = 0; ";
                cmd = cmd + "self.tsk = 0;";
				cmd = cmd + "self.mainWnd = self; ";

                //execute command & set the focus to the parent window
                win.execScript(cmd, "JScript");
                
                clientManager.getEventProcessor().setCurrFocussedWnd(0);  
                
                this.isModal = false;
                logicalOpener = null;

                // check if this is a frame set
                if(win.parent != null && win.parent.frames != null)
                {
                    if(win.parent.frames.length > 1)
                    {
                        newWnd.setIsFrameSet(true);
                    }
                }
            }
            else if (newWnd != null)
            {
                // if the window is already initialized, there was no reason to do it once more
                if(newWnd.getIsNumberingDone())
                {
                    return;
                }
                // turning on the fag so that we know the numbering was done now 
                setIsNumberingDone(true);
                // Both the opener and the new window are flagged so a repeated call returns early.
                // openWin clears the new window's flag when it reuses a named window.
                newWnd.setIsNumberingDone(true);
                newWnd.setIsLoaded(false);
                newWnd.setLogicalOpener(this);
                newWnd.debugMode = debugMode;
                newWnd.setIsModal(isModal);
                // A window is also modal when any ancestor in its opener chain is modal.
                if (!newWnd.getIsModal() && getModalParent(newWndNum) != -1)
                {
                    newWnd.setIsModal(true);
                }

                
                if (win != null)
                {
                    // The same page variables as for the main window, written as script fields.
                    // numberWnd is what closeDOMReferences, getNumberWnd and abortURL later read
                    // back.
                    win.GetType().InvokeMember("mainWnd", BindingFlags.SetField, null, win, new Object[] {mainWnd});
                    win.GetType().InvokeMember("numberWnd", BindingFlags.SetField, null, win, new Object[] {newWndNum});
                    win.GetType().InvokeMember("number", BindingFlags.SetField, null, win, new Object[] {newWndNum});
                    win.GetType().InvokeMember("tsk", BindingFlags.SetField, null, win, new Object[] {0});

                    newWinDoc = (IHTMLDocument3) win.document;

                    // Mouse and help events of the whole document are routed to the client
                    // manager, which receives them for every element of the page.
                    newWinDoc.attachEvent("onclick", clientManager);
                    newWinDoc.attachEvent("ondblclick", clientManager);
                    newWinDoc.attachEvent("onmouseover", clientManager);
                    newWinDoc.attachEvent("onmouseout", clientManager);
                    newWinDoc.attachEvent("onmousedown", clientManager);
                    newWinDoc.attachEvent("onmouseup", clientManager);
                    newWinDoc.attachEvent("onmousemove", clientManager);
                    newWinDoc.attachEvent("onhelp", clientManager);
                    newWinDoc.attachEvent("onmousewheel", clientManager);

                    // define a submit empty form so the page doesn't go to the URL in the form action if pressed enter
                    forms = win.document.forms;
                    // Only the first form gets the handler that cancels submission, so pressing
                    // Enter does not navigate to its action.
                    if (forms != null && forms.length > 0 && forms.item(0, 0) != null)
                    {
                        win.execScript("document.forms[0].onsubmit = new Function(\"return false; \");", "Jscript");
                    }
                }
            }
            if (win != null)
            {
                if (win.top != null)
                {
                    try
                    {
                        // The read only tests whether ownerIsModal exists on the safe top. When it
                        // throws, the variable is created with this window's modality. An existing
                        // value is never overwritten.
                        newWnd.getSafeTop().GetType().InvokeMember("ownerIsModal", BindingFlags.GetField, null, newWnd.getSafeTop(), new Object[] {});
                    }
                    catch
                    {
                        newWnd.getSafeTop().execScript("ownerIsModal = " + (newWnd.getIsModal() ? "true" : "false") + ";", "JScript");
                    }
                }
                

                // Errors embedded in the page under MG_ERRORS are copied to the errors window.
                errorElem = win.document.all.item("MG_ERRORS", 0) as IHTMLElement;
                if (errorElem != null)
                {
                    appendError(errorElem.innerHTML);
                }
             }

        }//initNumbering


		/// <summary>
		/// set the mouse move event to the vcr and the edit controls
		/// </summary>
		private void setMouseMove2VCR_EDIT()
		{
			String[] ctrlNames = new String[] {ConstInterface.MG_VCR, ConstInterface.MG_EDIT, 
				ConstInterface.MG_CANCEL, ConstInterface.MG_EXIT, ConstInterface.MG_QUIT};
            IHTMLElement2 ctrlElement;

			foreach (String name in ctrlNames)
			{
				ctrlElement = allElements.item(name, 0) as IHTMLElement2;
				if (ctrlElement != null)
				{
					ctrlElement.attachEvent("onmousemove", clientManager);
					ctrlElement.attachEvent("onmouseover", clientManager);
				}
			}	
		}//setMouseMove2VCR_EDIT

        /// <summary>
        /// sets new error in the begginning of the errors window
        /// </summary>
		private void appendError(String msg)
		{
			IHTMLElement errors = null;
			IHTMLWindow2 errWin = guiManager.getErrorWnd();
			IHTMLDocument2 errWndDoc = guiManager.getErrorDoc();
            String addLocation = "BeforeEnd";
            StringBuilder htmlError = guiManager.getHtmlError();

            // Every message is also accumulated in the GUI manager's error buffer.
            htmlError.Append(msg);

			// A missing or closed error window is reopened under the name __MG_Errors. Into a
			// freshly opened window the message goes at the start of the list, otherwise at the
			// end.
			if (errWndDoc == null || errWin == null || errWin.closed)
			{
				//if for some raeson the error window was closed-open it
                errWin = mainWnd.open(ConstInterface.EMPTY_STR, "__MG_Errors", 
                    ConstInterface.WND_FEATURES + ", top=0, width=300", false);
                errWndDoc = errWin.document;
                guiManager.setErrorWnd(errWin);
                guiManager.setErrorDoc(errWndDoc);
				errWndDoc.write("<HTML><HEAD><TITLE>Zentra errors</TITLE></HEAD><BODY>" +
                    "<OL ID=errors></OL></BODY></HTML>");

				//the errors that will be after the paint, will arrive from errWin = guiManager.getErrorWnd() in case or errWin.closed
                addLocation = "AfterBegin";
			}

            errors = errWndDoc.all.item("errors", 0) as IHTMLElement;
            errors.insertAdjacentHTML(addLocation, msg);

            errWndDoc.parentWindow.focus();
		}//appendError

        /// <summary>
        /// return the modal parent window of a window
        /// </summary>
        protected internal int getModalParent(int winNum)
        {
            // Returns the nearest modal window in the opener chain, or -1. Window 0 and windows
            // whose opener is unknown or closed end the chain.
            if (winNum == 0)
            {
                return -1;
            }

            int openerNum = getOpenerByNumber(winNum);

            if (openerNum == -1)
            {
                return -1;
            }

            if (isWndModal(openerNum))
            {
                return openerNum;
            }

            return getModalParent(openerNum);
        }//getModalParent


        /// <summary>
        /// checks if the window is modal
        /// </summary>
        private bool isWndModal(int winNum)
        {
            DOMWndData win = guiManager.getWindowsArrayElement(winNum);

            if (win == null)
            {
                return false;
            }

            return win.getIsModal();
        }//isWndModal


        /// <summary>
        /// returns logical opener window that belongs to the hash of the window with number winNum
        /// </summary>
        protected internal int getOpenerByNumber(int winNum)
        {
            DOMWndData openerWnd = guiManager.getWindowsArrayElement(winNum);

            try{
                // A missing, closed or unreachable window, or one without a logical opener, gives
                // -1. Errors are logged rather than thrown.
                if (openerWnd == null || openerWnd.getWinRef() == null || 
                    openerWnd.getWinRef().closed || openerWnd.getLogicalOpener() == null)
                {
                    return -1;
                 }
            }
            catch(Exception er)
            {
                clientManager.writeErrorToLog("getOpenerByNumber: for window " + winNum, er);
                return -1;
            }
        
            return openerWnd.getLogicalOpener().getWinNum();
        }//getOpenerByNumber


        /// <summary>
        /// if window is a frame, it isn't moveable
        /// if the frame is a main window, the group of methods could be applied, but not the moveTo nor the resizeTo
        /// </summary>
        private bool winIsMoveable(IHTMLWindow2 win)
        {
            bool retVal = false;

            try
            {
                bool isTopTest = false;
                try
                {
                    // Only a top-level window whose page can evaluate the test is movable; any
                    // error counts as not movable.
                    isTopTest = (bool)win.GetType().InvokeMember("eval", BindingFlags.InvokeMethod, null, win, new Object[] {"(self == self.top ? true : false);"});
                }
                catch{}
                if (isTopTest)
                {
                    retVal = true;
                }
            }
            catch {}

            return retVal;
        }


		/// <summary>
		/// check if all the iframes that have to(there is the child32.js in the src tag)
		/// thier dataisland is in the complete state, if so returns the dataisland xml
		/// </summary>
		protected internal String isIslandLoadComplete(String islandId, int newWndNum, bool confirmWait, int openerWndNum, 
			String confirmMsg, bool getTagList)
		{
			IHTMLWindow2 tempWin = null;
			DOMWndData wnd = null;
			IHTMLElement dataElem = null;
			String XMLData = null;
			bool confiramAns = false;
			String tagList = ConstInterface.EMPTY_STR;

			if (newWndNum == winNum)
			{
				tempWin = currWin;
				wnd = this;
			}
			else
			{
				wnd = guiManager.getWindowsArrayElement(newWndNum);
				tempWin = wnd.getWinRef();
    			}

			// A missing or closed window gives "-2" here, unlike isLoadComplete.
			if (wnd == null || tempWin == null || tempWin.closed)
			{
				guiManager.setInOpenWinVal(false);

				return "-2";
			}

			// Forwarded to the opener's object, as in isLoadComplete.
			if (winNum != openerWndNum)
			{
				DOMWndData openerWnd = guiManager.getWindowsArrayElement(openerWndNum);
				
				return openerWnd.isIslandLoadComplete(islandId, newWndNum, confirmWait, openerWndNum, confirmMsg, getTagList);
			}
										
			if (confirmWait)
			{
				if (!winIsFrame(tempWin))
				{
					tempWin.moveTo(10, 10);
				}

				confiramAns = tempWin.confirm(confirmMsg);

				if (!confiramAns)
				{
					guiManager.setInOpenWinVal(false);

					return "-2";
				}
			}

            dataElem = tempWin.document.all.item(islandId, 0) as IHTMLElement;
            // The island counts as ready only when complete and holding a document element and
            // non-empty xml.
            if (dataElem == null || 
                !((IHTMLElement2)dataElem).readyState.Equals("complete") ||
                dataElem.getAttribute("documentElement", 0) == null || dataElem.getAttribute("xml", 0) == null ||
                ((String)dataElem.getAttribute("xml", 0)).Equals(ConstInterface.EMPTY_STR))
            {
                return "0";
            }

            XMLData = (String)dataElem.getAttribute("xml", 0);

            if (getTagList)
            {
                tagList = (String)dataElem.getAttribute("tagList", 0);
            }
            
            // Success is "-1," + tagList + "," + xml. tagList is "" unless requested.
            return "-1," + tagList + "," + XMLData;
		}//isIslandLoadComplete

		/// <summary>
		/// check if all the iframes in the window are loaded
		/// if so - return the load complete code
		/// else return the not complete code
		/// </summary>
		protected internal virtual String allIslandsLoadComplete(int newWndNum, bool confirmWait, int openerWndNum, String confirmMsg)
		{
			IHTMLWindow2 tempWin = null;
			DOMWndData wnd = null;
			bool confiramAns = false;
			IHTMLElement tempElem = null;
			String currXMLDoc = null;
			IHTMLElementCollection allXMLislands = null;

			if (newWndNum == winNum)
			{
				tempWin = currWin;
				wnd = this;
			}
			else
			{
				wnd = guiManager.getWindowsArrayElement(newWndNum);
				tempWin = wnd.getWinRef();
			}

			if (winNum != openerWndNum)
			{
				DOMWndData openerWnd = guiManager.getWindowsArrayElement(openerWndNum);
				
				return openerWnd.allIslandsLoadComplete(newWndNum, confirmWait, openerWndNum, confirmMsg);
			}
										
			if (confirmWait)
			{
				if (!winIsFrame(tempWin))
				{
					tempWin.moveTo(10, 10);
				}

				confiramAns = tempWin.confirm(confirmMsg);

				if (!confiramAns)
				{
					guiManager.setInOpenWinVal(false);

					return "-2";
				}
			}

			// Only islands whose src contains "/MG" and ".xml" are waited for; all others are
			// ignored. "-1" means all such islands are loaded.
			allXMLislands = (IHTMLElementCollection)tempWin.document.all.tags("XML");

			for (int i=0; i < allXMLislands.length; i++)
			{
				tempElem = allXMLislands.item(i, 0) as IHTMLElement;

				if (tempElem == null)
				{
					return "0";
				}

				currXMLDoc = tempElem.getAttribute("src", 0) as String;

				if (currXMLDoc != null &&
                    currXMLDoc.IndexOf("/MG") != -1 &&
                    currXMLDoc.IndexOf(".xml") != -1)
				{
					if (!((IHTMLElement2)tempElem).readyState.Equals("complete"))
					{
						return "0";
					}

                    if (tempElem.getAttribute("documentElement", 0) == null || tempElem.getAttribute("xml", 0) == null ||
                        ((String)tempElem.getAttribute("xml", 0)).Equals(ConstInterface.EMPTY_STR))
				 	{
						return "0";
					}
				}
			}
			return "-1";
		}//allIslandsLoadComplete


		/// <summary>
		/// initialize all mg-control-type controls to be magic magic controls
		/// put them also in the MagicCtrls array
		/// set the attached event to the controls specified in ctrlIds
		/// </summary>
		protected internal void setNumberToControl(int[] ctrlIds, char ctrlType, bool addResizeHandler)
		{
			int i=0;
			int ctrlId;
			// the next var is used only if in debug mode
			String ctrlName = "TO_BE_COMPLETED"; 

			// The do/while reads ctrlIds[0] before testing the length, so the array needs at least
			// one id.
			do
			{
				// Each lookup caches the control in MagicCtrls before its type is checked or
				// events are attached.
				ctrlId = ctrlIds[i];
				getCtrlById(ctrlId, 0);

                if (debugMode > 0 && !isTheSameType(ctrlId, ctrlType))
                {
					abortOnError("The type of control " + ctrlName + " has to be of type " + getCtrlTypeFullName(ctrlType));
                }
				
				// Types 'M' and 'O' get cancelProcessing on the element.
				if (ctrlType == 'M' || ctrlType == 'O')
				{
					getCtrlById(ctrlId, 0).setAttribute("cancelProcessing", true, 0);
				}

				if (addResizeHandler)
				{
					((IHTMLElement2)getCtrlById(ctrlId, 0)).attachEvent("onresize", clientManager);
				}

				i++;
			}
			while (i < ctrlIds.Length);

		}//setNumberToControl

		/// <summary>
		/// get the full string name of the control type shortcut 
		/// </summary>
		private String getCtrlTypeFullName(char type)
		{
			String result = null;

			switch(type)
			{
				case 'B':
					result = ConstInterface.CTRL_HTMLTYPE_BUTTON;
					break;
				case 'C':
					result = ConstInterface.CTRL_HTMLTYPE_CHECKBOX;
					break;
				case 'R':
					result = ConstInterface.CTRL_HTMLTYPE_RADIO;
					break;
				case 'S':
					result = ConstInterface.CTRL_HTMLTYPE_SELECT + "or" + ConstInterface.CTRL_HTMLTYPE_SELECT_MULT + "or" + ConstInterface.CTRL_HTMLTYPE_SELECT_ONE;
					break;
				case 'T':
					result = ConstInterface.CTRL_HTMLTYPE_TEXT;
					break;
				case 'L':
					result = ConstInterface.CTRL_HTMLTYPE_TEXT;
					break;
				case 'A':
					result = ConstInterface.CTRL_HTMLTYPE_TABLE;
					break;
				case 'I':
					result = ConstInterface.CTRL_HTMLTYPE_IMG;
					break;
				case 'H':
					result = ConstInterface.CTRL_HTMLTYPE_ANCHOR + "or" + ConstInterface.CTRL_HTMLTYPE_DIV;
					break;
				case 'M':
					result = ConstInterface.CTRL_HTMLTYPE_IFRAME;
					break;
			}

			// An unknown type letter gives null.
			return result;
		}//getCtrlTypeFullName


        /// <summary>
        /// check if the given control type matches the expected type (used only for debug)
        /// </summary>
		private bool isTheSameType(int ctrlIdx, char expectedType)
		{
            // 'O' accepts any control, 'L' is compared as 'T', and an unclassified control ('N')
            // never matches.
            if (expectedType == 'O')
            {
                return true;
            }

			if (getCtrlById(ctrlIdx, 0) == null)
			{
				return false;
			}
			char actualType = getCtrlType(ctrlIdx, null);
    
			if (actualType == 'N')
			{
				return false;
			}

			if (expectedType == 'L')
			{
				expectedType = 'T';
			}

			if (actualType != expectedType)
			{
				return false;
			}

			return true;	
		}//isTheSameType

        /// <summary>
        /// abort runtime/data entry program. Show error message and doesn't change current execution status. In a separate method for performance issues
        /// </summary>
		protected internal void abortOnError(String msg)
		{
			msg = "Zentra's Browser Client Internal Error: \n " + msg;

			// Shows the message as an alert in this window. Execution continues after it.
			currWin.alert(msg);
		}//abortOnError

        /// <summary>
        /// return the xml data that stores in the window's tag.
        /// uses after the openwindow to get more data about the newly open window than the server's response
		/// but there is a chance the data is empty because the window is in the process of loading
        /// </summary>
		protected internal virtual String getWinDataXml(int winNum)
		{
			String data = ConstInterface.EMPTY_STR;
			IHTMLElement dataElem = null;

			// Empty when the window has no MGWINDATA or its data is not loaded yet.
			if (winNum == getWinNum())
			{
				dataElem = currWin.document.all.item("MGWINDATA", 0) as IHTMLElement;
			}
			else
			{
				DOMWndData wnd = guiManager.getWindowsArrayElement(winNum);
				
				if (wnd != null && wnd.getWinRef() != null)
				{
					dataElem = wnd.getWinRef().document.all.item("MGWINDATA", 0) as IHTMLElement;
				}
			}

			if (dataElem != null)
			{
				data = dataElem.innerHTML;
			}

			return data;
		}//getWinDataXml


		/// <summary>
		/// return the name of the frame if this window is frame
		/// else return empty string
		/// </summary>
		protected internal virtual String getFrameName(int winNum)
		{
			DOMWndData currWnd = guiManager.getWindowsArrayElement(winNum);

			if (currWnd != null && currWnd.getWinRef() != null && winIsFrame(currWnd.getWinRef()))
			{
				IHTMLWindow2 parent = currWnd.getWinRef().parent;
				IHTMLFramesCollection2 allWnd = parent.frames;
				for (int i = 0; i < allWnd.length; i++)
				{
					Object idxObj = i;
					IHTMLWindow2 tempWin = allWnd.item(ref idxObj) as IHTMLWindow2;
					// The frame's name is found by matching its window among the parent's frames;
					// "" for non-frames or no match.
					if (tempWin != null && tempWin == currWnd.getWinRef())
					{
						return tempWin.name;
					}
				}
			}

			return ConstInterface.EMPTY_STR;
		}//getFrameName


		/// <summary>
		/// returns if the frame is embedded in the windows
		/// </summary>
		protected internal virtual bool frameIsInMainWin()
		{
			IHTMLFramesCollection2 allFrames = currWin.top.frames;

			bool retValue = false;

			if (findInFrameSet(allFrames) != null)
			{
				retValue = true;
			}

			return retValue;
        }//frameIsInMainWin

        /// <summary>
        /// return if the frame is embedded in the main window(recursive)
        /// </summary>
		private IHTMLWindow2 findInFrameSet(IHTMLFramesCollection2 frameSet)
		{
			IHTMLWindow2 retValue = null;
			Object idxObj;

			for (int i=0; i < frameSet.length && retValue == null; i++)
			{
			    idxObj = i;
				IHTMLWindow2 tempWin = frameSet.item(ref idxObj) as IHTMLWindow2;
			
				if (tempWin != null)
				{
					// Returns the first leaf frame, in depth-first order, whose page script has
					// number 0. Frames that contain frames are searched, not tested themselves.
					if (tempWin.frames != null && tempWin.frames.length > 0)
					{
						retValue = findInFrameSet(tempWin.frames);
					}
					else
					{
						int number = -1;
						
						try
						{
							number = (int)tempWin.GetType().InvokeMember("number", BindingFlags.GetField, null, tempWin, new Object[] {});
						}
						catch
						{
							number = -1;
						}

						if (number == 0)
						{
							retValue = tempWin;
						}
					}
				}
			}

			return retValue;
        }//findInFrameSet

        /// <summary>
        /// return the first nearest parent of a given element that got a 'number' attribute. 
        /// </summary>
		protected internal virtual IHTMLElement getMagicParent(IHTMLElement source)
		{
			if (source != null && source.parentElement!=null)
			{
				IHTMLElement parentElt = source.parentElement;
				String tag = parentElt.tagName;
		        // BODY and HTML are compared to the raw tagName, so the case of the constants
		        // matters.
		        if (tag==null || tag.Equals(ConstInterface.CTRL_HTMLTYPE_BODY) || tag.Equals(ConstInterface.CTRL_HTMLTYPE_HTML))
				{
					return null;
				}
			
				Object number = parentElt.getAttribute("number", 0);

	            // A missing number attribute comes back as DBNull, and the search moves one level
	            // up.
	            if (!(number.Equals(DBNull.Value)))
				{
					return parentElt;
				}
				else
				{
					return getMagicParent(parentElt);
				}
			}
			
			return null;
		}//getMagicParent

        /// <summary>
        /// return the number of this window
        /// </summary>
        protected internal virtual int getWinNum()
        {
            return winNum;
        }


		/// <summary>
		/// add a command that is client side - recieved from server
		/// </summary>
		protected internal virtual void addCSCommand(int cmdType, Object[] args)
		{
			commands.addCSCommand(cmdType, args);
		}//addCSCommand

		/// <summary>
		/// add a collection of commands of client sid - recieved from server
		/// </summary>
		protected internal virtual void addCollection(GUICmdsCollection list)
		{
			commands.addCollection(list);
		}//addCollection

		/// <summary>
		/// execute all the commands that were recieved
		/// </summary>
		protected internal virtual void execute()
		{
			commands.execute(this);
		}//execute


        /// <summary>
        /// return the window reference for the specific window
        /// </summary>
        protected internal IHTMLWindow2 getWinRef()
        {
            // The stored reference is verified once until resetVerify clears the flag, and never
            // on the magic thread. Reading closed throws when the reference no longer points to a
            // live window.
            if (currWin__NEVER_ACCESS_DIRECTLY_USE_SETTER_GETTER != null && !isVerified() && !ClientManager.isMagicThread())
            {
                try
                {
                    bool tmp = currWin__NEVER_ACCESS_DIRECTLY_USE_SETTER_GETTER.closed;
                    setVerify();
                }
                catch (Exception er)
                {
                    clientManager.writeErrorToLog("getWinRef: error while verifying window " + winNum, er);

                    // if we got here, the old reference does not exist anymore.
                    // there are two possible causes. A window was popped up and the reference has not been set.
                    // or we are verifying a closed frame that was reopened again.
                    // to solve this we try to renew the window reference using an 
                    // open passing the name of the window or the frame.

                    IHTMLWindow2 eventWin = clientManager.getEventWindow();
                    IHTMLWindow2 recovPoint = null;

                    if (eventWin == null)
                    {
                        clientManager.writeErrorToLog("getWinRef: no src window exists while trying to verify window " + winNum, null);
                    }
                    else
                    {
                        try
                        {
                            MGData mgData = clientManager.getMgDataTab().getMGData(winNum);

                            String refWinName = mgData.getWinName();

                            if (refWinName == null || refWinName.Length == 0)
                            {
                                refWinName = mgData.getFrameName();
                            }

                            if (refWinName == null || refWinName.Length == 0)
                            {
                                clientManager.writeErrorToLog("getWinRef: no frame name found while trying to verify window " + winNum, null);
                            }
                            else
                            {
                                // open() with an empty URL and an existing name returns that
                                // window or frame without navigating it. The window name is tried
                                // first, then the frame name.
                                recovPoint = eventWin.open("", refWinName, "", false);
                            }
                        }
                        catch
                        {
                            clientManager.writeErrorToLog("getWinRef: failed to recover error while verifying window " + winNum, null);
                        }
                    }

                    // When recovery fails the old reference is kept, and verified stays false, so
                    // the next call tries again.
                    if (recovPoint != null)
                    {
                        currWin__NEVER_ACCESS_DIRECTLY_USE_SETTER_GETTER = recovPoint;
                    }
                }
            }

            return currWin__NEVER_ACCESS_DIRECTLY_USE_SETTER_GETTER;
        }//getWinRef

        /// <summary>
        /// for performance issues return all the fields in the window (cache it)
        /// </summary>
        protected internal IHTMLElementCollection getAllElements()
        {
            IHTMLWindow2 win = getWinRef();

            if (win != null)
            {
                allElements__NEVER_ACCESS_DIRECTLY_USE_SETTER_GETTER = win.document.all;
            }

            return allElements__NEVER_ACCESS_DIRECTLY_USE_SETTER_GETTER;
        }

        /// <summary>
        /// set the window reference for the specific window
        /// </summary>
        protected internal void setWinRef(IHTMLWindow2 newWin)
        {
            this.currWin = newWin;
        }

        /// <summary>
        /// set the doNullify flag that control if to give the new window DOM reference
        /// </summary>
        protected internal void setDoNullify(bool val)
        {
            this.doNullify = val;
        }
        
        /// <summary>
        /// return the doNullify flag
        /// </summary>
        protected internal bool getDoNullify()
        {
            return this.doNullify;
        }

		/// <summary>
		/// returns this window interval which runs the "openWindow" event
		/// </summary>
		protected internal virtual int getNewWinInterval()
		{
			return newWinInterval;
		}

		/// <summary>
		/// set this window interval which runs the "openWindow" event
		/// </summary>
		protected internal void setNewWinInterval(int newInterval)
		{
			this.newWinInterval = newInterval;
		}

			/// <summary>
			/// return this window's isFrameSet flag
			/// </summary>
			protected internal bool getIsFrameSet()
			{
				return this.isFrameSet;
			}
        
			/// <summary>
			/// set this window's isFrameSet flag
			/// </summary>
			protected internal void setIsFrameSet(bool newVal)
			{
				this.isFrameSet = newVal;
			}

        /// <summary>
        /// set this window's isNumberingDone flag
        /// </summary>
        protected internal void setIsNumberingDone(bool newVal)
        {
            isNumberingDone = newVal;
        }

        /// <summary>
        /// return this window's isNumberingDone flag
        /// </summary>
        protected internal bool getIsNumberingDone()
        {
            return isNumberingDone;
        }

        /// <summary>
        /// set isLoaded flag to false on window opening by user event, and 
        /// to true on Close
        /// </summary>
        protected internal void setIsLoaded(bool newVal)
        {
            isLoaded = newVal;
        }

        /// <summary>
        /// return this window's isLoaded flag
        /// </summary>
        protected internal bool getIsLoaded()
        {
            return isLoaded;
        }

        /// <summary>
        /// set this window's isModal flag. window is modal if it was opend by another window that acts like a modalDialog
        /// </summary>
        protected internal void setIsModal(bool newVal)
        {
            this.isModal = newVal;
        }

        /// <summary>
        /// return this window's isModal flag
        /// </summary>
        protected internal bool getIsModal()
        {
            return isModal;
        }

        /// <summary>
        /// set the opener of this window
        /// </summary>
        protected internal void setLogicalOpener(DOMWndData opener)
        {
            logicalOpener = opener;
        }

        /// <summary>
        /// return the opener window
        /// </summary>
        protected internal DOMWndData getLogicalOpener()
        {
            return logicalOpener;
        }

        /// <summary>
        /// recursively search for the path to given subframe of frameSet
        /// </summary>
        protected internal String getPathToFrame(String frameName)
        {
            // Searches the safe top of every known window in index order and prefixes the window
            // index. A match in window 2 for the example above gives "2$%$outer$%$inner". null
            // means no window holds the frame, or every search threw.
            String retVal = null;
            if (frameName != null && frameName != ConstInterface.EMPTY_STR)
            {
                for (int i=0; i < guiManager.getWindowsArraySize() && retVal == null; i++)
                {
                    try
                    {
                        DOMWndData win = guiManager.getWindowsArrayElement(i);

                        IHTMLWindow2 outSideWin = null;
                        if (win != null)
                        {
                            outSideWin = win.getSafeTop();
                        }

                        if (outSideWin != null && outSideWin.frames != null)
                        {
                            retVal = (String)findFrameWnd(outSideWin, frameName, true)[1];
                        }

                        if (retVal != null)
                        {
                            retVal = ConstInterface.EMPTY_STR + i + retVal;
                        }
                    }
                    catch
                    {
                        retVal = null;
                    }
                }
            }	
        
            return retVal;
        }//getPathToFrame

        /// <summary>
        /// opens a URL in a new window of the browser
        /// in this function wndNum is appliyed as the winNum when no numbered control was specified.
        /// </summary>
        protected internal void openNewBrowserWindowURLctrl(int ctrlIdx, int wndNum)
        {
            getWin(wndNum);
            IHTMLElement ctrl = getCtrlById(ctrlIdx, 0);
            String url = checkURL((String)ctrl.getAttribute("href", 0));
            String target = (String)ctrl.getAttribute("target", 0);

            openNewBrowserWindowURL(url, target, wndNum);
        }//openNewBrowserWindowURLctrl


        /// <summary>
        /// opens a URL in a new window of the browser / frame. 
        /// </summary>
        protected internal void openNewBrowserWindowURL(String url, String frameName, int wndNum)
        {
	        String wndFeatures = ConstInterface.WND_FEATURES;

			// A javascript: URL is run as script in the window instead of being opened; the text
			// after the first colon is executed and errors are ignored.
			if (url.ToLower().IndexOf("javascript:") == 0)
			{
				IHTMLWindow2 win = getWin(wndNum);
				if (win == null || win.closed)
				{
					return;
				}
				
				int idxOfEnd = url.IndexOf(":");

				if (url.Length > idxOfEnd)
				{
					try
					{
						String commandtoExec = url.Substring(idxOfEnd + 1);
						getWin(wndNum).execScript(commandtoExec, "JScript");
					}
					catch{}
				}
			}
			else
			{
				if (frameName==null || frameName=="")
				{
					if (clientManager.isAstra())
					{
						wndFeatures = ConstInterface.WND_FEATURES_FULL;
					}
	                // A window opened without a frame name starts blank, then loads the URL while
	                // blurred, then is focused.
	                IHTMLWindow2 newWin = currWin.open(ConstInterface.EMPTY_STR, ConstInterface.EMPTY_STR, wndFeatures, false);
					newWin.blur();
					newWin.location.replace(url);
					newWin.focus();
				}
				else
				{
					getWin(wndNum).open(url, frameName, ConstInterface.EMPTY_STR, false);
				}
			}
        }//openNewBrowserWindowURL

		/// <summary>
		/// adds the "http" mask to the url if required
		/// </summary>
		protected internal String checkURL(String url)
		{
			if (url.IndexOf("www.") == 0)
			{
				return "http:\\\\" + url;
			}
			else
			{
				if (url.IndexOf(":") == 1)
				{
					return "file:\\\\" + url;
				}
				else
				{
					return url;
				}
			}
		}//checkURL

        /// <summary>
        /// check if a frame with given name exists
        /// </summary>
        protected internal bool frameExists(String frameName)
        {
            bool retVal = true;
            if (getFrameWnd(frameName) == null)
            {
                retVal = false;
            }
            return retVal;
        }//frameExists


		/// <summary>
		/// try to obtain focus by forcing focus on the new window.
		/// </summary>
		/// <param name="newWinNum">new window num</param>
		/// <param name="preventFocus">the filter on entering this code to lipmit attempts for focus</param>
		/// <returns>return the new value of the preventFocus flag</returns>
		protected internal int obtainFocus(int newWinNum, bool preventFocus)
		{
			return clientManager.getEventProcessor().obtainFocus(newWinNum, preventFocus);
		}//obtainFocus
			


        /// <summary>
        /// check if a window is closed
        /// </summary>
        protected internal bool isWndClosed(int numWnd)
        {
            IHTMLWindow2 win = getWin(numWnd);

            if (win == null)
            {
                return true;
            }
            else
            {
                return win.closed;
            }
        }//isWndClosed

        /// <summary>
        /// set the flag that notify that a magic event was handled
        /// </summary>
        protected internal void setMagicEvent(bool isHandled)
        {
            this.isMagicEvent = isHandled;
        }//setMagicEvent

        /// <summary>
        /// return the flag that notify that a magic event was handled
        /// </summary>
        protected internal bool getMagicEvent()
        {
            return isMagicEvent;
        }//getMagicEvent

        /// <summary>
        /// return the flag that notify the mouse that an eventt will be exit(not how much) of a control/win
        /// </summary>
        protected internal bool getControlToClickBegin()
        {
            return controlToClickBegin;
        }//getControlToClickBegin

        /// <summary>
        /// set the flag that notify the mouse that an eventt will be exit(not how much) control/win
        /// </summary>
        protected internal void setControlToClickBegin(bool val)
        {
            controlToClickBegin = val;
        }//setControlToClickBegin

        /// <summary>
        /// push to the list of all controls of a mouse event the a new control
        /// </summary>
        protected internal void pushControlToClick(String name, String num, String tsk, int winNum)
        {
            DOMWndData win = guiManager.getWindowsArrayElement(winNum);
            controlDetails dtls = null;
            int idx = 0;

            if (win != null)
            {
                idx = win.getControlToClick().Count;

                // A null entry at the end blocks further pushes until the list is reset.
                if (idx != 0 && win.getControlToClick()[idx - 1] == null)
                {
                    return;
                }

                // Under isAstra the list is capped at maxNumofstoredClicks.
                if (!clientManager.isAstra() || idx < ConstInterface.maxNumofstoredClicks)
                {
                    dtls = win.getControlDetails4Idx(idx - 1);

                    // A control equal to the last one pushed (same name, number and task) is not
                    // added again.
                    if (dtls == null || !dtls.name.Equals(name) || !dtls.number.Equals(num) || !dtls.tskId.Equals(tsk))
                    {
                        win.getControlToClick().Add(new controlDetails(name, num, tsk));
                        win.setControlToClickBegin(true);
                    }
                }
            }
        }//pushControlToClick

        /// <summary>
        /// return the control at the specified index
        /// </summary>
        protected internal controlDetails getControlDetails4Idx(int idx)
        {
            // A negative index gives null, so the first push with an empty list compares against
            // nothing.
            if (idx < 0)
            {
                return null;
            }

            return (controlDetails)controlToClick[idx];
        }//getControlDetails4Idx

        /// <summary>
        /// return the arraylist that save all the controls of a mouse event
        /// </summary>
        protected internal ArrayList getControlToClick()
        {
            return controlToClick;
        }//getControlToClick

        /// <summary>
        /// reset all the controls that their moves was checked
        /// </summary>
        protected internal void resetControlToClick()
        {
            controlToClick.Clear();
        }//resetControlToClick

        /// <summary>
        /// sets the cursor
        /// </summary>
        protected internal void setCursorNow(int numWindow, String cursorForm)
        {
            DOMWndData win = guiManager.getWindowsArrayElement(numWindow);

            try
            {
                // Any SystemException, including a missing window entry, is ignored.
                if (win.getWinRef() == null || win.getWinRef().document == null)
                {
                    return;
                }

                win.setCursorNow(cursorForm);
            }
            catch(SystemException)
            {

            }
        }//setCursorNow

        private void setCursorNow(String cursorForm)
        {
            IOleCommandTarget MSHtmlDoc;
            Guid cgidMSHTML = new Guid("DE4BA900-59CA-11CF-9592-444553540000");
            Object pvaIn = null;
            Object pvaOut = null;
            int hCursor = 0;
            bool canRestore = false;
            
            MSHtmlDoc = (IOleCommandTarget)currWin.document;

            if (MSHtmlDoc != null)
            {
                switch (cursorForm)
                {
                    // DEFAULT restores the handle saved by the last SetCursor call. WAIT and HAND
                    // load system cursors (hInstance 0 with a standard cursor id).
                    case ConstInterface.CURSOR_TYPE_DEFAULT:
                        hCursor = prevCursor;
                        canRestore = false;
                        break;
                    case ConstInterface.CURSOR_TYPE_WAIT:
                        hCursor = Win32API.LoadCursor(0, IDC_WAIT);
                        canRestore = true;
                        break;
                    case ConstInterface.CURSOR_TYPE_HAND:
                        hCursor = Win32API.LoadCursor(0, IDC_HAND);
                        canRestore = true;
                        break;
                    default:
                        canRestore = false;
                        break;
                 }

		                // Only a real handle is set, so an unknown form or a zero prevCursor
		                // changes neither the cursor nor the saved handle.
		                if (hCursor > 0)
                    prevCursor = Win32API.SetCursor(hCursor);

                // The command gets true for the wait and hand cursors and false otherwise.
                pvaIn = canRestore;
                MSHtmlDoc.Exec(ref cgidMSHTML, 2420, 0, ref pvaIn, ref pvaOut);

                // Moving the pointer 100 pixels right and back produces mouse movement without
                // changing the final position.
                Cursor.Position = new System.Drawing.Point(Cursor.Position.X + 100, Cursor.Position.Y);
                Cursor.Position = new System.Drawing.Point(Cursor.Position.X - 100, Cursor.Position.Y);
            }
        }//setCursorNow


        /// <summary>
        /// set a timeoutInterval for runtimeTimer or idleTimer
        /// </summary>
        protected internal void runMagicTimer(int seconds, bool isIdleTimer, int winNum)
        {
            DOMWndData domWin;
            
            String cmdStr = null;

			// Idle timers always run on window 0.
			if (isIdleTimer)
			{
				        winNum = 0;
            }

            domWin = guiManager.getWindowsArrayElement(winNum);
            cmdStr = "mainWnd.runTimer(" + seconds + ", " + (isIdleTimer ? "true" : "false") + ", " + winNum + ")";
            Object jscript = "JScript";
            // seconds is converted to ms: 30 gives a 30000 ms interval calling runTimer with the
            // same arguments.
            int timerNum = domWin.getWinRef().setInterval(cmdStr, seconds * 1000, ref jscript);

            // Ids are kept on the window they were set on, since deleteTimers clears them on that
            // window.
            domWin.Timers.Add(timerNum);

        }//runMagicTimer

        /// <summary>
        /// detach timers of the window
        /// </summary>
        protected internal void deleteTimers()
        {
            int size = Timers.Count;
            for (int i = 0; i < size; i++)
            {
                // The intervals are cleared on this object's current window, then the list is
                // emptied.
                currWin.clearInterval((int)Timers[i]);
            }
            
            Timers.Clear();
        }//deleteTimers

        /// <summary>
        /// destroy DOM reference
        /// </summary>
        protected internal void closeDOMReferences(IHTMLWindow2 win)
        {
            Object win_num = null;
            DOMWndData win_data = null;

            try
            {
                // The window number is read from the page's numberWnd field; a window without it
                // is left alone.
                win_num = win.GetType().InvokeMember("numberWnd", BindingFlags.GetField, null, win, new Object[] {});
            }
            catch
            { //without exception avoid msg when calling unload using window Title->Close 
            }
            
            if (win_num == null)
            {
                return;
            }
            
            win_data = guiManager.getWindowsArrayElement((int)win_num);

            if (win_data != null)
            {
                // Timers are cleared only for an aborting window or one whose logical opener is
                // closed.
                if (win_data.getAbortFlag() || 
                    (win_data.getLogicalOpener() != null && win_data.getLogicalOpener().getWinRef() != null && win_data.getLogicalOpener().getWinRef().closed && win_data.mainWnd != null))
                {
                        win_data.deleteTimers();
                }
            }
        }//closeDOMReferences


		/// <summary>
		/// check the URL of a given window, in order to find if it's needed to close it.
		/// </summary>
		protected internal void abortURL(String url, int winNum, bool nonReversibleExit, String frameName,
			bool evtSrcHyperText)
		{
			IHTMLWindow2 win;
			IHTMLWindow2 mainWndAbort;
			int left;
			int top;
			String wndFeatures;
			IHTMLWindow2 frameWindow = getFrameWnd(frameName);
			DOMWndData currWnd = null;

			url = checkURL(url);

			win = getWin(winNum);
			currWnd = guiManager.getWindowsArrayElement(winNum);
			
			// A reversible exit navigates in place. Within a frame the window is closed first
			// unless the frame is the window itself.
			if (!nonReversibleExit)
			{
				if (frameWindow == null)
				{
					currWnd.setIsAborting(true);

					//a bug fix about setting document.location in the next line
					if (evtSrcHyperText)
					{
						win.blur();
					}

					win.location.replace(url);

					if (evtSrcHyperText)
					{
						win.focus();
					}
				}
				else
				{
					//close the frame - which is embedded inside the win
					Object frameWinObj = null;

					try
					{
						frameWinObj = frameWindow.GetType().InvokeMember("numberWnd", BindingFlags.GetField, null, frameWindow, new Object[] {});
					}
					catch
					{}

					// The frame is compared with winNum through its page's numberWnd.
					if (frameWinObj == null || (int)frameWinObj != winNum)	
					{
						abortClose(winNum);
					}

					frameWindow.location.replace(url);
				}
			}
			else
			{
                mainWndAbort = mainWnd;
                wndFeatures = ConstInterface.WND_FEATURES_FULL;

			    left = ((IHTMLWindow3)win).screenLeft;
				top = ((IHTMLWindow3)win).screenTop;

				// The replacement window keeps the old size and position only while the old window
				// is on screen; the top is 24 pixels higher, so screenTop 100 gives top 76.
				if (left < win.screen.availWidth && top < win.screen.availHeight)
				{
					wndFeatures = wndFeatures + ", height=" + ((IHTMLElement2)win.document.body).clientHeight + ", " + 
						"width=" + ((IHTMLElement2)win.document.body).clientWidth + ", " + "left=" + ((IHTMLWindow3)win).screenLeft + ", " + 
						"top=" + (((IHTMLWindow3)win).screenTop - 24);
	            }
	                  
				// The old window is closed before the URL is opened in the new one.
				abortClose(winNum);
		            
				if (frameWindow == null)
				{
					mainWndAbort.open(url, ConstInterface.EMPTY_STR, wndFeatures, false);
				}
				else
				{
					frameWindow.location.replace(url);
				}
			}
			
		}//abortURL

        /// <summary>
        /// replace the content of the main window with the given html
        /// </summary>
		protected internal void abortHTML(String html, int wndNmbr, String frameName)
		{
			DOMWndData currWnd = null;
			IHTMLWindow2 win;
			IHTMLWindow2 frameWindow = getFrameWnd(frameName);
			IHTMLWindow2 mainWndAbort = mainWnd;
			
			currWnd = guiManager.getWindowsArrayElement(0);
			// Sets the page variable appletDestroyed before the content is replaced.
			currWin.execScript("appletDestroyed = true", "JScript");

			win = mainWndAbort;

			// A main window with no frames loads an about: URL built from the HTML. Otherwise the
			// HTML is written into the parent document, so it replaces the whole frameset.
			if (win != null && win.parent != null && win.parent.frames != null && win.parent.frames.length == 0)
			{
				closeDOMReferences(win);
                win.location.replace("about:" + html);
				currWnd.setIsAborting(true);
			}
			else
			{
				if (win != null && win.parent != null)
				{
					abortFlag = true;

					closeDOMReferences(win.parent);
					html = guiManager.makeURLPrintable(html);
					
					win.execScript("parent.document.write(\"" + html + "\");parent.document.close();", "JScript");
				}
				else if (win != null)
				{
                    abortFlag = true;
                    closeDOMReferences(win);
                    html = guiManager.makeURLPrintable(html);                    
                    win.execScript("document.write(\"" + html + "\");document.close();", "JScript");
                }
			}
		}

		/// <summary>
		/// close window
		/// </summary>
		protected internal bool abortClose(int winNum)
		{
			IHTMLWindow2 win = getWin(winNum);
			DOMWndData currWnd = guiManager.getWindowsArrayElement(winNum);
			bool isFrame = false;
			
			if (win == null || win.closed)
			{
				return false;
			}

			// Read before the aborting flag is set.
			bool completedFrame = currWnd.getWinAsFrame();
			currWnd.setIsAborting(true);
			
			closeDOMReferences(win);
			// The main window, frames, windows marked winAsFrame, and windows without an opener
			// are emptied instead of closed, and false is returned. true means close() was called.
			if (winNum == 0 || (isFrame = winIsFrame(win)) || (completedFrame == true) || (win.opener == null))
			{
				if (isFrame)
				{
					try
					{
						currWnd.execGenralJsCommand("window.onunload = null;", false);
					}
					catch{}
				}
				win.document.body.innerHTML = ConstInterface.EMPTY_STR;
				return false;
			}

            // The close time is recorded before the window is closed.
            guiManager.setAfterCloseWin(DateTime.Now.TimeOfDay.TotalMilliseconds);
			win.close();
			return true;
		}//abortClose
        
		/// <summary>
		/// cut the argument list from the URL, if exists
		/// </summary>
		private String cutURLParm(String parmName, String url)
		{
			if (parmName == null || url == null)
			{
				return null;
			}

			// Returns the value after "name=" up to the next "&", or to the end.
			// "p?ARGS=1,2&VARS=a" gives "1,2" for ARGS. null when the name is absent.
			String fullArgStrParmName = parmName + "=";
			int	startCut = url.IndexOf(fullArgStrParmName);
			
			if (startCut < 0)
			{
				return null;
			}
			
			startCut = startCut + fullArgStrParmName.Length;

			int endCut = url.IndexOf("&", startCut);
			if (endCut < 0)
			{
				return url.Substring(startCut);
			}
			
			return url.Substring(startCut, endCut - startCut);
		}//cutURLParm


		/// <summary>
		/// return the direction of the document body
		/// </summary>
		protected internal String getBodyDirection()
		{
			String direction = "ltr";
			IHTMLWindow2 win = getWinRef();

			if (win != null && win.document != null && win.document.body != null)
			{
				direction = ((IHTMLElement2)win.document.body).dir;
			}

			return direction;
		}//getBodyDirection

        /// <summary>
        /// return the cookies of the document
        /// </summary>
        protected internal String getCookies()
        {             
            IHTMLWindow2 topWin = getWin(winNum);
            IHTMLWindow2 win = getWinRef();
            String cookies = ConstInterface.EMPTY_STR;

            try
            {
                if (win != null && win.document != null && win.document.cookie != null)
                {
                    cookies = win.document.cookie;
                }
            }
            catch (Exception er)
            {
                clientManager.writeErrorToLog("in DOMWndData.getCookies: error executing command " + er.Message, er);

                try
                {
                    if (win != null)
                    {
                        clientManager.writeErrorToLog("in DOMWndData.getCookies: window not null", null);
                        if (win.document != null)
                        {
                            clientManager.writeErrorToLog("in DOMWndData.getCookies: document not null", null);
                            if (win.document.cookie != null)
                            {
                                clientManager.writeErrorToLog("in DOMWndData.getCookies: cookie not null", null);
                            }
                        }
                    }
                }
                catch{}

                // For window 0, the window stored in the main window's mainWnd script field is
                // tried next. On success it also becomes this object's window.
                if (winNum == 0)
                {
                    topWin = (IHTMLWindow2) mainWnd.GetType().InvokeMember("mainWnd", BindingFlags.GetField, null, mainWnd, new Object[] {});

                    if (topWin != null && topWin.document != null && topWin.document.cookie != null)
                    {
                        cookies = topWin.document.cookie;
                        currWin = win = topWin;
                    }
                }
            }
    
            return cookies;
        }//getCookies

        /// <summary>
        /// store the encrypted credentials in the document cookies
        /// </summary>
        protected internal void setCookies(String username, String password, String domain, 
            String usernameCookie, String passwordCookie, String domainCookie)
        {
            IHTMLWindow2 topWin = getWin(winNum);

            try
            {
                if (currWin != null && currWin.document != null)
                {                  
                    // Each assignment sets one cookie; the domain cookie is written only for a
                    // non-empty domain.
                    currWin.document.cookie = usernameCookie + "=" + clientManager.encryptString(username) + ";";
                    currWin.document.cookie = passwordCookie + "=" + clientManager.encryptString(password) + ";";

                    if (domain != null && domain.Length > 0)
                    {
                        currWin.document.cookie = domainCookie + "=" + clientManager.encryptString(domain) + ";";
                    }
                }
            }
            catch (Exception er)
            {
                clientManager.writeErrorToLog("in DOMWndData.setCookies: error executing command " + er.Message, er);
                
                try
                {
                    if (currWin != null)
                    {
                        clientManager.writeErrorToLog("in DOMWndData.setCookies: window not null", null);
                        if (currWin.document != null)
                        {
                            clientManager.writeErrorToLog("in DOMWndData.setCookies: document not null", null);
                        }
                    }
                }
                catch{}

                if (winNum == 0)
                {
                    topWin = (IHTMLWindow2) mainWnd.GetType().InvokeMember("mainWnd", BindingFlags.GetField, null, mainWnd, new Object[] {});

                    if (topWin != null && topWin.document != null)
                    {
                        topWin.document.cookie = usernameCookie + "=" + clientManager.encryptString(username) + ";";
                        topWin.document.cookie = passwordCookie + "=" + clientManager.encryptString(password) + ";";

                        if (domain != null && domain.Length > 0)
                        {
                            topWin.document.cookie = domainCookie + "=" + clientManager.encryptString(domain) + ";";
                        }
                    }
                }
            }
        }//setCookies

			/// <summary>
			/// set if the window submitted for close is an embeded real frame
			/// does not works when there is a batch_activeX frame
			/// in this case the window is being close and not only replace
			/// as a result the "onunload" event handler is called and the local frame file in taken
			/// (and not the file from the kill command)
			/// </summary>
			protected internal void setWinAsFrame(bool val)
			{
				this.winAsFrame = val;
			}		

			/// <summary>
			/// get if the window submitted for close is an embeded real frame
			/// </summary>
			protected internal bool getWinAsFrame()
			{
				return winAsFrame;
			}

		/// <summary>
		/// get if the window is aborting its runtime / batch / data entry code
		/// this windows is the primery window in partition, so it's abort flag MUST be false
		/// </summary>
		protected internal bool getAbortFlag()
		{
			return abortFlag;
		}

		/// <summary>
		/// set the flag that the window is aborting it's codeand no events should be posted
		/// </summary>
		protected internal void setIsAborting(bool val)
		{
			this.isAborting = val;
		}//setIsAborting

		/// <summary>
		/// get the flag that the window is aborting it's codeand no events should be posted
		/// </summary>
		protected internal bool getIsAborting()
		{
			return this.isAborting;
		}
        
        private void setStandAloneRef(IHTMLWindow2 winRef)
        {
            standAloneWin = winRef;
        }

		/// <summary>
		/// set the flag that shows that we are in the open win timer wait
		/// </summary>
		protected internal void setInOpenWinTimer(bool val)
		{
			this.inOpenWinTimer = val;
		}//setInOpenWinTimer

		/// <summary>
		/// get the flag that shows that we are in the open win timer wait
		/// </summary>
		protected internal bool getInOpenWinTimer()
		{
			return this.inOpenWinTimer;
		}//getInOpenWinTimer
			
        /// <summary>
        /// convert a size string of the form #px to a number
        /// </summary>
        private int SizeToNum(String Str)
        {
            String ValueStr;
            int ret = -1;
            
            if (Str != null)
            {
                // Strips "px" and parses the rest; a value such as "thin" throws FormatException.
                // null gives -1.
                ValueStr = Str.Replace("px", ConstInterface.EMPTY_STR);
                ret = Int32.Parse(ValueStr);
            }
            return ret;
        }// SizeToNum

		/// <summary>
		/// change the keyPressed event before
		/// </summary>
		protected internal int changeKeyPressed(int ctrlId, String keyCode)
		{
			IHTMLElement2 ctrl = (IHTMLElement2)getCtrlById(ctrlId, 0);

			ctrl.attachEvent("onkeyup", clientManager);

			return 0;
		}

		/// <summary>
		/// return the position of the caret in the given text field.
		/// in case of error return 0
		/// </summary>
		protected internal int caretPosGet(int ctrlId)
		{
			IHTMLElement ctrl = getCtrlById(ctrlId, 0);
			IHTMLTxtRange userCaret = (IHTMLTxtRange)((IHTMLDocument2)ctrl.document).selection.createRange();
			int startingPos = 0;
			IHTMLTxtRange caretColl = createTextRange(ctrlId);

			// Returns 0 when the field is empty or the selection is outside the control. Otherwise
			// the user's range is moved back one character at a time until its bounding box starts
			// where the whole field starts. The count begins at 1, so a caret already at the start
			// gives 1.
			if (caretColl != null && caretColl.text != null && caretColl.text.Length > 0 
				&& userCaret != null && userCaret.parentElement() == ctrl)
			{
				IHTMLRect holder = ((IHTMLTextRangeMetrics2)caretColl).getBoundingClientRect();
				IHTMLRect userHolder = ((IHTMLTextRangeMetrics2)userCaret).getBoundingClientRect();

				startingPos = 1;
				while (userHolder.top != holder.top || userHolder.left != holder.left)
				{
					userCaret.moveStart("character", -1);
					if (userCaret.text.Length > 1)
					{
						userCaret.moveEnd("character", -1);
					}
					userHolder = ((IHTMLTextRangeMetrics2)userCaret).getBoundingClientRect();
					startingPos++;
				}
			}

			return startingPos;
		}//caretPosGet

		/// <summary>
		/// move the caret to the specified position in the field, start at 0 (first)
		/// negative position does no move.
		/// large number in the end of the field is equal to move to the end
		/// </summary>
		protected internal void caretPosSet(int ctrlId, int pos)
		{
			if (pos >= 0)
			{
				IHTMLTxtRange caretColl = createTextRange(ctrlId);
				// move() collapses the range to its start before moving, so pos counts characters
				// from the beginning of the field.
				caretColl.move("character", pos);
				caretColl.select();
			}	
		}//caretPosSet


		/// <summary>
		/// remove the event handler of the smart refresh from the control
		/// </summary>
		protected internal void detachEvent(int ctrlId, String eventName)
		{
			IHTMLElement2 ctrl = (IHTMLElement2)getCtrlById(ctrlId, 0);
			ctrl.detachEvent(eventName, clientManager);
		}//detachEvent

		/// <summary>
		/// change the url of a window
		/// </summary>
		protected internal void replaceWinUrl(int winNum, String url)
		{
			IHTMLWindow2 win = getWin(winNum);
			if (win != null)
			{
				win.location.replace(url);
			}
		}
				
		protected internal void openNewBrowserWindow(String html, String frame)
		{
			String wndFeatures = null;
			IHTMLWindow2 frameRef = null;
			bool useFrame = !"".Equals(frame);
			
			// Check if it's the main window or a different frame - can't use same window if different frame.
            if (useFrame)
            {
                frameRef = getFrameWnd(frame);
				// A frame that is not found, or a self/top/parent target that resolves to the main
				// window, falls back to a new window.
				if (frameRef == null || frameRef.Equals(mainWnd) && (frame.Equals("self") || frame.Equals("top") || frame.Equals("_self") || frame.Equals("_top") || frame.Equals("parent") || frame.Equals("_parent")))
				{
					useFrame = false;
				}
			}
			
			// Full window features are used only under isAstra and only for a new window.
			if (clientManager.isAstra() && (!useFrame))
			{
				wndFeatures = ConstInterface.WND_FEATURES_FULL;
			}
			else
			{
				wndFeatures = ConstInterface.WND_FEATURES;
			}

			try
			{
				if (!useFrame && clientManager.canSpawnIEonNewMergeWin())
				{
					System.Diagnostics.Process.Start("Iexplore.exe", "-new \"about:<script>document.write('" + guiManager.makeURLPrintable(html) + "');document.close();</script>\"");
				}
				else
				{
					if (!useFrame)
						frameRef = currWin.open("", "", wndFeatures, false);

					// The target window is handed to the page script through its tmpWinRef field
					// before its openNewBrowserWindow function writes the HTML.
					currWin.GetType().InvokeMember("tmpWinRef", BindingFlags.SetField, null, currWin, new Object[] {frameRef});

					execGenralJsCommand("openNewBrowserWindow(\"" + guiManager.makeURLPrintable(html) + "\")", true);
					}
            }
			catch(Exception er)
			{
				clientManager.writeErrorToLog("in DOMWndData.openNewBrowserWindow - action failed, for new window in frame <" + (useFrame ? frame + ">" : "no frame>"));
				clientManager.writeErrorToLog(er.ToString());
			}
		}//openNewBrowserWindow

		/// <summary>
		/// clear the window open timer of the winow
		/// </summary>
		protected internal void clearOpenWinTimer()
		{
			// -1 means no interval is running, so repeated calls are harmless.
			if (getNewWinInterval() != -1)
			{
				getWinRef().clearInterval(getNewWinInterval());
				setNewWinInterval(-1);
			}
		}

		protected internal void resetVerify()
		{
			verified = false;
		}//resetVerify

		private void setVerify()
		{
			verified = true;
		}//setVerify

		private bool isVerified()
		{
			return verified;
		}//isVerified


		/// <summary>
		/// return window safe top.
		/// if we cannot access it, return mainWnd
		/// mainWnd always has an safe top (its the top)
		/// </summary>
		protected internal IHTMLWindow2 getSafeTop()
		{
			//make one check, save results in guiManager.currMainTopSafe
            if (mainWnd != null && guiManager.getMainTopSafe() == SAFE_TOP_UNKNOWN)
			{
				// Probed once per GUI manager and cached there; the constructor of window 0 resets
				// it to unknown. Reading the title throws when the top document is not accessible
				// from this script.
				try
				{
					//accessing document will cause an exception is document's inaccessible by client
					String tmp = mainWnd.top.document.title;
					guiManager.setMainTopSafe(SAFE_TOP_YES);
				}
				catch
				{
					guiManager.setMainTopSafe(SAFE_TOP_NO);
				}
			}

			//in case of main window always return its top
			if (winNum == 0)
			{
				// The main window returns its top only when that top is accessible, else the main
				// window itself.
				if (guiManager.getMainTopSafe() != SAFE_TOP_YES)
				{
					return mainWnd;
				}
				else
				{
					return mainWnd.top;
				}
			}

			IHTMLWindow2 currWindow = getWinRef();
			if (currWindow == null || currWindow.top == null)
			{
				return null;
			}

			//if windows is embeded in the mainWindow
			//no need to repeate the check
			if (currWindow.top.Equals(mainWnd.top))
			{
				// Windows embedded under the main window's top share its cached result, so no new
				// probe is made.
				if (guiManager.getMainTopSafe() != SAFE_TOP_YES)
				{
					return mainWnd;
				}
				else
				{
					return mainWnd.top;
				}
			}
			else
			{
				// Windows with their own top return it unchecked; callers wrap their use in try
				// blocks.
				return currWindow.top;
			}
		}//getSafeTop
		
	
        /// <summary>
        ///  open a modal form for proxy authentication, retrieving username, password
        /// </summary>
		public void openProxyForm(String uri)
		{
			ProxyForm proxF = new ProxyForm();
			proxF.Text = "Connect to " + uri;
			proxF.ShowDialog();
						
			// ShowDialog blocks until the form closes. The server is told whether the user
			// cancelled, and credentials are passed on only when not cancelled.
			if (!proxF.isCanceled())
			{
				clientManager.getServer().setProxyParams(proxF.getUsername(), proxF.getPassword(), ConstInterface.EMPTY_STR, ConstInterface.EMPTY_STR);
                clientManager.getServer().setIsFormCanceled(false);
            }
            else
            {
                clientManager.getServer().setIsFormCanceled(true);
			}
			proxF.Dispose();
		}//openProxyForm

        /// <summary>
        ///  open a modal form for Web-Server authentication, retrieving username, password
        /// </summary>
		public void openServerForm(String uri)
		{
			ProxyForm serverF = new ProxyForm();
			serverF.Text = "Connect to " + uri;
			serverF.ShowDialog();
						
			if (!serverF.isCanceled())
			{
				clientManager.getServer().setServerParams(serverF.getUsername(), serverF.getPassword(), ConstInterface.EMPTY_STR, ConstInterface.EMPTY_STR);
                clientManager.getServer().setIsFormCanceled(false);
            }
            else
            {
                clientManager.getServer().setIsFormCanceled(true);
			}
			serverF.Dispose();
		}//openServerForm

		/// <summary>
		/// create a text range of the given input or textarea control
		/// </summary>
		private IHTMLTxtRange createTextRange(int ctrlIdx)
		{
			IHTMLElement2 ctrl = (IHTMLElement2)getCtrlById(ctrlIdx, 0);
			IHTMLInputElement input = ctrl as IHTMLInputElement;
			IHTMLTextAreaElement textArea;
			IHTMLTxtRange range;

			// A control that is not an input is treated as a textarea.
			if (input == null)
			{
				textArea = ctrl as IHTMLTextAreaElement;
				range = textArea.createTextRange();
			}
			else
			{
				range = input.createTextRange();
			}

			return range;
		}//createTextRange

		/// <summary>
		/// the divs that frame the selected row of a table
		/// </summary>
		private class TableDivs
		{
			/// <summary>
			/// Styles of the four divs framing the selected row; any may be null when the page
			/// lacks it.
			/// </summary>
			internal IHTMLStyle left = null;
			internal IHTMLStyle top = null;
			internal IHTMLStyle right = null;
			internal IHTMLStyle bottom = null;
			/// <summary>
			/// Row framed last, compared by selectRow when forceSameRow is set.
			/// </summary>
			internal IHTMLElement lastTableRow = null;
		}//TableDivs		

        /// <summary>
        /// encapsulate details about mouse move in controls
        /// </summary>
        public class controlDetails
        {
            /// <summary>
            /// Identifies a control under the mouse by name, number and task; pushControlToClick
            /// compares all three.
            /// </summary>
            internal String name = ConstInterface.EMPTY_STR;
            internal String number = ConstInterface.EMPTY_STR;
            internal String tskId = ConstInterface.EMPTY_STR;

            public controlDetails(String name, String number, String tskId)
            {
                this.name = name;
                this.number = number;
                this.tskId = tskId;
            }
        }//controlDetails
    }//DOMWndData
}
