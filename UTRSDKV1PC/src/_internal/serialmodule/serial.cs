/*
 * Wraps one Windows COM port through kernel32 calls. Open builds the port name and opens it with
 * CreateFile, then sizes and purges its queues and writes a DCB and timeouts taken from the
 * properties. A background thread started by the constructor polls the port; while the port is
 * open it pulls queued bytes with Read and raises Received on that thread. Close and that thread
 * share ExecCloseHandle and CloseHandleEnd as a handshake, so the handle is closed only after
 * reading has stopped. Dispose stops the thread first and then closes the port. Win32 failures
 * come back as false, null or -1, mostly with LastError set.
 */
using System;
using System.IO.Ports;
using System.Runtime.InteropServices;
using UTRSDKV1PC.Util;
using System.Threading;

namespace UTRSDKV1PC._internal.serialmodule
{
    /// <summary>
    /// Each instance owns one port handle and one poll thread; the thread runs from construction
    /// until Dispose, whether or not a port is open.
    /// </summary>
    class serial : IDisposable
    {
        /// <summary>
        /// P/Invoke declarations for kernel32, with the constants and structures they take; the
        /// structures use sequential layout so their fields are marshalled in the order the native
        /// functions expect.
        /// </summary>
        private class Win32API
        {
            public enum APIConstants : uint
            {
                WAIT_OBJECT_0 = (0x00000000),
                WAIT_ABANDONED = (0x00000080),
                WAIT_ABANDONED_0 = (0x00000080),
                WAIT_FAILED = 0xFFFFFFFF,
                INFINITE = 0xFFFFFFFF
            }
            public enum APIErrors : int
            {
                ERROR_FILE_NOT_FOUND = 2,
                ERROR_INVALID_NAME = 123,
                ERROR_ACCESS_DENIED = 5,
                ERROR_INVALID_HANDLE = 6,
                ERROR_IO_PENDING = 997
            }
            /// <summary>
            /// Numeric codes written into DCB.Parity; ConvertToAPIParity maps the System.IO.Ports
            /// values onto them.
            /// </summary>
            public enum APIParity : byte
            {
                None = 0,
                Odd = 1,
                Even = 2,
                Mark = 3,
                Space = 4,
            }
            /// <summary>
            /// Numeric codes written into DCB.StopBits, where 0, 1 and 2 stand for one, one and a
            /// half and two stop bits.
            /// </summary>
            public enum APIStopBits : byte
            {
                One = 0,
                OnePointFive = 1,
                Two = 2,
            }
            public enum HandShaking : int
            {
                hsNO = 0,
                hsXONXOFF = 1,
                hsRTSCTS = 2,
                hsDTRDSR = 3,
            }
            [Flags]
            public enum EventFlags : UInt32
            {
                EV_NONE = 0x00000000,
                EV_RXCHAR = 0x00000001,     //1
                EV_RXFLAG = 0x00000002,     //2
                EV_TXEMPTY = 0x00000004,     //4
                EV_CTS = 0x00000008,     //8
                EV_DSR = 0x00000010,     //16
                EV_RLSD = 0x00000020,     //32
                EV_BREAK = 0x00000040,     //64
                EV_ERR = 0x00000080,     //128
                EV_RING = 0x00000100,     //256
                EV_PERR = 0x00000200,     //512
                EV_RX80FULL = 0x00000400,     //1024
                EV_EVENT1 = 0x00000800,     //2048
                EV_EVENT2 = 0x00001000,     //4096
                EV_POWER = 0x00002000,     //8192
                EV_ALL = 0x00003FFF,     //16383
            };
            [Flags]
            public enum CommErrorFlags : UInt32
            {
                RXOVER = 0x001,
                OVERRUN = 0x002,
                RXPARITY = 0x004,
                FRAME = 0x008,
                BREAK = 0x010,
                TXFULL = 0x100,
                PTO = 0x200,
                IOE = 0x400,
                DNS = 0x0800,
                OOP = 0x1000,
                MODE = 0x8000
            }
            [Flags]
            public enum CommModemStatusFlags : UInt32
            {
                MS_CTS_ON = 0x0010,
                MS_DSR_ON = 0x0020,
                MS_RING_ON = 0x0040,
                MS_RLSD_ON = 0x0080
            }
            public enum EscapeFunctions : UInt32
            {
                SETXOFF = 1,
                SETXON = 2,
                SETRTS = 3,
                CLRRTS = 4,
                SETDTR = 5,
                CLRDTR = 6,
                SETBREAK = 8,
                CLRBREAK = 9,
                SETIR = 10,
                CLRIR = 11,
            }
            [StructLayout(LayoutKind.Sequential)]
            public struct OVERLAPPED
            {
                public UInt32 Internal;
                public UInt32 InternalHigh;
                public UInt32 Offset;
                public UInt32 OffsetHigh;
                public IntPtr hEvent;
            }
            /// <summary>
            /// ClearCommError fills bitfield, cbInQue and cbOutQue of the instance passed to it;
            /// BytesToRead and BytesToWrite then read the two queue counts from it.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            public class COMSTAT
            {
                public UInt32 bitfield;

                public UInt32 cbInQue;
                public UInt32 cbOutQue;

                //----- COMSTAT bit field defenitions -----

                //bit fCtsHold : 1;
                public readonly UInt32 fCtsHoldMask = 0x00000001;
                public readonly int fCtsHoldShift = 0;

                //DWORD fDsrHold : 1;
                public readonly UInt32 fDsrHoldMask = 0x00000002;
                public readonly int fDsrHoldShift = 1;

                //DWORD fRlsdHold : 1;
                public readonly UInt32 fRlsdHoldMask = 0x00000004;
                public readonly int fRlsdHoldShift = 2;

                //DWORD fXoffHold : 1;
                public readonly UInt32 fXoffHoldMask = 0x00000008;
                public readonly int fXoffHoldShift = 3;

                //DWORD fXoffSent : 1;
                public readonly UInt32 fXoffSentMask = 0x00000010;
                public readonly int fXoffSentShift = 4;

                //DWORD fEof : 1;
                public readonly UInt32 fEofMask = 0x00000020;
                public readonly int fEofShift = 5;

                //DWORD fTxim : 1;
                public readonly UInt32 fTximMask = 0x00000040;
                public readonly int fTximShift = 6;

                //DWORD fReserved : 25;
            }

