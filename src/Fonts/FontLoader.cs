/*
 * Resolves a font family by name, preferring a font installed on the system and falling back to
 * one loaded from embedded resource bytes into a process-wide private collection. GetFontFamily
 * first probes installation, then searches the private collection, loads the embedded font on a
 * miss, and searches again. It returns null if nothing matches. All state is static and shared by
 * every caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using BelreTo.Properties;

namespace BelreTo.Fonts
{
    internal class FontLoader
    {
        private static List<string> installedFonts = new List<string>();
        private static PrivateFontCollection privateFonts = new PrivateFontCollection();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsFontInstalled(string name)
        {
            // Only positive results are cached, so a name that is not installed is probed again,
            // with a new Font, on every call.
            if (installedFonts.Contains(name))
                return true;
            bool installed;
            using (Font font = new Font(name, 9f, FontStyle.Regular, GraphicsUnit.Pixel))
            {
                // GDI+ substitutes another family for an unknown name, so a differing Name means
                // not installed; the comparison is case-sensitive, so "segoe ui" fails here.
                if (font.Name == name)
                {
                    installedFonts.Add(name);
                    installed = true;
                }
                else
                {
                    installed = false;
                }
            }
            return installed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FontFamily GetFontFamily(string name)
        {
            if (IsFontInstalled(name))
                return new FontFamily(name);
            FontFamily family = FindPrivateFont(name);
            if (family != null)
                return family;
            // The embedded font is added only once, whatever name is asked for.
            if (privateFonts.Families.Length == 0)
                LoadPrivateFonts();
            // Still null if the embedded font's family name differs from the requested name.
            return FindPrivateFont(name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static FontFamily FindPrivateFont(string name)
        {
            FontFamily[] families = privateFonts.Families;
            for (int i = 0; i < families.Length; i++)
            {
                FontFamily family = families[i];
                // Exact, case-sensitive match against each family name.
                if (name.Equals(family.Name))
                    return family;
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LoadPrivateFonts()
        {
            AddEmbeddedSegoeUi();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddEmbeddedSegoeUi()
        {
            int length = Resources.Segoe_UI.Length;
            byte[] fontData = Resources.Segoe_UI;
            // AddMemoryFont reads from an unmanaged pointer, so the resource bytes are first
            // copied into a block of the same length.
            IntPtr memory = Marshal.AllocCoTaskMem(length);
            Marshal.Copy(fontData, 0, memory, length);
            privateFonts.AddMemoryFont(memory, length);
        }
    }
}
