/*
 * Shows one feature record, with its subject, body and local creation time, and lists its
 * attachments so the user can open them or export them to a folder. The constructor lays out
 * labels inside a panel above the button row, each placed relative to the one before: the subject,
 * then the body below it, then the time right-aligned under the body. Read and Export both look up
 * an attachment's bytes through FeaturesOperations, using the list item's text as the name. Back
 * and the window cross return to DealerFeaturesForm.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin;
using Fonts = ObsaLin.Fonts;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotLanguage.Properties;
using ClassDefinitions;
using System.Diagnostics;
using System.IO;

public sealed class FeatureDetailsForm : DorneLiaStandardForm
{
    #region Constructor and Dispose

    private ButtonDP buttonDPBack, buttonDPRead, buttonDPSave;
    private LabelDPText labelDPSubject, labelDPBody, labelDPTimeMade;
    private PanelDP panelDPDescription;
    private FeaturesClass featuresClass;
    private ListViewDP listViewDPAttachments;
    /// <summary>
    /// True until the subject label first gains focus; LabelDPSubject_GotFocus then sends focus to
    /// the back button once and clears this flag.
    /// </summary>
    private bool firstTimeTextBox = true;

    public FeatureDetailsForm(ClassDefinitions.UserClass userClass,
        DorneLiaStandardForm mainMenuForm,
        FormSizeAndLocationInformation size,
        FeaturesClass newFeaturesClass) : base(userClass, mainMenuForm, size)
    {
        // Stored first because the labels and the attachment calls below all read from it.
        this.featuresClass = newFeaturesClass;

        //form stuff
        this.Text = WordsDP.FormNames_ViewDealerFeaturesForm;
        this.panelDPDescription = new PanelDP(this, LocationAndSizeMethods.GetRectangleAboveButtons());
        this.buttonDPBack = ObsaLin.Controls.Buttons.GetBackButton(this);
        this.buttonDPBack.Click += ButtonDPBack_Click;

        this.labelDPSubject = new LabelDPText(this.panelDPDescription);
        this.labelDPBody = new LabelDPText(this.panelDPDescription);
        this.labelDPTimeMade = new LabelDPText(this.panelDPDescription);

        // Converts the back button's X into panel coordinates; with the button at X 20 and the
        // panel at X 10, the subject starts at 10 inside the panel.
        this.labelDPSubject.Location = new Point(this.buttonDPBack.Location.X - this.panelDPDescription.Location.X, 0);
        this.labelDPSubject.Font = Fonts.FontsDP.HeadingTextFont;
        this.labelDPSubject.Text = this.featuresClass.Subject;
        // The width runs from the label's left edge to the form width minus two standard gaps. The
        // height is the measured text height rounded plus 5 pixels, so 18.6 gives 19 + 5 = 24.
        this.labelDPSubject.Size = new Size(this.Width - this.labelDPSubject.Location.X - 2 * LocationAndSizeMethods.HorizontalDistanceNextControl,
            (int)Math.Round(this.buttonDPBack.Graphics.MeasureString(this.featuresClass.Subject, this.labelDPSubject.Font).Height) + 5);

        this.labelDPBody.Text = this.featuresClass.Body;
        this.labelDPBody.Font = Fonts.FontsDP.DescribingFontsForLabelsBeforeTextBoxes;
        this.labelDPBody.Location = LocationAndSizeMethods.GetLocationBelowControl(this.labelDPSubject);
        // Fills the space between the subject and the buttons; scroll bars are chosen only after
        // this size is set.
        this.labelDPBody.Size = LocationAndSizeMethods.GetSizeAboveButtonsAndBelowControl(this.labelDPSubject, this.buttonDPBack);
        this.labelDPBody.ScrollBars = LocationAndSizeMethods.GetVerticalScrollBarsIfNeeded(this.labelDPBody);

        // TimeMade is converted to local time and formatted with the default ToString for the
        // current culture.
        this.labelDPTimeMade.Text = this.featuresClass.TimeMade.LocalDateTime.ToString();
        this.labelDPTimeMade.Font = Fonts.FontsDP.DescribingFontsForLabelsBeforeTextBoxes;
        // The size is set before the location because right-aligning under the body depends on
        // this label's width.
        this.labelDPTimeMade.Size = LocationAndSizeMethods.GetSizeAdjustedForFontAndText(this.labelDPTimeMade);
        this.labelDPTimeMade.Location = LocationAndSizeMethods.GetLocationAlignedRightUnderControl(this.labelDPTimeMade, this.labelDPBody);
        this.labelDPTimeMade.ScrollBars = ScrollBars.None;
        this.buttonDPBack.Focus();

        this.listViewDPAttachments = new ListViewDP(this, true);
        // When the count is zero or below, the list is hidden and no names are fetched.
        if (this.featuresClass.Attachments > 0)
        {
            // Two buttons wide and one button tall, so the list sits in the button row to the
            // right of Back.
            this.listViewDPAttachments.Size = new Size(this.buttonDPBack.Width * 2, this.buttonDPBack.Height);
            this.listViewDPAttachments.Location = LocationAndSizeMethods.GetLocationRightOfControl(this.buttonDPBack);

            // A width of -2 makes the column size itself to its header text.
            this.listViewDPAttachments.Columns.Add(WordsDP.Attachments, -2);
            string[] attachments = FeaturesOperations.GetAttachmentNames(this.featuresClass);
            foreach (string attachment in attachments)
            {
                // Each name becomes the item text, and the Read and Export handlers later pass
                // that text back as the lookup key.
                this.listViewDPAttachments.Items.Add(new ListViewItem(attachment));
            }
        }
        else
        {
            this.listViewDPAttachments.Visible = false;
        }
        this.buttonDPSave = ObsaLin.Controls.Buttons.GetExportButton(this);
        this.buttonDPSave.Click += ButtonDPSave_Click;

        this.buttonDPRead = ObsaLin.Controls.Buttons.GetReadButton(this);
        this.buttonDPRead.Click += ButtonDPRead_Click;

        // Read is chained to the right of the list and Export to the right of Read, so moving the
        // list moves both.
        this.buttonDPRead.Location = LocationAndSizeMethods.GetLocationRightOfControl(this.listViewDPAttachments);
        this.buttonDPSave.Location = LocationAndSizeMethods.GetLocationRightOfControl(this.buttonDPRead);

        this.labelDPSubject.GotFocus += LabelDPSubject_GotFocus;
    }
    #endregion

    #region Dispose
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    #endregion
    #region Designer
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompanyManagementForm));
        this.SuspendLayout();
        // 
        // FeatureDetailsForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(781, 581);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "FormViewDealerFeatures";
        this.ShowIcon = false;
        this.Text = "FormViewDealerFeatures";
        this.ResumeLayout(false);

    }
    #endregion
    #region Events

    /// <summary>
    /// Handles each selected item independently. It fetches the bytes, writes them into the temp
    /// folder under the file-name part of the item text, and opens the file with its default
    /// application.
    /// </summary>
    private void ButtonDPRead_Click(object sender, EventArgs e)
    {
        if (this.listViewDPAttachments.SelectedIndices.Count > 0)
        {
            for (int i = 0; i < this.listViewDPAttachments.SelectedIndices.Count; i++)
            {
                int index = this.listViewDPAttachments.SelectedIndices[i];
                byte[] fileData = FeaturesOperations.GetAttachmentData(this.featuresClass, this.listViewDPAttachments.Items[index].SubItems[0].Text);
                string tempDir = Path.GetTempPath();
                // Path.GetFileName drops any directory part of the item text, so the copy always
                // lands directly in the temp folder; an existing file of that name is overwritten.
                string fileName = Path.Combine(tempDir, Path.GetFileName(this.listViewDPAttachments.Items[index].SubItems[0].Text));
                try
                {
                    File.WriteAllBytes(fileName, fileData);
                }
                catch (IOException exception)
                {
                    // A viewer may still hold the copy from an earlier read open.
                    new MessageBoxDP(exception.Message, MessageBoxDP.MessageBoxDPButtons.OK).ShowDialog();
                    // Skips opening only this item; the remaining selected items are still
                    // processed.
                    continue;
                }

                // Open the file using the default associated application
                Process.Start(fileName);
            }
        }
        else
        {
            // With no selection, only this message is shown.
            ObsaLin.Controls.MessageBoxDP messageBoxDPError = new ObsaLin.Controls.MessageBoxDP(WordsDP.NothingSelected, MessageBoxDP.MessageBoxDPButtons.OK);
            messageBoxDPError.ShowDialog();
        }
    }

    private void ButtonDPSave_Click(object sender, EventArgs e)
    {
        if (this.listViewDPAttachments.SelectedIndices.Count > 0)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            // The folder is asked for once, before the loop; cancelling returns with nothing
            // written.
            DialogResult dialogResult = folderBrowserDialog.ShowDialog();
            if (dialogResult != DialogResult.OK)
            {
                return;
            }

            for (int i = 0; i < this.listViewDPAttachments.SelectedIndices.Count; i++)
            {
                int index = this.listViewDPAttachments.SelectedIndices[i];
                byte[] fileData = FeaturesOperations.GetAttachmentData(this.featuresClass, this.listViewDPAttachments.Items[index].SubItems[0].Text);
                string tempDir = folderBrowserDialog.SelectedPath;
                // Every selected attachment goes into the chosen folder under its file-name part,
                // replacing any file of the same name.
                string fileName = Path.Combine(tempDir, Path.GetFileName(this.listViewDPAttachments.Items[index].SubItems[0].Text));
                File.WriteAllBytes(fileName, fileData);
            }
        }
        else
        {
            ObsaLin.Controls.MessageBoxDP messageBoxDPError = new ObsaLin.Controls.MessageBoxDP(WordsDP.NothingSelected, MessageBoxDP.MessageBoxDPButtons.OK);
            messageBoxDPError.ShowDialog();
        }
    }

    private void LabelDPSubject_GotFocus(object sender, EventArgs e)
    {
        // Redirects only the first focus event, keeping the initial focus on the back button;
        // later focus on the subject is left alone.
        if (this.firstTimeTextBox)
        {
            this.buttonDPBack.Focus();
            this.firstTimeTextBox = false;
        }
    }

    private void ButtonDPBack_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        Close();
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }

    /// <summary>
    /// Does not close this form; ButtonDPBack_Click closes it after calling here.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        DealerFeaturesForm f = new DealerFeaturesForm(this.UserClass, this.MainMenuForm, GetPositionAndSize());
        f.Visible = true;
        f.Activate();
    }
    #endregion
}