            /// <summary>
            /// Flags for PurgeComm; Open and the two Clear methods pass one flag per call.
            /// </summary>
            public enum PURGEFunctions : UInt32
            {
                PURGE_TXABORT = 0x0001,  // Kill the pending/current writes to the comm port.
                PURGE_RXABORT = 0x0002,  // Kill the pending/current reads to the comm port.
                PURGE_TXCLEAR = 0x0004,  // Kill the transmit queue if there.
                PURGE_RXCLEAR = 0x0008   // Kill the typeahead buffer if there.
            }
            /// <summary>
            /// Filled by GetCommTimeouts in Open, then overwritten field by field and written back
            /// with SetCommTimeouts.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            public struct COMMTIMEOUTS
            {
                public UInt32 ReadIntervalTimeout;
                public UInt32 ReadTotalTimeoutMultiplier;
                public UInt32 ReadTotalTimeoutConstant;
                public UInt32 WriteTotalTimeoutMultiplier;
                public UInt32 WriteTotalTimeoutConstant;
            }
            /// <summary>
            /// Sentinel handle value; pHandle holds it whenever the port counts as closed, and
            /// IsOpen compares against it.
            /// </summary>
            public const int INVALID_HANDLE_VALUE = -1;
            public const UInt32 GENERIC_READ = 0x80000000;
            public const UInt32 GENERIC_WRITE = 0x40000000;
            public const UInt32 OPEN_EXISTING = 3;
            public const int FILE_FLAG_OVERLAPPED = 0x40000000;
            public const int pcintDataBits = 8;
            public const int pcintStopBits = 0;
            public const UInt32 MAXUINT = 4294967295;
            /// <summary>
            /// Native device-control block. Open reads the current one, changes selected fields and
            /// writes it back, so fields it does not set keep the driver's values. fBitFields
            /// carries the native bit fields packed into one UInt32.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            public struct DCB
            {
                //From Winbase.h
                public UInt32 DCBlength;       /* sizeof(DCB)                     */
                public UInt32 BaudRate;        /* Baudrate at which running       */
                public UInt32 fBitFields;       /* Bit fielsd                      */
                public UInt16 wReserved;       /* Not currently used              */
                public UInt16 XonLim;          /* Transmit X-ON threshold         */
                public UInt16 XoffLim;         /* Transmit X-OFF threshold        */
                public byte ByteSize;         /* Number of bits/byte, 4-8        */
                public byte Parity;           /* 0-4=None,Odd,Even,Mark,Space    */
                public byte StopBits;         /* 0,1,2 = 1, 1.5, 2               */
                public char XonChar;          /* Tx and Rx X-ON character        */
                public char XoffChar;         /* Tx and Rx X-OFF character       */
                public char ErrorChar;        /* Error replacement char          */
                public char EofChar;          /* End of Input character          */
                public char EvtChar;          /* Received Event character        */
                public UInt16 wReserved1;      /* Fill for now.                   */
            };

