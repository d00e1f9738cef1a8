/*
 * A form for writing a message. It has a back and a send button, and a panel with a subject label
 * and text box, then a body label and a text box that fills the rest of the panel. Pressing the
 * window cross runs the same action as the back button.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using DigPilotMath;
using ObsaLin.Controls.Labels;
using DigPilotIOMethods;
using ClassDefinitions;
using DigPilotLanguage.Properties;
using ObsaLin.Colors;

namespace ObsaLin.Controls.Forms
{
	/// <summary>
	/// Summary description for SendMessageForm.
	/// </summary>
	public abstract class SendMessageForm : DorneLiaStandardForm
	{
		public ButtonDP buttonDPBack;
		public ButtonDP buttonDPSend;
		private LabelDP labelSubject;
		private LabelDP labelBody;
		public TextBoxDP textBoxDPSubject;
		public TextBoxDP textBoxDPBody;
		public PanelDP panelDP;
		private System.ComponentModel.IContainer components;

		public SendMessageForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation formSizeAndLocationInformation) : base(userClass, mainMenuForm, formSizeAndLocationInformation)
		{
			this.buttonDPBack = Buttons.GetBackButton(this);
			this.buttonDPSend = Buttons.GetSendButton(this);

			this.panelDP = new PanelDP(this, LocationAndSizeMethods.GetRectangleAboveButtons());

			LocationAndSizeMethods.SetInputControls(out this.labelSubject, this.panelDP, 2);
			LocationAndSizeMethods.SetInputControlsRemainingWidth(out this.textBoxDPSubject, this.panelDP, 3);
			LocationAndSizeMethods.SetInputControls(out this.labelBody, this.panelDP, 4);

			// The back button must exist first, because the body box is sized against it.
			LocationAndSizeMethods.SetTextBoxDPForRemainingSpace(out this.textBoxDPBody, this.panelDP, 5, this.buttonDPBack);

			// Limits the subject to 4000 characters. The body box gets no limit here.
			this.textBoxDPSubject.MaxLength = 4000;

			this.labelSubject.Text = WordsDP.Subject + Words_General.Colon;
			this.labelBody.Text = WordsDP.Body + Words_General.Colon;
			
			// Each later call lands on top, so the send button ends up topmost, then back, then
			// the body box.
			this.textBoxDPBody.BringToFront();
			this.buttonDPBack.BringToFront();
			this.buttonDPSend.BringToFront();
		}

		public override void OnCrossPressed(FormClosingEventArgs e)
		{
			ToGoWhenBackButtonPressed();  
		}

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

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SendMessageForm));
			this.SuspendLayout();
			// 
			// SendMessageForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(781, 581);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "SendMessageForm";
			this.ShowIcon = false;
			this.Text = "SendMessageForm";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
