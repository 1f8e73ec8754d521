/*
 * Represents one form control in the browser client. It reads the control's definition and
 * properties from the XML stream, keeps its display value, and turns value and property changes
 * into GUI commands. fillData must run first: it reads tags up to the closing control tag, builds
 * the picture, and sizes every per-line array to one slot, or to one slot per table row when the
 * control is repeatable. Values arrive through setValue(string) and are converted to display form;
 * refreshDispValue then compares each value with the last one for that line before queuing
 * commands. User input flows back through setValue(ValidationDetails) and getMgValue into the
 * bound Field. For type 'S' controls, computeChoice parses the option lists per line and matches
 * them against the data view's DcValues.
 */
using System;
using System.Text;
using System.Collections;
namespace browserClient
{
	/// <summary>
	/// Object representation of a control on a form.
	/// </summary>
	internal class Control
	{
		/// <summary>
		/// Property ids looked up in propTab through getProp; refreshOnExpression also switches on
		/// several of them.
		/// </summary>
		private const int PROP_HYPER = 14;
		private const int PROP_LEFT = 21;
		private const int PROP_TOP = 22;
		private const int PROP_WIDTH = 23;
		private const int PROP_HEIGHT = 24;
		private const int PROP_DATA = 43;
		private const int PROP_DISPLAY_LIST = 45;
		private const int PROP_NAME = 46;
		private const int PROP_COLOR = 51;
		private const int PROP_MODIFIABLE = 53;
		private const int PROP_VISIBLE = 61;
		private const int PROP_ENABLED = 62;
		private const int PROP_PIC = 82;
		private const int PROP_RANGE = 98;
		private const int PROP_CSS_CLASS = 261;
		private const int PROP_CSS_CLASS_MOUSE_OVER = 262;
		private const int PROP_CSS_CLASS_MOUSE_DOWN = 263;
		private const int PROP_STYLE = 264;
		private const int PROP_STYLE_MOUSE_OVER = 265;
		private const int PROP_STYLE_MOUSE_DOWN = 266;
		private const int PROP_ITEMS_SOURCE = 297;

		/// <summary>
		/// Internal event code that invoke passes to eventsManager.handleInternalEvent when the
		/// control is entered.
		/// </summary>
		private const int CONTROL_PREFIX = 1005;

		/// <summary>
		/// Index used with Record.getDcId to find this control's DcValues in the current record.
		/// </summary>
		private int ditidx;
		private Control prevCtrl = null;
		private Control nextCtrl = null;
		/// <summary>
		/// One-shot switch. setDoNotFocus clears it, and the next invoke skips setFocus and then
		/// sets it back to true.
		/// </summary>
		private bool doFocus = true;
		private string name = null;
		private string[] htmlIds = null;
		private char type = '\0';
		private bool isTextArea_ = false;
		private char dataType = '\0';
		private bool dataCtrl = false;
		private bool repeatable = false;
		private string picStr = null;
		/// <summary>
		/// Set by setPicStr when a picture expression exists. buildPicture then rebuilds vd on
		/// every call, because pic may change between calls.
		/// </summary>
		private bool picExpExists = false;
		/// <summary>
		/// Last picture expression result; computePIC builds a new PIC only when the result string
		/// differs from this one.
		/// </summary>
		private string prevPicExpResult = null;
		private PIC pic = null;
		private string range = null;
		private PropTable propTab = null;
		private Field field = null;
		/// <summary>
		/// When set, refreshDisplay takes the value from this expression ahead of the field.
		/// </summary>
		private Expression valExp = null;
		private Task task = null;
		private string value_ = null;
		/// <summary>
		/// Last magic value handled for each line. refreshDispValue skips resending an unchanged
		/// value, and resetPrevVal clears the slot to force a resend.
		/// </summary>
		private string[] prevValues = null;
		private string[] prevSelectString = null;
		private Form form = null;
		private Control parentTable = null;
		private RunTimeEvent rtEvt = null;
		/// <summary>
		/// Cached ValidationDetails reused by buildPicture. setRange and picture expressions reset
		/// it to null.
		/// </summary>
		private ValidationDetails vd = null;
		/// <summary>
		/// Per-line option lists filled by computeChoice: choiceDisps holds the tokens from the
		/// items-source property, choiceLinks the entries parsed from the display-list property,
		/// and choiceNums numeric forms for N, D and T data types.
		/// </summary>
		private string[][] choiceDisps = null;
		private string[][] choiceLinks = null;
		private NUM_TYPE[][] choiceNums = null;
		/// <summary>
		/// Per-line DcValues id last used for the option list; -2 until the first setDcRef. A
		/// mismatch with the record's current id triggers a rebuild.
		/// </summary>
		private int[] dcTableRefs = null;
		/// <summary>
		/// Makes fillCSSProps run its lookups only once per control.
		/// </summary>
		private bool CSSpropsChecked = false;
		private bool hasPropStyle = false;
		private bool hasPropClass = false;
		private bool hasVerHandler = false;
		private Task subformTask = null;
		private string subformTaskId = null;
		private ClientManager clientManager = null;
		private XMLparser xmlParser = null;
		private GUIManager guiManager = null;
		private EventsManager eventsManager = null;
		private DisplayConvertor displayConvertor = null;
		private string[] emptyVec = new String[]{""};
		/// <summary>
		/// Set by forceRefresh so the next refresh resends even when the form is not in refresh
		/// mode; refreshDispValue clears it once the form itself is refreshed.
		/// </summary>
		private bool forceRefresh_ = false;
		private bool keyStrokeOn_ = false;
		private bool modifiedByUser_ = false;
		/// <summary>
		/// Cached per-line result of guiManager.isParkable. isParkable trusts it only while its
		/// timestamp is newer than the GUI change timestamp.
		/// </summary>
		private bool[] JSparkable = null;
		/// <summary>
		/// Milliseconds since the Unix epoch when each JSparkable entry was stored; -1 means the
		/// value has not been computed.
		/// </summary>
		private long[] JSparkableTimestamp = null;
		/// <summary>
		/// Last CSS style value applied per line; refreshPropCSS compares against it to avoid
		/// repeated refreshes.
		/// </summary>
		private string[] currCssStyle = null;
		/// <summary>
		/// Read-only state last sent to the GUI per line; refreshDisplay calls setReadOnlyControl
		/// only when the state changes.
		/// </summary>
		private bool[] currReadyOnly = null;
		/// <summary>
		/// Set by refreshDispRange after new options are queued, and consumed by refreshDispValue
		/// to force the value to be resent after the options.
		/// </summary>
		private bool rangeChged = false;

		/// <summary>
		/// Caches the managers from clientManager, so clientManager_ must be non-null and already
		/// initialized.
		/// </summary>
		protected internal Control(ClientManager clientManager_)
		{
			clientManager = clientManager_;
			displayConvertor = clientManager.getDisplayConvertor();
			guiManager = clientManager.getGUIManager();
			xmlParser = clientManager.getXMLParser();
			eventsManager = clientManager.getEventsManager();
		}

