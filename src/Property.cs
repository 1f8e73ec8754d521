/*
 * Models one typed property that belongs to a task, form or control, filled from the server's XML
 * and turned into browser GUI commands. fillData reads the attributes of an mg_prop tag through
 * initElements, which sets the id (and with it the data type and numeric picture via setDataType),
 * stores the value, binds an expression, or builds hyperlink or style extra info; for control
 * parents, setControlAttributes then copies name, data type, field, value, picture, range or
 * repeatable onto the control. At display time refreshDisplay drops ids its parent type never
 * shows, recomputes the value from its expression or style list, skips values unchanged since the
 * last refresh of that row through prevValues, and queues commands. addCommands then sends them
 * between beforeGUICommands and afterGUICommands. Style and class properties go through
 * refreshDisplayCSS, which also refreshes any connected properties.
 */
using System;
using System.Collections;
using System.Text;

namespace browserClient
{
	/// <summary>
	/// parentObj and parentType must agree: the type code decides whether parentObj is cast to
	/// Control, Form or Task in setDataType, setValue and refreshDisplay, so a mismatch fails with
	/// an invalid cast.
	/// </summary>
	class Property
	{
		/// <summary>
		/// Parent type codes stored in parentType; the switches in this class treat any other code
		/// as "no parent", which leaves compId at 0 and prevValues null.
		/// </summary>
		protected internal const char PARENT_TYPE_TASK = 'T';
		protected internal const char PARENT_TYPE_FORM = 'F';
		protected internal const char PARENT_TYPE_CONTROL = 'C';

		// property ids
		private const int PROP_TABLE_SIZE = 3;
		/// <summary>
		/// Property ids compared with the mg_prop id attribute; the switches in setDataType and
		/// refreshDisplay also use some ids as bare literals.
		/// </summary>
		private const int PROP_HYPER = 14;
		private const int PROP_VALUE = 19;
		private const int PROP_LEFT = 21;
		private const int PROP_TOP = 22;
		private const int PROP_WIDTH = 23;
		private const int PROP_HEIGHT = 24;
		private const int PROP_FORM_HYPER = 42;
		private const int PROP_DATA = 43;
		private const int PROP_DISPLAY_LIST = 45;
		private const int PROP_NAME = 46;
		private const int PROP_COLOR = 51;
		private const int PROP_MUST_UPDATE = 52;
		private const int PROP_MODIFIABLE = 53;
		private const int PROP_HELP = 56;
		private const int PROP_SELECT_PROGRAM = 58;
		private const int PROP_SELECT_MODE = 59;
		private const int PROP_VISIBLE = 61;
		private const int PROP_ENABLED = 62;
		private const int PROP_ALIGN = 65;
		private const int PROP_ARROW = 71;
		private const int PROP_PIC = 82;
		private const int PROP_DATATYPE = 83;
		private const int PROP_RANGE = 98;
		private const int PROP_TCHSCROLL = 147;
		private const int PROP_TASK_MODE = 197;
		private const int PROP_END_COND = 198;
		private const int PROP_END_COND_EVAL = 199;
		private const int PROP_SELECTION = 200;
		private const int PROP_ALLOW_MODIFY = 201;
		private const int PROP_ALLOW_CREATE = 202;
		private const int PROP_ALLOW_DELETE = 203;
		private const int PROP_CONFIRM_UPDATE = 204;
		private const int PROP_CONFIRM_CANCEL = 205;
		private const int PROP_FORCE_SUFFIX = 206;
		private const int PROP_REPEATABLE = 208;
		private const int PROP_CONTAINER_TABLE = 208;
		private const int PROP_SCROLL = 217;
		private const int PROP_FORCE_DELETE = 233;
		private const int PROP_BUTTON_EVENT = 234;
		private const int PROP_CSS_CLASS = 261;
		private const int PROP_CSS_CLASS_MOUSE_OVER = 262;
		private const int PROP_CSS_CLASS_MOUSE_DOWN = 263;
		private const int PROP_STYLE = 264;
		private const int PROP_STYLE_MOUSE_OVER = 265;
		private const int PROP_STYLE_MOUSE_DOWN = 266;
		private const int PROP_ITEMS_SOURCE = 297;

		/// <summary>
		/// Length passed to Expression.evaluate for ordinary properties; picture expressions use
		/// PIC_MAX_LEN instead.
		/// </summary>
		private const int MAX_LEN = 255;
		private const int PIC_MAX_LEN = 65535;
		/// <summary>
		/// Substituted for a null numeric value in setValue before it goes through the display
		/// convertor.
		/// </summary>
		private const string NUM_NULL = "FF00000000000000000000000000000000000000";
		/// <summary>
		/// Link sent for a disabled hyperlink; any link equal to it, ignoring case and surrounding
		/// spaces, gets the target _self.
		/// </summary>
		private const string NO_OP = "javascript:void(0)";

		/// <summary>
		/// Always equal to id; both are set together in setId.
		/// </summary>
		private int hashKey;
		//holds the xml property attribute (mg_prop) "id" 
		private int id = System.Int32.MinValue;
		/// <summary>
		/// One of 'A', 'N', 'B', ' ' or, for PROP_DATA, the control's own data type; it stays 0
		/// until setDataType reaches a known id, and setValue checks for that 0.
		/// </summary>
		private char dataType;
		/// <summary>
		/// Display form of the value: numeric values are stored after mg2disp conversion, while
		/// values from the XML tag are stored as parsed.
		/// </summary>
		private string value_ = null;
		/// <summary>
		/// Prefixed to the style string built by buildStylesString.
		/// </summary>
		private string externalStyle = "";
		/// <summary>
		/// HyperExtraInfo for PROP_HYPER, StyleExtraInfo for the style ids, or the extra attribute
		/// string for the container table id.
		/// </summary>
		private object extraInfo = null;
		/// <summary>
		/// Only numeric ids get a picture; setDataType resets it to null first, so every other type
		/// leaves it null.
		/// </summary>
		private PIC pic;
		// Property value can be dynamicaly computed from the following Expression
		private Expression exp = null;
		//the object that holds this property
		private object parentObj = null;
		private char parentType;
		//holds the previous value of this (array for all form rows) to optimize refreshInnerHtml
		private System.String[] prevValues = null;
		/// <summary>
		/// Other properties that refreshDisplayCSS force-refreshes on the same line after a style
		/// or class change; null means none.
		/// </summary>
		private System.Collections.ArrayList connectedProps = null;
		/// <summary>
		/// Taken from the client manager once, in the base constructor, and used for parsing,
		/// logging and GUI command dispatch.
		/// </summary>
		private readonly ClientManager clientManager;
        private readonly GUIManager guiManager;
        private readonly XMLparser xmlParser;

		/// <summary>
		/// Leaves id at Int32.MinValue and the parent unset; fillData sets both later, so calling
		/// setDataType before that only logs an error.
		/// </summary>
		protected internal Property(ClientManager clientManager_)
		{
			clientManager = clientManager_;
			guiManager = clientManager.getGUIManager();
			xmlParser = clientManager.getXMLParser();
		}

		/// <summary>
		/// Order matters: setDataType needs the id and reads the component index through the
		/// parent, and initPrevValues needs the parent, so both are assigned first.
		/// </summary>
		protected internal Property(int cId, object cParentObj, char parType, ClientManager clientManager_) : this(clientManager_)
		{
			setId(cId);
			parentObj = cParentObj;
			parentType = parType;
			setDataType();
			initPrevValues();
		}
		/// <summary>
		/// setValue runs after the data type is known, so a numeric value is converted to its
		/// display form here.
		/// </summary>
		protected internal Property(int cId, object cParentObj, char parType, System.String val, ClientManager clientManager_) : this(cId, cParentObj, parType, clientManager_)
		{
			setValue(val);
		}

		//for creation of TasksVecor.isEmbeddedPropEqual
		protected internal Property(int cId, object cParentObj, char parType, object extraInfo_, ClientManager clientManager_) : this(cId, cParentObj, parType, clientManager_)
		{
			this.extraInfo = extraInfo_;
		}

