using System;
using System.Collections;

namespace browserClient
{
	/// <summary>
	/// A field of a task: its type, its value in the data view's current record and the controls
	/// that show it. It is read from a &lt;fldh .../&gt; of the task's &lt;dvheader&gt;; its id is its
	/// index in the task's FieldsTable.
	/// </summary>
	class Field
	{
		private readonly DataView dataView;
		private readonly int id;
		private string name;
		private char type = ConstInterface.DATA_TYPE_ALPHA;
		private string picture;
		private string nullValue;
		private string nullDisplay;
		private string defaultValue;
		private bool nullAllowed_ = false;
		private bool dbModifiable = true;
		private string tableName;
		// the controls that show the field
		private readonly ArrayList controls = new ArrayList();

		protected internal Field(DataView dataView, int id)
		{
			this.dataView = dataView;
			this.id = id;
		}

		/// <summary>
		/// reads the &lt;fldh .../&gt; at the parser's cursor
		/// </summary>
		protected internal virtual void fillData(XMLparser xmlParser)
		{
			Hashtable attrs = xmlParser.getTagAttributes();
			name = (string)attrs[ConstInterface.MG_ATTR_NAME];
			string dataType = (string)attrs[ConstInterface.MG_ATTR_DATATYPE];
			if (dataType != null && dataType.Length > 0)
				type = dataType[0];
			picture = (string)attrs[ConstInterface.MG_ATTR_PICTURE];
			nullValue = (string)attrs[ConstInterface.MG_ATTR_NULLVALUE];
			nullDisplay = (string)attrs[ConstInterface.MG_ATTR_NULLDISPLAY];
			defaultValue = (string)attrs[ConstInterface.MG_ATTR_DEFAULTVALUE];
			nullAllowed_ = XMLparser.getBoolean((string)attrs[ConstInterface.MG_ATTR_NULLALLOWED]);
			if (attrs.ContainsKey(ConstInterface.MG_ATTR_DB_MODIFIABLE))
				dbModifiable = XMLparser.getBoolean((string)attrs[ConstInterface.MG_ATTR_DB_MODIFIABLE]);
			tableName = (string)attrs[ConstInterface.MG_ATTR_TABLE_NAME];
			if (defaultValue == null)
				defaultValue = getMagicDefaultValue(type);
		}

		protected internal virtual int getId()
		{
			return id;
		}

		protected internal virtual string getName()
		{
			return name;
		}

		protected internal virtual char getType()
		{
			return type;
		}

		protected internal virtual string getPicture()
		{
			return picture;
		}

		protected internal virtual Task getTask()
		{
			return dataView.getTask();
		}

		/// <summary>
		/// the value of an empty field of the type: "" for alpha, "0" for logical, numeric, date
		/// and time
		/// </summary>
		protected internal static string getMagicDefaultValue(char type)
		{
			switch (type)
			{
				case ConstInterface.DATA_TYPE_NUMERIC:
				case ConstInterface.DATA_TYPE_DATE:
				case ConstInterface.DATA_TYPE_TIME:
				case ConstInterface.DATA_TYPE_LOGICAL:
					return "0";
				default:
					return "";
			}
		}

		/// <summary>
		/// the value the field takes when the user asks for its default: its null value
		/// </summary>
		protected internal virtual string getMagicDefaultValue()
		{
			return nullValue != null ? nullValue : getMagicDefaultValue(type);
		}

		protected internal virtual string getDefaultValue()
		{
			return defaultValue;
		}

		/// <summary>
		/// the default of a cell of a vector field, which is the field's default
		/// </summary>
		protected internal virtual string getCellDefualtValue()
		{
			return defaultValue;
		}

		protected internal virtual bool nullAllowed()
		{
			return nullAllowed_;
		}

		/// <summary>
		/// the text that shows a null value; null when the field has none
		/// </summary>
		protected internal virtual string getNullDisplay()
		{
			return nullDisplay;
		}

		protected internal virtual bool hasNullDisplayValue()
		{
			return nullDisplay != null && nullDisplay.Length > 0;
		}

		protected internal virtual bool getDbModifiable()
		{
			return dbModifiable;
		}

		/// <summary>
		/// the table the field is linked to; null when it has no link
		/// </summary>
		protected internal virtual string getTableName()
		{
			return tableName;
		}

		/// <summary>
		/// whether the current record found no row of the field's linked table
		/// </summary>
		protected internal virtual bool isLinkInvalid()
		{
			Record rec = dataView.getCurrRec();
			return tableName != null && rec != null && rec.isLinkInvalid(id);
		}

		/// <summary>
		/// the field's value in the current record, in its internal form; with no current record,
		/// the field's default
		/// </summary>
		protected internal virtual string getValue(bool checkNullArithmetic)
		{
			Record rec = dataView.getCurrRec();
			return rec == null ? defaultValue : rec.getFieldValue(id);
		}

		protected internal virtual bool isNull()
		{
			Record rec = dataView.getCurrRec();
			return rec != null && rec.isNull(id);
		}

		/// <summary>
		/// the value a control shows: the null display text for a null value that has one, else
		/// the internal value
		/// </summary>
		protected internal virtual string getDispValue()
		{
			if (isNull() && hasNullDisplayValue())
				return nullDisplay;
			return getValue(true);
		}

		/// <summary>
		/// writes the value into the current record; a changed value marks the record modified
		/// when asked, and with recompute the task's controls that depend on expressions are
		/// shown again
		/// </summary>
		protected internal virtual void setValueAndStartRcmp(string val, bool isNull, bool recompute, bool setRecordModified)
		{
			Record rec = dataView.getCurrRec();
			if (rec == null)
				return;
			bool changed = !val.Equals(rec.getFieldValue(id)) || isNull != rec.isNull(id);
			rec.setFieldValue(id, val, isNull);
			if (changed && setRecordModified)
				rec.setModified();
			if (changed && recompute)
			{
				rec.setInRecompute(true);
				try
				{
					Form form = getTask().getForm();
					if (form != null)
						form.refreshOnExpressions();
				}
				finally
				{
					rec.setInRecompute(false);
				}
			}
		}

		/// <summary>
		/// shows the value again in the controls of the field
		/// </summary>
		protected internal virtual void updateDisplay()
		{
			foreach (Control ctrl in controls.ToArray())
			{
				ctrl.resetPrevVal();
				ctrl.refreshDisplay();
			}
		}

		protected internal virtual void setControl(Control ctrl)
		{
			if (!controls.Contains(ctrl))
				controls.Add(ctrl);
		}

		protected internal virtual void removeControl(Control ctrl)
		{
			controls.Remove(ctrl);
		}

		/// <summary>
		/// the control of the field on its own task's form; null when it has none
		/// </summary>
		protected internal virtual Control getCtrl()
		{
			foreach (Control ctrl in controls)
			{
				if (ctrl.getTask() == getTask())
					return ctrl;
			}
			return null;
		}
	}
}
