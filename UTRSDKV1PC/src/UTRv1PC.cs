using System.Threading;
using System;
/**

 * @ingroup Library
 * @{
 */
namespace UTRSDKV1PC
{
    /// <summary>
    /// No underlying type is given, so this enum is an int, unlike the byte enums below. Values
    /// outside the byte range would still compile here.
    /// </summary>
    public enum RFID_SendCommand
    {
        Other = 0x00,
        /// <summary>
        /// アクションモードを取得する
        /// </summary>
        GetActionMode = 0x01,
        GetError = 0x02,
        GetROMVersion = 0x05,
        /// <summary>
        /// The decimal 8 is the same as 0x08.
        /// </summary>
        SetActionMode = 8,
        /// <summary>
        /// アンテナ電波打ち切りを設定
        /// </summary>
        SetTransmitSignal = 0x0A,
        SetLEDSetting = 0x0C,
        CallBuzzer = 0x28,
        NACK = 0x29,
        CallLEDBuzzer = 0x2C,
        ReadFLASH = 0x39,
        WriteFLASH = 0x3A,
        InitFLASH = 0x6E,
        UHFGetInventoryParam = 0x79,
        UHFSelect = 0x7B,
        UHFInventory = 0x7C,
        UHFInventoryCount = 0x7D,
        UHFInventoryCmd = 0x7E,
        UHFInventoryRead = 0x7F,
        UHFInventoryReadCount = 0x80,
        UHFInventoryReadCmd = 0x81,
        UHFRead = 0x82,
        UHFWrite = 0x83,
        UHFBlockWrite = 0x84,
        UHFSetAccessPassword = 0x85,
        UHFLock = 0x86,
        UHFKill = 0x87,
        UHFGetSelectParam = 0x8B,
        UHFSetSelectParam = 0x8C,
        UHFSetInventoryParam = 0x8D,
        UHFGetExpandSelectParam = 0x8E,
        UHFSetExpandSelectParam = 0x8F,
        UHFGetAntennaParam = 0x92,
        UHFGetTxPowerParam = 0x93,
        UHFGetFrequencyParam = 0x94,
        UHFGetRFTAGComParam = 0x95,
        UHFGetEPCParam = 0x96,
        UHFSetAntennaParam = 0x97,
        UHFSetTxPowerParam = 0x98,
        UHFSetFrequencyParam = 0x99,
        UHFSetRFTAGComParam = 0x9A,
        UHFSetEPCParam = 0x9B,
        UHFCheckAntenna = 0x9C,
        GetCHIPVersion = 0x9D,
        UHFInventoryAntennaChange = 0x9E,
        UHFInventoryCarrierSense = 0x9F,
        UHFInventoryReadAntennaChange = 0xA0,
        UHFInventoryReadCarrierSense = 0xA1,
        UHFInventoryCmdCount = 0xA2,
        UHFInventoryReadCmdCount = 0xA3,
        UHFBlockErase = 0xA4,
        UHFBlockWrite2 = 0xA5,
        UHFEncode = 0xA6,
        UHFThroughCmd = 0xA7,
        UHFGetHandle = 0xA8,
    }
    /// <summary>
    /// 実行行うモードを制御コマンドモード、スキャンモード、シリアル通信モードから指定する。
    /// </summary>
    public enum RFID_ScanMode : byte
    {
        /// <summary>
        /// 制御コマンドモード<br />
        /// RFIDシステムに対してコマンドを送信した場合に RFIDシステム側でコマンド動作に対しての必要な処理が実施される
        /// </summary>
        CommandScanMode = 0x00,
        /// <summary>
        /// 自動読み取りモード（通常）<br />
        /// 複数の UHF RFIDタグ（P2プロトコル）の情報を連続で自動に読み取る<br />
        /// 読み取った  UHF RFIDタグ に対して ACKを行わない
        /// </summary>
        UHFInventoryMode = 101,
        /// <summary>
        /// 自動読み取りモード（メモリリード可能）<br />
        /// 複数の UHF RFIDタグ（P2プロトコル）の情報を連続で自動に読み取る<br />
        /// 読み取った  UHF RFIDタグ に対して ACKを行った後<br />
        /// UHF_Read コマンドをシステム側で自動発行してデータをリードするまで実施する。<br />
        /// データリードの結果もホストに対して送信する
        /// </summary>
        UHFInventoryReadMode = 102,
    }
    /// <summary>
    /// RFIDアンテナにより発振される電波信号の動作制御に使用。
    /// </summary>
    public enum RFID_TransmitSignal : byte
    {
        /// <summary>
        /// 無線停止<br />
        /// RFIDアンテナの出力を終了する
        /// </summary>
        Off = 0x0000,
        /// <summary>
        /// 無線送信<br />
        /// RFIDアンテナの出力を無線制御コマンドに設定された値で行う
        /// </summary>
        On = 0x0001,
        /// <summary>
        /// 強制リセット<br/>
        /// RFIDアンテナの出力をリセットする<br/>
        /// Resetを実施しても設定値を消去しない
        /// </summary>
        Reset = 0x0002
    }
    /// <summary>
    /// RFIDに対して発行するコマンドを確実に受信したかを確認するために使用する。
    /// </summary>
    public enum RFID_UseBuzzer : byte
    {
        Unuse = 0,
        Use = 1,
    }
    /// <summary>
    /// LEDの点灯方式を表す。
    /// </summary>
    public enum RFID_LEDMode : byte
    {
        AppointTime = 0,
        Blink = 1,
        Always = 2,
    }