		/// <summary>
		/// Keeps hashKey in step with id.
		/// </summary>
		private void setId(int cId)
		{
			id = cId;
			hashKey = id;
		}

		/// <summary>
		/// Allocates one previous-value slot per table row for a repeatable control and one slot
		/// otherwise; a form gets one slot, a task gets none. Example: a repeatable control on a
		/// form with table size 10 gets slots 0 to 9, indexed by the row number passed to
		/// refreshDisplay.
		/// </summary>
		private void initPrevValues()
		{
			switch (parentType)
			{
				case PARENT_TYPE_CONTROL: 
					Control pControl = (Control) parentObj;
					int size;
					if (pControl.isRepeatable())
						size = pControl.getForm().getTableSize();
					else
						size = 1;
					prevValues = new System.String[size];
					for (int i = 0; i < size; i++)
						prevValues[i] = null;
					break;
				case PARENT_TYPE_FORM: 
					prevValues = new System.String[1];
					break;
			}
		}

		//called by the XML parser to fill property information.
		//If parentRef is not null then call setParent before parsing right value is done
		//this is done since that at this time the  parentObj is not yet set and is used in setDataType
		protected internal virtual void fillData(object parentRef, char parType, Task task)
		{
			// Searches for the tag terminator starting at the parser's current position; -1 means
			// the tag is not closed in the buffer.
			int endTagInd = xmlParser.getXMLdata().IndexOf(ConstInterface.TAG_TERM, xmlParser.getCurrIndex());
			
			// The parent is adopted only if none was set, so a property built with a parent keeps
			// it.
			if (parentObj == null && parentRef != null)
			{
				parentObj = parentRef;
				parentType = parType;
			}
			if (endTagInd != - 1 && endTagInd < xmlParser.getXMLdata().Length)
			{
				// Advances the parser past the mg_prop tag name, so that the tokens read next
				// start at the attributes.
				string currentProp = xmlParser.getXMLsubstring(endTagInd);
				xmlParser.add2CurrIndex(currentProp.IndexOf(ConstInterface.MG_TAG_PROP) + ConstInterface.MG_TAG_PROP.Length);
				
				// Tokens alternate attribute name and attribute value; initElements walks them in
				// pairs.
				ArrayList tokensVector = XMLparser.getTokens(xmlParser.getXMLsubstring(endTagInd), ConstInterface.XML_ATTR_DELIM);
				this.clientManager.writeDevToLog("in Prop.FillData(): " + tokensVector);
				
				initElements(tokensVector, task);
				// Moves the parser past the terminator so that the next element starts there.
				xmlParser.setCurrIndex(endTagInd + ConstInterface.TAG_TERM.Length);
				// if ID was set will now fill control properties
				if (parentType == PARENT_TYPE_CONTROL)
					setControlAttributes();
			}
			else
				clientManager.writeErrorToLog("in Property.FillData() out of string bounds");
		}
		
		//Called by fillData to parse and allocate the  data the was read from the message 
		private void initElements(System.Collections.ArrayList tokensVector, Task task)
		{
			System.String token, val;
			// Walks name/value pairs; an odd token count would make the value read at ind + 1 go
			// out of range.
			for (int ind = 0; ind < tokensVector.Count; ind += 2)
			{
				token = (System.String) tokensVector[ind];
				val = (System.String) tokensVector[ind + 1];
				
				if (token.Equals(ConstInterface.MG_ATTR_ID))
				{
					// A new id re-derives the data type and picture, so the id attribute must come
					// before attributes whose handling depends on the id.
					setId(XMLparser.getInt(val));
					setDataType();
				}
				else if (token.Equals(ConstInterface.MG_ATTR_VALUE))
				{
					int tableSize = 0;
					// Stored directly, not through setValue, so a numeric value from the tag is
					// kept as parsed rather than converted.
					value_ = xmlParser.ChangeSpecial(val);
					// A table size of 0 leaves the form's size unchanged; a non-numeric value
					// makes Int32.Parse throw.
					if (id == PROP_TABLE_SIZE)
					{
						if ((tableSize = Int32.Parse(value_)) != 0)
						{
							task.getForm().setTableSize(tableSize);
						}
					}
					else if (isStyleCssProp())
					{
						if (extraInfo == null)
						{
							extraInfo = new StyleExtraInfo(this);
						}
						((StyleExtraInfo) extraInfo).setStyles(value_);
					}
				}
				else if (token.Equals(ConstInterface.MG_ATTR_EXP))
				{
					// Without a task the expression is not looked up and exp stays as it was.
					int expId = XMLparser.getInt(val);
					if (task != null)
						exp = task.getExpById(expId);					
					// A help property with an expression is alpha, while a plain help value is a
					// numeric help index, so the type must follow the expression.
					if (exp != null && id == PROP_HELP)
					{
						// an expression help is computed as alpha, so the data type must be determined again
						setDataType();
					}
				}
				else if (token.Equals(ConstInterface.MG_ATTR_EXTRA))
				{
					// The meaning of the extra attribute depends on the id, which therefore must
					// already be set when this token is read.
					if (id == PROP_HYPER)
					{
						if (extraInfo == null)
						{
							extraInfo = new HyperExtraInfo(this);
						}
						((HyperExtraInfo) extraInfo).fillHyperExtraInfo(val, task);
					} 
					else if (isStyleCssProp())
					{
						if (extraInfo == null)
						{
							extraInfo = new StyleExtraInfo(this);
						}
						((StyleExtraInfo) extraInfo).fillArgs(val, task);						
					}
					else if (id == PROP_CONTAINER_TABLE)
					{
						// Only the first extra value is kept; later ones are ignored once
						// extraInfo is set.
						if (extraInfo == null)
						{
							extraInfo = val.Clone();
						}						
					}
				}
				else if (token.Equals(ConstInterface.MG_ATTR_NAME))
					continue;
				else
				{
					// Unknown attributes are logged and skipped; parsing continues with the next
					// pair.
					clientManager.writeErrorToLog("There is no such tag in Property class. Insert case to Property.initElements for " + token);
				}
			}
		}

		/// <summary>
		/// Derives dataType, and for numeric ids a picture, from the id; compId comes from the task
		/// reached through the parent and is passed to the picture.
		/// </summary>
		private void  setDataType()
		{
            int compId = 0;
			switch (parentType)
			{
				case PARENT_TYPE_CONTROL: 
					compId= ((Control) parentObj).getTask().getCompIdx();
					break;
				case PARENT_TYPE_FORM: 
					compId= ((Form) parentObj).getTask().getCompIdx();
					break;
				case PARENT_TYPE_TASK: 
					compId= ((Task) parentObj).getCompIdx();
					break;
			}
			
			pic = null;
			// Int32.MinValue means the id was never set, so no type can be chosen and dataType and
			// pic stay unset.
			if (id == int.MinValue)
			{
				clientManager.writeErrorToLog("To fill dataType member in Property.FillDataType must id!=" + System.Int32.MinValue);
				return;
			}
			
			switch (id)
			{
				case PROP_HYPER: 
				case PROP_VALUE: 
				case PROP_FORM_HYPER: 
				case PROP_DISPLAY_LIST: 
				case PROP_NAME: 
				case PROP_SELECT_MODE: 
				case PROP_ALIGN: 
				case PROP_PIC: 
				case PROP_DATATYPE: 
				case PROP_RANGE: 
				case PROP_TASK_MODE: 
				case PROP_END_COND_EVAL: 
				case 207: 
				case PROP_BUTTON_EVENT: 
				case PROP_CSS_CLASS: 
				case PROP_CSS_CLASS_MOUSE_OVER: 
				case PROP_CSS_CLASS_MOUSE_DOWN: 
				case PROP_STYLE: 
				case PROP_STYLE_MOUSE_OVER: 
				case PROP_STYLE_MOUSE_DOWN: 
				case PROP_ITEMS_SOURCE: 
				{
					dataType = 'A';
					break;
				}
				
				case PROP_TABLE_SIZE: 
				case PROP_LEFT: 
				case PROP_TOP: 
				case PROP_WIDTH: 
				case PROP_HEIGHT: 
				case PROP_COLOR: 
				case 54: 
				case PROP_HELP: 
				case 57: 
				case PROP_SELECT_PROGRAM: 
				{
					// Example: PROP_HELP with an expression becomes 'A' and the expression text is
					// shown; without one it is 'N' and refreshDisplay looks up the help item by
					// that number.
					if (id == PROP_HELP && exp != null)
					{
						dataType = 'A';
					}
					else
					{
						dataType = 'N';
						// The N6 picture is the one setValue passes to mg2disp for numeric values.
						pic = new PIC("N6", 'N', this.clientManager, compId);
					}
					break;
				}
				
				case PROP_MUST_UPDATE: 
				case PROP_MODIFIABLE: 
				case PROP_VISIBLE: 
				case PROP_ENABLED: 
				case PROP_ARROW: 
				case 85: 
				case PROP_TCHSCROLL: 
				case PROP_END_COND: 
				case PROP_SELECTION: 
				case PROP_ALLOW_MODIFY: 
				case PROP_ALLOW_CREATE: 
				case PROP_ALLOW_DELETE: 
				case PROP_CONFIRM_UPDATE: 
				case PROP_CONFIRM_CANCEL: 
				case PROP_FORCE_SUFFIX: 
				case PROP_REPEATABLE: 
				case 216: 
				case 226: 
				case PROP_FORCE_DELETE: 
				case 269: 
				case 286: 
				{
					dataType = 'B';
					break;
				}
				
				case 97: 
				{
					// A blank type is set here, but setValue has no case for it and throws when a
					// value is assigned.
					dataType = ' ';
					break;
				}

				case PROP_DATA: 
				{
					// Copies the control's own data type, so a PROP_DATA property must have a
					// control parent.
					dataType = ((Control) parentObj).getDataType();
					break;
				}
					
				default: 
				{
					clientManager.writeErrorToLog("in Property.setDataType() no case for: " + id);
					break;
				}
			}
		}


