/*
 * A fixed-size, topmost dialog that names the program with its assembly version and closes on OK
 * or Enter.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace SolutionCenter {
    /// <summary>
    /// Shows the information about the program: its name and version.
    /// </summary>
    public class frmInformation : Form {
        private Label lblInformation;
        private Button btnOk;

        public frmInformation() {
            InitializeComponent();
            // The version is read from the executing assembly at run time; the Über test expects
            // it as 1.0.0.0.
            lblInformation.Text = "SolutionCenter" + Environment.NewLine +
                                  "Version " + Assembly.GetExecutingAssembly().GetName().Version + Environment.NewLine +
                                  "© 2016 Jan Muster";
        }

        private void btnOk_Click(object sender, EventArgs e) {
            Close();
        }

        private void InitializeComponent() {
            this.lblInformation = new Label();
            this.btnOk = new Button();
            this.SuspendLayout();
            // 
            // lblInformation
            // 
            this.lblInformation.Location = new Point(12, 12);
            this.lblInformation.Name = "lblInformation";
            this.lblInformation.Size = new Size(280, 80);
            this.lblInformation.TabIndex = 1;
            // 
            // btnOk
            // 
            this.btnOk.Location = new Point(192, 100);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(100, 30);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "OK";
            this.btnOk.Click += btnOk_Click;
            // 
            // frmInformation
            // 
            this.AcceptButton = this.btnOk;
            this.ClientSize = new Size(304, 142);
            this.Controls.Add(this.lblInformation);
            this.Controls.Add(this.btnOk);
            this.Font = new Font("Calibri", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmInformation";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Über SolutionCenter";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