    /// <summary>
    /// This picks which parameter set a get or set acts on. Param_Command and Param_Flash have the
    /// same summary text, yet they are still separate codes, 0x00 and 0x02.
    /// </summary>
    public enum UHF_ParamKind : byte
    {
        /// <summary>
        /// AAAH
        /// UHF_SetCommand
        /// UHF_GetCommand
        /// 
        /// 制御コマンドで設定したパラメータを使用して動作する
        /// </summary>
        Param_Command = 0x00,
        /// <summary>
        /// AAAH
        /// UHF_SetParam
        /// UHF_GetParam
        /// 
        /// 自動読み取りで設定したパラメータを使用して動作する
        /// </summary>
        Param_Auto = 0x01,
        /// <summary>
        /// AAAH
        /// UHF_SetParam
        /// UHF_GetParam
        ///
        /// 制御コマンドで設定したパラメータを使用して動作する
        /// </summary>
        Param_Flash = 0x02,
    }
    public enum UHF_Session : byte
    {
        S0 = 0x00,
        S1 = 0x01,
        S2 = 0x02,
        S3 = 0x03
    }
    /// <summary>
    /// Each member name holds the 3-bit binary form of its value. For example, RFU_101b is 5 and SL
    /// is 4 (100b). Only values 0 to 7 are defined.
    /// </summary>
    public enum UHF_Target : byte
    {
        Inventoried_S0 = 0x00,
        Inventoried_S1 = 0x01,
        Inventoried_S2 = 0x02,
        Inventoried_S3 = 0x03,
        SL = 0x04,
        /// <summary>
        /// 動作未保証
        /// </summary>
        RFU_101b = 0x05,
        /// <summary>
        /// 動作未保証
        /// </summary>
        RFU_110b = 0x06,
        /// <summary>
        /// 動作未保証
        /// </summary>
        RFU_111b = 0x07,
    }
    /// <summary>
    /// Action 
    /// </summary>
    public enum UHF_Action : byte
    {
        /// <summary>
        /// Select -> A<br/>
        /// Deselect -> B<br/>
        /// Query -> A<br/>
        /// Other -> nothing
        /// </summary>
        Act_000b = 0x00,
        /// <summary>
        /// Select -> A<br/>
        /// Deselect -> nothing<br/>
        /// Query -> A<br/>
        /// Other -> nothing
        /// </summary>
        Act_001b = 0x01,
        /// <summary>
        /// Select -> nothing<br/>
        /// Deselect -> B<br/>
        /// Query -> nothing<br/>
        /// Other -> nothing
        /// </summary>
        Act_010b = 0x02,
        /// <summary>
        /// Select -> nothing<br/>
        /// Deselect -> B<br/>
        /// Query -> nothing<br/>
        /// Other -> nothing
        /// </summary>
        Act_011b = 0x03,
        /// <summary>
        /// Select -> SL=asserted<br/>
        /// Deselect -> SL=deasserted<br/>
        /// Query -> SL=asserted<br/>
        /// Other -> nothing
        /// </summary>
        Act_100b = 0x04,
        /// <summary>
        /// Select -> SL=deasserted<br/>
        /// Deselect -> SL=asserted<br/>
        /// Query -> SL=deasserted<br/>
        /// Other -> nothing
        /// </summary>
        Act_101b = 0x05,
        /// <summary>
        /// Select -> SL=deasserted<br/>
        /// Deselect -> SL=nothing<br/>
        /// Query -> SL=deasserted<br/>
        /// Other -> nothing
        /// </summary>
        Act_110b = 0x06,
        /// <summary>
        /// Select -> nothing<br/>
        /// Deselect -> SL=asserted<br/>
        /// Query -> nothing<br/>
        /// Other -> nothing
        /// </summary>
        Act_111b = 0x07
    }
    /// <summary>
    /// Sel
    /// </summary>
    public enum UHF_Sel : byte
    {
        ALL_00b = 0x00,
        ALL_01b = 0x01,
        NotSL = 0x02,
        SL = 0x03
    }
    /// <summary>
    /// The member names run M1, M2, M4, M8, but the values sent are the codes 0 to 3, not the
    /// multipliers. For example, M8 is sent as 0x03.
    /// </summary>
    public enum UHF_M : byte
    {
        M1 = 0x00,
        M2 = 0x01,
        M4 = 0x02,
        M8 = 0x03
    }
    /// <summary>
    /// The value sent is the code 0 or 1, not the ratio in the name.
    /// </summary>
    public enum UHF_DR : byte
    {
        DR8 = 0x00,
        DR64_3 = 0x01,
    }
    public enum UHF_TRext : byte
    {
        NoPilotTone = 0x00,
        UsePilotTone = 0x01,
    }
    public enum UHF_MemBank : byte
    {
        Reserved = 0x00,
        EPC = 0x01,
        TID = 0x02,
        User = 0x03,
    }
    public enum UHF_Truncate : byte
    {
        Disable = 0x00,
        Enable = 0x01,
    }
    public enum UHF_InventoryTarget : byte
    {
        InventoryA = 0x00,
        InventoryB = 0x01,
    }
    /// <summary>
    /// The codes skip 3 to 6, and SpecifyTimeout is 0x07.
    /// </summary>
    public enum UHF_ThroughCmdType : byte
    {
        Send = 0x00,
        Read = 0x01,
        Write = 0x02,
        SpecifyTimeout = 0x07,
    }
    /// <summary>
    /// ProductSeries
    /// </summary>
    public enum RFID_ProductSeries : byte
    {
        UTRS01 = 0x04,
    }
    /// <summary>
    /// シリアル通信のフロー制御
    /// </summary>
    public enum RFID_FlowControl : byte
    {
        NONE = 0x00,
        RTSCTS = 0x01,
    }
    /// <summary>
    /// 通信速度(ActionModeOption の2ビット)
    /// </summary>
    public enum RFID_BaudRate : byte
    {
        BaudRate115200 = 0x00,
    }
    /// <summary>
    /// アンテナ切り替え方式(2ビット)
    /// </summary>
    public enum RFID_AntennaSwitching : byte
    {
        NoControl = 0x00,
    }
    /// <summary>
    /// 周波数チャンネル番号
    /// </summary>
    public enum RFID_FrequencyChannel : byte
    {
        Ch26 = 26,
    }
    /// <summary>
    /// 構内無線局規格の使用チャンネル(周波数パラメータ1バイト目のビット0～5)
    /// </summary>
    public enum RFID_FrequencyChannelKounai : byte
    {
        ChNone = 0x00,
    }
    /// <summary>
    /// 特小規格の使用チャンネル(1バイト目のビット6～7と2バイト目のビット0～4)
    /// </summary>
    public enum RFID_FrequencyChannelTokushou : byte
    {
        ChALL = 0xDF,
    }
    /// <summary>
    /// アクティブ規格の使用チャンネル(2バイト目のビット5～7と3バイト目のビット0～1)
    /// </summary>
    public enum RFID_FrequencyChannelActive : byte
    {
        ChNone = 0x00,
    }
    /// <summary>
    /// 周波数スキャンモード(2ビット)
    /// </summary>
    public enum RFID_FrequencyScanMode : byte
    {
        CarrierSensePriority = 0x00,
    }
}
namespace UTRSDKV1PC.Util
{
}
namespace UTRSDKV1PC._internal
{
    internal enum UTR_RWInterface
    {
        Serial,
        LAN
    }

