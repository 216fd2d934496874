/*
 * Implements IPdfPrint by running the poppler command-line tools as child processes. pdfinfo's
 * text output is scanned for the page count. pdftoppm renders one page at the requested resolution
 * into a uniquely named temporary PNG, which is loaded into memory and then deleted. Both tools go
 * through Run, which throws if a tool exits with a non-zero code, and Quote, which wraps each path
 * as a single argument.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using BelreTo.Interface;

namespace BelreTo.Example
{
    /// <summary>
    /// The host's PDF renderer: Debian's poppler-utils count the pages (pdfinfo) and render one
    /// page (pdftoppm).
    /// </summary>
    public class PopplerPdfPrint : IPdfPrint
    {
        public int GetNumberOfPages(string path)
        {
            // pdfinfo prints one "Key: value" line per property, and the first line starting with
            // Pages: decides. For example, "Pages:          12" trims to "12" and returns 12.
            foreach (string line in Run("pdfinfo", Quote(path)).Split('\n'))
            {
                if (line.StartsWith("Pages:"))
                    return int.Parse(line.Substring("Pages:".Length).Trim());
            }
            throw new InvalidDataException("pdfinfo gave no page count for " + path);
        }

        public Bitmap GetBitmapFromPdfPage(string path, int pageNum, int dpiX, int dpiY)
        {
            // A fresh GUID in the prefix stops two renders from writing to the same temporary
            // file.
            string prefix = Path.Combine(Path.GetTempPath(), "belreto-page-" + Guid.NewGuid().ToString("N"));
            // With -f and -l both set to pageNum, only that page is rendered, and -singlefile
            // makes pdftoppm write prefix.png with no page suffix, which is the name read back
            // below.
            Run("pdftoppm", "-f " + pageNum + " -l " + pageNum + " -rx " + dpiX + " -ry " + dpiY + " -png -singlefile " + Quote(path) + " " + Quote(prefix));
            string file = prefix + ".png";
            try
            {
                // Copying into a new Bitmap lets the loaded Image be disposed, which releases the
                // file that Image.FromFile keeps open, before the finally block deletes it.
                using (Image page = Image.FromFile(file))
                    return new Bitmap(page);
            }
            finally
            {
                File.Delete(file);
            }
        }

        private static string Quote(string text)
        {
            return "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        private static string Run(string program, string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo(program, arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException(program + " failed: " + error.Trim());
                return output;
            }
        }
    }
}
