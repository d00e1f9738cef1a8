/*
 * A menu with two large buttons that open the hardware list or the hardware setup list, and a back
 * button to the software menu. Each of these opens the next form at this form's position and size
 * and then closes this one. Two private routines read every *.standard file under a folder tree
 * and write what they parse through HardwareOperations. One gathers five series ordered by file
 * write time and inserts one final-control row per index. The other records at most one sensor per
 * file, in file time order.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
//for Sql Server Database
using System.Data.SqlClient;
using System.Collections.Generic;
using ClassDefinitions;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using JalvaVel;
using DigPilotLanguage.Properties;
using DigPilotTimeAndPlace;
using TimeDP = DigPilotTimeAndPlace.TimeDP;
using DigPilot.DatabaseOperationsDigPilotCloud;

/// <summary>
/// Summary description for InventoryMenuForm.
/// </summary>
public sealed class InventoryMenuForm : ObsaLin.Controls.Forms.DorneLiaStandardForm
{
	private System.ComponentModel.IContainer components;
	private ObsaLin.Controls.ButtonDP mTillbaka;
	private ObsaLin.Controls.ButtonDP mInventoryButton;
	private ObsaLin.Controls.ButtonDP mHårdvaruButton;
	
	public InventoryMenuForm(UserClass pUC,DorneLiaStandardForm pMainMenuForm,FormSizeAndLocationInformation pFSAI) 
		: base(pUC,pMainMenuForm,pFSAI)
	{
		#region Tillbaka
		mTillbaka=ObsaLin.Controls.Buttons.GetBackButton(this);
		mTillbaka.Click += new System.EventHandler(this.mTillbakaPressed);
		#endregion
		#region SorteringWederlag
		// Placed at the first control position, which anchors the rest of the layout.
		mInventoryButton=Buttons.GetBigMenuButton(LocationAndSizeMethods.LocationFirstControl,ZalriViaPictures.Inventory(),WordsDP.Inventory,this);
		mInventoryButton.Click += new System.EventHandler(this.mInventoryPressed);
		#endregion
		#region SorteringavLSD
                // The position is taken from mInventoryButton, which must
                // already exist.
                mHårdvaruButton=Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationRightOfControl(mInventoryButton),ZalriViaPictures.HardwareSetup(),"Hardware setup",this);
		mHårdvaruButton.Click += new System.EventHandler(this.mHårdvaruPressed);
		#endregion
	}
	
	private void mHårdvaruPressed(object sender, System.EventArgs e)
	{
		HardwareSetupListForm tempForm=new HardwareSetupListForm(UserClass,MainMenuForm,GetPositionAndSize());
		tempForm.Visible=true;
		tempForm.Activate();//tvingar över fokus till denna form
		this.Close();
	}
	
	private void mInventoryPressed(object sender, System.EventArgs e)
	{
                HardwareListForm tempForm=new HardwareListForm(UserClass,MainMenuForm,GetPositionAndSize());
		tempForm.Visible=true;
		tempForm.Activate();//tvingar över fokus till denna form
		this.Close();
	}
	
	/// <summary>
	/// Reads every *.standard file under pPath, including subfolders. Files with 15 lines hold
	/// labelled lines. Files with 66 lines hold "Routeside..N" lines, each followed by a "Length  :
	/// " line. Files with any other line count are skipped.
	/// </summary>
	private void LäsaInStandard(string pPath)
	{
		DirectoryInfo Katalogen=new DirectoryInfo(pPath);
		string[] tempLines;
		int tempi1,tempi3;
		FileInfo[] tempInfoL1=new FileInfo[0];

		tempInfoL1=Katalogen.GetFiles("*.standard",SearchOption.AllDirectories);
		// Each series is keyed by the file's UTC last write time, so the sorted keys keep it in
		// time order. Add throws ArgumentException if one key is added twice to the same series.
		// This happens when two files share a write time, or when one file carries the same label
		// twice.
		SortedDictionary<TimeDP.DateTimeDP,Int64> tempSDKomprimeringDuration=new SortedDictionary<TimeDP.DateTimeDP, Int64>();
		SortedDictionary<TimeDP.DateTimeDP,Int64> tempSDKören=new SortedDictionary<TimeDP.DateTimeDP, Int64>();
		SortedDictionary<TimeDP.DateTimeDP,Int64> tempSDHogtryck=new SortedDictionary<TimeDP.DateTimeDP, Int64>();
		SortedDictionary<TimeDP.DateTimeDP,Int64> tempSDKonuscentriska=new SortedDictionary<TimeDP.DateTimeDP, Int64>();
		SortedDictionary<TimeDP.DateTimeDP,Int64> tempSDSkapalatransportlinjer=new SortedDictionary<TimeDP.DateTimeDP, Int64>();
		for(tempi1=0;tempi1<tempInfoL1.Length;tempi1++)
		{
			tempLines=File.ReadAllLines(tempInfoL1[tempi1].FullName);
			// In a 15-line file, each recognised label line yields the first 8 characters after
			// the label, parsed as Int64. Fewer than 8 characters throws
			// ArgumentOutOfRangeException, and non-digits throw FormatException.
			if(tempLines.Length==15)
			{
				for(tempi3=0;tempi3<tempLines.Length;tempi3++)
				{
					if(tempLines[tempi3].StartsWith("iCompressL  : "))
					{
						// Example: "iCompressL  : 00001234 s" becomes "00001234 s", then
						// "00001234", then 1234 in tempSDKomprimeringDuration.
						tempSDKomprimeringDuration.Add(new TimeDP.DateTimeDP(tempInfoL1[tempi1].LastWriteTimeUtc),Convert.ToInt64(tempLines[tempi3].Replace("iCompressL  : ",string.Empty).Substring(0,8)));
					}
					else if(tempLines[tempi3].StartsWith("Waitside    : "))
					{
						tempSDKören.Add(new TimeDP.DateTimeDP(tempInfoL1[tempi1].LastWriteTimeUtc),Convert.ToInt64(tempLines[tempi3].Replace("Waitside    : ",string.Empty).Substring(0,8)));
					}
					else if(tempLines[tempi3].StartsWith("Hogtryck    : "))
					{
						tempSDHogtryck.Add(new TimeDP.DateTimeDP(tempInfoL1[tempi1].LastWriteTimeUtc),Convert.ToInt64(tempLines[tempi3].Replace("Hogtryck    : ",string.Empty).Substring(0,8)));
					}
					else if(tempLines[tempi3].StartsWith("Konuscentri : "))
					{
						tempSDKonuscentriska.Add(new TimeDP.DateTimeDP(tempInfoL1[tempi1].LastWriteTimeUtc),Convert.ToInt64(tempLines[tempi3].Replace("Konuscentri : ",string.Empty).Substring(0,8)));
					}
					else if(tempLines[tempi3].StartsWith("SkapaLinje  : "))
					{
						tempSDSkapalatransportlinjer.Add(new TimeDP.DateTimeDP(tempInfoL1[tempi1].LastWriteTimeUtc),Convert.ToInt64(tempLines[tempi3].Replace("SkapaLinje  : ",string.Empty).Substring(0,8)));
					}
				}
			}
			else if(tempLines.Length==66)
			{
				for(tempi3=0;tempi3<tempLines.Length;tempi3++)
				{
					if(tempLines[tempi3].StartsWith("Routeside.."))
					{
						// The single character after "Routeside.." picks the series: 1
						// KomprimeringDuration, 2 Kören, 3 Skapalatransportlinjer, 4 Hogtryck, 5
						// Konuscentriska. Any other character is ignored. The value is read from
						// the following line, so a Routeside line that is the last line throws
						// IndexOutOfRangeException.
						if(tempLines[tempi3].Replace("Routeside..",string.Empty).Substring(0,1)=="1")
							tempSDKomprimeringDuration.Add(new TimeDP.DateTimeDP(tempInfoL1[tempi1].LastWriteTimeUtc),Convert.ToInt64(tempLines[tempi3+1].Replace("Length  : ",string.Empty).Substring(0,8)));
						else if(tempLines[tempi3].Replace("Routeside..",string.Empty).Substring(0,1)=="2")
							tempSDKören.Add(new TimeDP.DateTimeDP(tempInfoL1[tempi1].LastWriteTimeUtc),Convert.ToInt64(tempLines[tempi3+1].Replace("Length  : ",string.Empty).Substring(0,8)));
						else if(tempLines[tempi3].Replace("Routeside..",string.Empty).Substring(0,1)=="3")
							tempSDSkapalatransportlinjer.Add(new TimeDP.DateTimeDP(tempInfoL1[tempi1].LastWriteTimeUtc),Convert.ToInt64(tempLines[tempi3+1].Replace("Length  : ",string.Empty).Substring(0,8)));
						else if(tempLines[tempi3].Replace("Routeside..",string.Empty).Substring(0,1)=="4")
							tempSDHogtryck.Add(new TimeDP.DateTimeDP(tempInfoL1[tempi1].LastWriteTimeUtc),Convert.ToInt64(tempLines[tempi3+1].Replace("Length  : ",string.Empty).Substring(0,8)));
						else if(tempLines[tempi3].Replace("Routeside..",string.Empty).Substring(0,1)=="5")
							tempSDKonuscentriska.Add(new TimeDP.DateTimeDP(tempInfoL1[tempi1].LastWriteTimeUtc),Convert.ToInt64(tempLines[tempi3+1].Replace("Length  : ",string.Empty).Substring(0,8)));
					}
				}
			}
		}
		// Values are copied in key order, so index i in every array is the i-th earliest entry of
		// that series.
		Int64[] tempmKören=new Int64[tempSDKören.Count];
		tempSDKören.Values.CopyTo(tempmKören,0);
		Int64[] tempmKonuscentriska=new Int64[tempSDKonuscentriska.Count];
		tempSDKonuscentriska.Values.CopyTo(tempmKonuscentriska,0);
		Int64[] tempmHogtryck=new Int64[tempSDHogtryck.Count];
		tempSDHogtryck.Values.CopyTo(tempmHogtryck,0);
		Int64[] tempmSkapalatransportlinjer=new Int64[tempSDSkapalatransportlinjer.Count];
		tempSDSkapalatransportlinjer.Values.CopyTo(tempmSkapalatransportlinjer,0);
		Int64[] tempmKomprimeringDuration=new Int64[tempSDKomprimeringDuration.Count];
		tempSDKomprimeringDuration.Values.CopyTo(tempmKomprimeringDuration,0);

		TimeDP.DateTimeDP[] tempTimeStamps=new TimeDP.DateTimeDP[tempSDKomprimeringDuration.Count];
		tempSDKomprimeringDuration.Keys.CopyTo(tempTimeStamps,0);
		// Runs over the Kören count and reads the same index from the other four arrays. Each of
		// them must therefore hold at least that many entries, or IndexOutOfRangeException is
		// thrown. Example: three files that each give all five values produce three rows, the
		// first one built from the oldest file.
		for(tempi1=0;tempi1<tempmKören.Length;tempi1++)
		{
            // The arguments go in the order Kören, Hogtryck, Skapalatransportlinjer,
            // Konuscentriska, KomprimeringDuration. The call is made between a leading 0 and a
            // trailing empty string.
            HardwareOperations.InsertDigPilotFinalControl(0, tempmKören[tempi1], tempmHogtryck[tempi1], tempmSkapalatransportlinjer[tempi1], tempmKonuscentriska[tempi1], tempmKomprimeringDuration[tempi1], string.Empty);
		}
	}

	private void StoreSensorsFromStandardFiles(string pPath)
	{
		DirectoryInfo tempDI=new DirectoryInfo(pPath);
		int tempi1;
		FileInfo[] tempInfoL1=tempDI.GetFiles("*.standard",SearchOption.AllDirectories);
		// Keying by UTC last write time makes the loop below handle files oldest first. Two files
		// with the same write time make Add throw ArgumentException.
		SortedDictionary<DateTime,FileInfo> tempSDFileInfos=new SortedDictionary<DateTime,FileInfo>();
		foreach(FileInfo tempFI in tempInfoL1)
		{
			tempSDFileInfos.Add(tempFI.LastWriteTimeUtc,tempFI);
		}
		string[] tempLines;
		short sensorType;
		foreach(KeyValuePair<System.DateTime,FileInfo> kvp in tempSDFileInfos)
		{
			tempLines=System.IO.File.ReadAllLines(kvp.Value.FullName);
			for(tempi1=0;tempi1<tempLines.Length;tempi1++)
			{
				if(tempLines[tempi1].StartsWith("Routeside.."))
				{
					// Reads the single character after "Routeside.." as a number; a non-digit
					// throws FormatException. The serial is then taken like the series values: the
					// first 8 characters after "Length  : " on the next line.
					int routeDigit=Convert.ToInt32(tempLines[tempi1].Replace("Routeside..",string.Empty).Substring(0,1));
					Int64 serialNumber=Convert.ToInt64(tempLines[tempi1+1].Replace("Length  : ",string.Empty).Substring(0,8));
					sensorType=0;
					// Maps the route digit to a sensor type: 0 gives 1, 1 or 5 gives 2, 2 gives 4,
					// 4 gives 3. Any other digit keeps the 0 set above. Example: "Routeside..5"
					// stores type 2.
					switch(routeDigit)
					{
						case 0:
							sensorType=1;
							break;
						case 1:
						case 5:
							sensorType=2;
							break;
						case 2:
							sensorType=4;
							break;
						case 4:
							sensorType=3;
							break;
					}
					// The file's write time is passed with the serial, so files read later in the
					// sorted order reach the database later.
					HardwareOperations.InsertOrUpdateSensor(serialNumber,kvp.Value.LastWriteTimeUtc,sensorType);
					// Leaves the line loop at the first Routeside line, so each file adds at most
					// one sensor.
					break;
				}
			}
		}
	}


	private void mTillbakaPressed(object sender, System.EventArgs e)
	{
		ToGoWhenBackButtonPressed();
		this.Close();
	}

	/// <summary>
	/// Opens SoftwareMenuForm at this form's position and size. The back button's handler closes
	/// this form afterwards.
	/// </summary>
	public override void ToGoWhenBackButtonPressed()
	{
		SoftwareMenuForm tempDataCenterMainMenuForm=new SoftwareMenuForm(UserClass,MainMenuForm,GetPositionAndSize());
		tempDataCenterMainMenuForm.Visible=true;
		tempDataCenterMainMenuForm.Activate();//tvingar över fokus till denna form
	}

	/// <summary>
	/// Runs while this form is already closing, so it opens the software menu without calling
	/// Close.
	/// </summary>
	public override void OnCrossPressed(FormClosingEventArgs e)
	{
		ToGoWhenBackButtonPressed();
	}

	#region Windows Form Designer generated code
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if (components != null) 
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}
	#endregion
	
	#region Initialize Component
	private void InitializeComponent() 
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoftwareMenuForm));
		this.SuspendLayout();
		// 
		// InventoryMenuForm
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(881, 606);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		this.Name = "Om";
		this.ShowIcon = false;
		this.Text = "Om";
		this.ResumeLayout(false);
	}
	#endregion
}