            [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
            public static extern IntPtr CreateFile(
               string lpFileName,
               UInt32 dwDesiredAccess,
               UInt32 dwShareMode,
               UInt32 lpSecurityAttributes,
               UInt32 dwCreationDisposition,
               UInt32 dwFlagsAndAttributes,
               IntPtr hTemplateFile);
            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern UInt32 GetLastError();
            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern bool GetCommState(IntPtr hFile, ref DCB lpDCB);
            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern int SetCommState(IntPtr hFile, ref DCB lpDCB);
            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern int GetCommTimeouts(IntPtr hFile, ref COMMTIMEOUTS lpCommTimeouts);
            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern int SetCommTimeouts(IntPtr hFile, ref COMMTIMEOUTS lpCommTimeouts);
            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern int EscapeCommFunction(IntPtr hFile, UInt32 dwFunc);
            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern int CloseHandle(IntPtr hObject);
            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern int WriteFile(
                IntPtr hFile,
                ref byte lpBuffer,
                UInt32 nNumberOfBytesToWrite,
                ref UInt32 lpNumberOfBytesWritten,
                IntPtr lpOverlapped
                );
            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern int SetCommMask(IntPtr handle, UInt32 dwEvtMask);

            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern int WaitCommEvent(IntPtr hFile, ref UInt32 lpEvtMask, IntPtr lpOverlapped);
            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern int PurgeComm(IntPtr hFile, UInt32 dwFlags);
            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern int ClearCommError(IntPtr hFile, ref UInt32 lpErrors, COMSTAT lpStat);
            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern int ReadFile(
                IntPtr hFile,
                ref byte lpBuffer,
                UInt32 nNumberOfBytesToRead,
                ref UInt32 lpNumberOfBytesRead,
                IntPtr lpOverlapped
                );
            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern int SetupComm(IntPtr hFile, UInt32 dwInQueue, UInt32 dwOutQueue);
            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern IntPtr CreateEvent(IntPtr lpEventAttributes, int bManualReset, int bInitialState, string lpName);
            [DllImport("kernel32.dll")]
            public static extern int GetCommModemStatus(IntPtr hFile, ref uint lpModemStat);

            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern int WaitForSingleObject(IntPtr hHandle, UInt32 dwMilliseconds);
        }
        /// <summary>
        /// One shared COMSTAT that every ClearCommError call overwrites, so its counts reflect only
        /// the most recent BytesToRead or BytesToWrite call.
        /// </summary>
        private Win32API.COMSTAT pCOMSTAT = new Win32API.COMSTAT();
        /// <summary>
        /// Holds INVALID_HANDLE_VALUE while closed. The constructor sets it that way, as do a
        /// successful Close and a Read that cannot get the queue count.
        /// </summary>
        private IntPtr pHandle;
        /// <summary>
        /// Kept between calls; each Open refills it from GetCommState before changing it.
        /// </summary>
        private Win32API.DCB pDCB;
        private Win32API.COMMTIMEOUTS pCOMMTIMEOUTS;
        private Thread chkReadBufferThread;
        /// <summary>
        /// Set by the poll thread as its last step; Dispose waits on it to know the thread has left
        /// its loop.
        /// </summary>
        private ManualResetEvent chkReadBufferThreadEnd = new ManualResetEvent(false);
        /// <summary>
        /// The poll loop checks this once per pass and ends when it is false; only Dispose clears
        /// it from outside the thread.
        /// </summary>
        private bool chkReadBufferRunning = false;
        /// <summary>
        /// Set by the poll thread to confirm it has stopped reading after Close raises
        /// ExecCloseHandle; Close waits on it and then resets it.
        /// </summary>
        private ManualResetEvent CloseHandleEnd = new ManualResetEvent(false);

