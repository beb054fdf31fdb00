/*
 * Declares shared enumerations for document metadata keys, CDR-specific metadata keys, fill kinds,
 * user actions and sort orders. The file holds no methods or state.
 */
using System;
using System.CodeDom.Compiler;
using System.Resources;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Interop;
#pragma warning disable 1591 // Disable missing xml doc tag warning

namespace TelvoRo
{
  /// <summary>
  /// Members take implicit values from 0 upward in declaration order, so inserting or reordering a
  /// member shifts every later value that is stored or passed as an int.
  /// </summary>
  public enum MetadataProperty
  {
    Title,
    Description,
    Author,
    LastAuthor,
    Subject,
    Copyright,
    Revision,
    Keywords,
    Notes,
    Language,
    Identifier,
    DocumentID,
    InstanceID,
    CreatorTool,
    CreateDate,
    ModifyDate,
    MetadataDate,
    Rating,
    Format,
    SubFormat,
    Version,
    DerivedFrom,
    ContentVersion
  }

  /// <summary>
  /// The numbering is implicit here too, so adding or moving a member changes the int value of
  /// every member after it.
  /// </summary>
  public enum CdrMetadataProperty
  {
    CoreVersion,
    BuildNumber,
    AppVersion,
    Locale,
    Platform,
    ProductId,
    ProductName,
    ClipRect,
    FontsUsed,
    ColorSpace,
    NumLayers,
    NumPages,
    PageWidth,
    PageHeight,
    PageDimensions,
    PageSizeName,
    PageOrientation,
    EmbeddedOleObjects,
    ResolutionX,
    ResolutionY,
    FontsEmbedded,
    EffectInfo,
    ObjectInfo,
    CurveInfo,
    BitmapInfo,
    TextInfo,
    Styles,
    FillInfo,
    OutlineInfo,
    ColorInfo,
    Template_Sided,
    Template_Folds,
    Template_Type,
    Template_Industry

  }

  public enum FillType
  {
    bitmapTile,
    vectorTile,
    fountain
  }

  public enum UserAction
  {
    /// <summary>
    /// Numbering starts at 1, so a default-initialized UserAction holds 0, which matches no named
    /// member.
    /// </summary>
    Favorite = 1,
    UpVote = 2,
    DownVote = 3,
    Hidden = 4,
    Flagged = 5,
  }

  public enum SortOrder
  {
    /// <summary>
    /// Hotness is 0, so it is also the value of any SortOrder left uninitialized.
    /// </summary>
    Hotness = 0,
    TopRated = 1,
    TimeAdded = 2,
    Downloads = 3,
  }
}
#pragma warning restore 1591
