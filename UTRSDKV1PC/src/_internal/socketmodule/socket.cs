/*
 * Wraps one IPv4 TCP connection, made either as a client with Connect or by waiting for a single
 * incoming client with PassiveOpen. Both paths start an asynchronous operation whose callback sets
 * connectDone, then block the caller for at most SocketConnTimeout milliseconds. A background
 * thread started by the constructor polls while Connected, takes the available bytes through Read
 * and raises Received on that thread. Dispose stops that thread and then calls Disconnect. Read
 * and Disconnect lock the static socketSyncObj, which every instance shares.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UTRSDKV1PC._internal.socketmodule
{
    /// <summary>
    /// Each instance holds at most one connected socket in m_socket and runs one poll thread from
    /// construction until Dispose.
    /// </summary>
    internal class socket:IDisposable
    {
        /// <summary>
        /// The connected socket from either Connect or AcceptCallback; null before the first
        /// connection and after a Disconnect that found it connected.
        /// </summary>
        private Socket m_socket;
        /// <summary>
        /// Listening socket used only while PassiveOpen waits; set back to null once a client is
        /// accepted or the wait times out.
        /// </summary>
        private Socket m_wrksock;
        /// <summary>
        /// Signalled by ConnectCallback or AcceptCallback when the pending operation completes;
        /// reset before each attempt.
        /// </summary>
        private ManualResetEvent connectDone = new ManualResetEvent(false);

        // Dispose状態管理用フィールド
        private bool disposed = false;
        private Thread chkReadBufferThread;
        /// <summary>
        /// Set by the poll thread as its last step; Dispose waits on it.
        /// </summary>
        private ManualResetEvent chkReadBufferThreadEnd = new ManualResetEvent(false);
        private bool chkReadBufferRunning = false;

        /// <summary>
        /// Milliseconds that Connect and PassiveOpen wait for their callback.
        /// </summary>
        private uint p_SocketConnTimeout = 10000;
        public uint SocketConnTimeout
        {
            get { return (p_SocketConnTimeout); }
            set { p_SocketConnTimeout = value; }
        }
        /// <summary>
        /// Fixed at 10000 ms and applied as SendTimeout, so a blocked Send gives up after 10
        /// seconds.
        /// </summary>
        private int m_writeTimeout = 10000;
        private int WriteTimeout
        {
            get { return (m_writeTimeout); }
            set { m_writeTimeout = value; }
        }
        /// <summary>
        /// Applied as ReceiveTimeout to each new socket.
        /// </summary>
        private int m_readTimeout = 10000;
        private int ReadTimeout
        {
            get { return (m_readTimeout); }
            set { m_readTimeout = value; }
        }
        /// <summary>
        /// Applied as ReceiveBufferSize and SendBufferSize when a socket is created, so changes
        /// affect only the next connection.
        /// </summary>
        private int m_inputBufferSize = 8192;
        private int m_outputBufferSize = 8192;
        private IPEndPoint m_RemoteEndPoint;
        /// <summary>
        /// Static, so Read and Disconnect of every instance in the process wait on each other, not
        /// only within one instance.
        /// </summary>
        private static object socketSyncObj = new object();

        public delegate void ReceivedEventHandler(object sender, RespCmdEventArgs e);

        public event ReceivedEventHandler Received;
        /// <summary>
        /// False when there is no socket; otherwise Socket.Connected, which reflects the last send
        /// or receive rather than the live link state.
        /// </summary>
        public bool Connected
        {
            get
            {
                return m_socket?.Connected??false;
            }
        }

        public int InputBufferSize
        {
            get
            {
                return m_inputBufferSize;
            }
            set
            {
                m_inputBufferSize = value;
            }
        }

        public int OutputBufferSize
        {
            get
            {
                return m_outputBufferSize;
            }
            set
            {
                m_outputBufferSize = value;
            }
        }

        /// <summary>
        /// Returns -1 when not connected or when Available throws, otherwise the number of bytes
        /// ready to receive, for example 40.
        /// </summary>
        public int InputBufferByteCount
        {
            get
            {
                if (Connected == false)
                {
                    return -1;
                }

                try
                {
                    //正しい情報が取得できるが、ポートクローズが検知できないので、Connectedで検知する
                    return m_socket?.Available??-1;
                }
                catch
                {
                    return -1;
                }
            }
        }
        /// <summary>
        /// Set after a successful Connect or PassiveOpen, and cleared by a Disconnect that finds
        /// the socket connected.
        /// </summary>
        public System.Net.IPEndPoint RemoteEndPoint
        {
            get
            {
                return (m_RemoteEndPoint);
            }
        }

        //************************************************************************
        //　処理内容　
        //	 コンストラクタ
        //
        //　引数
        //	 なし
        //************************************************************************
        public socket()
        {
            // The thread starts here, before any connection, and idles in 100 ms steps until
            // Connected is true.
            chkReadBufferThread = new Thread(chkReadBufferMethod);
            chkReadBufferThread.IsBackground = true;
            // Set before the thread starts, so a Dispose that comes first still stops it.
            chkReadBufferRunning = true;
            // スレッドを開始する
            chkReadBufferThread.Start();
        }

        //************************************************************************
        //　処理内容　
        //	 デストラクタ
        //
        //　引数
        //	 なし
        //
        //    戻り値
        //	 なし　
        //************************************************************************
        ~socket()
        {
            // ファイナライザから呼び出し
            Dispose(false);
        }

        public void Dispose()
        {
            // GCによってこのメソッドが呼ばれたのではないので、
            // マネージとアンマネージの
            // 両方のリソースを破棄(クリーンアップ)して OK
            Dispose(true);

            // GCに対して、デストラクタを呼ばないよう要求
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Stops the poll thread before Disconnect, so no Read is running on that thread when the
        /// socket is shut down.
        /// </summary>
        private void Dispose(bool disposing)
        {
            //1.Dispose()が２重に呼ばれていないことを確認
            if (!disposed)
            {
                if (disposing)
                {
                    //２．他のコンテナâ¥ ◆°レント クラスの参照をクリアする
                    if (chkReadBufferRunning)
                    {
                        chkReadBufferRunning = false;
                        // Blocks until the loop sees the flag, up to one sleep plus any Read and
                        // Received handler in progress; Dispose called from a Received handler
                        // would wait on its own thread and never return.
                        chkReadBufferThreadEnd.WaitOne();
                        chkReadBufferThreadEnd.Reset();

                        chkReadBufferThreadEnd = null;
                    }
                }
                //３．非管理リソースのクリーンアップ
                Disconnect();

                disposed = true;
            }
        }
        //************************************************************************
        //　処理内容　
        //	 クライアントでソケット通信を行うIPアドレスとポートを設定し、ポートをオープンする
        //
        //　引数
        //	remoteAddress:リモートIP
        //  remotePort   ポート番号
        //
        //  戻り値
        //	 正常完了の場合true,ポートのオープンに失敗したり、エラーが発生した場合falseを返す
        //************************************************************************
        //部分的なIPアドレスで接続を開始する
        public bool Connect(System.Net.IPAddress remoteAddress, int remotePort)
        {
            // Returns false when already connected. An invalid port makes the IPEndPoint
            // constructor throw and a refused connection makes EndConnect throw; both are rethrown
            // to the caller.
            try
            {
                // 接続が行われていたら失敗とする
                if (Connected)
                {
                    return (false);
                }
                IPEndPoint remoteEP = new IPEndPoint(remoteAddress, remotePort);

                return (Connect(remoteEP));
            }
            catch (Exception e)
            {
                throw (e);
            }
        }

        //************************************************************************
        //　処理内容　
        //	 クライアントでソケット通信を行うIPアドレスとポートを設定し、ポートをオープンする
        //
        //　引数
        //	endPoint:クライアントのＩＰアドレスとポート番号
        //
        //  戻り値
        //	 正常完了の場合true,ポートのオープンに失敗したり、エラーが発生した場合falseを返す
        //************************************************************************
        bool Connect(IPEndPoint endPoint)
        {
            // 指定されたエンドポイントに接続するソケットのインスタンスを作成。
            m_socket = new Socket(AddressFamily.InterNetwork,
                                                   SocketType.Stream,
                                                   ProtocolType.Tcp);
            // Buffer sizes and timeouts are set before connecting, on a new socket that replaces
            // m_socket.
            m_socket.ReceiveBufferSize = InputBufferSize;
            m_socket.SendBufferSize = OutputBufferSize;
            m_socket.SendTimeout = WriteTimeout;
            m_socket.ReceiveTimeout = ReadTimeout;

            // Reset before the attempt, so that the wait below is for this attempt's callback and
            // not for a signal left by an earlier, timed-out one.
            connectDone.Reset();
            // BeginConnectメソッドで、リモートホストへの接続を開始。
            IAsyncResult asyncResult = m_socket.BeginConnect(endPoint, new AsyncCallback(ConnectCallback), m_socket);

            // The caller always waits at least 500 ms, even when the connection completes sooner;
            // meanwhile DoEvents processes pending Windows Forms messages on the calling thread.
            Thread.Sleep(500);
            System.Windows.Forms.Application.DoEvents();
            //ソケットの接続時間を待つ
            connectDone.WaitOne((int)SocketConnTimeout, false);

            // Only a timeout gives false here. A refused or failed attempt still counts as
            // completed, and EndConnect then throws a SocketException that the public Connect
            // passes on to the caller. Either way the socket is closed.
            if (asyncResult.IsCompleted == false)
            {
                m_socket.Close();
                return (false);
            }

            try
            {
                // 非同期の接続要求を終了
                m_socket.EndConnect(asyncResult);
            }
            catch
            {
                m_socket.Close();
                throw;
            }
            // Kept for RemoteEndPoint; read from the socket, not from the endPoint argument.
            m_RemoteEndPoint = (IPEndPoint)m_socket.RemoteEndPoint;
            return (true);
        }

        //************************************************************************
        //　処理内容　
        //	 サーバーでソケット通信を行うポートを設定し、ポートをオープンする
        //
        //　引数
        //	tcpPortNo:ポート番号
        //
        //  戻り値
        //	 正常完了の場合true,ポートのオープンに失敗したり、エラーが発生した場合falseを返す。
        //************************************************************************
        public bool PassiveOpen(int tcpPortNo)
        {
            // Uses the first IPv4 address of the local host. If there is none, Array.Find gives
            // null, the IPEndPoint constructor throws, and the exception is rethrown.
            try
            {
                // HOST名を取得して先頭のIPv4アドレスを使用(ソケットはIPv4)
                IPEndPoint localEP = new IPEndPoint(Array.Find(Dns.GetHostEntry(Dns.GetHostName()).AddressList, a => a.AddressFamily == AddressFamily.InterNetwork), tcpPortNo);
                return (PassiveOpen(localEP));
            }
            catch (Exception e)
            {
                throw (e);
            }
        }

        //************************************************************************
        //　処理内容　
        //	 サーバーでソケット通信を行うポートを設定し、ポートをオープンする
        //
        //　引数
        //	endPoint:サーバーのＩＰアドレスとポート番号
        //
        //  戻り値
        //	 正常完了の場合true,ポートのオープンに失敗したり、エラーが発生した場合falseを返す
        //************************************************************************
        bool PassiveOpen(IPEndPoint endPoint)
        {
            // 指定されたエンドポイントにをリッスンするソケットのインスタンスを作成
            m_wrksock = new Socket(AddressFamily.InterNetwork,
                                    SocketType.Stream,
                                    ProtocolType.Tcp);
            // The listening socket gets the same buffer sizes and timeouts as a client socket.
            m_wrksock.ReceiveBufferSize = InputBufferSize;
            m_wrksock.SendBufferSize = OutputBufferSize;
            m_wrksock.SendTimeout = WriteTimeout;
            m_wrksock.ReceiveTimeout = ReadTimeout;

            m_wrksock.Bind(endPoint);
            // Listeningを開始する
            m_wrksock.Listen(0);
            // Reset before BeginAccept, so the wait below is for this accept only.
            connectDone.Reset();

            // クライアントから接続要求を受け付ける
            m_wrksock.BeginAccept(new AsyncCallback(AcceptCallback), m_wrksock);

            // Waits at most SocketConnTimeout ms for AcceptCallback to store a client; with the
            // default that is 10 seconds.
            if (connectDone.WaitOne((int)SocketConnTimeout,false) == false)
            {
                if (m_wrksock != null)
                {
                    // Nulled before the close, so the callback that the close fires does nothing.
                    Socket listener = m_wrksock;
                    m_wrksock = null;
                    listener.Close();
                }
                return (false);
            }
            // AcceptCallback stores m_socket before it sets connectDone, so the accepted socket is
            // in place here.
            m_RemoteEndPoint = (IPEndPoint)m_socket.RemoteEndPoint;
            return (true);
        }
        //************************************************************************
        //　処理内容　
        //	 ソケット通信のＩＰアドレスが設定されたときに呼ばれるコールバック
        //
        //　引数
        //	ar:非同期通信の状態を表すオブジェクトへの参照
        //
        //  戻り値
        //	 なし　
        //************************************************************************
        void ConnectCallback(IAsyncResult ar)
        {
            // Set whether the connect succeeded or failed; EndConnect reads the outcome later.
            // A late callback of an earlier attempt, whose socket is no longer m_socket, does not.
            if (ar.AsyncState == m_socket)
            {
                connectDone.Set();
            }
        }
        //************************************************************************
        //　処理内容　
        //	 ソケット通信でクライアントのＩＰアドレスが設定されたときに呼ばれるコールバック
        //
        //　引数
        //	ar:非同期通信の状態を表すオブジェクトへの参照
        //
        //  戻り値
        //	 なし　
        //************************************************************************
        void AcceptCallback(IAsyncResult ar)
        {
            // The listening socket that was passed to BeginAccept.
            Socket socket = (Socket)ar.AsyncState;
            // Null means PassiveOpen timed out and closed the listener, so nothing is accepted and
            // connectDone stays unset. After one client is accepted the listener is closed, so
            // only that one connection is served.
            if (m_wrksock != null)
            {
                // 保留中の着信接続の作成を完了する
                m_socket = socket.EndAccept(ar);
                m_wrksock.Close();
                m_wrksock = null;
                connectDone.Set();
            }
        }

        //************************************************************************
        //　処理内容　
        //	 ポート通信が行われていたらキャンセルして切断する
        //
        //　引数
        //	なし
        //
        //  戻り値
        //	正常完了の場合true,ポートのクローズに失敗したり、エラーが発生した場合falseを返す　
        //************************************************************************
        public bool Disconnect()
        {
            // Returns true at once when not connected, leaving m_socket, m_wrksock and
            // RemoteEndPoint as they are.
            try
            {
                if (!Connected)
                {
                    return true;
                }
                // Takes the same lock as Read, so a Read on the poll thread finishes before the
                // socket is shut down and set to null.
                lock (socketSyncObj)
                {
                    connectDone.Reset();
                    try
                    {
                        m_socket.Shutdown(SocketShutdown.Both); //通信不可にの設定することで、サーバ側にも通知が飛ばされ、切断された事を知らせられた
                    }
                    finally
                    {
                        m_socket.Close();
                        m_socket = null;
                    }
                }
                // Closes a listener left from PassiveOpen, if one is still there.
                if (m_wrksock != null)
                {
                    m_wrksock.Close();
                    m_wrksock = null;
                }
                m_RemoteEndPoint = null;

                return true;
            }
            catch
            {
                // Any exception during shutdown or close is reported as false; a failed shutdown
                // still closes the socket.
                return false;
            }
        }

        //************************************************************************
        //　処理内容　
        //	 ポート通信を行う
        //
        //　引数
        //	writedata:　送信するデータ
        //
        //  戻り値
        //	 正常完了の場合true,エラーが発生した場合falseを返す
        //************************************************************************

        public bool Write(byte[] writedata)
        {
            // Blocks in Send for at most the 10-second send timeout. A null array throws
            // NullReferenceException before the try; only SocketException is turned into false.
            if (!Connected)
            {
                return false;
            } //接続されていなければfalse
            int datalen = writedata.Length;
            int iRetLen;
            try
            {
                iRetLen = m_socket.Send(writedata);

                // A partial send returns false, and the bytes already sent are not resent.
                if (datalen != iRetLen)
                {
                    return (false);
                }
            }
            catch (SocketException)
            {
                return false;
            }

            return (true); //すべて送信できていたら成功
        }
        //************************************************************************
        //　処理内容　
        //	 Socket通信を行う
        //
        //　引数
        //	なし
        //
        //  戻り値
        //	 正常完了の場合、読み込んだデータのバイト配列,
        //************************************************************************
        public byte[] Read()
        {
            // While this lock is held, Disconnect cannot close the socket until this read ends.
            lock (socketSyncObj)
            {
                // Reads exactly the count Available reports, so 40 available bytes give a 40-byte
                // array from one Receive call.
                int iMaxBufLen = InputBufferByteCount;
                if (iMaxBufLen < 0)
                {
                    return null;
                }
                if (iMaxBufLen == 0)
                {
                    return null;
                }

                byte[] byteBuffer = new byte[iMaxBufLen];

                lock (m_socket)
                {
                    try
                    {
                        // Getting fewer bytes than Available returns null and drops the bytes that
                        // were read; a timeout or socket error also returns null.
                        if (m_socket.Receive(byteBuffer, 0, iMaxBufLen, SocketFlags.None) != iMaxBufLen)
                        {
                            return (null);
                        }
                    }
                    catch (SocketException )
                    {
                        return null;
                    }

                }

                return (byteBuffer);
            }
        }
        /// <summary>
        /// Poll loop on the background thread: while Connected it reads and raises Received about
        /// every millisecond, otherwise it sleeps 100 ms. There is no pause handshake with
        /// Disconnect; the shared lock in Read keeps the two apart.
        /// </summary>
        private void chkReadBufferMethod()
        {
            chkReadBufferThreadEnd.Reset();
            while (true)
            {

                if (chkReadBufferRunning == false)
                {
                    break;
                }
                if (Connected)
                {
                    byte[] respData = Read();
                    if (respData != null)
                    {
                        RespCmdEventArgs e = new RespCmdEventArgs();
                        e.RespByteArray = respData;
                        // Runs the handler synchronously on this thread; with no subscriber the
                        // bytes read are dropped.
                        Received?.Invoke(this,e);
                    }
                    Thread.Sleep(1);
                }
                else
                {
                    Thread.Sleep(100);
                }
            }
            if (chkReadBufferRunning == true)
            {
                chkReadBufferRunning = false;
            }
            // Set once the loop has ended; Dispose waits for it.
            chkReadBufferThreadEnd.Set();
        }
    }
}