        // Dispose状態管理用フィールド
        private bool ExecCloseHandle = false;
        /// <summary>
        /// Makes Dispose calls after the first do nothing.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Queue size in bytes handed to SetupComm by Open; a change after Open applies only from
        /// the next Open.
        /// </summary>
        private int p_InputBufferSize = 8192;
        public int InputBufferSize
        {
            get
            {
                return (p_InputBufferSize);
            }
            set
            {
                try
                {
                    p_InputBufferSize = value;
                }
                catch (Exception e)
                {
                    throw (e);
                }
            }
        }

        private int p_OutputBufferSize = 8192;
        public int OutputBufferSize
        {
            get
            {
                return (p_OutputBufferSize);
            }
            set
            {
                try
                {
                    p_OutputBufferSize = value;
                }
                catch (Exception e)
                {
                    throw (e);
                }
            }
        }

        /// <summary>
        /// Milliseconds used by Open as the constant part of the read timeout; see the worked
        /// example there.
        /// </summary>
        private uint p_ReadTimeout = 1000;
        public uint ReadTimeout
        {
            get
            {
                return (p_ReadTimeout);
            }
            set
            {
                // The value is stored before the open check. When this throws, the new value is
                // still kept and takes effect at the next Open; the other port setters follow the
                // same order.
                p_ReadTimeout = value;
                if (IsOpen == true)
                    throw (new System.IO.IOException("ポートが開いているときに値が変更されました。"));
            }
        }

        private uint p_WriteTimeout = 1000;
        public uint WriteTimeout
        {
            get
            {
                return (p_WriteTimeout);
            }
            set
            {
                p_WriteTimeout = value;
                if (IsOpen == true)
                    throw (new System.IO.IOException("ポートが開いているときに値が変更されました。"));
            }
        }
        /// <summary>
        /// Win32 error code from the latest failure that was recorded; successful calls do not
        /// clear it.
        /// </summary>
        private uint p_LastError;
        public uint LastError
        {
            get
            {
                return (p_LastError);
            }
            set
            {
                p_LastError = value;
            }
        }

        /// <summary>
        /// Read only by Open, which picks the DCB bit pattern from whether this is NONE.
        /// </summary>
        private RFID_FlowControl p_FlowControl;
        public RFID_FlowControl FlowControl
        {
            get
            {
                return (p_FlowControl);
            }
            set
            {
                p_FlowControl = value;
            }

        }
        /// <summary>
        /// Checks only the stored handle and never asks the driver, so it stays true until Close
        /// succeeds or Read marks the port closed.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                if (pHandle == (IntPtr)Win32API.INVALID_HANDLE_VALUE)
                    return (false);
                return (true);
            }
        }

        /// <summary>
        /// Asks ClearCommError for the receive-queue count, a call that also clears the device's
        /// error state. Returns -1 when closed or when the call fails (after setting LastError),
        /// otherwise the count; for example 25 queued bytes give 25.
        /// </summary>
        public int BytesToRead
        {
            get
            {
                try
                {
                    if (IsOpen == false)
                        return (-1);
                    uint ErrorFlags = new uint();
                    if (Win32API.ClearCommError(pHandle, ref ErrorFlags, pCOMSTAT) == 0)
                    {
                        LastError = Win32API.GetLastError();
                        return (-1);
                    }

                    // A count of 2^31 or more turns negative in the int cast and is reported as
                    // -1, like a failure.
                    if ((int)pCOMSTAT.cbInQue < 0)
                        return (-1);
                    else if (pCOMSTAT.cbInQue == 0)
                        return (0);
                    else
                        return ((int)pCOMSTAT.cbInQue);
                }
                catch (Exception e)
                {
                    throw (e);
                }
            }
        }
        /// <summary>
        /// Same as BytesToRead, but for the transmit-queue count in cbOutQue.
        /// </summary>
        public int BytesToWrite
        {
            get
            {
                try
                {
                    if (IsOpen == false)
                        return (-1);
                    uint ErrorFlags = new uint();
                    if (Win32API.ClearCommError(pHandle, ref ErrorFlags, pCOMSTAT) == 0)
                    {
                        LastError = Win32API.GetLastError();
                        return (-1);
                    }

                    if ((int)pCOMSTAT.cbOutQue < 0)
                        return (-1);
                    else if (pCOMSTAT.cbOutQue == 0)
                        return (0);
                    else
                        return ((int)pCOMSTAT.cbOutQue);
                }
                catch (Exception e)
                {
                    throw (e);
                }
            }
        }
        private Parity p_Parity = Parity.None;
        public Parity Parity
        {
            get
            {
                return (p_Parity);
            }
            set
            {
                p_Parity = value;
                if (IsOpen == true)
                    throw (new System.IO.IOException("ポートが開いているときに値が変更されました。"));
            }
        }
        /// <summary>
        /// Maps System.IO.Ports.Parity to the DCB code; any value not listed falls back to None.
        /// </summary>
        private Win32API.APIParity ConvertToAPIParity(Parity pari)
        {
            switch (pari)
            {
                case Parity.Odd:
                    return (Win32API.APIParity.Odd);
                case Parity.Space:
                    return (Win32API.APIParity.Space);
                case Parity.Mark:
                    return (Win32API.APIParity.Mark);
                case Parity.Even:
                    return (Win32API.APIParity.Even);
                case Parity.None:
                default:
                    return (Win32API.APIParity.None);
            }
        }

