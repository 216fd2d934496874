/*
 * Default ITwStyle supplying fixed colors for controls, buttons, the sidebar and tab pages, plus
 * the font family. Colors written as six-digit hex strings go through TwUtil.GetColorFromHex. Most
 * getters are virtual so a subclass can replace single colors. GetControlForeColor,
 * GetControlBorderColor and GetFontFamily cannot be overridden.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using BelreTo.Fonts;
using BelreTo.Utils;

namespace BelreTo.Styles
{
  public class TwDefaultStyle : ITwStyle
  {
    private string fontName = "Segoe UI";
    private FontFamily fontFamily;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Color GetControlForeColor() => TwUtil.GetColorFromHex("233D41");

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual Color GetControlHighlightColor() => TwUtil.GetColorFromHex("2B93AF");

    /// <summary>
    /// Alpha 120 of 255 makes the border black at about 47% opacity.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Color GetControlBorderColor() => Color.FromArgb(120, 0, 0, 0);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public FontFamily GetFontFamily()
    {
      // Resolved once per instance and cached. If FontLoader returns null, the field stays null
      // and the lookup repeats on the next call.
      if (fontFamily == null)
        fontFamily = FontLoader.GetFontFamily(fontName);
      return fontFamily;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual Color GetControlHighlightDarkColor() => TwUtil.GetColorFromHex("002a3f");

    /// <summary>
    /// Alpha 51 of 255 is 20% black over whatever lies beneath.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual Color GetButtonNormalColor() => Color.FromArgb(51, 0, 0, 0);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual Color GetButtonTextNormalColor() => Color.Black;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual Color GetSideBarMouseOver() => Color.LightGray;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual Color GetButtonTextHighlightlColor() => Color.White;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual Color GetFlatTabPageColor() => Color.White;
  }
}