		/**
		* according to property type modify control attr.
		*/
		private void  setControlAttributes()
		{
			// Only a control parent can receive these attributes; anything else is logged and
			// ignored.
			if (parentObj == null || parentType != PARENT_TYPE_CONTROL)
			{
				clientManager.writeErrorToLog("in Property.setControlAttributes() there is no parent or the parent is not a control");
				return ;
			}
			Control ctrl = (Control) parentObj;
			switch (id)
			{
				case PROP_NAME: 
				{
					ctrl.setControlName(value_);
					break;
				}
				
				case PROP_DATATYPE: 
				{
					// Takes the first character of the value as the control's data type, so the
					// value must be non-empty.
					ctrl.setDataType(value_[0]);
					break;
				}
				
				case PROP_DATA: 
				{
					// An expression takes precedence over a stored value; the comment below
					// explains why the value itself is not set here.
					if (exp != null)
						ctrl.setValExp(exp);
					else if (value_ != null)
						ctrl.setField(getValue());
						// cannot set value for other controls since at this stage there is no pic property and in case
						//of expOnOpen it isn't set yet. The value will be set for them in their first refreshDisplay.
					break;
				}
				
				case PROP_VALUE: 
				{
					// The raw parsed value is passed, not a converted one.
					ctrl.setValue(value_);
					break;
				}
					
				case PROP_PIC: 
				{
					// The picture string is passed with its expression; refreshDisplay later
					// recomputes the picture when the expression changes it.
					ctrl.setPicStr(value_, exp);
					break;
				}
				
				case PROP_RANGE: 
				{
					// getValue re-evaluates any expression before the range is handed to the
					// control.
					ctrl.setRange(getValue());
					break;
				}
				
				case PROP_REPEATABLE: 
				{
					// all controls defined as repeatable=0 in dbs are set here to repeatable=true
					// these will be overridden in Form.fillData to repeatable=false 
					ctrl.setRepeatable(value_[0] != '0');
					break;
				}
			}
		}

		protected internal virtual System.Object getParentObj()
		{
			return parentObj;
		}

		protected internal virtual char getParentType()
		{
			return parentType;
		}

		protected internal virtual int getID()
		{
			return id;
		}

		/// <summary>
		/// Stores mgVal according to dataType; compId is resolved from the parent first because
		/// numeric conversion needs it.
		/// </summary>
		protected internal virtual void  setValue(System.String mgVal)
		{
            int compId = 0;
			switch (parentType)
			{
				case PARENT_TYPE_CONTROL: 
					compId= ((Control) parentObj).getTask().getCompIdx();
					break;
				case PARENT_TYPE_FORM: 
					compId= ((Form) parentObj).getTask().getCompIdx();
					break;
				case PARENT_TYPE_TASK: 
					compId= ((Task) parentObj).getCompIdx();
					break;
			}
			
			// PROP_DATA values are never stored on the property; the control's field carries the
			// data.
			if (id == PROP_DATA)
				return ;
			// The data type is derived lazily if no id had set it yet.
			if (dataType == 0)
				setDataType();
			switch (dataType)
			{
				case 'N': 
				{
					// A null number becomes NUM_NULL and then goes through mg2disp with the N6
					// picture and no mask.
					if (mgVal == null)
						mgVal = NUM_NULL;
					value_ = clientManager.getDisplayConvertor().mg2disp(mgVal, "", pic, compId);
					break;
				}
				
				case 'A': 
				case 'O': 
				case 'V': 
				{
					value_ = mgVal;
					break;
				}

				case 'B': 
				{
					// A null boolean becomes "0", which reads as false elsewhere in this class.
					if (mgVal == null)
						mgVal = "0";
					value_ = mgVal;
					break;
				}
				
				default: 
				{
					// Any other type, including ' ' and an unset type, throws
					// ApplicationException.
					throw new System.ApplicationException("in Property.setValue() illegal data type: " + dataType);
				}
			}
		}

		/// <summary>
		/// Refreshes every row from 0 to the form's last valid row inclusive for a repeatable
		/// control; for example lastValidRow 2 refreshes rows 0, 1 and 2. Form and task parents are
		/// not refreshed here.
		/// </summary>
		protected internal virtual void  refreshColumn(bool forceRefresh)
		{
			if (parentType == PARENT_TYPE_CONTROL)
			{
				Control parentCtrl = (Control) parentObj;
				if (parentCtrl.isRepeatable())
				{
					Form form = parentCtrl.getForm();

					for (int currLine = 0, lastValidRow = form.getLastValidRow() ;
									currLine <= lastValidRow ; ++currLine)
					{
						refreshDisplay(forceRefresh, currLine);
					}
				}
				else
				{
					refreshDisplay(forceRefresh);
				}
			}
		}
		
		/// <summary>
		/// Int32.MinValue tells the two-argument overload to use the form's current row.
		/// </summary>
		protected internal virtual void refreshDisplay(bool forceRefresh)
		{
			refreshDisplay(forceRefresh, System.Int32.MinValue);
		}
		
