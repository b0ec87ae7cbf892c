using System;
using System.IO;
using System.Windows.Forms;
using TALRITEC;

namespace EllaTo
{
    static class Program
    {
        /// <summary>
        /// EllaTo.exe [ws://address:port]: opens the window and listens there.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // SCManager.StartCertificateFinder moves the helper's output files here.
            Directory.CreateDirectory("logs");
            Application.EnableVisualStyles();
            Application.Run(new ClientListener(args.Length > 0 ? args[0] : ClientListener.VarsayilanAdres));
        }
    }
}
