/*
 * Runs a batch over every .mmm file in one folder: the user picks any one file, the form queues
 * all .mmm files beside it, and Run starts a 500 ms timer that works through them one at a time.
 * For each file, batchTimer_Tick steps through a small state machine. It asks the main window to
 * load the file, polls the main window until it is no longer busy, and then has it export the
 * timeline. FileNames, FileNameCounter and batchStatus carry this state between ticks. FileNames
 * is created in the Load handler, so the other handlers rely on Load having run first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MagnetometerViewer
{
    public class BatchProcessorForm : Form
    {
        private MainWindow mainWinRef;
        /// <summary>
        /// Full paths of the queued .mmm files, rebuilt by updateFileList on each folder choice.
        /// </summary>
        List<string> FileNames;
        /// <summary>
        /// Index into FileNames of the file in progress; after the last export it equals
        /// FileNames.Count, which the next tick reads as the end of the batch.
        /// </summary>
        int FileNameCounter;
        /// <summary>
        /// Current step of the per-file state machine, one of the STATUS_ values; it is back to
        /// IDLE each time a file is finished.
        /// </summary>
        int batchStatus;
        /// <summary>
        /// The only error code updateFileList returns; 0 means at least one file was found.
        /// </summary>
        const int ERR_NO_MMM_FILES_FOUND = -1;

        const int STATUS_IDLE = 0;
        const int STATUS_COMPUTING_TIMELINE = 1;
        const int STATUS_TIMELINE_READY = 2;
        const int STATUS_SAVING_FILE = 3;

        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private Button SelectFolderButton;
        private Button RunButton;
        private Label PathLabel;
        private Label FileCountLabel;
        private Label StatusLabel;
        private System.Windows.Forms.Timer batchTimer;

        public BatchProcessorForm(MainWindow parentWindow)
        {
            this.InitializeComponent();
            this.mainWinRef = parentWindow;
        }

        private void BatchProcessorForm_Load(object sender, EventArgs e)
        {
            FileNames = new List<string>();
            FileNames.Clear();
        }

        /// <summary>
        /// Stops the timer and resets the step, so a batch closed halfway through does not leave
        /// the state machine mid-step.
        /// </summary>
        private void BatchProcessorForm_Closing(object sender, EventArgs e)
        {
            batchTimer.Stop();
            FileNames.Clear();
            batchStatus = STATUS_IDLE;
        }

        private void SelectFolderButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            int errcode;

            openFileDialog1.Filter = "Magnetometer Measurement Data|*.mmm";
            openFileDialog1.Title = "Please choose one of the .mmm file in the folder to be processed";

            if (openFileDialog1.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // Only the folder of the chosen file matters; the file itself is just one of the
            // entries that updateFileList collects.
            this.PathLabel.Text = "Selected folder: \n" + Path.GetDirectoryName(openFileDialog1.FileName);

            errcode = updateFileList(openFileDialog1.FileName);

            string errtxt = "";
            if (errcode == ERR_NO_MMM_FILES_FOUND)
            {
                errtxt = "no .mmm files found";
            }

            if (errcode != 0)
            {
                MessageBox.Show("ERROR: " + errtxt);
            }
            // Updated even after the error message, so a folder without matches reads 0 file(s).
            this.FileCountLabel.Text = "The folder contains " + FileNames.Count + " .mmm file(s)";
        }

        private int updateFileList(string FileName)
        {
            // Lists the top folder only, without subfolders; files are queued in the order
            // Directory.GetFiles returns them.
            string[] files = Directory.GetFiles(Path.GetDirectoryName(FileName));

            FileNames.Clear();
            foreach (string filename in files)
            {
                // The match ignores case, as the open dialog does, so ".MMM" files are queued too.
                if (filename.EndsWith(".mmm", StringComparison.OrdinalIgnoreCase))
                {
                    FileNames.Add(filename);
                }
            }
            if (FileNames.Count == 0)
            {
                return ERR_NO_MMM_FILES_FOUND;
            }

            return 0;
        }

        private void RunButton_Click(object sender, EventArgs e)
        {
            // FileNames holds only the last folder's result, so Run refuses until a folder with
            // matches has been chosen.
            if (FileNames.Count == 0)
            {
                MessageBox.Show("Please choose a folder with one or more .mmm files");
                return;
            }
            // A batch that is already running goes on; Run does not start it again.
            if (batchTimer.Enabled)
                return;
            // Each run starts from the first file; batchStatus is not reset here and is IDLE after
            // a finished batch or a close.
            FileNameCounter = 0;
            batchTimer.Start();
            StatusLabel.Text = "Starting...";
        }

        private void batchTimer_Tick(object sender, EventArgs e)
        {
            // Checked before the switch, so the tick after the last export stops the timer and
            // rewinds the counter instead of loading another file.
            if (FileNameCounter >= FileNames.Count)
            {
                batchTimer.Stop();
                StatusLabel.Text = "Done!";
                FileNameCounter = 0;
                return;
            }

            switch (batchStatus)
            {
                case STATUS_IDLE:
                    // Loading only starts the work in the main window; the following ticks poll
                    // batch_isBusy to learn when it has finished.
                    mainWinRef.LoadFileBatchProcessor(FileNames[FileNameCounter]);

                    batchStatus = STATUS_COMPUTING_TIMELINE;
                    break;

                case STATUS_COMPUTING_TIMELINE:
                    if (!mainWinRef.batch_isBusy())
                    {
                        batchStatus = STATUS_TIMELINE_READY;
                    }
                    break;

                // This step only advances, so one more 500 ms tick passes between the main window
                // going idle and the export.
                case STATUS_TIMELINE_READY:
                    batchStatus = STATUS_SAVING_FILE;
                    break;

                case STATUS_SAVING_FILE:
                    // The timer is paused while the export runs, so no tick can enter the state
                    // machine in the middle of it, and Start then begins a fresh interval; each
                    // file takes at least four ticks, about 2 s.
                    batchTimer.Stop();

                    mainWinRef.ExportTimeLineBatch(FileNames[FileNameCounter]);

                    FileNameCounter++;

                    batchStatus = STATUS_IDLE;
                    batchTimer.Start();
                    break;
            }

            // Written after every step, so the number counts finished files, not the file in
            // progress.
            StatusLabel.Text = "Files processed: " + FileNameCounter;
        }

        protected override void Dispose(bool disposing)
        {
            if ((disposing) && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout of a fixed 316x300 window; it also sets the 500 ms timer interval and wires the
        /// Load and FormClosing handlers that create and clear FileNames.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.SelectFolderButton = new System.Windows.Forms.Button();
            this.RunButton = new System.Windows.Forms.Button();
            this.PathLabel = new System.Windows.Forms.Label();
            this.FileCountLabel = new System.Windows.Forms.Label();
            this.StatusLabel = new System.Windows.Forms.Label();
            this.batchTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Calibri", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(0, 9);
            this.label1.Name = "label1";
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label1.Size = new System.Drawing.Size(300, 35);
            this.label1.TabIndex = 67;
            this.label1.Text = "Batch Processing";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // SelectFolderButton
            // 
            this.SelectFolderButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.SelectFolderButton.Location = new System.Drawing.Point(104, 77);
            this.SelectFolderButton.Name = "SelectFolderButton";
            this.SelectFolderButton.Size = new System.Drawing.Size(95, 23);
            this.SelectFolderButton.TabIndex = 68;
            this.SelectFolderButton.Text = "Select Files...";
            this.SelectFolderButton.UseVisualStyleBackColor = true;
            this.SelectFolderButton.Click += new System.EventHandler(this.SelectFolderButton_Click);
            // 
            // RunButton
            // 
            this.RunButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.RunButton.Location = new System.Drawing.Point(104, 162);
            this.RunButton.Name = "RunButton";
            this.RunButton.Size = new System.Drawing.Size(95, 30);
            this.RunButton.TabIndex = 69;
            this.RunButton.Text = "Run!";
            this.RunButton.UseVisualStyleBackColor = true;
            this.RunButton.Click += new System.EventHandler(this.RunButton_Click);
            // 
            // PathLabel
            // 
            this.PathLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.PathLabel.Location = new System.Drawing.Point(0, 105);
            this.PathLabel.Name = "PathLabel";
            this.PathLabel.Size = new System.Drawing.Size(300, 46);
            this.PathLabel.TabIndex = 70;
            this.PathLabel.Text = "no files selected";
            this.PathLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // FileCountLabel
            // 
            this.FileCountLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.FileCountLabel.Location = new System.Drawing.Point(0, 194);
            this.FileCountLabel.Name = "FileCountLabel";
            this.FileCountLabel.Size = new System.Drawing.Size(300, 15);
            this.FileCountLabel.TabIndex = 71;
            this.FileCountLabel.Text = "no files found";
            this.FileCountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // StatusLabel
            // 
            this.StatusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StatusLabel.Location = new System.Drawing.Point(0, 222);
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Size = new System.Drawing.Size(300, 20);
            this.StatusLabel.TabIndex = 72;
            this.StatusLabel.Text = "status: ready";
            this.StatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // batchTimer
            // 
            this.batchTimer.Interval = 500;
            this.batchTimer.Tick += new System.EventHandler(this.batchTimer_Tick);
            // 
            // BatchProcessorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(300, 261);
            this.Controls.Add(this.StatusLabel);
            this.Controls.Add(this.FileCountLabel);
            this.Controls.Add(this.PathLabel);
            this.Controls.Add(this.RunButton);
            this.Controls.Add(this.SelectFolderButton);
            this.Controls.Add(this.label1);
            this.MaximumSize = new System.Drawing.Size(316, 300);
            this.MinimumSize = new System.Drawing.Size(316, 300);
            this.Name = "BatchProcessorForm";
            this.Text = "Batch Processing";
            this.Load += new System.EventHandler(this.BatchProcessorForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BatchProcessorForm_Closing);
            this.ResumeLayout(false);

        }
    }
}
