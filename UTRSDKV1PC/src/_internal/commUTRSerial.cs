/*
 * Assembles UTR response frames out of the byte chunks raised by the serial module's Received
 * event, and passes on through RespCmd each frame that passes the CR, ETX and checksum tests. Open
 * fixes 8 data bits, one stop bit and no parity, then hands the port number and baud rate to the
 * module; SendCommand writes raw command bytes. mobj_SerialPort_Received runs incoming bytes one
 * at a time through a small state machine that shares m_readdata, m_DataLength and m_isSTXReading
 * with LocalParseReceivedData, which rescans a rejected frame for a later STX. After Dispose
 * closes and releases the port, incoming data is ignored.
 */
using System;
using System.Collections.Generic;
using UTRSDKV1PC._internal.serialmodule;



namespace UTRSDKV1PC._internal
{
    /// <summary>
    /// UTRシリアル通信クラス
    /// </summary>
    internal class commUTRSerial : IDisposable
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
                // Buffer sizes, byte counts and timeouts are plain pass-throughs to the serial
                // module; this class keeps no copy of them.
                return mobj_SerialPort.InputBufferSize;
            }
            set
            {
                mobj_SerialPort.InputBufferSize = value;
            }
        }

        /// <summary>
        /// 送信バッファサイズ
        /// </summary>
        public int OutputBufferSize
        {
            get
            {
                return mobj_SerialPort.OutputBufferSize;
            }
            set
            {
                mobj_SerialPort.OutputBufferSize = value;
            }
        }

        /// <summary>
        /// 受信バッファ内のバイト数
        /// </summary>
        public int BytesToRead
        {
            get
            {
                return mobj_SerialPort.BytesToRead;
            }
        }

        /// <summary>
        /// 送信バッファ内のバイト数
        /// </summary>
        public int BytesToWrite
        {
            get
            {
                return mobj_SerialPort.BytesToWrite;
            }
        }

        /// <summary>
        /// 読込時のタイムアウト値
        /// </summary>
        public uint ReadTimeout
        {
            get
            {
                return mobj_SerialPort.ReadTimeout;
            }
            set
            {
                mobj_SerialPort.ReadTimeout = value;
            }
        }

        /// <summary>
        /// 書込時のタイムアウト値
        /// </summary>
        public uint WriteTimeout
        {
            get
            {
                return mobj_SerialPort.WriteTimeout;
            }
            set
            {
                mobj_SerialPort.WriteTimeout = value;
            }
        }

        /// <summary>
        /// UTRへ送信したコマンド
        /// </summary>
        public byte[] BeforeSendCmdBinary
        {
            get
            {
                // The last array given to SendCommand, held by reference and stored before any
                // check, so it is set even when the send is refused.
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
                // A copy of the last frame that passed the CR, ETX and checksum tests; it stays
                // null until such a frame arrives.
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
                // After Dispose the port reference is null, so the getter reports NONE instead of
                // failing and the setter ignores the value.
                if (mobj_SerialPort == null) { return RFID_FlowControl.NONE; }
                return mobj_SerialPort.FlowControl;
            }
            set
            {
                if (mobj_SerialPort == null) { return; }
                mobj_SerialPort.FlowControl = value;
            }
        }
        #endregion

        #region 内部変数(送受信)
        //コマンド送信バイナリ
        private byte[] p_BeforeSendCmdBinary = null;
        //コマンド受信バイナリ
        private byte[] p_BeforeRespCmdBinary = null;

        /// <summary>
        /// Bytes of the frame being assembled, always starting with its STX; LocalParseReceivedData
        /// clears and refills it when a rescan finds a later STX.
        /// </summary>
        private List<Byte> m_readdata = new List<Byte>();
        /// <summary>
        /// Taken from the frame's fourth byte; the frame counts as complete when m_readdata holds
        /// m_DataLength + staticValue.UTRCmdMinLength bytes.
        /// </summary>
        private int m_DataLength;
        /// <summary>
        /// True while bytes are being appended to a frame; while false, every byte other than STX
        /// is dropped.
        /// </summary>
        private bool m_isSTXReading;
        /// <summary>
        /// Time of the previous receive event, seeded at construction, and compared with the
        /// current time to find a gap longer than 2000 ms.
        /// </summary>
        private DateTime m_BeforeRespCmdTime = DateTime.Now;
        #endregion

        /// <summary>
        /// Dispose(true) sets this to null, and the members that test for null use that to refuse
        /// work afterwards.
        /// </summary>
        private serial mobj_SerialPort;
        private bool disposed;

        /// <summary>
        ///コンストラクタ
        /// </summary>
        public commUTRSerial()
        {
            //SerialPort生成
            this.mobj_SerialPort = new serial();

            //受信イベントにハンドラーを追加する
            this.mobj_SerialPort.Received += new serial.ReceivedEventHandler(mobj_SerialPort_Received);
            // The handler is attached only here; Open and Close neither add nor remove it.
            this.disposed = false;
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~commUTRSerial()
        {
            // On the finalizer path false is passed, so the serial object, which may already have
            // been finalized itself, is left alone.
            Dispose(false);
        }

        /// <summary>
        ///ディスポーザル
        /// </summary>
        public void Dispose()
        {
            // ガーベジコレクションを抑制
            Dispose(true);
            // The port has already been released, so the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }


        private void Dispose(bool disposing)
        {
            // The flag makes a second Dispose a no-op, and mobj_SerialPort_Received also checks it
            // so that it stops parsing.
            if (!this.disposed)
            {
                // シリアルポート
                if (disposing == true && this.mobj_SerialPort != null)
                {
                    // The port is closed before it is disposed, and the reference is then dropped
                    // so that no member reaches the released object.
                    this.mobj_SerialPort.Close();
                    this.mobj_SerialPort.Dispose();
                    this.mobj_SerialPort = null;
                }
                // Set on both paths, so after Dispose or finalization the receive handler returns
                // at once.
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
            // A closed port gives false without calling the module; otherwise the module's own
            // result is returned.
            if (this.IsOpen == false)
            {
                return false;
            }

            return this.mobj_SerialPort.ClearInputBuffer();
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
            // The same rule as ClearInputBuffer, applied to the transmit side.
            if (this.IsOpen == false)
            {
                return false;
            }

            return this.mobj_SerialPort.ClearOutputBuffer();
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
                // Opening a port that is already open returns false and leaves its settings
                // unchanged.
                if (this.IsOpen == true)
                {
                    return false;
                }

                // The frame format is fixed to 8 data bits, one stop bit and no parity, set before
                // the module opens the port; only the port number and the baud rate come from the
                // caller.
                this.mobj_SerialPort.DataBits = 8;
                this.mobj_SerialPort.StopBits = System.IO.Ports.StopBits.One;
                this.mobj_SerialPort.Parity = System.IO.Ports.Parity.None;

                return this.mobj_SerialPort.Open(portNo, baudRate);

            }
            catch(Exception e)
            {
                // Exceptions from the module reach the caller; false means an already open port or
                // a false result from the module's Open.
                throw e;
            }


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
                // The result comes from the module, and exceptions go on to the caller.
                return this.mobj_SerialPort.Close();
            }
            catch (Exception e)
            {
                throw e;
            }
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


                // Because the command is recorded before these checks, BeforeSendCmdBinary holds
                // it even when the send is refused.
                if (this.mobj_SerialPort == null)
                {
                    return false;
                }

                if (this.IsOpen == false)
                {
                    return false;
                }
                // The return value is whatever the module's Write reports.
                return this.mobj_SerialPort.Write(cmdBinary);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion
        #region event handle process
        /// <summary>
        /// 受信イベント
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">受信データ</param>
        private void mobj_SerialPort_Received(Object sender,RespCmdEventArgs e)
        {
            // Data that arrives after Dispose or finalization is dropped without parsing.
            if(disposed)
            {
                return;
            }

            //応答が２秒以上帰ってこなかったらリセット
            if ((DateTime.Now - m_BeforeRespCmdTime).TotalMilliseconds > 2000)
            {
                // The gap is measured between receive events, not from the last SendCommand; a
                // partial frame older than 2000 ms is thrown away so that its bytes cannot join a
                // newer frame.
                m_readdata.Clear();
                m_isSTXReading = false;
            }

            // The time is updated on every event, even one carrying only stray bytes, so a steady
            // trickle of data keeps a partial frame alive.
            m_BeforeRespCmdTime = DateTime.Now;

            //1バイトずつ取得する。
            Byte readdt = 0;

            //受信したバイト数分実行する。
            for (Int32 i = 0; i < e.RespByteArray.Length; i++)
            {
                
                // Bytes are handled in arrival order; one event may complete a frame, start the
                // next and leave it partial for a later event.
                readdt = e.RespByteArray[i];

                // While hunting for a frame start, any byte other than STX is dropped, and an STX
                // throws away whatever m_readdata still held.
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

                    // The fourth byte is the length field. With a length byte of 5, for example,
                    // the frame is complete at 5 + UTRCmdMinLength bytes; then the last byte must
                    // be CR, the third from last ETX, and the second from last must equal
                    // functionGroup.CalcCheckSum over m_readdata with arguments 0 and Count - 3.
                    // At count 4 the else-if branches are skipped. A frame that grows past its
                    // target is abandoned, and the hunt for STX starts again.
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
                                    // Subscribers get their own copy, and a second copy is kept
                                    // for BeforeRespCmdBinary, so clearing m_readdata for the next
                                    // frame affects neither.
                                    rs.RespByteArray = m_readdata.ToArray();
                                    // RespCmd runs synchronously inside the receive handler,
                                    // before BeforeRespCmdBinary is updated and before the flag is
                                    // cleared, so a subscriber reading BeforeRespCmdBinary still
                                    // sees the previous frame.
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
            // Rescans a frame that reached its expected length but failed a check: every byte
            // after its leading STX goes back through the same state machine, so an STX inside the
            // rejected bytes can start a new frame. It calls itself if the rebuilt frame fails
            // too; each level starts from a list at least one byte shorter, so the recursion ends.
            // Bytes the caller has not read yet keep feeding whatever state this leaves.
            Int32 i = 0;
            Byte readdt = 0;
            //読み込んだ文字列で最優先で使用するリスト
            List<Byte> readbyteLIST = new List<byte>();
            #endregion
            
            //ヘッダー文字列になる前のデータは捨てる。
            for (i = 0; i < m_readdata.Count - 1; i++)
            {
                // Starting from index 1 drops the STX that began the rejected frame. For example,
                // a rejected [STX, a, STX, b, c] becomes [a, STX, b, c]: a is skipped, the second
                // STX restarts m_readdata, and b and c are appended, which leaves [STX, b, c]
                // waiting for more bytes.
                readbyteLIST.Add(m_readdata[i + 1]);
            }

            //フラグクリア
            m_isSTXReading = false;
            
            //残りのバイト列を処理する
            for (i = 0; i < readbyteLIST.Count; i++)
            {
                // The loop reads the local copy because m_readdata is cleared and refilled inside
                // it. If no STX turns up, m_readdata keeps the rejected bytes with the flag false,
                // and the next STX clears them.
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

                    // A rebuilt frame takes its length from its own fourth byte; until that byte
                    // arrives, m_DataLength still holds the rejected frame's value.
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
                                    // Acceptance works as in the receive handler: one copy goes
                                    // out through RespCmd, another is kept for
                                    // BeforeRespCmdBinary, and the flag is then cleared.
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