		/// <summary>
		/// Filters out ids the parent type never displays, recomputes the value, skips unchanged
		/// values unless forced, builds commands by parent type and id, and sends them together at
		/// the end.
		/// </summary>
		protected internal virtual void  refreshDisplay(bool forceRefresh, int currLine)
		{
			GUICmdsCollection cmds = new GUICmdsCollection(guiManager);
			// With neither a value nor an expression there is nothing to compute or show.
			if (value_ == null && exp == null)
			{
				clientManager.writeErrorToLog("in Property.refreshDisplay() null value and expression");
				return ;
			}
			// Optimizations: Dont send property thats not supported by control.
			switch (parentType)
			{
				// These control ids are never sent to the browser from here; returning before
				// computeValue also avoids evaluating their expressions.
				case PARENT_TYPE_CONTROL: 
					switch (id)
					{
						case PROP_VALUE: 
						case PROP_DATA: 
						case PROP_NAME: 
						case PROP_MUST_UPDATE: 
						case 54: 
						case 57: 
						case PROP_SELECT_PROGRAM: 
						case PROP_SELECT_MODE: 
						case PROP_ARROW: 
						case PROP_DATATYPE: 
						case 85: 
						case 97: 
						case PROP_RANGE: 
						case PROP_REPEATABLE: 
						case 216: 
						case PROP_BUTTON_EVENT: 
							return ;
					}
					break;
				
				case PARENT_TYPE_FORM: 
					switch (id)
					{
						case PROP_TABLE_SIZE: 
						case 54: 
						case PROP_STYLE: 
							return ;
					}
					break;
				
				case PARENT_TYPE_TASK: 
					switch (id)
					{
						case PROP_TASK_MODE: 
						case PROP_END_COND: 
						case PROP_END_COND_EVAL: 
						case PROP_SELECTION: 
						case PROP_ALLOW_MODIFY: 
						case PROP_ALLOW_CREATE: 
						case PROP_ALLOW_DELETE: 
						case PROP_CONFIRM_UPDATE: 
						case PROP_CONFIRM_CANCEL: 
						case PROP_FORCE_SUFFIX: 
						case 207: 
						case 226: 
						case PROP_FORCE_DELETE: 
							return ;
					}
					break;
			}
			
			// Slots are created lazily if the property was built without a parent.
			if (prevValues == null)
				initPrevValues();
			// The value is recomputed before the comparison with the previous value, so expression
			// results are current.
			computeValue();
			
			Task task;
			switch (parentType)
			{
				case PARENT_TYPE_CONTROL: 
				{
					Control parentCtrl = (Control) parentObj;
					Form form = parentCtrl.getForm();
					task = parentCtrl.getTask();
					
					// A picture expression's new result is applied to the control before any row
					// handling.
					if (id == PROP_PIC && exp != null)
						parentCtrl.computePIC(value_);
					
					// Int32.MinValue resolves to the form's current row for a repeatable control
					// and to slot 0 otherwise.
					if (currLine == Int32.MinValue)
					{
						if (parentCtrl.isRepeatable())
							currLine = form.getCurrRow();
						else
							currLine = 0;
					}
					// Without forceRefresh an unchanged value for this row sends nothing, except
					// for the five ids listed below, which are resent even when unchanged.
					if (!forceRefresh)
						if (value_ == prevValues[currLine] || (value_ != null && value_ == prevValues[currLine]))
							// dont refresh same value
						{
							if (id != PROP_MODIFIABLE && id != PROP_TCHSCROLL && id != PROP_VISIBLE && id != PROP_STYLE && id != PROP_CSS_CLASS)
								return ;
						}
					
					// Returning before prevValues is updated means the change is still detected on
					// a later refresh.
					if (task.isAborting())
						// flush buffer if task is aborting
						return ;
					
					// Recorded before the command is built, so a later early return, such as an
					// unrefreshed form, still counts the value as shown.
					prevValues[currLine] = value_;
					
					switch (id)
					{
						case PROP_VISIBLE: 
						{
							parentCtrl.resetJSParkTimestamp();
							// Controls other than type 'O' send no visibility command until the
							// form has been refreshed.
							if (parentCtrl.getType() != 'O' && !form.formRefreshed())//there can be more than form with same GUIName. use with caution
								return ;
							
							// rtf clone controls are defined as visable True if repeatable attr is missing and such controls must be invisible
							if (parentCtrl.isRepeatable())
							{
								Control parentTable = parentCtrl.getParentTable();
								if (parentTable != null)
								{
							    // A visible row control inside a table whose own visible property
							    // is false is forced to "0", and that "0" is recorded for the row.
							    Property containerProp = parentTable.getProp(PROP_VISIBLE);
							    if (containerProp != null  && 
							        !containerProp.getValueBoolean() &&
							        DisplayConvertor.toBoolean(value_))
							    {
							        value_ = "0";
							        prevValues[currLine] = value_;
							    }
							}
							}

							// Radio controls are addressed by name through ConstInterface.CS_CMD_SET_RADIO_VISIBILITY, while
							// all others use their numeric html id through ConstInterface.CS_CMD_SET_CTRL_VISIBILITY.
							if (parentCtrl.getType() != 'R') 
							{ //satisfies = on all controls except radio
								
								object[] command = new object[2];
								// The html id must parse as an integer; otherwise Int32.Parse
								// throws and no command is sent.
								command[0] = System.Int32.Parse(parentCtrl.getHtmlId());
								command[1] = (DisplayConvertor.toBoolean(value_));
								cmds.addCSCommand(ConstInterface.CS_CMD_SET_CTRL_VISIBILITY, command);
								
								// Type 'A' controls also update their borders and the form's table
								// visibility.
								if (parentCtrl.getType() == 'A')
								{
									guiManager.updateBordersVisibility(parentCtrl, getLogicalCTRLattribute("visible", "hidden"));
									form.changeTableVisibility(DisplayConvertor.toBoolean(value_), parentCtrl);
								}
							}
							else 
							{
								//is radio
								
								object[] command = new object[2];
								command[0] = System.Int32.Parse(parentCtrl.getHtmlId());
								// The radio command carries the string "visible" or "hidden"
								// instead of a boolean.
								command[1] = (getLogicalCTRLattribute("visible", "hidden"));
								cmds.addCSCommand(ConstInterface.CS_CMD_SET_RADIO_VISIBILITY, command);
							}
							break;
						}

						case PROP_ENABLED: 
						{
							parentCtrl.resetJSParkTimestamp();
							Property hyperProp = parentCtrl.getProp(PROP_HYPER);
							// The hyperlink is force-refreshed so its link switches between the
							// real URL and NO_OP with the enabled state.
							if (parentCtrl.getType() == 'H' && hyperProp != null) // refresh the hyperlink to rebuild its URL
								hyperProp.refreshDisplay(true);
							
							if (parentCtrl.getType() != 'O' && !form.formRefreshed())//there can be more than form with same GUIName. use with caution
								return ;
							
							object[] command = new object[2];
							command[0] = System.Int32.Parse(parentCtrl.getHtmlId());
							// The disable command carries the inverse of the enabled value.
							command[1] = (!DisplayConvertor.toBoolean(value_));
							cmds.addCSCommand(ConstInterface.CS_CMD_SET_CTRL_DISABLE, command);
							break;
						}

						case PROP_MODIFIABLE: 
						case PROP_TCHSCROLL: 
						{
							if (id == PROP_TCHSCROLL)
								parentCtrl.resetJSParkTimestamp();
							
							if (parentCtrl.getType() != 'T')
								// readOnly is now supported only for input types (text,area,combo)
								return ;
							
							// Read-only results when either the modifiable or the touch-scroll
							// value is false. Example: modifiable "1" and touch-scroll "0" gives
							// readOnly true.
							Property p;
							if (id == PROP_TCHSCROLL)
								p = parentCtrl.getProp(PROP_MODIFIABLE);
							else
								p = parentCtrl.getProp(PROP_TCHSCROLL);
							
							bool newReadOnly = !DisplayConvertor.toBoolean(value_);
							if (!newReadOnly && p != null)
								newReadOnly = !p.getValueBoolean();
							
							// A command is sent only when the result is read-only or the task mode
							// is not 'E', the control's current read-only state differs, and the
							// form is not inside refreshDisplay; the new state is then recorded on
							// the control.
							if ((newReadOnly || !(task.getMode() == 'E')) && !(parentCtrl.getCurrReadOnly() == newReadOnly || parentCtrl.getForm().inRefreshDisplay()))
							{
								parentCtrl.setCurrReadyOnly(newReadOnly);
								object[] command = new object[3];
								command[0] = System.Int32.Parse(parentCtrl.getHtmlId());
								command[1] = "readonly";
								command[2] = newReadOnly;
								cmds.addCSCommand(ConstInterface.CS_CMD_SET_BOOL_ATTR, command);
							}
							break;
						}

						case PROP_LEFT: 
						case PROP_TOP: 
						case PROP_WIDTH: 
						case PROP_HEIGHT: 
						{
							// The four position and size ids share one command;
							// setPositionAttribute picks the style name.
							setPositionAttribute(cmds, parentCtrl, currLine);
							
							break;
						}
						
						case PROP_HELP: 
						{
							String helpValue;
							// Without an expression the value is a help index parsed as an
							// integer; with one it is already the help text.
							if (exp == null)                                            
								helpValue = parentCtrl.getTask().getHelpItem(System.Int32.Parse(value_));
							else
								helpValue = value_;
							
							// Type 'M' controls are addressed by their name for this line and get
							// an iframe tooltip; others get a tooltip by html id.
							if (parentCtrl.getType() == 'M')
							{
								object[] command = new object[2];
								command[0] = parentCtrl.getName(currLine);
								command[1] = helpValue;
								cmds.addCSCommand(ConstInterface.CS_CMD_SET_IFRAME_TOOLTIP, command);
							}
							else
							{
								object[] command = new object[2];
								command[0] = System.Int32.Parse(parentCtrl.getHtmlId());
								command[1] = helpValue;
								cmds.addCSCommand(ConstInterface.CS_CMD_SET_CTRL_TOOLTIP, command);
							}
							break;
						}
						
						case PROP_DISPLAY_LIST: 
						{
							// Applies to option-list controls that are not data controls, have
							// their own display values for this row, or have an items source while
							// the current record is being recomputed. The range is always stored;
							// commands follow only once the form is refreshed and the row has no
							// own display values.
							if (parentCtrl.isOptListCtrl() && (!parentCtrl.isDataCtrl() || parentCtrl.hasDispVals(currLine) || (parentCtrl.getProp(PROP_ITEMS_SOURCE) != null && task.getDataView().getCurrRec() != null && task.getDataView().getCurrRec().inRecompute())))
							{
								parentCtrl.setRange(value_);
								if (!form.formRefreshed())
									return ;
								if (!parentCtrl.hasDispVals(currLine))
								{
									parentCtrl.clearRange(currLine);
									parentCtrl.refreshDispRange(cmds);
								}
							}
							break;
						}
						
						case PROP_ITEMS_SOURCE: 
						{
							// Same conditions as the display list without the items-source check;
							// once the form is refreshed the range is cleared and resent.
							if (parentCtrl.isOptListCtrl() && (!parentCtrl.isDataCtrl() || parentCtrl.hasDispVals(currLine) || (task.getDataView().getCurrRec() != null && task.getDataView().getCurrRec().inRecompute())))
							{
								if (!form.formRefreshed())
									return ;
								parentCtrl.clearRange(currLine);
								parentCtrl.refreshDispRange(cmds);
							}
							break;
						}
						
						case PROP_COLOR: 
						{
							changeCtrlColor(cmds, parentCtrl);
							break;
						}
						
						case PROP_HYPER: 
						{
							// Only type 'H' controls get a hyperlink; any other type returns
							// without sending commands.
							if (parentCtrl.getType() == 'H')
							{
								System.String link;
								System.String urlArgs="";
								System.String frame=null, target;
								// Enabled: the URL is built from extra info, arguments are
								// appended after "&ARGUMENTS=", and the target is the frame or
								// "_blank". Example: no extra info and value "a.htm" gives link
								// "a.htm" with target "_blank". Disabled: NO_OP with an empty
								// target.
								if (parentCtrl.checkProp(PROP_ENABLED, true))
								{
									if (extraInfo != null)
										link = ((HyperExtraInfo) extraInfo).buildUrl(value_);
									else
										link = value_;
									if (extraInfo != null && ((HyperExtraInfo)extraInfo).Args != null)
									{
										urlArgs = ((HyperExtraInfo) extraInfo).Args.toURL(((HyperExtraInfo) extraInfo).isMagicURL());
										link = link + "&ARGUMENTS=";
									}
									if (this.extraInfo != null)
										frame=((HyperExtraInfo) extraInfo).getFrame();
									if ((frame)!=null)
										target=frame;
									else
										target="_blank";
								}
								else
								{
									link = NO_OP;
									target="";
								}
								if ((link != null) && link.Trim().ToUpper().Equals(NO_OP.ToUpper()))
									target = "_self";
								
								link = link + urlArgs;
								object[] command = new object[3];
								command[0] = System.Int32.Parse(parentCtrl.getHtmlId());
								command[1] = link;
								command[2] = target;
								cmds.addCSCommand(ConstInterface.CS_CMD_SET_HYPER_ATTR, command);
							}
							else
								return ;
							break;
						}
					
						case PROP_ALIGN: 
						{
							object[] command = new object[3];
							command[0] = System.Int32.Parse(parentCtrl.getHtmlId());
							command[1] = "align";
							// Alignment codes C, L and R map to center, left and right, ignoring
							// case; any other code is logged and no command is sent.
							if (value_.ToUpper().Equals("C".ToUpper()))
								command[2] = "center";
							else if (value_.ToUpper().Equals("L".ToUpper()))
								command[2] = "left";
							else if (value_.ToUpper().Equals("R".ToUpper()))
								command[2] = "right";
							else
							{
								clientManager.writeErrorToLog("Property.refreshDisplay() not possible aligment:" + value_);
								return ;
							}
							cmds.addCSCommand(ConstInterface.CS_CMD_SET_CTRL_STR_ATTR, command);
							break;
						}
						
						case PROP_SCROLL: // scroll controls
						{
							object[] command = new object[2];
							command[0] = System.Int32.Parse(parentCtrl.getHtmlId());
							// The value is parsed as the integer row count sent with the command.
							command[1] = System.Int32.Parse(value_);
							cmds.addCSCommand(ConstInterface.CS_CMD_SET_SELECTION_ROWS, command);
							break;
						}

						case PROP_PIC: 
						{
							// For 'T' controls, once the form is refreshed, sends the mask length
							// as max length unless the picture attribute is 'O' or 'V', then an
							// rtl/ltr direction unless it is 'N'. For 'S' controls, a direction
							// style is sent only when the window body is rtl.
							PIC ctrlPic = parentCtrl.getPIC();
							switch (parentCtrl.getType())
							{
								case 'T':
									if (!form.formRefreshed())
										break;
									if (ctrlPic.getAttr() != 'O' && ctrlPic.getAttr() != 'V')
									{
										object[] lengthCommand = new object[2];
										lengthCommand[0] = System.Int32.Parse(parentCtrl.getHtmlId());
										lengthCommand[1] = ctrlPic.getMaskLength();
										cmds.addCSCommand(ConstInterface.CS_CMD_SET_MAX_LENGTH, lengthCommand);
									}
									if (ctrlPic.getAttr() == 'N')
										break;
									object[] dirCommand = new object[3];
									dirCommand[0] = System.Int32.Parse(parentCtrl.getHtmlId());
									dirCommand[1] = "dir";
									dirCommand[2] = ctrlPic.isHebrew() ? "rtl" : "ltr";
									cmds.addCSCommand(ConstInterface.CS_CMD_SET_CTRL_STR_ATTR, dirCommand);
									break;

								case 'S':
									object[] styleCommand = new object[3];
									styleCommand[0] = System.Int32.Parse(parentCtrl.getHtmlId());
									styleCommand[1] = "style.direction";
									System.String bodyDirection = guiManager.getBodyDirection(guiManager.getCurrWnd());
									if (bodyDirection != null && bodyDirection.Equals("rtl"))
									{
										styleCommand[2] = bodyDirection;
										cmds.addCSCommand(ConstInterface.CS_CMD_SET_CTRL_STR_ATTR, styleCommand);
									}
									break;
							}
							break;
						}

						case PROP_CSS_CLASS: 
						case PROP_STYLE: 
						{
							// The style is stored per line first; a class change on a control
							// other than type 'O' is not sent until the form has been refreshed.
							parentCtrl.resetJSParkTimestamp();
							parentCtrl.setCurrCssStyle(value_, currLine);
							if (id == PROP_CSS_CLASS && parentCtrl.getType() != 'O' && !form.formRefreshed())
								return ;
							refreshDisplayCSS(currLine);
							break;
						}
						
						case PROP_CSS_CLASS_MOUSE_OVER: 
						case PROP_CSS_CLASS_MOUSE_DOWN: 
						case PROP_STYLE_MOUSE_OVER: 
						case PROP_STYLE_MOUSE_DOWN:
							// Mouse-over and mouse-down values only reset the timestamp here; no
							// command is queued, so addCommands sends nothing.
							parentCtrl.resetJSParkTimestamp();
							break;
				
						default: 
						{
							clientManager.writeErrorToLog("property not handled in Property.refreshDisplay() control property: " + id);
							return ;
						}
					}
					break;
				}
				
				case PARENT_TYPE_FORM: 
				{
					// Forms compare against their single slot 0.
					if (!forceRefresh)
						if (value_ == prevValues[0] || (value_ != null && value_ == prevValues[0]))
							// dont refresh same value
							return ;
					prevValues[0] = value_;
					
					Form form = (Form) parentObj;
					task = form.getTask();
					
					if (task.isAborting())
						// flush buffer if task is aborting
						return ;
					
					switch (id)
					{
						case PROP_NAME: 
						{
							// A name inherited from the parent task is not sent again as the
							// document's title.
							if (!task.inheritPropertyFromParent(PROP_NAME))
								cmds.addCSCommand(ConstInterface.CS_CMD_SET_DOCUMENT_TITLE, new object[]{value_});
							break;
						}

						case PROP_LEFT: 
						{
							// Moving needs both coordinates; the other one is read from the form's
							// property, "0" if absent or empty. Example: left "100" with no top
							// property gives a move to (100, 0).
							System.String currTop = getFormPropVal(form, PROP_TOP, "0");
							object[] command = new object[3];
							command[0] = ConstInterface.CS_WND_LOC_MOVETO;
							command[1] = int.Parse(value_);
							command[2] = int.Parse(currTop);
							cmds.addCSCommand(ConstInterface.CS_CMD_WIN_LOCATION_FUNCS, command);
							break;
						}

						case PROP_TOP: 
						{
							System.String currLeft = getFormPropVal(form, PROP_LEFT, "0");
							object[] command = new object[3];
							command[0] = ConstInterface.CS_WND_LOC_MOVETO;
							command[1] = int.Parse(currLeft);
							command[2] = int.Parse(value_);
							cmds.addCSCommand(ConstInterface.CS_CMD_WIN_LOCATION_FUNCS, command);
							break;
						}
						
						case PROP_WIDTH: 
						{
							// The other dimension comes from the form's property or, if missing,
							// from the GUI manager's current form size. Before the form is
							// refreshed the resize is queued as a late command under the task's
							// MGData id.
							System.String currHeight = getFormPropVal(form, PROP_HEIGHT, null);
							if (currHeight == null)
								currHeight = this.guiManager.getFormSize(PROP_HEIGHT);
							object[] command = new object[3];
							command[0] = ConstInterface.CS_WND_LOC_RESIZETO;
							command[1] = int.Parse(value_);
							command[2] = int.Parse(currHeight);
							if (form.formRefreshed())
								cmds.addCSCommand(ConstInterface.CS_CMD_WIN_LOCATION_FUNCS, command);
							else
							{
								// postpone size changes done after the form is openned to after the form is first loaded
								GUICommands cm = new GUICommands(this.guiManager);
								cm.addCsCommand(ConstInterface.CS_CMD_WIN_LOCATION_FUNCS, command);
								clientManager.addLateCmd(task.getMGData().getId(), cm);
							}
							break;
						}
						
						case PROP_HEIGHT: 
						{
							System.String currWidth = getFormPropVal(form, PROP_WIDTH, null);
							if (currWidth == null)
								currWidth = this.guiManager.getFormSize(PROP_WIDTH);
							object[] command = new object[3];
							command[0] = ConstInterface.CS_WND_LOC_RESIZETO;
							command[1] = int.Parse(currWidth);
							command[2] = int.Parse(value_);
							if (form.formRefreshed())
								cmds.addCSCommand(ConstInterface.CS_CMD_WIN_LOCATION_FUNCS, command);
							else
							{
								// postpone size changes done after the form is openned to after the form is first loaded
								GUICommands cm = new GUICommands(this.guiManager);
								cm.addCsCommand(ConstInterface.CS_CMD_WIN_LOCATION_FUNCS, command);
								clientManager.addLateCmd(task.getMGData().getId(), cm);
							}
							break;
						}

						case PROP_FORM_HYPER: 
						{
							// The value is sent unchanged as the document wallpaper.
							cmds.addCSCommand(ConstInterface.CS_CMD_SET_DOC_WALLPAPER, new object[]{value_});
							break;
						}
						
						case PROP_COLOR: 
						{
							changeFormColor(cmds, form);
							break;
						}
						
						case PROP_CSS_CLASS: 
						{
							cmds.addCSCommand(ConstInterface.CS_CMD_SET_BODY_DEFUALT_CLASS, new object[]{value_});
							break;
						}
				
						default: 
						{
							clientManager.writeErrorToLog("property not handled in Property.refreshDisplay() form property: " + id);
							return ;
						}
					}
					break;
				}

				// Task properties have no display; reaching here is logged.
				case PARENT_TYPE_TASK:
					clientManager.writeErrorToLog("property not handled in Property.refreshDisplay() task property: " + id);
					return ;
				
				default: 
				{
					clientManager.writeErrorToLog("property not handled in Property.refreshDisplay(), id=" + id);
					return ;
				}

			}
			
			// All queued commands are sent once here; every branch that returned early sends
			// nothing.
			addCommands(cmds, task);
		}
		
