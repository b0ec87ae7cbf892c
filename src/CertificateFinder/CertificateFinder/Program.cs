using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dongle;
using Newtonsoft.Json;
using TALRITEC.Models;

namespace CertificateFinder
{
    static class Program
    {
        /// <summary>
        /// CertificateFinder.exe NAME [true]: writes the readers and their certificates as JSON to
        /// NAME.txt in the working folder. "true" opens no card. The exit code is 0 only when every
        /// reader has a certificate, so the agent runs it again otherwise.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            SCManager.form = new Form1();
            List<Terminal> terminals = SCManager.GetTerminalList(args.Length > 1 && args[1] == "true");
            File.WriteAllText(args[0] + ".txt", JsonConvert.SerializeObject(terminals));
            return terminals.All(terminal => terminal.certificates.Count > 0) ? 0 : 1;
        }
    }
}
