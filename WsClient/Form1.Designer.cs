namespace WsClient
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.portLabel = new System.Windows.Forms.Label();
            this.portBox = new System.Windows.Forms.NumericUpDown();
            this.punctuatorBox = new System.Windows.Forms.CheckBox();
            this.startButton = new System.Windows.Forms.Button();
            this.asrButton = new System.Windows.Forms.Button();
            this.stateLabel = new System.Windows.Forms.Label();
            this.messagesBox = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.portBox)).BeginInit();
            this.SuspendLayout();
            // portLabel
            this.portLabel.AutoSize = true;
            this.portLabel.Location = new System.Drawing.Point(12, 15);
            this.portLabel.Text = "Порт сервера:";
            // portBox
            this.portBox.Location = new System.Drawing.Point(110, 12);
            this.portBox.Maximum = 65535;
            this.portBox.Minimum = 1;
            this.portBox.Size = new System.Drawing.Size(80, 20);
            // punctuatorBox
            this.punctuatorBox.AutoSize = true;
            this.punctuatorBox.Location = new System.Drawing.Point(210, 13);
            this.punctuatorBox.Text = "Пунктуация";
            // startButton
            this.startButton.Location = new System.Drawing.Point(12, 44);
            this.startButton.Size = new System.Drawing.Size(120, 25);
            this.startButton.Text = "Подключить";
            this.startButton.Click += new System.EventHandler(this.startButton_Click);
            // asrButton
            this.asrButton.Enabled = false;
            this.asrButton.Location = new System.Drawing.Point(140, 44);
            this.asrButton.Size = new System.Drawing.Size(150, 25);
            this.asrButton.Text = "Диктовка вкл/выкл";
            this.asrButton.Click += new System.EventHandler(this.asrButton_Click);
            // stateLabel
            this.stateLabel.AutoSize = true;
            this.stateLabel.Location = new System.Drawing.Point(12, 80);
            this.stateLabel.Text = "Состояние: Idle";
            // messagesBox
            this.messagesBox.Location = new System.Drawing.Point(12, 104);
            this.messagesBox.Multiline = true;
            this.messagesBox.ReadOnly = true;
            this.messagesBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.messagesBox.Size = new System.Drawing.Size(400, 180);
            // Form1
            this.ClientSize = new System.Drawing.Size(424, 296);
            this.Controls.Add(this.portLabel);
            this.Controls.Add(this.portBox);
            this.Controls.Add(this.punctuatorBox);
            this.Controls.Add(this.startButton);
            this.Controls.Add(this.asrButton);
            this.Controls.Add(this.stateLabel);
            this.Controls.Add(this.messagesBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Text = "WsClient";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.portBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label portLabel;
        private System.Windows.Forms.NumericUpDown portBox;
        private System.Windows.Forms.CheckBox punctuatorBox;
        private System.Windows.Forms.Button startButton;
        private System.Windows.Forms.Button asrButton;
        private System.Windows.Forms.Label stateLabel;
        private System.Windows.Forms.TextBox messagesBox;
    }
}