		protected internal virtual void fillData(Task taskRef, int ditidx)
		{
			// References are taken from the first task only; later calls keep them.
			if (task == null)
				initReferences(taskRef);
			this.ditidx = ditidx;

			// Consumes tags until initInnerObjects returns false, either at the closing control
			// tag or at an unknown tag. Properties and attributes such as type are set during this
			// loop.
			while (this.initInnerObjects(xmlParser.getNextTag()))
			{
			}
			// A picture is built only when both a picture string and a data type are known.
			// Otherwise type 'I' defaults to data type 'A', 'H' is forced to 'A', and types other
			// than A, F, M and O are logged as incomplete.
			if (picStr != null && dataType != '\0')
			{
				pic = new PIC(picStr, dataType, clientManager, task.getCompIdx());
				// When a data control's picture string contains 'H', setHebrew is called on the
				// new PIC.
				if (dataCtrl && picStr.IndexOf('H') > - 1)
					pic.setHebrew();
			}
			else if (type == 'I')
			{
				if (dataType == '\0')
					dataType = 'A';
			}
			else if (type == 'H')
				dataType = 'A';
			else if (type != 'A' && type != 'F' && type != 'M' && type != 'O')
				clientManager.writeErrorToLog("in Control.fillData(): missing datatype or picture string for control: " + name);

			// Option-list controls get one dc reference per line, all starting at -2, so the first
			// refreshDispValue always sees a mismatch against a real dc id.
			if (isOptListCtrl())
			{
				int size;
				if (repeatable)
					size = form.getTableSize();
				else
					size = 1;
				dcTableRefs = new int[size];
				for (int i = 0; i < size; i++)
					dcTableRefs[i] = -2;
			}

			// Array sizes are fixed here from the current repeatable flag. Calling setRepeatable
			// afterwards does not resize them, and every per-line index later in the class relies
			// on these sizes.
			if (repeatable)
			{
				int tableSize = form.getTableSize();
				// int.MinValue from getTableSize is treated as a broken table definition and
				// aborts loading.
				if (tableSize == int.MinValue)
				{
					throw new ApplicationException("in Control.FillData(): Illegal HTML file format for task '" + task.getProp(PROP_NAME).getValue() + "'. Pleas re-check table's 'Detail line #' definitions");
				}
				prevValues = new string[tableSize];
				prevSelectString = new string[tableSize];
				currCssStyle = new string[tableSize];
				currReadyOnly = new bool[tableSize];
				htmlIds = new string[tableSize];
				JSparkable = new bool[tableSize];
				JSparkableTimestamp = new long[tableSize];
				choiceDisps = new string[tableSize][];
				choiceLinks = new string[tableSize][];
				choiceNums = new NUM_TYPE[tableSize][];
				for (int i = 0; i < tableSize; i++)
				{
					// -1 marks the parkability cache as empty, so isParkable queries the GUI the
					// first time.
					JSparkableTimestamp[i] = - 1;
				}
			}
			else
			{
				this.prevValues = new string[1];
				this.prevSelectString = new string[1];
				this.currCssStyle = new string[1];
				this.currReadyOnly = new bool[]{false};
				this.htmlIds = new string[1];
				JSparkable = new bool[]{false};
				JSparkableTimestamp = new long[]{- 1};
				choiceDisps = new string[1][];
				choiceLinks = new string[1][];
				choiceNums = new NUM_TYPE[1][];
			}
		}

		/// <summary>
		/// Returns true to keep the fillData loop going. The closing control tag moves the parser
		/// past it and ends the loop; an unknown tag is logged and also ends it.
		/// </summary>
		private bool initInnerObjects(string foundTagName)
		{
			if (foundTagName == null)
				return false;
			if (foundTagName.Equals(ConstInterface.MG_TAG_PROP))
			{
				if (propTab == null)
					propTab = new PropTable(clientManager);
				// propTab is created lazily, so controls without property tags keep propTab null,
				// and getProp then returns null.
				propTab.fillData(this, Property.PARENT_TYPE_CONTROL, task);
			}
			else if (foundTagName.Equals(ConstInterface.MG_TAG_CONTROL))
			{
				parseAttributes();
			}
			else if (foundTagName.Equals("/" + ConstInterface.MG_TAG_CONTROL))
			{
				xmlParser.setCurrIndex2EndOfTag();
				return false;
			}
			else
			{
				clientManager.writeErrorToLog("There is no such tag in Control. Insert else if to Control.initInnerObjects for " + foundTagName);
				return false;
			}
			return true;
		}

		private void  initReferences(Task taskRef)
		{
			
			task = taskRef;
			form = task.getForm();
		}

		private void  parseAttributes()
		{
			// Locates the end of the opening control tag from the parser's current position; the
			// attributes are read only up to that point.
			int tagClose = xmlParser.getXMLdata().IndexOf(ConstInterface.TAG_CLOSE, xmlParser.getCurrIndex());
			if (tagClose != - 1 && tagClose < xmlParser.getXMLdata().Length)
			{
				int tagPlace;
				string tagContent=xmlParser.getXMLsubstring(tagClose);
				//cut the string to the tag end:
				xmlParser.add2CurrIndex(tagContent.IndexOf(ConstInterface.MG_TAG_CONTROL) + ConstInterface.MG_TAG_CONTROL.Length);
				// Tokens come in header/value pairs, for example [type, S, ...], so the loop steps
				// by two and reads each value right after its header.
				ArrayList tokens = XMLparser.getTokens(xmlParser.getXMLsubstring(tagClose), ConstInterface.XML_ATTR_DELIM);
				for (tagPlace = 0; tagPlace < tokens.Count; tagPlace=tagPlace+2)
				{
					string header = ((string) tokens[tagPlace]);
					string token = ((string) tokens[tagPlace + 1]);
					if (header.Equals(ConstInterface.MG_ATTR_SUBFORM_TASK))
					{
						subformTaskId = token;
					}
					else if (header.Equals(ConstInterface.MG_ATTR_TYPE))
					{
						// Only the first character of the type attribute is kept.
						type = token[0];
					}
					else if (header.Equals(ConstInterface.MG_ATTR_DATA_CTRL))
					{
						dataCtrl = XMLparser.getBoolean(token);
					}
					else if (header.Equals(ConstInterface.MG_ATTR_TEXTAREA))
					{
						isTextArea_ = XMLparser.getBoolean(token);
					}
					else
					{
						clientManager.writeErrorToLog("There is no such attr. to <control ...> tag, insert case to Control.FillName for " + header);
					}
				}
				// Moves the parser just past the tag end so the next getNextTag call starts at the
				// following tag.
				xmlParser.setCurrIndex(tagClose + 1);
				return ;
			}
			clientManager.writeErrorToLog("in Control.FillName() out of string bounds");
		}

		/// <summary>
		/// Returns null for types A, M and O. Otherwise it reuses the cached vd, updating its value
		/// and old value, unless a picture expression or a range change forced a rebuild.
		/// </summary>
		protected internal virtual ValidationDetails buildPicture(string oldVal, string val)
		{
			if (type == 'A' || type == 'M' || type == 'O')
				return null;

			if (picExpExists)
				vd = null;

			if (vd == null)
				vd = new ValidationDetails(oldVal, val, range, pic, this, clientManager);
			else
			{
				vd.setValue(val);
				vd.setOldValue(oldVal);
			}
			return vd;
		}

