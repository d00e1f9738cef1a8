using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace JalvaVel
{
  /// <summary>
  /// Contains Logos and Icons as Bitmap for ZalriVia
  /// </summary>
  public static class ZalriViaPictures
  {

    /// <summary>
    /// Returns the Bitmap for the ZalriVia demonstration Software Logo
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap ZalriViaDemonstrationLogo()
    {
      // This class holds no state of its own. Each method only forwards to the member of Pictures
      // with the same name and returns its result unchanged, so nothing here changes the Bitmap
      // and nothing here depends on call order. There is no try or catch here, so any exception
      // thrown while Pictures produces a picture reaches the caller as it is.
      return Pictures.ZalriViaDemonstrationLogo();
    }

    /// <summary>
    /// Returns the Bitmap for an Error
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Error()
    {
      return Pictures.Error();
    }

    /// <summary>
    /// Returns the Bitmap for the Coordinate Control
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap CoordinateControl()
    {
      return Pictures.CoordinateControl();
    }

    /// <summary>
    /// Returns the Bitmap for Debug
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Debug()
    {
      // Inside this class the name Debug binds to this method, not to the System.Diagnostics.Debug
      // class that the using directive brings in. Any tracing added to this class therefore has to
      // write System.Diagnostics.Debug in full, or the call will not resolve to the diagnostics
      // class.
      return Pictures.Debug();
    }

    /// <summary>
    /// Returns the Bitmap for the ZalriVia office installation software Logo
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap ZalriViaOfficeLogo()
    {
      return Pictures.ZalriViaOfficeLogo();
    }

    /// <summary>
    /// Returns the Bitmap for the Machine Control Software Logo
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap MachineControlLogo()
    {
      return Pictures.MachineControlLogo();
    }

    /// <summary>
    /// Returns the Bitmap for the ZalriVia Software main Logo
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap ZalriViaBigLogo()
    {
      return Pictures.ZalriViaBigLogo();
    }

    /// <summary>
    /// Returns the Bitmap for Backups
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Backups()
    {
      return Pictures.Backups();
    }

    /// <summary>
    /// Returns the Bitmap for the Localisation
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Localisation()
    {
      return Pictures.Localisation();
    }

    /// <summary>
    /// Returns the Bitmap for the Dealers
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Dealers()
    {
      return Pictures.Dealers();
    }

    /// <summary>
    /// Returns the Bitmap for the Administrator registration page
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Administrator()
    {
      // This is the picture for the administrator registration page. User management uses Users,
      // and the general access page uses Access.
      return Pictures.Administrator();
    }

    /// <summary>
    /// Returns the Bitmap for the Translation kits management / About Software / ZalriVia Hardware
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Kits()
    {
      // One picture serves three pages: translation kits management, About Software and ZalriVia
      // Hardware. Changing what Kits returns changes all three at once, so a page that needs its
      // own picture should get a new method rather than a change here.
      return Pictures.Kits();
    }

    /// <summary>
    /// Returns the Bitmap for the main Setup page
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Setup()
    {
      return Pictures.Setup();
    }

    /// <summary>
    /// Returns the Bitmap for the Translations management
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Translations()
    {
      return Pictures.Translations();
    }

    /// <summary>
    /// Returns the Bitmap for the Cancel action
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Cancel()
    {
      return Pictures.Cancel();
    }

    /// <summary>
    /// Returns the Bitmap for the Licenses checks
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Licenses()
    {
      // Licenses is the picture for licence checks. Licence registration uses Chip instead, so the
      // two licence pages show different pictures, and swapping the calls swaps what each page
      // shows.
      return Pictures.Licenses();
    }

    /// <summary>
    /// Returns the Bitmap for the Manuals
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Manuals()
    {
      return Pictures.Manuals();
    }

    /// <summary>
    /// Returns the Bitmap for the Preferences
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Preferences()
    {
      return Pictures.Preferences();
    }

    /// <summary>
    /// Returns the Bitmap for all messages
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Messages()
    {
      // Messages covers all messages as a whole. Message, NewMessage, UnreadMessage and Reply are
      // separate pictures for one message and its states, so a caller picks the state by choosing
      // the method.
      return Pictures.Messages();
    }

    /// <summary>
    /// Returns the Bitmap for news
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap News()
    {
      // News is a separate picture from the Messages family. Pages that show news next to messages
      // rely on the two being different.
      return Pictures.News();
    }

    /// <summary>
    /// Returns the Bitmap for a new message
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap NewMessage()
    {
      return Pictures.NewMessage();
    }

    /// <summary>
    /// Returns the Bitmap for information
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Info()
    {
      return Pictures.Info();
    }

    /// <summary>
    /// Returns the Bitmap for the Close action
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Close()
    {
      return Pictures.Close();
    }

    /// <summary>
    /// Returns the Bitmap for the Check action
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Check()
    {
      return Pictures.Check();
    }

    /// <summary>
    /// Returns the Bitmap for the Search action
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Search()
    {
      return Pictures.Search();
    }

    /// <summary>
    /// Returns the Bitmap for the Left Arrow
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap ArrowLeft()
    {
      return Pictures.ArrowLeft();
    }

    /// <summary>
    /// Returns the Bitmap for the Right Arrow
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap ArrowRight()
    {
      return Pictures.ArrowRight();
    }

    /// <summary>
    /// Returns the Bitmap for the Access page
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Access()
    {
      return Pictures.Access();
    }

    /// <summary>
    /// Returns the Bitmap for the Site Plan
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap SitePlan()
    {
      // SitePlan is for the plan of a site, and Sites is for administering the list of sites. The
      // two are not interchangeable.
      return Pictures.SitePlan();
    }

    /// <summary>
    /// Returns the Bitmap for administration of Sites
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Sites()
    {
      return Pictures.Sites();
    }

    /// <summary>
    /// Returns the Bitmap for Details
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Details()
    {
      // Details and Edit are separate pictures for viewing and for changing an object. A page that
      // offers both relies on them looking different.
      return Pictures.Details();
    }

    /// <summary>
    /// Returns the Bitmap for Editing
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Edit()
    {
      return Pictures.Edit();
    }

    /// <summary>
    /// Returns the Bitmap for deleting an object
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Delete()
    {
      return Pictures.Delete();
    }

    /// <summary>
    /// Returns the Bitmap for a comment added to an object
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Comment()
    {
      return Pictures.Comment();
    }

    /// <summary>
    /// Returns the Bitmap for exporting data
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Export()
    {
      return Pictures.Export();
    }

    /// <summary>
    /// Returns the Bitmap for importing data
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Import()
    {
      return Pictures.Import();
    }

    /// <summary>
    /// Returns the Bitmap for documentations
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Documentation()
    {
      return Pictures.Documentation();
    }

    /// <summary>
    /// Returns the Bitmap for software upgrades
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Software()
    {
      return Pictures.Software();
    }

    /// <summary>
    /// Returns the Bitmap for License registration
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Chip()
    {
      // The name does not say so, but this is the picture for licence registration. It is kept
      // apart from Licenses, which covers licence checks.
      return Pictures.Chip();
    }

    /// <summary>
    /// Returns the Bitmap for Save
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Save()
    {
      return Pictures.Save();
    }

    /// <summary>
    /// Returns the Bitmap for Companies
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Companies()
    {
      return Pictures.Companies();
    }

    /// <summary>
    /// Returns the Bitmap of Users management
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Users()
    {
      return Pictures.Users();
    }

    /// <summary>
    /// Returns the Bitmap for Adding
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Add()
    {
      return Pictures.Add();
    }

    /// <summary>
    /// Returns the Bitmap for UpOneLevel
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap UpOneLevel()
    {
      return Pictures.UpOneLevel();
    }

    /// <summary>
    /// Returns the Bitmap for running a benchmark
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Benchmark()
    {
      return Pictures.Benchmark();
    }

    /// <summary>
    /// Returns the Bitmap for a message
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Message()
    {
      return Pictures.Message();
    }

    /// <summary>
    /// Returns the Bitmap for an unread message
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap UnreadMessage()
    {
      return Pictures.UnreadMessage();
    }

    /// <summary>
    /// Returns the Bitmap for a reply
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Reply()
    {
      return Pictures.Reply();
    }

    /// <summary>
    /// Returns the Bitmap for folders
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Folder()
    {
      return Pictures.Folder();
    }

    /// <summary>
    /// Returns the Bitmap for Reports
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Report()
    {
      return Pictures.Report();
    }

    /// <summary>
    /// Returns the Bitmap for sending
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Send()
    {
      return Pictures.Send();
    }

    /// <summary>
    /// Returns the Bitmap for the navigation computer
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap NavigationComputer()
    {
      return Pictures.NavigationComputer();
    }
    
    /// <summary>
    /// Returns the Bitmap for the printer page
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Printer()
    {
      return Pictures.Printer();
    }

    /// <summary>
    /// Returns the Bitmap for inventory
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Inventory()
    {
      return Pictures.Inventory();
    }

    /// <summary>
    /// Returns the Bitmap for hardware setup
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap HardwareSetup()
    {
      return Pictures.HardwareSetup();
    }

    /// <summary>
    /// Returns the Bitmap for correction log
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap CorrectionLog()
    {
      return Pictures.CorrectionLog();
    }

    /// <summary>
    /// Returns the Bitmap for attachments
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Attachment()
    {
      return Pictures.Attachment();
    }

    /// <summary>
    /// Returns the Bitmap for reading
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Read()
    {
      return Pictures.Read();
    }

    /// <summary>
    /// Returns the Bitmap for features list
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Features()
    {
      return Pictures.Features();
    }

    /// <summary>
    /// Returns the Bitmap for sensors settings
    /// </summary>
    /// <returns>The Bitmap object</returns>
    public static Bitmap Sensors()
    {
      return Pictures.Sensors();
    }



  }


}
