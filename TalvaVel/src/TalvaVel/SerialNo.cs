/*
 * Splits one "Get SN" reply into bar code, refund flag and serial number. A reply longer than 80
 * characters has a 64-character code field, otherwise 13; the character right after it is '0' for
 * no refund and anything else for refund, and the trimmed rest is the serial number. A reply no
 * longer than the code field throws.
 */
using System;
using System.Text;

namespace TalvaVel
{
    public partial class CL8000L
    {
        public class SerialNo
        {
            private string serialNo;

            public string No
            {
                get { return this.serialNo; }
                set { this.serialNo = value; }
            }

            private string barCode;

            public string BarCode
            {
                get { return this.barCode; }
                set { this.barCode = value; }
            }

            private bool refund;

            public bool Refund
            {
                get { return this.refund; }
                set { this.refund = value; }
            }

            public SerialNo(string str)
            {
                this.Convert(str);
            }

            private void Convert(string text)
            {
                int endCodeStrIndex = text.Length > 80 ? 64 : 13;
                
                this.barCode = text.Substring(0, endCodeStrIndex).Trim();
                this.refund = (text[endCodeStrIndex] == '0' ? false : true);
                this.serialNo = text.Substring(endCodeStrIndex + 1).Trim();
            }
        }
    }
}
