/*
 * Builds UTR response frames directly on System.IO.Ports.SerialPort, reading the port in its
 * DataReceived handler and passing on through RespCmd each frame that passes the CR, ETX and
 * checksum tests. Open builds the COM name, fixes 8 data bits, one stop bit and no parity, opens
 * the port and empties both buffers. Open, Close, SendCommand and the buffer-clear methods catch
 * exceptions from the port calls they make and return false. Incoming bytes go through an
 * STX-driven state machine that shares m_readdata, m_DataLength and m_isSTXReading with
 * LocalParseReceivedData, which rescans a rejected frame for a later STX.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace UTRSDKV1PC._internal
{
    /// <summary>
    /// UTRシリアル通信クラス
    /// </summary>
    internal class commUTRSerial2 : IDisposable
    {

        #region イベント
        /// <summary>
        ///  コマンド応答イベントハンドラ
        /// </summary>
        public delegate void RespCmdEventHandler(object sender, RespCmdEventArgs e);

        /// <summary>
        ///  コマンド応答処理
        /// </summary>
        public event RespCmdEventHandler RespCmd;

        #endregion

        #region プロパティ

        /// <summary>
        /// ポートの状態
        /// </summary>
        /// <returns>
        /// True : オープン状態
        /// False: クローズ状態
        /// </returns>
        public bool IsOpen
        {
            get
            {
                // This reads the SerialPort state directly; the members below that check for null
                // cover the reference that Dispose drops.
                return mobj_SerialPort.IsOpen;
            }
        }

        /// <summary>
        /// 受信バッファサイズ
        /// </summary>
        public int InputBufferSize
        {
            get
            {
                // These map to SerialPort's driver buffer sizes, which SerialPort only lets you
                // change while the port is closed.
                return mobj_SerialPort.ReadBufferSize;
            }
            set
            {
                mobj_SerialPort.ReadBufferSize = value;
            }
        }

        /// <summary>
        /// 送信バッファサイズ
        /// </summary>
        public int OutputBufferSize
        {
            get
            {
                return mobj_SerialPort.WriteBufferSize;
            }
            set
            {
                mobj_SerialPort.WriteBufferSize = value;
            }
        }

        /// <summary>
        /// 受信バッファ内のバイト数
        /// </summary>
        public int BytesToRead
        {
            get
            {
                try
                {
                    // SerialPort throws when the port is not open; that case returns -1, so a
                    // negative result means the count could not be read.
                    return mobj_SerialPort.BytesToRead;
                }
                catch
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// 送信バッファ内のバイト数
        /// </summary>
        public int BytesToWrite
        {
            get
            {
                try
                {
                    // Uses the same -1 convention as BytesToRead.
                    return mobj_SerialPort.BytesToWrite;
                }
                catch
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// 読込時のタイムアウト値
        /// </summary>
        public uint ReadTimeout
        {
            get
            {
                // SerialPort keeps timeouts as an int, with -1 (SerialPort.InfiniteTimeout)
                // meaning no timeout; the unchecked cast shows -1 as uint.MaxValue, 4294967295.
                return unchecked((uint)mobj_SerialPort.ReadTimeout);
            }
            set
            {
                // For example, assigning uint.MaxValue stores -1, an infinite timeout, while any
                // other value above int.MaxValue wraps to a negative int that SerialPort rejects
                // with an exception.
                mobj_SerialPort.ReadTimeout = unchecked((int)value);
            }
        }

        /// <summary>
        /// 書込時のタイムアウト値
        /// </summary>
        public uint WriteTimeout
        {
            get
            {
                return unchecked((uint)mobj_SerialPort.WriteTimeout);
            }
            set
            {
                // The same unchecked mapping as ReadTimeout, so uint.MaxValue means no write
                // timeout.
                mobj_SerialPort.WriteTimeout = unchecked((int)value);
            }
        }

        /// <summary>
        /// UTRへ送信したコマンド
        /// </summary>
        public byte[] BeforeSendCmdBinary
        {
            get
            {
                // The last array given to SendCommand, stored by reference before any check, so it
                // is set even when the write fails or is refused.
                return p_BeforeSendCmdBinary;
            }
        }

        /// <summary>
        /// UTRから受信した応答
        /// </summary>
        public byte[] BeforeRespCmdBinary
        {
            get
            {
                // A copy of the last accepted frame; it stays null until one arrives.
                return p_BeforeRespCmdBinary;
            }
        }

        /// <summary>
        /// フロー制御
        /// </summary>
        public RFID_FlowControl FlowControl
        {
            get
            {
                if (mobj_SerialPort == null) { return RFID_FlowControl.NONE; }
                // Only RequestToSend reads back as RTSCTS; any other Handshake setting, XOnXOff
                // included, reads back as NONE.
                if (mobj_SerialPort.Handshake == Handshake.RequestToSend) { return RFID_FlowControl.RTSCTS; }

                return RFID_FlowControl.NONE;
            }
            set
            {
                if (mobj_SerialPort == null) { return; }
                // Any value other than RTSCTS turns hardware handshaking off.
                if (value == RFID_FlowControl.RTSCTS)
                {
                    mobj_SerialPort.Handshake = Handshake.RequestToSend;
                }
                else
                {
                    mobj_SerialPort.Handshake = Handshake.None;
                }
            }
        }
        #endregion

        #region 内部変数(送受信)
        //コマンド送信バイナリ
        private byte[] p_BeforeSendCmdBinary = null;
        //コマンド受信バイナリ
        private byte[] p_BeforeRespCmdBinary = null;

        /// <summary>
        /// Bytes of the frame being collected, always starting with STX; the receive handler and
        /// LocalParseReceivedData both change it.
        /// </summary>
        private List<Byte> m_readdata = new List<Byte>();
        /// <summary>
        /// Set from the frame's fourth byte; a frame is complete at m_DataLength +
        /// staticValue.UTRCmdMinLength bytes.
        /// </summary>
        private int m_DataLength;
        /// <summary>
        /// False while hunting for STX, when every other byte is discarded; true while a frame is
        /// being appended.
        /// </summary>
        private bool m_isSTXReading;
        /// <summary>
        /// Time of the previous DataReceived event, seeded at construction, used for the 2000 ms
        /// staleness check.
        /// </summary>
        private DateTime m_BeforeRespCmdTime = DateTime.Now;
        #endregion

        /// <summary>
        /// Dispose(true) sets this to null; SendCommand and FlowControl check for that.
        /// </summary>
        private System.IO.Ports.SerialPort mobj_SerialPort;
        private bool disposed;

        /// <summary>
        ///コンストラクタ
        /// </summary>
        public commUTRSerial2()
        {
            //SerialPort生成
            this.mobj_SerialPort = new SerialPort();

            //受信イベントにハンドラーを追加する
            this.mobj_SerialPort.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(this.mobj_SerialPort_DataReceived);
            // The DataReceived handler is attached once here; Open and Close leave it in place.
            this.disposed = false;
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~commUTRSerial2()
        {
            // The finalizer passes false, so the SerialPort object is not touched from the
            // finalizer thread.
            Dispose(false);
        }

        /// <summary>
        ///ディスポーザル
        /// </summary>
        public void Dispose()
        {
            // ガーベジコレクションを抑制
            Dispose(true);
            // The port has already been closed and disposed, so finalization is no longer needed.
            GC.SuppressFinalize(this);
        }


        private void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls no-ops and tells the DataReceived handler to
            // stop parsing.
            if (!this.disposed)
            {
                // シリアルポート
                if (disposing == true && this.mobj_SerialPort != null)
                {
                    // The port is closed before it is disposed, and the reference is dropped so
                    // that later calls see null.
                    this.mobj_SerialPort.Close();
                    this.mobj_SerialPort.Dispose();
                    this.mobj_SerialPort = null;
                }
                // Set on both the Dispose and the finalizer path.
                this.disposed = true;
            }
        }

        #region communication method
        /// <summary>
        /// 受信バッファクリア
        /// </summary>
        /// <returns>
        /// True         : 正常終了
        /// False        : クローズ状態
        /// </returns>
        public bool ClearInputBuffer()
        {
            // The open check comes before the try, so a closed port returns false without calling
            // DiscardInBuffer.
            if (this.IsOpen == false)
            {
                return false;
            }

            //例外が発生したら正常終了したか分からないので例外処理にてFalseを返して、正常終了の場合最下行のTrueを返す。
            try
            {
                this.mobj_SerialPort.DiscardInBuffer();
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 送信バッファクリア
        /// </summary>
        /// <returns>
        /// True         : 正常終了
        /// False        : クローズ状態
        /// </returns>
        public bool ClearOutputBuffer()
        {
            if (this.IsOpen == false)
            {
                return false;
            }

            try
            {
                // DiscardOutBuffer drops bytes not yet sent; a failure gives false, as on the
                // input side.
                this.mobj_SerialPort.DiscardOutBuffer();
            }
            catch 
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 指定されたCOMポートをオープン
        /// </summary>
        /// <param name="portNo">ポート番号</param>
        /// <param name="baudRate">ボーレート</param>
        /// <returns>
        /// True         : 正常終了
        /// False        : 既にオープン済み
        /// </returns>
        public bool Open(Int32 portNo, UInt32 baudRate)
        {
            try
            {
                // An already open port returns false and keeps its current settings; failures
                // caught below return false too.
                if (this.IsOpen == true)
                {
                    return false;
                }


                // portNo 3 gives "COM3". The number is not range-checked here, and a name
                // SerialPort cannot open ends in the catch and returns false.
                this.mobj_SerialPort.PortName = "COM" + Convert.ToString(portNo);
                // The unsigned baud rate is cast to int in the default unchecked context, so a
                // value above int.MaxValue turns negative, SerialPort rejects it, and Open returns
                // false.
                this.mobj_SerialPort.BaudRate = (Int32)baudRate;
                this.mobj_SerialPort.DataBits = 8;
                this.mobj_SerialPort.StopBits = StopBits.One;
                this.mobj_SerialPort.Parity = Parity.None;
                // All the framing properties are set before Open, so the port opens with them in
                // place.
                this.mobj_SerialPort.Open();

                // Both buffers are emptied right after opening so that bytes already waiting do
                // not reach the parser; the results of these calls are ignored.
                this.ClearInputBuffer();
                this.ClearOutputBuffer();

                return true;

            }
            catch (Exception)
            {
               
            }

            // Reached only when an exception was caught while setting up or opening the port.
            return false;

        }

        /// <summary>
        /// オープンされているCOMポートをクローズ
        /// </summary>
        /// <returns>
        /// True         : 正常終了
        /// False        : 既にクローズ済み
        /// </returns>
        public bool Close()
        {
            try
            {
                // False comes only from a caught exception, for example the null reference left by
                // Dispose.
                this.mobj_SerialPort.Close();
                return true;
            }
            catch (Exception)
            {
                
            }

            return false;
        }

        /// <summary>
        /// UTRにコマンドを送信
        /// </summary>
        /// <param name="cmdBinary">送信コマンド</param>
        /// <returns>
        /// True         : 正常終了
        /// False        : ポート未オープン or 引数不正
        /// </returns>
        public bool SendCommand(Byte[] cmdBinary)
        {
            try
            {
                //送信コマンド退避
                p_BeforeSendCmdBinary = cmdBinary;


                // After Dispose the port reference is null and the send is refused.
                if (this.mobj_SerialPort == null)
                {
                    return false;
                }

                if (this.IsOpen == false)
                {
                    return false;
                }

                // A null cmdBinary throws on its Length, and a write timeout or an error from the
                // port throws too; the catch turns each of these into false.
                this.mobj_SerialPort.Write(cmdBinary, 0, cmdBinary.Length);

                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }
        #endregion

        #region event handle process
        /// <summary>
        /// 受信イベント
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">受信データ</param>
        private void mobj_SerialPort_DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            // Events that arrive after Dispose or finalization are ignored.
            if (disposed)
            {
                return;
            }

            //応答が２秒以上帰ってこなかったらリセット
            // A gap of more than 2000 ms since the previous event means a half-collected frame is
            // stale, so it is dropped.
            if ((DateTime.Now - m_BeforeRespCmdTime).TotalMilliseconds > 2000)
            {
                m_readdata.Clear();
                m_isSTXReading = false;
            }

            // Refreshed on every event, so even a chunk of stray bytes keeps a partial frame from
            // expiring.
            m_BeforeRespCmdTime = DateTime.Now;

            //シリアルポート変数
            SerialPort porttemp =(SerialPort) sender;

            //1バイトずつ取得する。
            Byte readdt = 0;

            //受信済みバイト数
            Int32 readcount = porttemp.BytesToRead;

            //受信したバイト数分実行する。
            for (Int32 i = 0; i < readcount; i++)
            {
                // Only the bytes counted when the event began are read, one ReadByte each; bytes
                // that arrive meanwhile stay buffered for the next DataReceived. SerialPort raises
                // this event on a thread of its own, so RespCmd subscribers run on that thread.
                readdt = Convert.ToByte(porttemp.ReadByte());

                // While hunting, any byte other than STX is dropped, and an STX starts a fresh
                // frame whatever m_readdata held.
                if (!m_isSTXReading)
                {
                    //STXが取得された場合
                    if (readdt == staticValue.STX)
                    {
                        //バッファのクリア
                        m_readdata.Clear();

                        //STXの取得
                        m_readdata.Add(readdt);

                        //STX取得フラグオン
                        m_isSTXReading = true;
                    }
                }
                else
                {
                    //１バイト追加
                    m_readdata.Add(readdt);

                    // The fourth byte is the length field. With a length byte of 3, for example,
                    // the frame is complete at 3 + UTRCmdMinLength bytes; then the last byte must
                    // be CR, the third from last ETX, and the second from last must equal
                    // CalcCheckSum over m_readdata with arguments 0 and Count - 3. A failed test
                    // leads to a rescan, and a frame that grows past its target is dropped.
                    if (m_readdata.Count == 4)
                    {
                        //データ長を取得する
                        m_DataLength = readdt;
                    }
                    else if (m_readdata.Count == m_DataLength + staticValue.UTRCmdMinLength)
                    {
                        //最後から１バイト目 <CR>
                        if (m_readdata[m_readdata.Count - 1] == staticValue.CR)
                        {
                            //３バイト目<ETX>
                            if (m_readdata[m_readdata.Count - 3] == staticValue.ETX)
                            {
                                //SUMチェック
                                byte calcsum = functionGroup.CalcCheckSum(m_readdata.ToArray(), 0, m_readdata.Count - 3);

                                //双方のSUMが同一の場合、所定バイト数取得が完了している。
                                if (m_readdata[m_readdata.Count - 2] == calcsum)
                                {
                                    //送信処理（イベント処理へ渡す。）
                                    RespCmdEventArgs rs = new RespCmdEventArgs();
                                    // Both the event argument and BeforeRespCmdBinary get separate
                                    // copies, so clearing m_readdata for the next frame leaves
                                    // them intact.
                                    rs.RespByteArray = m_readdata.ToArray();
                                    // RespCmd runs before BeforeRespCmdBinary is updated and
                                    // before the flag is cleared, so subscribers still see the
                                    // previous frame there.
                                    this.RespCmd(this, rs);

                                    //受信コマンド退避
                                    p_BeforeRespCmdBinary = m_readdata.ToArray();

                                    //フラグクリア
                                    m_isSTXReading = false;
                                }
                                else
                                {
                                    //まだ不足分が残っているので再解析を行う
                                    LocalParseReceivedData();
                                }
                            }
                            else
                            {
                                //まだ不足分が残っているので再解析を行う
                                LocalParseReceivedData();
                            }
                        }
                        else
                        {
                            //まだ不足分が残っているので再解析を行う
                            LocalParseReceivedData();
                        }

                    }
                    else if (m_readdata.Count > m_DataLength + staticValue.UTRCmdMinLength)
                    {
                        //受信フラグより大きいものが取得された場合古いので捨てる。
                        m_isSTXReading = false;
                    }
                }
            }
        }

        /// <summary>
        /// ヘッダーが取得された後に続く文字列の中に
        /// 再度ヘッダー取得文字列が含まれている場合は再解析処理を行う
        /// </summary>
        private void LocalParseReceivedData()
        {
            #region LOCAL VARIABLE DEFINE
            // Feeds the rejected frame, without its leading STX, back through the same state
            // machine so that an STX hidden among its bytes can start a new frame. It may call
            // itself, but each level starts from a list at least one byte shorter than the last.
            // Bytes the DataReceived loop has not read yet keep feeding whatever state is left
            // here.
            Int32 i = 0;
            Byte readdt = 0;
            //読み込んだ文字列で最優先で使用するリスト
            List<Byte> readbyteLIST = new List<byte>();
            #endregion

            //ヘッダー文字列になる前のデータは捨てる。
            for (i = 0; i < m_readdata.Count - 1; i++)
            {
                // Starting from index 1 drops the leading STX. For example, a rejected [STX, x, y,
                // STX, z] becomes [x, y, STX, z]; x and y are skipped, and m_readdata becomes
                // [STX, z], still waiting for more bytes.
                readbyteLIST.Add(m_readdata[i + 1]);
            }

            //フラグクリア
            m_isSTXReading = false;

            //残りのバイト列を処理する
            for (i = 0; i < readbyteLIST.Count; i++)
            {
                // The loop walks the local copy because m_readdata is cleared and refilled during
                // the loop. If the copy holds no STX, m_readdata keeps the rejected bytes with the
                // flag false until the next STX clears them.
                readdt = readbyteLIST[i];

                if (!m_isSTXReading)
                {
                    //STXが取得された場合
                    if (readdt == staticValue.STX)
                    {
                        //バッファのクリア
                        m_readdata.Clear();

                        //STXの取得
                        m_readdata.Add(readdt);

                        //STX取得フラグオン
                        m_isSTXReading = true;
                    }
                }
                else
                {
                    //１バイト追加
                    m_readdata.Add(readdt);

                    // A rebuilt frame reads its length from its own fourth byte; m_DataLength
                    // keeps the rejected frame's value until then.
                    if (m_readdata.Count == 4)
                    {
                        //データ長を取得する
                        m_DataLength = readdt;
                    }
                    else if (m_readdata.Count == m_DataLength + staticValue.UTRCmdMinLength)
                    {
                        //最後から１バイト目 <CR>
                        if (m_readdata[m_readdata.Count - 1] == staticValue.CR)
                        {
                            //３バイト目<ETX>
                            if (m_readdata[m_readdata.Count - 3] == staticValue.ETX)
                            {
                                //SUMチェック
                                byte calcsum = functionGroup.CalcCheckSum(m_readdata.ToArray(), 0, m_readdata.Count - 3);

                                //双方のSUMが同一の場合、所定バイト数取得が完了している。
                                if (m_readdata[m_readdata.Count - 2] == calcsum)
                                {
                                    //送信処理（イベント処理へ渡す。）
                                    RespCmdEventArgs rs = new RespCmdEventArgs();
                                    // As in the DataReceived handler, a copy goes out through
                                    // RespCmd, another is kept for BeforeRespCmdBinary, and the
                                    // flag is then cleared.
                                    rs.RespByteArray = m_readdata.ToArray();
                                    this.RespCmd(this, rs);

                                    //受信コマンド退避
                                    p_BeforeRespCmdBinary = m_readdata.ToArray();

                                    //フラグクリア
                                    m_isSTXReading = false;
                                }
                                else
                                {
                                    //まだ不足分が残っているので再解析を行う
                                    LocalParseReceivedData();
                                }

                            }
                            else
                            {
                                //まだ不足分が残っているので再解析を行う
                                LocalParseReceivedData();
                            }
                        }
                        else
                        {
                            //まだ不足分が残っているので再解析を行う
                            LocalParseReceivedData();
                        }
                    }
                    else if (m_readdata.Count > m_DataLength + staticValue.UTRCmdMinLength)
                    {
                        //受信フラグより大きいものが取得された場合古いので捨てる。
                        m_isSTXReading = false;
                    }
                }
            }
        }

        #endregion

    }
}
