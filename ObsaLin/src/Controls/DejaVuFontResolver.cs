using System.IO;
using PdfSharp.Fonts;

namespace ObsaLin.Controls
{
    /// <summary>
    /// Font resolver that PDFsharp asks when the platform has no font of the requested family, as
    /// on Linux: every family is written in DejaVu Sans from the Debian package fonts-dejavu-core.
    /// </summary>
    internal class DejaVuFontResolver : IFontResolver
    {
        private const string FontFolder = "/usr/share/fonts/truetype/dejavu";

        /// <summary>
        /// The package holds the regular and the bold face; italic is slanted by PDFsharp.
        /// </summary>
        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            return new FontResolverInfo(isBold ? "DejaVuSans-Bold" : "DejaVuSans", false, isItalic);
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(Path.Combine(FontFolder, faceName + ".ttf"));
        }
    }
}
