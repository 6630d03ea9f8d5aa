/*
 * Holds the settings a caller fills in before sending reader commands, and the data handed back
 * when a reply is received. Each option class sets its defaults in its constructor and exposes
 * public fields to change. The ActionMode, Select, ExpandSelect and Inventory options can also
 * pack fields into the compact bytes built by their internal ToByte or ToByteArray methods. Every
 * option class copies itself through a shallow MemberwiseClone. InputEventArgs carries one
 * received reply, with the raw bytes and the fields split out of it.
 */
using System;
using System.IO.Ports;
using System.Timers;
using System.Windows.Forms;
using System.Threading;

namespace UTRSDKV1PC
{
    // ActionMode Option クラス
    public class ActionModeOption : ICloneable
    {
        /// <summary>
        /// Packed into bits 6–7 of the mode byte, so its enum value must fit in two bits.
        /// </summary>
        public RFID_BaudRate BaudRate;
        /// <summary>
        /// Packed into bit 4 of the mode byte, so its enum value must be 0 or 1 to round-trip
        /// through the byte constructor.
        /// </summary>
        public RFID_UseBuzzer UseBuzzer;
        public ActionModeOption()
        {
            UseBuzzer = RFID_UseBuzzer.Use;
            BaudRate = RFID_BaudRate.BaudRate115200;
        }
        /// <summary>
        /// Rebuilds the options from a mode byte by reading bit 4 and bits 6–7 and ignoring every
        /// other bit. For example, 0x90 gives (0x90&gt;&gt;4)&amp;1 = 1 for UseBuzzer and
        /// (0x90&gt;&gt;6)&amp;3 = 2 for BaudRate.
        /// </summary>
        public ActionModeOption(byte bdata)
        {
            UseBuzzer = (RFID_UseBuzzer)((bdata >> 4) & 0x01);
            BaudRate = (RFID_BaudRate)((bdata >> 6) & 0x03);
        }

        /// <summary>
        /// Inverse of the byte constructor: UseBuzzer is shifted to bit 4 and BaudRate to bits 6–7,
        /// and all other bits stay zero. With values 1 and 2 this gives 0x10 + 0x80 = 0x90. Larger
        /// enum values would carry into the neighbouring bits or be cut off by the byte cast.
        /// </summary>
        internal byte ToByte()
        {
            return (byte)(0x00 + ((byte)UseBuzzer << 4) + ((byte)BaudRate << 6));
        }

        /// <summary>
        /// Both fields are enums, so the clone is fully independent of the original.
        /// </summary>
        public object Clone()
        {
            return (MemberwiseClone());
        }
    }

    // UHF_SelectOption クラス
    public class UHF_SelectOption : ICloneable
    {
        /// <summary>
        /// MemBank, Action and Target share the first packed byte at bit offsets 0, 2 and 5.
        /// MemBank must therefore fit in 2 bits, and Action and Target in 3 bits each.
        /// </summary>
        public UHF_MemBank MemBank;
        public UHF_Action Action;
        public UHF_Target Target;
        public UHF_Truncate Truncate;

        /// <summary>
        /// The three mask fields are not written by ToByteArray and must be sent by the caller's
        /// own code.
        /// </summary>
        public UInt32 startMaskAdd;				// MaskStartAdd
        public Byte maskLength;					// MaskLength(Bits)
        public Byte[] maskValue;				// MaskValue

        public UHF_SelectOption()
        {
            MemBank = UHF_MemBank.EPC;
            Action = UHF_Action.Act_000b;
            Target = UHF_Target.SL;
            Truncate = UHF_Truncate.Disable;
            maskLength = 0;
            startMaskAdd = 0x0000;
            // Room for a 128-bit mask. Only maskLength bits of it are meaningful, and the
            // constructor leaves maskLength at 0, so the default mask is empty.
            maskValue = new byte[16];
            maskValue[0] = 0x00;

        }
        /// <summary>
        /// Builds a two-byte header. For example, MemBank 1, Action 4 and Target 2 give 1 +
        /// (4&lt;&lt;2) + (2&lt;&lt;5) = 1 + 16 + 64 = 0x51 in the first byte. The second byte
        /// holds only Truncate at bit 2, so bits 0–1 and 3–7 are always zero.
        /// </summary>
        internal byte[] ToByteArray()
        {
            byte[] buff = new byte[2];

            byte datL = 0;
            datL += (byte)MemBank;
            datL += (byte)((byte)Action << 2);
            datL += (byte)((byte)Target << 5);
            buff[0] = datL;

            byte datH = 0;
            datH += (byte)((byte)Truncate << 2);
            buff[1] = datH;

            return buff;

        }
        /// <summary>
        /// MemberwiseClone copies the maskValue reference, so the clone and the original share one
        /// mask array until one of them assigns a new array.
        /// </summary>
        public object Clone()
        {
            return (MemberwiseClone());
        }

    }
    // UHF_ExpandSelectOption クラス
    public class UHF_ExpandSelectOption : ICloneable
    {
        public UHF_MemBank MemBank;
        public UHF_Action Action;
        public UHF_Target Target;
        public UHF_Truncate Truncate;
        /// <summary>
        /// Same layout as UHF_SelectOption, and startMaskAdd is also a 32-bit unsigned field here.
        /// As there, the mask fields are not part of the packed bytes.
        /// </summary>
        public UInt32 startMaskAdd;				// MaskStartAdd
        public Byte maskLength;					// MaskLength(Bits)
        public Byte[] maskValue;				// MaskValue

