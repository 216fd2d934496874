using System.Drawing;

namespace BelreTo.Styles
{
  /// <summary>
  /// The colours and font a control of the library paints with; TwDefaultStyle is the default.
  /// </summary>
  public interface ITwStyle
  {
    Color GetControlForeColor();

    Color GetControlHighlightColor();

    Color GetControlBorderColor();

    FontFamily GetFontFamily();

    Color GetButtonNormalColor();

    Color GetButtonTextNormalColor();

    Color GetButtonTextHighlightlColor();

    Color GetFlatTabPageColor();
  }
}
