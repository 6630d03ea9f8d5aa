/*
 * Carries UTR commands and responses over the socket module, reached either with Connect to a
 * remote address and port or with PassiveOpen on a given TCP port, and turns the byte chunks from
 * its Received event into complete frames passed on through RespCmd. SendCommand writes raw
 * command bytes only while connected, and exceptions from the module in Connect, PassiveOpen,
 * Disconnect and SendCommand go on to the caller. mobj_Socket_Received and LocalParseReceivedData
 * share m_readdata, m_DataLength and m_isSTXReading in one STX-driven state machine, and a
 * rejected frame is rescanned for a later STX.
 */
using System;
using System.Collections.Generic;
using UTRSDKV1PC._internal.socketmodule;

namespace UTRSDKV1PC._internal
{
    /// <summary>
    /// UTRソケット通信クラス
    /// </summary>
    internal class commUTRSocket : IDisposable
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
        /// 接続状態
        /// </summary>
        ///<return>
        /// False    : 切断中
        /// True     : 接続中
        ///</return>
        public bool Connected
        {
            get
            {
                // Reads the module's state directly; Connect refuses and PassiveOpen disconnects
                // first based on this value.
                return mobj_Socket.Connected;
            }
        }


        /// <summary>
        /// 受信バッファサイズ
        /// </summary>
        public int InputBufferSize
        {
            set
            {
                // Buffer sizes and the byte count are plain pass-throughs to the socket module.
                mobj_Socket.InputBufferSize = value;
            }
            get
            {
                return mobj_Socket.InputBufferSize;
            }
        }

        /// <summary>
        /// 送信バッファサイズ
        /// </summary>
        public int OutputBufferSize
        {
            set
            {
                mobj_Socket.OutputBufferSize = value;
            }
            get
            {
                return mobj_Socket.OutputBufferSize;
            }
        }

        /// <summary>
        /// 受信バッファ内のバイト数
        /// </summary>
        public int InputBufferByteCount
        {
            get
            {
                return mobj_Socket.InputBufferByteCount;
            }
        }

        /// <summary>
        /// TCP/IP接続タイムアウト値
        /// </summary>
        public uint SocketConnTimeout
        {
            set
            {
                // The connection timeout is held by the module; this class only forwards it.
                mobj_Socket.SocketConnTimeout = value;
            }
            get
            {
                return mobj_Socket.SocketConnTimeout;
            }
        }


        /// <summary>
        /// UTRへ送信したコマンド
        /// </summary>
        public byte[] BeforeSendCmdBinary
        {
            get
            {
                // The last array given to SendCommand, stored by reference before the connection
                // checks, so it is set even for a refused send.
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
                // null until one arrives.
                return p_BeforeRespCmdBinary;
            }
        }

        /// <summary>
        /// リモートエンドポイントの取得
        /// </summary>
        public System.Net.IPEndPoint RemoteEndPoint
        {
            get
            {
                // The module supplies the remote endpoint; this class keeps no address of its own.
                return mobj_Socket.RemoteEndPoint;
            }
        }


        #endregion

        #region 内部変数(送受信)
        //コマンド送信バイナリ
        private byte[] p_BeforeSendCmdBinary = null;
        //コマンド受信バイナリ
        private byte[] p_BeforeRespCmdBinary = null;

        /// <summary>
        /// Bytes of the frame being assembled, always starting with STX; both parsing methods clear
        /// and append to it.
        /// </summary>
        private List<Byte> m_readdata = new List<Byte>();
        /// <summary>
        /// Taken from the frame's fourth byte; completion is at m_DataLength +
        /// staticValue.UTRCmdMinLength bytes.
        /// </summary>
        private int m_DataLength;
        /// <summary>
        /// False while hunting for STX, with all other bytes dropped; true while a frame is being
        /// filled.
        /// </summary>
        private bool m_isSTXReading;
        /// <summary>
        /// Time of the previous Received event, seeded at construction, for the 2000 ms staleness
        /// check.
        /// </summary>
        private DateTime m_BeforeRespCmdTime = DateTime.Now;
        #endregion


        /// <summary>
        /// Dispose(true) sets this to null, and SendCommand checks for that.
        /// </summary>
        private socket mobj_Socket;
        private bool disposed;

