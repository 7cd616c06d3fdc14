/*
 * Reads resultCode, quotaCost and quotaRemain from a response's headers as integers.
 * Convert.ToInt32 turns a missing (null) header into 0 and throws FormatException on non-numeric
 * text.
 */
using System;
using System.Net;

namespace Ralnotro.Lannemex.Punchline.SearchEngine
{
    class PunchlineResponseHeader
    {

        public PunchlineResponseHeader(WebHeaderCollection header)
        {
            ResultCode = Convert.ToInt32(header["resultCode"]);
            QuotaCost = Convert.ToInt32(header["quotaCost"]);
            QuotaRemain = Convert.ToInt32(header["quotaRemain"]);
        }

        #region Properties
        public int ResultCode { get; set; }

        public int QuotaCost { get; set; }

        public int QuotaRemain { get; set; }
        #endregion
    }
}
