/*
 * Lists the correction logs the user's company may access, and lets the user open one in a detail
 * window, export one to a chosen folder, search for others or go back to the cloud menu. The list
 * is filled from the database when the form is built; a search replaces its items with the search
 * result. Export shares the chosen log and folder with a thread-pool worker through two fields
 * that are set before the work is queued. That worker reports Success or Failed to the wait box's
 * ProgressWatcher. Moving to another window always opens the next form first and then closes this
 * one.
 */
using System;
using ProgressbarHelper = DigPilotIOMethods.ProgressbarHelper;
using System.Windows.Forms;
using DigPilot.GnssPositioning;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotIOMethods;
using DigPilotLanguage.Properties;
using DigPilotStringMethods;
using System.ComponentModel;
using ClassDefinitions;
using System.Threading;
using System.Data.SqlClient;

using DigPilot.DatabaseOperationsDigPilotCloud;

#region Details
public sealed class CorrectionLogListForm : DorneLiaStandardForm
{
	#region Designer
	private System.ComponentModel.IContainer components = null;

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
	protected override void Dispose( bool disposing )
	{
		if( disposing && ( components != null ) )
		{
			components.Dispose();
		}
		base.Dispose( disposing );
	}

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CorrectionLogListForm));
		this.SuspendLayout();
		// 
		// DigPilotStandardForm
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(1325, 741);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		this.Name = "FirmwareUpgradeManagementOverviewWindow";
		this.ShowIcon = false;
		this.Text = "FirmwareUpgradeManagementOverviewWindow";
		this.ResumeLayout(false);

	}

	#endregion

	#region Controls
	/// <summary>
	/// Built with multiselect off, so SelectedIndices holds at most one entry.
	/// </summary>
	ListViewDP listViewDP;
	
	ButtonDP buttonDPBack;
	ButtonDP buttonDPExport;
	ButtonDP buttonDPSearch;
	ButtonDP buttonDPDetails;

	/// <summary>
	/// Set on the UI thread in the export click and read by ExportFile_ThreadPool; the details
	/// handler uses its own local of the same name instead.
	/// </summary>
	CorrectionLogClass correctionLogClass;
	/// <summary>
	/// Like correctionLogClass, written before the export work is queued so the pool thread finds
	/// it set.
	/// </summary>
	string folderToExportTo;

	#endregion

	#region Private fields
#pragma warning disable IDE1006 // Naming Styles
	/// <summary>
	/// Keeps the full list loaded at construction; a search changes only the list view's items, not
	/// this array.
	/// </summary>
	private CorrectionLogClass[] allCorrectionLogClassesArray;
	/// <summary>
	/// The export click replaces this instance each time, so a folder chosen earlier is not
	/// preselected.
	/// </summary>
	private FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
