/*
 * A fixed-size, topmost dialog that shows the text of s.msg beside the program, read-only, and
 * closes on its one button or Enter.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SolutionCenter {
    /// <summary>
    /// Shows the administrator's message, the text of the file s.msg beside the program.
    /// </summary>
    public class frmMessage : Form {
        private TextBox txtMessage;
        private Button btnSchliessen;

        public frmMessage() {
            InitializeComponent();
            // The constructor throws if s.msg is missing or can't be read.
            txtMessage.Text = File.ReadAllText(Application.StartupPath + "\\s.msg");
            txtMessage.Select(0, 0);
        }

        private void btnSchliessen_Click(object sender, EventArgs e) {
            Close();
        }

        private void InitializeComponent() {
            this.txtMessage = new TextBox();
            this.btnSchliessen = new Button();
            this.SuspendLayout();
            // 
            // txtMessage
            // 
            this.txtMessage.Location = new Point(12, 12);
            this.txtMessage.Multiline = true;
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.ReadOnly = true;
            this.txtMessage.ScrollBars = ScrollBars.Vertical;
            this.txtMessage.Size = new Size(460, 200);
            this.txtMessage.TabIndex = 1;
            // 
            // btnSchliessen
            // 
            this.btnSchliessen.Location = new Point(372, 222);
            this.btnSchliessen.Name = "btnSchliessen";
            this.btnSchliessen.Size = new Size(100, 30);
            this.btnSchliessen.TabIndex = 0;
            this.btnSchliessen.Text = "Schließen";
            this.btnSchliessen.Click += btnSchliessen_Click;
            // 
            // frmMessage
            // 
            this.AcceptButton = this.btnSchliessen;
            this.ClientSize = new Size(484, 264);
            this.Controls.Add(this.txtMessage);
            this.Controls.Add(this.btnSchliessen);
            this.Font = new Font("Calibri", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMessage";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Nachricht vom Administrator";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
