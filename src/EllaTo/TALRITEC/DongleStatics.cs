/*
 * Process-wide terminal cache, filled and reused by SelectTerminal.
 */
using TALRITEC.Models;
using System.Collections.Generic;

namespace TALRITEC
{
    public static class DongleStatics
    {
        public static List<Terminal> Terminals { get; set; }
    }
}