    /// <summary>
    /// These are the fields of a frame in order: STX, then ADDR, CMD, LEN and DATA. The values run
    /// 0 to 4 with no gaps, which fits their use as positions in the frame.
    /// </summary>
    internal enum UTR_CmdSequence
    {
        STX = 0,
        ADDR = 1,
        CMD = 2,
        LEN = 3,
        DATA = 4
    }

    internal enum UTR_ConnState
    {
        None,
        Serial,
        ActiveOpen,
        PassiveOpen,
    }

    /// <summary>
    /// ACK and NACK are taken from UTRDetailCmdKind, so both enums carry 0x30 and 0x31. Changing
    /// them in UTRDetailCmdKind changes them here as well.
    /// </summary>
    internal enum UTRCmdKind : byte
    {
        ACK = (byte)UTRDetailCmdKind.ACK,//処理に成功
        NACK = (byte)UTRDetailCmdKind.NACK,//処理に失敗
        CallBuzzer = 0x42,//ブザー発報
        GetParameter = 0x4F,//パラメータを取得
        SetParameter = 0x4E,//パラメータの設定
        UHF = 0x55,//UHF用のコマンドを4F,4Eで実行できないために用意されたコマンド
        UHFAutoRead = 0x6c,//内容不明
    }
    /// <summary>
    /// Several members share a value: GetActionMode and SetActionMode are both 0x00, GetROMVersion
    /// and GetCHIPVersion 0x90, ReadFLASH and WriteFLASH 0xB4, UHF_SetAccessPassword and
    /// UHF_SetParam 0x33, and NACK equals UHF_SetInventoryParam at 0x31. A byte alone therefore
    /// does not identify the operation; it must be read together with the UTRCmdKind sent with it.
    /// Enum.ToString and Enum.Parse cannot tell these members apart, and a switch cannot list two
    /// of them as separate cases.
    /// </summary>
    internal enum UTRDetailCmdKind : byte
    {
        ACK = 0x30,//処理に成功
        NACK = 0x31,//処理に失敗
        GetActionMode = 0x00,//モードを取得
        GetError = 0x80,//エラーを取得
        GetROMVersion = 0x90,
        GetRWModelName = 0x93,
        ReadFLASH = 0xB4,
        SetActionMode = 0x00,//モードを設定
        SetActionModeWithFLASH = 0x10,//モードをフラッシュに設定
        CallLEDBuzzer = 0x57,//LEDとブザーを発報
        Restart = 0x9D,//再起動
        WriteFLASH = 0xB4,//設定を記録？
        InitFLASH = 0x6F,//設定を初期化？
        GetCHIPVersion = 0x90,
        SetTransmitSignal = 0x9E,
        UHF_SetInventoryParam = 0x31,
        UHFGetInventoryParam = 0x41,
        UHF_Inventory = 0x09,
        UHF_InventoryRead = 0x0A,
        UHF_InventoryCmd = 0x10,
        UHF_InventoryReadCmd = 0x14,
        UHF_Read = 0x15,
        UHF_Write = 0x16,
        UHF_Kill = 0x17,
        UHF_Lock = 0x18,
        UHF_SetAccessPassword = 0x33,
        UHF_BlockWrite = 0x1a,
        UHF_BlockErase = 0x1B,
        UHF_BlockWrite2 = 0x1D,
        UHF_Encode = 0x1E,