        /// <summary>
        ///コンストラクタ
        /// </summary>
        public commUTRSocket()
        {
            //ソケット生成
            this.mobj_Socket = new socket();

            //受信イベントにハンドラーを追加する
            this.mobj_Socket.Received += new UTRSDKV1PC._internal.socketmodule.socket.ReceivedEventHandler(mobj_Socket_Received);
            // The handler is attached once for the object's lifetime; Connect, PassiveOpen and
            // Disconnect leave it in place.
            this.disposed = false;
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~commUTRSocket()
        {
            // The finalizer passes false, so the socket object is not touched during finalization.
            Dispose(false);
        }

        /// <summary>
        ///ディスポーザル
        /// </summary>
        public void Dispose()
        {
            // ガーベジコレクションを抑制
            Dispose(true);
            // The socket has already been released, so the finalizer is no longer needed.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls no-ops and stops mobj_Socket_Received from
            // parsing.
            if (!this.disposed)
            {
                if (disposing == true && this.mobj_Socket != null)
                {
                    // The connection is ended before the object is disposed, and the reference is
                    // then dropped.
                    this.mobj_Socket.Disconnect();
                    this.mobj_Socket.Dispose();
                    this.mobj_Socket = null;
                }
                // Set on both the Dispose and the finalizer path.
                this.disposed = true;
            }
        }

        #region communication method
        /// <summary>
        /// UTRとの接続
        /// </summary>
        /// <param name="remoteAddress"></param>
        /// <param name="remotePort"></param>
        /// <returns>
        /// True         : 正常終了
        /// False        : 既に接続済み
        /// </returns>
        public bool Connect(System.Net.IPAddress remoteAddress, Int32 remotePort)
        {
            try
            {
                // While connected, Connect refuses with false and does not touch the live
                // connection.
                if (this.Connected == true)
                {
                    return false;
                }

               // Any other outcome is the module's result, and its exceptions go on to the caller.
               return this.mobj_Socket.Connect(remoteAddress, remotePort);
            }
            catch (Exception e)
            {
                throw e;
            }

        }

        /// <summary>
        /// パッシブオープン（コモンとの接続ソケットを生成）
        /// </summary>
        /// <param name="tcpport"></param>
        /// <returns></returns>
        public bool PassiveOpen(int tcpport)
        {
            try
            {
                if (this.Connected == true)
                {
                    // An existing connection is dropped first, unlike Connect, which refuses while
                    // connected.
                    this.mobj_Socket.Disconnect();                    
                }

                // The result is the module's; exceptions propagate to the caller.
                return this.mobj_Socket.PassiveOpen(tcpport);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// UTRとの切断
        /// </summary>
        /// <returns>
        /// True         : 正常終了
        /// False        : 既に切断済み
        /// </returns>
        public bool Disconnect()
        {
            try
            {
                // Returns the module's result, and exceptions go on to the caller.
                return this.mobj_Socket.Disconnect();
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
        /// False        : 未接続 or 引数不正
        /// </returns>
        public bool SendCommand(Byte[] cmdBinary)
        {
            try
            {
                //送信コマンド退避
                p_BeforeSendCmdBinary = cmdBinary;

                // After Dispose the reference is null and the send is refused, though the command
                // was already recorded above.
                if (this.mobj_Socket == null)
                {
                    return false;
                }
                if (this.Connected == false)
                {
                    return false;
                }

                // The return value is what the module's Write reports.
                return this.mobj_Socket.Write(cmdBinary);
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
        private void mobj_Socket_Received(Object sender, RespCmdEventArgs e)
        {
            // Chunks that arrive after Dispose or finalization are ignored.
            if (disposed)
            {
                return;
            }

            //応答が２秒以上帰ってこなかったらリセット
            if ((DateTime.Now - m_BeforeRespCmdTime).TotalMilliseconds > 2000)
            {
                // A gap of more than 2000 ms since the previous receive event means the collected
                // bytes are stale, so they are cleared and the next frame must start with STX.
                m_readdata.Clear();
                m_isSTXReading = false;
            }
            // Refreshed on every event, so the 2000 ms gap is between consecutive chunks from the
            // module, not counted from the last SendCommand.
            m_BeforeRespCmdTime = DateTime.Now;

            //1バイトずつ取得する。
            Byte readdt = 0;

            //受信したバイト数分実行する。
            for (Int32 i = 0; i < e.RespByteArray.Length; i++)
            {

                // Bytes are handled in arrival order; one chunk may finish a frame, start another
                // and leave it partial for the next event.
                readdt = e.RespByteArray[i];

                // While hunting, any byte other than STX is dropped, and an STX starts a fresh
                // frame, discarding earlier leftovers.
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

                    // The fourth byte is the length field. With a length byte of 2, for example,
                    // the frame is complete at 2 + UTRCmdMinLength bytes; then the last byte must
                    // be CR, the third from last ETX, and the second from last must equal
                    // CalcCheckSum over m_readdata with arguments 0 and Count - 3. At count 4 the
                    // later branches are skipped; past the target the frame is dropped.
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
                                    // Subscribers and BeforeRespCmdBinary each get their own copy,
                                    // so neither changes when m_readdata is reused.
                                    rs.RespByteArray = m_readdata.ToArray();
                                    // RespCmd runs synchronously, before BeforeRespCmdBinary is
                                    // updated and the flag is cleared, so a subscriber still sees
                                    // the previous frame in BeforeRespCmdBinary.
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
            // Rescans a rejected frame without its leading STX so that a later STX inside it can
            // start a new frame. It may call itself, but each level starts from a shorter list, so
            // the recursion ends. Bytes the caller's loop has not handled yet keep feeding the
            // state left here.
            Int32 i = 0;
            Byte readdt = 0;
            //読み込んだ文字列で最優先で使用するリスト
            List<Byte> readbyteLIST = new List<byte>();
            #endregion

            //ヘッダー文字列になる前のデータは捨てる。
            for (i = 0; i < m_readdata.Count - 1; i++)
            {
                // Starting from index 1 drops the leading STX. For example, [STX, STX, p, q]
                // becomes [STX, p, q]; the first byte restarts m_readdata, and p and q are
                // appended, leaving three bytes that wait for more input.
                readbyteLIST.Add(m_readdata[i + 1]);
            }

            //フラグクリア
            m_isSTXReading = false;

            //残りのバイト列を処理する
            for (i = 0; i < readbyteLIST.Count; i++)
            {
                // The loop reads the local copy because m_readdata is cleared and refilled
                // meanwhile; with no STX in the copy, the old bytes stay in m_readdata with the
                // flag false until the next STX.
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

                    // A rebuilt frame reads its length from its own fourth byte, and m_DataLength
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
                                    // Accepted as in the receive handler: one copy is raised
                                    // through RespCmd, one is kept for BeforeRespCmdBinary, and
                                    // the flag is then cleared.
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