		/// <summary>
		/// Unlike buildPicture, this returns a new ValidationDetails each time, so changing it does
		/// not touch the cached vd.
		/// </summary>
		protected internal virtual ValidationDetails buildCopyPicture(string oldVal, string val)
		{
			if (type == 'A' || type == 'M' || type == 'O')
				return null;
			ValidationDetails newVd = getCopyOfVD();
			newVd.setValue(val);
			newVd.setOldValue(oldVal);
			return newVd;
		}

		private ValidationDetails getCopyOfVD()
		{
			// With no cached vd, the copy is seeded with the current display value as both the old
			// and the new value.
			if (vd == null)
				return new ValidationDetails(this.value_, this.value_, range, pic, this, clientManager);
			
			return new ValidationDetails(vd, clientManager);
		}

		protected internal virtual string getName()
		{
			// Repeatable controls are named per row; the current row is used when no line is
			// given.
			if (repeatable)
				return getName(form.getCurrRow());
			return name;
		}

		protected internal virtual string getName(int line)
		{
			if (repeatable)
			{
				if (line > int.MinValue)
					return name + ("_" + line);
				return name + "_0";
			}
			return name;
		}

		protected internal virtual string getControlName()
		{
			return name;
		}

		protected internal virtual void  setControlName(string name)
		{
			this.name = name;
		}

		protected internal virtual Property getProp(int propId)
		{
			if (propTab != null)
				return propTab.getPropById(propId);
			return null;
		}

		protected internal virtual bool hasCSSPropClass()
		{
			return hasPropClass;
		}

		protected internal virtual bool hasCSSPropStyle()
		{
			return hasPropStyle;
		}

		private void  fillCSSProps()
		{
			// The result is cached through CSSpropsChecked, so properties added after the first
			// call are not picked up.
			if (!this.CSSpropsChecked)
			{
				Property propClass = getProp(PROP_CSS_CLASS);
				Property propClassMouseOver = getProp(PROP_CSS_CLASS_MOUSE_OVER);
				Property propClassMouseDown = getProp(PROP_CSS_CLASS_MOUSE_DOWN);
				Property propStyle = getProp(PROP_STYLE);
				Property propStyleMouseOver = getProp(PROP_STYLE_MOUSE_OVER);
				Property propStyleMouseDown = getProp(PROP_STYLE_MOUSE_DOWN);
				if (propClass != null || propClassMouseOver != null || propClassMouseDown != null)
				{
					// fillCSSClass is called on propTab when any of the three class properties
					// exists, and hasPropClass records the outcome.
					propTab.fillCSSClass(this);
					this.hasPropClass = true;
				}
				else
				{
					this.hasPropClass = false;
				}
				if (propStyle != null || propStyleMouseOver != null || propStyleMouseDown != null)
				{
					propTab.fillCSSStyle(this);
					// PROP_STYLE may only exist after fillCSSStyle, so it is looked up
					// again.
					if (propStyle == null)
					{
						propStyle = getProp(PROP_STYLE);
					}
					hasPropStyle = true;
				}
				else
				{
					this.hasPropStyle = false;
				}
				// This must run after hasPropStyle is set, because addNavPropsToStyleProps does
				// nothing when hasPropStyle is false.
				addNavPropsToStyleProps(propStyle, propStyleMouseOver, propStyleMouseDown);
				CSSpropsChecked = true;
			}
		}

		/// <summary>
		/// Gathers whichever of left, top, width, height, visible and color exist, and attaches
		/// that one list to each existing style property through setConnectedVector.
		/// </summary>
		private void  addNavPropsToStyleProps(Property propDefaultStyle, Property propMouseOverStyle, Property propMouseDownStyle)
		{
			if (hasPropStyle)
			{
				ArrayList navStyleProps;
				Property propLeft = getProp(PROP_LEFT);
				Property propTop = getProp(PROP_TOP);
				Property propWidth = getProp(PROP_WIDTH);
				Property propHeight = getProp(PROP_HEIGHT);
				Property propIsvisible = getProp(PROP_VISIBLE);
				Property propFgcolor = getProp(PROP_COLOR);
				if (propLeft != null || propTop != null || propWidth != null || propHeight != null || propIsvisible != null || propFgcolor != null)
				{
					navStyleProps = new ArrayList(6);
					if (propLeft != null)
						navStyleProps.Add(propLeft);
					if (propTop != null)
						navStyleProps.Add(propTop);
					if (propWidth != null)
						navStyleProps.Add(propWidth);
					if (propHeight != null)
						navStyleProps.Add(propHeight);
					if (propIsvisible != null)
						navStyleProps.Add(propIsvisible);
					if (propFgcolor != null)
						navStyleProps.Add(propFgcolor);
					if (propDefaultStyle != null)
						propDefaultStyle.setConnectedVector(navStyleProps);
					if (propMouseOverStyle != null)
						propMouseOverStyle.setConnectedVector(navStyleProps);
					if (propMouseDownStyle != null)
						propMouseDownStyle.setConnectedVector(navStyleProps);
				}
			}
		}

		protected internal virtual Task getTask()
		{
			return task;
		}

		protected internal virtual void  setValue(string mgVal)
		{
			bool setDispValue = true;
			// A null value clears the display. Without a field, the data type's default magic
			// value is then sent, so the previous-value check still sees a real value.
			if (mgVal == null)
			{
				this.value_ = "";
				if (field == null)
					mgVal = Field.getMagicDefaultValue(dataType);
			}
			else if (isOptListCtrl())
			{
				// Negative rows are clamped to 0 so the per-line arrays can still be indexed.
				int line = isRepeatable()?form.getCurrRow():0;
				if (line < 0)
					line = 0;
				value_ = "" + getIndexOfChoice(mgVal, line, field != null && field.isNull());
				setDispValue = false;
			}

			if (setDispValue)
			{
				// Type 'C' values, and null fields that have a null display value, are stored
				// without conversion. All other values pass through mg2disp and are right-trimmed.
				if (type != 'C' && ((field == null) || !field.isNull() || !field.hasNullDisplayValue()))
				{
					try
					{
						value_ = displayConvertor.mg2disp(mgVal, range, pic, type == 'S', task.getCompIdx());
						value_ = XMLparser.rtrim(value_);
					}
					catch (SystemException e)
					{
						// If conversion fails, the error is logged, the display is blanked and the
						// default magic value is sent instead.
						clientManager.writeErrorToLog("in Control.setValue() of control '" + name + "': mgval: " + mgVal, e);
						value_ = "";
						mgVal = Field.getMagicDefaultValue(dataType);
					}
				}
				else
				{
                    // A null-field value longer than the picture mask is cut to the mask length;
                    // for example, a 12-character value with an 8-character mask keeps its first 8
                    // characters.
                    if (field != null && field.isNull() && mgVal.Length > pic.getMaskLength())
                    {
                        mgVal = mgVal.Substring(0, pic.getMaskLength());
                    }
					value_ = mgVal;
				}
			}
			// Always called, even when value_ did not change; refreshDispValue decides whether
			// anything is actually sent.
			refreshDispValue(mgVal);
		}