        /// <summary>
        /// Open casts this to byte for DCB.ByteSize with no range check here; SetCommState decides
        /// whether the value is accepted.
        /// </summary>
        private int p_DataBits = 8;
        public int DataBits
        {
            get
            {
                return (p_DataBits);
            }
            set
            {
                p_DataBits = value;
                if (IsOpen == true)
                    throw (new System.IO.IOException("ポートが開いているときに値が変更されました。"));
            }
        }

        private StopBits p_StopBits = StopBits.One;
        public StopBits StopBits
        {
            get
            {
                return (p_StopBits);
            }
            set
            {
                p_StopBits = value;
                if (IsOpen == true)
                    throw (new System.IO.IOException("ポートが開いているときに値が変更されました。"));
            }
        }
        /// <summary>
        /// StopBits.None and any unlisted value become one stop bit, since the DCB codes have no
        /// entry for zero.
        /// </summary>
        private Win32API.APIStopBits ConvertToAPIStopBits(StopBits bits)
        {
            switch (bits)
            {
                case StopBits.OnePointFive:
                    return (Win32API.APIStopBits.OnePointFive);
                case StopBits.Two:
                    return (Win32API.APIStopBits.Two);
                case StopBits.None:
                default:
                    return (Win32API.APIStopBits.One);
            }
        }

        /// <summary>
        /// Raised on the poll thread, not on the thread that called Open; with no subscriber the
        /// bytes are still read from the port and dropped.
        /// </summary>
        public event ReceivedEventHandler Received;
        public delegate void ReceivedEventHandler(object sender, RespCmdEventArgs e);
        /// <summary>
        /// The poll thread starts here, before any Open, and idles in 100 ms steps until a port is
        /// open.
        /// </summary>
        public serial()
        {
            //システム初期化
            pHandle = (IntPtr)Win32API.INVALID_HANDLE_VALUE;
            chkReadBufferThread = new Thread(chkReadBufferMethod);
            chkReadBufferThread.IsBackground = true;
            // Set before the thread starts, so a Dispose that comes first still stops it.
            chkReadBufferRunning = true;
            // スレッドを開始する
            chkReadBufferThread.Start();
        }