		/// <summary>
		/// Requires a control parent; styleInfo is null unless the property parsed style extra
		/// info.
		/// </summary>
		protected internal virtual void refreshDisplayCSS(int line)
		{
			Control control = (Control) parentObj;
			Form form = control.getForm();
			char CmpType = control.getType();
			StyleExtraInfo styleInfo = (StyleExtraInfo) extraInfo;

			if (prevValues == null)
				initPrevValues();
			
			// Setting the style rather than refreshing the value
			GUICmdsCollection guiCmds = new GUICmdsCollection(guiManager);
			Object[] command = null;
			
			// The value is recomputed and recorded only for the current row, or when the form has
			// no current row; other rows reuse the value already stored for that line.
			if (line == form.getCurrRow() || form.getCurrRow() == System.Int32.MinValue)
			{
				//uptodate actual value for current row (only).
				computeValue();
				prevValues[line] = value_;
			}

			switch (id)
			{
				case PROP_STYLE:
				case PROP_STYLE_MOUSE_OVER:
				case PROP_STYLE_MOUSE_DOWN:

					command = new object[3];
					command[0] = System.Int32.Parse(control.getHtmlId(line));
					// The third argument is true only for type 'M' controls.
					command[2] = false;
					
					if(CmpType == 'M')
					{
						command[2] = true;
					}
					else if(CmpType == 'S' && styleInfo != null)
					{
						// Type 'S' controls also get a dir attribute taken from a "direction"
						// style, if one exists.
						styleInfo.addDirectionStyleCmd(control, guiCmds);

					}
                    
					if (line == form.getCurrRow() || form.getCurrRow() == System.Int32.MinValue)
					{
						command[1] = value_;
					}
					else
					{
						command[1] = prevValues[line];
					}
					
					guiCmds.addCSCommand(ConstInterface.CS_CMD_SET_DEFUALT_STYLE, command);
				break;

				case PROP_CSS_CLASS:
				case PROP_CSS_CLASS_MOUSE_OVER:
				case PROP_CSS_CLASS_MOUSE_DOWN:
					command = new object[2];
					command[0] = System.Int32.Parse(control.getHtmlId(line));
					// A class uses the value stored for the line, falling back to value_ when none
					// is stored.
					command[1] = prevValues[line] != null ? prevValues[line] : value_;
					guiCmds.addCSCommand(ConstInterface.CS_CMD_SET_CTRL_CLASS, command);
					break;
			}
			
			addCommands(guiCmds, control.getTask());
			
			//after the first refreshDisplay of the connected vector not all style changes are synchronized,
			//so after the style is changed directly, loop all connectedProps and refresh each of them
			if (connectedProps != null)
			{
				Property current;
				for (int i = 0; i < connectedProps.Count; i++)
				{
					current = (Property) connectedProps[i];
					// Each connected property is forced to refresh on the same line.
					if (current != null)
						current.refreshDisplay(true, line);
				}
			}
		}

