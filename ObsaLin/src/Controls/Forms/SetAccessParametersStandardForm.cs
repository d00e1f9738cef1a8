using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using DigPilotMath;
using ClassDefinitions;

namespace ObsaLin.Controls.Forms
{
	/// <summary>
	/// Base for access-right pages: a single-column checkbox list in the area
	/// LocationAndSizeMethods sets aside for access parameters.
	/// </summary>
	public abstract class SetAccessParametersStandardForm : DorneLiaStandardForm
	{
		// the base class requires the following two constructors
		public SetAccessParametersStandardForm()
		{
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

        public ListViewDPSingleColumnWithCheckBoxes listViewDP;	    
        
		public SetAccessParametersStandardForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation formSizeAndLocationInformation) : base(userClass, mainMenuForm, formSizeAndLocationInformation)
		{
			UserClass = userClass;
			MainMenuForm = mainMenuForm;

            // The list is created in the constructor, so derived forms can fill it straight after
            // calling base.
            listViewDP = new ListViewDPSingleColumnWithCheckBoxes(this, LocationAndSizeMethods.RectangleAccessParameters(this));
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
			this.Text = global::PrivateLanguage.ComputerLanguage.StringRepository.GetString(roott.orr, 897829186);
		}
		#endregion
	}
}
