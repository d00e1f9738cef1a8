/*
 * Shows a wait window that redraws a progress picture whenever a ProgressWatcher reports progress,
 * and closes itself when the watcher reports the operation finished. Watcher events raised on the
 * reporting thread are marshalled onto the UI thread with Invoke. All drawing goes into one
 * off-screen bitmap, which a picture box covering the whole window displays. A one-second timer
 * redraws the last report while reports are of type Time, and a counter grows on each such redraw;
 * a Sequence report stops the timer and resets that counter. Callers take the watcher from the
 * ProgressWatcher property and report through it.
 */
using System;
using System.Threading;
using System.Windows.Forms.VisualStyles;
using ObsaLin.Colors;
using ObsaLin.DrawingMethods;
using ProgressbarHelper = DigPilotIOMethods.ProgressbarHelper;
using DigPilotLanguage.Pronouns;
using DigPilotLanguage.Properties;
using DigPilotMath.Algebra;
using ObsaLin.Drawing;

namespace ObsaLin.Controls
{
    public class SQLWaitMessageBoxDP : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private readonly System.Windows.Forms.PictureBox _pictureBox = new System.Windows.Forms.PictureBox();
        private readonly string _textFirstInDescription;
        private readonly int _numberOfSequences;
        private readonly ProgressbarHelper.ProgressWatcher _progressWatcher;
        private readonly System.Drawing.Graphics _graphics;
        private readonly System.Drawing.Bitmap _bitmap;
        private readonly ButtonDP _cancelButton;
        /// <summary>
        /// Set once the finished message has been shown; after that DrawProgressbar no longer
        /// re-attaches itself to ProgressChanged.
        /// </summary>
        private bool _terminated;
        /// <summary>
        /// Cleared while DrawProgressbar runs, so a nested call during a redraw is skipped instead
        /// of drawing over it.
        /// </summary>
        private bool _isReady = true;
        private readonly System.Windows.Forms.Timer _timer;
        /// <summary>
        /// Last stored report; timer ticks redraw from it, so it starts as an empty Time report at
        /// zero.
        /// </summary>
        private ProgressbarHelper.ProgressWatcherEventArgs _eventArgs;
        /// <summary>
        /// Optional per-sequence labels indexed by CurrentSequence; the shorter constructors pass
        /// an empty array.
        /// </summary>
        private readonly string[] _sequenceTextWithDescription;
        /// <summary>
        /// Number of Time redraws since the last Sequence report, including timer ticks, passed on
        /// to DrawProgress.
        /// </summary>
        private int _countWithOut = 0;

        public SQLWaitMessageBoxDP(string message)
            : this(message, 1)
        {
        }

        public SQLWaitMessageBoxDP(string textFirstInDescription, int numberOfSequences)
            : this(textFirstInDescription, numberOfSequences, new string[0])
        {
        }

        public SQLWaitMessageBoxDP(string textFirstInDescription, int numberOfSequences,
            string[] textWithSequence)
        {
            _sequenceTextWithDescription = textWithSequence;
            _numberOfSequences = numberOfSequences;
            _textFirstInDescription = textFirstInDescription;
            _eventArgs =
                new ProgressbarHelper.ProgressWatcherEventArgs(0, 0, string.Empty,
                    ProgressbarHelper.ProgressWatcherEventArgs.TypeOfSequenceEnum.Time);
            _progressWatcher = new ProgressbarHelper.ProgressWatcher();
            BackColor = ColorDP.ZalriViaGreen;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            // The window is half the primary screen in each direction, for example 960 x 540 on a
            // 1920 x 1080 screen, and the bitmap and picture box below take this size.
            Size = new System.Drawing.Size((int) Math.Round(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width/2d, 0),
                (int) Math.Round(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height/2d, 0));
            MinimizeBox = false;
            MaximizeBox = false;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            _bitmap = new System.Drawing.Bitmap(Width, Height);
            _graphics = System.Drawing.Graphics.FromImage(_bitmap);
            this.Controls.Add(_pictureBox);
            _pictureBox.Size = Size;
            _pictureBox.Location = new System.Drawing.Point(0, 0);
            _pictureBox.Image = _bitmap;
            // The cancel button is created for this form but kept hidden; its click closes the
            // window with Cancel.
            _cancelButton = Buttons.GetCancelButtonMessageBox(this);
            _cancelButton.Click += CancelButtonOnClick;
            _cancelButton.Visible = false;
            _timer = new System.Windows.Forms.Timer();
            _timer.Interval = 1000;
            // The timer runs from construction, but ticks do nothing until OnHandleCreated
            // attaches the handler. It stops while the window is hidden, as after it closes.
            _timer.Enabled = true;
            this.VisibleChanged += (sender, e) => _timer.Enabled = Visible;
            this.HandleCreated += OnHandleCreated;
            _progressWatcher.OperationFinished += OnOperationFinished;
            // The worker may finish before ShowDialog; Invoke needs the handle by then.
            CreateHandle();
        }

