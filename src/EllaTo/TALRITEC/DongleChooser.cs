/*
 * Lists the signing devices (terminals) and the certificates on each in a tree, and colours the
 * tree by the result of SCManager.validateCertCount. The terminal list is cached in
 * DongleStatics.Terminals so that reopening the form reuses it. Both buttons refill the cache from
 * SCManager, through different calls, and then rebuild the tree through SetTree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TALRITEC.Models;

namespace TALRITEC
{
    public class DongleChooser : Form
    {
        private IContainer components;
        private TreeView treeView1;
        private Label label1;
        private Button button1;
        private Button button3;

        public DongleChooser()
        {
            InitializeComponent();
            // The cache is used only if it holds at least one terminal; otherwise CihazListele
            // fetches a list and already draws the tree, so the constructor returns.
            if (DongleStatics.Terminals == null || DongleStatics.Terminals.Count < 1)
            {
                CihazListele();
                return;
            }
            SetTree(DongleStatics.Terminals);

        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {

        }

        private void button1_Click(object sender, EventArgs e)
        {
            CihazListele();
        }

        private void CihazListele()
        {
            treeView1.Nodes.Clear();
            treeView1.Nodes.Add("-1", "E-İmza Dongle Listesi");
            var terminals = tr.gov.tubitak.uekae.esya.api.cmssignature.example.util.SCManager.GetTerminalList();
            DongleStatics.Terminals = terminals;
            SetTree(terminals);
        }

        private void SetTree(List<Terminal> terminals)
        {
            DongleStatics.Terminals = terminals;
            int i = 0;
            treeView1.BackColor = Color.White;
            treeView1.Nodes.Clear();
            treeView1.Nodes.Add("-1", "E-İmza Dongle Listesi");
            foreach (Terminal terminal in terminals)
            {
                treeView1.BeginUpdate();
                treeView1.Nodes[0].Nodes.Add(terminal.index.ToString(), terminal.name);
                foreach (TerminalCertificate sertifika in terminal.certificates)
                {
                    // Nodes[0].Nodes[i] is the terminal node just added, because each terminal
                    // adds exactly one child under the root in order; for example, the third
                    // terminal has i = 2.
                    treeView1.Nodes[0].Nodes[i].Nodes.Add(sertifika.serialnumber, sertifika.info);
                }
                treeView1.EndUpdate();
                i++;
            }
            // The tree turns red when validateCertCount returns false and green otherwise, so
            // white shows only while the tree is being rebuilt.
            if (!tr.gov.tubitak.uekae.esya.api.cmssignature.example.util.SCManager.validateCertCount(terminals))
            {
                
                treeView1.BackColor = Color.PaleVioletRed;
            }
            else
            {
                treeView1.BackColor = Color.PaleGreen;
            }
            treeView1.Nodes[0].ExpandAll();
        }

        private void button3_Click(object sender, EventArgs e)
        {
            // This uses StartCertificateFinder(0) instead of GetTerminalList, and its result
            // replaces the cache before the tree is drawn.
            DongleStatics.Terminals = tr.gov.tubitak.uekae.esya.api.cmssignature.example.util.SCManager.StartCertificateFinder(0);
            SetTree(DongleStatics.Terminals);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            treeView1 = new TreeView();
            label1 = new Label();
            button1 = new Button();
            button3 = new Button();
            SuspendLayout();
            // 
            // treeView1
            // 
            treeView1.Location = new Point(12, 34);
            treeView1.Name = "treeView1";
            treeView1.Size = new Size(776, 404);
            treeView1.TabIndex = 2;
            treeView1.AfterSelect += new TreeViewEventHandler(treeView1_AfterSelect);
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(9, 9);
            label1.Name = "label1";
            label1.Size = new Size(100, 13);
            label1.TabIndex = 3;
            label1.Text = "E-İmza Cihaz Listesi";
            // 
            // button1
            // 
            button1.Location = new Point(451, 4);
            button1.Name = "button1";
            button1.Size = new Size(178, 23);
            button1.TabIndex = 4;
            button1.Text = "Sertifikaları Listele";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new EventHandler(button1_Click);
            // 
            // button3
            // 
            button3.Location = new Point(635, 5);
            button3.Name = "button3";
            button3.Size = new Size(153, 23);
            button3.TabIndex = 7;
            button3.Text = "Sertifikaları Listele Alter";
            button3.UseVisualStyleBackColor = true;
            button3.Click += new EventHandler(button3_Click);
            // 
            // DongleChooser
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 450);
            Controls.Add(button3);
            Controls.Add(button1);
            Controls.Add(label1);
            Controls.Add(treeView1);
            Name = "DongleChooser";
            Text = "DongleChooser";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
