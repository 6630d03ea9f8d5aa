using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UTRReaderStandIn;
using UTRSDKV1PC;
using Xunit;

/// <summary>
/// J2 over a stand-in serial line: socat links a pty as COM&lt;n&gt; in the working directory to the
/// reader stand-in's TCP port. Run with LD_PRELOAD=stubs/serial/ptyshim.so (see README). Mono's
/// SerialPort never raises DataReceived, so the replies do not come back here.
/// </summary>
public class SerialPortTests
{
    [Fact]
    public void J02_OpenSendAndCloseASerialPort()
    {
        ReaderStandIn reader = new ReaderStandIn();
        int tcpPort = reader.Start(0);
        int portNo = 100 + tcpPort % 800;
        string link = Path.Combine(Environment.CurrentDirectory, "COM" + portNo);
        Process socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + link + " tcp:127.0.0.1:" + tcpPort) { UseShellExecute = false });
        RFIDControl rfid = new RFIDControl();
        try
        {
            for (int i = 0; i < 100 && !File.Exists(link); i++) { Thread.Sleep(50); }
            byte[] shown = null;
            rfid.UTRSendCmd += (s, frame) => shown = frame;
            rfid.ResponseRFID += (s, e) => { };
            rfid.SerialConnTimeout = 50;
            Assert.Equal(100u, rfid.SerialConnTimeout);
            rfid.FlowControl = RFID_FlowControl.RTSCTS;
            Assert.Equal(RFID_FlowControl.RTSCTS, rfid.FlowControl);
            rfid.FlowControl = RFID_FlowControl.NONE;
            rfid.Timeout = 100;

            Assert.True(rfid.Open(portNo));
            Assert.True(rfid.IsOpen);
            Assert.True(rfid.ClearSerialInputBuffer());
            Assert.True(rfid.ClearSerialOutputBuffer());
            Assert.Equal(2, rfid.GetROMVersion());
            for (int i = 0; i < 100 && reader.ReceivedFrames.Count == 0; i++) { Thread.Sleep(50); }
            Assert.Equal(shown, reader.ReceivedFrames.Single());

            Assert.True(rfid.Close());
            Assert.False(rfid.IsOpen);
            Assert.False(rfid.Open(portNo + 1000));
        }
        finally
        {
            rfid.Dispose();
            socat.Kill();
            File.Delete(link);
            reader.Stop();
        }
    }
}