        UHF_SetSelectParam = 0x30,
        UHF_SetExpandSelectParam = 0x32,
        UHF_SetParam = 0x33,

        UHF_GetSelectParam = 0x40,
        UHF_GetExpandSelectParam = 0x42,
        UHF_GetParam = 0x43,
        UHF_CheckAntenna = 0x44,


        UHF_ThroughCmd = 0xFF,
        UHF_GetHandle = 0x46,
    }
    /// <summary>
    /// This is another byte used alongside UTRDetailCmdKind. Its values overlap too: SetSelectParam
    /// and UHF_AntennaParam are both 0x00. UHFInventoryCount (0x10) and UHFInventoryReadCount
    /// (0x14) share values with UHF_InventoryCmd and UHF_InventoryReadCmd in UTRDetailCmdKind. The
    /// meaning of a value therefore depends on the command it goes with.
    /// </summary>
    internal enum UTRDetailCmdKind2 : byte
    {
        SetSelectParam = 0x00,
        /// <summary>
        /// This has the same low bits as SetSelectParam, with bit 0x80 added. The same flash
        /// pattern shows in SetActionModeWithFLASH (0x10) against SetActionMode (0x00).
        /// </summary>
        SetSelectParamWithFLASH = 0x80,

        UHFInventoryCount = 0x10,
        UHFInventoryReadCount = 0x14,

        UHF_AntennaParam = 0x00,
        UHF_TxPowerParam = 0x01,
        UHF_FrequencyParam = 0x02,
        UHF_RFTAGComParam = 0x04,
        UHF_EPCParam = 0x05,
        UHF_SetAccessPasswordParam = 0x03,
    }
    /// <summary>
    /// ACK is 0 and NACK is 1, matching the low digit of the 0x30 and 0x31 reply codes. Failure is
    /// the only negative value, so a check for "less than zero" catches only Failure. Timeout is 2.
    /// </summary>
    internal enum MethodResult
    {
        Failure = -1,
        NACK = 0x01,
        ACK  = 0x00,
        Timeout = 0x02,
    }

}