		/// <summary>
		/// Refreshes the select options only for option lists, and only when the form or a forced
		/// refresh allows it. It queues the options command into cmdsBuf and sets rangeChged; the
		/// returned string is always empty.
		/// </summary>
		protected internal string refreshDispRange ( GUICmdsCollection cmdsBuf )
		{
			string newDispVal = "";
			
			if ( isOptListCtrl() )
			{
				DataView dw = task.getDataView();
				Record rec = dw.getCurrRec();
				int dcId = rec.getDcId( ditidx );
				DcValues dcVals = null;
				int line = repeatable?form.getCurrRow():0;
				
				if ( line < 0 ) line = 0;
				
				if ( form.formRefreshed () || forceRefresh_ )
				{
					dcVals = dw.getDcValues ( dcId );
					guiManager.setOptionsToSelectCtrl ( this, getDispVals( line ), dcVals.getDispVals (), cmdsBuf );
					
					rangeChged = true;
				}
			}
			return newDispVal;
		}

		/// <summary>
		/// Sends value_ to the GUI when the magic value changed, or when the control type's rules
		/// demand it. All work runs between beforeGUICommands and afterGUICommands, and the finally
		/// block pairs them even on the many early returns.
		/// </summary>
		private void  refreshDispValue(string mgVal)
		{
			int line = (repeatable?form.getCurrRow():0);
			bool refr = true;
			int oldWinNum = -1;
			
			if (line < 0)
				line = 0;             
			
            GUICmdsCollection cmdsBuf = new GUICmdsCollection(guiManager);
			object[] cmds = null;
			// A form refresh supersedes a forced refresh, so the flag is cleared here while the
			// form-refresh checks below still let the update through.
			if (form.formRefreshed())
			{
				forceRefresh_ = false;
			}
			
			try 
			{
				oldWinNum = guiManager.beforeGUICommands(task);
				// Reference equality also covers two null values. prevValues[line] is updated
				// before any early return, so a skipped send still records the new value.
				if (mgVal == prevValues[line] || (mgVal != null && mgVal.Equals(prevValues[line])))
				{
					refr = false;
				}
				prevValues[line] = mgVal;
				
				try 
				{
					if (type == 'S' || type == 'B' || type == 'T')
					{
						if ( isOptListCtrl () )
						{
							DataView dw = task.getDataView ();
							Record rec = dw.getCurrRec ();
							int dcId = rec.getDcId ( ditidx );
							int dcRef = getDcRef ();
							
							// A pending option change from refreshDispRange forces the value to be
							// resent.
							if ( rangeChged )
							{
								refr = true;
							}
							rangeChged = false;
							
							// When the data view now points a data control at a different DcValues
							// set, the old choices are dropped and the new options are queued
							// ahead of the value. The dc reference is recorded even when no
							// refresh happens.
							if ( isDataCtrl () && dcRef != dcId )
							{
								if ( form.formRefreshed () || forceRefresh_ )
								{
									clearRange( line );
									refr = true;
									prevSelectString[line] = null;
									refreshDispRange ( cmdsBuf );
								}
								setDcRef( dcId );
							}
						}
						if (refr)
						{
							// The command carries the HTML id, the display value, and a flag that
							// is true only for type 'S'.
							cmds = new object[3];
							cmds[0] = int.Parse(getHtmlId());
							cmds[1] = value_;
	                        cmds[2] = false;
							if (type == 'S')
							{
	                            cmds[2] = true;
	                        }
							// Non-'S' controls send only during a form refresh, a forced refresh,
							// or when their value expression is computed by the client only.
							if (type == 'S' || form.formRefreshed () || forceRefresh_ ||
								(valExp != null && valExp.computedByClientOnly ()))
							{
	                            cmdsBuf.addCSCommand  ( ConstInterface.CS_CMD_SET_CTRL_VALUE, cmds );
	                        }
							else
								return;
						}
						else
	                    {
	                        return;
						}
					}
					else if (type == 'H')
					{
                        if (refr)
                        {
                            if (form.formRefreshed() || forceRefresh_)
                            {
                                cmds = new object[2];
                                cmds[0] = int.Parse(getHtmlId());
                                cmds[1] = value_;
                                
                                cmdsBuf.addCSCommand(ConstInterface.CS_CMD_SET_CTRL_INNER_HTML,cmds);
                            }
                            else
                                return;
                        }
                        else
                            return;
					}
					else if (type == 'C')
					{
                        // ask eventsManager if we should go on sending set commands each time.
						if (!refr && !eventsManager.stopExecution())
						{
							return ;
                        }
						cmds = new object[3];
						cmds[0] = int.Parse(getHtmlId());
						cmds[1] = "checked";
						cmds[2] = DisplayConvertor.toBoolean(mgVal);
						cmdsBuf.addCSCommand(ConstInterface.CS_CMD_SET_BOOL_ATTR,cmds);
					}
					else if (type == 'R')
					{
                        Control currRadioClicked = clientManager.getCurrClickedRadio();
                        // ask eventsManager if we should go on sending set commands each time.
                        if (!refr)
                        {
                            if (!eventsManager.stopExecution() || currRadioClicked != this)
                            {
                                return;
                            }
                        }
						guiManager.setRadioChecked(this, value_);
						return;
					}
					else if (type == 'A' || type == 'M' || type == 'O')
					{
						return;
					}
					else if (type == 'I')
					{
						//image
						if (refr && value_ != null && value_.Length >= 0)
						{
							guiManager.setImage(this, value_);
						}
						return;
					}
					else
					{
						clientManager.writeErrorToLog("in Control.refreshDispValue() unknown type: " + type);
						return;
					}

                    // Reached only by types S, B, T, H and C after a command was queued; every
                    // other path has already returned.
                    guiManager.addCommands(cmdsBuf, guiManager.getCurrWnd());
				}
				catch (System.SystemException)
				{
					clientManager.writeErrorToLog("in Control.refreshDispValue() for control: " + name);
				}
			}
			finally
			{
                guiManager.afterGUICommands(oldWinNum);
			}
		}

		/// <summary>
		/// Takes a validated user entry, converts it to a magic value and pushes it into the field.
		/// prevValues is updated first, so the next refreshDispValue sees no change and does not
		/// echo the value back.
		/// </summary>
		protected internal virtual void  setValue(ValidationDetails vd)
		{
			string dispVal;
			string mgVal;
			int line;
			bool isNull = vd.getIsNull();

			dispVal = vd.getDispValue();

			// A null entry on a field with a null display value takes the field's default value;
			// the cell default is used when the field type is 'V'.
			if (!isNull || !field.hasNullDisplayValue())
				mgVal = getMgValue(dispVal, task.getCompIdx());
			else
				mgVal = (field.getType() == 'V')?field.getCellDefualtValue():field.getDefaultValue();

			if (mgVal != null)
			{
				line = (repeatable?form.getCurrRow():0);
				prevValues[line] = mgVal;
				
                // The field is updated only when the display text changed, or on every call while
                // keystroke mode is on.
                if ((field != null) && (!dispVal.Equals(value_) || keyStrokeOn()))
                {
                    field.setValueAndStartRcmp(mgVal, isNull, true, true);
                }

				value_ = dispVal;
			}
		}