        /// <summary>
        /// Dispose(false) skips stopping the poll thread and only calls Close.
        /// </summary>
        ~serial()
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
        /// Stops the poll thread before closing. By the time Close runs, chkReadBufferRunning is
        /// false, so Close closes the handle without the handshake.
        /// </summary>
        private void Dispose(bool disposing)
        {           //1.Dispose()が２重に呼ばれていないことを確認
            if (!disposed)
            {
                if (disposing)
                {
                    //２．他のコンテナ¥ ◆°レント クラスの参照をクリアする
                    if (chkReadBufferRunning)
                    {
                        chkReadBufferRunning = false;
                        // Blocks until the loop sees the flag, which can take one sleep plus any
                        // Read and Received handler in progress; Dispose called from a Received
                        // handler would wait on its own thread and never return.
                        chkReadBufferThreadEnd.WaitOne();
                        chkReadBufferThreadEnd.Reset();

                        // Dropped after use, since the thread it waited for has ended and is not
                        // restarted.
                        chkReadBufferThreadEnd = null;
                    }
                }
                //３．非管理リソースのクリーンアップ
                Close();

                disposed = true;
            }
        }
        /// <summary>
        /// Returns false with no side effects when a port is already open. Once CreateFile returns
        /// a valid handle, the poll thread counts the port as open and may call Read while the rest
        /// of Open is still configuring it.
        /// </summary>
        public bool Open(int portNo, uint baudRate)
        {
            if (IsOpen == true)
                return (false);
            // Opened for reading and writing; the share mode of 0 in the CreateFile call below
            // asks for exclusive access.
            uint dwAccess = Win32API.GENERIC_READ | Win32API.GENERIC_WRITE;
            string PortName = "";
            // Numbers above 9 need the \\.\COM device-namespace form; for example 3 gives COM3:
            // and 12 gives \\.\COM12 once the C# escapes are removed.
            if (portNo > 9)
            {
                PortName = "\\\\.\\COM" + Convert.ToString(portNo);
            }
            else
            {
                PortName = "COM" + Convert.ToString(portNo) + ":";
            }
            //ポートをオープンする
            pHandle = Win32API.CreateFile(PortName, dwAccess, 0, 0, Win32API.OPEN_EXISTING, 0, IntPtr.Zero);
            // ハンドルが無効な場合
            if (pHandle == (IntPtr)Win32API.INVALID_HANDLE_VALUE)
            {
                // エラー番号を取得
                LastError = Win32API.GetLastError();
                //ポートのオープンに失敗
                return (false);
            }

            //バッファサイズの設定
            Win32API.SetupComm(pHandle, (uint)InputBufferSize, (uint)OutputBufferSize);
            //バッファのクリア
            Win32API.PurgeComm(pHandle, (UInt32)(Win32API.PURGEFunctions.PURGE_RXCLEAR));
            // Neither purge result nor SetupComm's is checked; Open goes on to GetCommState either
            // way.
            Win32API.PurgeComm(pHandle, (UInt32)(Win32API.PURGEFunctions.PURGE_TXCLEAR));
            // ポートの設定を取得する
            if (!Win32API.GetCommState(pHandle, ref pDCB))
            {
                // On each failure after CreateFile, LastError is read before Close, so a failing
                // Close cannot replace the recorded code, and Close then releases the handle.
                LastError = Win32API.GetLastError();
                Close();
                return (false);
            }
            // ボーレート
            pDCB.BaudRate = baudRate;

            // NONE selects one fixed bit pattern; every other FlowControl value selects the same
            // second pattern.
            if (FlowControl == RFID_FlowControl.NONE)
            {
                pDCB.fBitFields = 1;
            }
            else
            {
                pDCB.fBitFields = 8197;
            }

            // For example DataBits 8 gives ByteSize 8; a value above 255 would wrap in the byte
            // cast.
            pDCB.ByteSize = (byte)DataBits;		// バイトごとのビット数

            //パリティビットの設定
            pDCB.Parity = (byte)ConvertToAPIParity(Parity);

            // ストップビット長の設定
            pDCB.StopBits = (byte)ConvertToAPIStopBits(StopBits);

            //XONフローの到達文字数
            pDCB.XoffLim = 512;
            //XOFFフローの到達文字数
            pDCB.XonLim = 2048;

            // Zeroes the end-of-input, event and error replacement characters.
            pDCB.EofChar = Convert.ToChar(0);
            pDCB.EvtChar = Convert.ToChar(0);
            pDCB.ErrorChar = Convert.ToChar(0);

            // 上記設定を適用する
            if (Win32API.SetCommState(pHandle, ref pDCB) == 0)
            {
                LastError = Win32API.GetLastError();
                Close();
                return (false);
            }

            // タイムアウトの設定値を取得
            if (Win32API.GetCommTimeouts(pHandle, ref pCOMMTIMEOUTS) == 0)
            {
                LastError = Win32API.GetLastError();
                Close();
                return (false);
            }
            //タイムアウトの設定
            //ReadIntervalTimeout		:受信した2文字間のタイムアウト秒数
            //ReadTotalTimeoutMultiplier:受信バイト数に乗算するタイムアウト秒数
            //ReadTotalTimeoutConstant	:受信時にベースとする総合タイムアウト秒数
            //WriteTotalTimeoutMultiplier:送信バイト数に乗算するタイムアウト秒数
            //WriteTotalTimeoutConstant	:送信時にベースとする総合タイムアウト秒数
            pCOMMTIMEOUTS.ReadIntervalTimeout = UInt32.MaxValue;
            // The read total timeout is 10 ms per requested byte plus ReadTimeout. Asking for 100
            // bytes with the default 1000 ms allows 10*100+1000 = 2000 ms, but Read asks only for
            // bytes already queued.
            pCOMMTIMEOUTS.ReadTotalTimeoutMultiplier = 10;
            pCOMMTIMEOUTS.ReadTotalTimeoutConstant = ReadTimeout;
            // Writes follow the same rule: 50 bytes with the default WriteTimeout of 1000 ms may
            // take up to 10*50+1000 = 1500 ms before WriteFile returns short.
            pCOMMTIMEOUTS.WriteTotalTimeoutMultiplier = 10;
            pCOMMTIMEOUTS.WriteTotalTimeoutConstant = WriteTimeout;
            // 上記設定をタイムアウトに適用する
            if (Win32API.SetCommTimeouts(pHandle, ref pCOMMTIMEOUTS) == 0)
            {
                LastError = Win32API.GetLastError();
                Close();
                return (false);
            }
            // Reports IsOpen rather than a constant; it is false only if the handle was reset
            // since CreateFile, for example by Read on the poll thread.
            return (IsOpen);
        }
        /// <summary>
        /// Close first asks the poll thread to stop reading and waits until it acknowledges, so the
        /// handle is never closed during a ReadFile. It blocks until that thread answers, so it
        /// must not be called from a Received handler, which runs on that thread. Once Dispose has
        /// stopped the thread there is nothing to wait for.
        /// </summary>
        public bool Close()
        {
            if (IsOpen == true)
            {
                try
                {
                    // A request is made only while the poll thread runs and none is pending; after
                    // Dispose has stopped the thread, the handle is closed straight away.
                    if (ExecCloseHandle == false && chkReadBufferRunning)
                    {
                        ExecCloseHandle = true;
                        CloseHandleEnd.WaitOne();
                        // Reset so the next Close waits for a new confirmation instead of reusing
                        // this one.
                        CloseHandleEnd.Reset();
                    }

                    // If CloseHandle fails the handle is kept, so IsOpen stays true and a later
                    // Close can try again.
                    if (Win32API.CloseHandle(pHandle) == 0)
                    {
                        LastError = Win32API.GetLastError();
                        return (false);
                    }
                    else
                    {
                        pHandle = (IntPtr)Win32API.INVALID_HANDLE_VALUE;
                    }
                }
                finally
                {
                    // Runs on every path, failure included, so the poll thread resumes reading a
                    // still-open port instead of staying paused.
                    if (ExecCloseHandle == true)
                    {
                        ExecCloseHandle = false;
                    }
                }
            }
            // Also true when the port was already closed.
            return (true);
        }
        /// <summary>
        /// Blocking write with no OVERLAPPED, bounded by the write timeout set in Open. A null
        /// array throws at the Length read. With an empty array, writedata[0] throws inside the
        /// try, the empty catch swallows it, and since both lengths are 0 the method returns true
        /// without writing.
        /// </summary>
        public bool Write(byte[] writedata)
        {
            if (IsOpen == false)
            {
                return false;
            } //ポートが閉じていたらfalse
            uint datalen = (uint)writedata.Length;
            uint writelen = 0;

            // Write and Read lock the same instance, so a write never overlaps a read from the
            // poll thread.
            lock (this)
            {
                try
                {
                    if (Win32API.WriteFile(pHandle, ref writedata[0], datalen, ref writelen, IntPtr.Zero) == 0)
                    {
                        LastError = Win32API.GetLastError();
                        return (false);
                    }
                }
                catch { }
            }

            // A short write, for example after the timeout, returns false without setting
            // LastError.
            if (datalen != writelen)
            {
                return (false);
            }
            return (true); //すべて送信できていたら成功
        }

