/*
 * Displays one news item: its subject, body and creation time on a panel above the buttons, plus a
 * list of attachment names when the item has any. Read copies each selected attachment into the
 * temporary folder and opens it, and Export writes each selected attachment into a folder the user
 * picks; both fetch the bytes by name through NewsOperations. Back and the window's close button
 * both open a new NewsForm.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using ObsaLin.Fonts;
using DigPilotLanguage.Properties;

/// <summary>
/// This form is for viewing data associated with a news.
/// </summary>
public sealed class ViewNewsForm : DorneLiaStandardForm
{
    IContainer components;
    ButtonDP buttonDPBack;
    ButtonDP buttonDPRead;
    ButtonDP buttonDPExport;

    LabelDPText labelDPSubject;
    LabelDPText labelDPDescription;
    LabelDPText labelDPDateAndTime;

    PanelDP panel;
    NewsClass _news;

    ListViewDP attachments;

    /// <summary>
    /// Makes the subject label hand focus back to Back only the first time it receives focus; later
    /// focus on the label is kept.
    /// </summary>
    bool _firstTry = true;
    /// <summary>
    /// This is the constructor for the ViewNewsForm form.
    /// This form is for viewing data in a news.
    /// </summary>
    /// <param name="user">Holds information of the current user.</param>
    /// <param name="formFromWhichThisFormWasCalled">The form from which this form was called.</param>
    /// <param name="formSizeAndLocationInformation">Location and size information for the form about to be called.</param>
    /// <param name="news">The specific news.</param>
    public ViewNewsForm(UserClass user, DorneLiaStandardForm formFromWhichThisFormWasCalled,
        FormSizeAndLocationInformation formSizeAndLocationInformation, NewsClass news )
        : base(user, formFromWhichThisFormWasCalled, formSizeAndLocationInformation)
    {
        _news = news;
        Text = WordsDP.FormNames_ViewNewsForm;
        panel = new PanelDP(this, LocationAndSizeMethods.GetRectangleAboveButtons());

        buttonDPBack = Buttons.GetBackButton(this);
        buttonDPBack.Click += buttonDPBack_Click;

        labelDPSubject = new LabelDPText(panel);
        labelDPDescription = new LabelDPText(panel);
        labelDPDateAndTime = new LabelDPText(panel);

        // Back's form X minus the panel's X gives panel coordinates: Back at X 20 and the panel at
        // X 10 put the label at 10 inside the panel, in line with Back.
        labelDPSubject.Location = new Point(buttonDPBack.Location.X - panel.Location.X, 0); //0 to panel.
        labelDPSubject.Font = FontsDP.HeadingTextFont;
        labelDPSubject.Text = news.Subject;
        // Width runs to the form's right edge less two standard gaps; height is the measured
        // subject height rounded to whole pixels plus 5, so 18.4 becomes 18 + 5 = 23.
        labelDPSubject.Size = new Size(this.Width - labelDPSubject.Location.X - 2 * LocationAndSizeMethods.HorizontalDistanceNextControl, (int)Math.Round( buttonDPBack.Graphics.MeasureString(news.Subject, labelDPSubject.Font).Height,0 ) + 5);

        labelDPDescription.Text = news.Body;
        labelDPDescription.Font = FontsDP.DescribingFontsForLabelsBeforeTextBoxes;
        labelDPDescription.Location = LocationAndSizeMethods.GetLocationBelowControl(labelDPSubject );
        labelDPDescription.Size = LocationAndSizeMethods.GetSizeAboveButtonsAndBelowControl( labelDPSubject, buttonDPBack );
        labelDPDescription.ScrollBars = LocationAndSizeMethods.GetVerticalScrollBarsIfNeeded(labelDPDescription);

        // TimeMade is converted to the local time zone and formatted with the current culture's
        // default pattern.
        labelDPDateAndTime.Text = news.TimeMade.LocalDateTime.ToString();
        labelDPDateAndTime.Font = FontsDP.DescribingFontsForLabelsBeforeTextBoxes;
        // The size is set first so that the right-alignment call, which receives this label, sees
        // its final size.
        labelDPDateAndTime.Size = LocationAndSizeMethods.GetSizeAdjustedForFontAndText(labelDPDateAndTime);
        labelDPDateAndTime.Location = LocationAndSizeMethods.GetLocationAlignedRightUnderControl(labelDPDateAndTime, labelDPDescription );
        labelDPDateAndTime.ScrollBars = ScrollBars.None;
        buttonDPBack.Focus();

        // The list is created even without attachments and is only hidden, because Read is placed
        // right of it in either case; without attachments its size and location are not set here.
        attachments = new ListViewDP(this,true );
        if (_news.Attachments > 0)
        {
            attachments.Size = new Size(buttonDPBack.Width*2, buttonDPBack.Height);
            attachments.Location = LocationAndSizeMethods.GetLocationRightOfControl(buttonDPBack);
            // A column width of -2 sizes the column to its header text.
            attachments.Columns.Add(WordsDP.Attachments, -2);
            // Each name becomes one row, and the row's text is later the key passed to
            // GetAttachmentData.
            string[] attachmentNames = NewsOperations.GetAttachmentNames(_news );
            foreach (string attachmentsName in attachmentNames)
            {
                attachments.Items.Add( new ListViewItem(attachmentsName));               
            }
        }
        else
        {
            attachments.Visible = false;
        }

        buttonDPExport = Buttons.GetExportButton(this);
        buttonDPExport.Click += buttonDPExport_Click;

        buttonDPRead = Buttons.GetReadButton(this);
        buttonDPRead.Click += buttonDPRead_Click;

        buttonDPRead.Location = LocationAndSizeMethods.GetLocationRightOfControl(attachments);
        buttonDPExport.Location = LocationAndSizeMethods.GetLocationRightOfControl(buttonDPRead);

        labelDPSubject.GotFocus += labelDPSubject_GotFocus;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    void InitializeComponent()
    {
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(CompanyManagementForm));
        SuspendLayout();
        //
        // FormViewDataNews
        //
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(781, 581);
        FormBorderStyle = FormBorderStyle.FixedSingle;
        Name = @"FormViewDataNews";
        ShowIcon = false;
        Text = @"FormViewDataNews";
        ResumeLayout(false);

    }

    void buttonDPRead_Click(object sender, EventArgs e)
    {
        if (attachments.SelectedIndices.Count > 0)
        {

            for (int i = 0; i < attachments.SelectedIndices.Count; i++)
            {
                string attachmentName = attachments.Items[attachments.SelectedIndices[i]].SubItems[0].Text;
                byte[] file = NewsOperations.GetAttachmentData(_news, attachmentName);

                string tempFolder = System.IO.Path.GetTempPath();
                // GetFileName keeps only the last part of the attachment name, so the copy lands
                // directly in the temp folder; two attachments with the same file name write to
                // the same path.
                string combine = System.IO.Path.Combine(tempFolder, System.IO.Path.GetFileName(attachmentName));
                try
                {
                    System.IO.File.WriteAllBytes(combine, file);
                }
                catch (System.IO.IOException exception)
                {
                    // A viewer may still hold the copy from an earlier read open.
                    new MessageBoxDP(exception.Message, MessageBoxDP.MessageBoxDPButtons.OK).ShowDialog();
                    // A failed write skips only this attachment; the remaining selected ones are
                    // still written and opened.
                    continue;
                }
                System.Diagnostics.Process.Start(combine);
            }
        }
        else
        {
            // Also reached when the news has no attachments, since the hidden list then has no
            // rows to select.
            var messageBox = new MessageBoxDP(WordsDP.NothingSelected, MessageBoxDP.MessageBoxDPButtons.OK);
            messageBox.ShowDialog();
        }
    }

    void buttonDPExport_Click(object sender, EventArgs e)
    {
        if (attachments.SelectedIndices.Count > 0)
        {
            var folderBrowserDialog = new FolderBrowserDialog();
            DialogResult dialogResult = folderBrowserDialog.ShowDialog();
            // Cancelling the folder dialog ends the export before any attachment is fetched.
            if (dialogResult != DialogResult.OK)
            {
                return;
            }
            for (int i = 0; i < attachments.SelectedIndices.Count; i++)
            {
                string attachmentName = attachments.Items[attachments.SelectedIndices[i]].SubItems[0].Text;
                byte[] file = NewsOperations.GetAttachmentData(_news, attachmentName);

                // ReSharper disable AssignNullToNotNullAttribute
                // The folder cannot be null, since the OK button has been pressed.
                string combine = System.IO.Path.Combine(folderBrowserDialog.SelectedPath,
                // ReSharper restore AssignNullToNotNullAttribute
                    System.IO.Path.GetFileName(attachmentName));
                // WriteAllBytes replaces any file of the same name in the chosen folder.
                System.IO.File.WriteAllBytes(combine, file);
            }
        }
        else
        {
            var messageBox = new MessageBoxDP(WordsDP.NothingSelected, MessageBoxDP.MessageBoxDPButtons.OK);
            messageBox.ShowDialog();
        }
    }

    void labelDPSubject_GotFocus(object sender, EventArgs e)
    {
        if (_firstTry)
        {
            buttonDPBack.Focus();
            _firstTry = false;
        }
    }

    void buttonDPBack_Click(object sender, EventArgs e)
    {
       ToGoWhenBackButtonPressed();
       Close();
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }

    /// <summary>
    /// This method designates what should happen when the back button is pressed.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        // Back always leads to a fresh NewsForm, whichever form opened this one.
        var news = new NewsForm(UserClass, MainMenuForm, GetPositionAndSize());
        news.Visible = true;
        news.Activate();
    }
}
