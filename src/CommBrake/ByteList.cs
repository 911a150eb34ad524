/*
 * A byte list exposed to COM only through IByteList. It can render its bytes as hex text or return
 * them as an array.
 */
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System;

namespace CommBrake
{
    [ComVisible(true)]
    [Guid("3914795A-99B7-11E1-8999-16986188709B")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ByteList : List<byte>, IByteList
    {
        public ByteList()
            : base()
        { }

        /// <summary>
        /// Each byte becomes two uppercase hex digits and a space, so 0x0A, 0xFF gives "0A FF ".
        /// </summary>
        public string ToHex()
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < Count; i++)
                text.Append(this[i].ToString("X2") + " ");
            return text.ToString();
        }

        public override string ToString()
        {
            return ToHex();
        }

        byte[] IByteList.ToArray()
        {
            return ToArray();
        }
    }
}
