/*
 * Lists smart-card readers and reads the signing certificates on their PKCS#11 cards, reporting
 * each step through ClientListener.ListenerInstance.WriteBoardMessage. GetTerminalList takes the
 * reader names from SmartOp.getCardTerminals and builds one Terminal per reader, filling its
 * certificates through GetTerminalCertificate and GetSmarCardCertificates, which open a session on
 * the card's slot and close it again. If validateCertCount rejects that list, control moves to
 * StartCertificateFinder. That method runs CertificateFinder.exe as a hidden child process, reads
 * the JSON list of Terminal the child writes, moves the file into logs/ and retries on a non-zero
 * exit code up to a fixed bound. CheckPin checks a PIN by opening a session, logging in and
 * logging out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using tr.gov.tubitak.uekae.esya.api.certificate.validation;
using tr.gov.tubitak.uekae.esya.api.certificate.validation.policy;
using tr.gov.tubitak.uekae.esya.api.certificate.validation.provider.ocsp;
using tr.gov.tubitak.uekae.esya.api.certificate.validation.ocsp;
using tr.gov.tubitak.uekae.esya.api.smartcard.pkcs11;
using tr.gov.tubitak.uekae.esya.api.asn.x509;
using TALRITEC.Models;
using Newtonsoft.Json;
using tr.gov.tubitak.uekae.esya.api.common.util;
using tr.gov.tubitak.uekae.esya.api.certificate.validation.provider;
using tr.gov.tubitak.uekae.esya.api.common.crypto;
using Newtonsoft.Json.Converters;
using tr.gov.tubitak.uekae.esya.api.smartcard.util;

namespace tr.gov.tubitak.uekae.esya.api.cmssignature.example.util
{
    public class SCManager
    {
        /// <summary>
        /// validateCertCount calls this to learn whether any reader is attached at the moment it
        /// runs.
        /// </summary>
        public static string[] GetTerminals()
        {
            return SmartOp.getCardTerminals();
        }
        /// <summary>
        /// num is the attempt counter, 0 for the first run; a null num makes both comparisons below
        /// false, so there is no test flag and no retry.
        /// </summary>
        public static List<Terminal> StartCertificateFinder(decimal? num = 0)
        {
            // Attempts run with num = 0, 1, … and a new one starts only while num + step <
            // controlNumber, so there are at most 20 runs: at num = 19, 19 + 1 < 20 is false and
            // that run's list is returned.
            int step = 1;
            int controlNumber = 20;
          

            String key = "file_"; //  örneğin file_12343421243.txt formatında çıktı üretir.
            String filename;
            Guid gd = Guid.NewGuid();
            // The name is "file_" plus the GUID's 32 hex digits, so each call uses its own result
            // file; the child is expected to write filename + ".txt" in the working directory.
            filename = key + gd.ToString().Replace("-", "");

            System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo("CertificateFinder.exe");

            start.Arguments = filename;
            // While the attempt number is below the listener's test count, " true" is passed as a
            // second argument; its meaning is left to CertificateFinder.exe.
            if (num < TALRITEC.ClientListener.ListenerInstance.getTestCount())
            {
                start.Arguments += " true";
            }
            TALRITEC.ClientListener.ListenerInstance.WriteBoardMessage($"Sertifika Aranıyor={num} -> CertificateFinder.exe \"{start.Arguments}\"");

            start.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden; // Gui olmadan çalıştır.

            // var terminals = SmartOp.getCardTerminals(); şeklinde command satırında çalıştırdığın method, aşağıda process olarak çalıştırılıyor.
            using System.Diagnostics.Process process = new System.Diagnostics.Process();
            process.StartInfo = start;
            process.Start();
            TALRITEC.ClientListener.ListenerInstance.WriteBoardMessage($"->Sertifika Aranıyor={num} -> Başlatıldı, bitmesi bekleniyor");
            // The result file is read only after the child has exited, so it is complete by then;
            // this call blocks the caller for the whole run.
            process.WaitForExit();
            TALRITEC.ClientListener.ListenerInstance.WriteBoardMessage($"->Sertifika Aranıyor={num} -> Çıkış Kodu {process.ExitCode}");
            // Exit code 0 ends the search with the child's list; any other code still reads and
            // logs that run's file before deciding whether to retry.
            if (process.ExitCode == 0)
            {
                // Terminaller listelendikten sonra.
                string filecontent = File.ReadAllText(filename + ".txt");
                // Missing file or bad JSON throws out of this method, since nothing here catches
                // it; the JSON text "null" yields a null list, which the counts below treat as
                // zero.
                var terminals = JsonConvert.DeserializeObject<List<Terminal>>(filecontent);

                TALRITEC.ClientListener.ListenerInstance.WriteBoardMessage($"->Sertifika Aranıyor={num} -> Terminal Sayısı= {terminals?.Count ?? 0}");
                // The consistency check is only logged here and does not change the result.
                TALRITEC.ClientListener.ListenerInstance.WriteBoardMessage($"->Sertifika Aranıyor={num} -> Sertifika Tutarlılığı= {validateCertCount(terminals)}");

                // A logs folder must exist in the working directory for the move to succeed; the
                // unique name keeps the target from clashing with earlier runs.
                System.IO.File.Move(filename + ".txt", "logs/" + filename + ".txt");
                return terminals;
            }
            else
            {
                // Terminaller listelendikten sonra.
                string filecontent = File.ReadAllText(filename + ".txt");
                var terminals = JsonConvert.DeserializeObject<List<Terminal>>(filecontent);

                TALRITEC.ClientListener.ListenerInstance.WriteBoardMessage($"->Sertifika Aranıyor={num} -> Terminal Sayısı= {terminals?.Count ?? 0}");
                TALRITEC.ClientListener.ListenerInstance.WriteBoardMessage($"->Sertifika Aranıyor={num} -> Sertifika Tutarlılığı= {validateCertCount(terminals)}");

                System.IO.File.Move(filename + ".txt", "logs/" + filename + ".txt");
                // Retries by recursion; when the bound is reached, the list from the last failed
                // run is returned as it is.
                if (num + step < controlNumber)
                {
                    return StartCertificateFinder(num + step);
                }
                return terminals;
            }
        }

        /// <summary>
        /// False when nothing was parsed although readers are attached now, or when any terminal
        /// has no certificates. An empty list with no readers attached counts as valid, and a null
        /// list counts as empty.
        /// </summary>
        public static bool validateCertCount(List<Terminal> terminals)
        {
            bool result = true;
            // The reader list is queried live here. Example: a null list with two readers attached
            // gives false, while a null list with none attached stays true.
            if ((terminals?.Count ?? 0) < 1 &&  GetTerminals().Length != 0)
            {
                result = false;
            }
            foreach (Terminal terminal in terminals ?? new List<Terminal>())
            {
                // One terminal with an empty certificate list is enough to make the whole result
                // false.
                if (terminal.certificates.Count < 1)
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Indexes are zero-based and match the position of each reader in the list from
        /// SmartOp.getCardTerminals.
        /// </summary>
        public static List<Terminal> GetTerminalList()
        {
            List<Terminal> list = new List<Terminal>();

            var strTerminals = SmartOp.getCardTerminals();

            TALRITEC.ClientListener.ListenerInstance.WriteBoardMessage($"{strTerminals?.Length ?? 0} adet terminal bulundu");

            if (strTerminals != null && strTerminals.Length != 0)
            {

                decimal terminalIndex = 0;
                foreach (var item in strTerminals)
                {
                    TALRITEC.ClientListener.ListenerInstance.WriteBoardMessage($"{terminalIndex+1} - {item}");
                    string serial = "";
                    // With a test count above zero the cards are not read at all. Example: one
                    // reader and a test count of 2 give an empty certificate list,
                    // validateCertCount returns false, and StartCertificateFinder(0) runs with the
                    // " true" argument.
                    List<TerminalCertificate> certs= (TALRITEC.ClientListener.ListenerInstance.getTestCount()>0) ? 
                        new List<TerminalCertificate>() : 
                        GetTerminalCertificate(item, out serial);
                    Terminal terminal = new Terminal
                    {
                        index = terminalIndex,
                        name = item,
                        certificates = certs,
                        serial= serial,
                    };

                    list.Add(terminal);
                    terminalIndex++;
                }
            }
            // On fallback, the child process's list replaces the one built here. With no readers
            // attached, the empty list passes the check and is returned.
            if (validateCertCount(list) == false)
                return StartCertificateFinder(0);

            return list;
        }

        /// <summary>
        /// Opens a session on slotID, reads the card serial, then turns each signature certificate
        /// into a TerminalCertificate; the session is closed in finally on every path.
        /// </summary>
        static List<TerminalCertificate> GetSmarCardCertificates(IBaseSmartCard bsc, long slotID, out string serial)
        {
            List<TerminalCertificate> list = new List<TerminalCertificate>();
            serial = "";
            // Any exception is logged and the certificates collected so far are returned; serial
            // is set before the certificates are read, so it can be filled even when reading
            // fails.
            try
            {
                bsc.openSession(slotID);
                TALRITEC.ClientListener.ListenerInstance.WriteBoardMessage($"-->Oturum Açıldı");

                String cardsn = StringUtil.ToString(bsc.getSerial());
                serial = cardsn;
                TALRITEC.ClientListener.ListenerInstance.WriteBoardMessage($"-->Kart Seri No={cardsn}");

                List<byte[]> signCerts = bsc.getSignatureCertificates();
                TALRITEC.ClientListener.ListenerInstance.WriteBoardMessage($"-->Bulunan Sertifika Sayısı={signCerts.Count}");

                string subInfo = "";
                decimal count = 1;
                foreach (byte[] signCert in signCerts)
                {
                    ECertificate cert = new ECertificate(signCert);
                    subInfo = cert.getSubject().stringValue();
                    TALRITEC.ClientListener.ListenerInstance.WriteBoardMessage($"-->{count++} -> {subInfo}");
                    // Certificates with an empty subject are counted in the log but produce no
                    // entry.
                    if (string.IsNullOrEmpty(subInfo))
                        continue;

                    // Each comma-separated part is searched for "CN=" and "SERIALNUMBER=", and a
                    // later match overwrites an earlier one. Example: for the part "
                    // SERIALNUMBER=123", IndexOf returns 1 and Substring(14) gives "123", because
                    // the leading space is not trimmed before the offset is added.
                    string[] RefSubInfos = subInfo.Split(',');
                    string TCSeriNo = "";
                    string Name = "";
                    foreach (string item in RefSubInfos)
                    {
                        int SERIALNUMBER = 0;
                        int CN = 0;
                        CN = item.IndexOf("CN=");
                        SERIALNUMBER = item.IndexOf("SERIALNUMBER=");
                        if (CN > -1)
                        {
                            Name = item.Substring(CN + 3);
                        }
                        if (SERIALNUMBER > -1)
                        {
                            TCSeriNo = item.Substring(SERIALNUMBER + 13);
                        }
                    }

                    // If getSigner throws or returns another type, the catch ends the loop and
                    // only the certificates added before this one are returned.
                    SCSignerWithCertSerialNo signer = (SCSignerWithCertSerialNo)bsc.getSigner(cert, Algorithms.SIGNATURE_RSA_SHA256);//Kart bağlı mıdır?;
                    // The certificate is kept both as the parsed object and as Base64 of its DER
                    // bytes, along with its validity dates.
                    TerminalCertificate Tc = new TerminalCertificate
                    {

                        serialnumber = TCSeriNo,
                        cn = Name,
                        info = subInfo,
                        certificate = cert,
                        certificateByte = Convert.ToBase64String(signCert),
                        NotAfter = cert.getNotAfter(),
                        NotBefore = cert.getNotBefore()


                    };

                    list.Add(Tc);

                }
            }
            catch (Exception e)
            {
                TALRITEC.ClientListener.ListenerInstance.WriteBoardMessage("Hata(GetSmarCardCertificates):"+e.ToString());
            }
            finally
            {
                bsc.closeSession();
            }
            return list;
        }

        //Terminal Certificate
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static List<TerminalCertificate> GetTerminalCertificate(string terminalName,out string serial)
        {
            serial = "";
            List<TerminalCertificate> certificates = new List<TerminalCertificate>();

            try
            {
                //Slot Number ve Card Type  bilgisi eldeki terminalden getiriliyor.
                var sandt = SmartOp.getSlotAndCardType(terminalName);
                CardType cardType = sandt.getmObj2();
                TALRITEC.ClientListener.ListenerInstance.WriteBoardMessage($"-->Kart Tipi={cardType}");
                long slotid = sandt.getmObj1();
                TALRITEC.ClientListener.ListenerInstance.WriteBoardMessage($"-->Slot Numarası:{slotid}");
                IBaseSmartCard bsc = new P11SmartCard(cardType);
                certificates = GetSmarCardCertificates(bsc, slotid, out serial);
            }
            catch (Exception e)
            {
                TALRITEC.ClientListener.ListenerInstance.WriteBoardMessage("Hata(GetTerminalCertificate):"+e.ToString());
            };

            return certificates;
        }
        /// <summary>
        /// Returns true only if open, login, logout and close all succeed; a wrong PIN, a missing
        /// reader or any other exception is logged and gives false. The inner finally closes the
        /// session before the outer catch handles a failed login.
        /// </summary>
        public static Boolean CheckPin(String terminalName, String pin)
        {
            try
            {
                var sandt = SmartOp.getSlotAndCardType(terminalName);
                CardType cardType = sandt.getmObj2();
                long slotid = sandt.getmObj1();
                IBaseSmartCard bsc = new P11SmartCard(cardType);
                bsc.openSession(slotid);
                try
                {
                    bsc.login(pin);
                    bsc.logout();
                }
                finally
                {
                    bsc.closeSession();
                }
            }
            catch (Exception e)
            {
                TALRITEC.ClientListener.ListenerInstance.WriteBoardMessage("Hata(CheckPin):" + e.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tries each known card type in turn and reads certificates only from the first one whose
        /// slot lookup returns something other than -1. An exception for one type is ignored so the
        /// next type is tried, and the result is an empty list when none match. The card serial is
        /// not returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static List<TerminalCertificate> getSlotAndCardTypesx()
        {
            List<TerminalCertificate> list = new List<TerminalCertificate>();
            long slot = -1;
            CardType cardType = null;
            foreach (CardType type in CardType.getCardTypes())
            {
                try
                {
                    slot = SmartOp.findSlotNumber(type);
                    if (slot != -1)
                    {
                        cardType = type;
                        string serial =  null;
                        IBaseSmartCard bsc = new P11SmartCard(cardType);
                        Console.WriteLine("slot=" + slot);
                        list = GetSmarCardCertificates(bsc, slot, out serial);
                        break;
                    }
                }
                catch (Exception)
                {
                }
            }

            return list;
        }
    }
}
