using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UTRSDKV1PC;
using Xunit;

/// <summary>Framing and waiting rules, against a TcpListener that the test drives byte by byte.</summary>
public class FrameTests
{
    /// <summary>
    /// Frame layout: 0x02, 0x00, command, data length, data, 0x03, then the low byte of the sum of
    /// all bytes so far, then 0x0D. For Frame(0x4F, 0x90) that is 02 00 4F 01 90 03 E5 0D, since 2
    /// + 0x4F + 1 + 0x90 + 3 = 0xE5. The length is cast to a byte, so data over 255 bytes would
    /// wrap.
    /// </summary>
    public static byte[] Frame(byte cmd, params byte[] data)
    {
        byte[] head = new byte[] { 0x02, 0x00, cmd, (byte)data.Length }.Concat(data).Concat(new byte[] { 0x03 }).ToArray();
        return head.Concat(new byte[] { (byte)head.Sum(b => b), 0x0D }).ToArray();
    }

    /// <summary>Connects an RFIDControl to a listener whose accepted client goes to serve.</summary>
    private static RFIDControl ConnectTo(Action<NetworkStream> serve, out Thread server)
    {
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint for
        // Connect.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        server = new Thread(() =>
        {
            using (TcpClient client = listener.AcceptTcpClient())
            {
                serve(client.GetStream());
            }
            // Only one client is ever accepted; the listener closes once serve returns.
            listener.Stop();
        });
        server.Start();
        RFIDControl rfid = new RFIDControl();
        Assert.True(rfid.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port));
        return rfid;
    }

    [Fact]
    public void ReplyInTwoPiecesAfterStrayBytesCompletesTheCommand()
    {
        // Three stray bytes, including a 0x0D, come before the frame. The client must skip them
        // and rebuild the text "1.23 456789" from the data 0x90 "123456789".
        byte[] reply = new byte[] { 0xFF, 0x0D, 0x41 }.Concat(Frame(0x30, new byte[] { 0x90 }.Concat(Encoding.ASCII.GetBytes("123456789")).ToArray())).ToArray();
        RFIDControl rfid = ConnectTo(stream =>
        {
            // The command is read first so that the reply answers a request the client has already
            // sent.
            stream.Read(new byte[64], 0, 64);
            // Splitting at byte 9 puts the frame's start and its end in two separate reads.
            stream.Write(reply, 0, 9);
            Thread.Sleep(200);
            stream.Write(reply, 9, reply.Length - 9);
            // Keeps the socket open until the client has read and handled the whole reply.
            Thread.Sleep(500);
        }, out Thread server);
        string text = null;
        rfid.ResponseRFID += (s, e) => text = e.TextData;

        Assert.Equal(0, rfid.GetROMVersion());
        Assert.Equal("1.23 456789", text);
        server.Join();
        rfid.Dispose();
    }

    [Fact]
    public void NoReplyReturnsTimeoutAfterTimeoutHasPassed()
    {
        // The server stays silent past the 400 ms Timeout, so the client sees a timeout rather
        // than a closed connection.
        RFIDControl rfid = ConnectTo(stream => Thread.Sleep(1500), out Thread server);
        rfid.ResponseRFID += (s, e) => { };
        rfid.Timeout = 400;
        Stopwatch watch = Stopwatch.StartNew();

        // 2 is the timeout result, returned no earlier than Timeout.
        Assert.Equal(2, rfid.GetROMVersion());
        Assert.True(watch.ElapsedMilliseconds >= 400);
        server.Join();
        rfid.Dispose();
    }

    [Fact]
    public void WithoutConnectionCommandsReturnMinusOne()
    {
        RFIDControl rfid = new RFIDControl();
        // Without a connection, commands return -1.
        Assert.Equal(-1, rfid.GetROMVersion());
        Assert.Equal(-1, rfid.UHF_InventoryCmd());
    }
}
