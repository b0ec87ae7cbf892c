/*
 * The main window. On construction it starts a WebSocket server at the given address, with
 * ClientHandler answering on "/" (Pdf false) and on "/pdf" (Pdf true), and stores itself in
 * ListenerInstance so handlers can write to its board. WriteBoardMessage moves text to the UI
 * thread when needed. getTestCount reads the number box, the button opens a DongleChooser, and
 * disposing the form stops the server.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WebSocketSharp.Server;

namespace TALRITEC
{
    /// <summary>
    /// The program's window: the message board, the test count and the dongle list. It runs the
    /// WebSocket server that the web page on this machine talks to.
    /// </summary>
    public class ClientListener : Form
    {
        public const string VarsayilanAdres = "ws://127.0.0.1:8181";

        /// <summary>
        /// Set by each constructor, so a second window would replace the first; null until one is
        /// built.
        /// </summary>
        public static ClientListener ListenerInstance { get; private set; }

        private IContainer components;
        private TextBox textBox1;
        private Label label1;
        /// <summary>
        /// Whole numbers from 0, the default minimum, to 20.
        /// </summary>
        private NumericUpDown numericUpDown1;
        private Button button1;
        private readonly WebSocketServer server;

        public ClientListener(string adres = VarsayilanAdres)
        {
            InitializeComponent();
            ListenerInstance = this;
            server = new WebSocketServer(adres);
            server.AddWebSocketService<ClientHandler>("/", handler => handler.Pdf = false);
            server.AddWebSocketService<ClientHandler>("/pdf", handler => handler.Pdf = true);
            server.Start();
            WriteBoardMessage("Dinleniyor: " + adres);
        }

        /// <summary>
        /// While a CertificateFinder attempt is below this count it runs with "true" (no card is
        /// opened), and the in-process card reading is skipped.
        /// </summary>
        public decimal getTestCount()
        {
            return numericUpDown1.Value;
        }

        /// <summary>
        /// Safe to call from the server's threads.
        /// </summary>
        public void WriteBoardMessage(string message)
        {
            Console.WriteLine(message);
            Action ekle = () => textBox1.AppendText(message + Environment.NewLine);
            // Before the box has a window handle, InvokeRequired is false, so early messages such
            // as the listening line are appended directly.
            if (textBox1.InvokeRequired)
                textBox1.BeginInvoke(ekle);
            else
                ekle();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            new DongleChooser().Show();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                server.Stop();
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            textBox1 = new TextBox();
            label1 = new Label();
            numericUpDown1 = new NumericUpDown();
            button1 = new Button();
            SuspendLayout();
            // 
            // textBox1
            // 
            textBox1.Location = new Point(12, 34);
            textBox1.Multiline = true;
            textBox1.Name = "textBox1";
            textBox1.ReadOnly = true;
            textBox1.ScrollBars = ScrollBars.Vertical;
            textBox1.Size = new Size(776, 404);
            textBox1.TabIndex = 0;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(9, 9);
            label1.Name = "label1";
            label1.Size = new Size(70, 13);
            label1.TabIndex = 1;
            label1.Text = "Test Sayısı";
            // 
            // numericUpDown1
            // 
            numericUpDown1.Location = new Point(85, 6);
            numericUpDown1.Maximum = 20;
            numericUpDown1.Name = "numericUpDown1";
            numericUpDown1.Size = new Size(60, 20);
            numericUpDown1.TabIndex = 2;
            // 
            // button1
            // 
            button1.Location = new Point(635, 5);
            button1.Name = "button1";
            button1.Size = new Size(153, 23);
            button1.TabIndex = 3;
            button1.Text = "Dongle Listesi";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new EventHandler(button1_Click);
            // 
            // ClientListener
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 450);
            Controls.Add(button1);
            Controls.Add(numericUpDown1);
            Controls.Add(label1);
            Controls.Add(textBox1);
            Name = "ClientListener";
            Text = "TALRITEC";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
