/*
 * Holds an error flag and its text; a new instance reports no error with null text, and setError
 * overwrites both together.
 */
namespace MELMETIX.SSIS.CustomTasks.DataReaderDynamicsCRMOnline
{
    class ErrorObject
    {
        public bool isError;
        public string errorText;

        public ErrorObject()
        {
            isError = false;
            errorText = null;
        }

        public void setError(bool IsError, string ErrorText)
        {
            isError = IsError;
            errorText = ErrorText;
        }
    }
}
