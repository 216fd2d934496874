using BelreTo.Styles;

namespace BelreTo
{
    /// <summary>
    /// Library-wide settings.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Global default style, taken by controls that are not given one.
        /// </summary>
        public static ITwStyle styler = new TwDefaultStyle();
    }
}
