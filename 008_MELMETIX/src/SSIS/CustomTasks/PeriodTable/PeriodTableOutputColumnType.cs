/*
 * Names three kinds of output column: date, numeric and text.
 */
namespace MELMETIX.SSIS.CustomTasks.PeriodTable
{
	public enum PeriodTableOutputColumnType
	{
		Date,
		Numeric,
		Text
	}
}