            /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
                components.Dispose();
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = I.Am;
        }

        /// <summary>
        /// Progress source for the worker; its ProgressChanged and OperationFinished events drive
        /// every redraw and the closing of this window.
        /// </summary>
        public ProgressbarHelper.ProgressWatcher ProgressWatcher
        {
            get { return _progressWatcher; }
        }

        /// <summary>
        /// Timer ticks and progress reports are handled only once a handle exists, because reports
        /// reach the UI through Invoke, which needs one.
        /// </summary>
        private void OnHandleCreated(object sender, EventArgs eventArgs)
        {
            _timer.Tick += OnTimerTick;
            _progressWatcher.ProgressChanged += OnProgressChanged;
        }

        /// <summary>
        /// Runs on the reporting thread: the report is stored first, then Invoke runs the redraw on
        /// the UI thread and blocks the reporter until it is done.
        /// </summary>
        private void OnProgressChanged(object sender, ProgressbarHelper.ProgressWatcherEventArgs progressChangedEventArgs)
        {
            _eventArgs = progressChangedEventArgs;
            this.Invoke(new ThreadStart(DrawProgressbar));
        }

        private void DrawProgressbar()
        {
            if (_isReady)
            {
                // The handler is detached during the redraw, so a report raised by the worker
                // during a timer-driven redraw is not delivered to this form.
                _progressWatcher.ProgressChanged -= OnProgressChanged;
                _isReady = false;
                switch (_eventArgs.TypeOfSequence)
                {
                    // Each Time redraw, whether from a report or a timer tick, raises the counter
                    // by one and keeps the timer running.
                    case ProgressbarHelper.ProgressWatcherEventArgs.TypeOfSequenceEnum.Time:
                        _countWithOut ++;
                        _timer.Enabled = true;
                        
                        break;
                    // A Sequence report resets the counter and stops the timer, so the window
                    // changes only on further reports.
                    case ProgressbarHelper.ProgressWatcherEventArgs.TypeOfSequenceEnum.Sequence:
                        _countWithOut = 0;
                        _timer.Enabled = false;
                        break;
                }
                
                _graphics.Clear(ColorDP.ZalriViaGreen);
                string textWithDescription = _textFirstInDescription;
                // Labels are optional: with labels {"a", "b"} and CurrentSequence 1 the text gets
                // ", b" appended; at 2 or beyond only the first text is used.
                if (_eventArgs.CurrentSequence < _sequenceTextWithDescription.Length)
                {
                    textWithDescription += @", " + _sequenceTextWithDescription[_eventArgs.CurrentSequence];
                }
                // Passes the form's bounds, so text and bar positions follow the window width.
                DrawDP.DrawProgress(_graphics, _eventArgs, this.Bounds, _numberOfSequences, textWithDescription, _countWithOut);

                // After OperationFinished has run, the handler stays detached so late reports
                // cannot draw over the finished message.
                if (!_terminated)
                {
                    _progressWatcher.ProgressChanged += OnProgressChanged;
                }

                _pictureBox.Refresh();
                _isReady = true;
            }
        }

        /// <summary>
        /// The reporting thread waits here until the window has shown the finished message and set
        /// its result.
        /// </summary>
        private void OnOperationFinished(object sender, ProgressbarHelper.OperationFinishedEventArgs progressFinishedEventArgs)
        {
            this.Invoke(new ThreadStart(OperationFinished));
        }

        private void OnTimerTick(object sender, EventArgs eventArgs)
        {
            DrawProgressbar();
        }

        private void DrawPictureInMiddleOfRectangle(System.Drawing.Bitmap pictureToDraw,
            System.Drawing.Size sizeRectangle, System.Drawing.Graphics graphicsToDrawOn)
        {
            // Offsets are half the spare space, rounded: a 100-wide picture in a 300-wide area
            // starts at x 100; a picture larger than the area gets negative offsets.
            int xpos = (int)Math.Round((sizeRectangle.Width - pictureToDraw.Width) / 2d, 0);
            int ypos = (int)Math.Round((sizeRectangle.Height - pictureToDraw.Height) / 2d, 0);
            graphicsToDrawOn.DrawImage(pictureToDraw, xpos, ypos);
        }


        /// <summary>
        /// Setting DialogResult closes a window shown with ShowDialog and makes that call return
        /// Cancel.
        /// </summary>
        private void CancelButtonOnClick(object sender, EventArgs eventArgs)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// Replaces the progress picture with the finished message; the UI thread then waits one
        /// second, so the message stays visible before DialogResult OK closes the window.
        /// </summary>
        private void OperationFinished()
        {
            _graphics.Clear(ColorDP.ZalriViaGreen);
            _graphics.DrawString(WordsDP.Finished, Fonts.FontsDP.ProgressWindowFont,
                new System.Drawing.SolidBrush(ColorDP.ZalriViaWhite),
                LocationAndSizeMethods.AdjustToScreenSize(30f), LocationAndSizeMethods.AdjustToScreenSize(20f));
            _pictureBox.Refresh();
            System.Threading.Thread.Sleep(1000);
            // From here on, a redraw such as a last timer tick leaves the progress handler
            // detached.
            _terminated = true;
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }
    }
}