        public UHF_ExpandSelectOption()
        {
            MemBank = UHF_MemBank.EPC;
            Action = UHF_Action.Act_000b;
            Target = UHF_Target.SL;
            Truncate = UHF_Truncate.Disable;
            startMaskAdd = 0x00000000;
            maskLength = 0;
            maskValue = new byte[16];
            maskValue[0] = 0x00;
        }
        /// <summary>
        /// Packs the same two bytes in the same bit positions as UHF_SelectOption.ToByteArray, so
        /// the worked value 0x51 applies here too.
        /// </summary>
        internal byte[] ToByteArray()
        {
            byte[] buff = new byte[2];

            byte datL = 0;
            datL += (byte)MemBank;
            datL += (byte)((byte)Action << 2);
            datL += (byte)((byte)Target << 5);
            buff[0] = datL;

            byte datH = 0;
            datH += (byte)((byte)Truncate << 2);
            buff[1] = datH;

            return buff;

        }
        /// <summary>
        /// As with UHF_SelectOption, the clone shares the maskValue array with the original.
        /// </summary>
        public object Clone()
        {
            return (MemberwiseClone());
        }

    }

    // UHF_AntennaParamOption クラス
    public class UHF_AntennaParamOption : ICloneable
    {
        public RFID_AntennaSwitching AntennaSwitching;
        /// <summary>
        /// Four enable flags, one per antenna port. By default only port 0 is enabled and antenna
        /// IDs are reported.
        /// </summary>
        public bool Ant0_en;
        public bool Ant1_en;
        public bool Ant2_en;
        public bool Ant3_en;
        public bool AntennaIDOut;

        public UHF_AntennaParamOption()
        {
            AntennaSwitching = RFID_AntennaSwitching.NoControl;
            Ant0_en = true;
            Ant1_en = false;
            Ant2_en = false;
            Ant3_en = false;
            AntennaIDOut = true;
        }
        public object Clone()
        {
            return (MemberwiseClone());
        }
    }

    // UHF_TxPowerParamOption クラス
    public class UHF_TxPowerParamOption : ICloneable
    {
        /// <summary>
        /// Every field is an int with no range check here, so any limits are applied wherever these
        /// values are sent.
        /// </summary>
        public int Tx_Power;
        public int Tx_OnTime;
        public int Tx_OffTime;
        public int LBT_Time;

        public UHF_TxPowerParamOption()
        {
            Tx_Power = 240;        // 送信出力
            Tx_OnTime = 2000;       // 投下最長2秒
            Tx_OffTime = 50;        // 休止50ms
            LBT_Time = 200;        // LBT200ms
        }
        public object Clone()
        {
            return (MemberwiseClone());
        }
    }

    // UHF_FrequencyParamOption クラス
    public class UHF_FrequencyParamOption : ICloneable
    {
        /// <summary>
        /// Both the start channel and the current channel begin at the same channel. The three
        /// channel-use fields below select channels separately under each radio standard.
        /// </summary>
        public RFID_FrequencyChannel StartFrequencyChannel;
        public RFID_FrequencyChannel NowFrequencyChannel;

        public RFID_FrequencyChannelKounai FrequencyUseChannelKounai;
        public RFID_FrequencyChannelTokushou FrequencyUseChannelTokushou;
        public RFID_FrequencyChannelActive FrequencyUseChannelActive;

