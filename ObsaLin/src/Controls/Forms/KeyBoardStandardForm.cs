/*
 * An on-screen keyboard form. It lays out a text box and rows of letter keys on a panel, then
 * pastes each clicked key's text into the text box in the current case. The constructor rebuilds
 * the whole layout with a growing offset until the right-most key of the top row fits on the
 * screen. Only after that does it attach click handlers, because every rebuild replaces all the
 * key objects. One shift flag decides both the case shown on the keys and the case that is pasted.
 * The Name keyboard starts with shift on and drops it after the first key.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using DigPilotMath;
using DigPilotLanguage.Properties;
using ObsaLin.Fonts;
using DigPilotLanguage;
using ObsaLin.Controls.Labels;
using DigPilotIOMethods;
using ClassDefinitions;
using System.Threading;
using ObsaLin.Colors;

namespace ObsaLin.Controls.Forms
{
	public abstract class KeyBoardStandardForm : DorneLiaStandardForm
	{
		// the base class requires the following two constructors
		public KeyBoardStandardForm()
		{
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private TypeOfKeyBoard typeOfKeyBoard;

		/// <summary>
		/// Parent of the text box and of every key. SetButtons(int) empties and refills it, and
		/// SetButtons() walks its controls to change their case.
		/// </summary>
		private PanelDP panel;
		/// <summary>
		/// This field and the key fields below it are reassigned on every SetButtons(int) call, so
		/// they always point at the keys of the last rebuild.
		/// </summary>
		private ButtonDP qButton;
		private ButtonDP wButton;
		private ButtonDP eButton;
		private ButtonDP rButton;
		private ButtonDP tButton;
		private ButtonDP yButton;
		private ButtonDP uButton;
		private ButtonDP iButton;
		private ButtonDP oButton;
		private ButtonDP pButton;
		private ButtonDP aButton;
		private ButtonDP sButton;
		private ButtonDP dButton;
		private ButtonDP fButton;
		private ButtonDP gButton;
		private ButtonDP hButton;
		private ButtonDP jButton;
		private ButtonDP kButton;
		private ButtonDP lButton;
		private ButtonDP zButton;
		private ButtonDP xButton;
		private ButtonDP cButton;
		private ButtonDP vButton;
		private ButtonDP bButton;
		private ButtonDP nButton;
		private ButtonDP mButton;
		private ButtonDP æButton;
		private ButtonDP øButton;
		private ButtonDP åButton;
		private ButtonDP capitalLetters;
		private ButtonDP back;
		private ButtonDP spaceButton;
		/// <summary>
		/// Also recreated on each rebuild, like the keys.
		/// </summary>
		private TextBoxDP textBoxDP;
		/// <summary>
		/// True means the keys show and paste upper case. It is changed only through
		/// SetKeyBoardToCapitalLetters.
		/// </summary>
		private bool shiftOn;
		/// <summary>
		/// Set to true by the first PasteText call and never reset in this class, so the Name
		/// keyboard drops shift only once per form.
		/// </summary>
		private bool firstKeyTyped;

		/// <summary>
		/// Name starts in capitals and switches to lower case after the first key. The other value
		/// starts in lower case and leaves shift to the user.
		/// </summary>
		public enum TypeOfKeyBoard {Name, KeyboardWithSpaceCharactersAndNumbers}

		public KeyBoardStandardForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation formSizeAndLocationInformation, TypeOfKeyBoard typeOfKeyBoard) : base(userClass, mainMenuForm, formSizeAndLocationInformation)
		{
			UserClass = userClass;
			MainMenuForm = mainMenuForm;

			this.typeOfKeyBoard = typeOfKeyBoard;

			// The panel must exist before SetButtons runs, because every control is placed in it.
			this.panel = new PanelDP(this, LocationAndSizeMethods.GetRectangleKeyBoardPanel());

			// Offset 0 is the first try. The loops below raise it one step at a time.
			SetButtons(0);

			if (LanguageMethods.IsNorwegian(Thread.CurrentThread.CurrentCulture))
            {
				int r = 0;
				// In the Norwegian layout, å is the last key of the top row, right of p, so it is
				// the key that must fit. For example, if å is outside the screen at offsets 0 and
				// 1 but inside at 2, SetButtons runs with 0, 1 and 2, and the layout from offset 2
				// stays.
				while (LocationAndSizeMethods.IsOutsideScreen(this.åButton))
				{
					r++;
					SetButtons(r);
				}
			}
			else
            {
				int r = 0;
				// For other cultures only p has to fit, because å is hidden below.
				while (LocationAndSizeMethods.IsOutsideScreen(this.pButton))
				{
					r++;
					SetButtons(r);
				}

				// The three Norwegian keys are still created but hidden, so p becomes the
				// right-most key that has to fit. They are hidden after the last rebuild, which
				// makes new keys.
				this.æButton.Visible = false;
				this.åButton.Visible = false;
				this.øButton.Visible = false;
			}
			
			// This must come after the last SetButtons(int). Handlers attached before a rebuild
			// would stay on key objects that have been removed from the panel.
			SetEventListeners();

			
			// This runs after the keys exist, because setting the case walks the keys in the
			// panel.
			switch (this.typeOfKeyBoard)
			{
				case TypeOfKeyBoard.Name:
					SetKeyBoardToCapitalLetters(true);
					break;
				default:
					SetKeyBoardToCapitalLetters(false);
					break;
			}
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
			this.Text = global::PrivateLanguage.ComputerLanguage.StringRepository.GetString(roott.orr, 897828895);
		}
		#endregion
		private bool IsShiftOn()
		{
			return shiftOn;
		}
		/// <summary>
		/// Stores the shift state and shows it as the pressed state of the shift key. It then
		/// re-cases every letter key to match.
		/// </summary>
		private void SetKeyBoardToCapitalLetters(bool capitalLetters)
		{
			shiftOn = capitalLetters;

			if (shiftOn)
			{
				this.capitalLetters.Pressed = true;
			}
			else
			{
				this.capitalLetters.Pressed = false;
			}

			SetButtons();
		}
		
		/// <summary>
		/// Attaches one handler per key, including the three Norwegian keys, which stay wired while
		/// hidden. It runs only once, so keys from any later SetButtons(int) call would have no
		/// handlers.
		/// </summary>
		private void SetEventListeners()
		{
			this.åButton.Click += new System.EventHandler(this.åButton_Click);
			this.pButton.Click += new System.EventHandler(this.pButton_Click);
			this.oButton.Click += new System.EventHandler(this.oButton_Click);
			this.iButton.Click += new System.EventHandler(this.iButton_Click);
			this.uButton.Click += new System.EventHandler(this.uButton_Click);
			this.yButton.Click += new System.EventHandler(this.yButton_Click);
			this.tButton.Click += new System.EventHandler(this.tButton_Click);
			this.rButton.Click += new System.EventHandler(this.rButton_Click);
			this.eButton.Click += new System.EventHandler(this.eButton_Click);
			this.wButton.Click += new System.EventHandler(this.wButton_Click);
			this.qButton.Click += new System.EventHandler(this.qButton_Click);
			this.aButton.Click += new System.EventHandler(this.aButton_Click);
			this.sButton.Click += new System.EventHandler(this.sButton_Click);
			this.dButton.Click += new System.EventHandler(this.dButton_Click);
			this.fButton.Click += new System.EventHandler(this.fButton_Click);
			this.gButton.Click += new System.EventHandler(this.gButton_Click);
			this.hButton.Click += new System.EventHandler(this.hButton_Click);
			this.jButton.Click += new System.EventHandler(this.jButton_Click);
			this.kButton.Click += new System.EventHandler(this.kButton_Click);
			this.lButton.Click += new System.EventHandler(this.lButton_Click);
			this.øButton.Click += new System.EventHandler(this.øButton_Click);
			this.æButton.Click += new System.EventHandler(this.æButton_Click);
			this.zButton.Click += new System.EventHandler(this.zButton_Click);
			this.xButton.Click += new System.EventHandler(this.xButton_Click);
			this.cButton.Click += new System.EventHandler(this.cButton_Click);
			this.vButton.Click += new System.EventHandler(this.vButton_Click);
			this.bButton.Click += new System.EventHandler(this.bButton_Click);
			this.nButton.Click += new System.EventHandler(this.nButton_Click);
			this.mButton.Click += new System.EventHandler(this.mButton_Click);
			this.spaceButton.Click += new System.EventHandler(this.spaceButton_Click);
			this.back.Click += new System.EventHandler(this.back_Click);
			this.capitalLetters.Click += new System.EventHandler(this.capitalLetters_Click);
		}

		/// <summary>
		/// Builds the keyboard from scratch and passes offSet unchanged to every key factory. Each
		/// key is placed relative to the key built just before it, so the order of the calls fixes
		/// the layout.
		/// </summary>
		private void SetButtons(int offSet)
		{
			// Removes index 0 until the panel is empty, since each removal shifts the remaining
			// controls down. This drops the text box and keys left by an earlier call.
			while (this.panel.Controls.Count > 0)
			{
				this.panel.Controls.Remove(this.panel.Controls[0]);
			}

			// The text box sits at the top, and q is placed below it to start the first row.
			this.textBoxDP = new TextBoxDP(this.panel, LocationAndSizeMethods.GetRectangleCalculatorText(this.panel), FontsDP.KeyBoardTextFont);

			this.qButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationBelowControl(this.textBoxDP), Words_General.q, offSet);
			this.wButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.qButton), Words_General.w, offSet);
			this.eButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.wButton), Words_General.e, offSet);
			this.rButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.eButton), Words_General.r, offSet);
			this.tButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.rButton), Words_General.t, offSet);
			this.yButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.tButton), Words_General.y, offSet);
			this.uButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.yButton), Words_General.u, offSet);
			this.iButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.uButton), Words_General.i, offSet);
			this.oButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.iButton), Words_General.o, offSet);
			this.pButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.oButton), Words_General.p, offSet);
			this.åButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.pButton), Words_General.å, offSet);

			// Each row starts below the first key of the row above: a is below q, z is below a,
			// and the shift key is below z.
			this.aButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationBelowControl(this.qButton), Words_General.a, offSet);
			this.sButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.aButton), Words_General.s, offSet);
			this.dButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.sButton), Words_General.d, offSet);
			this.fButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.dButton), Words_General.f, offSet);
			this.gButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.fButton), Words_General.g, offSet);
			this.hButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.gButton), Words_General.h, offSet);
			this.jButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.hButton), Words_General.j, offSet);
			this.kButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.jButton), Words_General.k, offSet);
			this.lButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.kButton), Words_General.l, offSet);
			this.øButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.lButton), Words_General.ø, offSet);
			this.æButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.øButton), Words_General.æ, offSet);

			this.zButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationBelowControl(this.aButton), Words_General.z, offSet);
			this.xButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.zButton), Words_General.x, offSet);
			this.cButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.xButton), Words_General.c, offSet);
			this.vButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.cButton), Words_General.v, offSet);
			this.bButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.vButton), Words_General.b, offSet);
			this.nButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.bButton), Words_General.n, offSet);
			this.mButton = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.nButton), Words_General.m, offSet);

			// The shift key. SetButtons() compares against its text to leave it out of re-casing.
			this.capitalLetters = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationBelowControl(this.zButton), Words_General.ArrowUp, offSet);

			// The space key has empty text and its own factory. Its click pastes
			// Words_General.SpaceButton instead.
			this.spaceButton = Buttons.GetSpaceButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.capitalLetters), string.Empty, offSet);

			char arrowLeft = '←';
			// The back key shows a left arrow and ends the bottom row, to the right of space.
			this.back = Buttons.GetKeyBoardButton(this.panel, LocationAndSizeMethods.GetLocationRightOfControl(this.spaceButton), arrowLeft.ToString(), offSet);

			this.capitalLetters.IsMenuButton = true;
		}

		/// <summary>
		/// Re-cases the given text here, so the pasted case follows the shift flag and does not
		/// depend on the key's label.
		/// </summary>
		private void PasteText(string text)
		{
			if (IsShiftOn())
			{
				textBoxDP.Paste(text.ToUpper());
			}
			else
			{
				textBoxDP.Paste(text.ToLower());
			}

			// This block runs only on the first call. On the Name keyboard, typing o and then l
			// gives "Ol": o is pasted in upper case, shift turns off, and l is pasted in lower
			// case. back_Click also calls this method when the caret is past the start, so such a
			// backspace counts as the first key.
			if (!firstKeyTyped)
			{
				firstKeyTyped = true;

				switch (this.typeOfKeyBoard)
				{
					case TypeOfKeyBoard.Name:
						SetKeyBoardToCapitalLetters(false);
						break;
					default:
						break;
				}
			}
		}

		private void capitalLetters_Click(object sender, System.EventArgs e)
		{
			// Toggles shift. The pressed state of the shift key and the key labels follow through
			// SetKeyBoardToCapitalLetters.
			SetKeyBoardToCapitalLetters(!IsShiftOn());

			SetButtons();
		}

		/// <summary>
		/// Re-cases the key texts without rebuilding the keys. Only controls whose type is exactly
		/// ButtonDP are touched, so the text box and any subclass of ButtonDP are skipped. A key
		/// whose text equals the shift key's text is also skipped, which keeps the shift arrow as
		/// it is.
		/// </summary>
		private void SetButtons()
		{
			for (int i = 0; i < this.panel.Controls.Count; i++)
			{
				if (this.panel.Controls[i].GetType() == typeof(ButtonDP) && ((ButtonDP)this.panel.Controls[i]).ButtonText != capitalLetters.ButtonText)
				{
					if (IsShiftOn())
					{
						((ButtonDP)this.panel.Controls[i]).SetTextToUpper();
					}
					else
					{
						((ButtonDP)this.panel.Controls[i]).SetTextToLower();
					}
				}
			}
		}

		/// <summary>
		/// Deletes the selected text, or else the character before the caret. The caret is saved
		/// first, because replacing Text moves it.
		/// </summary>
		private void back_Click(object sender, System.EventArgs e)
		{
			// Example with no selection: the text is "abc" and the caret is at 2. The empty paste
			// runs but changes nothing. The rebuild below gives "a" + "c" = "ac", and the caret is
			// put back at 2 - 1 = 1, between a and c.
			int selectionStart = textBoxDP.SelectionStart;
			int selectionLength = textBoxDP.SelectionLength;

			// With a selection, the empty paste removes it, and the later steps are skipped
			// because the saved length is not 0. A selection that starts at index 0 is left as it
			// is, since this step needs SelectionStart > 0.
			if (textBoxDP.SelectionStart > 0)
			{
				PasteText(string.Empty);
			}

			// Uses the live caret, which the empty paste left in place, together with the saved
			// length. This way a selection that was just deleted does not also lose a character.
			if (textBoxDP.SelectionStart > 0 && selectionLength == 0)
			{
				textBoxDP.Text = textBoxDP.Text.Substring(0, textBoxDP.SelectionStart - 1) + textBoxDP.Text.Substring(textBoxDP.SelectionStart, textBoxDP.Text.Length - textBoxDP.SelectionStart);
			}

			if (selectionStart > 0 && selectionLength == 0)
			{
				textBoxDP.SelectionStart = selectionStart - 1;
			}
		}

		/// <summary>
		/// Each letter handler pastes the current text of its own key, and PasteText applies the
		/// case.
		/// </summary>
		private void vButton_Click(object sender, System.EventArgs e)
		{
			PasteText(vButton.ButtonText);
		}

		private void cButton_Click(object sender, System.EventArgs e)
		{
			PasteText(cButton.ButtonText);
		}

		private void xButton_Click(object sender, System.EventArgs e)
		{
			PasteText(xButton.ButtonText);
		}

		private void zButton_Click(object sender, System.EventArgs e)
		{
			PasteText(zButton.ButtonText);
		}

		private void æButton_Click(object sender, System.EventArgs e)
		{
			PasteText(æButton.ButtonText);
		}

		private void øButton_Click(object sender, System.EventArgs e)
		{
			PasteText(øButton.ButtonText);
		}

		private void åButton_Click(object sender, System.EventArgs e)
		{
			PasteText(åButton.ButtonText);
		}

		private void qButton_Click(object sender, System.EventArgs e)
		{
			PasteText(qButton.ButtonText);
		}

		private void wButton_Click(object sender, System.EventArgs e)
		{
			PasteText(wButton.ButtonText);
		}

		private void eButton_Click(object sender, System.EventArgs e)
		{
			PasteText(eButton.ButtonText);
		}

		private void rButton_Click(object sender, System.EventArgs e)
		{
			PasteText(rButton.ButtonText);
		}

		private void tButton_Click(object sender, System.EventArgs e)
		{
			PasteText(tButton.ButtonText);
		}

		private void yButton_Click(object sender, System.EventArgs e)
		{
			PasteText(yButton.ButtonText);
		}

		private void uButton_Click(object sender, System.EventArgs e)
		{
			PasteText(uButton.ButtonText);
		}

		private void iButton_Click(object sender, System.EventArgs e)
		{
			PasteText(iButton.ButtonText);
		}

		private void oButton_Click(object sender, System.EventArgs e)
		{
			PasteText(oButton.ButtonText);
		}

		private void pButton_Click(object sender, System.EventArgs e)
		{
			PasteText(pButton.ButtonText);
		}

		private void aButton_Click(object sender, System.EventArgs e)
		{
			PasteText(aButton.ButtonText);
		}

		private void sButton_Click(object sender, System.EventArgs e)
		{
			PasteText(sButton.ButtonText);
		}

		private void dButton_Click(object sender, System.EventArgs e)
		{
			PasteText(dButton.ButtonText);
		}

		private void fButton_Click(object sender, System.EventArgs e)
		{
			PasteText(fButton.ButtonText);
		}

		private void gButton_Click(object sender, System.EventArgs e)
		{
			PasteText(gButton.ButtonText);
		}

		private void hButton_Click(object sender, System.EventArgs e)
		{
			PasteText(hButton.ButtonText);
		}

		private void jButton_Click(object sender, System.EventArgs e)
		{
			PasteText(jButton.ButtonText);
		}

		private void kButton_Click(object sender, System.EventArgs e)
		{
			PasteText(kButton.ButtonText);
		}

		private void lButton_Click(object sender, System.EventArgs e)
		{
			PasteText(lButton.ButtonText);
		}

		private void nButton_Click(object sender, System.EventArgs e)
		{
			PasteText(nButton.ButtonText);
		}

		private void mButton_Click(object sender, System.EventArgs e)
		{
			PasteText(mButton.ButtonText);
		}

		private void bButton_Click(object sender, System.EventArgs e)
		{
			PasteText(bButton.ButtonText);
		}

		/// <summary>
		/// Pastes the Words_General.SpaceButton string, not the empty label of the key.
		/// </summary>
		private void spaceButton_Click(object sender, EventArgs e)
		{
			PasteText(Words_General.SpaceButton);
		}

		/// <summary>
		/// Reads or writes the text box built by the last rebuild. SetButtons(int) is only called
		/// in the constructor, so this is the same box for the life of the form.
		/// </summary>
		public string KeyBoardText
		{
			get { return textBoxDP.Text; }

			set { textBoxDP.Text = value; }
		}
	}
}
