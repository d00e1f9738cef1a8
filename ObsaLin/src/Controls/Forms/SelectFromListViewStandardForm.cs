using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using DigPilotLanguage.Properties;
using ClassDefinitions;

namespace ObsaLin.Controls.Forms
{
	/// <summary>
	/// Base for list-selection pages: menu back, next and info buttons over a list view. Derived
	/// forms attach the handlers.
	/// </summary>
	public abstract class SelectFromListViewStandardForm : DorneLiaStandardForm
	{
		// the base class requires the following two constructors
		public SelectFromListViewStandardForm()
		{
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public ButtonDP buttonDPBackButton;
		public ButtonDP buttonDPNextButton;
		public ButtonDP buttonDPInfoButton;
		public ListViewDP listViewDP;
	    
		public SelectFromListViewStandardForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation formSizeAndLocationInformation) : base(userClass, mainMenuForm, formSizeAndLocationInformation)
		{
			UserClass = userClass;
			MainMenuForm = mainMenuForm;

			this.buttonDPBackButton = Buttons.GetMenuBackButton(this);
			// Regular is the ordinary menu-next style.
			this.buttonDPNextButton = Buttons.GetMenuNextButton(this, Buttons.TypeOfMenuButton.Regular);
			this.buttonDPInfoButton = Buttons.GetInfoButton(this);
			// The list is created after the buttons, so its layout may depend on where they are.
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
			this.Text = global::PrivateLanguage.ComputerLanguage.StringRepository.GetString(roott.orr, 897829123);
		}
		#endregion
	}
}
