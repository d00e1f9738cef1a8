/*
 * Shows one correction log as read-only text. The heading combines the coordinator serial and
 * company name. The body is the log's stored file content decoded as text, and the time taken is
 * shown in local time beneath it. The layout stacks heading, note and date between the top of the
 * panel and the back button. Back or the close cross returns to CorrectionLogListForm.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ClassDefinitions;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using ObsaLin.Fonts;
using DigPilotLanguage;

public sealed class CorrectionLogDetailForm : DorneLiaStandardForm
{
    private System.ComponentModel.IContainer components = null;

    private ObsaLin.Controls.ButtonDP BackButton;

    private ObsaLin.Controls.PanelDP PanelOnForm;

    private CorrectionLogClass CorrectionLog;

    private LabelDPText HeadingText;

    private LabelDPText NoteText;

    private LabelDPText DateText;

    /// <summary>
    /// Lets HeadingText_GotFocus push focus to the back button only the first time the heading
    /// receives focus.
    /// </summary>
    private bool FirstGotFocus = true;

    public CorrectionLogDetailForm(UserClass pUserClass, DorneLiaStandardForm MainMenuForm, FormSizeAndLocationInformation PositionAndSize, CorrectionLogClass pCorrectionLogClass) : base(pUserClass, MainMenuForm, PositionAndSize)
    {
        CorrectionLog = pCorrectionLogClass;

        PanelOnForm = new PanelDP(this, LocationAndSizeMethods.GetRectangleAboveButtons());

        BackButton = Buttons.GetBackButton(this);
        BackButton.Click += new System.EventHandler(BackButton_Click);

        HeadingText = new LabelDPText(PanelOnForm);
        NoteText = new LabelDPText(PanelOnForm);
        DateText = new LabelDPText(PanelOnForm);

        // The heading lines up with the back button's left edge; subtracting the panel's X
        // converts that form position into panel coordinates.
        HeadingText.Location = new System.Drawing.Point(BackButton.Location.X - PanelOnForm.Location.X, 0);
        HeadingText.Font = FontsDP.HeadingTextFont;
        HeadingText.Text = pCorrectionLogClass.CoordinatorSerial.ToString() + "  -  " + pCorrectionLogClass.CompanyName;
        // Width fills the form less two standard gaps; height is the measured text height,
        // rounded, plus 5 pixels.
        HeadingText.Size = new System.Drawing.Size(Width - HeadingText.Location.X - 2 * LocationAndSizeMethods.HorizontalDistanceNextControl, (int)System.Math.Round(BackButton.Graphics.MeasureString(HeadingText.Text, HeadingText.Font).Height, 0) + 5);

        string ContentOfLog = string.Empty;
        // PhysicalFile holds the log as bytes; StreamReader decodes them (UTF-8 by default, or per
        // a byte-order mark), and disposing the reader also disposes the stream.
        Stream StreamLog = new MemoryStream(pCorrectionLogClass.PhysicalFile);
        using (StreamReader Reader = new StreamReader(StreamLog))
        {
            ContentOfLog = (Reader.ReadToEnd());
        }
        NoteText.Text = ContentOfLog;
        NoteText.Font = FontsDP.DescribingFontsForLabelsBeforeTextBoxes;
        NoteText.Location = LocationAndSizeMethods.GetLocationBelowControl(HeadingText);
        NoteText.Size = LocationAndSizeMethods.GetSizeAboveButtonsAndBelowControl(HeadingText, BackButton);
        // A vertical scroll bar is added only when the log text needs one.
        NoteText.ScrollBars = LocationAndSizeMethods.GetVerticalScrollBarsIfNeeded(NoteText);

        DateText.Text = pCorrectionLogClass.TimeTaken.LocalDateTime.ToString();
        DateText.Font = FontsDP.DescribingFontsForLabelsBeforeTextBoxes;
        // Size is set before location because right alignment under NoteText depends on the
        // label's width.
        DateText.Size = LocationAndSizeMethods.GetSizeAdjustedForFontAndText(DateText);
        DateText.Location = LocationAndSizeMethods.GetLocationAlignedRightUnderControl(DateText, NoteText);
        DateText.ScrollBars = ScrollBars.None;
        BackButton.Focus();

        HeadingText.GotFocus += new System.EventHandler(HeadingText_GotFocus);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CorrectionLogDetailForm));
        this.SuspendLayout();
        
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(781, 581);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "ApprovedFileDeletedNoteForm";
        this.ShowIcon = false;
        this.Text = "ApprovedFileDeletedNoteForm";

        this.ResumeLayout(false);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void HeadingText_GotFocus(object sender, EventArgs e)
    {
        if (FirstGotFocus)
        {
            BackButton.Focus();
            FirstGotFocus = false;
        }
    }

    private void BackButton_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        Close();
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        CorrectionLogListForm Form = new CorrectionLogListForm(UserClass, MainMenuForm, GetPositionAndSize());
        Form.Visible = true;
        Form.Activate();
    }
}
