/*
 * Pairs a readable operator label with the token btnAddFilter_Click writes into a criteria entry,
 * such as " equals " with "=".
 */
namespace MELMETIX.SSIS.CustomTasks.DataReaderDynamicsCRMOnline
{
    public class OperatorItem
    {
        public OperatorItem(string OperatorName, string OperatorValue)
        {
            this.operatorName = OperatorName;
            this.operatorValue = OperatorValue;
        }

        string operatorName;
        string operatorValue;

        public string OperatorName
        {
            get
            {
                return operatorName;
            }
            set
            {
                operatorName = value;
            }
        }

        /// <summary>
        /// OperatorValue becomes the middle part of "attribute,operator,value"; for "null" it is
        /// also the value part.
        /// </summary>
        public string OperatorValue
        {
            get
            {
                return operatorValue;
            }
            set
            {
                operatorValue = value;
            }
        }

    }
}
