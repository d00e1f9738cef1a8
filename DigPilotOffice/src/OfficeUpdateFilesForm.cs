/*
 * Manages the office software update files kept in the database: it lists them, deletes the
 * selected ones after a confirmation, and adds every file under a chosen folder. When adding, each
 * file is described by name, full path, path relative to the folder and file version. One file is
 * flagged as the main file, and its version is copied to every entry. An existence check then
 * decides for each file whether it is inserted or updated, with a prompt about overwriting. After
 * each change the list is cleared and reloaded; database errors go to DatabaseExceptionHandling.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;
using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotIOMethods;
using DigPilotLanguage.Properties;
using DigPilotStringMethods;

public sealed class OfficeUpdateFilesForm : DorneLiaStandardForm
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
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OfficeUpdateFilesForm));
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

	#region Controls
	ListViewDP listViewDP;

	ButtonDP buttonDPAdd;
	ButtonDP buttonDPBack;
	ButtonDP buttonDPDelete;
	#endregion

	#region Private fields
	/// <summary>
	/// One instance is kept for the form's lifetime, so the last chosen folder is remembered
	/// between Add clicks.
	/// </summary>
	private FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
	#endregion

	#region Constructors
	/// <summary>
	/// Initializes a new instance of the OfficeUpdateFilesForm class.
	/// </summary>
	public OfficeUpdateFilesForm( UserClass userClass,
		DorneLiaStandardForm mainMenuForm,
		FormSizeAndLocationInformation formSizeAndLocation )
		: base( userClass, mainMenuForm, formSizeAndLocation )
	{
		this.Text = StringDecoder.GetString( 65833903 );

		// Multiselect on, so Delete can remove several files at once.
		listViewDP = new ListViewDP( this, true );

		buttonDPAdd = Buttons.GetAddButton( this );
		buttonDPAdd.Click += new EventHandler( buttonDPAdd_Click );

		buttonDPBack = Buttons.GetBackButton( this );
		buttonDPBack.Click += new EventHandler( buttonDPBack_Click );

		buttonDPDelete = Buttons.GetDeleteButton( this );
		buttonDPDelete.Click += new EventHandler( buttonDPDelete_Click );

		FillListView();
	}
	#endregion

	#region FillListView
	private void FillListView()
	{
		try
		{
			FileStruct[] fileStructArray = new FileStruct[0];
			// The array is filled through the ref argument; an SqlException leaves the list as it
			// was before this call.
			SoftwareUpdateOperationsDigPilotOffice.GetAllSoftwareUpdateDigPilotOfficeFiles( ref fileStructArray );
			listViewDP.AddItems( fileStructArray );
		}
		catch( SqlException ex )
		{
			DatabaseExceptionHandling.HandleSqlException( ex );
		}
	}
	#endregion

	#region buttonDPDelete_Click
	private void buttonDPDelete_Click( object sender, EventArgs e )
	{
		try
		{
			// With nothing selected, no prompt appears and nothing is deleted.
			if( listViewDP.SelectedIndices.Count > 0 )
			{
				MessageBoxDP messageBoxDP = new MessageBoxDP( WordsDP.AreYouSureYouWantToDelete + StringDecoder.GetString( 65832968 ), MessageBoxDP.MessageBoxDPButtons.YesNo );
				if( messageBoxDP.ShowDialog() == DialogResult.Yes )
				{
					foreach( FileStruct fileStruct in listViewDP.GetSelectedFiles() )
					{
						SoftwareUpdateOperationsDigPilotOffice.DeleteFile( fileStruct );
					}

					// The list is cleared before reloading so entries are not listed twice.
					listViewDP.Items.Clear();
					FillListView();
				}
			}
		}
		catch( SqlException ex )
		{
			DatabaseExceptionHandling.HandleSqlException( ex );
		}
	}
	#endregion

	#region buttonDPAdd_Click
	private void buttonDPAdd_Click( object sender, EventArgs e )
	{
		switch( folderBrowserDialog.ShowDialog() )
		{
			case DialogResult.OK:
			case DialogResult.Yes:
				try
				{
					string selectedPath = folderBrowserDialog.SelectedPath;
					// Collects files in the chosen folder and all its subfolders.
					string[] filesPathArray = FileMethods.GetFilesInDirectoryAndSubDirectories( selectedPath );
					FileStruct[] fileStructArray = new FileStruct[filesPathArray.Length];
					Version versionNumberMainFile = new Version();

					for( int i = 0; i < fileStructArray.Length; i++ )
					{
						fileStructArray[i].Name = Path.GetFileName( filesPathArray[i] );
						fileStructArray[i].FullPath = filesPathArray[i];
						// Removes every occurrence of the folder path, so the folder path plus a
						// file path ending in a file name becomes that file name preceded by a
						// separator.
						fileStructArray[i].LocalPathWithFileName = filesPathArray[i].Replace( selectedPath, string.Empty );
						fileStructArray[i].VersionNumber = StringDP.GetFileVersion( filesPathArray[i] );

						// Matches the lowercased name to a fixed name; if several files match, the
						// last one's version wins.
						if( fileStructArray[i].Name.ToLower() == StringDecoder.GetString( 65833873 ) )
						{
							fileStructArray[i].MainFile = true;
							// If no file matches, every entry gets new Version(), that is 0.0.
							versionNumberMainFile = fileStructArray[i].VersionNumber;
						}
						else
						{
							fileStructArray[i].MainFile = false;
						}
					}

					for( int i = 0; i < fileStructArray.Length; i++ )
					{
						fileStructArray[i].VersionNumberMainFile = versionNumberMainFile;
					}

					bool[] fileExistsArray = new bool[filesPathArray.Length];
					// The existence flags line up with fileStructArray by index.
					SoftwareUpdateOperationsDigPilotOffice.DoesFilesExistDigPilotOffice( fileStructArray, ref fileExistsArray );

					for( int i = 0; i < fileStructArray.Length; i++ )
					{
						// Files for which FilterFileForDatabase returns true are skipped entirely.
						if( !FileMethods.FilterFileForDatabase( fileStructArray[i] ) )
						{
							if( fileExistsArray[i] )
							{
								MessageBoxDP messageBoxDP = new MessageBoxDP( StringDecoder.GetString( 65833050 ) + fileStructArray[i].Name + StringDecoder.GetString( 65832968 ), MessageBoxDP.MessageBoxDPButtons.YesNoCancel );
								bool overwrite = false;
								// Only Yes sets overwrite; No and Cancel both still call the
								// update with false.
								if( messageBoxDP.ShowDialog() == DialogResult.Yes )
								{
									overwrite = true;
								}

								SoftwareUpdateOperationsDigPilotOffice.UpdateSoftwareUpdateDigPilotOfficeFiles( fileStructArray[i], overwrite );
							}
							else
							{
								SoftwareUpdateOperationsDigPilotOffice.InsertSoftwareUpdateDigPilotOfficeFiles( fileStructArray[i] );
							}
						}
					}

					// An SqlException from any file jumps to the handler below, and files after it
					// are not sent.
					listViewDP.Items.Clear();
					FillListView();
				}
				catch( SqlException ex )
				{
					DatabaseExceptionHandling.HandleSqlException( ex );
				}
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
		// Back and the window cross both lead to the software update menu.
		SoftwareUpdateMenuForm softwareUpdateMenuForm = new SoftwareUpdateMenuForm( this.UserClass, this.MainMenuForm, this.GetPositionAndSize() );
		softwareUpdateMenuForm.Visible = true;
		softwareUpdateMenuForm.Activate();
	}
	#endregion

	public override void OnCrossPressed( FormClosingEventArgs e )
	{
		ToGoWhenBackButtonPressed();
	}
}
