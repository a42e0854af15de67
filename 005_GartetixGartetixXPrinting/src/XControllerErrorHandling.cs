using Gartetix.GartetixX.Data;
using Gartetix.GartetixX.Localization;
using Gartetix.GartetixX.Log;

namespace Gartetix.GartetixX.Printing
{
  /// <summary>
  /// Checks of the print engine results.
  /// </summary>
  public static class XControllerErrorHandling
  {
    /// <summary>
    /// Returns true for the good status (OK, the same as NoError) only. Any other status gives false,
    /// is logged, and aReturnMessage gets the localized text of resource key "Status_PrintEngine_" +
    /// status (the status name when the key is missing).
    /// </summary>
    public static bool CheckForPrintEngineStatus(CurrentUserEnvironment aEnvironment, Status_PrintEngine aStatus, PrintType aPrintType, ReportCollection aCollection,
      PrintEntity aPrintEntity, Entities aContext, out PrintLanguage aLanguage, out string aReturnMessage, out string aReportCollectionTab)
    {
      aLanguage = default(PrintLanguage);
      aReportCollectionTab = string.Empty;
      aReturnMessage = string.Empty;

      if (aStatus == Status_PrintEngine.OK)
      {
        return true;
      }

      aReturnMessage = ProLocalization.resManError.GetString("Status_PrintEngine_" + aStatus.ToString()) ?? aStatus.ToString();
      aEnvironment.Log(ErrorLogLevel.Error, nameof(XControllerErrorHandling) + "." + nameof(CheckForPrintEngineStatus) + "()",
        "Print engine status " + aStatus + " for print type " + aPrintType + ", entity " + aPrintEntity + ": " + aReturnMessage);
      return false;
    }
  }
}
