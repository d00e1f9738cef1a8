/*
 * Registers a new firmware upgrade from a set of file paths. For each path it builds a FileStruct
 * and a row with a combo box that holds that file's position, 1 to n. The user also picks a
 * component type, an importance and a version number. The combo boxes are kept as a permutation:
 * picking a position already held by another file swaps the two. Saving converts the shown
 * positions to zero-based sequence numbers and passes everything to
 * AdministratorOperations.AddNewFirmwareUpgrade, then returns to the firmware list.
 */
using System;
using System.Data;
using System.Windows.Forms;

using DigPilot.GnssPositioning;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotIOMethods;
using DigPilotLanguage.Properties;
using DigPilotLanguage;
using DigPilotStringMethods;
using System.IO;
using System.ComponentModel;
using ClassDefinitions;

using DigPilot.DatabaseOperationsDigPilotCloud;

#region Details
public sealed partial class FirmwareUpgradeForm : DorneLiaStandardForm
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
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompanyManagementForm));
		this.SuspendLayout();
		// 
		// NewFirmwareFilesWindow
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(781, 581);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		this.Name = "NewFirmwareFilesWindow";
		this.ShowIcon = false;
		this.Text = "NewFirmwareFilesWindow";
		this.ResumeLayout(false);
	}

	#endregion

	#region Private fields
	/// <summary>
	/// One entry per path given to the constructor, in the same order as filesGroupArray.
	/// </summary>
	FileStruct[] fileStructArray;
	#endregion

	#region Controls
	PanelDP panelDP;
	LabelDP labelDPType;
	LabelDP labelDPVersionNumber;
	ComboBoxDP comboBoxDPType;
	TextBoxDP textBoxDPVersionNumber;
	LabelDP labelDPImportance;
	ComboBoxDP comboBoxDPImportance;
	ButtonDP buttonDPSave;
	ButtonDP buttonDPBack;
	#endregion

	#region Private Structs
	private partial struct FilesGroup
	{
		public ComboBoxDP comboBoxDP;
		/// <summary>
		/// Zero-based position last stored for this file, always equal to its combo box's
		/// SelectedIndex after a change is handled; the handler needs the previous value to swap.
		/// </summary>
		int numberOfFile;
		public LabelDP labelDP;

		/// <summary>
		/// Stores the position chosen for this file.
		/// </summary>
		public void SetValue( int value )
		{
			numberOfFile = value;
		}

		/// <summary>
		/// The position stored for this file.
		/// </summary>
		public int GetValue()
		{
			return numberOfFile;
		}
	}
	/// <summary>
	/// Array elements are variables, so SetValue on filesGroupArray[i] changes the stored struct,
	/// not a copy.
	/// </summary>
	FilesGroup[] filesGroupArray;
	#endregion

	#region Constructors
	/// <summary>
	/// Initializes a new instance of the FirmwareUpgradeForm class.
	/// </summary>
	public FirmwareUpgradeForm( UserClass userClass,
									DorneLiaStandardForm mainMenuForm,
									FormSizeAndLocationInformation formSizeAndLocation,
									string[] filesFullNamePathStringArray )
		: base( userClass, mainMenuForm, formSizeAndLocation )
	{
		// A null array throws here; an empty one gives a form with no file rows.
		fileStructArray = new FileStruct[filesFullNamePathStringArray.Length];

		for( int i = 0; i < fileStructArray.Length; i++ )
		{
			fileStructArray[i] = new FileStruct();
			fileStructArray[i].FullPath = filesFullNamePathStringArray[i];
			fileStructArray[i].Name = Path.GetFileName( fileStructArray[i].FullPath );
		}

		buttonDPBack = Buttons.GetBackButton( this );
		buttonDPBack.Click += new EventHandler( buttonDPBack_Click );

		buttonDPSave = Buttons.GetSaveButton( this, Buttons.TypeOfMenuButton.Center );
		buttonDPSave.Click += new EventHandler( buttonDPSave_Click );

		this.Text = string.Empty;

		panelDP = new PanelDP( this, LocationAndSizeMethods.GetRectangleAboveButtons() );

		// Rows 1 to 3 hold type, version number and importance; file rows start at row 4.
		LocationAndSizeMethods.SetInputControls( out labelDPType, out comboBoxDPType, panelDP, 1 );

		LocationAndSizeMethods.SetInputControls( out labelDPVersionNumber, out textBoxDPVersionNumber, panelDP, 2 );

		LocationAndSizeMethods.SetInputControls( out labelDPImportance, out comboBoxDPImportance, panelDP, 3 );

		//A number of combobox showing the number...
		filesGroupArray = new FilesGroup[fileStructArray.Length];
		for( int i = 0; i < filesGroupArray.Length; i++ )
		{
			filesGroupArray[i] = new FilesGroup();

			LocationAndSizeMethods.SetInputControls( out filesGroupArray[i].labelDP, out filesGroupArray[i].comboBoxDP, panelDP, 4 + i );

			filesGroupArray[i].labelDP.Text = fileStructArray[i].Name;

			// Every combo box lists 1 to n for n files, so the item at index k is the text of k +
			// 1.
			for( int j = 0; j < filesGroupArray.Length; j++ )
			{
				filesGroupArray[i].comboBoxDP.Items.Add( Convert.ToString( 1 + j ) );//+ 1 As we dont want to start on 0
			}

			filesGroupArray[i].SetValue( i );
			filesGroupArray[i].comboBoxDP.SelectedIndex = i;

			// Attached only after SelectedIndex is set, so the initial selection does not run the
			// swap handler.
			filesGroupArray[i].comboBoxDP.SelectedIndexChanged += new EventHandler( comboBoxDP_SelectedIndexChanged );
		}



		//Labels
		labelDPType.Text = WordsDP.Type + ":";
		labelDPImportance.Text = WordsDP.Importance + ":";
		labelDPVersionNumber.Text = WordsDP.VersionNumber + ":";


		//Add items in comboboxes
		foreach( GnssRoverComponentId value in Enum.GetValues( typeof( GnssRoverComponentId ) ) )
		{
			// Lists every GnssRoverComponentId value, and the first one is preselected below.
			comboBoxDPType.AddItem( value );
		}
		comboBoxDPType.SelectedIndex = 0;

		foreach( FirmwareClass.ImportanceEnum value in Enum.GetValues( typeof( FirmwareClass.ImportanceEnum ) ) )
		{
			comboBoxDPImportance.AddItem( value );
		}
		comboBoxDPImportance.SelectedIndex = 0;


		//SetBringToFront
		buttonDPBack.BringToFront();
		buttonDPSave.BringToFront();

	}
	#endregion

	#region comboBoxDP_SelectedIndexChanged Change of index
	private void comboBoxDP_SelectedIndexChanged( object sender, EventArgs e )
	{
		ComboBoxDP comboBoxDP = (ComboBoxDP)sender;

		int oldValue = 0;
		for( int i = 0; i < filesGroupArray.Length; i++ )
		{
			if( comboBoxDP == filesGroupArray[i].comboBoxDP )
			{
				// Records this file's previous position before storing the new one.
				oldValue = filesGroupArray[i].GetValue();
				filesGroupArray[i].SetValue( comboBoxDP.SelectedIndex );
				break;
			}
		}

		for( int i = 0; i < filesGroupArray.Length; i++ )
		{
			// Example with three files at 0,1,2: setting file 0 to index 2 moves file 2 to index
			// 0. That change raises the handler again for file 2, which finds no other combo at 0,
			// giving 2,1,0.
			if( comboBoxDP != filesGroupArray[i].comboBoxDP && comboBoxDP.SelectedIndex == filesGroupArray[i].comboBoxDP.SelectedIndex )
			{
				filesGroupArray[i].comboBoxDP.SelectedIndex = oldValue;
			}
		}
	}
	#endregion

	#region buttonDPSave
	private void buttonDPSave_Click( object sender, EventArgs e )
	{

		for( int i = 0; i < fileStructArray.Length; i++ )
		{
			// Parses the shown text and subtracts one. Index 2 shows "3", which gives 3 and then
			// 2, so NumberInSequence ends up zero-based.
			fileStructArray[i].NumberInSequence = Convert.ToInt16( filesGroupArray[i].comboBoxDP.Items[filesGroupArray[i].comboBoxDP.SelectedIndex] );
			fileStructArray[i].NumberInSequence -= 1;
		}

		// The enum values are read back from ObjectArrayOfItems at the selected index; the version
		// text is passed as typed.
		AdministratorOperations.AddNewFirmwareUpgrade( (GnssRoverComponentId)comboBoxDPType.ObjectArrayOfItems[comboBoxDPType.SelectedIndex],
											  textBoxDPVersionNumber.Text,
											  fileStructArray,
											  (FirmwareClass.ImportanceEnum)comboBoxDPImportance.ObjectArrayOfItems[comboBoxDPImportance.SelectedIndex] );





		// After saving, the firmware list opens and this window closes, as with Back.
		ToGoWhenBackButtonPressed();
		this.Close();
	}
	#endregion

	#region buttonDPBack_Click
	private void buttonDPBack_Click( object sender, EventArgs e )
	{
		ToGoWhenBackButtonPressed();
		this.Close();
	}
	#endregion

	public override void OnCrossPressed( FormClosingEventArgs e )
	{
		ToGoWhenBackButtonPressed();
	}

	#region ToGoWhenBackButtonPressed
	public override void ToGoWhenBackButtonPressed()
	{
		FirmwaresForm firmwaresForm = new FirmwaresForm( this.UserClass, this.MainMenuForm, this.GetPositionAndSize() );
		firmwaresForm.Visible = true;
		firmwaresForm.Activate();
	}
	#endregion


}
#endregion
