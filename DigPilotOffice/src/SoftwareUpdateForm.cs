/*
 * Lets a user pick a folder that holds a built update. If the MSI found there is newer than the
 * version recorded in the database, the handler uploads that version number with the setup exe's
 * path. The Add button starts this in btnSaveNewArticles_Click, and both Back and the window close
 * button return to the software update menu through ToGoWhenBackButtonPressed.
 */
using System;
using System.Windows.Forms;
using ObsaLin.Controls;
using System.IO;
using DigPilotIOMethods;
using DigPilot.DatabaseOperationsDigPilotCloud;
using DigPilotStringMethods;
using ObsaLin.Controls.Forms;
using System.Data.SqlClient;
using DigPilot.Global;
using ClassDefinitions;

//The class itself
public sealed class SoftwareUpdateForm : DorneLiaStandardForm
{

	//Declaration of objects
	//--------------------------------------------------
	private FolderBrowserDialog fbUpdateFolder = new FolderBrowserDialog();
	private ButtonDP btnSaveNewArticles, btnBack;

	private System.ComponentModel.IContainer components = null;
	//--------------------------------------------------

	//Constructors
	public SoftwareUpdateForm(UserClass Us, DorneLiaStandardForm MenuForm, FormSizeAndLocationInformation PaS)
		:base(Us, MenuForm, PaS)
	{
		this.Text = "Upload DigPilot.Office update";
		btnSaveNewArticles = Buttons.GetAddButton(this);
		btnSaveNewArticles.Click += new EventHandler(btnSaveNewArticles_Click);
		
		btnBack = Buttons.GetBackButton(this);
		btnBack.Click += new EventHandler(btnBack_Click);
	}


	/// <summary>
	/// The database version is read before the folder dialog opens. The chosen folder and its
	/// subfolders must contain both the MSI, which supplies the version, and the setup exe, whose
	/// path is what gets uploaded.
	/// </summary>
	private void btnSaveNewArticles_Click(object sender, EventArgs e)
	{
		Version DigPilotOfficeMSIVersionInDatabase;
		try
		{
			// If reading the stored version fails, the error is reported and the user is never
			// asked for a folder.
			SoftwareUpdateOperationsDigPilotOffice.GetVersionNumbersDigPilotOfficeUpdateMSI(out DigPilotOfficeMSIVersionInDatabase);
		}
		catch (SqlException ex)
		{
			DatabaseExceptionHandling.HandleSqlException(ex);
			return;
		}
		switch (fbUpdateFolder.ShowDialog())
		{
			// Yes is handled like OK; any other result, such as Cancel, does nothing.
			case DialogResult.Yes:
			case DialogResult.OK:
				try
				{
					string UpdateFolderPath = fbUpdateFolder.SelectedPath;

					string[] FilesPlusDirectories;

					FilesPlusDirectories = FileMethods.GetFilesInDirectoryAndSubDirectories(UpdateFolderPath);

					Version DigPilotNewestMSIVersionOnComputer = new Version();

					string SetupExeFilePath = "";

					bool DigPilotOfficeMSIFileIsPresent = false, SetupExeFileIsPresent = false;
					// File names are lowercased before they are compared with the constants. If
					// several files match, the last one in the list wins, both for the MSI version
					// and for the setup path.
					for (int i = 0; i < FilesPlusDirectories.Length; i++)
					{
						if (Path.GetFileName(FilesPlusDirectories[i]).ToLower() == DigPilot.Global.Constants.NameOfMSIFile)
						{
							DigPilotNewestMSIVersionOnComputer = StringDP.GetFileVersion(FilesPlusDirectories[i]);
							DigPilotOfficeMSIFileIsPresent = true;
						}
						else if (Path.GetFileName(FilesPlusDirectories[i]).ToLower() == DigPilot.Global.Constants.SetupExeName)
						{
							SetupExeFilePath = FilesPlusDirectories[i];
							SetupExeFileIsPresent = true;
						}
					}

					// Both files must be found, or nothing is uploaded.
					if (SetupExeFileIsPresent && DigPilotOfficeMSIFileIsPresent != false)
					{
						if (DigPilotNewestMSIVersionOnComputer > DigPilotOfficeMSIVersionInDatabase)
						{
							SoftwareUpdateOperationsDigPilotOffice.UploadNewDigPilotOfficeMSIUpdate(DigPilotNewestMSIVersionOnComputer, SetupExeFilePath);
							MessageBoxDP ResultMessageBox = new MessageBoxDP(DigPilotNewestMSIVersionOnComputer.ToString() + " uploaded", MessageBoxDP.MessageBoxDPButtons.OK);
							ResultMessageBox.ShowDialog();
						}
						else
						{
							MessageBoxDP ResultMessageBox = new MessageBoxDP("Version to be Uploaded is not higher than the one in the database", MessageBoxDP.MessageBoxDPButtons.OK);
							ResultMessageBox.ShowDialog();
						}
					}
					else
					{
						MessageBoxDP ResultMessageBox = new MessageBoxDP("Update not found - Nothing has been uploaded to the database", MessageBoxDP.MessageBoxDPButtons.OK);
						ResultMessageBox.ShowDialog();
					}
				}
				catch(SqlException excp)
				{
					// Only database errors are caught here; a failure here comes after the version
					// check, and the user sees the database error instead of a result message.
					DatabaseExceptionHandling.HandleSqlException(excp);
				}
				break;

		}
	}

	private void btnBack_Click(object sender, EventArgs e)
	{
		ToGoWhenBackButtonPressed();
		this.Close();
	}
	#region GoBack
	/// <summary>
	/// Back and the window close button both reopen the software update menu.
	/// </summary>
	public override void ToGoWhenBackButtonPressed()
	{
		//Going back
		SoftwareUpdateMenuForm softwareUpdateMenuForm = new SoftwareUpdateMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
		softwareUpdateMenuForm.Visible = true;
		softwareUpdateMenuForm.Activate();
	}

	public override void OnCrossPressed(FormClosingEventArgs e)
	{
		ToGoWhenBackButtonPressed();
	}
	#endregion

	#region Windows Form Designer generated code

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoftwareUpdateForm));
		this.SuspendLayout();
		// 
		// SoftwareUpdateForm
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(1325, 741);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		this.Name = "DigPilotOfficeUpdatesPreferencesForm";
		this.ShowIcon = false;
		this.Text = "DigPilotOfficeUpdatesPreferencesForm";
		this.ResumeLayout(false);

	}
	#endregion
}
