namespace MELMETIX.SSIS.CustomTasks.QualityCheck {
  /// <summary>
  /// Which form of a value an update column is set to.
  /// </summary>
  public enum QualityCheckValueType {
    Numeric,
    Byte,
    Short,
    Long,
    Date
  }
}
