/*
 * Event argument that carries a response's raw bytes in one public field.
 */
using System;

namespace UTRSDKV1PC._internal
{
    internal class RespCmdEventArgs : System.EventArgs
    {
        public byte[] RespByteArray;
    }
}