		/// <summary>
		/// Converts display text back to a magic value. Type 'C' returns the text unchanged, option
		/// lists read it as a choice index, and all other controls go through disp2mg.
		/// </summary>
		protected internal virtual string getMgValue(string dispVal, int compIdx)
		{
			string val = null;
			if (getType() == 'C')
			{
				val = dispVal;
			}
			else
			{
				if (isOptListCtrl())
				{
					try
					{
						int line = isRepeatable ()?form.getCurrRow():0;
                        if (line < 0)
                        {
                            line = 0;
                        }
						// A text that is not an integer throws here, and the catch falls back to
						// the field's current value, then to the value expression, and otherwise
						// returns null.
						val = getLinkValue(int.Parse(dispVal), line);
					}
					catch (System.SystemException)
					{
						if (field != null)
						{
							val = field.getValue(true);
						}
						else if (valExp != null)
							val = valExp.evaluate(dataType, pic.getSize());
						else
							return null;
					}
				}
				else
				{
					val = displayConvertor.disp2mg(dispVal, range, pic, task.getCompIdx());
				}
			}
			return val;
		}

		/// <summary>
		/// Clears both option arrays for the line, so the next computeChoice rebuilds them.
		/// </summary>
		public void  clearRange(int line)
		{
			choiceDisps[line] = null;
			choiceLinks[line] = null;
		}

		/// <summary>
		/// True only when an items-source property exists and the line already holds at least one
		/// computed choice.
		/// </summary>
		public bool hasDispVals(int line)
        {
			if (getProp(PROP_ITEMS_SOURCE) == null)
            {
				return false;
            }
			else if (choiceDisps[line] == null)
            {
				return false;
            }

			if (choiceDisps[line].Length > 0)
				return true;
            else
                return false;
		}

		private string[] getDispVals(int line)
		{
			computeChoice(line);
			return choiceDisps[line];
		}

		/// <summary>
		/// Builds the per-line choice tables. choiceDisps comes from the comma-separated
		/// items-source tokens, and choiceLinks from the display-list entries, converted by data
		/// type. It is skipped when tables exist and the dc reference still matches. Any exception
		/// leaves both arrays empty and is logged.
		/// </summary>
		private void  computeChoice(int line)
		{
			// Each escape pair (two backslashes, backslash-dash, backslash-comma) is replaced by
			// "XX", which has the same length, so a position found in the replaced copy also
			// indexes the original string.
			string[] lookFor=new string[]{"\\\\", "\\-", "\\,"};
			string[] replaceWith=new string[]{"XX", "XX", "XX"};
			DataView dw = task.getDataView();
			Record rec = dw.getCurrRec();
			int dcId = rec.getDcId(ditidx);
			DcValues dcVals = dw.getDcValues(dcId);
			int dcRef = getDcRef();
			string mgValues = null;
			string dispValues = "";
			int strPos = 0;
			int comma2ndPos = 0;
			
			try
			{
				if (choiceLinks[line] == null || (isDataCtrl() && dcRef != dcId))
				{
					string[] varOptions = dcVals.getDispVals();
					Property valSetProp = this.getProp(PROP_ITEMS_SOURCE);
					Property valDispProp = this.getProp(PROP_DISPLAY_LIST);
					
					if ( valSetProp != null )
					{
						mgValues = valSetProp.getValue();
					}
					if ( valDispProp != null )
					{
						dispValues = valDispProp.getValue();
					}

                    if (dispValues != null && XMLparser.rtrim(dispValues).Length == 0)
						dispValues = "";
					if (mgValues != null && XMLparser.rtrim(mgValues).Length == 0)
						mgValues = "";
					// With no items source, an ordinary control reuses the display list as its
					// values. A data control that has DcValues options clears both lists instead.
					if (mgValues == null || XMLparser.rtrim(mgValues).Length == 0)
					{
						if (!isDataCtrl() || varOptions == null)
                        {	//normal control take display values as mg values
							mgValues = dispValues;
                        }
						else if (varOptions != null)
                        {
							dispValues = mgValues = "";
                        }
					}

                    //if numeric values, restore true numeric representation
                    if ( dataType == 'N' )
                        dispValues = XMLparser.searchAndReplace ( dispValues, "\\-", "-" );

					// update range
					string candidates = guiManager.makePrintableTokens(mgValues, ConstInterface.SEQ_2_HTML);
					string[] tokens = XMLparser.tokenize(candidates, ",");
					int tokensLength = tokens.Length;

					choiceDisps[line] = new string[tokensLength];
					choiceLinks[line] = new string[tokensLength];
					if (dataType == 'N' || dataType == 'D' || dataType == 'T')
					{
						choiceNums[line] = new NUM_TYPE[tokensLength];
					}
					
					int idx;
					
					for (idx = 0; idx < tokensLength; idx ++)
					{
						string tok = tokens[idx];
                        // A token ending in a backslash keeps a trailing space after all
                        // backslashes are stripped; for example, "ab\" becomes "ab ".
                        bool mapped = (tok.Length > 0 && tok[tok.Length - 1] == '\\');
                        tok = XMLparser.searchAndReplace ( tok, "\\", "" );
                        if ( mapped ) tok = tok + " ";
                        choiceDisps[line][idx] = tok;
					}
                    string dispValues_lf = xmlParser.searchAndReplace(dispValues, lookFor, replaceWith);
					PIC picCtrlTmp = this.pic;
					// A control with no field and data type N, D or T does not use its own
					// picture; a picture is built for the choices below.
					if (this.field == null && (this.dataType == 'N' || this.dataType == 'D' || this.dataType == 'T'))
					{
						picCtrlTmp = null;
					}
					    
                    idx = 0;
                    strPos = 0;
                    comma2ndPos = 0;
					
					for (; idx < tokensLength; idx ++)
					{
						comma2ndPos = strPos;
						//search for next comma
						comma2ndPos = dispValues_lf.IndexOf(',', comma2ndPos);
						string disp, val_lf;
						if (comma2ndPos == strPos)
						{
							disp = val_lf = "";
						}
						else
						{
							// Running out of commas before the last token means there are fewer
							// display entries than value tokens, which empties both arrays and
							// throws.
							if (comma2ndPos == -1 && idx != tokensLength - 1)
							{
								this.choiceDisps[line] = this.choiceLinks[line] = new string[] { };
								throw new SystemException("in Control.computeChoice : Number of value options does not match number of display items for control " + getName());
							}
							if (comma2ndPos == -1 && idx == tokensLength - 1)
							{
								disp = dispValues.Substring(strPos);
								val_lf = dispValues_lf.Substring(strPos);
                            }
							else
							{
								disp = dispValues.Substring(strPos, (comma2ndPos) - (strPos));
								val_lf = dispValues_lf.Substring(strPos, (comma2ndPos) - (strPos));
							}
						}
						strPos = comma2ndPos + 1;
						switch (dataType)
						{
							case 'C':
								continue;
							
							case 'A':
							case 'M':
								// Lone backslashes that survived the escape replacement are
								// removed from the display entry, and a trailing one becomes a
								// space, the same treatment the tokens above receive.
								int bslashPos = val_lf.IndexOf('\\');
								if (bslashPos >= 0)
								{
									StringBuilder choiceLnks = new StringBuilder();
									for (int i = 0; i < val_lf.Length; i++)
									{
										if (val_lf[i] == '\\')
										{
											if (i == val_lf.Length - 1)
											{
												choiceLnks.Append(' ');
											}
										}
										else
										{
											choiceLnks.Append(disp[i]);
										}
									}
									disp = choiceLnks.ToString();
								}
								disp = guiManager.makeValueOptions(disp);
								choiceLinks[line][idx] = disp;
								continue;
							
							case 'D':
							case 'N':
							case 'T':
								if (picCtrlTmp == null)
								{
									// With no usable picture, numbers get the fixed picture
									// "N12.5", and dates and times get a picture built from the
									// entry itself.
									if (dataType == 'N')
										picCtrlTmp = new PIC("N12.5", 'N', clientManager, task.getCompIdx());
									else
									    picCtrlTmp = PIC.buildPicture(dataType, disp, task.getCompIdx(), clientManager);
								}
								choiceLinks[line][idx] = displayConvertor.disp2mg(disp.Trim(), dispValues, picCtrlTmp, task.getCompIdx());
								choiceNums[line][idx] = new NUM_TYPE(choiceLinks[line][idx], clientManager);
								continue;
                            
                            case 'B':
                                // Type 'B' links count down from the index: entry 0 maps to "1",
                                // entry 1 to "0", entry 2 to "-1".
                                choiceLinks[line][idx] = "" + (1 - idx);
								continue;
							
							default:
								continue;
						}
					}
					picCtrlTmp = null;
					// Commas left over after the last token mean there are more display entries
					// than value tokens, which is the same mismatch as above.
					if (comma2ndPos != -1 && tokensLength != 0)
					{
						this.choiceDisps[line] = this.choiceLinks[line] = new string[] { };
						throw new SystemException("in Control.computeChoice : Number of value options does not match number of display items for control " + getName());
					}
				}
             }
			catch (System.SystemException e)
			{
				this.choiceDisps[line] = this.choiceLinks[line] = new string[]{};
				clientManager.writeErrorToLog("" + e);
			}
		}

