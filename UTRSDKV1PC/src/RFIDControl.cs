/*
 * Drives a UTR reader/writer module over either a serial port or a TCP socket: it frames each
 * request, waits for the matching reply and decodes it. Public methods check the active transport
 * and their arguments, pack settings into a parameter byte list, frame it with ConstructCmd and
 * send it through SendCommand. SendCommand records the expected command in m_Waiter and waits up
 * to Timeout milliseconds. Replies arrive on the transports' RespCmd events and go to Raise_event,
 * which dispatches them by command and detail bytes to Raise_* handlers. Those handlers fill
 * InputEventArgs, raise ResponseRFID, copy parameter frames into per-command lists, and set
 * m_Waiter's RecvCmd and ExitTimer, which the getter methods then read. m_RWIF, set by Open or
 * Connect, selects the transport; opening one closes the other, and the two inventory commands
 * poll their own timers while pumping the message loop.
 */
namespace UTRSDKV1PC
{
	//======================================================================================
	// HFID関係インクルード
	//======================================================================================
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using System.Net;
	using System.Net.Sockets;
	using System.Windows.Forms;
	using UTRSDKV1PC._internal;

	/// <summary>
	/// RFIDControl クラスは、UTRの機能を呼び出すために使います。複雑な
	/// RFIDの書き込みコマンドも一つのメソッドで実行できます。RFIDの使用方
	/// 法は、ヘルプファイルをご覧下さい。
	/// </summary>
	public class RFIDControl
    {
		#region "列挙型定義"

        /// <summary>
        /// SLI-S　記憶領域オプション
        /// </summary>

        private enum OptionParamType : byte
		{
			/// <summary>ISO15693　オプション</summary>
			ISO15693Option = 0,
			/// <summary>ISO15693　指定オプション</summary>
			ISO15693ReadOption = 1,
			/// <summary>ISO15693　指定オプション</summary>
			ISO15693WriteOption = 2,
			/// <summary>SLIオプション</summary>
			SLIOption = 3
		}
		#endregion "列挙型定義"

		#region "デリゲートおよびイベント定義"

		#region "データ受信イベント定義"
		/// <summary>データ受信デリゲート宣言</summary>
		public delegate void InputEventHandler(object sender, InputEventArgs e);

		/// <summary>データ受信イベント</summary>
		public event InputEventHandler ResponseRFID = null;
		#endregion

		#region "コマンド送信イベント定義"
		/// <summary>コマンド送信デリゲート宣言</summary>
		public delegate void UTRSendCmdHandler(object sender, byte[] e);

		/// <summary>コマンド送信イベント</summary>
		public event UTRSendCmdHandler UTRSendCmd;
		#endregion

		#endregion

		#region "プロパティ定義"

		/// <summary>
		/// ポートの状態
		/// </summary>
		/// <returns>true:オープン  false:クローズ</returns>
		public bool PortState
		{
			// Same value as IsOpen, so it reports the serial port only; a LAN connection is
			// reported by Connected instead.
			get { return IsOpen; }
		}

		/// <summary>
		/// オープン状態を返します。
		/// </summary>
		public bool IsOpen
		{
			// Reads Mobj_commUTRSerial directly, so it reports the serial port only; Dispose(true)
			// sets that field to null, after which this getter cannot be called.
			get { return Mobj_commUTRSerial.IsOpen; }
		}
		/// <summary>
		/// ポート番号(commポートの番号)
		/// </summary>
		/// <value>ポート番号</value>
		/// <returns>ポート番号</returns>
		public int PortNumber
		{
			// Stored only; Open() passes it on, and the private Open overwrites it with the port
			// number actually requested.
			get { return p_PortNumber; }
			set { p_PortNumber = value; }
		}


		/// <summary>
		/// ポートのボーレート(bps)
		/// </summary>
		/// <value>ボーレート</value>
		/// <returns>ボーレート</returns>
		public uint BaudRate
		{
			// Fixed at 115200 whatever was assigned or passed to Open.
			get { return 115200; }
			// Assignments are discarded, including those made by the constructor and by the
			// private Open.
			set { return; }
		}

		/// <summary>
		/// ポートの入力バッファのサイズ
		/// </summary>
		/// <value>バッファサイズ</value>
		/// <returns>バッファサイズ</returns>
		public int SerialInputBufferSize
		{
			get
			{
				return Mobj_commUTRSerial.InputBufferSize;
			}
			set
			{
				// Buffer sizes change only while the serial port is closed; a set while it is open
				// returns silently without raising an error.
				if (IsOpen) { return; }

				Mobj_commUTRSerial.InputBufferSize = value;
			}
		}

		/// <summary>
		/// ポートの出力バッファのサイズ
		/// </summary>
		/// <value>バッファサイズ</value>
		/// <returns>バッファサイズ</returns>
		public int SerialOutputBufferSize
		{
			get { return Mobj_commUTRSerial.OutputBufferSize; }
			set
			{
				if (IsOpen) { return; }

				Mobj_commUTRSerial.OutputBufferSize = value;

			}
		}

		/// <summary>
		/// ポートの入力バッファに格納されている総バイト数
		/// </summary>
		/// <value>総バイト数</value>
		/// <returns>総バイト数</returns>
		public int SerialInputBufferByteCount
		{
			// Bytes received by the serial driver but not yet read. This is the serial side only;
			// the socket count is SocketInputBufferByteCount.
			get { return Mobj_commUTRSerial.BytesToRead; }
		}

		/// <summary>
		/// ポートの出力バッファに格納されている総バイト数
		/// </summary>
		/// <value>バッファサイズ</value>
		/// <returns>バッファサイズ</returns>
		public int SerialOutputBufferByteCount
		{
			get { return Mobj_commUTRSerial.BytesToWrite; }
		}

		/// <summary>
		/// シリアルにより接続のタイムアウト(ms)を取得/設定します。
		/// </summary>
		public uint SerialConnTimeout
		{
			get
			{
				// Returns the write timeout. The setter stores the same clamped value in both the
				// write and the read timeout, so either gives the same figure after a set.
				return Mobj_commUTRSerial.WriteTimeout;
			}
			set
			{
				// Ignored while the port is open. Otherwise the value is clamped to 100..65535 ms:
				// 50 becomes 100, 1000 stays 1000 and 70000 becomes 65535.
				if (IsOpen) { return; }

				//ミリ秒で設定

				uint connTimeout = 0;

				//一度設定した値は100以上にする
				if (value < 100)
				{
					connTimeout = 100;
				}
				else if (value > 65535)
				{
					connTimeout = 65535;
				}
				else
				{
					connTimeout = value;
				}

				// 送信(Write)タイムアウトはミリ秒で設定
				Mobj_commUTRSerial.WriteTimeout = connTimeout;
				// The read timeout receives the same clamped value as the write timeout.
				Mobj_commUTRSerial.ReadTimeout = connTimeout;

			}
		}

		/// <summary>
		/// フロー制御方式
		/// </summary>
		public RFID_FlowControl FlowControl
		{
			get
			{
				// The field is null only after Dispose(true); the getter then reports NONE and the
				// setter does nothing instead of throwing.
				if (Mobj_commUTRSerial == null)
				{
					return RFID_FlowControl.NONE;
				}
				else
				{
					return Mobj_commUTRSerial.FlowControl;
				}
			}
			set
			{
				if (Mobj_commUTRSerial != null)
				{
					Mobj_commUTRSerial.FlowControl = value;
				}
			}
		}

		/// <summary>
		///  接続先との接続確立に成功しているか調べます。
		/// </summary>
		/// <returns>true:接続済み  false:未接続 </returns>
		public bool Connected
		{
			// Socket state only. Together with IsOpen, and depending on m_RWIF, it drives the
			// transport check at the top of the command methods.
			get { return Mobj_commUTRSocket.Connected; }
		}

		/// <summary>
		/// 接続する相手のホスト名、IPアドレス
		/// </summary>
		/// <value>接続する相手のホスト名、IPアドレス</value>
		/// <returns>接続する相手のホスト名、IPアドレス</returns>
		public string RemoteHost
		{
			// Connect(string, int) assigns the host it was given before resolving it, so this
			// holds the last host tried even if resolution failed.
			get { return p_RemoteHost; }
			set { p_RemoteHost = value; }
		}

		/// <summary>
		/// 接続する相手のポート番号
		/// </summary>
		/// <value>接続する相手のポート番号</value>
		/// <returns>接続する相手のポート番号</returns>
		public int RemotePort
		{
			get { return p_RemotePort; }
			set { p_RemotePort = value; }
		}

		/// <summary>
		/// ポートの入力バッファのサイズ
		/// </summary>
		/// <value>バッファサイズ</value>
		/// <returns>バッファサイズ</returns>
		public int SocketInputBufferSize
		{
			get
			{
				return Mobj_commUTRSocket.InputBufferSize;
			}
			set
			{
				// Skipped whenever IsOpen is true, which reflects the serial port.
				if (IsOpen) { return; }

				Mobj_commUTRSocket.InputBufferSize = value;
			}
		}

		/// <summary>
		/// ポートの出力バッファのサイズ
		/// </summary>
		/// <value>バッファサイズ</value>
		/// <returns>バッファサイズ</returns>
		public int SocketOutputBufferSize
		{
			get { return Mobj_commUTRSocket.OutputBufferSize; }
			set
			{
				if (IsOpen) { return; }

				Mobj_commUTRSocket.OutputBufferSize = value;

			}
		}

		/// <summary>
		/// ポートの入力バッファに格納されている総バイト数
		/// </summary>
		/// <value>総バイト数</value>
		/// <returns>総バイト数</returns>
		public int SocketInputBufferByteCount
		{
			get { return Mobj_commUTRSocket.InputBufferByteCount; }
		}

		/// <summary>
		/// ソケットによる接続のタイムアウト(ms)を取得/設定します。
		/// </summary>
		public uint SocketConnTimeout
		{
			get
			{
				return Mobj_commUTRSocket.SocketConnTimeout;
			}

			set
			{
				// Same 100..65535 ms clamp as SerialConnTimeout, and likewise skipped while IsOpen
				// is true; the constructor's 10000 passes through unchanged.
				if(IsOpen) { return ; }
				// ミリ秒で設定

				uint connTimeout = 0;

				// 一度設定した値は100以上にする
				if (value < 100)
				{
					connTimeout = 100;
				}
				else if (value > 65535)
				{
					connTimeout = 65535;
				}
				else
				{
					connTimeout = value;
				}

				Mobj_commUTRSocket.SocketConnTimeout = connTimeout;

			}
		}

		/// <summary>
		/// 通信タイムアウト(ms)を取得/設定します。
		/// </summary>
		public uint Timeout
		{
			get
			{
				return p_Timeout;
			}

			// Command response timeout used by SendCommand and by the inventory overloads that
			// take no timeout. Unlike the port timeouts it can be changed at any time. The clamp
			// keeps it within 100..65535, so the ushort cast in SendCommand keeps its value; 70000
			// is stored as 65535.
			set
			{
				// ミリ秒で設定

				uint cmdTimeout = 0;

				//一度設定した値は100以上にする
				if (value < 100)
				{
					cmdTimeout = 100;
				}
				else if (value > 65535)
				{
					cmdTimeout = 65535;
				}
				else
				{
					cmdTimeout = value;
				}

				p_Timeout = cmdTimeout;
			}
		}

        /// <summary>
        /// モジュール番号(USBHB-01Dの場合は0固定)
        /// </summary>
        private byte RWID
        {
            // Module number that ConstructCmd writes as byte 1 of every frame; it is set through
            // SelectRW and is zero until then.
            get { return p_RWID; }
            set { p_RWID = value; }
        }
        #endregion

        #region "変数定義"


        /// <summary>UTR通信クラス</summary>
		private commUTRSerial2 Mobj_commUTRSerial;
        /// <summary>UTR通信クラス</summary>
        private commUTRSocket Mobj_commUTRSocket;
        /// <summary>UTRタイマ</summary>
        private chkWaitTimer m_chkWaitTimerSR = new chkWaitTimer();
		/// <summary>UTRタイマ</summary>
		private chkWaitTimer m_chkWaitTimerUHFInv = new chkWaitTimer();
		/// <summary>UTRタイマ</summary>
		private chkWaitTimer m_chkWaitTimerUHFInvRd = new chkWaitTimer();

		/// <summary>アンティコリジョン設定　レスポンスデータ受信用</summary>
		private List<byte> m_GetInventoryParamRes = new List<byte>();
		/// <summary>セレクトパラメータ設定　レスポンスデータ受信用</summary>
		private List<byte> m_GetSelectParamRes = new List<byte>();
		/// <summary>セレクトパラメータ設定　レスポンスデータ受信用</summary>
		private List<byte> m_GetExpandSelectParamRes = new List<byte>();
		/// <summary>アンテナパラメータ設定　レスポンスデータ受信用</summary>
		private List<byte> m_AntennaParamRes = new List<byte>();
		/// <summary>TXパワーパラメータ設定　レスポンスデータ受信用</summary>
		private List<byte> m_TxPowerParamRes = new List<byte>();
		/// <summary>キャリアセンスパラメータ設定　レスポンスデータ受信用</summary>
		private List<byte> m_OutCarrierParamRes = new List<byte>();
		/// <summary>周波数選択パラメータ設定　レスポンスデータ受信用</summary>
		private List<byte> m_FrequencyParamRes = new List<byte>();
		/// <summary>RF-TAG通信パラメータ設定　レスポンスデータ受信用</summary>
		private List<byte> m_RFTAGComParamRes = new List<byte>();
		/// <summary>ＥＰＣパラメータ設定　レスポンスデータ受信用</summary>
		private List<byte> m_EPCParamRes = new List<byte>();

        /// <summary>ポート番号</summary>
        private int p_PortNumber = 1;
        /// <summary>リモート接続先ホスト名or IPアドレス</summary>
        private string p_RemoteHost = "127.0.0.1";
        /// <summary>リモート接続先ポート番号</summary>
        private int p_RemotePort = 9004;
        /// <summary>タイムアウト時間</summary>
        private uint p_Timeout = 1000;
        /// <summary>モジュール番号</summary>
        private byte p_RWID;

        /// <summary>データ受信指示</summary>
        private bool m_ResponseRFID = true;
		/// <summary>ROMバージョン.</summary>
		private string m_ROMVersion = "";
		/// <summary>ＣＨＩＰバージョン.</summary>
		private string m_CHIPVersion = "";
		/// <summary>FLASHデータ保持用</summary>
		private byte m_FLASHByte;

		/// <summary>オブジェクト解放</summary>
		private bool disposed = false;

		/// <summary>送信と受信を紐付けるための通信待ちデータ</summary>
		private responseWaiter m_Waiter = new responseWaiter();

		/// <summary>UTR通信インターフェイス</summary>
		private UTR_RWInterface m_RWIF;

		/// <summary>CRCを求めるための変数</summary>
		private ushort CRCPOLY = 0x8408;
		/// <summary>CRC計算　一時保持</summary>
		private ushort BYTE_SIZE = 8;
        #endregion '変数定義

        #region '初期化処理
        /// <summary>
        /// RFIDControlのコンストラクタ
        /// </summary>
        public RFIDControl()
        {
            // Creates both transports up front so that either Open or Connect can be used later;
            // m_RWIF decides which one the command methods use.
            Mobj_commUTRSerial = new commUTRSerial2();
            // Both transports feed the same Raise_event path, so reply handling does not depend on
            // which one is in use.
            Mobj_commUTRSerial.RespCmd += new commUTRSerial2.RespCmdEventHandler(Mobj_commUTRSerial_RespCmd);

            Mobj_commUTRSocket = new commUTRSocket();
            Mobj_commUTRSocket.RespCmd += new commUTRSocket.RespCmdEventHandler(Mobj_commUTRSocket_RespCmd);

			// Defaults go through the property setters so their clamps and open-port guards apply;
			// this class has not opened anything yet, so the setters take effect.
			PortNumber = 1;
			BaudRate = 115200;
			SerialInputBufferSize = 8192;
			SerialOutputBufferSize = 8192;
			SerialConnTimeout = 1000;

			RemoteHost = "127.0.0.1";
            RemotePort = 9004;
            SocketInputBufferSize = 8192;
            SocketOutputBufferSize = 8192;
            SocketConnTimeout = 10000;

			// Command timeout default; 1000 ms lies inside the 100..65535 clamp.
			Timeout = 1000;
        }

        /// <summary>
        /// RFIDControlのデストラクタ
        /// </summary>
        ~RFIDControl()
        {
            // The finalizer passes false, so the transports are not closed from here; only the
            // disposed flag is set.
            Dispose(false);
        }

