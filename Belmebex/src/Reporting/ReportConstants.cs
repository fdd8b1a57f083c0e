namespace Belmebex.Reporting
{
  /// <summary>
  /// Worksheet names longer than this limit must be shortened before use.
  /// </summary>
  public static class ReportConstants
  {
    // The maximum number of characters allowed in a worksheet name, as limited by MS Excel.
    public const int WorksheetMaxCharacters = 31;
  }
}