		/// <summary>
		/// Joins externalStyle and each "name: value" pair with "; ". Example: externalStyle
		/// "color: red" plus style "width" with argument "10" gives "color: red; width: 10".
		/// </summary>
		private System.String buildStylesString()
		{
			char delim = ' ';
			int sizeAproximate = 1000;
			StyleExtraInfo info = (StyleExtraInfo) extraInfo;
			int infoSize = 0;
			System.String str;
			int numberLength = 20;
			bool delimiterNeeded = false;
			StringBuilder buf;

			if (info == null)
			{
				buf = new StringBuilder(externalStyle.Length);
			}
			else
			{
				infoSize = info.getSize();
				// Capacity is only an estimate; StringBuilder grows as needed.
				buf = new StringBuilder(externalStyle.Length+infoSize * 20);
			}
			
			if (externalStyle.Length > 0)
			{
				buf.Append(externalStyle);
				delimiterNeeded = true;
			}
			
			if (info != null)
			{
				for (int i = 0;i < infoSize; i++)
				{
					if(delimiterNeeded)
					{
						buf.Append("; ");
					}
					else
					{
						delimiterNeeded = true;
					}
                    buf.Append(info.getStyle(i));
					buf.Append(": ");

					str = info.getArgVal(i, delim, sizeAproximate);

					// A 20-character argument starting with "FF" is parsed as NUM_TYPE and
					// replaced by its double; if parsing throws a SystemException the raw string
					// is kept.
					if (str != null && str.Length == numberLength && str.StartsWith("FF"))
					{
						try
						{
							NUM_TYPE numVal = new NUM_TYPE(str, clientManager);
							str = "" + numVal.to_double();
						}
						catch (System.SystemException)
						{
						}
					}

					buf.Append(str);
				}
			}

			return buf.ToString();
		}

