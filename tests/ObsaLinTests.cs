/*
 * Tests controls and forms of the UI library. The tests sit in the Windows Forms collection, so
 * they don't run in parallel with other UI tests. User actions are simulated by calling the
 * protected OnClick and OnKeyUp of Control through reflection, and private fields are read by name
 * through the Field helper. Small sealed subclasses override the cross and back handlers, so forms
 * can be built and their back calls counted or ignored.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ClassDefinitions;
using DigPilotIOMethods.ProgressbarHelper;
using DigPilotLanguage;
using DigPilotLanguage.Properties;
using DigPilotTimeAndPlace.TimeDP;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using ObsaLin.Controls.ListViews;
using PdfSharp.Pdf.IO;
using Xunit;

[Collection("Windows Forms")]
public class ObsaLinTests
{
    /// <summary>
    /// Each row gives a button set, a check box type, the names of the buttons expected to be
    /// visible, the button to click, whether the check box is ticked, and the expected result. With
    /// the box ticked, Yes in YesNo gives OK, and No in YesNoAllAbortCancel gives Abort, so ticking
    /// turns the answer into its for-all form.
    /// </summary>
    [Theory]
    [InlineData(MessageBoxDP.MessageBoxDPButtons.OK, MessageBoxDP.CheckBoxDPTypes.None, "OK", DialogResult.OK, false, DialogResult.OK)]
    [InlineData(MessageBoxDP.MessageBoxDPButtons.Explanation, MessageBoxDP.CheckBoxDPTypes.None, "OK", DialogResult.OK, false, DialogResult.OK)]
    [InlineData(MessageBoxDP.MessageBoxDPButtons.OKCancel, MessageBoxDP.CheckBoxDPTypes.None, "Cancel,OK", DialogResult.Cancel, false, DialogResult.Cancel)]
    [InlineData(MessageBoxDP.MessageBoxDPButtons.YesNo, MessageBoxDP.CheckBoxDPTypes.None, "No,Yes", DialogResult.No, false, DialogResult.No)]
    [InlineData(MessageBoxDP.MessageBoxDPButtons.NoYes, MessageBoxDP.CheckBoxDPTypes.None, "No,Yes", DialogResult.Yes, false, DialogResult.Yes)]
    [InlineData(MessageBoxDP.MessageBoxDPButtons.YesNoCancel, MessageBoxDP.CheckBoxDPTypes.None, "Cancel,No,Yes", DialogResult.Cancel, false, DialogResult.Cancel)]
    [InlineData(MessageBoxDP.MessageBoxDPButtons.YesNo, MessageBoxDP.CheckBoxDPTypes.YesForAll, "No,Yes", DialogResult.Yes, true, DialogResult.OK)]
    [InlineData(MessageBoxDP.MessageBoxDPButtons.YesNoAllAbortCancel, MessageBoxDP.CheckBoxDPTypes.ShowCheckBox, "Cancel,No,Yes", DialogResult.No, true, DialogResult.Abort)]
    public void MessageBoxDPShowsTheButtonsOfItsSetAndReturnsTheResultOfTheClickedOne(
        MessageBoxDP.MessageBoxDPButtons buttons, MessageBoxDP.CheckBoxDPTypes checkBoxType, string expectedButtons,
        DialogResult clicked, bool forAll, DialogResult expected)
    {
        MessageBoxDP messageBox = new MessageBoxDP("?", buttons, checkBoxType);
        string[] shownButtons = null;
        Exception error = null;
        // Runs once ShowDialog has shown the box inside its modal loop, so it can read the visible
        // buttons and click one. Any exception is kept and the box closed, so ShowDialog returns
        // and the test can report the error.
        messageBox.Shown += (sender, e) =>
        {
            try
            {
                ButtonDP[] visible = messageBox.Controls.OfType<ButtonDP>().Where(b => b.Visible).ToArray();
                // The texts are sorted so the comparison doesn't depend on the layout order.
                shownButtons = visible.Select(b => b.ButtonText).OrderBy(t => t).ToArray();
                // Single is taken over all check boxes, visible or not, so each box must hold
                // exactly one, even with CheckBoxDPTypes.None.
                messageBox.Controls.OfType<CheckBoxDP>().Single().Checked = forAll;
                // Buttons are matched by the localized text that LanguageMethods gives for a
                // DialogResult.
                ButtonDP button = visible.Single(b => b.ButtonText == LanguageMethods.GetString(clicked));
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { EventArgs.Empty });
            }
            catch (Exception exception)
            {
                error = exception;
                messageBox.Close();
            }
        };

        DialogResult result = messageBox.ShowDialog();

        Assert.Null(error);
        Assert.Equal(expected, result);
        // The expected names are parsed to DialogResult values and turned into the same localized
        // texts, sorted the same way.
        string[] expectedTexts = expectedButtons.Split(',')
            .Select(name => LanguageMethods.GetString((DialogResult)Enum.Parse(typeof(DialogResult), name))).OrderBy(t => t).ToArray();
        Assert.Equal(expectedTexts, shownButtons);
    }

    [Fact]
    public void AddItemsOfSitesFillsOneRowPerSiteWithTheSiteInItsTag()
    {
        using (Form form = new Form())
        {
            ListViewDP listViewDP = new ListViewDP(form, false);
            SiteClass[] sites = GetSites(2);

            listViewDP.AddItems(sites);

            // Two sites give two rows, and the site layout has five columns.
            Assert.Equal(2, listViewDP.Items.Count);
            Assert.Equal(5, listViewDP.Columns.Count);
            // The row is found by reference equality on its Tag, so the Tag must hold the very
            // SiteClass object that was added.
            ListViewItem row = listViewDP.Items.Cast<ListViewItem>().Single(item => item.Tag == sites[1]);
            Assert.Equal("Site 1", row.SubItems[0].Text);
            Assert.Equal("Company", row.SubItems[1].Text);
        }
    }

    [Fact]
    public void AddItemsOfUsersFillsOneRowPerUserWithTheUserInItsTag()
    {
        using (Form form = new Form())
        {
            ListViewDP listViewDP = new ListViewDP(form, false);
            UserClass[] users =
            {
                new UserClass { ID = 7, Username = "anna", CompanyName = "Company", FirstName = "Anna", FamilyName = "Berg" },
                new UserClass { ID = 8, Username = "ola", CompanyName = "Company", FirstName = "Ola", FamilyName = "Dahl" }
            };

            listViewDP.AddItems(users);

            Assert.Equal(2, listViewDP.Items.Count);
            ListViewItem row = listViewDP.Items.Cast<ListViewItem>().Single(item => item.Tag == users[0]);
            // The first three cells are the ID, the user name and the company; the family name is
            // in the sixth cell.
            Assert.Equal(new[] { "7", "anna", "Company" }, row.SubItems.Cast<ListViewItem.ListViewSubItem>().Take(3).Select(s => s.Text));
            Assert.Equal("Berg", row.SubItems[5].Text);
        }
    }

    [Fact]
    public void ListViewColumnSorterSortsNumbersAsNumbersAndTextAsText()
    {
        // Sorts ascending on the first column. Numbers compare by value, so 9, 25 and 100 come out
        // in that order where text order would put 100 first, and text ignores case, putting Birch
        // between ash and cedar.
        ListViewColumnSorter sorter = new ListViewColumnSorter();
        sorter.SortColumn = 0;
        sorter.Order = SortOrder.Ascending;
        ListViewItem[] numbers = { new ListViewItem("100"), new ListViewItem("9"), new ListViewItem("25") };
        ListViewItem[] texts = { new ListViewItem("cedar"), new ListViewItem("Birch"), new ListViewItem("ash") };
        ListViewItem[] decimals = { new ListViewItem("1.5"), new ListViewItem("2.25"), new ListViewItem("1.12") };

        Array.Sort(numbers, sorter);
        Array.Sort(texts, sorter);
        Array.Sort(decimals, sorter);

        Assert.Equal(new[] { "9", "25", "100" }, numbers.Select(item => item.Text));
        Assert.Equal(new[] { "ash", "Birch", "cedar" }, texts.Select(item => item.Text));
        Assert.Equal(new[] { "1.12", "1.5", "2.25" }, decimals.Select(item => item.Text));
    }

    [Fact]
    public void SearchLeavesTheSlotLeftOfExportToDetailsSoThatBothShowWholeSideBySide()
    {
        // The client size is fixed, so button positions worked out from the form are the same on
        // every run.
        using (Form form = new Form { ClientSize = new System.Drawing.Size(1325, 741) })
        {
            ButtonDP export = Buttons.GetExportButton(form);
            ButtonDP search = Buttons.GetSearchButton(form);
            ButtonDP details = Buttons.GetDetailsButton(form);
            // Details is placed by the layout helper. The gap between the right edge of search and
            // the left edge of details must be from 0 to one less than a button width, so the two
            // don't overlap and there is no empty slot between them.
            details.Location = ObsaLin.LocationAndSizeMethods.GetLocationLeftOfControl(export);

            Assert.InRange(details.Left - search.Right, 0, search.Width - 1);
        }
    }

    /// <summary>
    /// The cross override calls the back handler, so WentBack counts back calls whichever way the
    /// form is left.
    /// </summary>
    private sealed class BackCountingForm : ObsaLin.Controls.Forms.DorneLiaStandardForm
    {
        public int WentBack;

        public override void OnCrossPressed(FormClosingEventArgs e)
        {
            ToGoWhenBackButtonPressed();
        }

        public override void ToGoWhenBackButtonPressed()
        {
            WentBack++;
        }
    }

    [Fact]
    public void EscapeClosesAScreenAndGoesBackOnceAsTheCrossDoes()
    {
        BackCountingForm form = new BackCountingForm();
        form.Show();

        // An Escape key-up must dispose the form and go back exactly once. A count of two would
        // mean Escape went back and also closed through the cross.
        typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { new KeyEventArgs(Keys.Escape) });

        Assert.True(form.IsDisposed);
        Assert.Equal(1, form.WentBack);
    }

    [Fact]
    public void ButtonsOfAMessageBoxTurnGreyWhenTheBoxIsDisabledUnderADialog()
    {
        using (MessageBoxDP messageBox = new MessageBoxDP("?", MessageBoxDP.MessageBoxDPButtons.OK))
        {
            // Shown modeless, so disabling the form reaches its child buttons; every ButtonDP must
            // then report itself disabled.
            messageBox.Show();

            messageBox.Enabled = false;

            Assert.All(messageBox.Controls.OfType<ButtonDP>(), button => Assert.False(button.Enabled));
        }
    }

    [Fact]
    public void PrintWritesTheRowsToAPdfThatGoesOnToASecondPage()
    {
        // Print writes to a fixed file in My Documents named after the site plan word, so the file
        // is deleted before and after the test to keep runs independent.
        string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Words.SitePlan + ".pdf");
        File.Delete(path);
        try
        {
            using (Form form = new Form())
            {
                ListViewDP listViewDP = new ListViewDP(form, false);
                // Sixty rows don't fit on one page, and the PDF must have exactly two pages.
                listViewDP.AddItems(GetSites(60));

                listViewDP.Print();
            }

            Assert.Equal(2, PdfReader.Open(path, PdfDocumentOpenMode.Import).PageCount);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void AWaitBoxWhoseWorkFinishedBeforeItWasShownClosesWithOK()
    {
        // The Windows Forms timer ticks only inside the dialog's modal loop. After ten seconds it
        // sets Cancel, so a box that never closes fails the OK check instead of hanging the test.
        using (SQLWaitMessageBoxDP waitBox = new SQLWaitMessageBoxDP("?"))
        using (Timer timeout = new Timer { Interval = 10000 })
        {
            Exception workerError = null;
            System.Threading.ManualResetEvent finishing = new System.Threading.ManualResetEvent(false);
            // The worker signals that it has started and then reports success. The wait and the
            // sleep let that report arrive before the dialog is shown, which is the case under
            // test.
            System.Threading.ThreadPool.QueueUserWorkItem(state =>
            {
                finishing.Set();
                try
                {
                    // Runs on a thread-pool thread, so any exception is captured here and checked
                    // after the dialog.
                    waitBox.ProgressWatcher.OnOperationFinished(new OperationFinishedEventArgs(OperationFinishedEventArgs.ResultEnum.Success));
                }
                catch (Exception exception)
                {
                    workerError = exception;
                }
            });
            finishing.WaitOne();
            System.Threading.Thread.Sleep(200);
            timeout.Tick += (sender, e) => waitBox.DialogResult = DialogResult.Cancel;
            timeout.Start();

            Assert.Equal(DialogResult.OK, waitBox.ShowDialog());
            Assert.Null(workerError);
        }
    }

    [Fact]
    public void ADisabledButtonGreysItsTextAsItIsNowAndNotAsItWasAtAnEarlierDisable()
    {
        using (Form form = new Form())
        {
            ButtonDP button = new ButtonDP(new System.Drawing.Rectangle(0, 0, 120, 60), "Old", form,
                new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 14), ButtonDP.ButtonType.Regular);
            // The first disable happens while the text is still Old. After the text changes, the
            // next disable must grey the current image.
            button.Enabled = false;
            button.Enabled = true;
            button.ChangeText("New");
            // The expected image is the grayscale of a copy of the enabled image that shows the
            // new text.
            System.Drawing.Bitmap expected = ObsaLin.Drawing.PictureDrawingMethods.MakeGrayscale(new System.Drawing.Bitmap(button.Image));

            button.Enabled = false;

            System.Drawing.Bitmap shown = (System.Drawing.Bitmap)button.Image;
            // One pass over a flat index compares every pixel: i % width is the column and i /
            // width the row, so with a width of 120, index 250 is column 10, row 2.
            Assert.True(Enumerable.Range(0, shown.Width * shown.Height).All(i => shown.GetPixel(i % shown.Width, i / shown.Width) == expected.GetPixel(i % shown.Width, i / shown.Width)));
        }
    }

    private sealed class Calculator : CalculatorStandardForm
    {
        /// <summary>
        /// Built with null for the first two arguments and a 1024 by 768 size; the cross and back
        /// overrides do nothing.
        /// </summary>
        public Calculator() : base(null, null, new FormSizeAndLocationInformation { Size = new System.Drawing.Size(1024, 768) }, TypeOfCalculator.OnlyNumbers) { }
        public override void OnCrossPressed(FormClosingEventArgs e) { }
        public override void ToGoWhenBackButtonPressed() { }
    }

    [Fact]
    public void TheCalculatorKeypadHasAKeyForEveryDigit()
    {
        using (Calculator calculator = new Calculator())
        {
            // Collects the keys from the buttons one level down, inside the form's panels.
            string[] keys = calculator.Controls.OfType<PanelDP>().SelectMany(panel => panel.Controls.OfType<ButtonDP>()).Select(key => key.ButtonText).ToArray();

            Assert.All("0123456789".Select(digit => digit.ToString()), digit => Assert.Contains(digit, keys));
        }
    }

    private sealed class Keyboard : KeyBoardStandardForm
    {
        public Keyboard() : base(null, null, new FormSizeAndLocationInformation { Size = new System.Drawing.Size(1024, 768) }, TypeOfKeyBoard.KeyboardWithSpaceCharactersAndNumbers) { }
        public override void OnCrossPressed(FormClosingEventArgs e) { }
        public override void ToGoWhenBackButtonPressed() { }
    }

    [Fact]
    public void BackspaceOnTheScreenKeyboardDeletesOnlyTheSelectedText()
    {
        using (Keyboard keyboard = new Keyboard())
        {
            // The text box and the back key are private fields of the base keyboard form, so they
            // are looked up on that type.
            TextBoxDP textBox = Field<TextBoxDP>(typeof(KeyBoardStandardForm), keyboard, "textBoxDP");
            textBox.Text = "abcdef";
            // Selects "cd" in "abcdef"; back must remove only those two letters, leaving "abef".
            textBox.Select(2, 2);

            Click(Field<ButtonDP>(typeof(KeyBoardStandardForm), keyboard, "back"));

            Assert.Equal("abef", textBox.Text);
        }
    }

    [Fact]
    public void DeleteInAnInputBoxOfTheCodeEditorDeletesTextAndKeepsTheCodeInItsList()
    {
        using (ListView list = new ListView())
        {
            ListViewItem item = ListViewDPCodeList.GetSingleCodeListViewItem(new CodeListClass.SingleCodeList { Category = "Roads", Description = "Gravel", Code = "G1" });
            // The item is put in a list first, so the test can see whether Delete in the editor
            // removes the code from the list.
            list.Items.Add(item);
            using (EditCodeForm editForm = new EditCodeForm(null, null,
                new FormSizeAndLocationInformation { Size = new System.Drawing.Size(1024, 768) }, new[] { "Roads" }, ref item))
            {
                editForm.Show();
                // The code box is made the active control, so the Delete key-up counts as editing
                // inside that box.
                editForm.ActiveControl = Field<TextBoxDP>(typeof(EditCodeForm), editForm, "textBoxDPCode");

                typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editForm, new object[] { new KeyEventArgs(Keys.Delete) });

                // The row is still there and the form has no result, so Delete only edited text
                // and didn't delete the code.
                Assert.Single(list.Items.Cast<ListViewItem>());
                Assert.Equal(DialogResult.None, editForm.DialogResult);
            }
        }
    }

    [Fact]
    public void TheSelectionListFillsTheDialogDownToItsButtons()
    {
        using (SelectFromListInCurrentWindowForm selectForm = new SelectFromListInCurrentWindowForm(null, null,
            new FormSizeAndLocationInformation { Size = new System.Drawing.Size(1024, 768) }))
        {
            // The gap from the bottom of the list to the top of the Use button must be between
            // zero and one button height.
            Assert.InRange(selectForm.buttonDPUseButton.Top - selectForm.listViewDP.Bottom, 0, selectForm.buttonDPUseButton.Height);
        }
    }

    /// <summary>
    /// Reads a non-public instance field declared on the given type. The type is passed in because
    /// these flags don't find private fields of a base class through a derived type.
    /// </summary>
    private static T Field<T>(Type type, object owner, string name)
    {
        return (T)type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }

    private static void Click(Control control)
    {
        typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
    }

    /// <summary>
    /// Sites get IDs from 0, names "Site 0" onward and fixed dates, so list and print output is the
    /// same on every run.
    /// </summary>
    private static SiteClass[] GetSites(int number)
    {
        return Enumerable.Range(0, number).Select(i => new SiteClass
        {
            ID = i,
            Name = "Site " + i,
            CompanyName = "Company",
            SiteStatus = default(SiteStatus),
            LastChanged = new DateTimeDP(new DateTime(2026, 1, 2, 3, 4, 5)),
            TimeCreated = new DateTimeDP(new DateTime(2025, 1, 2, 3, 4, 5))
        }).ToArray();
    }
}