        public UHF_FrequencyParamOption()
        {
            StartFrequencyChannel = RFID_FrequencyChannel.Ch26;
            NowFrequencyChannel = RFID_FrequencyChannel.Ch26;

            // 構内無線局規格
            FrequencyUseChannelKounai = RFID_FrequencyChannelKounai.ChNone;
            // 特小規格
            FrequencyUseChannelTokushou = RFID_FrequencyChannelTokushou.ChALL;
            // アクティブ規格
            FrequencyUseChannelActive = RFID_FrequencyChannelActive.ChNone;
        }
        public object Clone()
        {
            return (MemberwiseClone());
        }
    }


    // UHF_RFTAGComParamOption クラス
    public class UHF_RFTAGComParamOption : ICloneable
    {
        public bool RSSIFilterFunc;					// RSSIフィルター機能
        public RFID_FrequencyScanMode FrequencyScanMode;        // 周波数スキャンモード
        public bool TargetABAutoChange;				// ターゲット自動切り替え
        /// <summary>
        /// A signed byte limits the threshold to -128..127. The default is -65.
        /// </summary>
        public sbyte RSSI;							// RSSI
        /// <summary>
        /// Both retry counts default to 0.
        /// </summary>
        public int InventoryRetryCount;				// Inventory再送回数
        public int ReadWriteRetryCount;				// Read/Write再送回数


        public UHF_RFTAGComParamOption()
        {
            RSSIFilterFunc = false;
            FrequencyScanMode = RFID_FrequencyScanMode.CarrierSensePriority;
            TargetABAutoChange = true;
            RSSI = -65;
            InventoryRetryCount = 0;
            ReadWriteRetryCount = 0;
        }
        public object Clone()
        {
            return (MemberwiseClone());
        }
    }

    // UHF_EPCParamOption クラス
    public class UHF_EPCParamOption : ICloneable
    {
        /// <summary>
        /// Of the four flags, only CarrierSenseRespose starts true.
        /// </summary>
        public bool EPCBuffering;					// EPCバッファリング
        public bool InventoryCycleResponse;			// Inventoryサイクル以上回答が帰ってこないならEPCを捨てる
        public bool AntennaSwitchingResponse;			// アンテナスイッチングで応答が無いならEPCを捨てる
        public bool CarrierSenseRespose;			// キャリアセンス中に受信したデータは捨てる(規格外)

        public UHF_EPCParamOption()
        {
            EPCBuffering = false;
            InventoryCycleResponse = false;
            AntennaSwitchingResponse = false;
            CarrierSenseRespose = true;

        }
        public object Clone()
        {
            return (MemberwiseClone());
        }
    }


    // UHF_InventoryOption クラス
    public class UHF_InventoryOption : ICloneable
    {
        public UHF_Session Session;
        public UHF_Sel Sel;
        public UHF_TRext TRext;
        public UHF_M M;
        public UHF_DR DR;
        /// <summary>
        /// Q, Qmin and Qmax are packed into nibbles or bit fields by ToByteArray, so their size is
        /// limited by those positions as well as by the Byte type.
        /// </summary>
        public Byte Q;
        public Byte Qmin;
        public Byte Qmax;
        public bool UseQ_AutoResize;
        /// <summary>
        /// UseAntiCollision, UseSelectCmd and InventoryTarget are not written by ToByteArray.
        /// </summary>
        public bool UseAntiCollision;
        public bool UseSelectCmd;
        public UHF_InventoryTarget InventoryTarget;

        public UHF_InventoryOption()
        {
            Session = UHF_Session.S2;
            Sel = UHF_Sel.SL;
            TRext = UHF_TRext.NoPilotTone;
            M = UHF_M.M4;
            DR = UHF_DR.DR64_3;
            Q = 3;
            Qmin = 1;
            Qmax = 8;
            UseQ_AutoResize = true;
            UseAntiCollision = true;
            UseSelectCmd = true;
            InventoryTarget = UHF_InventoryTarget.InventoryA;
        }

        /// <summary>
        /// Packs three bytes. With the defaults, the first byte is 0x02 (auto-resize) +
        /// (3&lt;&lt;3) = 0x1A, and the third byte is 1 + (8&lt;&lt;4) = 0x81.
        /// </summary>
        internal byte[] ToByteArray()
        {
            byte[] buff = new byte[3];

            byte data1 = 0x00;
            if (UseQ_AutoResize) data1 += 0x02;
            // Q starts at bit 3, so bits 0 and 2 stay clear. Values above 31 lose their high bits
            // in the byte cast.
            data1 += (byte)(Q << 3);
            buff[0] = data1;

            byte data2 = 0x00;
            // Session takes bits 0–1, Sel bits 2–3, TRext bit 4, M bits 5–6 and DR bit 7, so each
            // enum must fit its width or it overwrites the next field.
            data2 += (byte)Session;
            data2 += (byte)((byte)Sel << 2);
            data2 += (byte)((byte)TRext << 4);
            data2 += (byte)((byte)M << 5);
            data2 += (byte)((byte)DR << 7);
            buff[1] = data2;

            byte data3 = 0x00;
            // Qmin fills the low nibble and Qmax the high nibble, so each must be 0–15. A Qmin of
            // 16 or more would add into Qmax's nibble.
            data3 += (byte)Qmin;
            data3 += (byte)(Qmax << 4);
            buff[2] = data3;

            return buff;

        }
        /// <summary>
        /// Every field is a value type, so the clone does not share state with the original.
        /// </summary>
        public object Clone()
        {
            return (MemberwiseClone());
        }

    }