		/// <summary>
		/// Sends nothing for null or empty collections; afterGUICommands runs in finally so the
		/// window chosen by beforeGUICommands is restored even if sending throws.
		/// </summary>
		private void addCommands(GUICmdsCollection cmds, Task task)
		{
            int oldWinNum = -1;
			if (cmds != null && cmds.getSize() > 0)
			{
				try 
				{
					oldWinNum = guiManager.beforeGUICommands(task);
					guiManager.addCommands(cmds, guiManager.getCurrWnd());
				}
				finally
				{
					guiManager.afterGUICommands(oldWinNum);
				}
			}
		}

		/// <summary>
		/// Returns the form property's computed value, or defaultVal when the property is missing
		/// or its value is null or empty.
		/// </summary>
		private System.String getFormPropVal(Form form, int propId, System.String defaultVal)
		{
			System.String val = null;
			Property prop = form.getProp(propId);
			if (prop != null)
				val = prop.getValue();
			if (val == null || val.Length == 0)
				val = defaultVal;
			
			return val;
		}
	
		/// <summary>
		/// The value is an index into the task's color table; both foreground and background colors
		/// are sent.
		/// </summary>
		private void  changeCtrlColor(GUICmdsCollection buf, Control ctrl)
		{
			int indx = Int32.Parse(value_);
			ColorTable color = ctrl.getTask().getMGData().getColorTable();
			object[] command = new object[3];
			command[0] = System.Int32.Parse(ctrl.getHtmlId());
			command[1] = color.getFG(indx);
			command[2] = color.getBG(indx);
			buf.addCSCommand(ConstInterface.CS_CMD_CHANGE_CRTL_COLOR, command);
		}
		
		/// <summary>
		/// Forms use only the background color of the indexed entry.
		/// </summary>
		private void  changeFormColor(GUICmdsCollection cmdsBuf, Form form)
		{
			int indx = Int32.Parse(value_);
			ColorTable color = form.getTask().getMGData().getColorTable();
			System.String colorStr = color.getBG(indx);
			cmdsBuf.addCSCommand(ConstInterface.CS_CMD_CHANGE_FORM_COLOR, new object[]{colorStr});
		}
		
		/// <summary>
		/// Picks trueAtt or falseAtt from the boolean reading of value_.
		/// </summary>
		private System.String getLogicalCTRLattribute(System.String trueAtt, System.String falseAtt)
		{
            return ((DisplayConvertor.toBoolean(value_)) ?
						 trueAtt :
						 falseAtt);
		}

		/// <summary>
		/// Left and top also set the position to "absolute"; width and height send an empty
		/// position. The value must parse as an integer, and any other id throws.
		/// </summary>
		private void  setPositionAttribute(GUICmdsCollection cmdsBuf, Control ctrl, int line)
		{
			System.String propName = null;
			guiManager.getFullName(ctrl.getName(line));
			
			object[] command = new object[4];
			command[0] = System.Int32.Parse(ctrl.getHtmlId(line));
			command[1] = "";
			
			if (id == PROP_LEFT || id == PROP_TOP)
				command[1] = "absolute";

			switch (id)
			{
				case PROP_LEFT: 
				{
					propName = "pixelLeft";
					break;
				}
				
				case PROP_TOP: 
				{
					propName = "pixelTop";
					break;
				}
				
				case PROP_WIDTH: 
				{
					propName = "pixelWidth";
					break;
				}
				
				case PROP_HEIGHT: 
				{
					propName = "pixelHeight";
					break;
				}
				
				default: 
				{
					throw new System.ApplicationException("in Property.setPositionAttribute(): Invalid prop id: " + id);
				}
			}
			command[2] = propName;
			command[3] = System.Int32.Parse(value_);
			cmdsBuf.addCSCommand(ConstInterface.CS_CMD_SET_POS_ATTR, command);
		}

		/// <summary>
		/// An expression takes precedence and its result goes through setValue, so numeric
		/// conversion applies. Picture expressions use the larger length and are right-trimmed.
		/// Without an expression only the style ids are rebuilt; every other id keeps value_.
		/// </summary>
		private void  computeValue()
		{
			System.String tmpVal;
			int maxLen=MAX_LEN;
			if (exp != null)
			{
				if (id == PROP_PIC)
				{
					maxLen = PIC_MAX_LEN;
					tmpVal = XMLparser.rtrim(exp.evaluate(dataType, maxLen));
				}
				else
					tmpVal = exp.evaluate(dataType, maxLen);
				
				setValue(tmpVal);
				
				return ;
			}
			switch  (id)
			{
				case PROP_STYLE:
				case PROP_STYLE_MOUSE_OVER:
				case PROP_STYLE_MOUSE_DOWN:
					tmpVal = buildStylesString();
					setValue(tmpVal);
					break;
			}
			
		}
		
		/// <summary>
		/// Each call recomputes, so an expression is evaluated again on every read.
		/// </summary>
		protected internal virtual System.String getValue()
		{
			computeValue();
			return value_;
		}
		
		/// <summary>
		/// Only 'B' properties answer; any other type logs and returns false.
		/// </summary>
		protected internal virtual bool getValueBoolean()
		{
			if (dataType == 'B')
			{
				getValue();
				return DisplayConvertor.toBoolean(value_);
			}
			else
			{
				clientManager.writeErrorToLog("Property.getValueBoolean() was called for non boolean type property: " + id);
				return false;
			}
		}
		
		/// <summary>
		/// Out-of-range lines, and properties without slots, return null.
		/// </summary>
		protected internal virtual System.String getPrevValue(int line)
		{
			if (prevValues != null && line >= 0 && line < prevValues.Length)
				return prevValues[line];
			else
				return null;
		}


		/// <summary>
		/// Returns the stored extra string only when the id is the container table id.
		/// </summary>
		protected internal System.String getContainerTable()
		{
		    if (id == PROP_CONTAINER_TABLE && extraInfo != null)
		    {
		        return (String) extraInfo;
		    }
		    return null;
		}

		protected internal virtual bool isExpression()
		{
			return !(exp == null);
		}

