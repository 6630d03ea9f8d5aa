namespace UTRSDKV1PC._internal
{
    class staticValue
    {
        /// <summary>
        /// 改行
        /// </summary>
        internal const string AppCrLf = "\r\n";

        // 制御コード
        /// <summary>制御コード(開始)</summary>
        internal const byte STX = 0x02;
        /// <summary>制御コード(制御終了)</summary>
        internal const byte ETX = 0x03;
        /// <summary>制御コード(改行)</summary>
        internal const byte CR = 0x0D;
        /// <summary> ADDR </summary>
        internal const byte ADDR = 0x00;

        /// <summary> UIDの長さ(8バイト) </summary>
        internal const int UidLength = 8;

        /// <summary>Ethernetコマンド最小の長さ</summary>
        internal const int UTRCmdMinLength = 7;

        /// <summary> TELNETポート番号 </summary>
        internal const int TelnetPort = 23;
    }
}
