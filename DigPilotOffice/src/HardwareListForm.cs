/*
 * Lists all hardware in a list view that is filled once at construction, with texts for the
 * current thread's culture. It also holds two routines that read sensor log files found
 * recursively under a folder. One groups readings from 15-line and 66-line log files into five
 * time-sorted series, keyed by each file's last write time, and copies them into arrays. The other
 * walks the log files in order of write time and writes the first sensor reading of each file to
 * the database with a mapped hardware type. Back and the window cross both open the software menu.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotTimeAndPlace.TimeDP;
using JalvaVel;
using DigPilotLanguage.Properties;
using System.Threading;
using DigPilotIOMethods;
using DigPilotStringMethods;
using System.IO;
using System.Collections.Generic;
using ClassDefinitions;

public sealed class HardwareListForm : DorneLiaStandardForm
{
    ListViewDP listViewDPDigPilotDevices;

    IContainer components;
    private ObsaLin.Controls.ButtonDP buttonDPBack;

    public HardwareListForm(UserClass TUserClass, DorneLiaStandardForm TDigPilotMainMenuForm, FormSizeAndLocationInformation TFormSizeAndLocationInformation)
        : base(TUserClass, TDigPilotMainMenuForm, TFormSizeAndLocationInformation)
    {
        listViewDPDigPilotDevices = new ListViewDP(this, false);
        // The current thread's culture name, such as "de-DE", goes to the query; the list is
        // filled here only and is not reloaded while the form is open.
        listViewDPDigPilotDevices.AddItems(HardwareOperations.GetAllHardware(Thread.CurrentThread.CurrentCulture.Name));
        buttonDPBack = Buttons.GetBackButton(this);
        buttonDPBack.Click += new EventHandler(buttonDPBack_Click);
    }

    /// <summary>
    /// Each value is the first eight characters left after removing a line's prefix, parsed as
    /// Int64 and keyed by the file's last write time in UTC. A line with fewer than eight
    /// characters left throws ArgumentOutOfRangeException, and non-digits throw FormatException;
    /// either ends the whole scan. SortedDictionary.Add throws ArgumentException on a key that
    /// compares equal to one already stored, so two matching lines of one kind in the same file, or
    /// two files with equal write times, also end it.
    /// </summary>
    private void CollectSensorReadings(string TPath)
    {
        int Index, SubIndex, LineIndex;
        FileInfo[] FileInfo;
        DirectoryInfo _DirectoryInfo;
        SortedDictionary<DateTimeDP, long>
            SortedDictionaryVoltageMainBoardValues,
            SortedDictionaryVoltageGalaxyValues,
            SortedDictionaryVelocityValues,
            SortedDictionaryCompassValues,
            SortedDictionaryInclinationValues;
        _DirectoryInfo = new DirectoryInfo(TPath);
        SortedDictionaryVoltageMainBoardValues = new SortedDictionary<DateTimeDP, long>();
        // WordsDP.LogDP is used as the search pattern, and subfolders are searched too.
        FileInfo = _DirectoryInfo.GetFiles(WordsDP.LogDP, SearchOption.AllDirectories);
        SortedDictionaryVelocityValues = new SortedDictionary<DateTimeDP, long>();
        SortedDictionaryCompassValues = new SortedDictionary<DateTimeDP, long>();
        SortedDictionaryVoltageGalaxyValues = new SortedDictionary<DateTimeDP, long>();
        SortedDictionaryInclinationValues = new SortedDictionary<DateTimeDP, long>();
        for (Index = 0; Index < FileInfo.Length; Index++)
        {
            string[] FileLines = System.IO.File.ReadAllLines(FileInfo[Index].FullName);
            // The line count picks the format: exactly 15 lines means one prefixed line per
            // reading, and exactly 66 means sensor-number lines each followed by a value line.
            // Files with any other count are skipped.
            if (FileLines.Length == 15)
            {
                for (SubIndex = 0; SubIndex < FileLines.Length; SubIndex++)
                {
                    if (FileLines[SubIndex].StartsWith(WordsDP.VoltageMainBoardDP))
                    {
                        // Replace drops every occurrence of the prefix, not only the leading one.
                        // Example: a prefix followed by "00001234 V" leaves "00001234", which
                        // parses to 1234.
                        SortedDictionaryVoltageMainBoardValues.Add(
                            new DateTimeDP(FileInfo[Index].LastWriteTimeUtc),
                            Convert.ToInt64(FileLines[SubIndex].Replace(WordsDP.VoltageMainBoardDP, string.Empty)
                            .Substring(0, 8)));
                    }
                    else if (FileLines[SubIndex].StartsWith(WordsDP.VelocityDP))
                    {
                        SortedDictionaryVelocityValues.Add(new DateTimeDP(FileInfo[Index].LastWriteTimeUtc), Convert.ToInt64(FileLines[SubIndex].Replace(WordsDP.VelocityDP, string.Empty).Substring(0, 8)));
                    }
                    else if (FileLines[SubIndex].StartsWith(WordsDP.VoltageGalaxyDP))
                    {
                        SortedDictionaryVoltageGalaxyValues.Add(new DateTimeDP(FileInfo[Index].LastWriteTimeUtc), Convert.ToInt64(FileLines[SubIndex].Replace(WordsDP.VoltageGalaxyDP, string.Empty).Substring(0, 8)));
                    }
                    else if (FileLines[SubIndex].StartsWith(WordsDP.CompassDP))
                    {
                        SortedDictionaryCompassValues.Add(new DateTimeDP(FileInfo[Index].LastWriteTimeUtc), Convert.ToInt64(FileLines[SubIndex].Replace(WordsDP.CompassDP, string.Empty).Substring(0, 8)));
                    }
                    else if (FileLines[SubIndex].StartsWith(WordsDP.InclinationDP))
                    {
                        SortedDictionaryInclinationValues.Add(new DateTimeDP(FileInfo[Index].LastWriteTimeUtc), Convert.ToInt64(FileLines[SubIndex].Replace(WordsDP.InclinationDP, string.Empty).Substring(0, 8)));
                    }
                }
            }
            else if (FileLines.Length == 66)
            {
                for (LineIndex = 0; LineIndex < FileLines.Length; LineIndex++)
                {
                    if (FileLines[LineIndex].StartsWith(WordsDP.InclinationSensor))
                    {
                        // The character right after the sensor text selects the series: 0 the
                        // main-board voltage series, 1 velocity, 3 inclination, 4 galaxy voltage
                        // and 5 compass; 2 and any other character are skipped. The value is read
                        // from the next line, so a sensor line must not be the last line of the
                        // file.
                        if (FileLines[LineIndex].Replace(WordsDP.InclinationSensor, string.Empty).Substring(0, 1) == "0")
                        {
                            // Example: the next line "CANTS_01_Wert_aktuell=00004711" leaves
                            // "00004711", which gives the value 4711.
                            SortedDictionaryVoltageMainBoardValues.Add(new DateTimeDP(FileInfo[Index].LastWriteTimeUtc), Convert.ToInt64(FileLines[LineIndex + 1].Replace("CANTS_01_Wert_aktuell=", string.Empty).Substring(0, 8)));
                        }
                        else if (FileLines[LineIndex].Replace(WordsDP.InclinationSensor, string.Empty).Substring(0, 1) == "1")
                        {
                            SortedDictionaryVelocityValues.Add(new DateTimeDP(FileInfo[Index].LastWriteTimeUtc), Convert.ToInt64(FileLines[LineIndex + 1].Replace("CANTS_01_Wert_aktuell=", string.Empty).Substring(0, 8)));
                        }
                        else if (FileLines[LineIndex].Replace(WordsDP.InclinationSensor, string.Empty).Substring(0, 1) == "3")
                        {
                            SortedDictionaryInclinationValues.Add(new DateTimeDP(FileInfo[Index].LastWriteTimeUtc), Convert.ToInt64(FileLines[LineIndex + 1].Replace("CANTS_01_Wert_aktuell=", string.Empty).Substring(0, 8)));
                        }
                        else if (FileLines[LineIndex].Replace(WordsDP.InclinationSensor, string.Empty).Substring(0, 1) == "4")
                        {
                            SortedDictionaryVoltageGalaxyValues.Add(new DateTimeDP(FileInfo[Index].LastWriteTimeUtc), Convert.ToInt64(FileLines[LineIndex + 1].Replace("CANTS_01_Wert_aktuell=", string.Empty).Substring(0, 8)));
                        }
                        else if (FileLines[LineIndex].Replace(WordsDP.InclinationSensor, string.Empty).Substring(0, 1) == "5")
                        {
                            SortedDictionaryCompassValues.Add(new DateTimeDP(FileInfo[Index].LastWriteTimeUtc), Convert.ToInt64(FileLines[LineIndex + 1].Replace("CANTS_01_Wert_aktuell=", string.Empty).Substring(0, 8)));
                        }
                    }
                }
            }
        }
        // Each array receives its dictionary's values in ascending key order, that is, oldest file
        // first.
        long[] VelocityValues = new long[SortedDictionaryVelocityValues.Count];
        SortedDictionaryVelocityValues.Values.CopyTo(VelocityValues, 0);
        long[] CompassValues = new long[SortedDictionaryCompassValues.Count];
        SortedDictionaryCompassValues.Values.CopyTo(CompassValues, 0);
        long[] VoltageGalaxyValues = new long[SortedDictionaryVoltageGalaxyValues.Count];
        SortedDictionaryVoltageGalaxyValues.Values.CopyTo(VoltageGalaxyValues, 0);
        long[] InclinationValues = new long[SortedDictionaryInclinationValues.Count];
        SortedDictionaryInclinationValues.Values.CopyTo(InclinationValues, 0);
        long[] VoltageMainBoardValues = new long[SortedDictionaryVoltageMainBoardValues.Count];
        SortedDictionaryVoltageMainBoardValues.Values.CopyTo(VoltageMainBoardValues, 0);
        // Timestamps come from the VoltageMainBoard dictionary only. They line up index by index
        // with VoltageMainBoardValues, but the other arrays can have different lengths.
        DateTimeDP[] TimeStamps = new DateTimeDP[SortedDictionaryVoltageMainBoardValues.Count];
        SortedDictionaryVoltageMainBoardValues.Keys.CopyTo(TimeStamps, 0);
    }

    /// <summary>
    /// Files are first sorted by last write time in UTC, so readings reach the database oldest
    /// first; two files with the same write time make Add throw ArgumentException before anything
    /// is stored. In each file only the first sensor line counts. Example: a sensor line with digit
    /// 4, followed by "CANTS_01_Wert_aktuell=00012345", stores the value 12345 with hardware type
    /// 3. Eight characters always fit an Int32, since 99999999 is below 2147483647.
    /// </summary>
    private void StoreSensorsFromLogFiles(string TPath)
    {
        int Index;
        Int16 HardwareTypeID;
        string[] FileLines;
        DirectoryInfo _DirectoryInfo;
        FileInfo[] FileInfo;
        SortedDictionary<DateTime, FileInfo> SortedDictionaryFileInformation;
        SortedDictionary<DateTimeDP, long> SortedDictionaryAlarmStatus;
        _DirectoryInfo = new DirectoryInfo(TPath);
        SortedDictionaryAlarmStatus = new SortedDictionary<DateTimeDP, long>();
        FileInfo = _DirectoryInfo.GetFiles(WordsDP.LogDP, SearchOption.AllDirectories);
        SortedDictionaryFileInformation = new SortedDictionary<DateTime, FileInfo>();
        foreach (FileInfo _FileInfo in FileInfo)
        {
            // The DateTime key only serves the ordering; the file itself is the value.
            SortedDictionaryFileInformation.Add(_FileInfo.LastWriteTimeUtc, _FileInfo);
        }
        foreach (KeyValuePair<DateTime, FileInfo> _KeyValuePair in SortedDictionaryFileInformation)
        {
            FileLines = System.IO.File.ReadAllLines(_KeyValuePair.Value.FullName);
            for (Index = 0; Index < FileLines.Length; Index++)
            {
                if (FileLines[Index].StartsWith(WordsDP.InclinationSensor))
                {
                    // Only one character is parsed, so "12" would read as 1; a non-digit throws
                    // FormatException.
                    int HardwareType = Convert.ToInt32(FileLines[Index].Replace(WordsDP.InclinationSensor, string.Empty).Substring(0, 1));
                    int SensorValue = Convert.ToInt32(FileLines[Index + 1].Replace("CANTS_01_Wert_aktuell=", string.Empty).Substring(0, 8));
                    // The ID is reset for every sensor line, so a digit with no case below, such
                    // as 3, is stored with type 0.
                    HardwareTypeID = 0;
                    switch (HardwareType)
                    {
                        case 0:
                            HardwareTypeID = 1;
                            break;
                        case 1:
                        case 5:
                            HardwareTypeID = 2;
                            break;
                        case 2:
                            HardwareTypeID = 4;
                            break;
                        case 4:
                            HardwareTypeID = 3;
                            break;
                    }
                    HardwareOperations.InsertOrUpdateSensor((long)SensorValue, _KeyValuePair.Value.LastWriteTimeUtc, HardwareTypeID);
                    // Leaves the line loop after the first sensor line, so each file adds at most
                    // one reading.
                    break;
                }
            }
        }
    }

    private void buttonDPBack_Click(object sender, EventArgs e)
    {
        // The software menu opens before Close, so the user lands on it.
        ToGoWhenBackButtonPressed();
        Close();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        SoftwareMenuForm _SoftwareMenuForm = new SoftwareMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
        _SoftwareMenuForm.Visible = true;
        _SoftwareMenuForm.Activate();
    }

    #region Windows-Vom Form generierter Code

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        // The cross reuses the back navigation; the form is already closing, so Close is not
        // called.
        ToGoWhenBackButtonPressed();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoftwareMenuForm));
        this.SuspendLayout();
        //
        // HardwareListForm
        //
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(881, 606);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        Name = "DigPilotSensorDaten";
        ShowIcon = false;
        Text = "DigPilotSensorDaten";
        this.ResumeLayout(false);
    }

    #endregion
}
