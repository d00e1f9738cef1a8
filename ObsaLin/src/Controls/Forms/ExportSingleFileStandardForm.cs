using System.ComponentModel;
using DigPilotLanguage;
using ObsaLin.Controls.Labels;
using ClassDefinitions;

namespace ObsaLin.Controls.Forms
{
    /// <summary>
    /// The export form object is a part of the list forms, and it is used to export the list forms to a file. The form
    /// is build so that the calling class can provided with a string used to describe what is exported. So that the user
    /// is told what is planed to be exported.
    /// </summary>
    public abstract class ExportSingleFileStandardForm : DorneLiaStandardForm
    {
        #region Private members

        private System.ComponentModel.IContainer components = null;

        public ButtonDP buttonDPBack;
        public ButtonDP buttonDPExport;
        /// <summary>
        /// Created with every instance, including the parameterless constructor.
        /// </summary>
        public System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
        public LabelDP labelDPMessage;
        #endregion

        #region Constructors and Dispose

        //=================================================================
        /// <summary>
        /// Constructor used by the forms that uses this class
        /// </summary>
        //=================================================================
        public ExportSingleFileStandardForm()
            : base()
        {

        }

        //=================================================================
        /// <summary>
        /// Basic construcotor
        /// </summary>
        //=================================================================
        public ExportSingleFileStandardForm( UserClass userClass,
                      DorneLiaStandardForm mainMenuForm,
                      FormSizeAndLocationInformation formSizeAndLocationInformation)
            : base( userClass,
                              mainMenuForm,
                              formSizeAndLocationInformation )
        {
            this.UserClass = userClass;
            this.MainMenuForm = mainMenuForm;

            buttonDPBack = Buttons.GetBackButton(this);
            buttonDPExport = Buttons.GetExportButton(this);
            // The subclass sets the message text to tell the user what will be exported.
            labelDPMessage = LabelMethods.GetLabelMessageWindow(this);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "ExportForm";
        }
        #endregion

        #endregion      Constructors
    }
}
