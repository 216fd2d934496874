namespace BelreTo.Consts
{
    /// <summary>
    /// Names and captions used by TwImagePageView.
    /// </summary>
    public static class Consts
    {
        // Compared with lower-cased file names.
        public const string PdfExtension = ".pdf";

        // Joins a PDF's path and a zero-based page index into one name, path first.
        public const string ImgInPdfNameSeperator = "|page|";

        // Starts the name of every image box.
        public const string ImageBoxPrefix = "imageBox_";

        public const string AddImageText = "Add selected";
        public const string ImageConfirmButtonText = "Select all";
        public const string ImageCancelButtonText = "Clear selection";
        public const string ImageRotateLeftText = "Delete selected";
        public const string ImageRotateRightText = "Delete all";
        public const string ImageFileNullExceptionMsg = "Image could not be loaded: ";
    }
}