		protected internal virtual int getHashKey()
		{
			return hashKey;
		}

		private bool isStyleCssProp()
		{
			return 
				this.id == PROP_STYLE
				|| this.id == PROP_STYLE_MOUSE_OVER
				|| this.id == PROP_STYLE_MOUSE_DOWN
				;		
		}

		private bool isClassCssProp()
		{
			return this.id == PROP_CSS_CLASS
				|| this.id == PROP_CSS_CLASS_MOUSE_OVER
				|| this.id == PROP_CSS_CLASS_MOUSE_DOWN
				;
		}

		protected internal virtual bool isStyleOrClassCssProp()
		{
			return isStyleCssProp() || isClassCssProp();
		}


		/// <summary>
		/// The list is stored as given and read by refreshDisplayCSS.
		/// </summary>
		protected internal virtual void  setConnectedVector(System.Collections.ArrayList connectedProps_)
		{
			
			this.connectedProps = connectedProps_;
		}

		/// <summary>
		/// Takes effect the next time computeValue rebuilds a style value.
		/// </summary>
		protected internal virtual void setExternalStyle(string style)
		{
			this.externalStyle = style;
		}

		/// <summary>
		/// Parses a comma-separated extra attribute holding frame, application name and program
		/// name, then arguments. In each field a leading 'S' means literal text starting two
		/// characters in; any other lead means an expression id.
		/// </summary>
		private class HyperExtraInfo
		{
			private Property enclosingInstance;
			private ArgumentsList args = null;
			private System.String frame = null;
			private Expression frmExp = null;
			private System.String appname = null;
			private Expression appExp = null;
			private System.String prgname = null;
			private Expression prgExp = null;

			public HyperExtraInfo(Property enclosingInstance)
			{
				InitBlock(enclosingInstance);
			}

			private void InitBlock(Property enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}

			public Property Enclosing_Instance
			{
				get { return enclosingInstance; }
			}

			/// <summary>
			/// Example: "S_fr,S_ap,S_pr,rest" gives frame "fr", appname "ap", prgname "pr", and
			/// then fillArgs on "rest". An empty field between two commas leaves its member null,
			/// and a missing comma stops parsing early.
			/// </summary>
			public void fillHyperExtraInfo(System.String str, Task task)
			{
			    //this format is in this format because in tags and atts can't get < or >
			    //so we cannot write:
			    //addr="<FIELD(addr)>'&param=<FIELD(param)>'first=<FIELD(firstName)>"

			    int commInd = str.IndexOf(',');
			    int lastInd = 0;
			    // A comma at position 0, or no comma, leaves the frame unset.
			    if (commInd > 0)
			    {
			        if (str[0] == 'S')
			        {
			            this.frame = str.Substring(2, commInd - 2);
			        }
			        else
			        {
			            this.frmExp = task.getExpById(System.Int32.Parse(str.Substring(2, commInd - 2)));
			        }
			    }

			    lastInd = commInd;
			    commInd = str.IndexOf(',', lastInd + 1);
			    if (commInd < 0)
			    {
			        return ;
			    }

			    if (commInd > lastInd + 1)
			    {
			        if (str[lastInd + 1] == 'S')
			        {
			            this.appname = str.Substring((lastInd + 3), (commInd - lastInd - 3));
			            appname = Enclosing_Instance.xmlParser.ChangeSpecial(appname);
			        }
			        else
			        {
			            this.appExp = task.getExpById(System.Int32.Parse(str.Substring((lastInd + 3), (commInd - lastInd - 3))));
			        }
			    }

			    lastInd = commInd;
			    commInd = str.IndexOf(',', lastInd + 1);
			    if (commInd < 0)
			    {
			        return ;
			    }

			    if (commInd > lastInd + 1)
			    {
			        if (str[lastInd + 1] == 'S')
			        {
			            this.prgname = str.Substring((lastInd + 3), (commInd - lastInd - 3));
                        prgname = Enclosing_Instance.xmlParser.ChangeSpecial(prgname);
                    }
			        else
			        {
			            this.prgExp = task.getExpById(System.Int32.Parse(str.Substring((lastInd + 3), (commInd - lastInd - 3))));
			        }
			    }
		    
			    // Arguments are parsed only when text follows the third comma.
			    if (commInd < (str.Length - 1))
			    {
			        //fill right part of message - "arguments"
			        str = str.Substring(commInd + 1);
                    this.fillArgs(str, task);
			    }
			}

			/// <summary>
			/// Each call creates a new list, replacing any earlier arguments.
			/// </summary>
			public void fillArgs(String str, Task task)
			{
				// fill right part of message
				args = new ArgumentsList(this.enclosingInstance.clientManager);
				args.fillList(str, task);
			}

			/// <summary>
			/// fillArgs must have run first, since args starts out null.
			/// </summary>
			public System.String getArgVal(int id, char expType, int expSize)
			{
				return args.getArgValue(id , expType, expSize);				
			}

			/// <summary>
			/// With zero or one "$" parts the string is returned unchanged; otherwise the result is
			/// part 0, the application, part 1, then the program, each taken from the literal or
			/// else from its expression. Any further parts are not used.
			/// </summary>
			public virtual string buildUrl(System.String str)
			{
				string[] parts = XMLparser.tokenize(str, "$");
				StringBuilder url = null;
				int l = parts.Length;
				if (l == 1 || l == 0)
					return str;
				else
				{
					url = new StringBuilder(parts[0]);
					if (appname != null)
						url.Append(appname);
					else
						url.Append(appExp.evaluate('A', MAX_LEN));
					url.Append(parts[1]);
					if (prgname != null)
						url.Append(prgname);
					else
						url.Append(prgExp.evaluate('A', MAX_LEN));
					return url.ToString();
				}
			}

			/// <summary>
			/// A frame expression is evaluated in preference to the literal frame.
			/// </summary>
			public virtual string getFrame()
			{
				if (frmExp != null)
					return frmExp.evaluate('A', MAX_LEN);
				else
					return frame;
			}

            public ArgumentsList Args
            {
                get { return args; }
            }

		    /// <summary>
		    /// True when any application or program part was given; passed to ArgumentsList.toURL.
		    /// </summary>
		    public Boolean isMagicURL()
		    {
		        return appname != null || appExp != null || prgname != null || prgExp != null;
		    }
		}


		/// <summary>
		/// Adds the list of style names to the argument parsing inherited from HyperExtraInfo;
		/// argument i supplies the value for style i.
		/// </summary>
		private class StyleExtraInfo : HyperExtraInfo
		{
			private String[] styles = null;

			private const char delim = ' ';
			private const int sizeAproximate = 1000;

			public StyleExtraInfo(Property enclosingInstance) : base(enclosingInstance)
			{
			}

			/// <summary>
			/// setStyles must run before getSize, which reads styles directly.
			/// </summary>
			public void setStyles(string str)
			{
				styles = XMLparser.tokenize(str, "$");
			}

			public int getSize()
			{
				return styles.Length;
			}
			
			public string getStyle(int idx)
			{
				if (styles != null && idx >= 0 && idx < styles.Length)
				{
					return styles[idx];
				}
				else
				{
					return null;
				}
			}

			/// <summary>
			/// Sends the argument of the first style named "direction" (ignoring case) as the
			/// control's dir attribute, using the control's html id without a line; it does nothing
			/// when no styles are set.
			/// </summary>
			public void addDirectionStyleCmd(Control ctrl, GUICmdsCollection cmdsBuf)
			{
				// Add direction style

				object[] command = new object[3];
				command[0] = System.Int32.Parse(ctrl.getHtmlId());
				command[1] = "dir";

				int i;
				
				if(styles == null)
				{
					return;
				}
				
				int infoSize = this.getSize();
				
				for (i = 0; i < infoSize; i++)
				{
					if(styles[i].ToLower().Equals("direction"))
					{
						command[2]= this.getArgVal(i, delim, sizeAproximate);
						cmdsBuf.addCSCommand(ConstInterface.CS_CMD_SET_CTRL_STR_ATTR, command);    
						break;
					}
				}
			}

		}
	}
}
