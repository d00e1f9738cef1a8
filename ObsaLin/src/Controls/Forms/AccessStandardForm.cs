using ClassDefinitions;

namespace ObsaLin.Controls.Forms
{
	/// <summary>
	/// Access base form: back, add and delete buttons with a list view of who has access.
	/// </summary>
	public abstract class AccessStandardForm : DorneLiaStandardForm
	{
		// the base class requires the following two constructors
		public AccessStandardForm()
		{
		}

		protected ButtonDP buttonDPBackButton;
		protected ButtonDP buttonDPDeleteButton;
		protected ButtonDP buttonDPAddButton;

		protected ListViewDP listViewDP;

		public AccessStandardForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation formSizeAndLocationInformation) : base(userClass, mainMenuForm, formSizeAndLocationInformation)
		{
			this.buttonDPBackButton = Buttons.GetBackButton(this);
			this.buttonDPAddButton = Buttons.GetAddButton(this);
			this.buttonDPDeleteButton = Buttons.GetDeleteButton(this);

			listViewDP = new ListViewDP(this, true);
		}
	}
}
