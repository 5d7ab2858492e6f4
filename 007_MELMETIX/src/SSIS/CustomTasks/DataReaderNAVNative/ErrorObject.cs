/*
 * Holds an error flag and a message; they start as false and null, and setError overwrites both
 * together.
 */
using System;

namespace MELMETIX.SSIS.CustomTasks.DataReaderNAVNative
{
    class ErrorObject
    {
        public Boolean isError;
        public string errorText;

        public ErrorObject()
        {
            isError = false;
            errorText = null;
        }

        public void setError(Boolean IsError, string ErrorText)
        {
            isError = IsError;
            errorText = ErrorText;
        }
    }
}
