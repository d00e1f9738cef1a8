using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using DigPilotMath;
using ClassDefinitions;

namespace ObsaLin.Controls.Forms
{
	/// <summary>
	/// Base form that holds the site being worked on and the user's access rights on that site.
	/// Both are stored as given, and null is not checked.
	/// </summary>
	public abstract class SitesStandardForm : DorneLiaStandardForm
	{
		// the base class requires the following two constructors
		public SitesStandardForm()
		{

		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private SiteClass siteClass;
		private AccessRightsClass accessRightsOfUserOnParticularSite;
	    
		public SitesStandardForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation formSizeAndLocationInformation, SiteClass siteClass, AccessRightsClass accessRightsOfUserOnParticularSite) : base(userClass, mainMenuForm, formSizeAndLocationInformation)
		{
			UserClass = userClass;
			MainMenuForm = mainMenuForm;

			this.siteClass = siteClass;
			this.accessRightsOfUserOnParticularSite = accessRightsOfUserOnParticularSite;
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

		/// <summary>
		/// Settable so a derived form can replace the rights after construction.
		/// </summary>
		public AccessRightsClass AccessRightsOfUserOnParticularSite
		{
			get { return accessRightsOfUserOnParticularSite; }

			set { accessRightsOfUserOnParticularSite = value; }
		}

		public SiteClass SiteClass
		{
			get { return siteClass; }

			set { siteClass = value; }
		}
	}
}
