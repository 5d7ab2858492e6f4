namespace MELMETIX.SSIS.CustomTasks.PeriodTable
{
    /// <summary>
    /// Month names January first and day names Monday first for one language.
    /// </summary>
    public class PeriodTableTranslation
    {
        public string Language;
        public string[] Months = new string[12];
        public string[] Days = new string[7];

        public PeriodTableTranslation Copy()
        {
            PeriodTableTranslation tr = new PeriodTableTranslation();
            tr.Language = Language;
            tr.Months = (string[])Months.Clone();
            tr.Days = (string[])Days.Clone();
            return tr;
        }
    }
}
