/*
 * A dialog that holds a list and two buttons; it is sized to half the primary screen and centered
 * on it. The use button closes the dialog with OK only when exactly one list item is selected, and
 * otherwise shows a message. The close button sets Cancel. The list is filled through the two
 * PopulateListViewForMenu overloads.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using DigPilotMath;
using DigPilotLanguage.Properties;
using DigPilotIOMethods;
using ClassDefinitions;

namespace ObsaLin.Controls.Forms
{
	public class SelectFromListInCurrentWindowForm : DorneLiaStandardForm
	{
		// the base class requires the following two constructors
		public SelectFromListInCurrentWindowForm()
		{
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public ButtonDP buttonDPCloseButton;
		public ButtonDP buttonDPUseButton;
		public ListViewDP listViewDP;

	    
		public SelectFromListInCurrentWindowForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation formSizeAndLocationInformation) : base(userClass, mainMenuForm, formSizeAndLocationInformation)
		{
            Location = new Point(Location.X + 100, Location.Y + 100);

			UserClass = userClass;
			MainMenuForm = mainMenuForm;

			this.buttonDPCloseButton = Buttons.GetCloseButton(this);
			this.buttonDPUseButton = Buttons.GetCheckButton(this);

			this.buttonDPCloseButton.Click += new System.EventHandler(this.buttonCloseButton_Click);
			this.buttonDPUseButton.Click += new System.EventHandler(this.buttonUseButton_Click);
			
			listViewDP = new ListViewDP(this, false);

            StartPosition = FormStartPosition.CenterScreen;
            // Half of the primary screen, rounded. For example, a 1920 by 1080 screen gives 960 by
            // 540.
            Size size = new Size((int)System.Math.Round(Screen.PrimaryScreen.Bounds.Width / 2.0), (int)System.Math.Round(Screen.PrimaryScreen.Bounds.Height / 2.0));
            Size = size;

			this.AutoScroll = false;

            // Both buttons share this row. With a form height of 540 and a button height of 60, y
            // = 540 - 60 - 20 = 460. The use button is then right-aligned 10 pixels from the right
            // edge of the form.
            int y = size.Height - buttonDPUseButton.Height - 20;
            buttonDPUseButton.Location = new Point(size.Width - buttonDPUseButton.Width - 10, y);
            buttonDPCloseButton.Location = new Point(buttonDPCloseButton.Location.X, y);

			// The list height is the space above the buttons minus a scaled margin.
			listViewDP.Size = new Size(size.Width - 40, y - listViewDP.Location.Y - LocationAndSizeMethods.AdjustToScreenSize(10));
        }

		private void buttonUseButton_Click(object sender, EventArgs e)
		{
			// Both zero and several selected items lead to the message. When the form was opened
			// with ShowDialog, setting DialogResult closes it and hands that value back to the
			// caller.
			if (listViewDP.SelectedIndices.Count == 1)
			{
				DialogResult = DialogResult.OK;
			}
			else
			{
				MessageBoxDP messageBoxDP = new MessageBoxDP(WordsDP.NoFilesSelected, MessageBoxDP.MessageBoxDPButtons.OK);
				messageBoxDP.ShowDialog();
			}
		}

		private void buttonCloseButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Perform what would happen when the back button is clicked
		/// </summary>
		public override void ToGoWhenBackButtonPressed()
		{
		}

		public override void OnCrossPressed(FormClosingEventArgs e)
		{
		}

		/// <summary>
		/// The two overloads forward to different ListViewDP methods, one for each item type.
		/// </summary>
		public void PopulateListViewForMenu(string heading, CompanyClass[] companies)
		{
			listViewDP.AddItemsForMenu(heading, companies);
		}

		public void PopulateListViewForMenu(string heading, BenchmarkAccuracyClass[] benchmarkAccuracies)
		{
			listViewDP.PopulateListViewForMenu(heading, benchmarkAccuracies);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Text = global::PrivateLanguage.ComputerLanguage.StringRepository.GetString(roott.orr, 897829657);
		}
		#endregion
	}
}