		/// <summary>
		/// Makes sure the choice tables for the line are current, then lets DcValues locate mgVal
		/// in them, taking null into account.
		/// </summary>
		private int getIndexOfChoice(string mgVal, int line, bool isNull)
		{
			DcValues dcVals = getDcVals();
			computeChoice(line);
            return dcVals.getIndexOf(mgVal, isNull, choiceLinks[line], choiceNums[line]);
		}

		/// <summary>
		/// Non-negative indexes come from the data view's DcValues. A negative index n maps to the
		/// control's own choiceLinks entry -n-1, so -1 gives entry 0.
		/// </summary>
		private string getLinkValue(int idx, int line)
		{
			if (idx >= 0)
			{
				DcValues dcVals = getDcVals();
                return dcVals.getLinkValue(idx);
			}
            else
            {
                computeChoice(line);
				return choiceLinks[line][(-idx) - 1];
			}
		}

		protected internal bool isChoiceNull(int idx)
		{
			if (idx >= 0)
			{
                DcValues dcVals = getDcVals();
                return dcVals.isNull(idx);
			}			
			return false;
		}

		/// <summary>
		/// Recomputes CSS, properties, value and read-only state for the current line. Subform
		/// controls are skipped, and the value source is, in order, the value expression, the
		/// field, or the stored display value.
		/// </summary>
		protected internal virtual void  refreshDisplay()
		{
			if (type == 'F')
				return;
            bool isCurrentModeEnter = task.getMode() == 'E';
			int oldWinNum = -1;
            try
            {
                oldWinNum = guiManager.beforeGUICommands(task);
                if (propTab != null)
                {
                    fillCSSProps();
					try
					{
						propTab.refreshDisplay(false, false);
					}
					catch (SystemException)
					{
						clientManager.writeErrorToLog("in Control.refreshDisplay(): control name: " + getName());
					}
                }
                if (valExp != null)
                {
                    setValue(valExp.evaluate(dataType, pic.getSize()));
                }
                else if (field != null)
                {
                    setValue(field.getDispValue());
				}
				else if (type != 'A' && type != 'M' && type != 'O')
				{
					refreshDispValue(value_);
				}
				
                // A control is read-only in task mode 'E', when it is not parkable ignoring
                // visibility, or when it is not modifiable.
                bool readOnly = isCurrentModeEnter || !isParkable(false) || !isModifiable();
                if (getCurrReadOnly() != readOnly)
                {
                    setCurrReadyOnly(readOnly);
                    guiManager.setReadOnlyControl(this, readOnly);
                }
            }
			finally
			{
                guiManager.afterGUICommands(oldWinNum);
			}
		}

		protected internal virtual void  refreshPropCSS(Property cssProp, int line)
        {
            // getPrevValue(line) must be non-null here. The refresh runs only when it differs from
            // the style last applied to this line.
            if (cssProp != null && !cssProp.getPrevValue(line).Equals(currCssStyle[line]))
            {
                cssProp.refreshDisplayCSS(line);
                this.currCssStyle[line] = cssProp.getPrevValue(line);
            }
        }

		protected internal virtual char getType()
		{
			return type;
		}

		protected internal virtual char getDataType()
		{
			return dataType;
		}

		protected internal virtual void  setDataType(char dt)
		{
			// 'M' is stored as 'A', so later data-type checks never see 'M'.
			if (dt == 'M') dt = 'A';
			dataType = dt;
		}

		protected internal virtual string getValue()
		{
			return value_;
		}

		protected internal virtual void  setRange(string newRange)
		{
			range = newRange;
			// Dropping vd makes the next buildPicture create new details that use the new range.
			vd = null;
		}

		protected internal virtual bool isRepeatable()
		{
			return repeatable;
		}

		protected internal virtual void  setRepeatable(bool cRepeatable)
		{
			repeatable = cRepeatable;
		}

		protected internal virtual PIC getPIC()
		{
			return pic;
		}

		protected internal virtual PIC computePIC(string picExpResult)
		{
			if (prevPicExpResult == null || !(prevPicExpResult.Equals(picExpResult)))
			{
				pic = new PIC(picExpResult, dataType, clientManager, task.getCompIdx());
				prevPicExpResult = picExpResult;
			}
			return pic;
		}

		protected internal virtual int getDitIdx()
		{
			return ditidx;
		}

		protected internal virtual Field getField()
		{
			return field;
		}

