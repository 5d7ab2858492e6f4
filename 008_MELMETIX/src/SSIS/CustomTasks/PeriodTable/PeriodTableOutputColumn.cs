namespace MELMETIX.SSIS.CustomTasks.PeriodTable
{
    /// <summary>
    /// A column of the period table, filled from each date through its format.
    /// </summary>
    public class PeriodTableOutputColumn
    {
        public string Name;
        public PeriodTableOutputColumnType ColumnType;
        public string Format;

        public PeriodTableOutputColumn Copy()
        {
            PeriodTableOutputColumn oc = new PeriodTableOutputColumn();
            oc.Name = Name;
            oc.ColumnType = ColumnType;
            oc.Format = Format;
            return oc;
        }
    }
}