		/// <summary>
		/// RFIDのインスタンスを解放します。
		/// </summary>
		public void Dispose()
		{
			// Closes and releases both transports, then stops the finalizer from running for this
			// instance.
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// RFIDのインスタンスを解放します。
		/// </summary>
		/// <param name="disposing">Disposeメソッドの呼び出しからの場合はtrue、デストラクタからの呼び出し場合はfalse</param>
		protected void Dispose(Boolean disposing)
		{
			// A second call finds disposed true and skips the cleanup block. The serial port is
			// closed and the socket disconnected before each is disposed, and each field is set to
			// null afterwards.
			if (disposed == false)
			{
				if (disposing == true)
				{
					// マネージリソースの解放
					if (this.Mobj_commUTRSerial != null)
					{
						this.Mobj_commUTRSerial.Close();
						this.Mobj_commUTRSerial.Dispose();
						this.Mobj_commUTRSerial = null;
					}
					if (this.Mobj_commUTRSocket != null)
					{
						this.Mobj_commUTRSocket.Disconnect();
						this.Mobj_commUTRSocket.Dispose();
						this.Mobj_commUTRSocket = null;
					}

				}
			}
			disposed = true;
		}
		#endregion

		#region "関数定義(仕様書の順番に合わせる)"


		/// <summary>
		/// ポートをPortNumberプロパティで指定された値でオープンする
		/// </summary>
		/// <returns>true:成功　false:失敗</returns>
		public bool Open()
		{
			// Uses PortNumber and the fixed BaudRate; the private overload decides the result.
			return Open(PortNumber, BaudRate);
		}

		/// <summary>
		/// 引数で指定されたポートをオープンする
		/// </summary>
		/// <param name="portNo">ポート番号</param>
		/// <returns>true:成功　false:失敗</returns>

		public bool Open(int portNo)
		{
			// Same as Open() but with the port given by the caller.
			return Open(portNo, BaudRate);
		}

		/// <summary>
		/// 指定された引数でポートをオープンする
		/// </summary>
		/// <param name="portNo">ポート番号</param>
		/// <param name="baudRate">ボーレート。2400/9600/19200/38400/57600/115200/230400</param>
		/// <returns>オープン結果</returns>
		/// <exception cref="System.Exception">適切でない引数が指定された場合</exception>
		public bool Open(int portNo, RFID_BaudRate baudRate)
        {
			// The RFID_BaudRate argument does not affect the result: the rate handed on is always
			// 115200.
			uint convBaudrate;

			// ボーレート指定を変更

			convBaudrate = 115200;

			// RFIDコントロールのOpen処理を行う
			return Open(portNo, convBaudrate);
		}

        /// <summary>
        /// 指定された引数でポートをオープンする
        /// </summary>
        /// <param name="portNo">ポート番号</param>
        /// <param name="baudRate">ボーレート。2400/9600/19200/38400/57600/115200/230400</param>
        /// <returns>オープン結果</returns>
        /// <exception cref="System.Exception">適切でない引数が指定された場合</exception>
        private bool Open(int portNo, uint baudRate)
        {
			try
			{
				// PortNumber is updated before the open attempt, so it holds the requested port
				// even when opening fails.
				PortNumber = portNo;
				BaudRate = baudRate;

				// The interface switches to Serial first, so from here on the command methods
				// check IsOpen, even if opening fails.
				m_RWIF = UTR_RWInterface.Serial;

				// ソケット通信で接続を行っていた場合には閉じる
				if (Connected)
				{
					// An active socket connection is dropped before the serial port is opened, so
					// at most one transport is in use after a successful call.
					Disconnect();
				}

				// Returns false when the port is already open, the same value as a failed open.
				if (IsOpen == true)
				{
					return false;
				}

				if (Mobj_commUTRSerial.Open(portNo, baudRate) == false)
				{
					return false;
				}

				return true;

			}
			catch (Exception)
			{
			}

			// Any exception inside the block is swallowed and reported as false.
			return false;
		}

        /// <summary>
        /// ポートをクローズする
        /// </summary>
        /// <returns>true:クローズ成功</returns>
        /// <exception cref="Exception">ポートがクローズ中に例外が発生した場合</exception>
        public bool Close()
        {
			try
			{
				// Closes only the serial port; exceptions from the transport are rethrown to the
				// caller instead of being turned into false.
				return Mobj_commUTRSerial.Close();

			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// プロパティで指定された内容で通信を開始します。
		/// </summary>
		/// <returns>true:接続確立成功</returns>
		/// <exception cref="System.Exception">ソケットでの接続確立不成功</exception>
		public bool Connect()
		{
			// Uses RemoteHost and RemotePort; resolution and the interface switch happen in the
			// overloads below.
			return Connect(RemoteHost, RemotePort);
		}

		/// <summary>
		/// アンテナとの通信を開始します。成功するとtrueを返します。
		/// この呼び出しは、接続確立します。
		/// </summary>
		/// <param name="remoteHost">接続する相手のホスト名、IPアドレス</param>
		/// <param name="remotePort">接続する相手の待ち受けポート番号</param>
		/// <returns>true:接続確立成功</returns>
		/// <exception cref="System.Exception">ソケットでの接続確立不成功</exception>
		public bool Connect(string remoteHost, int remotePort)
		{
			try
			{
				// An IP literal is used directly. Otherwise the first IPv4 address DNS returns is
				// taken, since the socket is IPv4; a name without one throws.
				RemoteHost = remoteHost;
				IPAddress IP;


				// remoteAddress(IPアドレス文字列)のIPアドレスへの解決を試す
				if (!System.Net.IPAddress.TryParse(remoteHost, out IP))
				{
					// ホスト名をIPアドレスに解決する
					IP = Array.Find(Dns.GetHostEntry(remoteHost).AddressList, a => a.AddressFamily == AddressFamily.InterNetwork);
				}

				// Hands the resolved address to the IPAddress overload, which makes the actual
				// connection.
				return Connect(IP, remotePort);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// アンテナとの通信を開始します。成功するとtrueを返します。
		/// この呼び出しは、接続確立します。
		/// </summary>
		/// <param name="remoteAddress">接続する相手のホスト名、IPアドレス</param>
		/// <param name="remotePort">接続する相手の待ち受けポート番号</param>
		/// <returns>true:接続確立成功</returns>
		/// <exception cref="System.Exception">ソケットでの接続確立不成功</exception>
		public bool Connect(IPAddress remoteAddress, int remotePort)
		{
			try
			{
				// RemotePort is updated even if the connection later fails.
				RemotePort = remotePort;

				// Switching to LAN first means the command methods check Connected from here on.
				m_RWIF = UTR_RWInterface.LAN;

				// The serial port is closed so that the socket is the only active transport.
				if (IsOpen == true)
				{
					// シリアルポートをクローズ
					Close();
				}

				// Returns false when a socket connection already exists, the same value as a
				// failed connection.
				if (Connected == true)
				{
					return false;
				}

				if (Mobj_commUTRSocket.Connect(remoteAddress, remotePort) == false)
				{
					return false;
				}

				return true;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// ソケットによる接続を切断します。
		/// </summary>
		/// <returns>true:切断処理成功</returns>
		/// <exception cref="System.Exception">ソケット切断処理中の例外</exception>
		public bool Disconnect()
		{
			try
			{
				// Disconnects only the socket; exceptions are rethrown.
				return Mobj_commUTRSocket.Disconnect();
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

        /// <summary>
        /// 指定されたコマンドに基づいて送信データを作る。
        /// STX、RWID、コマンド、データ長、データ、ETX、チェックサム、CRの順に並べる
        /// </summary>
        /// <param name="cmdkind">UTRコマンド</param>
        /// <param name="data">データ（パラメータ）</param>
        /// <returns>データバイト配列</returns>
        /// <exception cref="System.Exception">不適切な項目がある場合に発行される例外</exception>
        private Byte[] ConstructCmd(UTRCmdKind cmdkind, byte[] data)
        {
            // Frame layout, with N the data length: [0] STX, [1] RWID, [2] command kind, [3] N,
            // [4..3+N] data, then ETX, checksum and CR, N + 7 bytes in all. With one data byte the
            // frame is 8 bytes, with ETX at 5, the checksum at 6 and CR at 7. The reply handlers
            // read the same header positions: command kind at 2, length at 3, detail kind at 4.
            List<Byte> bytarr = new List<byte>();
            int i = 0;

            // 固定フォーマットで設定ここから
            bytarr.Add(staticValue.STX);            //STX
            bytarr.Add(this.RWID);                  //RWID
            bytarr.Add((byte)cmdkind);              //CMDID

            if (data != null)
            {
                // Convert.ToByte throws OverflowException for data longer than 255 bytes, so every
                // command payload must fit in the single length byte.
                bytarr.Add(Convert.ToByte(data.Length));//Len
                for (i = 0; i <= data.Length - 1; i++)
                {
					bytarr.Add(data[i]);
                }
            }
            else
            {
                // Null data still produces a frame, with length 0 and no data bytes.
                bytarr.Add(0);//Len 0
            }

            // 固定フォーマットで設定ここまで

            bytarr.Add(staticValue.ETX);           //ETX
            // At this point the list ends with ETX, so Count - 1 makes the sum cover STX through
            // ETX but not the checksum itself or CR.
            bytarr.Add(CalcCheckSum(bytarr.ToArray(), 0, bytarr.Count - 1)); //CS

            bytarr.Add(staticValue.CR);            //CR

			//送信したコマンド文字列を通知
            if (UTRSendCmd != null)
            {
                // Subscribers to UTRSendCmd receive each framed command as it is built, including
                // frames for calls that later fail to send.
                UTRSendCmd(this, bytarr.ToArray());
            }

            return bytarr.ToArray();
        }

		/// <summary>
		/// チェックサムを計算して返す
		/// </summary>
		/// <param name="sourcedata">チェックサムを解析する元データ</param>
		/// <param name="startindex">チェックサム計算開始位置</param>
		/// <param name="endindex">チェックサム計算終了位置</param>
		/// <returns>チェックサム</returns>
		private byte CalcCheckSum(byte[] sourcedata, int startindex, int endindex)
		{
			// Sums the bytes from startindex to endindex modulo 256; 0xF0 and 0x20 give 0x10,
			// because 0x110 wraps. If endindex runs past the end of the array the method returns 0
			// instead of a partial sum.
			byte cs = 0;
			int i = 0;

			for (i = startindex; i <= endindex; i++)
			{
				if (i > sourcedata.Length - 1)
				{
					return 0;
				}
				// The % 256 is applied to the int sum before the cast, so each carry past 0xFF is
				// dropped.
				cs = (byte)((cs + sourcedata[i]) % 256);
			}

			return cs;
		}

		/// <summary>
		/// CRC計算(ISO15693　1張目DOCのAppendX.1より)
		/// </summary>
		/// <param name="p">送信データ配列</param>
		/// <param name="size">データサイズ</param>
		/// <returns>計算結果(CRCの値)</returns>
 		private ushort Calc_crc(byte[] p, int size)
		{
			// Reflected CRC-16 of the kind used by ISO/IEC 15693. It starts at 0xFFFF and XORs
			// each byte into the low bits, then shifts right eight times, XORing CRCPOLY (0x8408)
			// whenever the bit shifted out was 1, and complements the result at the end. Only the
			// first size bytes of p are used, so size must not exceed p.Length.
			ushort i;
			ushort j;
			ushort crc = 0xFFFF;

			for (i = 0; i < size; i++)
			{
				crc = (ushort)(crc ^ p[i]);
				for (j = 0; j < BYTE_SIZE; j++)
				{
					if (((crc) & 1) != 0)
					{
						crc = (ushort)((crc >> 1) ^ CRCPOLY);
					}
					else
					{
						crc = (ushort)(crc >> 1);
					}
				}
			}

			// The XOR with 0xFFFF is the final complement; with size 0 the result is 0x0000, since
			// the start value is complemented unchanged.
			return ((ushort)(crc ^ 0xffff));
		}



		/// <summary>
		/// 選択したインターフェイスでシリアル通信を行う
		/// </summary>
		/// <param name="cmd">送信するコマンドデータ</param>
		/// <returns>コマンドに対する戻り値</returns>
		private MethodResult SendCommand(RFID_SendCommand cmdtype, byte[] cmd)
		{
			// Result mapping: a send failure gives Failure, no release within Timeout gives
			// Timeout, a release with RecvCmd NACK gives NACK, and any other release gives ACK.
			// Exceptions are swallowed and also give Failure.
			try
			{
				//送信したコマンドを保持
				m_Waiter.SendCmd = cmdtype;
				// The expected command is recorded and ExitTimer cleared before sending, so a
				// release left from an earlier reply is discarded and a reply arriving while the
				// send call returns is matched against the right command.
				m_Waiter.ExitTimer = false;
				if (m_RWIF == UTR_RWInterface.Serial)
				{
					if (Mobj_commUTRSerial.SendCommand(cmd) == true)
					{
						// Wait returning false is treated as a timeout; Timeout is at most 65535,
						// so the ushort cast keeps its value.
						if (m_Waiter.Wait((ushort)Timeout) == false)
						{
							return MethodResult.Timeout;
						}
					}
					else
					{
						return MethodResult.Failure;
					}
				}
				else
				{
					if (Mobj_commUTRSocket.SendCommand(cmd) == true)
					{
						if (m_Waiter.Wait((ushort)Timeout) == false)
						{
							return MethodResult.Timeout;
						}
					}
					else
					{
						return MethodResult.Failure;
					}
				}

				//NACKを受信した時
				if (m_Waiter.RecvCmd == UTRCmdKind.NACK)
				{
					// Raise_event_NACK sets RecvCmd to NACK for any NACK frame, whatever command
					// was pending.
					return MethodResult.NACK;
				}

				// The handlers that release the wait for a matched reply set RecvCmd to ACK.
				return MethodResult.ACK;
			}
			catch (Exception)
			{
			}

			return MethodResult.Failure;
		}



		/// <summary>
		/// UID(ICコードを8バイトのbyte配列へ受け取る)のチェック
		/// </summary>
		/// <param name="UID">ICコードのbyte配列</param>
		/// <param name="type">オプションパラメータの引数の型</param>
		private void ValidateUID(Byte[] UID, OptionParamType type)
		{
			//UIDがやっていること　（null禁止、長さOKOK）
			if (UID == null)
			{
				if (type != OptionParamType.SLIOption)
				{
					throw new System.ArgumentNullException("UID", "option.UIDOptionがSpecificationUIDの場合、nullを指定することはできません。");

				}
				throw new System.ArgumentNullException("UID", "option.AddressFlagがtrueの場合、nullを指定することはできません。");

			}
			if (UID.Length != staticValue.UidLength)
			{
				throw new System.ArgumentOutOfRangeException("UID", "配列長が8ではありません。");

			}
		}



		/// <summary>
		/// 読み書き器の情報を取得する
		/// </summary>
		/// <param name="series">シリーズ</param>
		/// <remarks></remarks>
		private int GetProductSeries(out RFID_ProductSeries series)
		{
			// Starts from UTRS01 so the out value is set on every return path.
			series = RFID_ProductSeries.UTRS01;

			try
			{
				int ret = 0;

				// m_ROMVersion is cleared first; Raise_event_GetROMVersion refills it with the
				// formatted text, such as "1.23 ABCDEF", before it releases the wait.
				m_ROMVersion = "";
				ret = GetROMVersion();
				if (ret != 0)
				{
					// A nonzero result from GetROMVersion, such as -1 for no ready transport, is
					// passed through unchanged.
					return ret;
				}
				//UMPＩＤが入ってきて初めて判断　CCのソースを基に判別
				if (m_ROMVersion.Substring(6, 3) == "UMP")
				{
					series = RFID_ProductSeries.UTRS01;
				}

				return 0;
			}
			catch (Exception)
			{
			}

			// Exceptions, including Substring on a version text shorter than 9 characters, end
			// here as -1.
			return -1;
		}


		/// <summary>
		/// 指定したコマンドを送る
		/// </summary>
		/// <param name="command">送るコマンド</param>
		/// <returns>成功:0 失敗:-1</returns>
		/// <remarks>成功:0,失敗:-1  [バイト配列 Byte]送るコマンドをバイト配列で指定</remarks>
		public int SendData(Byte[] command)
		{
			// Sends the caller's bytes as they are: no framing, no checksum and no wait for a
			// reply. Any reply still goes through Raise_event and is matched against whatever
			// m_Waiter.SendCmd holds from the last framed command.
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			// The transport check comes before the null check, so a null command on a closed port
			// returns -1 instead of throwing.
			if (command == null)
			{
				throw new ArgumentNullException("command", "nullを指定することはできません。");
			}

			try
			{
				// Transport errors are reported as -1, and exceptions are also caught and turned
				// into -1.
				if (m_RWIF == UTR_RWInterface.Serial)
				{
					if (Mobj_commUTRSerial.SendCommand(command) == false)
					{
						return -1;
					}
				}
				else
				{
					if (Mobj_commUTRSocket.SendCommand(command) == false)
					{
						return -1;
					}
				}
				return 0;
			}
			catch (Exception)
			{
			}

			return -1;
		}


		/// <summary>
		/// バッファをクリアしたいときの関数
		/// </summary>
		/// <returns>クリア終了:true 失敗:false</returns>
		public bool ClearSerialInputBuffer()
		{
			// Serial only; returns false when the port is closed, even if a socket connection
			// exists.
			if (IsOpen == false)
			{
				return false;
			}

			return Mobj_commUTRSerial.ClearInputBuffer();
		}

		/// <summary>
		/// バッファをクリアしたいときの関数
		/// </summary>
		/// <returns>クリア終了:true 失敗:false</returns>
		public bool ClearSerialOutputBuffer()
		{
			if (IsOpen == false)
			{
				return false;
			}

			return Mobj_commUTRSerial.ClearOutputBuffer();
		}

		/// <summary>
		/// 発生したエラーを取得する。
		/// データを受信した時には、ResponseRFIDイベントでレスポンスデータをInputEvnetArgsで受け取る必要があります。
		/// </summary>
		public int GetError()
		{
			// Transport check shared by every command method: the interface chosen by m_RWIF must
			// be open or connected, otherwise -1 is returned without building a frame.
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				List<Byte> parm = new List<byte>();
				// The payload is only the detail kind byte, so the frame's data length is 1.
				parm.Add((byte)UTRDetailCmdKind.GetError);

				Byte[] cmd = ConstructCmd(UTRCmdKind.GetParameter, parm.ToArray());
				// The MethodResult is returned as an int; the reply is dispatched by Raise_event
				// to Raise_normal under GetError.
				return (int)SendCommand(RFID_SendCommand.GetError, cmd);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// ＲＦＩＤモジュールのＲＯＭバージョン（ＰＷ）を読み込み得る。
		/// データを受信した時には、ResponseRFIDイベントでレスポンスデータをInputEvnetArgsで受け取る必要があります。
		/// </summary>
		public int GetROMVersion()
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				List<Byte> parm = new List<byte>();
				parm.Add((byte)UTRDetailCmdKind.GetROMVersion);

				// The reply comes back under the GetROMVersion detail kind and is routed to
				// Raise_event_GetROMVersion because m_Waiter.SendCmd is GetROMVersion.
				Byte[] cmd = ConstructCmd(UTRCmdKind.GetParameter, parm.ToArray());

				//送信したコマンドを保持
				return (int)SendCommand(RFID_SendCommand.GetROMVersion, cmd);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// ＲＦＩＤモジュールのＣＨＩＰバージョン（ＰＷ）を読み込み得る
		/// データを受信した時には、ResponseRFIDイベントでレスポンスデータをInputEvnetArgsで受け取る必要があります。
		/// </summary>
		/// <param name="getserial">モジュールのシリアルナンバーを取得するか</param>
		public int GetCHIPVersion(bool getserial)
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				List<Byte> parm = new List<byte>();
				Byte[] cmd;
				parm.Add((byte)UTRDetailCmdKind.GetCHIPVersion);
				// The second payload byte selects the reply form, 0x01 for the serial number and
				// 0x00 for the version text; Raise_event_GetCHIPVersion tells them apart by reply
				// byte 5.
				if (getserial == true)
				{
					parm.Add(0x01);
				}
				else
				{
					parm.Add(0x00);
				}

				// Sent with the UHF command kind, unlike the ROM version request. Its reply is
				// expected under the GetROMVersion detail kind, where Raise_event picks
				// Raise_event_GetCHIPVersion because m_Waiter.SendCmd is GetCHIPVersion.
				cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				return (int)SendCommand(RFID_SendCommand.GetCHIPVersion, cmd);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// ＬＥＤおよび内蔵ブザー点灯／点滅／吹鳴開始を指定する。
		/// データを受信した時には、ResponseRFIDイベントでレスポンスデータをInputEvnetArgsで受け取る必要があります。
		/// </summary>
		/// <param name="portNo">0:制御するポート番号 = Port0（内蔵Ted制御）</param>
		/// <param name="mode">0：即時実行(設定値が繰り返し回数の場合は、設定値の繰り返し回数）  1：1回のみ実行</param>
		/// <param name="setting">LED／ブザー制御方法 フリッカを除く有効値は0ｘ00と0ｘ01</param>
		/// <param name="buzzerType">0x00:１短音 0x01：２短音 0x02：３短音 0x03：４短音 0x04：５短音 0x05：１長音 0x06：２連長音 0x07：２長音 0x08：５短音 0x09：２短音 0x0A：連続音</param>
		/// <param name="rumblingTime">0x00：ブザー無鳴動 0x01：鳴動／１０秒 0x02：鳴動／２０秒 0x03：鳴動／３０秒 0x04：鳴動／４０秒 0x05：鳴動／５０秒 0x06：鳴動／６０秒</param>
		public int CallLEDBuzzer(byte portNo, RFID_LEDMode mode, byte setting, byte buzzerType, byte rumblingTime)
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				List<Byte> parm = new List<byte>();
				Byte[] cmd;

				// Payload order is detail kind, port, mode, setting, buzzer type and rumbling
				// time; the values are passed through without range checks.
				parm.Add((byte)UTRDetailCmdKind.CallLEDBuzzer);
				parm.Add(portNo);
				parm.Add((byte)mode);
				parm.Add(setting);
				parm.Add(buzzerType);
				parm.Add(rumblingTime);

				cmd = ConstructCmd(UTRCmdKind.SetParameter, parm.ToArray());

				//送信したコマンドを保持
				return (int)SendCommand(RFID_SendCommand.CallLEDBuzzer, cmd);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// モジュールをリスタートする。
		/// データを受信した時には、ResponseRFIDイベントでレスポンスデータをInputEvnetArgsで受け取る必要があります。
		/// </summary>
		public int Restart()
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				List<Byte> parm = new List<byte>();
				parm.Add((byte)UTRDetailCmdKind.Restart);
				Byte[] cmd = ConstructCmd(UTRCmdKind.SetParameter, parm.ToArray());

				// Restart sends without registering in m_Waiter and returns 0 once the transport
				// accepts the frame; no reply is awaited.
				if (m_RWIF == UTR_RWInterface.Serial)
				{
					if (Mobj_commUTRSerial.SendCommand(cmd) == false)
					{
						return -1;
					}
				}
				else
				{
					if (Mobj_commUTRSocket.SendCommand(cmd) == false)
					{
						return -1;
					}
				}
				return 0;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// 内蔵ブザー吹鳴を開始する。
		/// </summary>
		/// <param name="buzzerType">0x00:１短音 0x01：２短音 0x02：３短音 0x03：４短音 0x04：５短音 0x05：１長音 0x06：２連長音 0x07：２長音 0x08：５短音 0x09：２短音</param>
		/// <returns>戻り値はCALLBZ_SUCCESS = 0、CALLBZ_FAILURE = -1 で通信結果</returns>
		public int CallBuzzer(byte buzzerType)
		{
			// needResponse false means the frame is sent without waiting for a reply.
			return CallBuzzer(buzzerType, false);
		}

        /// <summary>
        /// 内蔵ブザー吹鳴を開始する。
        /// </summary>
        /// <param name="buzzerType">0x00:１短音 0x01：２短音 0x02：３短音 0x03：４短音 0x04：５短音 0x05：１長音 0x06：２連長音 0x07：２長音 0x08：５短音 0x09：２短音</param>
        /// <param name="needResponse">レスポンスデータを要求するかどうか</param>
        /// <returns>戻り値はCALLBZ_SUCCESS = 0、CALLBZ_FAILURE = -1 で通信結果/データを受信した時には、ResponseRFIDイベントでレスポンスデータをInputEvnetArgsで受け取る必要があります。</returns>
        public int CallBuzzer(byte buzzerType, bool needResponse)
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			// Values above 8 throw before anything is built; the transport check comes first, so a
			// closed port returns -1 even for an invalid type.
			if (buzzerType > 8)
			{
				throw new System.ArgumentOutOfRangeException("buzzerType", "指定可能な値の範囲は0～8です。");
			}

			try
			{
				List<Byte> parm = new List<byte>();
				Byte[] cmd;

				// The first payload byte tells the module whether to answer: 0x01 with
				// needResponse, 0x00 without.
				parm.Add((byte)((needResponse == true) ? 0x01 : 0x00));
				parm.Add(buzzerType);

				cmd = ConstructCmd(UTRCmdKind.CallBuzzer, parm.ToArray());

				// Without a response request the frame is only sent and 0 returned. With one,
				// SendCommand waits, and the reply is matched to CallBuzzer only in Raise_event's
				// zero-length ACK branch.
				if (needResponse == false)
				{
					if (m_RWIF == UTR_RWInterface.Serial)
					{
						if (Mobj_commUTRSerial.SendCommand(cmd) == false)
						{
							return -1;
						}
					}
					else
					{
						if (Mobj_commUTRSocket.SendCommand(cmd) == false)
						{
							return -1;
						}
					}
					return 0;
				}
				else
				{
					//送信したコマンドを保持
					return (int)SendCommand(RFID_SendCommand.CallBuzzer, cmd);
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// ＲＦＩＤモジュールのＦＬＡＳＨメモリを初期化する。
		/// データを受信した時には、ResponseRFIDイベントでレスポンスデータをInputEvnetArgsで受け取る必要があります。
		/// </summary>
		public int InitFLASH()
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				List<Byte> parm = new List<byte>();
				// The reply is matched by Raise_event under the InitFLASH detail kind and released
				// through Raise_normal.
				parm.Add((byte)UTRDetailCmdKind.InitFLASH);
				Byte[] cmd = ConstructCmd(UTRCmdKind.SetParameter, parm.ToArray());

				//送信したコマンドを保持
				return (int)SendCommand(RFID_SendCommand.InitFLASH, cmd);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// 指定したアンテナ番号に対して、接続確認する。
		/// データを受信した時には、ResponseRFIDイベントでレスポンスデータをInputEvnetArgsで受け取る必要があります。
		/// </summary>
		/// <param name="antnum">0x00：アンテナ０の接続確認 0x01：アンテナ１の接続確認 0x02：アンテナ２の接続確認 0x03：アンテナ３の接続確認</param>
		public int UHF_CheckAntenna(int antnum)
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				int ret = 0;
				List<Byte> parm = new List<byte>();

				parm.Add((byte)UTRDetailCmdKind.UHF_CheckAntenna);
				// antnum is cast to byte without a range check, so values above 255 keep only
				// their low 8 bits.
				parm.Add((byte)antnum);
				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				ret = (int)SendCommand(RFID_SendCommand.UHFCheckAntenna, cmd);

				if (ret != 0)
				{
					return ret;
				}

				return 0;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// ハンドルを取得します。
		/// データを受信した時には、ResponseRFIDイベントでレスポンスデータをInputEvnetArgsで受け取る必要があります。
		/// </summary>
		public int UHF_GetHandle()
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				List<Byte> parm = new List<byte>();

				// The handle bytes come back in the ResponseRFID event as BinaryData, not through
				// the return value.
				parm.Add((byte)UTRDetailCmdKind.UHF_GetHandle);
				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				return (int)SendCommand(RFID_SendCommand.UHFGetHandle, cmd);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// 機器の動作モードを取得する。
		/// </summary>
		public int GetActionMode()
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				List<Byte> parm = new List<byte>();
				parm.Add((byte)UTRDetailCmdKind.GetActionMode);
				Byte[] cmd = ConstructCmd(UTRCmdKind.GetParameter, parm.ToArray());

				// The reply goes to Raise_normal only when m_Waiter.SendCmd is GetActionMode;
				// otherwise it is reported as Other and the wait runs on to its timeout.
				return (int)SendCommand(RFID_SendCommand.GetActionMode, cmd);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// 機器の動作設定をする。
		/// </summary>
		/// <param name="mode">動作モードの指定</param>
		/// <param name="option">動作オプション(トリガボタン押下時の動作、通信速度、ブザー鳴動の有無)</param>
		public int SetActionMode(RFID_ScanMode mode, ActionModeOption option, bool writeFLASH)
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				Byte setbyte = 0;
				List<Byte> parm = new List<byte>();

				// writeFLASH chooses between two detail kinds, one of which also stores the
				// settings in the module's FLASH.
				if (writeFLASH == true)
				{
					parm.Add((byte)UTRDetailCmdKind.SetActionModeWithFLASH);
				}
				else
				{
					parm.Add((byte)UTRDetailCmdKind.SetActionMode);
				}

				parm.Add((byte)mode);
				// The payload after the detail kind is mode, 0x00, the option byte and three 0x00
				// bytes, 7 bytes in all.
				parm.Add(0x00);

				setbyte = 0;
				// The option byte packs UseBuzzer at bit 4 and BaudRate from bit 6: UseBuzzer 1
				// and BaudRate 2 give 0x10 + 0x80 = 0x90. Bits 0-3 stay zero.
				setbyte += (byte)((byte)option.UseBuzzer << 4);
				setbyte += (byte)((byte)option.BaudRate << 6);
				parm.Add(setbyte);

				parm.Add(0x00);
				parm.Add(0x00);
				parm.Add(0x00);

				Byte[] cmd = ConstructCmd(UTRCmdKind.SetParameter, parm.ToArray());

				//送信したコマンドを保持
				return (int)SendCommand(RFID_SendCommand.SetActionMode, cmd);

			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// RF-TAGとの通信対象に指定したモジュールのモジュール番号を指定する。（ＵＳＢＨＢ－０１Ｄの場合は0固定）
		/// </summary>
		public void SelectRW(byte rwid)
		{
			// Only stored; the next ConstructCmd puts it in byte 1 of the frame.
			RWID = rwid;
		}

		/// <summary>
		/// アンティコリジョンの設定値を取得する。
		/// </summary>
		/// <param name="paramKind">パラメータ種別</param>
		public int UHF_GetInventoryParam(UHF_ParamKind paramKind, out UHF_InventoryOption inventoryOpt, out UHF_MemBank membankOpt, out uint startWordAddr, out byte wordCount, out bool tidRead)
		{
			// All out values receive defaults first, so they are set on the -1 and failure returns
			// as well.
			inventoryOpt = new UHF_InventoryOption();
			membankOpt = UHF_MemBank.Reserved;
			startWordAddr = 0;
			wordCount = 1;
			tidRead = false;

			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				int ret = 0;
				List<Byte> parm = new List<byte>();

				parm.Add((byte)UTRDetailCmdKind.UHFGetInventoryParam);
				parm.Add((byte)paramKind);
				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				ret = (int)SendCommand(RFID_SendCommand.UHFGetInventoryParam, cmd);

				// Parsing runs only for result 0, after Raise_event_InputDataCopy has copied the
				// whole reply frame into m_GetInventoryParamRes.
				if (ret != 0)
				{
					return ret;
				}

				// Offsets are frame positions: [4] detail kind, [5] parameter kind, then settings
				// from [6], in the order UHF_SetInventoryParam packs them. Byte 7 holds Session in
				// bits 0-1, Sel in 2-3, TRext in 4, M in 5-6 and DR in 7.
				inventoryOpt.Session = (UHF_Session)(m_GetInventoryParamRes[7] & 0x03);
				inventoryOpt.Sel = (UHF_Sel)((m_GetInventoryParamRes[7] >> 2) & 0x03);
				inventoryOpt.TRext = (UHF_TRext)((m_GetInventoryParamRes[7] >> 4) & 0x01);
				inventoryOpt.M = (UHF_M)((m_GetInventoryParamRes[7] >> 5) & 0x03);
				inventoryOpt.DR = (UHF_DR)((m_GetInventoryParamRes[7] >> 7) & 0x01);
				// Byte 6 holds UseSelectCmd in bit 0, Q auto-resize in bit 1, anticollision in bit
				// 2, Q in bits 3-6 and target B in bit 7. For 0x2B, select and auto-resize are on,
				// anticollision is off, Q = (0x2B >> 3) & 0x0F = 5 and the target is InventoryA.
				inventoryOpt.Q = (byte)((m_GetInventoryParamRes[6] >> 3) & 0x0F);
				// Byte 8 carries Qmin in its low nibble and Qmax in its high nibble.
				inventoryOpt.Qmin = (byte)(m_GetInventoryParamRes[8] & 0x0F);
				inventoryOpt.Qmax = (byte)((m_GetInventoryParamRes[8] >> 4) & 0x0F);
				inventoryOpt.UseQ_AutoResize = ((m_GetInventoryParamRes[6] >> 1) & 0x01) == 0x01 ? true : false;
				inventoryOpt.UseSelectCmd = (m_GetInventoryParamRes[6] & 0x01) == 0x01 ? true : false;
				inventoryOpt.UseAntiCollision = ((m_GetInventoryParamRes[6] >> 2) & 0x01) == 0x01 ? true : false;
				inventoryOpt.InventoryTarget = ((m_GetInventoryParamRes[6] >> 7) & 0x01) == 0x00 ? UHF_InventoryTarget.InventoryA : UHF_InventoryTarget.InventoryB;

				// Byte 9 holds the memory bank in bits 0-1 and the TID read flag in bit 2.
				membankOpt = (UHF_MemBank)(m_GetInventoryParamRes[9] & 0x03);
				tidRead = ((m_GetInventoryParamRes[9] >> 2) & 0x01) == 0x01 ? true : false;
				// Bytes 10-13 are the start address, most significant first: 00 00 01 20 gives
				// 0x120 = 288. Byte 14 is the word count.
				startWordAddr = m_GetInventoryParamRes[13] + ((uint)m_GetInventoryParamRes[12] << 8) + ((uint)m_GetInventoryParamRes[11] << 16) + ((uint)m_GetInventoryParamRes[10] << 24);
				wordCount = m_GetInventoryParamRes[14];

				return 0;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// セレクトパラメータの設定値を取得する。
		/// </summary>
		/// <param name="paramKind">パラメータ種別</param>
		/// <param name="selectOpt">セレクトオプション</param>
		public int UHF_GetSelectParam(UHF_ParamKind paramKind, out UHF_SelectOption selectOpt)
		{
			selectOpt = new UHF_SelectOption();

			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				int ret = 0;
				int count = 0;
				List<Byte> parm = new List<byte>();

				parm.Add((byte)UTRDetailCmdKind.UHF_GetSelectParam);
				parm.Add((byte)paramKind);
				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				ret = (int)SendCommand(RFID_SendCommand.UHFGetSelectParam, cmd);

				if (ret != 0)
				{
					// On a failed command maskValue is replaced by a one-byte array before
					// returning.
					selectOpt.maskValue = new byte[1];
					return ret;
				}

				paramKind = (UHF_ParamKind)(m_GetSelectParamRes[5] & 0x03);
				// Byte 6 packs MemBank in bits 0-1, Action in 2-4 and Target in 5-7, as
				// UHF_SetSelectParam writes them; Truncate is bit 2 of byte 7.
				selectOpt.MemBank = (UHF_MemBank)(m_GetSelectParamRes[6] & 0x03);
				selectOpt.Action = (UHF_Action)((m_GetSelectParamRes[6] >> 2) & 0x07);
				selectOpt.Target = (UHF_Target)((m_GetSelectParamRes[6] >> 5) & 0x07);
				selectOpt.Truncate = (((m_GetSelectParamRes[7] >> 2) & 0x01) == 0x01 ? UHF_Truncate.Enable : UHF_Truncate.Disable);
				// Bytes 8-11 are the mask start address, most significant first, and byte 12 is
				// the mask length in bits.
				selectOpt.startMaskAdd = m_GetSelectParamRes[11] + ((uint)m_GetSelectParamRes[10] << 8) + ((uint)m_GetSelectParamRes[9] << 16) + ((uint)m_GetSelectParamRes[8] << 24);
				selectOpt.maskLength = m_GetSelectParamRes[12];

				count = 13;
				if (selectOpt.maskLength != 0)
				{
					// Mask bytes start at frame index 13; their count is the bit length rounded up
					// to whole bytes, so 12 bits read 2 bytes and 128 bits read 16. A length of 0
					// leaves maskValue untouched.
					Array.Resize<byte>(ref selectOpt.maskValue, (selectOpt.maskLength + 7) / 8);
					for (int i = 0; i < (selectOpt.maskLength + 7) / 8; i++)
					{
						selectOpt.maskValue[i] = m_GetSelectParamRes[count + i];
					}
				}

				return 0;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// アンテナパラメータの設定値を取得する。
		/// </summary>
		/// <param name="paramKind">パラメータ種別</param>
		/// <param name="antennaParamOpt">アンテナパラメータオプション</param>
		public int UHF_GetAntennaParam(UHF_ParamKind paramKind, out UHF_AntennaParamOption antennaParamOpt)
		{
			antennaParamOpt = new UHF_AntennaParamOption();

			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				int ret = 0;
				List<Byte> parm = new List<byte>();

				parm.Add((byte)UTRDetailCmdKind.UHF_GetParam);
				parm.Add((byte)UTRDetailCmdKind2.UHF_AntennaParam);
				parm.Add((byte)paramKind);

				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				ret = (int)SendCommand(RFID_SendCommand.UHFGetAntennaParam, cmd);

				if (ret != 0)
				{
					return ret;
				}

				// Byte 7 holds the switching mode in bits 0-1 and the antenna ID output flag in
				// bit 7.
				antennaParamOpt.AntennaSwitching = (RFID_AntennaSwitching)(m_AntennaParamRes[7] & 0x03);
				if ((m_AntennaParamRes[7] & 0x80) != 0)
				{
					antennaParamOpt.AntennaIDOut = true;
				}
				else
				{
					antennaParamOpt.AntennaIDOut = false;
				}

				// Byte 8 enables antennas 0-3 through bits 0-3; 0x05 enables antennas 0 and 2.
				antennaParamOpt.Ant0_en = (m_AntennaParamRes[8] & 0x01) == 0x00 ? false : true;
				antennaParamOpt.Ant1_en = (m_AntennaParamRes[8] & 0x02) == 0x00 ? false : true;
				antennaParamOpt.Ant2_en = (m_AntennaParamRes[8] & 0x04) == 0x00 ? false : true;
				antennaParamOpt.Ant3_en = (m_AntennaParamRes[8] & 0x08) == 0x00 ? false : true;

				return 0;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// TXパワーパラメータの設定値を取得する。
		/// </summary>
		/// <param name="paramKind">パラメータ種別</param>
		/// <param name="TxPowerParamOpt">Txパワーパラメータオプション</param>
		public int UHF_GetTxPowerParam(UHF_ParamKind paramKind, out UHF_TxPowerParamOption TxPowerParamOpt)
		{
			TxPowerParamOpt = new UHF_TxPowerParamOption();

			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				int ret = 0;
				List<Byte> parm = new List<byte>();

				parm.Add((byte)UTRDetailCmdKind.UHF_GetParam);
				parm.Add((byte)UTRDetailCmdKind2.UHF_TxPowerParam);
				parm.Add((byte)paramKind);

				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				ret = (int)SendCommand(RFID_SendCommand.UHFGetTxPowerParam, cmd);

				if (ret != 0)
				{
					return ret;
				}

				// Each value is two bytes, low byte first, from frame index 7 on: 0x2C, 0x01 gives
				// 0x012C = 300. UHF_SetTxPowerParam writes them in the same order.
				TxPowerParamOpt.Tx_Power = m_TxPowerParamRes[7] | (m_TxPowerParamRes[8] << 8);
				TxPowerParamOpt.Tx_OnTime = m_TxPowerParamRes[9] | (m_TxPowerParamRes[10] << 8);
				TxPowerParamOpt.Tx_OffTime = m_TxPowerParamRes[11] | (m_TxPowerParamRes[12] << 8);
				TxPowerParamOpt.LBT_Time = m_TxPowerParamRes[13] | (m_TxPowerParamRes[14] << 8);

				return 0;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// 周波数選択パラメータの設定値を取得する。
		/// </summary>
		/// <param name="paramKind">パラメータ種別</param>
		/// <param name="FrequencyParamOpt">周波数パラメータオプション</param>
		public int UHF_GetFrequencyParam(UHF_ParamKind paramKind, out UHF_FrequencyParamOption FrequencyParamOpt)
		{
			FrequencyParamOpt = new UHF_FrequencyParamOption();

			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				int ret = 0;
				List<Byte> parm = new List<byte>();

				parm.Add((byte)UTRDetailCmdKind.UHF_GetParam);
				parm.Add((byte)UTRDetailCmdKind2.UHF_FrequencyParam);
				parm.Add((byte)paramKind);

				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				ret = (int)SendCommand(RFID_SendCommand.UHFGetFrequencyParam, cmd);

				if (ret != 0)
				{
					return ret;
				}

				// Byte 7 is the start channel and byte 8 the current channel.
				FrequencyParamOpt.StartFrequencyChannel = (RFID_FrequencyChannel)m_FrequencyParamRes[7];
				FrequencyParamOpt.NowFrequencyChannel = (RFID_FrequencyChannel)m_FrequencyParamRes[8];
				// The three channel masks share bytes 9-11. Kounai uses bits 0-5 of byte 9;
				// Tokushou joins bits 0-4 of byte 10 with bits 6-7 of byte 9; Active joins bits
				// 0-1 of byte 11 with bits 5-7 of byte 10. For byte 9 = 0xC3 and byte 10 = 0x25,
				// Kounai is 0x03 and Tokushou 0x05 | 0xC0 = 0xC5.
				FrequencyParamOpt.FrequencyUseChannelKounai = (RFID_FrequencyChannelKounai)(m_FrequencyParamRes[9] & 0x3F);
				FrequencyParamOpt.FrequencyUseChannelTokushou = (RFID_FrequencyChannelTokushou)((m_FrequencyParamRes[10] & 0x1F) | (m_FrequencyParamRes[9] & 0xC0));
				FrequencyParamOpt.FrequencyUseChannelActive = (RFID_FrequencyChannelActive)((m_FrequencyParamRes[11] & 0x03) | (m_FrequencyParamRes[10] & 0xE0));

				return 0;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// RF-TAG通信パラメータの設定値を取得する。
		/// </summary>
		/// <param name="paramKind">パラメータ種別</param>
		/// <param name="RFTAGComParamOpt">RF-TAG通信パラメータオプション</param>
		public int UHF_GetRFTAGComParam(UHF_ParamKind paramKind, out UHF_RFTAGComParamOption RFTAGComParamOpt)
		{
			RFTAGComParamOpt = new UHF_RFTAGComParamOption();

			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				int ret = 0;
				List<Byte> parm = new List<byte>();

				parm.Add((byte)UTRDetailCmdKind.UHF_GetParam);
				parm.Add((byte)UTRDetailCmdKind2.UHF_RFTAGComParam);
				parm.Add((byte)paramKind);

				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				ret = (int)SendCommand(RFID_SendCommand.UHFGetRFTAGComParam, cmd);

				if (ret != 0)
				{
					return ret;
				}

				// Byte 7 holds the RSSI filter in bit 1, the scan mode in bits 2-3 and the A/B
				// auto change in bit 4.
				RFTAGComParamOpt.RSSIFilterFunc = (((m_RFTAGComParamRes[7] >> 1) & 0x01) == 0x00 ? false : true);
				RFTAGComParamOpt.FrequencyScanMode = (RFID_FrequencyScanMode)((m_RFTAGComParamRes[7] >> 2) & 0x03);
				RFTAGComParamOpt.TargetABAutoChange = (((m_RFTAGComParamRes[7] >> 4) & 0x01) == 0x00 ? false : true);
				// Byte 8 is reinterpreted as signed, so 0xB0 gives -80.
				RFTAGComParamOpt.RSSI = (sbyte)(m_RFTAGComParamRes[8]);
				// Byte 9 holds both retry counts, inventory in the low nibble and read/write in
				// the high nibble; 0x53 gives 3 and 5.
				RFTAGComParamOpt.InventoryRetryCount = m_RFTAGComParamRes[9] & 0x0F;
				RFTAGComParamOpt.ReadWriteRetryCount = (m_RFTAGComParamRes[9] >> 4) & 0x0F;

				return 0;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// ＥＰＣパラメータの設定値を取得する。
		/// </summary>
		/// <param name="paramKind">パラメータ種別</param>
		/// <param name="EPCParamOpt">ＥＰＣパラメータオプション</param>
		public int UHF_GetEPCParam(UHF_ParamKind paramKind, out UHF_EPCParamOption EPCParamOpt)
		{
			EPCParamOpt = new UHF_EPCParamOption();

			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				int ret = 0;
				List<Byte> parm = new List<byte>();

				parm.Add((byte)UTRDetailCmdKind.UHF_GetParam);
				parm.Add((byte)UTRDetailCmdKind2.UHF_EPCParam);
				parm.Add((byte)paramKind);

				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				ret = (int)SendCommand(RFID_SendCommand.UHFGetEPCParam, cmd);

				if (ret != 0)
				{
					return ret;
				}

				// Bits 0-3 of byte 7 map to the four flags in the order UHF_SetEPCParam sets them.
				EPCParamOpt.EPCBuffering = (((m_EPCParamRes[7]) & 0x01) == 0x00 ? false : true);
				EPCParamOpt.InventoryCycleResponse = (((m_EPCParamRes[7] >> 1) & 0x01) == 0x00 ? false : true);
				EPCParamOpt.AntennaSwitchingResponse = (((m_EPCParamRes[7] >> 2) & 0x01) == 0x00 ? false : true);
				EPCParamOpt.CarrierSenseRespose = (((m_EPCParamRes[7] >> 3) & 0x01) == 0x00 ? false : true);

				return 0;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// セレクトパラメータの設定値をExpand取得する。
		/// </summary>
		/// <param name="paramKind">パラメータ種別</param>
		/// <param name="selectOpt">セレクトオプション</param>
		public int UHF_GetExpandSelectParam(UHF_ParamKind paramKind, out UHF_ExpandSelectOption[] selectOpt)
		{

			// Param_Flash is rejected before anything else, including the transport check.
			if (paramKind == UHF_ParamKind.Param_Flash)
			{
				throw new System.ArgumentOutOfRangeException("paramKind", "FLASHデータは存在しません。");
			}

			// Seven entries are allocated, one per possible select option, so the caller gets a
			// full array on the -1 return and on an empty reply.
			selectOpt = new UHF_ExpandSelectOption[7];

			for (int i = 0; i < 7; i++)
			{
				selectOpt[i] = new UHF_ExpandSelectOption();
			}

			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				int ret = 0;
				int maskStart = 0;
				int cnt = 0;
				List<Byte> parm = new List<byte>();

				parm.Add((byte)UTRDetailCmdKind.UHF_GetExpandSelectParam);
				parm.Add((byte)paramKind);
				// 0x07 asks for seven options, the same maximum UHF_SetExpandSelectParam accepts.
				parm.Add(0x07);
				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				ret = (int)SendCommand(RFID_SendCommand.UHFGetExpandSelectParam, cmd);

				if (ret != 0)
				{
					return ret;
				}

				//セレクトオプション情報が空欄の場合
				if (m_GetExpandSelectParamRes[3] < 25)
				{
					// Frame byte 3 is the data length. Below 25 it cannot hold the two leading
					// bytes plus one 23-byte option, so every entry keeps its constructed state.
					return 0;
				}

				//読み出しデータの格納数算出
				cnt = (m_GetExpandSelectParamRes[3] - 2) / 23;

				// The option count comes from the data length: 2 leading bytes, then 23 per option
				// (setting, truncate, 4 address bytes, mask length, 16 mask bytes). A length of 48
				// gives (48 - 2) / 23 = 2, so entries 0 and 1 are parsed and entries 2-6 reset.
				for (int i = 0; i < 7; i++)
				{
					//オプション数分読み出し
					if (i < cnt)
					{
						// Option i starts at frame index 6 + 23 * i with the same layout as the
						// single select reply: setting byte, truncate byte, address at +2..+5,
						// mask length at +6.
						selectOpt[i].MemBank = (UHF_MemBank)(m_GetExpandSelectParamRes[(i * 23) + 6] & 0x03);
						selectOpt[i].Action = (UHF_Action)((m_GetExpandSelectParamRes[(i * 23) + 6] >> 2) & 0x07);
						selectOpt[i].Target = (UHF_Target)((m_GetExpandSelectParamRes[(i * 23) + 6] >> 5) & 0x07);
						selectOpt[i].Truncate = (((m_GetExpandSelectParamRes[(i * 23) + 7] >> 2) & 0x01) == 0x01 ? UHF_Truncate.Enable : UHF_Truncate.Disable);
						selectOpt[i].startMaskAdd = m_GetExpandSelectParamRes[(i * 23) + 11] + ((uint)m_GetExpandSelectParamRes[(i * 23) + 10] << 8) + ((uint)m_GetExpandSelectParamRes[(i * 23) + 9] << 16) + ((uint)m_GetExpandSelectParamRes[(i * 23) + 8] << 24);
						selectOpt[i].maskLength = m_GetExpandSelectParamRes[(i * 23) + 12];
					}
					else
					{
						//オプション数以降は初期値
						selectOpt[i].MemBank = UHF_MemBank.Reserved;
						// Entries past the reported count receive explicit default values.
						selectOpt[i].Action = UHF_Action.Act_000b;
						selectOpt[i].Target = UHF_Target.Inventoried_S0;
						selectOpt[i].Truncate = UHF_Truncate.Disable;
						selectOpt[i].startMaskAdd = 0;
						selectOpt[i].maskLength = 0;
					}

					//conut位置算出
					maskStart = (i * 23) + 10 + 3;
					// maskStart is 6 + 23 * i + 7, right after the mask length byte. Bytes within
					// the rounded-up mask length are copied and the rest of the 16 are zeroed, so
					// maskValue must already hold 16 entries.
					if (selectOpt[i].maskLength != 0)
					{
						for (int j = 0; j < 16; j++)
						{
							if (j > 15)
							{
								break;
							}
							if (j < (selectOpt[i].maskLength + 7) / 8)
							{
								selectOpt[i].maskValue[j] = m_GetExpandSelectParamRes[maskStart + j];
							}
							else
							{
								selectOpt[i].maskValue[j] = 0;
							}
						}
					}
				}

				return 0;
			}
			catch (Exception ex)
			{

				throw ex;
			}
		}

		/// <summary>
		/// アンティコリジョンの設定値を変更する。
		/// </summary>
		/// <param name="paramKind">パラメータ種別</param>
		/// <param name="inventoryOpt">アンティコリジョンオプション</param>
		/// <param name="membankOpt">Membankオプション</param>
		/// <param name="startWordAddr">読み出し開始アドレス</param>
		/// <param name="wordCount">読み出すワード数</param>
		/// <param name="tidRead">TID読み出し</param>
		public int UHF_SetInventoryParam(UHF_ParamKind paramKind, UHF_InventoryOption inventoryOpt, UHF_MemBank membankOpt, uint startWordAddr, byte wordCount, bool tidRead)
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			// The range checks throw before any byte is built: Q, Qmin and Qmax each occupy 4 bits
			// on the wire, and wordCount must be 1..32.
			if (inventoryOpt.Q > 15)
			{
				throw new System.ArgumentOutOfRangeException("inventoryOpt.Q", "指定可能な値の範囲は0～15です。");
			}

			if (inventoryOpt.Qmin > 15)
			{
				throw new System.ArgumentOutOfRangeException("inventoryOpt.Qmin", "指定可能な値の範囲は0～15です。");
			}

			if (inventoryOpt.Qmax > 15)
			{
				throw new System.ArgumentOutOfRangeException("inventoryOpt.Qmax", "指定可能な値の範囲は0～15です。");
			}

			if (wordCount == 0 || wordCount > 32)
			{
				throw new System.ArgumentOutOfRangeException("wordCount", "指定可能な値の範囲は1～32です。");
			}

			try
			{
				byte settingPara = 0;
				List<Byte> parm = new List<byte>();
				parm.Add((byte)UTRDetailCmdKind.UHF_SetInventoryParam);
				parm.Add((byte)paramKind);

				settingPara = 0;
				// The first setting byte is what UHF_GetInventoryParam reads back from frame byte
				// 6. Select on, auto-resize on, anticollision off, Q 5 and target A give 0x01 |
				// 0x02 | (5 << 3) = 0x2B.
				if (inventoryOpt.UseSelectCmd == true)
				{
					settingPara = (byte)(settingPara | 0x01);
				}
				if (inventoryOpt.UseQ_AutoResize == true)
				{
					settingPara = (byte)(settingPara | 0x02);
				}
				if (inventoryOpt.UseAntiCollision == true)
				{
					settingPara = (byte)(settingPara | 0x04);
				}
				settingPara = (byte)(settingPara | (inventoryOpt.Q << 3));
				if (inventoryOpt.InventoryTarget == UHF_InventoryTarget.InventoryB)
				{
					settingPara = (byte)(settingPara | 0x80);
				}
				parm.Add(settingPara);

				settingPara = 0;
				// The second byte holds Session in bits 0-1, Sel from bit 2, TRext at bit 4, M
				// from bit 5 and DR at bit 7; each enum is cast before it is shifted.
				settingPara = (byte)(settingPara | (byte)inventoryOpt.Session);
				settingPara = (byte)(settingPara | (byte)inventoryOpt.Sel << 2);
				settingPara = (byte)(settingPara | (byte)inventoryOpt.TRext << 4);
				settingPara = (byte)(settingPara | (byte)inventoryOpt.M << 5);
				settingPara = (byte)(settingPara | (byte)inventoryOpt.DR << 7);
				parm.Add(settingPara);

				settingPara = 0;
				// Qmin fills the low nibble and Qmax the high one; the earlier range checks keep
				// each within 4 bits.
				settingPara = (byte)(settingPara | inventoryOpt.Qmin);
				settingPara = (byte)(settingPara | (inventoryOpt.Qmax << 4));
				parm.Add(settingPara);

				settingPara = 0;
				// The memory bank goes in bits 0-1, with TID read at bit 2.
				settingPara = (byte)(settingPara | (byte)membankOpt);
				if (tidRead == true)
				{
					settingPara = (byte)(settingPara | 0x04);
				}
				parm.Add(settingPara);

				// The start address is sent as four bytes, most significant first; 288 becomes 00
				// 00 01 20.
				parm.Add((byte)((startWordAddr >> 24) & 0xFF));
				parm.Add((byte)((startWordAddr >> 16) & 0xFF));
				parm.Add((byte)((startWordAddr >> 8) & 0xFF));
				parm.Add((byte)((startWordAddr) & 0xFF));

				parm.Add(wordCount);

				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				return (int)SendCommand(RFID_SendCommand.UHFSetInventoryParam, cmd);

			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// セレクトパラメータの設定値を変更する。
		/// </summary>
		/// <param name="paramKind">パラメータ種別</param>
		/// <param name="selectOpt">セレクトオプション</param>
		public int UHF_SetSelectParam(UHF_ParamKind paramKind, UHF_SelectOption selectOpt)
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			// The mask length is in bits, at most 128, which is 16 bytes.
			if (selectOpt.maskLength > 128)
			{
				throw new System.ArgumentOutOfRangeException("maskLength", "指定可能な値の範囲は0～128です。");
			}

			// A nonzero length needs a mask array; a shorter array is accepted and zero-padded
			// below.
			if (selectOpt.maskLength > 0 && selectOpt.maskValue == null)
			{
				throw new ArgumentNullException("maskValue", "maskLengthに0以外が設定された場合、nullを指定することはできません。");
			}

			try
			{
				byte settingPara = 0;
				List<Byte> parm = new List<byte>();
				parm.Add((byte)UTRDetailCmdKind.UHF_SetSelectParam);
				parm.Add((byte)paramKind);

				settingPara = 0;
				// MemBank goes in bits 0-1, Action from bit 2 and Target from bit 5; MemBank 1,
				// Action 0 and Target 4 give 0x81.
				settingPara = (byte)(settingPara | (byte)selectOpt.MemBank);
				settingPara = (byte)(settingPara | (byte)selectOpt.Action << 2);
				settingPara = (byte)(settingPara | (byte)selectOpt.Target << 5);
				parm.Add(settingPara);

				settingPara = 0;

				// Only bit 2 of the second byte is used, for Truncate.
				if (selectOpt.Truncate == UHF_Truncate.Enable)
				{
					settingPara = (byte)(settingPara | 0x04);
				}
				parm.Add(settingPara);

				parm.Add((byte)((selectOpt.startMaskAdd >> 24) & 0xFF));
				parm.Add((byte)((selectOpt.startMaskAdd >> 16) & 0xFF));
				parm.Add((byte)((selectOpt.startMaskAdd >> 8) & 0xFF));
				parm.Add((byte)((selectOpt.startMaskAdd) & 0xFF));

				// The mask length byte is followed by exactly (maskLength + 7) / 8 mask bytes; 12
				// bits send 2 bytes, and maskValue entries beyond that count are not sent.
				parm.Add(selectOpt.maskLength);

				for (int i = 0; i < (selectOpt.maskLength + 7) / 8; i++)
				{
					if (selectOpt.maskValue != null)
					{
						// Missing trailing mask bytes are sent as zero.
						if (i > selectOpt.maskValue.Length - 1)
						{
							parm.Add(0);
						}
						else
						{
							parm.Add(selectOpt.maskValue[i]);
						}
					}
					else
					{
						parm.Add(0);
					}

				}

				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				return (int)SendCommand(RFID_SendCommand.UHFSetSelectParam, cmd);

			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// セレクトパラメータの設定値をExpand変更する。
		/// </summary>
		/// <param name="paramKind">パラメータ種別</param>
		/// <param name="selectOpt">セレクトオプション</param>
		/// <param name="paramCount">セレクトオプションの要素数</param>
		public int UHF_SetExpandSelectParam(UHF_ParamKind paramKind, UHF_ExpandSelectOption[] selectOpt, byte paramCount)
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			// Here the transport check comes first, so a closed port returns -1 even for
			// Param_Flash.
			if (paramKind == UHF_ParamKind.Param_Flash)
			{
				throw new System.ArgumentOutOfRangeException("paramKind", "FLASHデータは存在しません。");
			}

			// Between 1 and 7 options are accepted; selectOpt must hold at least paramCount
			// entries, or the indexing below throws.
			if (paramCount == 0 || paramCount > 7)
			{
				throw new System.ArgumentOutOfRangeException("paramCount", "指定可能な値の範囲は1～7です。");
			}

			// Each used entry is validated before any payload byte is built.
			for (int i = 0; i < paramCount; i++)
			{
				if (selectOpt[i] == null)
				{
					throw new ArgumentNullException("selectOpt", "selectOptに、nullを指定することはできません。");
				}
				if (selectOpt[i].maskLength > 128)
				{
					throw new System.ArgumentOutOfRangeException("maskLength", "指定可能な値の範囲は0～128です。");
				}
				if (selectOpt[i].maskLength > 0 && selectOpt[i].maskValue == null)
				{
					throw new ArgumentNullException("maskValue", "maskLengthに0以外が設定された場合、nullを指定することはできません。");
				}
			}


			try
			{
				byte settingPara = 0;
				List<Byte> parm = new List<byte>();
				parm.Add((byte)UTRDetailCmdKind.UHF_SetExpandSelectParam);
				parm.Add((byte)paramKind);
				// The payload is the detail kind, parameter kind and count, then 23 bytes per
				// option; seven options make 3 + 7 * 23 = 164 bytes, within the one-byte length.
				parm.Add(paramCount);

				for (int i = 0; i < paramCount; i++)
				{
					settingPara = 0;
					settingPara = (byte)(settingPara | (byte)selectOpt[i].MemBank);
					settingPara = (byte)(settingPara | (byte)selectOpt[i].Action << 2);
					settingPara = (byte)(settingPara | (byte)selectOpt[i].Target << 5);
					parm.Add(settingPara);

					settingPara = 0;

					if (selectOpt[i].Truncate == UHF_Truncate.Enable)
					{
						settingPara = (byte)(settingPara | 0x04);
					}
					parm.Add(settingPara);

					parm.Add((byte)((selectOpt[i].startMaskAdd >> 24) & 0xFF));
					parm.Add((byte)((selectOpt[i].startMaskAdd >> 16) & 0xFF));
					parm.Add((byte)((selectOpt[i].startMaskAdd >> 8) & 0xFF));
					parm.Add((byte)((selectOpt[i].startMaskAdd) & 0xFF));

					// Unlike UHF_SetSelectParam, all 16 mask bytes are sent, zero-filled past the
					// supplied array, so each option has the fixed 23-byte size that
					// UHF_GetExpandSelectParam divides by.
					if (selectOpt[i].maskLength != 0)
					{
						parm.Add(selectOpt[i].maskLength);
						for (int j = 0; j < 16; j++)
						{
							if (selectOpt[i].maskValue != null)
							{
								if (j > selectOpt[i].maskValue.Length - 1)
								{
									parm.Add(0);
								}
								else
								{
									parm.Add(selectOpt[i].maskValue[j]);
								}
							}
							else
							{
								parm.Add(0);
							}
						}
					}
					else
					{
						// A zero mask length still sends the length byte and 16 zero bytes to keep
						// that fixed size.
						parm.Add(0);
						for (int j = 0; j < 16; j++)
						{
							parm.Add(0);
						}
					}
				}
				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				return (int)SendCommand(RFID_SendCommand.UHFSetExpandSelectParam, cmd);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// アンテナパラメータの設定値を変更する。
		/// </summary>
		/// <param name="paramKind">パラメータ種別</param>
		/// <param name="antennaParamOpt">アンテナパラメータオプション</param>
		public int UHF_SetAntennaParam(UHF_ParamKind paramKind, UHF_AntennaParamOption antennaParamOpt)
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				int ret = 0;
				List<Byte> parm = new List<byte>();

				parm.Add((byte)UTRDetailCmdKind.UHF_SetParam);
				parm.Add((byte)UTRDetailCmdKind2.UHF_AntennaParam);
				parm.Add((byte)paramKind);

				byte setbyte = 0;
				// AntennaSwitching goes in the low bits and the ID output flag at bit 7, as
				// UHF_GetAntennaParam decodes them.
				setbyte = (byte)antennaParamOpt.AntennaSwitching;
				if (antennaParamOpt.AntennaIDOut == true)
				{
					setbyte = (byte)(setbyte | 0x80);
				}
				parm.Add(setbyte);

				// Convert.ToByte(bool) gives 0 or 1, so the products place the enables for
				// antennas 0-3 at bits 0-3; antennas 0 and 2 give 0x05.
				setbyte = (byte)((Convert.ToByte(antennaParamOpt.Ant0_en)) | ((Convert.ToByte(antennaParamOpt.Ant1_en)) * 2) | ((Convert.ToByte(antennaParamOpt.Ant2_en)) * 4) | ((Convert.ToByte(antennaParamOpt.Ant3_en)) * 8));
				parm.Add(setbyte);

				// Three trailing zero bytes complete the payload.
				parm.Add(0x00);
				parm.Add(0x00);
				parm.Add(0x00);

				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				ret = (int)SendCommand(RFID_SendCommand.UHFSetAntennaParam, cmd);

				if (ret != 0)
				{
					return ret;
				}

				return 0;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// TXパワーパラメータの設定値を変更する。
		/// </summary>
		/// <param name="paramKind">パラメータ種別</param>
		/// <param name="TxPowerParamOpt">Txパワーパラメータオプション</param>
		public int UHF_SetTxPowerParam(UHF_ParamKind paramKind, UHF_TxPowerParamOption TxPowerParamOpt)
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				int ret = 0;
				List<Byte> parm = new List<byte>();

				parm.Add((byte)UTRDetailCmdKind.UHF_SetParam);
				parm.Add((byte)UTRDetailCmdKind2.UHF_TxPowerParam);
				parm.Add((byte)paramKind);

				// Each value goes out as two bytes, low byte first: Tx_Power 300 (0x012C) sends
				// 0x2C, then 0x01. Only bits 0-15 are sent.
				parm.Add((byte)(TxPowerParamOpt.Tx_Power & 0xFF));
				parm.Add((byte)(TxPowerParamOpt.Tx_Power >> 8));
				parm.Add((byte)(TxPowerParamOpt.Tx_OnTime & 0xFF));
				parm.Add((byte)(TxPowerParamOpt.Tx_OnTime >> 8));
				parm.Add((byte)(TxPowerParamOpt.Tx_OffTime & 0xFF));
				parm.Add((byte)(TxPowerParamOpt.Tx_OffTime >> 8));
				parm.Add((byte)(TxPowerParamOpt.LBT_Time & 0xFF));
				parm.Add((byte)(TxPowerParamOpt.LBT_Time >> 8));

				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				ret = (int)SendCommand(RFID_SendCommand.UHFSetTxPowerParam, cmd);

				if (ret != 0)
				{
					return ret;
				}

				return 0;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}


		/// <summary>
		/// 周波数選択パラメータの設定値を変更する。
		/// </summary>
		/// <param name="paramKind">パラメータ種別</param>
		/// <param name="FrequencyParamOpt">周波数パラメータオプション</param>
		public int UHF_SetFrequencyParam(UHF_ParamKind paramKind, UHF_FrequencyParamOption FrequencyParamOpt)
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				int ret = 0;
				byte setbyte, tmpbyte;
				List<Byte> parm = new List<byte>();

				parm.Add((byte)UTRDetailCmdKind.UHF_SetParam);
				parm.Add((byte)UTRDetailCmdKind2.UHF_FrequencyParam);
				parm.Add((byte)paramKind);

				// The start channel, then a zero byte where the getter reads the current channel.
				parm.Add((byte)FrequencyParamOpt.StartFrequencyChannel);
				parm.Add(0x00);

				// First mask byte: Kounai bits 0-5 plus Tokushou bits 6-7.
				setbyte = (byte)FrequencyParamOpt.FrequencyUseChannelKounai;
				setbyte &= 0x3F;
				tmpbyte = (byte)FrequencyParamOpt.FrequencyUseChannelTokushou;
				tmpbyte &= 0xC0;
				setbyte |= tmpbyte;
				parm.Add(setbyte);

				// Second mask byte: Tokushou bits 0-4 plus Active bits 5-7; bit 5 of Tokushou is
				// not carried in any byte.
				setbyte = (byte)FrequencyParamOpt.FrequencyUseChannelTokushou;
				setbyte &= 0x1F;
				tmpbyte = (byte)FrequencyParamOpt.FrequencyUseChannelActive;
				tmpbyte &= 0xE0;
				setbyte |= tmpbyte;
				parm.Add(setbyte);

				// Third mask byte: Active bits 0-1. Tokushou 0xC5 and Active 0x23 give a second
				// byte of 0x05 | 0x20 = 0x25 and a third byte of 0x03.
				setbyte = (byte)FrequencyParamOpt.FrequencyUseChannelActive;
				setbyte &= 0x03;
				parm.Add(setbyte);

				// Four trailing zero bytes complete the payload.
				parm.Add(0x00);
				parm.Add(0x00);
				parm.Add(0x00);
				parm.Add(0x00);

				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				ret = (int)SendCommand(RFID_SendCommand.UHFSetFrequencyParam, cmd);

				if (ret != 0)
				{
					return ret;
				}

				return 0;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// RF-TAG通信パラメータの設定値を変更する。
		/// </summary>
		/// <param name="paramKind">パラメータ種別</param>
		/// <param name="RFTAGComParamOpt">RF-TAG通信パラメータオプション</param>
		public int UHF_SetRFTAGComParam(UHF_ParamKind paramKind, UHF_RFTAGComParamOption RFTAGComParamOpt)
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			// Each retry count must fit in a nibble, 0..15.
			if (RFTAGComParamOpt.InventoryRetryCount < 0 || RFTAGComParamOpt.InventoryRetryCount > 15)
			{
				throw new System.ArgumentOutOfRangeException("RFTAGComParamOption.InventoryRetryCount", "指定可能な値の範囲は0～15です。");
			}

			if (RFTAGComParamOpt.ReadWriteRetryCount < 0 || RFTAGComParamOpt.ReadWriteRetryCount > 15)
			{
				throw new System.ArgumentOutOfRangeException("RFTAGComParamOption.ReadWriteRetryCount", "指定可能な値の範囲は0～15です。");
			}

			try
			{
				int ret = 0;
				int settingpara;        //周波数スキャンモードに16進数で渡す処理
				List<Byte> parm = new List<byte>();

				parm.Add((byte)UTRDetailCmdKind.UHF_SetParam);
				parm.Add((byte)UTRDetailCmdKind2.UHF_RFTAGComParam);
				parm.Add((byte)paramKind);

				// Flag byte: RSSI filter at bit 1, scan mode in bits 2-3, A/B auto change at bit
				// 4; bit 0 stays zero.
				if (RFTAGComParamOpt.RSSIFilterFunc == true)
				{
					settingpara = 0x02;
				}
				else
				{
					settingpara = 0x00;
				}

				//周波数スキャンモードに16進数で渡す処理
				settingpara |= (int)RFTAGComParamOpt.FrequencyScanMode << 2;

				if (RFTAGComParamOpt.TargetABAutoChange == true)
				{
					settingpara |= 0x10;
				}

				parm.Add((byte)settingpara);
				// The signed RSSI is sent as its two's-complement byte, so -80 goes out as 0xB0.
				parm.Add((byte)RFTAGComParamOpt.RSSI);

				//受信ビット数を指定した値ごとに区分け
				settingpara = (RFTAGComParamOpt.InventoryRetryCount & 0x0F);
				// Inventory retries go in the low nibble and read/write retries in the high one: 3
				// and 5 give 0x53.
				settingpara |= (RFTAGComParamOpt.ReadWriteRetryCount & 0x0F) << 4;
				parm.Add((byte)settingpara);

				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				ret = (int)SendCommand(RFID_SendCommand.UHFSetRFTAGComParam, cmd);

				if (ret != 0)
				{
					return ret;
				}

				return 0;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// ＥＰＣパラメータの設定値を変更する。
		/// </summary>
		/// <param name="paramKind">パラメータ種別</param>
		/// <param name="EPCParamOpt">ＥＰＣパラメータオプション</param>
		public int UHF_SetEPCParam(UHF_ParamKind paramKind, UHF_EPCParamOption EPCParamOpt)
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				int ret = 0;
				int settingpara;
				List<Byte> parm = new List<byte>();

				parm.Add((byte)UTRDetailCmdKind.UHF_SetParam);
				parm.Add((byte)UTRDetailCmdKind2.UHF_EPCParam);
				parm.Add((byte)paramKind);

				// One byte carries the four flags in bits 0-3; all four on give 0x0F.
				if (EPCParamOpt.EPCBuffering == true)
				{
					settingpara = 0x01;
				}
				else
				{
					settingpara = 0x00;
				}

				if (EPCParamOpt.InventoryCycleResponse == true)
				{
					settingpara |= 0x02;
				}

				if (EPCParamOpt.AntennaSwitchingResponse == true)
				{
					settingpara |= 0x04;
				}

				if (EPCParamOpt.CarrierSenseRespose == true)
				{
					settingpara |= 0x08;
				}

				parm.Add((byte)settingpara);

				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				ret = (int)SendCommand(RFID_SendCommand.UHFSetEPCParam, cmd);

				if (ret != 0)
				{
					return ret;
				}

				return 0;

			}
			catch (Exception ex)
			{
				throw ex;
			}
		}


		/// <summary>
		/// 無線設定用アクセスパスワードをモジュールへ送信する。
		/// </summary>
		/// <param name="password">送信するアクセスパスワード。配列長は4</param>
		/// <returns>成功:0 失敗:-1</returns>
		/// <exception cref="System.Exception">Byte配列の長さが4以外の時。Byte配列にnullが指定された時</exception>
		public int UHF_SetAccessPassword(Byte[] password)
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}
			// The null and length checks run after the transport check, so a closed port returns
			// -1 even for a bad password.
			if (password == null)
			{
				throw new ArgumentNullException("password", "nullを指定することはできません。");
			}
			if (password.Length != 4)
			{
				throw new System.ArgumentOutOfRangeException("password", "配列長が4ではありません。");
			}

			try
			{
				List<Byte> parm = new List<byte>();
				// The payload is the detail kind, the sub-kind, 0x00, then the four password
				// bytes.
				parm.Add((byte)UTRDetailCmdKind.UHF_SetAccessPassword);
				parm.Add((byte)UTRDetailCmdKind2.UHF_SetAccessPasswordParam);
				parm.Add(0x00);

				if (password != null)
				{
					for (int i = 0; i < 4; i++)
					{
						if (i < password.Length)
						{
							parm.Add(password[i]);
						}
						else
						{
							parm.Add(0x00);
						}
					}
				}
				else
				{
					for (int i = 0; i < 4; i++)
					{
						parm.Add(0x00);
					}
				}

				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				return (int)SendCommand(RFID_SendCommand.UHFSetAccessPassword, cmd);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// ＵＲ機モジュールに対して、ＲＦ－ＴＡＧの確認のみを指示する（ＷＯＲＤ数指定なし）
		/// </summary>
		public int UHF_InventoryCmd()
		{
			// Uses the current Timeout as the communication time.
			return UHF_InventoryCmd(Timeout);
		}

        /// <summary>
        /// ＵＲ機モジュールに対して、ＲＦ－ＴＡＧの確認のみを指示する（ＷＯＲＤ数指定なし）
        /// </summary>
        /// <param name="timeout">コマンド実行時の交信時間</param>
        public int UHF_InventoryCmd(uint timeout)
        {
            if ((this.m_RWIF == UTR_RWInterface.Serial && this.IsOpen == false) || (this.m_RWIF == UTR_RWInterface.LAN && this.Connected == false))
            {
                return -1;
            }

            // The per-call timeout gets the same 100..65535 clamp as the Timeout property.
            uint cmdTimeout = 0;

            // 一度設定した値は100以上にする
            if (timeout < 100)
            {
                cmdTimeout = 100;
            }
            else if (timeout > 65535)
            {
                cmdTimeout = 65535;
            }
            else
            {
                cmdTimeout = timeout;
            }

            timeout = cmdTimeout;

            try
            {
                List<Byte> parm = new List<byte>();
                parm.Add((byte)UTRDetailCmdKind.UHF_InventoryCmd);
                Byte[] cmd = this.ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

                // Waiter state is set before the send so that an immediate reply is matched; this
                // method then waits on its own timer instead of through SendCommand.
                this.m_Waiter.SendCmd = RFID_SendCommand.UHFInventoryCmd;
                this.m_Waiter.ExitTimer = false;

                //タイマを初期化後起動

                lock (m_chkWaitTimerUHFInv)
                {
                    // The timer starts before the send, so the wait includes the send time. The
                    // lock pairs with the restart Raise_event_UHFInventory makes when a tag report
                    // arrives.
                    m_chkWaitTimerUHFInv.ChkWait(chkWaitTimer.TimerType.Start, (ushort)timeout);
                }

                //データ送信
                if (m_RWIF == UTR_RWInterface.Serial)
                {
                    // A send failure returns -1 here, not a MethodResult value.
                    if (this.Mobj_commUTRSerial.SendCommand(cmd) == false)
                    {
                        return -1;
                    }
                }
                else
                {
                    if (this.Mobj_commUTRSocket.SendCommand(cmd) == false)
                    {
                        return -1;
                    }
                }

                // データが受信できなかったらタイムアウトで返す
                while (true)
                {
                    //DoEventsを入れないとResponseRFIDが呼び出されない。
                    Application.DoEvents();

                    // Each pass pumps the message queue, then checks for timer expiry under the
                    // lock before checking for a release, so a release seen in the same pass as
                    // the expiry still yields Timeout.
                    lock (m_chkWaitTimerUHFInv)
                    {
                        if (m_chkWaitTimerUHFInv.ChkWait(chkWaitTimer.TimerType.Wait, (ushort)timeout) == true)
                        {
                            return (int)MethodResult.Timeout;
                        }

                        // ExitTimer is set by Raise_event_UHFInventoryCount for the
                        // end-of-inventory reply and by Raise_event_NACK.
                        if (m_Waiter.ExitTimer == true)
                        {
                            break;
                        }
                    }
                }

                //NACKを受信した時
                if (this.m_Waiter.RecvCmd == UTRCmdKind.NACK)
                {
                    // NACK is returned only when the release came from Raise_event_NACK.
                    return (int)MethodResult.NACK;
                }

                return (int)MethodResult.ACK;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

		/// <summary>
		/// ＵＲ機モジュールに対して、ＲＦＩＤキャリアの確認後、ＲＦ－ＴＡＧの読み出しを指示する
		/// </summary>
		/// <param name="membankOpt">Mメモリザオプション</param>
		/// <param name="startWordAddr">R開始アドレス</param>
		/// <param name="wordCount">R申請ワード数</param>
		/// <param name="tidRead">TID読み出し有無</param>
		public int UHF_InventoryReadCmd(UHF_MemBank membankOpt, uint startWordAddr, byte wordCount, bool tidRead)
		{
			// Uses the current Timeout as the communication time.
			return UHF_InventoryReadCmd(membankOpt, startWordAddr, wordCount, tidRead, Timeout);
		}

        /// <summary>
        /// ＵＲ機モジュールに対して、ＲＦＩＤキャリアの確認後、ＲＦ－ＴＡＧの読み出しを指示する
        /// </summary>
        /// <param name="membankOpt">Mメモリザオプション</param>
        /// <param name="startWordAddr">R開始アドレス</param>
        /// <param name="wordCount">R申請ワード数</param>
        /// <param name="tidRead">TID読み出し有無</param>
        /// <param name="timeout">コマンド実行時の交信時間</param>
        public int UHF_InventoryReadCmd(UHF_MemBank membankOpt, uint startWordAddr, byte wordCount, bool tidRead, uint timeout)
        {
            if ((this.m_RWIF == UTR_RWInterface.Serial && this.IsOpen == false) || (this.m_RWIF == UTR_RWInterface.LAN && this.Connected == false))
            {
                return -1;
            }

            uint cmdTimeout = 0;

            // The word count is checked after the transport check but before the timeout clamp.
            if (wordCount == 0 || wordCount > 32)
            {
                throw new System.ArgumentOutOfRangeException("wordCount", "指定可能な値の範囲は1～32です。");
            }

            // 一度設定した値は100以上にする
            if (timeout < 100)
            {
                cmdTimeout = 100;
            }
            else if (timeout > 65535)
            {
                cmdTimeout = 65535;
            }
            else
            {
                cmdTimeout = timeout;
            }

            timeout = cmdTimeout;

            try
            {
                byte settingPara = 0;
                List<Byte> parm = new List<byte>();
                parm.Add((byte)UTRDetailCmdKind.UHF_InventoryReadCmd);

                settingPara = 0;
                // Setting byte: memory bank in bits 0-1 and TID read at bit 2, as in
                // UHF_SetInventoryParam.
                settingPara = (byte)(settingPara | (byte)membankOpt);
                if (tidRead == true)
                {
                    settingPara = (byte)(settingPara | 0x04);
                }
                parm.Add(settingPara);

                parm.Add((byte)((startWordAddr >> 24) & 0xFF));
                parm.Add((byte)((startWordAddr >> 16) & 0xFF));
                parm.Add((byte)((startWordAddr >> 8) & 0xFF));
                parm.Add((byte)((startWordAddr) & 0xFF));

                parm.Add(wordCount);

                Byte[] cmd = this.ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

                // Same wait scheme as UHF_InventoryCmd but on its own timer,
                // m_chkWaitTimerUHFInvRd, which Raise_event_UHFInventoryRead restarts on each tag
                // report.
                this.m_Waiter.SendCmd = RFID_SendCommand.UHFInventoryReadCmd;
                this.m_Waiter.ExitTimer = false;

                //タイマを初期化後起動

                lock (m_chkWaitTimerUHFInvRd)
                {
                    m_chkWaitTimerUHFInvRd.ChkWait(chkWaitTimer.TimerType.Start, (ushort)timeout);
                }

                //データ送信
                if (m_RWIF == UTR_RWInterface.Serial)
                {
                    if (this.Mobj_commUTRSerial.SendCommand(cmd) == false)
                    {
                        return -1;
                    }
                }
                else
                {
                    if (this.Mobj_commUTRSocket.SendCommand(cmd) == false)
                    {
                        return -1;
                    }
                }
                // データが受信できなかったらタイムアウトで返す
                while (true)
                {
                    //DoEventsを入れないとResponseRFIDが呼び出されない。
                    Application.DoEvents();

                    lock (m_chkWaitTimerUHFInvRd)
                    {
                        // Released by Raise_event_UHFInventoryReadCount or Raise_event_NACK.
                        if (m_chkWaitTimerUHFInvRd.ChkWait(chkWaitTimer.TimerType.Wait, (ushort)timeout) == true)
                        {
                            return (int)MethodResult.Timeout;
                        }

                        if (m_Waiter.ExitTimer == true)
                        {
                            break;
                        }
                    }
                }

                //NACKを受信した時
                if (this.m_Waiter.RecvCmd == UTRCmdKind.NACK)
                {
                    return (int)MethodResult.NACK;
                }

                return (int)MethodResult.ACK;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

		/// <summary>
		/// UR機モジュールに対して、ＲＦ－ＴＡＧのメモリ読出し指示を行う。
		/// </summary>
		/// <param name="membankOpt">Mメモリザオプション</param>
		/// <param name="startWordAddr">R開始アドレス</param>
		/// <param name="wordCount">R申請ワード数</param>
		public int UHF_Read(UHF_MemBank membankOpt, uint startWordAddr, byte wordCount)
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			// 1..32 words, the same range as the inventory read settings.
			if (wordCount == 0 || wordCount > 32)
			{
				throw new System.ArgumentOutOfRangeException("wordCount", "指定可能な値の範囲は1～32です。");
			}

			try
			{
				byte settingPara = 0;
				List<Byte> parm = new List<byte>();
				parm.Add((byte)UTRDetailCmdKind.UHF_Read);

				settingPara = 0;
				// Only the memory bank goes in the setting byte; this command has no TID flag.
				settingPara = (byte)(settingPara | (byte)membankOpt);
				parm.Add(settingPara);

				parm.Add((byte)((startWordAddr >> 24) & 0xFF));
				parm.Add((byte)((startWordAddr >> 16) & 0xFF));
				parm.Add((byte)((startWordAddr >> 8) & 0xFF));
				parm.Add((byte)((startWordAddr) & 0xFF));

				parm.Add(wordCount);

				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				return (int)SendCommand(RFID_SendCommand.UHFRead, cmd);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}


		/// <summary>
		/// UR機モジュールに対して、ＲＦ－ＴＡＧのメモリ書込み指示を行う。
		/// </summary>
		/// <param name="membankOpt">Mメモリザオプション</param>
		/// <param name="writeWordNo">W書き込みワード番号</param>
		/// <param name="writeData">Wデータ</param>
		public int UHF_Write(UHF_MemBank membankOpt, uint writeWordNo, Byte[] writeData)
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			if (writeData == null)
			{
				throw new ArgumentNullException("writeData", "nullを指定することはできません。");
			}

			// Exactly one word, two bytes, is written per call.
			if (writeData.Length != 2)
			{
				throw new System.ArgumentOutOfRangeException("writeData", "配列長が2ではありません。");
			}

			try
			{
				byte settingPara = 0;
				List<Byte> parm = new List<byte>();
				parm.Add((byte)UTRDetailCmdKind.UHF_Write);

				settingPara = 0;
				settingPara = (byte)(settingPara | (byte)membankOpt);
				parm.Add(settingPara);

				// The word number is sent as four bytes, most significant first.
				parm.Add((byte)((writeWordNo >> 24) & 0xFF));
				parm.Add((byte)((writeWordNo >> 16) & 0xFF));
				parm.Add((byte)((writeWordNo >> 8) & 0xFF));
				parm.Add((byte)((writeWordNo) & 0xFF));

				//書き込むデータが2ワード未満の時は0でオーバーフローを設定。
				if (writeData != null)
				{
					if (writeData.Length > 1)
					{
						parm.Add(writeData[0]);
						parm.Add(writeData[1]);
					}
					else if (writeData.Length == 1)
					{
						parm.Add(writeData[0]);
						parm.Add(0);
					}
				}
				else
				{
					parm.Add(0);
					parm.Add(0);

				}

				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				return (int)SendCommand(RFID_SendCommand.UHFWrite, cmd);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// UR機モジュールに対して、ＲＦ－ＴＡＧのブロックメモリ書込み指示を行う。
		/// </summary>
		/// <param name="membankOpt">Mメモリザオプション</param>
		/// <param name="blockwriteuse">ブロックライト有無</param>
		/// <param name="startWordAddr">W書き込み開始ワード番号</param>
		/// <param name="wordCount">W書込ワード数</param>
		/// <param name="writeData">録データ</param>
		public int UHF_BlockWrite(UHF_MemBank membankOpt, bool blockwriteuse, uint startWordAddr, ushort wordCount, Byte[] writeData)
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			if (writeData == null)
			{
				throw new ArgumentNullException("writeData", "nullを指定することはできません。");
			}
			// Up to 32 words, and the data must be exactly two bytes per word: 4 words need 8
			// bytes.
			if (wordCount > 32)
			{
				throw new System.ArgumentOutOfRangeException("wordCount", "書き込みワード数を32ワードを超えて指定することは出来ません。");
			}
			if (writeData.Length != 2 * wordCount)
			{
				throw new System.ArgumentOutOfRangeException("writeData", "配列長が適切な値(wordCount×2)ではありません。");
			}

			try
			{
				byte settingPara = 0;
				List<Byte> parm = new List<byte>();
				parm.Add((byte)UTRDetailCmdKind.UHF_BlockWrite);

				// The first payload byte after the detail kind selects block write, 0x01, or not,
				// 0x00.
				if (blockwriteuse == true)
				{
					parm.Add(0x01);
				}
				else
				{
					parm.Add(0x00);
				}

				settingPara = 0;
				settingPara = (byte)(settingPara | (byte)membankOpt);
				parm.Add(settingPara);

				parm.Add((byte)((startWordAddr >> 24) & 0xFF));
				parm.Add((byte)((startWordAddr >> 16) & 0xFF));
				parm.Add((byte)((startWordAddr >> 8) & 0xFF));
				parm.Add((byte)((startWordAddr) & 0xFF));

				// The word count is sent as two bytes, high first, even though it is limited to
				// 32.
				parm.Add((byte)((wordCount >> 8) & 0xFF));
				parm.Add((byte)((wordCount) & 0xFF));

				if (writeData != null)
				{
					for (int i = 0; i < wordCount * 2; i++)
					{
						if (i < writeData.Length)
						{
							parm.Add(writeData[i]);
						}
						else
						{
							parm.Add(0);
						}
					}
				}
				else
				{
					for (int i = 0; i < wordCount * 2; i++)
					{
						parm.Add(0);
					}
				}


				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				return (int)SendCommand(RFID_SendCommand.UHFBlockWrite, cmd);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// UR機モジュールに対して、ＲＦ－ＴＡＧのブロックメモリ消去指示を行う。
		/// </summary>
		/// <param name="membankOpt">Mメモリザオプション</param>
		/// <param name="startWordAddr">W書き込み開始ワード番号</param>
		/// <param name="wordCount">W書込ワード数</param>
		public int UHF_BlockErase(UHF_MemBank membankOpt, uint startWordAddr, ushort wordCount)
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				byte settingPara = 0;
				List<Byte> parm = new List<byte>();
				// No range check is made on wordCount here; it goes out as two bytes, high first,
				// after the four-byte start address.
				parm.Add((byte)UTRDetailCmdKind.UHF_BlockErase);

				settingPara = 0;
				settingPara = (byte)(settingPara | (byte)membankOpt);
				parm.Add(settingPara);

				parm.Add((byte)((startWordAddr >> 24) & 0xFF));
				parm.Add((byte)((startWordAddr >> 16) & 0xFF));
				parm.Add((byte)((startWordAddr >> 8) & 0xFF));
				parm.Add((byte)((startWordAddr) & 0xFF));

				parm.Add((byte)((wordCount >> 8) & 0xFF));
				parm.Add((byte)((wordCount) & 0xFF));


				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				return (int)SendCommand(RFID_SendCommand.UHFBlockErase, cmd);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// UR機モジュールに対して、ＲＦ－ＴＡＧのブロックメモリ書込み継続指示を行う。
		/// </summary>
		/// <param name="membankOpt">Mメモリザオプション</param>
		/// <param name="writeContinue">書込み継続</param>
		/// <param name="startWordAddr">W書き込み開始ワード番号</param>
		/// <param name="wordCount">W書込ワード数</param>
		/// <param name="writeData">録データ</param>
		public int UHF_BlockWrite2(UHF_MemBank membankOpt, bool writeContinue, uint startWordAddr, ushort wordCount, Byte[] writeData)
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			if (writeData == null)
			{
				throw new ArgumentNullException("writeData", "nullを指定することはできません。");
			}
			// Up to 124 words: 248 data bytes plus the detail kind, setting, two address bytes and
			// count make a 253-byte payload, under the 255 limit of the length byte.
			if (wordCount > 124)
			{
				throw new System.ArgumentOutOfRangeException("wordCount", "書き込みワード数を124ワードを超えて指定することは出来ません。");
			}
			if (writeData.Length != 2 * wordCount)
			{
				throw new System.ArgumentOutOfRangeException("writeData", "配列長が適切な値(wordCount×2)ではありません。");
			}

			try
			{
				byte settingPara = 0;
				List<Byte> parm = new List<byte>();
				parm.Add((byte)UTRDetailCmdKind.UHF_BlockWrite2);

				settingPara = 0;
				settingPara = (byte)(settingPara | (byte)membankOpt);
				// Bit 2 is set when writeContinue is false, so the flag on the wire is the inverse
				// of the argument.
				if (writeContinue == false)
				{
					settingPara = (byte)(settingPara | 0x04);
				}
				parm.Add(settingPara);
				// Only the low 16 bits of the start address are sent, high byte first.
				parm.Add((byte)((startWordAddr >> 8) & 0xFF));
				parm.Add((byte)((startWordAddr) & 0xFF));

				// The word count fits one byte here because it is at most 124.
				parm.Add((byte)wordCount);

				if (writeData != null)
				{
					for (int i = 0; i < wordCount * 2; i++)
					{
						if (i < writeData.Length)
						{
							parm.Add(writeData[i]);
						}
						else
						{
							parm.Add(0);
						}
					}
				}
				else
				{
					for (int i = 0; i < wordCount * 2; i++)
					{
						parm.Add(0);
					}
				}


				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				return (int)SendCommand(RFID_SendCommand.UHFBlockWrite2, cmd);

			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// ＵＲ機モジュールに対して、ＲＦ－ＴＡＧの書き込み指示を行う。
		/// </summary>
		/// <param name="blockwriteuse">ブロックライト有無</param>
		/// <param name="keeppassword">アクセスパスワード保持有無</param>
		/// <param name="encodeOpt">Eオプション</param>
		/// <param name="reservedWordCount">予約メモリ：W申請ワード数</param>
		/// <param name="reservedStartWordAddr">予約メモリ：W開始アドレス</param>
		/// <param name="reservedWriteData">予約メモリ：Wデータ</param>
		/// <param name="epcWordCount">EPC：W申請ワード数</param>
		/// <param name="epcStartWordAddr">EPC：W開始アドレス</param>
		/// <param name="epcWriteData">EPC：Wデータ</param>
		/// <param name="userWordCount">User：W申請ワード数</param>
		/// <param name="userStartWordAddr">User：W開始アドレス</param>
		/// <param name="userWriteData">User：Wデータ</param>
		/// <param name="epcLockOpt">epcLockOpt</param>
		/// <param name="tidLockOpt">tidLockOpt</param>
		/// <param name="userLockOpt">userLockOpt</param>
		/// <param name="accessLockOpt">accessLockOpt</param>
		/// <param name="killLockOpt">killLockOpt</param>
		public int UHF_Encode(bool blockwriteuse, bool keeppassword, UHF_EncodeOption encodeOpt, ushort reservedWordCount, uint reservedStartWordAddr, Byte[] reservedWriteData, ushort epcWordCount, uint epcStartWordAddr, Byte[] epcWriteData, ushort userWordCount, uint userStartWordAddr, Byte[] userWriteData, UHF_EPCLockOption epcLockOpt, UHF_TIDLockOption tidLockOpt, UHF_UserLockOption userLockOpt, UHF_AccessPwdLockOption accessLockOpt, UHF_KillPwdLockOption killLockOpt)
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			// dataLength totals the area blocks and the lock block: each written area adds 2
			// address bytes plus its data, and the lock adds 3. For example, 2 reserved words (6)
			// + 8 EPC words (18) + lock (3) = 27.
			int dataLength = 0;
			if (reservedWordCount != 0)
			{
				if (reservedWriteData == null)
				{
					throw new ArgumentNullException("reservedWriteData", "nullを指定することはできません。");
				}
				if (reservedWordCount > 123)
				{
					throw new System.ArgumentOutOfRangeException("reservedWordCount", "書き込みワード数を123ワードを超えて指定することは出来ません。");
				}
				if (reservedWriteData.Length != 2 * reservedWordCount)
				{
					throw new System.ArgumentOutOfRangeException("reservedWriteData", "配列長が適切な値(reservedWordCount×2)ではありません。");
				}

				dataLength = dataLength + (reservedWordCount * 2 + 2);
			}

			if (epcWordCount != 0)
			{
				if (epcWriteData == null)
				{
					throw new ArgumentNullException("epcWriteData", "nullを指定することはできません。");
				}
				if (epcWordCount > 123)
				{
					throw new System.ArgumentOutOfRangeException("epcWordCount", "書き込みワード数を123ワードを超えて指定することは出来ません。");
				}
				if (epcWriteData.Length != 2 * epcWordCount)
				{
					throw new System.ArgumentOutOfRangeException("epcWriteData", "配列長が適切な値(epcWordCount×2)ではありません。");
				}

				dataLength = dataLength + (epcWordCount * 2 + 2);
			}

			if (userWordCount != 0)
			{
				if (userWriteData == null)
				{
					throw new ArgumentNullException("userWriteData", "nullを指定することはできません。");
				}
				if (userWordCount > 123)
				{
					throw new System.ArgumentOutOfRangeException("userWordCount", "書き込みワード数を123ワードを超えて指定することは出来ません。");
				}
				if (userWriteData.Length != 2 * userWordCount)
				{
					throw new System.ArgumentOutOfRangeException("userWriteData", "配列長が適切な値(userWordCount×2)ではありません。");
				}

				dataLength = dataLength + (userWordCount * 2 + 2);
			}

			if (encodeOpt.Lock == true)
			{
				dataLength = dataLength + 3;
			}

			//249、248は仕様書の数値より算出したもの
			if (dataLength > 249)
			{
				// A total above 249 throws before any byte is built.
				throw new System.ArgumentOutOfRangeException("全パラメータ", "データ長が255バイトを超えます。");
			}

			try
			{
				byte settingPara;
				List<Byte> parm = new List<byte>();
				parm.Add((byte)UTRDetailCmdKind.UHF_Encode);

				// Flag byte: block write at bit 0, keep password at bit 2, and the reserved, EPC
				// and user rewrite flags at bits 3, 4 and 5.
				settingPara = 0;
				if (blockwriteuse == true)
				{
					settingPara = (byte)(settingPara | 0x01);
				}
				if (keeppassword == true)
				{
					settingPara = (byte)(settingPara | 0x04);
				}
				if (encodeOpt.Reserved_Rewrite == true)
				{
					settingPara = (byte)(settingPara | 0x08);
				}
				if (encodeOpt.EPC_Rewrite == true)
				{
					settingPara = (byte)(settingPara | 0x10);
				}
				if (encodeOpt.User_Rewrite == true)
				{
					settingPara = (byte)(settingPara | 0x20);
				}
				parm.Add(settingPara);

				if (reservedWordCount != 0)
				{
					// Each area block starts with its own length byte, wordCount * 2 + 2, then the
					// low 16 bits of the start address, high first, then the data. An area with
					// wordCount 0 is sent as a single 0 byte.
					parm.Add((byte)(reservedWordCount * 2 + 2));
					parm.Add((byte)((reservedStartWordAddr >> 8) & 0xFF));
					parm.Add((byte)((reservedStartWordAddr) & 0xFF));
					if (reservedWriteData != null)
					{
						for (int i = 0; i < reservedWordCount * 2; i++)
						{
							if (i < reservedWriteData.Length)
							{
								parm.Add(reservedWriteData[i]);
							}
							else
							{
								parm.Add(0);
							}
						}
					}
					else
					{
						for (int i = 0; i < reservedWordCount * 2; i++)
						{
							parm.Add(0);
						}
					}
				}
				else
				{
					parm.Add(0);
				}

				if (epcWordCount != 0)
				{
					parm.Add((byte)(epcWordCount * 2 + 2));
					parm.Add((byte)((epcStartWordAddr >> 8) & 0xFF));
					parm.Add((byte)((epcStartWordAddr) & 0xFF));
					if (epcWriteData != null)
					{
						for (int i = 0; i < epcWordCount * 2; i++)
						{
							if (i < epcWriteData.Length)
							{
								parm.Add(epcWriteData[i]);
							}
							else
							{
								parm.Add(0);
							}
						}
					}
					else
					{
						for (int i = 0; i < epcWordCount * 2; i++)
						{
							parm.Add(0);
						}
					}
				}
				else
				{
					parm.Add(0);
				}

				if (userWordCount != 0)
				{
					parm.Add((byte)(userWordCount * 2 + 2));
					parm.Add((byte)((userStartWordAddr >> 8) & 0xFF));
					parm.Add((byte)((userStartWordAddr) & 0xFF));
					if (userWriteData != null)
					{
						for (int i = 0; i < userWordCount * 2; i++)
						{
							if (i < userWriteData.Length)
							{
								parm.Add(userWriteData[i]);
							}
							else
							{
								parm.Add(0);
							}
						}
					}
					else
					{
						for (int i = 0; i < userWordCount * 2; i++)
						{
							parm.Add(0);
						}
					}
				}
				else
				{
					parm.Add(0);
				}

				if (encodeOpt.Lock == true)
				{
					// Lock block: a length byte of 3 followed by three bytes laid out as in
					// UHF_Lock.
					parm.Add(3);

					settingPara = 0;
					if (tidLockOpt.TID_PermaLock_Mask == true)
					{
						settingPara = (byte)(settingPara | 0x01);
					}
					if (tidLockOpt.TID_PasswordWrite_Mask == true)
					{
						settingPara = (byte)(settingPara | 0x02);
					}
					if (epcLockOpt.EPC_PermaLock_Mask == true)
					{
						settingPara = (byte)(settingPara | 0x04);
					}
					if (epcLockOpt.EPC_PasswordWrite_Mask == true)
					{
						settingPara = (byte)(settingPara | 0x08);
					}
					if (accessLockOpt.AccessPwd_PermaLock_Mask == true)
					{
						settingPara = (byte)(settingPara | 0x10);
					}
					if (accessLockOpt.AccessPwd_PwdReadWrite_Mask == true)
					{
						settingPara = (byte)(settingPara | 0x20);
					}
					if (killLockOpt.KillPwd_PermaLock_Mask == true)
					{
						settingPara = (byte)(settingPara | 0x40);
					}
					if (killLockOpt.KillPwd_PwdReadWrite_Mask == true)
					{
						settingPara = (byte)(settingPara | 0x80);
					}
					parm.Add(settingPara);

					settingPara = 0;
					if (epcLockOpt.EPC_PermaLock_Action == true)
					{
						settingPara = (byte)(settingPara | 0x01);
					}
					if (epcLockOpt.EPC_PasswordWrite_Action == true)
					{
						settingPara = (byte)(settingPara | 0x02);
					}
					if (accessLockOpt.AccessPwd_PermaLock_Action == true)
					{
						settingPara = (byte)(settingPara | 0x04);
					}
					if (accessLockOpt.AccessPwd_PwdReadWrite_Action == true)
					{
						settingPara = (byte)(settingPara | 0x08);
					}
					if (killLockOpt.KillPwd_PermaLock_Action == true)
					{
						settingPara = (byte)(settingPara | 0x10);
					}
					if (killLockOpt.KillPwd_PwdReadWrite_Action == true)
					{
						settingPara = (byte)(settingPara | 0x20);
					}
					if (userLockOpt.User_PermaLock_Mask == true)
					{
						settingPara = (byte)(settingPara | 0x40);
					}
					if (userLockOpt.User_PasswordWrite_Mask == true)
					{
						settingPara = (byte)(settingPara | 0x80);
					}
					parm.Add(settingPara);

					settingPara = 0;
					if (userLockOpt.User_PermaLock_Action == true)
					{
						settingPara = (byte)(settingPara | 0x10);
					}
					if (userLockOpt.User_PasswordWrite_Action == true)
					{
						settingPara = (byte)(settingPara | 0x20);
					}
					if (tidLockOpt.TID_PermaLock_Action == true)
					{
						settingPara = (byte)(settingPara | 0x40);
					}
					if (tidLockOpt.TID_PasswordWrite_Action == true)
					{
						settingPara = (byte)(settingPara | 0x80);
					}
					parm.Add(settingPara);
				}
				else
				{
					// Without Lock, a single 0 byte stands for the absent lock block.
					parm.Add(0);
				}

				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());
				return (int)SendCommand(RFID_SendCommand.UHFEncode, cmd);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// ＵＲ機モジュールに対して、ＲＦ－ＴＡＧの書き込みロック１を指示する
		/// </summary>
		/// <param name="epcLockOpt">epcLockOpt</param>
		public int UHF_Lock(UHF_EPCLockOption epcLockOpt)
		{
			// Each single- and two-argument overload fills the other option groups with newly
			// constructed instances and forwards to the five-argument UHF_Lock.
			UHF_TIDLockOption tidLockOpt = new UHF_TIDLockOption();
			UHF_UserLockOption userLockOpt = new UHF_UserLockOption();
			UHF_AccessPwdLockOption accessLockOpt = new UHF_AccessPwdLockOption();
			UHF_KillPwdLockOption killLockOpt = new UHF_KillPwdLockOption();
			return UHF_Lock(epcLockOpt, tidLockOpt, userLockOpt, accessLockOpt, killLockOpt);
		}

		/// <summary>
		/// ＵＲ機モジュールに対して、ＲＦ－ＴＡＧの書き込みロック２を指示する
		/// </summary>
		/// <param name="tidLockOpt">tidLockOpt</param>
		public int UHF_Lock(UHF_TIDLockOption tidLockOpt)
		{
			UHF_EPCLockOption epcLockOpt = new UHF_EPCLockOption();
			UHF_UserLockOption userLockOpt = new UHF_UserLockOption();
			UHF_AccessPwdLockOption accessLockOpt = new UHF_AccessPwdLockOption();
			UHF_KillPwdLockOption killLockOpt = new UHF_KillPwdLockOption();
			return UHF_Lock(epcLockOpt, tidLockOpt, userLockOpt, accessLockOpt, killLockOpt);
		}

		/// <summary>
		/// ＵＲ機モジュールに対して、ＲＦ－ＴＡＧの書き込みロック３を指示する
		/// </summary>
		/// <param name="userLockOpt">userLockOpt</param>
		public int UHF_Lock(UHF_UserLockOption userLockOpt)
		{
			UHF_EPCLockOption epcLockOpt = new UHF_EPCLockOption();
			UHF_TIDLockOption tidLockOpt = new UHF_TIDLockOption();
			UHF_AccessPwdLockOption accessLockOpt = new UHF_AccessPwdLockOption();
			UHF_KillPwdLockOption killLockOpt = new UHF_KillPwdLockOption();
			return UHF_Lock(epcLockOpt, tidLockOpt, userLockOpt, accessLockOpt, killLockOpt);
		}

		/// <summary>
		/// ＵＲ機モジュールに対して、ＲＦ－ＴＡＧの書き込みロック４を指示する
		/// </summary>
		/// <param name="accessLockOpt">accessLockOpt</param>
		public int UHF_Lock(UHF_AccessPwdLockOption accessLockOpt)
		{
			UHF_EPCLockOption epcLockOpt = new UHF_EPCLockOption();
			UHF_TIDLockOption tidLockOpt = new UHF_TIDLockOption();
			UHF_UserLockOption userLockOpt = new UHF_UserLockOption();
			UHF_KillPwdLockOption killLockOpt = new UHF_KillPwdLockOption();
			return UHF_Lock(epcLockOpt, tidLockOpt, userLockOpt, accessLockOpt, killLockOpt);
		}

		/// <summary>
		/// ＵＲ機モジュールに対して、ＲＦ－ＴＡＧの書き込みロック５を指示する
		/// </summary>
		/// <param name="killLockOpt">killLockOpt</param>
		public int UHF_Lock(UHF_KillPwdLockOption killLockOpt)
		{
			UHF_EPCLockOption epcLockOpt = new UHF_EPCLockOption();
			UHF_TIDLockOption tidLockOpt = new UHF_TIDLockOption();
			UHF_UserLockOption userLockOpt = new UHF_UserLockOption();
			UHF_AccessPwdLockOption accessLockOpt = new UHF_AccessPwdLockOption();
			return UHF_Lock(epcLockOpt, tidLockOpt, userLockOpt, accessLockOpt, killLockOpt);
		}

		/// <summary>
		/// ＵＲ機モジュールに対して、ＲＦ－ＴＡＧの書き込みロック１２を指示する
		/// </summary>
		/// <param name="epcLockOpt">epcLockOpt</param>
		/// <param name="userLockOpt">userLockOpt</param>
		public int UHF_Lock(UHF_EPCLockOption epcLockOpt, UHF_UserLockOption userLockOpt)
		{
			UHF_TIDLockOption tidLockOpt = new UHF_TIDLockOption();
			UHF_AccessPwdLockOption accessLockOpt = new UHF_AccessPwdLockOption();
			UHF_KillPwdLockOption killLockOpt = new UHF_KillPwdLockOption();
			return UHF_Lock(epcLockOpt, tidLockOpt, userLockOpt, accessLockOpt, killLockOpt);
		}

		/// <summary>
		/// ＵＲ機モジュールに対して、ＲＦ－ＴＡＧの書き込みロック２５を指示する
		/// </summary>
		/// <param name="accessLockOpt">accessLockOpt</param>
		/// <param name="killLockOpt">killLockOpt</param>
		public int UHF_Lock(UHF_AccessPwdLockOption accessLockOpt, UHF_KillPwdLockOption killLockOpt)
		{
			UHF_EPCLockOption epcLockOpt = new UHF_EPCLockOption();
			UHF_TIDLockOption tidLockOpt = new UHF_TIDLockOption();
			UHF_UserLockOption userLockOpt = new UHF_UserLockOption();
			return UHF_Lock(epcLockOpt, tidLockOpt, userLockOpt, accessLockOpt, killLockOpt);
		}

		/// <summary>
		/// ＵＲ機モジュールに対して、ＲＦ－ＴＡＧの書き込みロックを指示する
		/// </summary>
		/// <param name="epcLockOpt">epcLockOpt</param>
		/// <param name="tidLockOpt">tidLockOpt</param>
		/// <param name="userLockOpt">userLockOpt</param>
		/// <param name="accessLockOpt">accessLockOpt</param>
		/// <param name="killLockOpt">killLockOpt</param>
		public int UHF_Lock(UHF_EPCLockOption epcLockOpt, UHF_TIDLockOption tidLockOpt, UHF_UserLockOption userLockOpt, UHF_AccessPwdLockOption accessLockOpt, UHF_KillPwdLockOption killLockOpt)
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				byte settingPara;
				List<Byte> parm = new List<byte>();
				parm.Add((byte)UTRDetailCmdKind.UHF_Lock);

				// The first byte gathers mask bits: TID perma-lock at 0, TID password write at 1,
				// EPC at 2-3, access password at 4-5, kill password at 6-7. Only the EPC
				// perma-lock mask set gives 0x04.
				settingPara = 0;
				if (tidLockOpt.TID_PermaLock_Mask == true)
				{
					settingPara = (byte)(settingPara | 0x01);
				}
				if (tidLockOpt.TID_PasswordWrite_Mask == true)
				{
					settingPara = (byte)(settingPara | 0x02);
				}
				if (epcLockOpt.EPC_PermaLock_Mask == true)
				{
					settingPara = (byte)(settingPara | 0x04);
				}
				if (epcLockOpt.EPC_PasswordWrite_Mask == true)
				{
					settingPara = (byte)(settingPara | 0x08);
				}
				if (accessLockOpt.AccessPwd_PermaLock_Mask == true)
				{
					settingPara = (byte)(settingPara | 0x10);
				}
				if (accessLockOpt.AccessPwd_PwdReadWrite_Mask == true)
				{
					settingPara = (byte)(settingPara | 0x20);
				}
				if (killLockOpt.KillPwd_PermaLock_Mask == true)
				{
					settingPara = (byte)(settingPara | 0x40);
				}
				if (killLockOpt.KillPwd_PwdReadWrite_Mask == true)
				{
					settingPara = (byte)(settingPara | 0x80);
				}
				parm.Add(settingPara);

				// Second byte: EPC actions at bits 0-1, access password actions at 2-3, kill
				// password actions at 4-5, then the user mask bits at 6-7.
				settingPara = 0;
				if (epcLockOpt.EPC_PermaLock_Action == true)
				{
					settingPara = (byte)(settingPara | 0x01);
				}
				if (epcLockOpt.EPC_PasswordWrite_Action == true)
				{
					settingPara = (byte)(settingPara | 0x02);
				}
				if (accessLockOpt.AccessPwd_PermaLock_Action == true)
				{
					settingPara = (byte)(settingPara | 0x04);
				}
				if (accessLockOpt.AccessPwd_PwdReadWrite_Action == true)
				{
					settingPara = (byte)(settingPara | 0x08);
				}
				if (killLockOpt.KillPwd_PermaLock_Action == true)
				{
					settingPara = (byte)(settingPara | 0x10);
				}
				if (killLockOpt.KillPwd_PwdReadWrite_Action == true)
				{
					settingPara = (byte)(settingPara | 0x20);
				}
				if (userLockOpt.User_PermaLock_Mask == true)
				{
					settingPara = (byte)(settingPara | 0x40);
				}
				if (userLockOpt.User_PasswordWrite_Mask == true)
				{
					settingPara = (byte)(settingPara | 0x80);
				}
				parm.Add(settingPara);

				// Third byte: user actions at bits 4-5 and TID actions at 6-7; bits 0-3 stay zero.
				settingPara = 0;
				if (userLockOpt.User_PermaLock_Action == true)
				{
					settingPara = (byte)(settingPara | 0x10);
				}
				if (userLockOpt.User_PasswordWrite_Action == true)
				{
					settingPara = (byte)(settingPara | 0x20);
				}
				if (tidLockOpt.TID_PermaLock_Action == true)
				{
					settingPara = (byte)(settingPara | 0x40);
				}
				if (tidLockOpt.TID_PasswordWrite_Action == true)
				{
					settingPara = (byte)(settingPara | 0x80);
				}
				parm.Add(settingPara);

				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				return (int)SendCommand(RFID_SendCommand.UHFLock, cmd);

			}
			catch (Exception ex)
			{
				throw ex;
			}
		}


		/// <summary>
		/// ＵＲ機モジュールに対して、ＲＦ－ＴＡＧの書き込み不能を指示する
		/// </summary>
		/// <param name="password">Wアクセスパスワード。配列長は4</param>
		public int UHF_Kill(Byte[] password)
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}
			if (password == null)
			{
				throw new ArgumentNullException("password", "nullを指定することはできません。");
			}
			if (password.Length != 4)
			{
				throw new System.ArgumentOutOfRangeException("password", "配列長が4ではありません。");
			}

			try
			{
				List<Byte> parm = new List<byte>();
				// The payload is the detail kind followed by the four password bytes.
				parm.Add((byte)UTRDetailCmdKind.UHF_Kill);

				if (password != null)
				{
					for (int i = 0; i < 4; i++)
					{
						if (i < password.Length)
						{
							parm.Add(password[i]);
						}
						else
						{
							parm.Add(0x00);
						}
					}
				}
				else
				{
					for (int i = 0; i < 4; i++)
					{
						parm.Add(0x00);
					}
				}
				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				return (int)SendCommand(RFID_SendCommand.UHFKill, cmd);

			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// ＵＲ機モジュールに対して、スルー通信を指示する
		/// </summary>
		/// <param name="option">スルー通信オプション</param>
		/// <param name="rcvLength">受信データ実長</param>
		/// <param name="sendLength">送信データ実長</param>
		/// <param name="command">送信データ</param>
		public int UHF_ThroughCmd(UHF_ThroughCmdOption option, UInt16 rcvLength, UInt16 sendLength, Byte[] command)
		{
			// Default communication time of 20 s, the top of the clamp below.
			return UHF_ThroughCmd(option, rcvLength, sendLength, command, 20);
		}

		/// <summary>
		/// ＵＲ機モジュールに対して、スルー通信を指示する
		/// </summary>
		/// <param name="option">スルー通信オプション</param>
		/// <param name="rcvLength">受信データ実長</param>
		/// <param name="sendLength">送信データ実長</param>
		/// <param name="command">送信データ</param>
		/// <param name="timeout">交信時間(秒)</param>
		public int UHF_ThroughCmd(UHF_ThroughCmdOption option, UInt16 rcvLength, UInt16 sendLength, Byte[] command, UInt16 timeout)
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}
			if (command == null)
			{
				throw new ArgumentNullException("command", "nullを指定することはできません。");
			}

			// Clamped to 1..20 seconds; it goes on the wire only when ThroughCmdType is
			// SpecifyTimeout.
			if (timeout < 1)
			{
				timeout = 1;
			}
			else if (timeout > 20)
			{
				timeout = 20;
			}

			try
			{
				byte settingPara;
				List<Byte> parm = new List<byte>();
				parm.Add((byte)UTRDetailCmdKind.UHF_ThroughCmd);

				settingPara = 0;
				// ThroughCmdType takes the low bits, with flags in bits 3-7: receive gain 0x08, no
				// handle 0x10, no returned CRC 0x20, no CRC check 0x40, add CRC 0x80.
				settingPara = (byte)(settingPara | (byte)option.ThroughCmdType);
				if (option.RcvGainUp == true)
				{
					settingPara = (byte)(settingPara | 0x08);
				}
				if (option.NotAddHandleToTx == true)
				{
					settingPara = (byte)(settingPara | 0x10);
				}
				if (option.NotReturnCRCFromTag == true)
				{
					settingPara = (byte)(settingPara | 0x20);
				}
				if (option.NotCheckCRCFromTag == true)
				{
					settingPara = (byte)(settingPara | 0x40);
				}
				if (option.AddCRCToTx == true)
				{
					settingPara = (byte)(settingPara | 0x80);
				}
				parm.Add(settingPara);

				parm.Add((byte)((rcvLength >> 8) & 0xFF));
				parm.Add((byte)((rcvLength) & 0xFF));
				if (option.ThroughCmdType == UHF_ThroughCmdType.SpecifyTimeout)
				{
					parm.Add((byte)((timeout >> 8) & 0xFF));
					parm.Add((byte)((timeout) & 0xFF));
				}


				// sendLength is sent as given and is not derived from command.Length.
				parm.Add((byte)((sendLength >> 8) & 0xFF));
				parm.Add((byte)((sendLength) & 0xFF));
				// At most 247 command bytes are copied; with the detail kind, setting, both
				// lengths and the timeout field, the payload totals 255, the largest value the
				// frame's length byte holds.
				if (command.Length > 247)
				{
					for (int i = 0; i < 247; i++)
					{
						parm.Add(command[i]);
					}
				}
				else
				{
					for (int i = 0; i < command.Length; i++)
					{
						parm.Add(command[i]);
					}
				}

				Byte[] cmd = ConstructCmd(UTRCmdKind.UHF, parm.ToArray());

				//送信したコマンドを保持
				return (int)SendCommand(RFID_SendCommand.UHFThroughCmd, cmd);

			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// ＲＦＩＤモジュールのＦＬＡＳＨメモリを読み出し得る。
		/// データを受信した時には、ResponseRFIDイベントでレスポンスデータをInputEvnetArgsで受け取る必要があります。
		/// </summary>
		/// <param name="address">読み出すFLASHアドレスを指定</param>
		/// <param name="value">読み出したバイトデータを取得</param>
		public int ReadFLASH(Byte address, out Byte value)
		{
			// value is set to 0 first, so it is defined on every return path.
			value = 0;
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				List<Byte> parm = new List<byte>();
				parm.Add((byte)UTRDetailCmdKind.ReadFLASH);
				parm.Add(address);

				Byte[] cmd = ConstructCmd(UTRCmdKind.GetParameter, parm.ToArray());

				//送信したコマンドを保持
				MethodResult ret = SendCommand(RFID_SendCommand.ReadFLASH, cmd);
				// Raise_event_ReadFLASH stores the byte in m_FLASHByte before it releases the
				// wait, so on ACK it holds this reply's byte.
				if (ret == MethodResult.ACK)
				{
					value = m_FLASHByte;
				}
				return (int)ret;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// ＲＦＩＤモジュールのＦＬＡＳＨメモリに書き込み得る。
		/// データを受信した時には、ResponseRFIDイベントでレスポンスデータをInputEvnetArgsで受け取る必要があります。
		/// </summary>
		/// <param name="address">書き込むFLASHアドレスを指定</param>
		/// <param name="value">書き込むバイトデータ</param>
		public int WriteFLASH(Byte address, Byte value)
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}

			try
			{
				List<Byte> parm = new List<byte>();
				// The payload is detail kind, address and value. The reply arrives under the
				// ReadFLASH detail kind and is routed to Raise_event_WriteFLASH because
				// m_Waiter.SendCmd is WriteFLASH.
				parm.Add((byte)UTRDetailCmdKind.WriteFLASH);
				parm.Add(address);
				parm.Add(value);

				Byte[] cmd = ConstructCmd(UTRCmdKind.SetParameter, parm.ToArray());

				//送信したコマンドを保持
				return (int)SendCommand(RFID_SendCommand.WriteFLASH, cmd);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		#endregion

		#region イベント処理

		/// <summary>ソケットによる受信イベント処理</summary>
		/// <param name="sender">イベント発生元オブジェクト</param>
		/// <param name="e">受信したデータ</param>
		private void Mobj_commUTRSocket_RespCmd(object sender, RespCmdEventArgs e)
		{
			// Socket and serial replies take the same path into Raise_event.
			Raise_event(e.RespByteArray);
		}

		/// <summary>シリアルによる受信イベント処理</summary>
		/// <param name="sender">イベント発生元オブジェクト</param>
		/// <param name="e">受信したデータ</param>
		private void Mobj_commUTRSerial_RespCmd(object sender, RespCmdEventArgs e)
		{
			Raise_event(e.RespByteArray);
		}

		/// <summary>
		/// データ受信時にイベントを発行する
		/// </summary>
		/// <param name="respcmd">受信したデータ</param>
		private void Raise_event(byte[] respcmd)
		{
			// Frames shorter than 4 bytes, or shorter than 4 plus their own length byte, are
			// dropped without an event; a length byte of 5 needs at least 9 bytes. A dropped frame
			// leaves any waiting call to time out.
			if (respcmd == null || respcmd.Length < 4 || respcmd.Length < 4 + respcmd[3])
			{
				return;
			}

			// With no ResponseRFID subscriber nothing is dispatched, so no handler updates
			// m_Waiter and each waiting command ends with Timeout.
			if (ResponseRFID != null)
			{
				// Dispatch is by the command kind at index 2, then, for ACK and auto-read frames,
				// by the detail kind at index 4.
				switch (respcmd[2])
				{
					// NACK
					case (byte)UTRCmdKind.NACK:
						Raise_event_NACK(respcmd);
						break;

					// ACK
					case (byte)UTRCmdKind.ACK:
						// An ACK with zero data length carries no detail kind, so it is matched
						// only against the command in m_Waiter; only SetActionMode and CallBuzzer
						// are accepted this way.
						if (respcmd[3] == 0)
						{
							switch (m_Waiter.SendCmd)
							{
								// モジュール固有処理(共通)
								case RFID_SendCommand.SetActionMode:
									Raise_normal(respcmd, RFID_SendCommand.SetActionMode);
									break;

								case RFID_SendCommand.CallBuzzer:
									Raise_normal(respcmd, RFID_SendCommand.CallBuzzer);
									break;

								default:
									Raise_event_Other(respcmd);
									break;
							}
							break;
						}

						// A nonzero length byte plus the earlier length check guarantees at least
						// 5 bytes, so index 4 exists here.
						switch (respcmd[4])
						{

							// モジュール固有処理(共通)
							case (byte)UTRDetailCmdKind.GetActionMode:	// DLE
								// Several detail kinds are shared by more than one request, so
								// m_Waiter.SendCmd decides which handler decodes the reply.
								if (m_Waiter.SendCmd == RFID_SendCommand.GetActionMode)
								{
									Raise_normal(respcmd, RFID_SendCommand.GetActionMode);
								}
								else
								{
									Raise_event_Other(respcmd);
								}
								break;

							case (byte)UTRDetailCmdKind.GetError:	// エラー
								Raise_normal(respcmd, RFID_SendCommand.GetError);
								break;

							case (byte)UTRDetailCmdKind.SetTransmitSignal:	// 送信信号
								Raise_normal(respcmd, RFID_SendCommand.SetTransmitSignal);
								break;

							case (byte)UTRDetailCmdKind.CallLEDBuzzer:	// 内蔵LEDブザー制御
								Raise_normal(respcmd, RFID_SendCommand.CallLEDBuzzer);
								break;

							// The ROM and CHIP version replies share this detail kind and are told
							// apart only by the command that was sent.
							case (byte)UTRDetailCmdKind.GetROMVersion:	// ROMバージョン or ＣＨＩＰバージョン
								if (m_Waiter.SendCmd == RFID_SendCommand.GetROMVersion)
								{
									Raise_event_GetROMVersion(respcmd);
								}
								else if (m_Waiter.SendCmd == RFID_SendCommand.GetCHIPVersion)
								{
									Raise_event_GetCHIPVersion(respcmd);
								}
								else
								{
									Raise_event_Other(respcmd);
								}
								break;

							case (byte)UTRDetailCmdKind.ReadFLASH:	// FLASHデータ
								if (m_Waiter.SendCmd == RFID_SendCommand.ReadFLASH)
								{
									Raise_event_ReadFLASH(respcmd);
								}
								else if (m_Waiter.SendCmd == RFID_SendCommand.WriteFLASH)
								{
									Raise_event_WriteFLASH(respcmd);
								}
								else
								{
									Raise_event_Other(respcmd);
								}
								break;

							case (byte)UTRDetailCmdKind.InitFLASH:	// 初期化
								Raise_normal(respcmd, RFID_SendCommand.InitFLASH);
								break;

							case (byte)UTRDetailCmdKind.UHFGetInventoryParam:	// アンティコリジョン設定値
								Raise_event_InputDataCopy(respcmd, RFID_SendCommand.UHFGetInventoryParam);
								break;

							case (byte)UTRDetailCmdKind.UHF_GetSelectParam:	// セレクト設定値
								Raise_event_InputDataCopy(respcmd, RFID_SendCommand.UHFGetSelectParam);
								break;

							case (byte)UTRDetailCmdKind.UHF_GetExpandSelectParam:	// セレクトエキスパンド設定値
								Raise_event_InputDataCopy(respcmd, RFID_SendCommand.UHFGetExpandSelectParam);
								break;

							// The five parameter getters share one detail kind; the pending
							// command chooses which list the frame is copied into.
							case (byte)UTRDetailCmdKind.UHF_GetParam:	// アンテナ. TXパワー,周波数. RF-TAG通信. ＥＰＣパラメータ
								if (m_Waiter.SendCmd == RFID_SendCommand.UHFGetAntennaParam)
								{
									Raise_event_InputDataCopy(respcmd, RFID_SendCommand.UHFGetAntennaParam);
								}
								else if (m_Waiter.SendCmd == RFID_SendCommand.UHFGetTxPowerParam)
								{
									Raise_event_InputDataCopy(respcmd, RFID_SendCommand.UHFGetTxPowerParam);
								}
								else if (m_Waiter.SendCmd == RFID_SendCommand.UHFGetFrequencyParam)
								{
									Raise_event_InputDataCopy(respcmd, RFID_SendCommand.UHFGetFrequencyParam);
								}
								else if (m_Waiter.SendCmd == RFID_SendCommand.UHFGetRFTAGComParam)
								{
									Raise_event_InputDataCopy(respcmd, RFID_SendCommand.UHFGetRFTAGComParam);
								}
								else if (m_Waiter.SendCmd == RFID_SendCommand.UHFGetEPCParam)
								{
									Raise_event_InputDataCopy(respcmd, RFID_SendCommand.UHFGetEPCParam);
								}
								else
								{
									Raise_event_Other(respcmd);
								}
								break;

							// End-of-inventory and count replies go to the Count handler, which
							// can release UHF_InventoryCmd's wait loop.
							case (byte)UTRDetailCmdKind.UHF_InventoryCmd:	// Inventory
								Raise_event_UHFInventoryCount(respcmd);
								break;

							case (byte)UTRDetailCmdKind.UHF_InventoryReadCmd:	// Inventory+Read
								Raise_event_UHFInventoryReadCount(respcmd);
								break;

							case (byte)UTRDetailCmdKind.UHF_Read:	// Read
								Raise_event_UHFRead(respcmd);
								break;

							case (byte)UTRDetailCmdKind.UHF_Write:	// Write
								Raise_normal(respcmd, RFID_SendCommand.UHFWrite);
								break;

							case (byte)UTRDetailCmdKind.UHF_Kill:	// Kill
								Raise_normal(respcmd, RFID_SendCommand.UHFKill);
								break;

							case (byte)UTRDetailCmdKind.UHF_Lock:	// Lock
								Raise_normal(respcmd, RFID_SendCommand.UHFLock);
								break;

							case (byte)UTRDetailCmdKind.UHF_BlockWrite:	// Blockwrite
								Raise_normal(respcmd, RFID_SendCommand.UHFBlockWrite);
								break;
							case (byte)UTRDetailCmdKind.UHF_BlockWrite2:   // Blockwrite2
								Raise_normal(respcmd, RFID_SendCommand.UHFBlockWrite2);
								break;

							case (byte)UTRDetailCmdKind.UHF_BlockErase:	// Blockerase
								Raise_normal(respcmd, RFID_SendCommand.UHFBlockErase);
								break;

							case (byte)UTRDetailCmdKind.UHF_Encode:	// Encode
								Raise_normal(respcmd, RFID_SendCommand.UHFEncode);
								break;

							case (byte)UTRDetailCmdKind.UHF_SetInventoryParam:	// アンティコリジョン
								Raise_normal(respcmd, RFID_SendCommand.UHFSetInventoryParam);
								break;

							case (byte)UTRDetailCmdKind.UHF_SetSelectParam:	// セレクト
								Raise_normal(respcmd, RFID_SendCommand.UHFSetSelectParam);
								break;

							case (byte)UTRDetailCmdKind.UHF_SetExpandSelectParam:	// セレクトエキスパンド
								Raise_normal(respcmd, RFID_SendCommand.UHFSetExpandSelectParam);
								break;

							// All the setter kinds, the access password included, share this
							// detail kind.
							case (byte)UTRDetailCmdKind.UHF_SetParam:	// アンテナ, TXパワー,周波数, RF-TAG通信, ＥＰＣパラメータ, アクセスパスワード
								if (m_Waiter.SendCmd == RFID_SendCommand.UHFSetAntennaParam)
								{
									Raise_normal(respcmd, RFID_SendCommand.UHFSetAntennaParam);
								}
								else if (m_Waiter.SendCmd == RFID_SendCommand.UHFSetTxPowerParam)
								{
									Raise_normal(respcmd, RFID_SendCommand.UHFSetTxPowerParam);
								}
								else if (m_Waiter.SendCmd == RFID_SendCommand.UHFSetFrequencyParam)
								{
									Raise_normal(respcmd, RFID_SendCommand.UHFSetFrequencyParam);
								}
								else if (m_Waiter.SendCmd == RFID_SendCommand.UHFSetRFTAGComParam)
								{
									Raise_normal(respcmd, RFID_SendCommand.UHFSetRFTAGComParam);
								}
								else if (m_Waiter.SendCmd == RFID_SendCommand.UHFSetEPCParam)
								{
									Raise_normal(respcmd, RFID_SendCommand.UHFSetEPCParam);
								}
								else if (m_Waiter.SendCmd == RFID_SendCommand.UHFSetAccessPassword)
								{
									Raise_normal(respcmd, RFID_SendCommand.UHFSetAccessPassword);
								}
								else
								{
									Raise_event_Other(respcmd);
								}
								break;

							case (byte)UTRDetailCmdKind.UHF_CheckAntenna:	// アンテナ接続確認
								Raise_normal(respcmd, RFID_SendCommand.UHFCheckAntenna);
								break;

							case (byte)UTRDetailCmdKind.UHF_ThroughCmd:	// スルー通信
								Raise_event_UHFThroughCmd(respcmd);
								break;

							case (byte)UTRDetailCmdKind.UHF_GetHandle:	// ハンドル
								Raise_event_UHF_GetHandle(respcmd);
								break;

							default:
								Raise_event_Other(respcmd);
								break;
						}
						break;

					// Data
					case (byte)UTRCmdKind.UHFAutoRead:
						// Auto-read frames carry individual tag reports during inventory; they do
						// not release the wait.
						switch (respcmd[4])
						{
							case (byte)UTRDetailCmdKind.UHF_Inventory:	// Inventory
								Raise_event_UHFInventory(respcmd);
								break;

							case (byte)UTRDetailCmdKind.UHF_InventoryRead:	// Inventory+Read
								Raise_event_UHFInventoryRead(respcmd);
								break;

							default:
								Raise_event_Other(respcmd);
								break;
						}
						break;

					// Unknown command kinds are reported as Other without touching m_Waiter.
					default:
						Raise_event_Other(respcmd);
						break;
				}
			}
		}

		/// <summary>正規受信時のイベント発行</summary>
		/// <param name="respcmd">受信したデータ</param>
		/// <param name="sendcmd">RFID_SendCommandの値</param>
		private void Raise_normal(byte[] respcmd, RFID_SendCommand sendcmd)
		{
			// For replies with no data to decode. When the reply matches the command in m_Waiter,
			// the event carries that command and the wait is released with ACK; otherwise the
			// event is tagged Other and any waiting call keeps waiting.
			InputEventArgs eargs;

			// オブジェクト生成
			eargs = new InputEventArgs(respcmd);

			//送信したコマンドの種類を比較
			if (this.m_Waiter.SendCmd == sendcmd)

			{
				eargs.SendCommand = sendcmd;
				this.ResponseRFID(this, eargs);

				// The release follows the event call, so subscribers run before ExitTimer lets the
				// waiting method continue.
				this.m_Waiter.RecvCmd = UTRCmdKind.ACK;
				this.m_Waiter.ExitTimer = true;
			}
			else
			{
				eargs.SendCommand = RFID_SendCommand.Other;
				this.ResponseRFID(this, eargs);
			}

		}

		/// <summary>正規受信(Length>0)時のイベント発行</summary>
		/// <param name="respcmd">受信したデータ</param>
		/// <param name="sendcmd">RFID_SendCommandの値</param>
		private void Raise_base(byte[] respcmd, RFID_SendCommand sendcmd)
		{
			List<byte> data = new List<byte>();
			int i = 0;
			InputEventArgs eargs;

			// オブジェクト生成
			eargs = new InputEventArgs(respcmd);

			//送信したコマンドの種類を比較
			if (this.m_Waiter.SendCmd == sendcmd)
			{
				eargs.SendCommand = sendcmd;

				data.Clear();
				// Copies respcmd[3] - 1 bytes from index 5, the data after the detail kind; a
				// length of 4 copies indices 5-7.
				for (i = 0; i < Convert.ToInt32(respcmd[3]) - 1; i++)
				{
					data.Add(respcmd[5 + i]);
				}

				eargs.BinaryData = data.ToArray();
				this.ResponseRFID(this, eargs);

				this.m_Waiter.RecvCmd = UTRCmdKind.ACK;
				this.m_Waiter.ExitTimer = true;
			}
			else
			{
				eargs.SendCommand = RFID_SendCommand.Other;
				this.ResponseRFID(this, eargs);
			}


		}

		/// <summary>UHFInventory時のイベント発行 アンテナチェック/連続動作中</summary>
		/// <param name="respcmd">受信したデータ</param>
		private void Raise_event_UHFInventoryCount(byte[] respcmd)
		{
			// Handles end-of-inventory and count replies. While UHF_InventoryCmd is waiting, the
			// reply releases its loop; otherwise byte 5 classifies it as antenna change (0x01),
			// carrier sense (0x02) or count.
			InputEventArgs eargs;
			List<byte> data = new List<byte>();
			int i = 0;

			// オブジェクト生成
			eargs = new InputEventArgs(respcmd);

			//送信したコマンドの種類を比較
			if (this.m_Waiter.SendCmd == RFID_SendCommand.UHFInventoryCmd)
			{
				//受信したデータの種類を比較
				if (respcmd[2] == (byte)UTRCmdKind.UHFAutoRead)
				{
					eargs.SendCommand = RFID_SendCommand.UHFInventoryCmd;
				}
				else
				{
					eargs.SendCommand = RFID_SendCommand.UHFInventoryCmdCount;
				}
				data.Clear();
				// Copies indices 6 through 3 + the length byte, the data after the detail kind and
				// byte 5; a length of 5 copies indices 6, 7 and 8.
				for (i = 2; i < Convert.ToInt32(respcmd[3]); i++)
				{
					data.Add(respcmd[4 + i]);
				}

				eargs.BinaryData = data.ToArray();
				this.m_Waiter.RecvCmd = UTRCmdKind.ACK;
				this.m_Waiter.ExitTimer = true;
			}
			else
			{

				data.Clear();
				// With no inventory call waiting, byte 5 picks the kind that is reported.
				switch (respcmd[5])
				{
					case 0x01:
						eargs.SendCommand = RFID_SendCommand.UHFInventoryAntennaChange;
						break;
					case 0x02:
						eargs.SendCommand = RFID_SendCommand.UHFInventoryCarrierSense;
						break;
					default:
						eargs.SendCommand = RFID_SendCommand.UHFInventoryCount;
						break;
				}

				for (i = 2; i < Convert.ToInt32(respcmd[3]); i++)
				{
					data.Add(respcmd[4 + i]);
				}

				// BinaryData is left unset when the reply carries nothing past byte 5.
				if (data.Count > 0)
				{
					eargs.BinaryData = data.ToArray();
				}
			}

			// The event is raised in both cases; in the first the waiter has already been
			// released.
			this.ResponseRFID(this, eargs);

		}

		/// <summary>UHFInventory時のイベント発行 連続動作中</summary>
		/// <param name="respcmd">受信したデータ</param>
		private void Raise_event_UHFInventory(byte[] respcmd)
		{
			// Decodes one tag report during inventory: RSSI from bytes 5-6, PC from 9-10 and EPC
			// after that. The event is tagged UHFInventoryCmd while UHF_InventoryCmd is waiting
			// and UHFInventory otherwise; the wait is not released here.
			InputEventArgs eargs;
			List<byte> PCbyte = new List<byte>();
			List<byte> EPCbyte = new List<byte>();
			byte[] rssiBytes = new byte[2];
			int i = 0;

			// オブジェクト生成
			eargs = new InputEventArgs(respcmd);

			//送信したコマンドの種類を比較
			if (this.m_Waiter.SendCmd == RFID_SendCommand.UHFInventoryCmd)
			{
				eargs.SendCommand = RFID_SendCommand.UHFInventoryCmd;
			}
			else
			{
				eargs.SendCommand = RFID_SendCommand.UHFInventory;
			}

			// Fewer than 11 bytes cannot hold the RSSI and PC, so the frame is reported as Other.
			if (respcmd.Length < 11)
			{
				Raise_event_Other(respcmd);
				return;
			}

			//ビッグエンディアンへ変換
			rssiBytes[0] = respcmd[6];
			// BitConverter follows the host byte order; on a little-endian host respcmd[5] becomes
			// the high byte and respcmd[6] the low one, so 0xFF, 0xB0 yields 0xFFB0 = -80.
			rssiBytes[1] = respcmd[5];

			eargs.RSSI = BitConverter.ToInt16(rssiBytes, 0);

			// Indices 9 and 10 hold the PC.
			for (i = 3; i < 5; i++)
			{
				PCbyte.Add(respcmd[6 + i]);
			}

			eargs.PC = PCbyte.ToArray();

			// The EPC runs from index 11 up to index 3 + the length byte; a length of 18 copies
			// indices 11-21, 11 bytes.
			for (i = 5; i < Convert.ToInt32(respcmd[3]) - 2; i++)
			{
				EPCbyte.Add(respcmd[6 + i]);
			}

			eargs.EPC = EPCbyte.ToArray();

			this.ResponseRFID(this, eargs);

			//新たなデータ受信からタイマーをリセットしスタートさせる。
			lock (m_chkWaitTimerUHFInv)
			{
				// Restarting the inventory timer after each report keeps UHF_InventoryCmd's loop
				// from timing out while tags keep arriving.
				m_chkWaitTimerUHFInv.ChkWait(chkWaitTimer.TimerType.Start, 200);
			}
		}


		/// <summary>UHFInventoryRead時のイベント発行 アンテナチェック/連続動作中</summary>
		/// <param name="respcmd">受信したデータ</param>
		private void Raise_event_UHFInventoryReadCount(byte[] respcmd)
		{
			// Same structure as Raise_event_UHFInventoryCount, but for UHF_InventoryReadCmd and
			// its own result kinds.
			InputEventArgs eargs;
			List<byte> data = new List<byte>();

			int i = 0;

			// オブジェクト生成
			eargs = new InputEventArgs(respcmd);

			//送信したコマンドの種類を比較
			if (this.m_Waiter.SendCmd == RFID_SendCommand.UHFInventoryReadCmd)
			{
				//受信したデータの種類を比較
				if (respcmd[2] == (byte)UTRCmdKind.UHFAutoRead)
				{
					eargs.SendCommand = RFID_SendCommand.UHFInventoryReadCmd;
				}
				else
				{
					eargs.SendCommand = RFID_SendCommand.UHFInventoryReadCmdCount;
				}
				data.Clear();
				for (i = 2; i < Convert.ToInt32(respcmd[3]); i++)
				{
					data.Add(respcmd[4 + i]);
				}

				eargs.BinaryData = data.ToArray();
				this.m_Waiter.RecvCmd = UTRCmdKind.ACK;
				this.m_Waiter.ExitTimer = true;
			}
			else
			{

				data.Clear();
				switch (respcmd[5])
				{
					case 0x01:
						eargs.SendCommand = RFID_SendCommand.UHFInventoryReadAntennaChange;
						break;
					case 0x02:
						eargs.SendCommand = RFID_SendCommand.UHFInventoryReadCarrierSense;
						break;
					default:
						eargs.SendCommand = RFID_SendCommand.UHFInventoryReadCount;
						break;
				}

				for (i = 2; i < Convert.ToInt32(respcmd[3]); i++)
				{
					data.Add(respcmd[4 + i]);
				}

				if (data.Count > 0)
				{
					eargs.BinaryData = data.ToArray();
				}
			}

			this.ResponseRFID(this, eargs);

		}

		/// <summary>UHFInventoryRead時のイベント発行 連続動作中</summary>
		/// <param name="respcmd">受信したデータ</param>
		private void Raise_event_UHFInventoryRead(byte[] respcmd)
		{
			// Decodes one tag report from inventory with read. After the RSSI at 5-6, byte 8 gives
			// the PC+EPC length, followed by that many bytes, then a read-data length and its
			// bytes, then a TID length and its bytes.
			InputEventArgs eargs;
			List<byte> PCbyte = new List<byte>();
			List<byte> EPCbyte = new List<byte>();
			List<byte> Readbyte = new List<byte>();
			List<byte> TIDbyte = new List<byte>();
			int PCbyteLength = 0;
			int ReadbyteLength = 0;
			int TIDbyteLength = 0;

			int i = 0;

			// オブジェクト生成
			eargs = new InputEventArgs(respcmd);

			//送信したコマンドの種類を比較
			if (this.m_Waiter.SendCmd == RFID_SendCommand.UHFInventoryReadCmd)
			{
				eargs.SendCommand = RFID_SendCommand.UHFInventoryReadCmd;
			}
			else
			{
				eargs.SendCommand = RFID_SendCommand.UHFInventoryRead;
			}

			if (respcmd.Length < 9)
			{
				Raise_event_Other(respcmd);
				return;
			}

			byte[] rssiBytes = new byte[2];
			//ビッグエンディアンへ変換
			rssiBytes[0] = respcmd[6];
			rssiBytes[1] = respcmd[5];
			eargs.RSSI = BitConverter.ToInt16(rssiBytes, 0);

			//PC+EPC、Read、TIDの長さを取得
			PCbyteLength = respcmd[8];
			// Each length byte is bounds-checked before it is read, and the last check covers the
			// TID data; any short frame goes out as Other. With PC+EPC 14, read 4 and TID 12, the
			// read length sits at 23, the TID length at 28, and at least 41 bytes are needed.
			if (respcmd.Length <= 9 + PCbyteLength)
			{
				Raise_event_Other(respcmd);
				return;
			}
			ReadbyteLength = respcmd[9 + PCbyteLength];
			if (respcmd.Length <= 9 + PCbyteLength + 1 + ReadbyteLength)
			{
				Raise_event_Other(respcmd);
				return;
			}
			TIDbyteLength = respcmd[9 + PCbyteLength + 1 + ReadbyteLength];
			if (respcmd.Length < 9 + PCbyteLength + 1 + ReadbyteLength + 1 + TIDbyteLength)
			{
				Raise_event_Other(respcmd);
				return;
			}

			//データ部からPCデータを抽出
			for (i = 0; i < 2; i++)
			{
				// The first two PC+EPC bytes are the PC; if fewer than two are present, those that
				// exist are taken.
				if (PCbyteLength > i)
				{
					PCbyte.Add(respcmd[9 + i]);
				}
			}

			//データ部からEPCデータを抽出
			for (i = 2; i < PCbyteLength; i++)
			{
				// The EPC is the remaining PC+EPC bytes, starting at index 11.
				EPCbyte.Add(respcmd[9 + i]);
			}

			//データ部からReadデータを抽出
			for (i = 0; i < ReadbyteLength; i++)
			{
				Readbyte.Add(respcmd[9 + PCbyteLength + 1 + i]);
			}

			//データ部からTIDデータを抽出
			for (i = 0; i < TIDbyteLength; i++)
			{
				TIDbyte.Add(respcmd[9 + PCbyteLength + 1 + ReadbyteLength + 1 + i]);
			}

			// Fields whose length is zero are left unset on the event args.
			if (PCbyteLength != 0)
			{
				eargs.PC = PCbyte.ToArray();
				eargs.EPC = EPCbyte.ToArray();
			}

			if (ReadbyteLength != 0)
			{
				eargs.MemBankData = Readbyte.ToArray();
			}

			if (TIDbyteLength != 0)
			{
				eargs.TID = TIDbyte.ToArray();
			}

			this.ResponseRFID(this, eargs);

			//新たなデータ受信からタイマーをリセットしスタートさせる。
			lock (m_chkWaitTimerUHFInvRd)
			{
				// Restarting the read timer keeps UHF_InventoryReadCmd waiting while reports keep
				// arriving.
				m_chkWaitTimerUHFInvRd.ChkWait(chkWaitTimer.TimerType.Start, 200);
			}
		}

		/// <summary>UHFRead時のイベント発行</summary>
		/// <param name="respcmd">受信したデータ</param>
		private void Raise_event_UHFRead(byte[] respcmd)
		{
			List<byte> data = new List<byte>();
			int i = 0;

			InputEventArgs eargs;

			// オブジェクト生成
			eargs = new InputEventArgs(respcmd);

			//送信したコマンドの種類を比較
			if (this.m_Waiter.SendCmd == RFID_SendCommand.UHFRead)
			{
				eargs.SendCommand = RFID_SendCommand.UHFRead;

				data.Clear();
				// Read data starts at index 6, after the detail kind and byte 5, and is the length
				// byte minus 2 bytes long; a length of 6 copies indices 6-9, two words.
				for (i = 0; i < Convert.ToInt32(respcmd[3]) - 2; i++)
				{
					data.Add(respcmd[6 + i]);
				}

				eargs.MemBankData = data.ToArray();
				this.ResponseRFID(this, eargs);

				this.m_Waiter.RecvCmd = UTRCmdKind.ACK;
				this.m_Waiter.ExitTimer = true;
			}
			else
			{
				eargs.SendCommand = RFID_SendCommand.Other;
				this.ResponseRFID(this, eargs);
			}

		}

		/// <summary>UHFThroughCmd時のイベント発行</summary>
		/// <param name="respcmd">受信したデータ</param>
		private void Raise_event_UHFThroughCmd(byte[] respcmd)
		{
			List<byte> data = new List<byte>();
			int i = 0;

			InputEventArgs eargs;

			// オブジェクト生成
			eargs = new InputEventArgs(respcmd);

			//送信したコマンドの種類を比較
			if (this.m_Waiter.SendCmd == RFID_SendCommand.UHFThroughCmd)
			{
				eargs.SendCommand = RFID_SendCommand.UHFThroughCmd;

				data.Clear();
				// Through-command reply data starts at index 8 and is the length byte minus 4
				// bytes long; a length of 10 copies indices 8-13.
				for (i = 0; i < Convert.ToInt32(respcmd[3]) - 4; i++)
				{
					data.Add(respcmd[8 + i]);
				}

				eargs.BinaryData = data.ToArray();
				this.ResponseRFID(this, eargs);

				this.m_Waiter.RecvCmd = UTRCmdKind.ACK;
				this.m_Waiter.ExitTimer = true;
			}
			else
			{
				eargs.SendCommand = RFID_SendCommand.Other;
				this.ResponseRFID(this, eargs);
			}

		}

		/// <summary>UHF_GetHandle時のイベント発行</summary>
		/// <param name="respcmd">受信したデータ</param>
		private void Raise_event_UHF_GetHandle(byte[] respcmd)
		{
			List<byte> data = new List<byte>();
			int i = 0;

			InputEventArgs eargs;

			// オブジェクト生成
			eargs = new InputEventArgs(respcmd);

			//送信したコマンドの種類を比較
			if (this.m_Waiter.SendCmd == RFID_SendCommand.UHFGetHandle)
			{

				eargs.SendCommand = RFID_SendCommand.UHFGetHandle;

				data.Clear();
				// Handle bytes start at index 5, the length byte minus 1 of them; a length of 3
				// copies indices 5 and 6.
				for (i = 0; i < Convert.ToInt32(respcmd[3]) - 1; i++)
				{
					data.Add(respcmd[5 + i]);
				}

				eargs.BinaryData = data.ToArray();
				this.ResponseRFID(this, eargs);

				this.m_Waiter.RecvCmd = UTRCmdKind.ACK;
				this.m_Waiter.ExitTimer = true;
			}
			else
			{
				eargs.SendCommand = RFID_SendCommand.Other;
				this.ResponseRFID(this, eargs);
			}

		}


		// NACK時
		private void Raise_event_NACK(byte[] respcmd)
		{
			InputEventArgs eargs;
			eargs = new InputEventArgs(respcmd);
			eargs.SendCommand = RFID_SendCommand.NACK;
			// The message text is built while m_Waiter.SendCmd still names the failed command,
			// which GetNACKMessage depends on.
			eargs.TextData = GetNACKMessage(respcmd);

			// m_ResponseRFID can suppress the event, but the wait is released in either case.
			if (m_ResponseRFID == true)
			{
				ResponseRFID(this, eargs);
			}

			// A NACK releases the wait whatever command was pending, and the waiting method then
			// returns NACK.
			m_Waiter.RecvCmd = UTRCmdKind.NACK;
			m_Waiter.ExitTimer = true;
		}

		// Other(イベントトリガに定義してないコマンドが来た時)
		private void Raise_event_Other(byte[] respcmd)
		{
			InputEventArgs eargs;

			// オブジェクト生成
			eargs = new InputEventArgs(respcmd);
			// m_Waiter is left untouched, so a waiting call continues until its own reply or its
			// timeout.
			eargs.SendCommand = RFID_SendCommand.Other;

			ResponseRFID(this, eargs);

		}

		// 正規受信（データコピー）
		private void Raise_event_InputDataCopy(byte[] respcmd, RFID_SendCommand sendcmd)
		{
			int i;
			InputEventArgs eargs;

			// オブジェクト生成
			eargs = new InputEventArgs(respcmd);

			// A frame for a getter that is not pending is reported as Other and the stored lists
			// are not changed.
			if (this.m_Waiter.SendCmd == sendcmd)
			{
				eargs.SendCommand = sendcmd;

				if (sendcmd == RFID_SendCommand.UHFGetInventoryParam)
				{
					// The whole reply frame, header included, is copied, which is why the getters'
					// offsets are frame indices.
					this.m_GetInventoryParamRes.Clear();
					for (i = 0; i < respcmd.Length; i++)
					{
						this.m_GetInventoryParamRes.Add(respcmd[i]);
					}
				}
				else if (sendcmd == RFID_SendCommand.UHFGetSelectParam)
				{
					this.m_GetSelectParamRes.Clear();
					for (i = 0; i < respcmd.Length; i++)
					{
						this.m_GetSelectParamRes.Add(respcmd[i]);
					}
				}
				else if (sendcmd == RFID_SendCommand.UHFGetExpandSelectParam)
				{
					this.m_GetExpandSelectParamRes.Clear();
					for (i = 0; i < respcmd.Length; i++)
					{
						this.m_GetExpandSelectParamRes.Add(respcmd[i]);
					}
				}
				else if (sendcmd == RFID_SendCommand.UHFGetAntennaParam)
				{
					this.m_AntennaParamRes.Clear();
					for (i = 0; i < respcmd.Length; i++)
					{
						this.m_AntennaParamRes.Add(respcmd[i]);
					}
				}
				else if (sendcmd == RFID_SendCommand.UHFGetTxPowerParam)
				{
					this.m_TxPowerParamRes.Clear();
					for (i = 0; i < respcmd.Length; i++)
					{
						this.m_TxPowerParamRes.Add(respcmd[i]);
					}
				}
				else if (sendcmd == RFID_SendCommand.UHFGetFrequencyParam)
				{
					this.m_FrequencyParamRes.Clear();
					for (i = 0; i < respcmd.Length; i++)
					{
						this.m_FrequencyParamRes.Add(respcmd[i]);
					}
				}
				else if (sendcmd == RFID_SendCommand.UHFGetRFTAGComParam)
				{
					this.m_RFTAGComParamRes.Clear();
					for (i = 0; i < respcmd.Length; i++)
					{
						this.m_RFTAGComParamRes.Add(respcmd[i]);
					}
				}
				else if (sendcmd == RFID_SendCommand.UHFGetEPCParam)
				{
					this.m_EPCParamRes.Clear();
					for (i = 0; i < respcmd.Length; i++)
					{
						this.m_EPCParamRes.Add(respcmd[i]);
					}
				}

				// The copy is made before the release, so the getter reads this reply's bytes once
				// its SendCommand returns.
				this.ResponseRFID(this, eargs);

				this.m_Waiter.RecvCmd = UTRCmdKind.ACK;
				this.m_Waiter.ExitTimer = true;
			}
			else
			{
				eargs.SendCommand = RFID_SendCommand.Other;
				this.ResponseRFID(this, eargs);
			}
		}

		/// <summary>ROMバージョン受信のイベント発行</summary>
		/// <param name="respcmd">受信したデータ</param>
		private void Raise_event_GetROMVersion(byte[] respcmd)
		{
			InputEventArgs eargs;

			// オブジェクト生成
			eargs = new InputEventArgs(respcmd);

			if (this.m_Waiter.SendCmd == RFID_SendCommand.GetROMVersion)
			{
				eargs.SendCommand = RFID_SendCommand.GetROMVersion;

				// Nine version bytes from index 5 are converted to text and formatted as the first
				// character, a dot, the next two, a space and the rest, so "123ABCDEF" becomes
				// "1.23 ABCDEF".
				byte[] versionBuff = new byte[9];
				string byteString = "";
				// A frame shorter than 14 bytes makes Array.Copy throw.
				Array.Copy(respcmd, 5, versionBuff, 0, 9);
				byteString = functionGroup.ByteArrayToSJISString(versionBuff, 0, versionBuff.Length);
				eargs.TextData = byteString.Substring(0, 1) + "." + byteString.Substring(1, 2) + " " + byteString.Substring(3);
				eargs.BinaryData = versionBuff;
				// The formatted text is kept in m_ROMVersion, where GetProductSeries reads it.
				this.m_ROMVersion = eargs.TextData;

				if (m_ResponseRFID == true)
				{
					this.ResponseRFID(this, eargs);
				}

				this.m_Waiter.RecvCmd = UTRCmdKind.ACK;
				this.m_Waiter.ExitTimer = true;

			}
			else
			{
				eargs.SendCommand = RFID_SendCommand.Other;
				if (m_ResponseRFID == true)
				{
					this.ResponseRFID(this, eargs);
				}
			}
		}

		/// <summary>ＣＨＩＰバージョン受信のイベント発行</summary>
		/// <param name="respcmd">受信したデータ</param>
		private void Raise_event_GetCHIPVersion(byte[] respcmd)
		{
			InputEventArgs eargs;

			// オブジェクト生成
			eargs = new InputEventArgs(respcmd);

			if (this.m_Waiter.SendCmd == RFID_SendCommand.GetCHIPVersion)
			{
				eargs.SendCommand = RFID_SendCommand.GetCHIPVersion;

				byte[] versionBuff;
				string byteString = "";
				// Byte 5 selects the form: nonzero means a 10-byte serial number from index 6,
				// zero a 9-byte version from index 6.
				if (respcmd[5] != 0)
				{//シリアルナンバー取得時の処理
					versionBuff = new byte[10];
					Array.Copy(respcmd, 6, versionBuff, 0, 10);
				}
				else
				{
					versionBuff = new byte[9];
					Array.Copy(respcmd, 6, versionBuff, 0, 9);
				}

				byteString = functionGroup.ByteArrayToSJISString(versionBuff, 0, versionBuff.Length);
				if (respcmd[5] != 0)
				{//シリアルナンバー取得時の処理
					// The serial number is used as its ten characters.
					eargs.TextData = byteString.Substring(0, 10);
				}
				else
				{
					// The version text is the first character, a dot, the next three, a space and
					// the last five, so "123456789" becomes "1.234 56789".
					eargs.TextData = byteString.Substring(0, 1) + "." + byteString.Substring(1, 3) + " " + byteString.Substring(4, 5);
				}

				eargs.BinaryData = versionBuff;
				this.m_CHIPVersion = eargs.TextData;

				if (m_ResponseRFID == true)
				{
					this.ResponseRFID(this, eargs);
				}

				this.m_Waiter.RecvCmd = UTRCmdKind.ACK;
				this.m_Waiter.ExitTimer = true;
			}
			else
			{

				eargs.SendCommand = RFID_SendCommand.Other;
				if (m_ResponseRFID == true)
				{
					this.ResponseRFID(this, eargs);
				}

			}
		}

		/// <summary>
		/// 出力信号動作設定
		/// </summary>
		/// <param name="isOn">送信信号のオン（true）、送信信号のオフ（false）を指定します。</param>
		/// <returns>0：正常　0以外：エラー</returns>
		public int SetTransmitSignal(bool isOn)
		{
			// Maps the bool to the enum overload.
			RFID_TransmitSignal signal = isOn ? RFID_TransmitSignal.On : RFID_TransmitSignal.Off;
			return SetTransmitSignal(signal);
		}

		/// <summary>
		/// 出力信号動作設定
		/// </summary>
		/// <param name="signal">送信信号のオン（RFID_TransmitSignal.On）、送信信号のオフ（RFID_TransmitSignal.Off）を指定します。</param>
		/// <returns>0：正常　0以外：エラー</returns>
		public int SetTransmitSignal(RFID_TransmitSignal signal)
		{
			if ((m_RWIF == UTR_RWInterface.Serial && IsOpen == false) || (m_RWIF == UTR_RWInterface.LAN && Connected == false))
			{
				return -1;
			}
			try
			{
				List<Byte> parm = new List<byte>();
				// The payload is the detail kind and the signal value; Raise_normal matches the
				// reply under SetTransmitSignal.
				parm.Add((byte)UTRDetailCmdKind.SetTransmitSignal);
				parm.Add((byte)signal);
				Byte[] cmd = ConstructCmd(UTRCmdKind.SetParameter, parm.ToArray());
				return (int)SendCommand(RFID_SendCommand.SetTransmitSignal, cmd);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>ReadFLASH時のイベント発行</summary>
		/// <param name="respcmd">受信したデータ</param>
		private void Raise_event_ReadFLASH(byte[] respcmd)
		{
			InputEventArgs eargs;

			// オブジェクト生成
			eargs = new InputEventArgs(respcmd);

			if (this.m_Waiter.SendCmd == RFID_SendCommand.ReadFLASH)
			{
				eargs.SendCommand = RFID_SendCommand.ReadFLASH;

				// The byte at index 5 is stored before the release, so ReadFLASH can return it.
				m_FLASHByte = respcmd[5];
				if (m_ResponseRFID == true)
				{
					this.ResponseRFID(this, eargs);
				}

				this.m_Waiter.RecvCmd = UTRCmdKind.ACK;
				this.m_Waiter.ExitTimer = true;
			}
			else
			{
				eargs.SendCommand = RFID_SendCommand.Other;
				if (m_ResponseRFID == true)
				{
					this.ResponseRFID(this, eargs);
				}
			}
		}

		/// <summary>WriteFLASH時のイベント発行</summary>
		/// <param name="respcmd">受信したデータ</param>
		private void Raise_event_WriteFLASH(byte[] respcmd)
		{
			InputEventArgs eargs;

			// オブジェクト生成
			eargs = new InputEventArgs(respcmd);

			// Nothing is decoded from a WriteFLASH reply; it only raises the event and releases
			// the wait.
			if (this.m_Waiter.SendCmd == RFID_SendCommand.WriteFLASH)
			{
				eargs.SendCommand = RFID_SendCommand.WriteFLASH;

				if (m_ResponseRFID == true)
				{
					this.ResponseRFID(this, eargs);
				}

				this.m_Waiter.RecvCmd = UTRCmdKind.ACK;
				this.m_Waiter.ExitTimer = true;
			}
			else
			{
				eargs.SendCommand = RFID_SendCommand.Other;
				if (m_ResponseRFID == true)
				{
					this.ResponseRFID(this, eargs);
				}
			}
		}

		/// <summary>NACK受信時のメッセージを作成</summary>
		/// <param name="NACKResponse">NACK受信時のデータ</param>
		private string GetNACKMessage(byte[] NACKResponse)
		{
			// Chooses the message table from the pending command: tag-access commands use one set
			// of offsets and all other commands another. Any layout it does not recognise yields
			// the fixed unknown-response text, and an empty result falls back to that text too.
			string message = "";
			byte classificationByte = 0x00, responseCode = 0x00, tagErrorType = 0x00, result = 0x00;

			if (this.m_Waiter.SendCmd == RFID_SendCommand.UHFSelect
				|| this.m_Waiter.SendCmd == RFID_SendCommand.UHFInventoryCmd
				|| this.m_Waiter.SendCmd == RFID_SendCommand.UHFInventoryReadCmd
				|| this.m_Waiter.SendCmd == RFID_SendCommand.UHFRead
				|| this.m_Waiter.SendCmd == RFID_SendCommand.UHFWrite
				|| this.m_Waiter.SendCmd == RFID_SendCommand.UHFBlockWrite
				|| this.m_Waiter.SendCmd == RFID_SendCommand.UHFBlockErase
				|| this.m_Waiter.SendCmd == RFID_SendCommand.UHFBlockWrite2
				|| this.m_Waiter.SendCmd == RFID_SendCommand.UHFEncode
				|| this.m_Waiter.SendCmd == RFID_SendCommand.UHFSetAntennaParam
				|| this.m_Waiter.SendCmd == RFID_SendCommand.UHFLock
				|| this.m_Waiter.SendCmd == RFID_SendCommand.UHFKill)
			{

				// 0D 00 31 05 0A 0A TT RR 1F 2C 
				classificationByte = NACKResponse[3];

				// Tag-access replies are decoded only when byte 3 is 0x0A; byte 5 is then the
				// error type and byte 6 the response code.
				switch (classificationByte)
				{
					case 0x0A:	// リーダライタ内部内で発生したエラー
						tagErrorType = NACKResponse[5];
						responseCode = NACKResponse[6];
						break;
					default:
						return "不明なNACK応答です。";
				}

				// An error type of 0x0A, or for UHF_BlockWrite2 a byte 7 of 0x0A, selects the tag
				// response-code table; otherwise the error type itself picks the message.
				if (tagErrorType == 0x0A || (m_Waiter.SendCmd == RFID_SendCommand.UHFBlockWrite2 && NACKResponse[7] == 0x0A)) // 内部への送信でエラー
				{
					// Runs once, except for UHF_BlockWrite2, which makes a second pass when byte 7
					// is 0x0A; its passes are tagged (前回) and (今回), and both use the same response
					// code.
					for (byte i = 0; ; i++)
					{
						switch (responseCode)
						{
							case 0x01:
								message = message + "RFタグとの交信エラー(サポートされていません)";
								break;
							case 0x02:
								message = message + "RFタグとの交信エラー(権限が不十分)";
								break;
							case 0x03:
								message = message + "RFタグとの交信エラー(メモリオーバーラン)";
								break;
							case 0x04:
								message = message + "RFタグとの交信エラー(メモリロック)";
								break;
							case 0x05:
								message = message + "RFタグとの交信エラー(暗号違反)";
								break;
							case 0x06:
								message = message + "RFタグとの交信エラー(コマンドはカプセル化されません)";
								break;
							case 0x07:
								message = message + "RFタグとの交信エラー(レスポンスバッファオーバーフロー)";
								break;
							case 0x08:
								message = message + "RFタグとの交信エラー(セキュリティアウト)";
								break;
							case 0x0B:
								message = message + "RFタグとの交信エラー(不十分な電力)";
								break;
							case 0x0F:
								message = message + "RFタグとの交信エラー(非特定のエラー)";
								break;
							case 0x20:
								message = message + "RFタグとの交信エラー(Writeに失敗)";
								break;
							case 0x22:
								message = message + "RFタグとの交信エラー(Killに失敗)";
								break;
							case 0x23:
								message = message + "RFタグとの交信エラー(Lockに失敗)";
								break;
							case 0x80:
								message = message + "RFタグとの交信エラー(検出されない)";
								break;
							case 0x81:
								message = message + "RFタグとの交信エラー(ハンドル取得失敗)";
								break;
							case 0x82:
								message = message + "RFタグとの交信エラー(Access パスワードエラー)";
								break;
							case 0x90:
								message = message + "RFタグとの交信エラー(CRCエラー)";
								break;
							default:
								message = message + "RFタグとの交信エラー(処理失敗)";
								break;
						}
						if (m_Waiter.SendCmd == RFID_SendCommand.UHFBlockWrite2)
						{
							if (i == 0)
							{
								message = message + "(前回)";
							}
							else
							{
								message = message + "(今回)";
							}
						}
						if (i >= 1 || m_Waiter.SendCmd != RFID_SendCommand.UHFBlockWrite2)
						{
							break;
						}
						if (NACKResponse[7] != 0x0A)
						{
							break;
						}
					}
				}
				else // 外部からの受信でエラー
				{
					// For UHF_BlockWrite2 this loop makes two passes, tagged (前回) and (今回), both
					// from the same error type; other commands make one pass.
					for (byte i = 0; ; i++)
					{
						switch (tagErrorType)
						{
							case 0x01:
								message = message + "RFから受信したタグのCRCが一致しません。";
								break;
							case 0x02://2,3,4
							case 0x03:
							case 0x04:
							case 0x0A:
								message = message + "RFタグとの交信に失敗しました。";
								break;
							case 0x07:
								message = message + "コマンド実行中にリーダライタ内部でエラーが発生。";
								break;
							case 0x60:
								message = message + "キャリアセンス時、タイムアウトエラー";
								break;
							case 0x68:
								message = message + "アンテナ接続異常";
								break;
							case 0x42:
								message = message + "上位機器から送信されたコマンドのチェックサム値が不正です。";
								break;
							case 0x44:
								message = message + "上位機器から送信されたコマンドのフォーマットが不正です。";
								break;
							default:
								message = message + "不明なNACK応答です。";
								break;
						}
						if (m_Waiter.SendCmd == RFID_SendCommand.UHFBlockWrite2)
						{
							if (i == 0)
							{
								message = message + "(前回)";
							}
							else
							{
								message = message + "(今回)";
							}
						}
						if (i >= 1)
						{
							break;
						}
						if (m_Waiter.SendCmd != RFID_SendCommand.UHFBlockWrite2)
						{
							break;
						}
					}
				}
			}
			else
			{
				// 0D 00 31 02 01 15 2C 
				classificationByte = NACKResponse[3];

				// For other commands byte 3 again selects the table: 0x0A reads a single result
				// code, and 0x02 reads a response code and an error type.
				switch (classificationByte)
				{
					case 0x0A:	// リーダライタ内部で発生したエラー
								// UHF固有

						if(m_Waiter.SendCmd == RFID_SendCommand.UHFSetTxPowerParam 
                        || m_Waiter.SendCmd == RFID_SendCommand.UHFGetTxPowerParam 
                        || m_Waiter.SendCmd == RFID_SendCommand.UHFSetRFTAGComParam 
                        || m_Waiter.SendCmd == RFID_SendCommand.UHFGetRFTAGComParam 
                        || m_Waiter.SendCmd == RFID_SendCommand.UHFSetFrequencyParam 
                        || m_Waiter.SendCmd == RFID_SendCommand.UHFGetFrequencyParam 
                        || m_Waiter.SendCmd == RFID_SendCommand.UHFSetEPCParam 
                        || m_Waiter.SendCmd == RFID_SendCommand.UHFGetEPCParam
			            || m_Waiter.SendCmd == RFID_SendCommand.UHFSetInventoryParam 
                        || m_Waiter.SendCmd == RFID_SendCommand.UHFGetInventoryParam 
                        || m_Waiter.SendCmd == RFID_SendCommand.UHFSetSelectParam 
                        || m_Waiter.SendCmd == RFID_SendCommand.UHFGetSelectParam 
                        || m_Waiter.SendCmd == RFID_SendCommand.UHFSetAccessPassword 
                        || m_Waiter.SendCmd == RFID_SendCommand.UHFCheckAntenna
						|| m_Waiter.SendCmd == RFID_SendCommand.UHFSetExpandSelectParam
						|| m_Waiter.SendCmd == RFID_SendCommand.UHFGetExpandSelectParam)
						{
							// The UHF parameter, select, password and antenna commands carry the
							// result at index 5, one byte later than the other commands, which use
							// index 4.
							result = NACKResponse[5];
						}
						else
						{
							result = NACKResponse[4];
						}

						switch (result)

						{
							case 0x07:
								message = message + "コマンド実行中にリーダライタ内部でエラーが発生。";
								break;
							case 0x42:
								message = message + "上位機器から送信されたコマンドのチェックサム値が不正です。";
								break;
							case 0x44:
								message = message + "上位機器から送信されたコマンドのフォーマットが不正です。";
								break;
							default:
								message = message + "不明なNACK応答です。";
								break;
						}



						break;
					case 0x02:	// シリアル通信(UART)・USB通信で発生するエラー
						responseCode = NACKResponse[4];
						tagErrorType = NACKResponse[5];

						// Only response code 0x05 has a table; any other code returns the
						// unknown-response text at once.
						if (responseCode == 0x05)
						{
							switch (tagErrorType)
							{
								case 0x01:
									message = message + "サポートされないコマンドです。または要求コードが識別されません。";
									break;
								case 0x02:
									message = message + "コマンドが認識されません。形式エラーが発生しました。";
									break;
								case 0x03:
									message = message + "コマンドオプションがサポートされていません。";
									break;
								case 0x0F:
									message = message + "原因不明のエラー、またはサポートされていないエラーコードです。";
									break;
								default:
									message = message + "不明なNACK応答です。";
									break;
							}
						}
						else
						{
							return "不明なNACK応答です。";
						}

						break;
					default:
						return "不明なNACK応答です。";
				}
			}

			if (message != "")
			{
				return message;
			}
			else
			{
				return "不明なNACK応答です。";
			}

		}
			#endregion



		}
}