		/// <summary>
		/// Expects "taskIdx,fieldIdx", for example "0,5". A missing or leading comma, or an unknown
		/// field, throws, and a non-numeric part throws from Int32.Parse. On success the field is
		/// told about this control.
		/// </summary>
		protected internal virtual void  setField(string valueStr)
		{
			int commaPos = valueStr.IndexOf(",");
			if (commaPos > 0)
			{
				int taskIdx = Int32.Parse(valueStr.Substring(0, commaPos));
				int fieldIdx = Int32.Parse(valueStr.Substring(commaPos + 1));
				field = task.getField(taskIdx, fieldIdx, true);
			}
			else
			{
				throw new System.ApplicationException("in Control.setField(): illegal field identifier: " + valueStr);
			}
			if (field == null)
			{
				throw new System.ApplicationException("in Control.setField(): field not found: " + valueStr);
			}
			field.setControl(this);
		}

		protected internal virtual void  removeRefFromField()
		{
			if (field != null)
			{
				field.removeControl(this);
			}
		}

		protected internal virtual void  setValExp(Expression exp)
		{
			valExp = exp;
		}

		protected internal virtual void  setPicStr(string format, Expression exp)
		{
			picStr = format;
			if (exp != null)
			{
				picExpExists = true;
			}
		}

		protected internal virtual void  setParentMagicTable(Control parentTable)
		{
			
			this.parentTable = parentTable;
		}

		protected internal virtual string getHelpUrl()
		{
			if (propTab == null)
				return null;
			
			Property anchorProp = propTab.getPropById(54);
			
			if (anchorProp == null)
				return null;
			
			return anchorProp.getValue();
		}

		protected internal virtual bool checkProp(int propId, bool defaultRetVal)
		{
			bool retVal = defaultRetVal;
			Property prop = getProp(propId);
			if (prop != null)
			{
				retVal = prop.getValueBoolean();
			}
			return retVal;
		}

		/// <summary>
		/// For a repeatable control on a row other than the current one, the value stored for that
		/// row is used; otherwise the live property value or the default is returned.
		/// </summary>
		protected internal virtual bool checkProp(int propId, bool defaultRetVal, int line)
		{
			bool retVal = defaultRetVal;
			if (repeatable && form.getCurrRow() != line)
			{
				Property prop = getProp(propId);
				if (prop != null)
					retVal = DisplayConvertor.toBoolean(prop.getPrevValue(line));
			}
			else
				retVal = checkProp(propId, defaultRetVal);
			return retVal;
		}

		protected internal virtual int getLine()
		{
			int line = 0;
			if (repeatable)
			{
				line = form.getCurrRow();
			}
			return line;
		}

		protected internal virtual void  resetJSParkTimestamp()
        {
            if (type == 'H')
            {
                guiManager.setChangeJSTimestamp();
            }
            else
            {
				int line = getLine();
				// Setting -1 invalidates the line's cached parkability, while type 'H' bumps the
				// GUI-wide change timestamp instead.
				JSparkableTimestamp[line] = -1;
            }
		}

		protected internal virtual void  setJSParkTimestamp(bool parkable, int line)
		{
			if (!repeatable)
				line = 0;
			// Ticks are converted to milliseconds since the Unix epoch. The +1 keeps the stored
			// time above a change timestamp taken in the same millisecond, so the cache stays
			// valid.
			JSparkableTimestamp[line] = (System.DateTime.Now.Ticks - 621355968000000000L) / 10000L + 1;
			JSparkable[line] = parkable;
		}

		/// <summary>
		/// Checks, in order: the control type, the enabled property and property 147, a field that
		/// belongs to this task, visibility, the parent table's enabled and visible state, and for
		/// type 'H' a hyperlink property. With checkVisibility on, it finally asks the GUI, caching
		/// the answer per line until the GUI change timestamp passes it.
		/// </summary>
		private bool isParkable(bool checkVisibility)
		{
            bool parkable = type != 'A' && type != 'I' && type != 'F' && type != 'M' && type != 'O';
			if (parkable)
            {
				parkable = checkProp(PROP_ENABLED, true) && checkProp(147, true);
				if (parkable)
				{
					parkable = field != null && field.getTask() == task;
					if (parkable)
					{
						if (checkVisibility)
							parkable = checkProp(PROP_VISIBLE, true);
					}
					if (parkable && parentTable != null)
					{
						parkable = parentTable.checkProp(PROP_ENABLED, true) && (!checkVisibility || parentTable.checkProp(PROP_VISIBLE, true));
					}
					if (parkable && type == 'H')
					{
						parkable = getProp(PROP_HYPER) != null;
					}
					if (parkable)
					{
						if (checkVisibility)
						{
							int line = getLine();
							if (guiManager.getChangeJSTimestamp() < JSparkableTimestamp[line])
							{
								parkable = JSparkable[line];
							}
							else
							{
								parkable = JSparkable[line] = guiManager.isParkable(this);
                                JSparkableTimestamp[line] = (DateTime.Now.Ticks - 621355968000000000L) / 10000L;
							}
						}
					}
				}
            }
			return parkable;
		}

		protected internal virtual bool isParkable()
		{
			return isParkable(true);
		}

		protected internal virtual void  setStyle(bool is2D, bool allColumn)
		{
		}

		protected internal virtual void  refreshOnExpression()
		{
			// Refreshes at most once. The loop stops at the first property that is an expression,
			// or at a data property bound to a field from another task.
			int propSize = propTab == null?0:propTab.getSize();
			bool refresh = false;
			Property prop;
			for (int i = 0; i < propSize && !refresh; i++)
			{
				prop = propTab.getProp(i);
				switch (prop.getID())
				{
					case PROP_DATA:
						if (!prop.isExpression() && field != null && field.getTask() != task)
						{
							refresh = true;
						}
						else if (prop.isExpression())
						{
							refresh = true;
						}
						break;
					case PROP_LEFT:
					case PROP_TOP:
					case PROP_WIDTH:
					case PROP_HEIGHT:
                    case PROP_COLOR:
                    case PROP_VISIBLE:
                    case PROP_ENABLED:
                    case PROP_PIC:
					case PROP_RANGE:
						if (prop.isExpression())
						{
							refresh = true;
						}
						break;
					}
				if (refresh)
				{
					refreshDisplay();
				}
			}
		}

        protected internal virtual bool isDataCtrl()
        {
            return dataCtrl;
        }

        protected internal bool isOptListCtrl()
        {
            return type == 'S';
        }

		protected internal virtual bool isRtEvtNull()
		{
			return null == rtEvt;
		}

		/// <summary>
		/// Always stores a non-null event. Returns true only when no event was stored before.
		/// </summary>
		protected internal virtual bool setRtEvt(RunTimeEvent aRtEvt)
		{
			bool result;
			if (aRtEvt == null)
			{
				result = false;
			}
			else if (rtEvt == null)
			{
				rtEvt = aRtEvt;
				result = true;
			}
			else
			{
				rtEvt = aRtEvt;
				result = false;
			}
			return result;
		}

		protected internal virtual RunTimeEvent getRtEvt()
		{
			return rtEvt;
		}

		private int getDcRef()
		{
			return dcTableRefs[this.getDcLineNum()];
		}

		private void  setDcRef(int dcId)
        {
			dcTableRefs[this.getDcLineNum()] = dcId;
        }

		private int getDcLineNum()
		{
			int line;
			if (repeatable)
			{
				line = form.getCurrRow();
			}
			else
			{
				line = 0;
			}
			return line;
		}