    // UHF_EncodeOption クラス
    public class UHF_EncodeOption : ICloneable
    {
        /// <summary>
        /// All four flags default to false.
        /// </summary>
        public bool Lock;                         // Lock状態
        public bool Reserved_Rewrite;             // Reservedバンクを書き込んで良い
        public bool EPC_Rewrite;                  // EPCバンクを書き込んで良い
        public bool User_Rewrite;                 // USERバンクを書き込んで良い

        public UHF_EncodeOption()
        {
            Lock = false;
            Reserved_Rewrite = false;
            EPC_Rewrite = false;
            User_Rewrite = false;

        }
        public object Clone()
        {
            return (MemberwiseClone());
        }
    }

    // UHF_EPCLockOption クラス
    public class UHF_EPCLockOption : ICloneable
    {
        /// <summary>
        /// Each lock class in this file pairs a Mask flag with an Action flag for two lock kinds on
        /// one memory area. All of them start false.
        /// </summary>
        public bool EPC_PermaLock_Mask;           // EPCメモリバンクの永久ロック備え付け
        public bool EPC_PermaLock_Action;         // EPCメモリバンクの永久ロック有効
        public bool EPC_PasswordWrite_Mask;       // EPCメモリバンクがパスワードロックで書き込み不可備え付け
        public bool EPC_PasswordWrite_Action;     // EPCメモリバンクがパスワードロックで書き込み不可有効

        public UHF_EPCLockOption()
        {
            EPC_PermaLock_Mask = false;
            EPC_PermaLock_Action = false;
            EPC_PasswordWrite_Mask = false;
            EPC_PasswordWrite_Action = false;
        }
        public object Clone()
        {
            return (MemberwiseClone());
        }
    }

    // UHF_TIDLockOption クラス
    public class UHF_TIDLockOption : ICloneable
    {
        public bool TID_PermaLock_Mask;           // TIDメモリバンクの永久ロック備え付け
        public bool TID_PermaLock_Action;         // TIDメモリバンクの永久ロック有効
        public bool TID_PasswordWrite_Mask;       // TIDメモリバンクがパスワードロックで書き込み不可備え付け
        public bool TID_PasswordWrite_Action;     // TIDメモリバンクがパスワードロックで書き込み不可有効

        public UHF_TIDLockOption()
        {
            TID_PermaLock_Mask = false;
            TID_PermaLock_Action = false;
            TID_PasswordWrite_Mask = false;
            TID_PasswordWrite_Action = false;
        }
        public object Clone()
        {
            return (MemberwiseClone());
        }
    }

    // UHF_UserLockOption クラス
    public class UHF_UserLockOption : ICloneable
    {
        public bool User_PermaLock_Mask;          // USERメモリバンクの永久ロック備え付け
        public bool User_PermaLock_Action;        // USERメモリバンクの永久ロック有効
        public bool User_PasswordWrite_Mask;      // USERメモリバンクがパスワードロックで書き込み不可備え付け
        public bool User_PasswordWrite_Action;    // USERメモリバンクがパスワードロックで書き込み不可有効

        public UHF_UserLockOption()
        {
            User_PermaLock_Mask = false;
            User_PermaLock_Action = false;
            User_PasswordWrite_Mask = false;
            User_PasswordWrite_Action = false;
        }
        public object Clone()
        {
            return (MemberwiseClone());
        }
    }


    // UHF_AccessPwdLockOption クラス
    public class UHF_AccessPwdLockOption : ICloneable
    {
        /// <summary>
        /// Same Mask and Action pairing as the memory-bank lock classes, but the second pair
        /// concerns read and write access to the password rather than write access alone.
        /// </summary>
        public bool AccessPwd_PermaLock_Mask;     // アクセスパスワードワードの永久ロック備え付け
        public bool AccessPwd_PermaLock_Action;   // アクセスパスワードワードの永久ロック有効
        public bool AccessPwd_PwdReadWrite_Mask;  // アクセスパスワードワードが読み込み書き込み不可備え付け
        public bool AccessPwd_PwdReadWrite_Action;// アクセスパスワードワードが読み込み書き込み不可有効

