using BelreTo.Properties;

namespace BelreTo.I18n
{
    /// <summary>
    /// Keys of the texts in the library's resources.
    /// </summary>
    public static class TextConstants
    {
        public const string uiFormTextKey = "uiFormText";

        public static string GetText(string key)
        {
            return Resources.ResourceManager.GetString(key, Resources.Culture);
        }
    }
}
