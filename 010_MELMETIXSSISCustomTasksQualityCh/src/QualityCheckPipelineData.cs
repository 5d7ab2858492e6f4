using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace MELMETIX.SSIS.CustomTasks.QualityCheckPipeline
{
    /// <summary>
    /// Each level also matches what the previous one matches.
    /// </summary>
    public enum QualityCheckTypeEnum
    {
        Null = 0,               // The value is NULL
        NullOrEmpty = 1,        // ^$ , null or empty
        NullEmptyOrWhitespace = 2,    // ^((\t)|(\r)|(\n)|( )|(\x0009))*$
    }

    public enum QualityCheckValueTypeEnum
    {
        None = 0,
        PackageVariable = 1,
        Fixed = 2
    }

}
