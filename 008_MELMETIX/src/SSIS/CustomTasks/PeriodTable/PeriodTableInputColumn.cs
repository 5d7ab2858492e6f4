namespace MELMETIX.SSIS.CustomTasks.PeriodTable
{
    /// <summary>
    /// A date column of a table whose distinct values go into the period table.
    /// </summary>
    public class PeriodTableInputColumn
    {
        public string Name;
        public string Table;

        public PeriodTableInputColumn Copy()
        {
            PeriodTableInputColumn ic = new PeriodTableInputColumn();
            ic.Name = Name;
            ic.Table = Table;
            return ic;
        }
    }
}
