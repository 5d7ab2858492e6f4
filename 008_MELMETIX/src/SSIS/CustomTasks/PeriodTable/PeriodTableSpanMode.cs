/*
 * Names three span modes: date, months and limit.
 */
namespace MELMETIX.SSIS.CustomTasks.PeriodTable
{
	public enum PeriodTableSpanMode
	{
		Date,
		Months,
		Limit
	}
}
