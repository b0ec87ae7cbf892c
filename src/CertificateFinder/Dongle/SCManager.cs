/*
 * Lists smart card terminals through the PKCS#11 library, opens a session on each card and reads
 * its signature certificates into Terminal and TerminalCertificate values, logging each step to a
 * shared form. GetTerminalList walks the terminal names. GetTerminalCertificate turns each name
 * into a slot and card type. GetSmarCardCertificates opens the session, reads the card serial and
 * parses each certificate subject. CheckPin uses the same slot lookup to try a login. Errors are
 * caught and logged rather than thrown, so callers get empty or partial lists instead of
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using tr.gov.tubitak.uekae.esya.api.smartcard.pkcs11;
using tr.gov.tubitak.uekae.esya.api.asn.x509;
using tr.gov.tubitak.uekae.esya.api.smartcard.util;
using tr.gov.tubitak.uekae.esya.api.smartcard.exception;
using tr.gov.tubitak.uekae.esya.api.common.crypto;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using CertificateFinder;
using TALRITEC.Models;
namespace Dongle
{
    /// <summary>
    /// All members are static, and the three methods marked Synchronized lock on the type, so none
    /// of them runs at the same time as another.
    /// </summary>
    public class SCManager
    {
        /// <summary>
        /// Log target shared by every caller. GetTerminalList, GetSmarCardCertificates and
        /// GetTerminalCertificate call writeLog on it with no null check, so it must be assigned
        /// before they run.
        /// </summary>
        public static CertificateFinder.Form1 form;
        public static string[] GetTerminals()
        {
            return SmartOp.getCardTerminals();
        }
        /// <summary>
        /// Returns one Terminal for each name reported by SmartOp, in that order. When testNotFound
        /// is true the cards are not read, and each entry gets an empty certificate list and an
        /// empty serial.
        /// </summary>
        public static List<Terminal> GetTerminalList(bool testNotFound)
        {
            List<Terminal> list = new List<Terminal>();
            string[] terminals  = SmartOp.getCardTerminals();
            // A null terminal array is logged as a count of 0 and gives an empty list.
            form.writeLog(string.Format("{0} adet terminal bulundu",terminals?.Length ?? 0));
            if (terminals != null && terminals.Length > 0)
            {
                // The index stored on the Terminal is zero-based, but the log shows it one-based:
                // the second terminal has index 1 and is logged as "2 - name".
                decimal index = 0;
                foreach (string terminal in terminals)
                {
                    form.writeLog(String.Format("{0} - {1}", index + 1, terminal));
                    string serial = "";
                    
                    // This call does not throw, because GetTerminalCertificate catches its own
                    // errors. A terminal whose card fails to read is still added, with whatever
                    // certificates were found.
                    List<TerminalCertificate> certs = testNotFound ==false ? GetTerminalCertificate(terminal, out serial): new List<TerminalCertificate>();
                    list.Add(new Terminal()
                    {
                        index = index,
                        name = terminal,
                        certificates = certs,
                        serial = serial,
                    });
                    index++;
                }
            }
            return list;
        }
         /// <summary>
         /// Any failure is logged and swallowed; the caller gets whatever certificates were
         /// collected before it. The session is closed either way.
         /// </summary>
         private static List<TerminalCertificate> GetSmarCardCertificates(IBaseSmartCard bsc, long slotID,out string serial)
        {
            List<TerminalCertificate> result = new List<TerminalCertificate>();
            // Set before the try so the out parameter has a value even when openSession fails.
            serial = "";
            try
            {
                bsc.openSession(slotID);
                form.writeLog("-->Oturum Açıldı");
                // Read right after the session opens, so a failure here leaves both serial and
                // result empty.
                serial  = tr.gov.tubitak.uekae.esya.api.common.util.StringUtil.ToString(bsc.getSerial());
                form.writeLog("-->Kart Seri No=" + serial);
                // Only the signature certificates the card reports are read, and each is parsed
                // from its raw bytes into an ECertificate.
                List<byte[]> list = bsc.getSignatureCertificates();
                form.writeLog(String.Format("-->Bulunan Sertifika Sayısı={0}",list.Count));
                string info = "";
                decimal index = 1;
                foreach (byte[] certificate in list)
                {
                    ECertificate c = new ECertificate(certificate);
                    info = c.getSubject().stringValue();
                    form.writeLog(String.Format("-->{0} -> {1}", index, info));
                    
                    // A certificate with an empty subject string is logged but left out of the
                    // result.
                    if (!string.IsNullOrEmpty(info))
                    {
                        // Splits the subject on commas and keeps the text after the last "CN=" and
                        // "SERIALNUMBER=" found. For "CN=Test User, SERIALNUMBER=12345", name
                        // becomes "Test User" and tc becomes "12345". A value that itself contains
                        // a comma is cut off at that comma.
                        string[] split = info.Split(',');
                        string tc = "";
                        string name = "";
                        
                        
                        foreach (string s in split)
                        {
                            int cnIndex = s.IndexOf("CN=");
                            int serialIndex = s.IndexOf("SERIALNUMBER=");
                            if (cnIndex > -1) name = s.Substring(cnIndex + 3);
                            if (serialIndex > -1) tc = s.Substring(serialIndex + 13);
                            
                        }
                        SCSignerWithCertSerialNo sc = (SCSignerWithCertSerialNo)bsc.getSigner(c, Algorithms.SIGNATURE_RSA_SHA256);
                        TerminalCertificate terminalCertificate = new TerminalCertificate()
                        {
                            serialnumber = tc,
                            cn = name,
                            info = info,
                            certificate = c,
                            certificateByte = Convert.ToBase64String(certificate),
                            NotAfter=c.getNotAfter(),
                            NotBefore=c.getNotBefore()
                        };
                        
                        result.Add(terminalCertificate);
                    }
                }
            }
            catch (Exception ex)
            {
                form.writeLog("Hata(GetSmarCardCertificates):" + ex.ToString());
            }
            finally
            {
                // Runs after errors too, so the session opened at the top is closed on every path
                // out of the method.
                bsc.closeSession();
            }
              
            return result;

        }
         /// <summary>
         /// Looks up the slot number and card type for the terminal name, builds a P11SmartCard for
         /// that type and hands off the read. An error in the lookup is logged and gives an empty
         /// list with an empty serial.
         /// </summary>
         [MethodImpl(MethodImplOptions.Synchronized)]
         public static List<TerminalCertificate> GetTerminalCertificate(string terminalName,out string serial)
        {
            serial = "";
            List<TerminalCertificate> result = new List<TerminalCertificate>();
            try
            {
                tr.gov.tubitak.uekae.esya.api.common.util.bag.Pair<long,CardType > pair = SmartOp.getSlotAndCardType(terminalName);
                CardType cardType =pair.getmObj2();
                long slotNumber = pair.getmObj1();
                form.writeLog(String.Format("-->Kart Tipi={0}",cardType));
                form.writeLog(String.Format("-->Slot Numarası:{0}",slotNumber));
                IBaseSmartCard akisSmartCard = new P11SmartCard(cardType);
                result = GetSmarCardCertificates(akisSmartCard, slotNumber, out serial);
            }
            catch (Exception ex)
            {
                form.writeLog("Hata(GetTerminalCertificate):" + ex.ToString());
            }
            return result;
        }
         /// <summary>
         /// Returns true only when a login with the given PIN and the logout after it both succeed.
         /// Any exception from the slot lookup, opening the session, login or logout is printed to
         /// the console and gives false.
         /// </summary>
         [MethodImpl(MethodImplOptions.Synchronized)]
         public static bool CheckPin(string terminalName,  string pin)
         {
             try
             {
                 tr.gov.tubitak.uekae.esya.api.common.util.bag.Pair<long,CardType>pair=tr.gov.tubitak.uekae.esya.api.smartcard.pkcs11.SmartOp.getSlotAndCardType(terminalName);
                 
                 IBaseSmartCard akisSmartCard = new P11SmartCard(pair.getmObj2());
                 akisSmartCard.openSession(pair.getmObj1());
                 // The inner finally closes the session once it has been opened, whether login
                 // succeeds or not.
                 try
                 {
                     akisSmartCard.login(pin);
                     akisSmartCard.logout();
                 }
                 finally
                 {
                     akisSmartCard.closeSession();
                 }
             }
             catch (Exception ex)
             {
                 Console.WriteLine(ex.ToString());
                 return false;
             }
             return true;
         }
         #region Other Methods
         /// <summary>
         /// Tries each known card type in turn and reads certificates from the first one for which
         /// findSlotNumber returns a slot other than -1. An exception for one card type is ignored
         /// and the next type is tried. If no type matches, the list is empty.
         /// </summary>
         [MethodImpl(MethodImplOptions.Synchronized)]
         
         public static List<TerminalCertificate> getSlotAndCardTypesx()
         {
             List<TerminalCertificate> result = new List<TerminalCertificate>();
             long slotNumber = -1;
             CardType cardType = null;
             CardType[] cardTypes = CardType.getCardTypes();
             foreach (CardType tempCardType in cardTypes)
             {

                 try
                 {
                     slotNumber = SmartOp.findSlotNumber(tempCardType, null);
                     if (slotNumber != -1)
                     {
                         cardType = tempCardType;
                         IBaseSmartCard akisSmartCard = new P11SmartCard(cardType);
                         Console.WriteLine("slot=" + slotNumber.ToString());
                         string serial;
                         result = GetSmarCardCertificates(akisSmartCard, slotNumber, out serial);
                         // Stops at the first matching card type, so only one card is read even if
                         // several are present.
                         break;
                     }
                 }
                 catch (Exception)
                 {
                 }
             }

             return result;
         }
        #endregion
        
    }
}
namespace TALRITEC.Models
{
    /// <summary>
    /// A value type, so copies are independent, although copies share the same certificates list by
    /// reference.
    /// </summary>
    public struct Terminal
    {
        public decimal index { get; set; }
        public string name { get; set; }
        public string serial { get; set; }
        public List<TerminalCertificate> certificates { get; set; }
    }
    /// <summary>
    /// Filled in by GetSmarCardCertificates: cn and serialnumber hold the parsed subject parts, and
    /// info holds the full subject string.
    /// </summary>
    public struct TerminalCertificate
    {
        public string cn { get; set; }
        public string serialnumber { get; set; }
        public string info { get; set; }
        public ECertificate certificate { get; set; }
        public string certificateByte { get; set; }
        public string baseSignerByte { get; set; }
        public DateTime? NotAfter { get; set; }
        public DateTime? NotBefore { get; set; }

    }
    
}