		/// <summary>
		/// An id of -2 maps to the client manager's shared empty choice, any id from 0 upward to
		/// the data view's values, and any other id to null.
		/// </summary>
		protected internal virtual DcValues getDcVals()
		{
			DataView dw = task.getDataView();
			Record rec = dw.getCurrRec();
			int dcId = rec.getDcId(ditidx);
			DcValues dcVals = null;
			if (dcId == -2 )
			{
				return clientManager.getEmptyChoice();
			}
			else if (dcId > - 1)
				dcVals = dw.getDcValues(dcId);
			return dcVals;
		}

		protected internal virtual Form getForm()
		{
			return form;
		}

		protected internal virtual bool hasVerifyHandler()
		{
			return hasVerHandler;
		}

		protected internal virtual void  setVerifyHandler(bool aHasHandler)
		{
			hasVerHandler = aHasHandler;
		}

        protected internal virtual Control getNextCtrl()
        {
            return nextCtrl;
        }

		protected internal virtual void  setPrevCtrl(Control aCtrl)
		{
			prevCtrl = aCtrl;
		}

        protected internal virtual Control getPrevCtrl()
        {
            return prevCtrl;
        }

		protected internal virtual void  setNextCtrl(Control aCtrl)
		{
			nextCtrl = aCtrl;
		}

		protected internal virtual void  resetPrevVal()
		{
			int line = (repeatable?form.getCurrRow():0);
			if (line < 0)
				line = 0;
			prevValues[line] = null;
		}

		/// <summary>
		/// Parks on the control only if isParkable() passes: it raises the internal control event,
		/// then focuses the control unless execution was stopped or setDoNotFocus was called. A
		/// suppressed focus applies to this one call only.
		/// </summary>
		protected internal virtual bool invoke()
		{
			bool retVal = false;
			if (isParkable())
			{
                eventsManager.handleInternalEvent(this, CONTROL_PREFIX);
                if (!eventsManager.stopExecution() && doFocus)
                {
                    guiManager.setFocus(this);
                }
                if (!doFocus)
                {
                    doFocus = true;
                }
				retVal = true;
			}
			return retVal;
		}

		protected internal virtual void  setDoNotFocus()
		{
			doFocus = false;
		}

		protected internal virtual Control getParentTable()
		{
			return parentTable;
		}

		protected internal virtual void  refreshPrompt()
		{
			// Property 57 holds an integer help-item index; a non-numeric value throws from
			// Int32.Parse.
			Property prompt = getProp(57);
			if (prompt != null)
			{
				int index = Int32.Parse(prompt.getValue());
				string msg = task.getHelpItem(index);
				guiManager.writeToStatus(msg);
			}
		}

		protected internal virtual bool isModifiable()
		{
            bool ctrlPropRetVal;
			bool dbModifiable = true;

			// Requires the modifiable property (true by default) and a task mode other than 'E'. A
			// field that is not database-modifiable is still allowed in task mode 'C'.
			ctrlPropRetVal = !(!(checkProp(PROP_MODIFIABLE, true)) || getTask().getMode() == 'E');
			if (field != null)
			{
				dbModifiable = field.getDbModifiable();				
            }
			return (ctrlPropRetVal && (dbModifiable || task.getMode() == 'C'));
		}

		protected internal virtual bool isModifiableCtrlDB()
		{
			bool dbModifiable = true;
			
            if (field != null)
            {
                dbModifiable = field.getDbModifiable();
            }
			
            return (dbModifiable && isModifiable());
		}

		protected internal virtual void  restoreOldValue()
		{
			if (field != null)
			{
				field.updateDisplay();
			}
			else
			{
				// Without a field, clearing the previous value forces setValue to resend the
				// stored value_.
				resetPrevVal();
				setValue(getValue());
			}
		}

		protected internal virtual bool isSubform()
		{
			return type == 'F';
		}

		protected internal virtual void  initSubformTask()
		{
			if (isSubform())
			{
				MGDataTable mgDataTable = clientManager.getMgDataTab();
				subformTask = mgDataTable.getTaskByID(subformTaskId);
			}
		}

		protected internal virtual Task getSubformTask()
		{
			return subformTask;
		}

		protected internal virtual void  forceRefresh()
		{
			forceRefresh_ = true;
		}

		protected internal virtual Control getControlFromTable()
		{
			return form.getControlFromTable(this);
		}
		protected internal virtual void  setKeyStrokeOn(bool val)
		{
			keyStrokeOn_ = val;
		}

		protected internal virtual bool keyStrokeOn()
		{
			return keyStrokeOn_;
		}

		/// <summary>
		/// Produces one name per table row for repeatable controls ("ctrl_0;ctrl_1;"), otherwise
		/// "ctrl;"; each name is followed by a semicolon.
		/// </summary>
		protected internal virtual string getHtmlNames()
		{
			int size = form.getTableSize();
			int i;
			StringBuilder sb= new StringBuilder();
			if (isRepeatable())
			{
				for (i = 0; i < size; i++)
				{
					sb.Append(getName(i));
					sb.Append(";");
				}
			}
			else
			{
				sb.Append(getName());
				sb.Append(";");
			}
			return sb.ToString();
		}

		/// <summary>
		/// Skips leading null slots, takes the next one id per row (or a single id), and nulls the
		/// slots it took. With [null,"7","8","9"] and two rows, htmlIds becomes ["7","8"] and only
		/// "9" is left for the next control.
		/// </summary>
		protected internal virtual void  setHtmlId(string[] allIds)
		{
			int size = (isRepeatable())?form.getTableSize():1;
			int i;
            int idx = 0;
            while (allIds[idx] == null)
                idx++;
			for (i = 0; i < size; i++)
			{
				htmlIds[i] = allIds[i + idx];
                allIds[i + idx] = null;
			}
		}

		protected internal virtual string getHtmlId(int line)
		{
			// int.MinValue, or any call on a non-repeatable control, returns the first id.
			if (this.isRepeatable () && (line > int.MinValue))
				return htmlIds[line];
			else 
				return htmlIds[0];
		}

		protected internal virtual string getHtmlId()
		{
			if (isRepeatable())
				return getHtmlId(form.getCurrRow());
			else 
				return getHtmlId(0);
		}

		protected internal virtual void  setCurrCssStyle(string value_, int line)
        {
            this.currCssStyle[line] = value_;
        }

		protected internal virtual void  setTextArea()
		{
			isTextArea_ = true;
		}

		protected internal virtual bool isTextArea()
		{
			return isTextArea_;
		}
		protected internal virtual bool modifiedByUser()
		{
			return modifiedByUser_;
		}

		protected internal virtual void  setModifiedByUser(bool val)
		{
			modifiedByUser_ = val;
		}

		protected internal virtual void  setCurrReadyOnly(bool newVal)
		{
			currReadyOnly[getLine()] = newVal;
		}

		protected internal virtual bool getCurrReadOnly()
		{
			return currReadyOnly[getLine()];
		}

		protected internal virtual string getSubformTaskId()
		{
			return subformTaskId;
		}



	}
}
