using System;
using System.Collections;
using System.Globalization;
using NCalc;

namespace browserClient
{
	/// <summary>
	/// An expression of a task's exptable, read from its &lt;exp id="3" type="B" compute_by="C"
	/// val="TEXT"/&gt;. One that the client computes (compute_by "C") is evaluated from its text by
	/// NCalc, with the task's fields as its variables by their names: numeric, date and time
	/// fields as decimals, logical ones as booleans, the others as text without trailing blanks,
	/// and a null field as null. Any other is evaluated by the server.
	/// </summary>
	class Expression
	{
		private const char COMPUTE_BY_CLIENT = 'C';

		private readonly Task task;
		private readonly ClientManager clientManager;
		private int id;
		private bool byClient;
		private string text;

		protected internal Expression(Task task, ClientManager cm)
		{
			this.task = task;
			clientManager = cm;
		}

		/// <summary>
		/// reads the &lt;exp .../&gt; at the parser's cursor and moves the cursor past it
		/// </summary>
		protected internal virtual void fillData()
		{
			Hashtable attrs = clientManager.getXMLParser().getTagAttributes();
			id = XMLparser.getInt((string)attrs[ConstInterface.MG_ATTR_ID]);
			string computeBy = (string)attrs[ConstInterface.MG_ATTR_COMPUTE_BY];
			byClient = computeBy != null && computeBy.Length > 0 && computeBy[0] == COMPUTE_BY_CLIENT;
			text = (string)attrs[ConstInterface.MG_ATTR_VALUE];
		}

		protected internal virtual int getId()
		{
			return id;
		}

		/// <summary>
		/// whether the client computes the expression itself
		/// </summary>
		protected internal virtual bool computedByClientOnly()
		{
			return byClient;
		}

		/// <summary>
		/// the value of the expression in the internal form of resType, an alpha value cut to
		/// length characters; resType ' ' leaves the result in its own type. A null result is null.
		/// </summary>
		protected internal virtual string evaluate(char resType, int length)
		{
			if (!byClient)
			{
				// the server evaluates it: an evaluate command, whose reply brings the result
				task.getMGData().getServerCmdsTab().addCmd(Command.createEvaluateCommand(task.getTaskId(), id, resType, length, clientManager));
				clientManager.getServer().callAppServer(false);
				return clientManager.getServer().getResult();
			}
			NCalc.Expression exp = new NCalc.Expression(text, CultureInfo.InvariantCulture);
			exp.Options = ExpressionOptions.DecimalAsDefault | ExpressionOptions.AllowNullParameter;
			FieldsTable fields = task.getDataView().getFieldsTab();
			for (int i = 0; i < fields.getSize(); i++)
			{
				Field field = fields.getField(i);
				if (field.getName() != null)
					exp.Parameters[field.getName()] = getVariable(field);
			}
			object result;
			try
			{
				result = exp.Evaluate();
			}
			catch (NCalc.Exceptions.NCalcException e)
			{
				throw new InvalidOperationException("in Expression.evaluate(): expression " + id + ": " + text, e);
			}
			return result == null ? null : toMgVal(result, resType, length);
		}

		/// <summary>
		/// the value of a field as a variable of the expression
		/// </summary>
		private object getVariable(Field field)
		{
			string val = field.isNull() ? null : field.getValue(true);
			if (val == null)
				return null;
			switch (field.getType())
			{
				case ConstInterface.DATA_TYPE_NUMERIC:
				case ConstInterface.DATA_TYPE_DATE:
				case ConstInterface.DATA_TYPE_TIME:
					return new NUM_TYPE(val, clientManager).to_decimal();
				case ConstInterface.DATA_TYPE_LOGICAL:
					return DisplayConvertor.toBoolean(val);
				default:
					return XMLparser.rtrim(val);
			}
		}

		/// <summary>
		/// the internal form of a result: a date a day number, a time seconds since midnight
		/// </summary>
		private static string toMgVal(object result, char resType, int length)
		{
			IFormatProvider inv = CultureInfo.InvariantCulture;
			if (resType == ' ')
			{
				if (result is bool)
					return (bool)result ? "1" : "0";
				if (result is string)
					return (string)result;
				resType = result is DateTime ? ConstInterface.DATA_TYPE_DATE : ConstInterface.DATA_TYPE_NUMERIC;
			}
			switch (resType)
			{
				case ConstInterface.DATA_TYPE_LOGICAL:
					return Convert.ToBoolean(result, inv) ? "1" : "0";
				case ConstInterface.DATA_TYPE_NUMERIC:
				case ConstInterface.DATA_TYPE_DATE:
				case ConstInterface.DATA_TYPE_TIME:
					if (result is DateTime)
					{
						DateTime date = (DateTime)result;
						if (resType == ConstInterface.DATA_TYPE_TIME)
							return ((int)date.TimeOfDay.TotalSeconds).ToString(inv);
						return ((date.Date - DateTime.MinValue).Days + 1).ToString(inv);
					}
					return NUM_TYPE.toMgVal(Convert.ToDecimal(result, inv));
				default:
					string str = Convert.ToString(result, inv);
					return str.Length > length ? str.Substring(0, length) : str;
			}
		}
	}
}
