/*
 * Defines three enums for operation results, view or click actions, and flag reasons, each with
 * explicit numeric values.
 */
using System.Xaml;
namespace TelvoRo
{
  public enum Result
  {
    OK = 1,
    NotInitialized = 2,
    FileTooLargeForUpload = 3
  }
  public enum IPPAction
  {
    View = 0,
    Click = 1
  }

  public enum FlagReason
  { // флаг и причина
    /// <summary>
    /// Numbering starts at 4, so a default zero value matches no named reason.
    /// </summary>
    OBJECTIONABLE = 4,
    BROKEN = 5,
    WRONG_CATEGORY = 6,
    COPYRIGHT = 7,
  };
}