        /// <summary>
        /// Called by the poll thread about every millisecond; bytes taken by any other caller are
        /// not raised through Received. Returns the queued bytes, or null when none are queued or
        /// on any failure.
        /// </summary>
        public byte[] Read()
        {
            lock (this)
            {
                try
                {

                    uint readBufLen = 0;

                    //受信バイト数の取得
                    int readRealLen = 0;
                    // BytesToRead also records LastError when ClearCommError fails.
                    readRealLen = BytesToRead;

                    // A negative count marks the port closed, so IsOpen turns false and the poll
                    // loop goes idle.
                    if (readRealLen < 0)
                    {
                        pHandle = (IntPtr)Win32API.INVALID_HANDLE_VALUE;
                        return null;
                    }

                    // Here null means only that nothing is queued, but callers see the same null
                    // as for errors.
                    if (readRealLen == 0)
                    {
                        return (null);
                    }

                    // Sized to the queued count, so 25 queued bytes give a 25-byte array filled by
                    // one ReadFile call.
                    Byte[] buf = new Byte[readRealLen];

                    if (Win32API.ReadFile(pHandle, ref buf[0], (uint)readRealLen, ref readBufLen, IntPtr.Zero) == 0)
                    {
                        return null;
                    }

                    // A short read returns null, and the bytes it did read are dropped.
                    if (readBufLen != readRealLen)
                    {
                        return (null);
                    }

                    return (buf);
                }
                catch { }
                // Reached only after the empty catch has swallowed an exception.
                return null;
            }
        }
        /// <summary>
        /// Discards received bytes not yet read; a PurgeComm failure returns false without setting
        /// LastError.
        /// </summary>
        public bool ClearInputBuffer()
        {
            if (IsOpen == false)
                return (false);
            if (Win32API.PurgeComm(pHandle, (UInt32)(Win32API.PURGEFunctions.PURGE_RXCLEAR)) == 0)
                return (false);
            return (true);
        }
        /// <summary>
        /// Same for bytes still waiting to be sent.
        /// </summary>
        public bool ClearOutputBuffer()
        {
            if (IsOpen == false)
                return (false);
            if (Win32API.PurgeComm(pHandle, (UInt32)(Win32API.PURGEFunctions.PURGE_TXCLEAR)) == 0)
                return (false);
            return (true);
        }