        public UHF_AccessPwdLockOption()
        {
            AccessPwd_PermaLock_Mask = false;
            AccessPwd_PermaLock_Action = false;
            AccessPwd_PwdReadWrite_Mask = false;
            AccessPwd_PwdReadWrite_Action = false;
        }
        public object Clone()
        {
            return (MemberwiseClone());
        }
    }


    // UHF_KillPwdLockOption クラス
    public class UHF_KillPwdLockOption : ICloneable
    {
        public bool KillPwd_PermaLock_Mask;       // キルパスワードワードの永久ロック備え付け
        public bool KillPwd_PermaLock_Action;     // キルパスワードワードの永久ロック有効
        public bool KillPwd_PwdReadWrite_Mask;    // キルパスワードワードが読み込み書き込み不可備え付け
        public bool KillPwd_PwdReadWrite_Action;  // キルパスワードワードが読み込み書き込み不可有効

        public UHF_KillPwdLockOption()
        {
            KillPwd_PermaLock_Mask = false;
            KillPwd_PermaLock_Action = false;
            KillPwd_PwdReadWrite_Mask = false;
            KillPwd_PwdReadWrite_Action = false;
        }
        public object Clone()
        {
            return (MemberwiseClone());
        }
    }
    
    // UHF_ThroughCmdOption クラス
    public class UHF_ThroughCmdOption : ICloneable
    {
        /// <summary>
        /// Of the flags below, only AddCRCToTx defaults to true. The other four are negative or
        /// opt-in switches that start false.
        /// </summary>
        public UHF_ThroughCmdType ThroughCmdType;	// UHF_ThroughCmd コマンドタイプ
        public bool RcvGainUp;						// RFIDES Rssi受信ゲインを上げる。デフォルトはFalse
        public bool NotAddHandleToTx;				// RFIDES HANDLE(RN16)をUHF_ThroughCmd 送信データ頭に付加しない。デフォルトはFalse
        public bool NotReturnCRCFromTag;			// タグからの受信データにCRCは付加されていない。デフォルトはFalse
        public bool NotCheckCRCFromTag;				// タグからの受信データcrcチェックしない。デフォルトはFalse
        public bool AddCRCToTx;						// RFIDES はUHF_ThroughCmd 送信データの末尾にcrcを付加 デフォルトはTrue

        public UHF_ThroughCmdOption()
        {
            ThroughCmdType = UHF_ThroughCmdType.Read;
            RcvGainUp = false;
            NotAddHandleToTx = false;
            NotReturnCRCFromTag = false;
            NotCheckCRCFromTag = false;
            AddCRCToTx = true;
        }
        public object Clone()
        {
            return (MemberwiseClone());
        }
    }

    // 入力データ受信イベント
    public class InputEventArgs : EventArgs
    {
        /// <summary>
        /// The fields start null, 0 or "" and are filled only when a reply carries that part, so
        /// consumers must check for null before use.
        /// </summary>
        public byte[] BinaryData;                       // 受信バイナリデータ
        public byte[] InputData;										// 入力データ（生データ)
        public RFID_SendCommand SendCommand;						// 送信コマンド種類
        public string TextData;                         // 文字列データへ変換
        public byte[] PC;                               // 応答 PC
        public byte[] EPC;                              // 応答 EPC
        public byte[] MemBankData;                      // 応答 メモリバンク情報
        public byte[] TID;                              // 応答 TID
        /// <summary>
        /// An int here, unlike the sbyte threshold in UHF_RFTAGComParamOption.
        /// </summary>
        public int    RSSI;                             // 応答データ RSSI

        public InputEventArgs()
        {
            SendCommand = RFID_SendCommand.Other;
            InputData = null;
            TextData = "";
            BinaryData = null;
            PC = null;
            EPC = null;
            MemBankData = null;
            RSSI = 0;
            TID = null;
        }
        /// <summary>
        /// Stores the caller's array reference rather than a copy, so changes to that array
        /// afterwards are visible through InputData.
        /// </summary>
        public InputEventArgs(byte[] InputData)
        {
            SendCommand = RFID_SendCommand.Other;
            this.InputData = InputData;
            TextData = "";
            BinaryData = null;
            PC = null;
            EPC = null;
            MemBankData = null;
            RSSI = 0;
            TID = null;
        }
    }
}
