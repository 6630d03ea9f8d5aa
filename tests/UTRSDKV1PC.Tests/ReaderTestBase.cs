using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UTRReaderStandIn;
using UTRSDKV1PC;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>An RFIDControl connected over LAN to a reader stand-in started on a free port.</summary>
public abstract class ReaderTestBase : IDisposable
{
    protected readonly ReaderStandIn Reader = new ReaderStandIn();
    protected readonly RFIDControl Rfid = new RFIDControl();
    private readonly List<InputEventArgs> m_events = new List<InputEventArgs>();

    protected ReaderTestBase()
    {
        Rfid.ResponseRFID += (s, e) => { lock (m_events) { m_events.Add(e); } };
        Assert.True(Rfid.Connect("127.0.0.1", Reader.Start(0)));
    }

    /// <summary>The events raised so far for one SendCommand, waiting up to 2 s for count of them.</summary>
    protected List<InputEventArgs> Events(RFID_SendCommand cmd, int count = 1)
    {
        DateTime limit = DateTime.Now.AddSeconds(2);
        while (true)
        {
            List<InputEventArgs> found;
            lock (m_events) { found = m_events.Where(e => e.SendCommand == cmd).ToList(); }
            if (found.Count >= count || DateTime.Now > limit) { return found; }
            Thread.Sleep(10);
        }
    }

    protected InputEventArgs Last(RFID_SendCommand cmd)
    {
        return Events(cmd).Last();
    }

    protected void ClearEvents()
    {
        lock (m_events) { m_events.Clear(); }
    }

    /// <summary>Reads words of the first tag through UHF_Read.</summary>
    protected byte[] Read(UHF_MemBank bank, uint address, byte words)
    {
        Assert.Equal(0, Rfid.UHF_Read(bank, address, words));
        return Last(RFID_SendCommand.UHFRead).MemBankData;
    }

    protected const string MemoryLock = "RFタグとの交信エラー(メモリロック)";

    /// <summary>Asserts that a command returned 1 and raised a NACK event with the given text.</summary>
    protected void AssertNack(int result, string text)
    {
        Assert.Equal(1, result);
        Assert.Equal(text, Last(RFID_SendCommand.NACK).TextData);
    }

    public void Dispose()
    {
        Rfid.Dispose();
        Reader.Stop();
    }
}
