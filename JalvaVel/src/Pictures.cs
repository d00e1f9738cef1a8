/*
 * Supplies the program's named pictures as bitmaps, visible only inside this assembly. Each of the
 * 60 named methods calls Blank, so each call returns a new, separate 64 by 64 Bitmap, and no two
 * callers share one object. No state is kept between calls, so the methods can be called in any
 * order and any number of times. Because every call allocates a fresh Bitmap, the caller owns what
 * it gets and is the one to dispose it.
 */
using System.Drawing;

namespace JalvaVel
{
  /// <summary>
  /// The picture resources behind ZalriViaPictures. The art is not part of this source, so every
  /// picture is a blank placeholder of the same size.
  /// </summary>
  internal static class Pictures
  {
    /// <summary>
    /// Side length in pixels for both width and height, so changing it resizes all 60 pictures at
    /// once. For example, 64 gives 64 × 64 = 4096 pixels, which at 4 bytes each in the default
    /// 32-bit ARGB format is 16384 bytes per call.
    /// </summary>
    private const int PlaceholderSize = 64;

    /// <summary>
    /// Returns a new blank placeholder Bitmap
    /// </summary>
    private static Bitmap Blank()
    {
      // The width and height constructor uses the default 32 bits per pixel ARGB format, and
      // nothing is drawn on the result.
      return new Bitmap(PlaceholderSize, PlaceholderSize);
    }

    /// <summary>
    /// This and every method below take no arguments and return Blank(), so two different names
    /// give bitmaps of equal size and format.
    /// </summary>
    internal static Bitmap Access() { return Blank(); }

    internal static Bitmap Add() { return Blank(); }

    internal static Bitmap Administrator() { return Blank(); }

    internal static Bitmap ArrowLeft() { return Blank(); }

    internal static Bitmap ArrowRight() { return Blank(); }

    internal static Bitmap Attachment() { return Blank(); }

    internal static Bitmap Backups() { return Blank(); }

    internal static Bitmap Benchmark() { return Blank(); }

    internal static Bitmap Cancel() { return Blank(); }

    internal static Bitmap Check() { return Blank(); }

    internal static Bitmap Chip() { return Blank(); }

    internal static Bitmap Close() { return Blank(); }

    internal static Bitmap Comment() { return Blank(); }

    internal static Bitmap Companies() { return Blank(); }

    internal static Bitmap CoordinateControl() { return Blank(); }

    internal static Bitmap CorrectionLog() { return Blank(); }

    internal static Bitmap Dealers() { return Blank(); }

    internal static Bitmap Debug() { return Blank(); }

    internal static Bitmap Delete() { return Blank(); }

    internal static Bitmap Details() { return Blank(); }

    internal static Bitmap Documentation() { return Blank(); }

    internal static Bitmap Edit() { return Blank(); }

    internal static Bitmap Error() { return Blank(); }

    internal static Bitmap Export() { return Blank(); }

    internal static Bitmap Features() { return Blank(); }

    internal static Bitmap Folder() { return Blank(); }

    internal static Bitmap HardwareSetup() { return Blank(); }

    internal static Bitmap Import() { return Blank(); }

    internal static Bitmap Info() { return Blank(); }

    internal static Bitmap Inventory() { return Blank(); }

    internal static Bitmap Kits() { return Blank(); }

    internal static Bitmap Licenses() { return Blank(); }

    internal static Bitmap Localisation() { return Blank(); }

    internal static Bitmap MachineControlLogo() { return Blank(); }

    internal static Bitmap Manuals() { return Blank(); }

    internal static Bitmap Message() { return Blank(); }

    internal static Bitmap Messages() { return Blank(); }

    internal static Bitmap NavigationComputer() { return Blank(); }

    internal static Bitmap NewMessage() { return Blank(); }

    internal static Bitmap News() { return Blank(); }

    internal static Bitmap Preferences() { return Blank(); }

    internal static Bitmap Printer() { return Blank(); }

    internal static Bitmap Read() { return Blank(); }

    internal static Bitmap Reply() { return Blank(); }

    internal static Bitmap Report() { return Blank(); }

    internal static Bitmap Save() { return Blank(); }

    internal static Bitmap Search() { return Blank(); }

    internal static Bitmap Send() { return Blank(); }

    internal static Bitmap Sensors() { return Blank(); }

    internal static Bitmap Setup() { return Blank(); }

    internal static Bitmap SitePlan() { return Blank(); }

    internal static Bitmap Sites() { return Blank(); }

    internal static Bitmap Software() { return Blank(); }

    internal static Bitmap Translations() { return Blank(); }

    internal static Bitmap UnreadMessage() { return Blank(); }

    internal static Bitmap UpOneLevel() { return Blank(); }

    internal static Bitmap Users() { return Blank(); }

    internal static Bitmap ZalriViaBigLogo() { return Blank(); }

    internal static Bitmap ZalriViaDemonstrationLogo() { return Blank(); }

    /// <summary>
    /// Like the other logo methods, this one builds a new bitmap on each call, so showing it three
    /// times means holding three separate bitmaps.
    /// </summary>
    internal static Bitmap ZalriViaOfficeLogo() { return Blank(); }
  }
}
