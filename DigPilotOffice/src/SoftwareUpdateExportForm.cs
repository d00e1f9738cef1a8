using System;
using ProgressbarHelper = DigPilotIOMethods.ProgressbarHelper;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Threading;
using System.Windows.Forms;
using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotIOMethods;
using DigPilotIOMethods.ProgressbarHelper;
using DigPilotLanguage.Properties;

/// <summary>
/// Download page for the office installation file. The back button leads to the tools menu.
/// </summary>
public sealed class SoftwareUpdateExportForm : ExportSingleFileStandardForm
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
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoftwareUpdateFilesForm));
		this.SuspendLayout();
		// 
		// DigPilotStandardForm
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(1325, 741);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		this.Name = "UserGuideExportForm";
		this.ShowIcon = false;
		this.Text = "UserGuideExportForm";
		this.ResumeLayout(false);

	}

	#endregion

	/// <summary>
	/// Initializes a new instance of the SoftwareUpdateExportForm class.
	/// </summary>
	public SoftwareUpdateExportForm( UserClass userClass,
			   DorneLiaStandardForm mainMenuForm,
			   ObsaLin.Controls.Forms.FormSizeAndLocationInformation formSizeAndLocation )
		: base( userClass, mainMenuForm, formSizeAndLocation )
	{
		this.Text = WordsDP.FormNames_SoftwareUpdate;
		buttonDPBack.Click += new EventHandler( buttonDPBack_Click );
		buttonDPExport.Click += new EventHandler( buttonDPDownload_Click );

		labelDPMessage.Text = WordsDP.DownloadDigPilotOfficeInstallationFile;
	}

	#region ThreadPoolDownLoadFile
	/// <summary>
	/// Runs on a pool thread. It reads the folder from the dialog after the dialog has closed. A
	/// SqlException or any other error is shown and reported as Failed.
	/// </summary>
	private void ExportFile_ThreadPool( object o )
	{
		ProgressbarHelper.ProgressWatcher pw = ( ProgressbarHelper.ProgressWatcher )o;

		try
		{
			SoftwareUpdateOperationsDigPilotOffice.ExportInstallationFile( folderBrowserDialog.SelectedPath,
																		   InstallationFileType.DigPilotOffice,
																		   pw );

			pw.OnOperationFinished( new OperationFinishedEventArgs( OperationFinishedEventArgs.ResultEnum.Success ) );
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

	#region buttonDPDownload_Click
	private void buttonDPDownload_Click( object sender, EventArgs e )
	{
		// OK and Yes start the download; any other result does nothing.
		switch( folderBrowserDialog.ShowDialog() )
		{
			case DialogResult.OK:
			case DialogResult.Yes:

				SQLWaitMessageBoxDP wait = new SQLWaitMessageBoxDP( message: WordsDP.Downloading );
				// The worker is queued before the modal wait box is shown, and it reports its
				// result through the box's watcher.
				ThreadPool.QueueUserWorkItem( new WaitCallback( ExportFile_ThreadPool ), wait.ProgressWatcher );
				wait.ShowDialog();
				break;

			default:
				break;
		}
	}
	#endregion

	#region buttonDPBack_Click
	private void buttonDPBack_Click( object sender, EventArgs e )
	{

		ToGoWhenBackButtonPressed();

		this.Close();

	}
	#endregion

	#region ToGoWhenBackButtonPressed
	public override void ToGoWhenBackButtonPressed()
	{
		ToolsMenuForm softwareUpdateAdministratorWindow = new ToolsMenuForm( this.UserClass, this.MainMenuForm, this.GetPositionAndSize() );
		softwareUpdateAdministratorWindow.Visible = true;
		softwareUpdateAdministratorWindow.Activate();
	}
	#endregion

	/// <summary>
	/// Closing with the window's close box navigates back, the same as the back button.
	/// </summary>
	public override void OnCrossPressed( FormClosingEventArgs e )
	{
		ToGoWhenBackButtonPressed();
	}

}
