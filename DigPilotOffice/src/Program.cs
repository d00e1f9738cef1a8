using System;
using System.Windows.Forms;

internal static class Program
{
	/// <summary>
	/// The main entry point for the application.
	/// </summary>
	[STAThread]
	private static void Main()
	{
		// Both settings must be made before the first window is created, so they come before
		// MainForm.
		Application.EnableVisualStyles();
		Application.SetCompatibleTextRenderingDefault( false );
		Application.Run( new MainForm() );
	}
}
