/*
 * Reads smart-card readers and their cards' signing certificates through the ESYA PKCS#11 API,
 * like SCManager but without the status board, the CertificateFinder.exe fallback or the method
 * locks. GetTerminalList builds one Terminal per reader from SmartOp.getCardTerminals and fills it
 * through GetTerminalCertificate and GetSmarCardCertificates, which open and close a session on
 * the card's slot. Errors are written to the console or ignored, so callers get empty lists
 * instead of exceptions. CheckPin tests a PIN by logging in and out. GetTerminalsWithCertificates
 * builds one display string per reader.
 */
using System;
using System.Collections.Generic;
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
    public class SCManagerx
    {
        public static string[] GetTerminals()
        {
            return SmartOp.getCardTerminals();
        }

        /// <summary>
        /// Always reads each card, with no test-count switch and no validity check; the result is
        /// an empty list when no reader is reported. Terminal.serial is not filled here.
        /// </summary>
        public static List<Terminal> GetTerminalList()
        {
            List<Terminal> list = new List<Terminal>();

            var strTerminals = SmartOp.getCardTerminals();
            if (strTerminals != null && strTerminals.Length != 0)
            {

                decimal terminalIndex = 0;
                foreach (var item in strTerminals)
                {
                    Terminal terminal = new Terminal
                    {
                        index = terminalIndex,
                        name = item,
                        certificates = GetTerminalCertificate(item),
                    };

                    list.Add(terminal);
                    terminalIndex++;
                }
            }
            return list;
        }

        /// <summary>
        /// Same subject parsing as SCManager.GetSmarCardCertificates: the text after "CN=" and
        /// "SERIALNUMBER=" in comma-separated parts, with later parts winning. Validity dates are
        /// not copied and the serial is not returned. Exceptions go to the console and the
        /// certificates gathered so far are returned; the session is closed in finally.
        /// </summary>
        static List<TerminalCertificate> GetSmarCardCertificates(IBaseSmartCard bsc, long slotID)
        {
            List<TerminalCertificate> list = new List<TerminalCertificate>();
            try { 
                bsc.openSession(slotID);

                String cardsn  = StringUtil.ToString(bsc.getSerial());
                List<byte[]> signCerts =	bsc.getSignatureCertificates();
                string subInfo = "";
                foreach(byte[] signCert in signCerts)
                {
                    ECertificate cert = new ECertificate(signCert);
                    subInfo = cert.getSubject().stringValue();
                    if (string.IsNullOrEmpty(subInfo))
                        continue;
                   
                    // A comma inside a subject value also splits it, so only the text up to that
                    // comma is kept.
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

                    // A failed or mistyped getSigner ends the loop through the catch, which leaves
                    // out this certificate and every later one.
                    SCSignerWithCertSerialNo signer = (SCSignerWithCertSerialNo)bsc.getSigner(cert, Algorithms.SIGNATURE_RSA_SHA256);//Kart bağlı mıdır?;
                    TerminalCertificate Tc = new TerminalCertificate
                    {
                        
                        serialnumber = TCSeriNo,
                        cn = Name,
                        info = subInfo,
                        certificate = cert,
                        certificateByte= Convert.ToBase64String(signCert),


                    };

                    list.Add(Tc);

                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            finally
            {
                bsc.closeSession();
            }
            return list;
        }

        //Terminal Certificate
        public static List<TerminalCertificate> GetTerminalCertificate(string terminalName)
        {
            List<TerminalCertificate> certificates = new List<TerminalCertificate>();

            try {
                
                //Slot Number ve Card Type  bilgisi eldeki terminalden getiriliyor.
                var sandt = SmartOp.getSlotAndCardType(terminalName);
                CardType cardType = sandt.getmObj2();
                long slotid = sandt.getmObj1();
                IBaseSmartCard bsc = new P11SmartCard(cardType);

                certificates= GetSmarCardCertificates(bsc, slotid);
            }catch (Exception e) {
 
            };

            return certificates;
        }
        /// <summary>
        /// Returns true only when the session opens and login and logout succeed; any exception,
        /// such as a wrong PIN, is printed and gives false. The session is closed even when login
        /// fails.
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
                Console.WriteLine(e.ToString());
                return false;
            }
            return true;            
        }


        /// <summary>
        /// Returns one string per reader in the form "reader *** card serial *** subject". Subject
        /// is that of the last signature certificate on the card, or empty when there is none. With
        /// no readers, the empty input array itself is returned.
        /// </summary>
        public static string[] GetTerminalsWithCertificates()
        {
            string[] terminals = SmartOp.getCardTerminals();
            if (terminals.Length != 0)
            {
                string[] terminalsWithCert = new string[terminals.Length];
                for (int i = 0; i < terminals.Length; i++)
                {
                    string item = terminals[i];
                    var sandt = SmartOp.getSlotAndCardType(item);
                    CardType cardType = sandt.getmObj2();
                    long slotid = sandt.getmObj1();
                    IBaseSmartCard bsc = new P11SmartCard(cardType);
                    // openSession comes before the try, so closeSession runs only after a session
                    // has opened. Nothing here catches exceptions, so a failure on any reader
                    // stops the method and reaches the caller.
                    bsc.openSession(slotid);
                    try
                    {
                        String cardsn = StringUtil.ToString(bsc.getSerial());
                        List<byte[]> signCerts = bsc.getSignatureCertificates();
                        string subject = "";
                        foreach (byte[] signCert in signCerts)
                        {
                            ECertificate cert = new ECertificate(signCert);
                            subject = cert.getSubject().stringValue();
                        }
                        terminalsWithCert[i] = item + " *** " + cardsn + " *** " + subject;
                    }
                    finally
                    {
                        bsc.closeSession();
                    }
                }
                return terminalsWithCert;
            }
            return terminals;
        }

        /// <summary>
        /// Same search as SCManager.getSlotAndCardTypesx without the type lock: the first card type
        /// with a slot other than -1 is read, failing types are skipped, and an empty list is
        /// returned when none match.
        /// </summary>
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

                        IBaseSmartCard bsc = new P11SmartCard(cardType);
                        Console.WriteLine("slot=" + slot);
                        list = GetSmarCardCertificates(bsc, slot);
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
