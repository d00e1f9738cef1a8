using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using ObsaLin.Fonts;
using ClassDefinitions;
using DigPilotLanguage.Properties;

namespace ObsaLin.Controls.Forms
{
	/// <summary>
	/// Adds menu navigation (back, next, info) to the access-parameter list. The list from the base
	/// is built first, and these buttons are added afterwards.
	/// </summary>
	public abstract class SetAccessParametersStandardFormMenu : SetAccessParametersStandardForm
	{
		// the base class requires the following two constructors
		public SetAccessParametersStandardFormMenu()
		{
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public ButtonDP buttonDPNext;
		public ButtonDP buttonDPBack;
		public ButtonDP buttonDPInfo;

	    
		public SetAccessParametersStandardFormMenu(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation formSizeAndLocationInformation) : base(userClass, mainMenuForm, formSizeAndLocationInformation)
		{
			UserClass = userClass;
			MainMenuForm = mainMenuForm;

			this.buttonDPBack = Buttons.GetMenuBackButton(this);
			// Regular is the ordinary menu-next style.
			this.buttonDPNext = Buttons.GetMenuNextButton(this, Buttons.TypeOfMenuButton.Regular);
			this.buttonDPInfo = Buttons.GetInfoButton(this);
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
			this.Text = global::PrivateLanguage.ComputerLanguage.StringRepository.GetString(roott.orr, 897830552);
		}
		#endregion
	}
}