#pragma warning restore IDE1006 // Naming Styles
	#endregion

	#region Constructors
	/// <summary>
	/// Initializes a new instance of the CorrectionLogListForm class.
	/// </summary>
	public CorrectionLogListForm(UserClass userClass,
		DorneLiaStandardForm mainMenuForm,
		FormSizeAndLocationInformation formSizeAndLocation)
		: base( userClass, mainMenuForm, formSizeAndLocation )
	{

		listViewDP = new ListViewDP( this, multiselect: false );

		buttonDPBack = Buttons.GetBackButton( this );
		buttonDPBack.Click += new EventHandler( buttonDPBack_Click );

		buttonDPExport = Buttons.GetExportButton( this );
		buttonDPExport.Click += new EventHandler( buttonDPExport_Click );
		buttonDPSearch = Buttons.GetSearchButton( this );
		buttonDPSearch.Click += new EventHandler( buttonDPSearch_Click );

		buttonDPDetails = Buttons.GetDetailsButton( this );
		// Placed relative to the Export button, so Export has to be created before this line.
		buttonDPDetails.Location = LocationAndSizeMethods.GetLocationLeftOfControl( buttonDPExport );
		buttonDPDetails.Click += new EventHandler( buttonDPDetails_Click );

		// Runs the database query in the constructor, before the window is shown, and sets the
		// Export button's state.
		FillListView();

		listViewDP.DoubleClick += new EventHandler( listViewDP_DoubleClick );

	}
	#endregion

	#region Double click DoubleClick
	private void listViewDP_DoubleClick( object sender, EventArgs e )
	{
		// Double-click goes through the same selection check as the Details button.
		buttonDPDetails_Click( this, new EventArgs() );
	}
	#endregion

	#region Details
	private void buttonDPDetails_Click( object sender, EventArgs e )
	{
		// Opens the selected item. With multiSelect off it is the only one; with none selected
		// the click does nothing, as for export.
		if( listViewDP.SelectedIndices.Count != 1 )
		{
			return;
		}
		// The cast relies on each list item's Tag holding the CorrectionLogClass it was built
		// from.
		CorrectionLogClass correctionLogClass = (CorrectionLogClass)listViewDP.Items[listViewDP.SelectedIndices[0]].Tag;

		// Downloads on the UI thread with a ProgressWatcher that no dialog shows, so the window
		// waits until the call returns; the file travels to the detail form on the object.
		correctionLogClass.PhysicalFile = SiteOperations.GetCorrectionLog( correctionLogClass, new ProgressbarHelper.ProgressWatcher() );

		CorrectionLogDetailForm correctionLogDetailsWindow = new CorrectionLogDetailForm( this.UserClass, this.MainMenuForm, this.GetPositionAndSize(), correctionLogClass );
		correctionLogDetailsWindow.Visible = true;
		correctionLogDetailsWindow.Activate();

		// The detail window replaces this one rather than stacking on it.
		this.Close();


	}
	#endregion

	#region Enable/Disable detailsbutton
	private void UpdateExportButtonState()
	{
		// Looks only at the item count, not the selection; the export click checks the selection
		// itself.
		if( listViewDP.Items.Count < 1 )
		{
			buttonDPExport.Enabled = false;
		}
		else
		{
			buttonDPExport.Enabled = true;
		}

	}
	#endregion

	#region ButtonExport
	private void buttonDPExport_Click( object sender, EventArgs e )
	{
		// Anything other than exactly one selected item makes the click do nothing.
		if( listViewDP.SelectedIndices.Count == 1 )
		{

			folderBrowserDialog = new FolderBrowserDialog();

			folderBrowserDialog.Description = WordsDP.ChooseFolderToExportTo;

			DialogResult result = folderBrowserDialog.ShowDialog();
			// Only OK or Yes continue; any other dialog result ends the click.
			if( result != DialogResult.OK && result != DialogResult.Yes )
			{
				// Cancel has been clicked...
				return;
			}

			folderToExportTo = folderBrowserDialog.SelectedPath;


			correctionLogClass = (CorrectionLogClass)listViewDP.Items[listViewDP.SelectedIndices[0]].Tag;


			SQLWaitMessageBoxDP wait = new SQLWaitMessageBoxDP( message: WordsDP.Downloading );

			// The work is queued before ShowDialog. The modal wait box keeps the UI thread pumping
			// messages, which lets the worker's Invoke run while this handler is blocked.
			ThreadPool.QueueUserWorkItem( new WaitCallback( ExportFile_ThreadPool ), wait.ProgressWatcher );

			wait.ShowDialog();
		}
	}
	#endregion

	#region ButtonSearch
	private void buttonDPSearch_Click( object sender, EventArgs e )
	{
		CorrectionLogSearchForm searchCorrectionLogsWindow = new CorrectionLogSearchForm( this.UserClass, this.MainMenuForm, this.GetPositionAndSize() );
		var result = searchCorrectionLogsWindow.ShowDialog();
		// Any result other than OK leaves the current list untouched.
		if( result != DialogResult.OK )
		{
			return;
		}

		listViewDP.Items.Clear();//Empty the listview

		listViewDP.AddItems( searchCorrectionLogsWindow.CorrectionLogs );//and add it with the search result

	}
	#endregion

	#region Threadpool
	/// <summary>
	/// Runs on a thread-pool thread. A SqlException or any other error is shown and reported as
	/// Failed.
	/// </summary>
	private void ExportFile_ThreadPool( object o )
	{
		// The state argument is the wait box's ProgressWatcher passed in by QueueUserWorkItem.
		ProgressbarHelper.ProgressWatcher pw = (ProgressbarHelper.ProgressWatcher)o;

		try
		{
			SiteOperations.ExportCorrectionLog( folderToExportTo, correctionLogClass, pw );

			// Success is reported only when the export returns without throwing.
			pw.OnOperationFinished( new ProgressbarHelper.OperationFinishedEventArgs( ProgressbarHelper.OperationFinishedEventArgs.ResultEnum.Success ) );

		}
		catch( SqlException ex )
		{
			DatabaseExceptionHandling.HandleSqlException( ex );

			pw.OnOperationFinished( new ProgressbarHelper.OperationFinishedEventArgs( ProgressbarHelper.OperationFinishedEventArgs.ResultEnum.Failed ) );
		}
		catch( Exception ex )
		{
			// On the window's thread it opens above the wait box and takes the clicks.
			Invoke( new Action( () => new MessageBoxDP( ex.Message, MessageBoxDP.MessageBoxDPButtons.OK ).ShowDialog() ) );

			pw.OnOperationFinished( new ProgressbarHelper.OperationFinishedEventArgs( ProgressbarHelper.OperationFinishedEventArgs.ResultEnum.Failed ) );
		}
	}
	#endregion

	#region FillListView
	private void FillListView()
	{
		// Filtered by the logged-in user's company ID.
		allCorrectionLogClassesArray = SiteOperations.GetAllCorrectionLogsWhereCompanyHaveAccessRights( this.UserClass.CompanyID );

		listViewDP.AddItems( allCorrectionLogClassesArray );

		UpdateExportButtonState();
	}
	#endregion

	#region buttonDP_Click
	private void buttonDPBack_Click( object sender, EventArgs e )
	{
		ToGoWhenBackButtonPressed();
		this.Close();
	}
	#endregion

	#region ToGoWhenBackButtonPressed
	public override void ToGoWhenBackButtonPressed()
	{
		// The menu opens at this window's position and size.
		CloudMenuForm cloudMenuForm = new CloudMenuForm( this.UserClass, this.MainMenuForm, this.GetPositionAndSize() );
		cloudMenuForm.Visible = true;
		cloudMenuForm.Activate();
	}
	#endregion



	/// <summary>
	/// Closing with the window's cross also opens the cloud menu, but does not call Close again.
	/// </summary>
	public override void OnCrossPressed( FormClosingEventArgs e )
	{
		ToGoWhenBackButtonPressed();
	}
}
#endregion