        /// <summary>
        /// Poll loop. While the port is open it reads and raises Received about every millisecond,
        /// on this thread. When Close sets ExecCloseHandle, it stops reading and signals
        /// CloseHandleEnd once per request. CloseHandleEndFlag keeps the signal from repeating and
        /// is cleared when reading resumes or the port is seen closed, so the next request is
        /// answered too. While the port is closed it idles in 100 ms steps.
        /// </summary>
        private void chkReadBufferMethod()
        {
            // Resets the shared signals at thread start, so nothing left from construction is
            // taken as a stop or close confirmation.
            chkReadBufferThreadEnd.Reset();
            ExecCloseHandle = false;
            CloseHandleEnd.Reset();

            byte[] respData;
            bool CloseHandleEndFlag = false;
            while (true)
            {
                // Checked once per pass, so Dispose waits up to one sleep (1 or 100 ms) plus the
                // rest of the current pass.
                if (chkReadBufferRunning == false)
                {
                    break;
                }
                if (IsOpen)
                {
                    if (ExecCloseHandle == true)
                    {
                        if (CloseHandleEndFlag == false)
                        {
                            CloseHandleEnd.Set();
                            CloseHandleEndFlag = true;
                        }
                        // While the request stands the thread keeps looping without reading, until
                        // Close clears ExecCloseHandle in its finally block.
                        Thread.Sleep(1);
                    }
                    else
                    {
                        if (CloseHandleEndFlag == true)
                        {
                            CloseHandleEndFlag = false;
                        }

                        respData = Read();
                        if (respData != null)
                        {
                            RespCmdEventArgs e = new RespCmdEventArgs();
                            e.RespByteArray = respData;
                            // The handler runs synchronously here, so a slow handler delays both
                            // the next read and the next confirmation to Close.
                            Received?.Invoke(this, e);
                        }
                        Thread.Sleep(1);
                    }
                }
                else
                {
                    CloseHandleEndFlag = false;
                    Thread.Sleep(100);
                }
            }
            if (chkReadBufferRunning == true)
            {
                chkReadBufferRunning = false;
            }
            // Final signal that Dispose waits on; set once the loop has ended.
            chkReadBufferThreadEnd.Set();
        }

    }
}
