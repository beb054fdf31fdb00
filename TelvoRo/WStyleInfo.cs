/*
 * Declares enums that name layout dimensions and font variants. Their values run from 0 in
 * declaration order and carry no sizes or fonts themselves.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Automation.Peers;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

using Microsoft.Win32;

#pragma warning disable 1591

namespace TelvoRo
{
  public enum DimensionTypes
  {
    eDialogPadding,
    eTopLevelPadding,
    eItemSpacing,
    eToolbarPadding,
    eFrameOuterBorder,
    eFrameBorderPadding,
    eFrameInnerBorder,
    eFrameCaptionHeight,
    eCaptionButtonSpacing,
    eCaptionButtonTopMargin,
    eCaptionButtonHeight,
    eCaptionButtonWidth
  };

  /// <summary>
  /// Bold, italic and underline are separate ordinary members rather than combinable flag bits, so
  /// a value names exactly one variant.
  /// </summary>
  public enum FontTypes
  {
    eMenu,
    eDialog,
    eToolTip,
    eBold,
    eItalic,
    eUnderline,
    eMainInstruction,
    eStackedItem,
    eSmaller,
    eSmallerNoAA,
    eVerticalUp,
    eVerticalDown,
    eVerticalSmaller
  };
}
#pragma warning restore 1591
