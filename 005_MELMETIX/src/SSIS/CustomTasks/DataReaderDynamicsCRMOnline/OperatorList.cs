/*
 * Fixed operator tables grouped by the kind of attribute they apply to. The editor's
 * btn_addFilter_Click always lists the common operators first, then adds string, numeric, date or
 * boolean ones by the attribute's data type, and DateTime gets both numeric and date operators.
 * Each instance builds its own array, and its getter returns that same array rather than a copy.
 */
namespace MELMETIX.SSIS.CustomTasks.DataReaderDynamicsCRMOnline
{
	class CommonOperators
	{
		/// <summary>
		/// "null" and "not null" test whether a value is empty; for "null", btnAddFilter_Click
		/// stores "null" as the value part too.
		/// </summary>
		OperatorItem[] commonOperators =
        {
            new OperatorItem(" equals ", "="),
            new OperatorItem(" does not equal ", "!="),
            new OperatorItem(" is empty ", "null"),
			new OperatorItem(" is not empty ", "not null")
        };

        public OperatorItem[] getCommonOperators()
		{
			return commonOperators;
		}

	}

	class StringOperators
	{
		/// <summary>
		/// Tokens may hold spaces but no commas or semicolons, since those separate the parts and
		/// entries of the saved criteria.
		/// </summary>
		OperatorItem[] stringOperators =
		{
			new OperatorItem(" contains the text ", "contains"),
			new OperatorItem(" does not contain the text ", "does not contain"),
			new OperatorItem(" starts with the text ", "begins with"),
            new OperatorItem(" does not start with the text ", "not begins with"),
            new OperatorItem(" ends with the text ", "ends with"),
			new OperatorItem(" does not end with the text ", "not ends with")
        };

		public OperatorItem[] getStringOperators()
		{
			return stringOperators;
		}
	}

	class NumericOperators
	{
		/// <summary>
		/// Also offered for DateTime attributes, next to the date operators.
		/// </summary>
		OperatorItem[] numericOperators =
		{
			new OperatorItem(" is greater than ", ">"),
			new OperatorItem(" is lesser than ", "<"),
			new OperatorItem(" is greater than or equal to ", ">="),
			new OperatorItem(" is lesser than or equal to ", "<=")
		};
		public OperatorItem[] getNumericOperators()
		{
			return numericOperators;
		}
    }

    class DateOperators
	{
		/// <summary>
		/// Some labels and values repeat (eq-date, next-x-days, last-year, next-year); the combo box
		/// shows each entry.
		/// </summary>
		OperatorItem[] dateOperators =
		{
			new OperatorItem(" is the same day as ", "eq-date"),
			new OperatorItem(" is not the same day as ", "ne-date"),
			new OperatorItem(" is after the date ", "gt-date"),
			new OperatorItem(" is before the date ", "lt-date"),
			new OperatorItem(" is after or equal to the date ", "ge-date"),
			new OperatorItem(" is before or equal to the date ", "le-date"),
			new OperatorItem(" is equal to the specified date ", "eq-date"),
			new OperatorItem(" is in one of the next ", "next-x-days"),
			new OperatorItem(" is in one of the last ", "last-x-days"),
			new OperatorItem(" is within one of the next ", "next-x-days"),
			new OperatorItem(" is within one of the past ", "olderthan-x-days"),
			new OperatorItem(" occurs today ", "today"),
			new OperatorItem(" occurred yesterday ", "yesterday"),
			new OperatorItem(" occurs tomorrow ", "tomorrow"),
			new OperatorItem(" is in the next week ", "next-week"),
			new OperatorItem(" is in the past week ", "last-week"),
			new OperatorItem(" is this week ", "this-week"),
			new OperatorItem(" is in the next month ", "next-month"),
			new OperatorItem(" is in the last month ", "last-month"),
			new OperatorItem(" is this month ", "this-month"),
			new OperatorItem(" is in the next year ", "next-year"),
			new OperatorItem(" is in the past year ", "last-year"),
			new OperatorItem(" is this year ", "this-year"),
			new OperatorItem(" is in the past year ", "last-year"),
			new OperatorItem(" is next year ", "next-year"),
			new OperatorItem(" is this fiscal year ", "this-fiscal-year"),
			new OperatorItem(" is the fiscal year ", "fiscal-year"),
			new OperatorItem(" is this fiscal period ", "this-fiscal-period"),
			new OperatorItem(" is the fiscal period ", "fiscal-period"),
			new OperatorItem(" is in the next fiscal period ", "next-fiscal-period"),
			new OperatorItem(" is in the past fiscal period ", "last-fiscal-period")
		};

		/// <summary>
		/// Returns all 31 entries, repeats included, so a DateTime attribute gets 39 operators once
		/// the common and numeric ones are added.
		/// </summary>
		public OperatorItem[] getDateOperators()
		{
			return dateOperators;
		}
	}

	class BooleanOperators
	{
		/// <summary>
		/// Offered only for Boolean attributes, after the four common operators, for six choices in
		/// all.
		/// </summary>
		OperatorItem[] booleaOperators =
		{
			new OperatorItem(" is true ", "true"),
			new OperatorItem(" is false ", "false"),
		};

		public OperatorItem[] getBooleanOperators()
		{
			return booleaOperators;
		}
	}


}
