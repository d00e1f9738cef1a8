using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using DigPilotLanguage.Properties;
using ObsaLin.Fonts;
using DigPilotLanguage;
using ClassDefinitions;

namespace ObsaLin.Controls.Forms
{
	/// <summary>
	/// Site-access base form: back, add, delete and edit buttons with a list view. The site and
	/// access rights are kept by SitesStandardForm.
	/// </summary>
	public abstract class SitesAccessStandardForm : SitesStandardForm
	{
		// the base class requires the following two constructors
		public SitesAccessStandardForm()
		{
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public ButtonDP buttonDPBackButton;
		public ButtonDP buttonDPAddButton;
		public ButtonDP buttonDPDeleteButton;
		public ButtonDP buttonDPEditButton;
		
		public ListViewDP listViewDP;

		public SitesAccessStandardForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation formSizeAndLocationInformation, SiteClass siteClass, AccessRightsClass accessRightsOfUserOnParticularSite) : base(userClass, mainMenuForm, formSizeAndLocationInformation, siteClass, accessRightsOfUserOnParticularSite)
		{
			this.buttonDPBackButton = Buttons.GetBackButton(this);
			this.buttonDPAddButton = Buttons.GetAddButton(this);
			this.buttonDPDeleteButton = Buttons.GetDeleteButton(this);
			this.buttonDPEditButton = Buttons.GetEditButton(this);
			
			// Created after the buttons; the true flag is the same one
			// SelectFromListViewStandardForm passes.
			listViewDP = new ListViewDP(this, true);							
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
			this.Text = global::PrivateLanguage.ComputerLanguage.StringRepository.GetString(roott.orr, 897830578);
		}
		#endregion
	}
}
