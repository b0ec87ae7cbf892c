/*
 * A read-only scrolling text window whose writeLog prints each line to the console and appends it
 * to the box; CertificateFinder's Main builds one for SCManager.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CertificateFinder
{
    public class Form1 : Form
    {
        private TextBox textBox1;

        public Form1()
        {
            InitializeComponent();
        }

        public void writeLog(string log)
        {
            Console.WriteLine(log);
            textBox1.AppendText(log + Environment.NewLine);
        }

        private void InitializeComponent()
        {
            textBox1 = new TextBox();
            SuspendLayout();
            // 
            // textBox1
            // 
            textBox1.Location = new Point(12, 12);
            textBox1.Multiline = true;
            textBox1.Name = "textBox1";
            textBox1.ReadOnly = true;
            textBox1.ScrollBars = ScrollBars.Vertical;
            textBox1.Size = new Size(776, 426);
            textBox1.TabIndex = 0;
            // 
            // Form1
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 450);
            Controls.Add(textBox1);
            Name = "Form1";
            Text = "CertificateFinder";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
