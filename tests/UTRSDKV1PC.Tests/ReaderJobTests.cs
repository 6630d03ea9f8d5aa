using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UTRSDKV1PC;
using Xunit;

/// <summary>One test per reader job (../shared/JOBS.md), over LAN against the reader stand-in.</summary>
public class ReaderJobTests : ReaderTestBase
{
    /// <summary>
    /// The EPC is the 12 bytes after words 0 and 1 of bank 1 (CRC and PC in the Gen2 layout). This
    /// is what J17 reads from word 2 for 6 words.
    /// </summary>
    private byte[] Epc(int tag)
    {
        return Reader.Tags[tag].Banks[1].Skip(4).Take(12).ToArray();
    }

    [Fact]
    public void J01_ConnectDisconnectAndRefusedPort()
    {
        Assert.True(Rfid.Connected);
        Assert.True(Rfid.Disconnect());
        Assert.False(Rfid.Connected);

        Rfid.RemoteHost = "127.0.0.1";
        Rfid.RemotePort = Reader.Port;
        Assert.True(Rfid.Connect());
        Assert.True(Rfid.Connected);

        // Start and stop a listener to get a port that is free and so refuses a connection.
        TcpListener unused = new TcpListener(IPAddress.Loopback, 0);
        unused.Start();
        int port = ((IPEndPoint)unused.LocalEndpoint).Port;
        unused.Stop();
        // A refused connection throws instead of returning false.
        Assert.ThrowsAny<SocketException>(() => new RFIDControl().Connect("127.0.0.1", port));
    }

    [Fact]
    public void J03_ChipVersionAndSerialNumber()
    {
        // false asks for the chip version and true for the serial number, as the two expected
        // texts show.
        Assert.Equal(0, Rfid.GetCHIPVersion(false));
        Assert.Equal("2.100 STAND", Last(RFID_SendCommand.GetCHIPVersion).TextData);
        Assert.Equal(0, Rfid.GetCHIPVersion(true));
        Assert.Equal("SN00000042", Last(RFID_SendCommand.GetCHIPVersion).TextData);
    }

    [Fact]
    public void J04_GetErrorReportsTheLastErrorByte()
    {
        // Reading User word 40 fails with result 1. The next GetError reports that failure's error
        // byte at InputData[5].
        Assert.Equal(1, Rfid.UHF_Read(UHF_MemBank.User, 40, 1));
        Assert.Equal(0, Rfid.GetError());
        Assert.Equal(0x03, Last(RFID_SendCommand.GetError).InputData[5]);
    }

    [Fact]
    public void J05_ActionModeReadsBackAsSet()
    {
        ActionModeOption option = new ActionModeOption { UseBuzzer = RFID_UseBuzzer.Unuse };
        // The last argument false applies the mode without saving it; J09 shows only a saved mode
        // survives Restart.
        Assert.Equal(0, Rfid.SetActionMode(RFID_ScanMode.UHFInventoryReadMode, option, false));
        Assert.Equal(0, Rfid.GetActionMode());
        byte[] reply = Last(RFID_SendCommand.GetActionMode).InputData;
        // In the GetActionMode reply, byte 5 holds the mode and byte 7 the option byte.
        Assert.Equal((byte)RFID_ScanMode.UHFInventoryReadMode, reply[5]);
        ActionModeOption read = new ActionModeOption(reply[7]);
        Assert.Equal(RFID_UseBuzzer.Unuse, read.UseBuzzer);
        // The baud rate was never set, yet it reads back as 115200.
        Assert.Equal(RFID_BaudRate.BaudRate115200, read.BaudRate);
    }

    [Fact]
    public void J06_AutoReadModesReportEachTag()
    {
        Assert.Equal(0, Rfid.SetActionMode(RFID_ScanMode.UHFInventoryMode, new ActionModeOption(), false));
        // In an auto mode the reader sends tags unasked, so the test only waits for the events.
        List<InputEventArgs> tags = Events(RFID_SendCommand.UHFInventory, 3);
        Assert.Equal(new[] { Epc(0), Epc(1), Epc(2) }, tags.Select(t => t.EPC));

        // TID from word 1 for 2 words is TID bytes 2 to 5; the loop below checks MemBankData
        // against Skip(2).Take(4).
        Assert.Equal(0, Rfid.UHF_SetInventoryParam(UHF_ParamKind.Param_Auto, new UHF_InventoryOption(), UHF_MemBank.TID, 1, 2, true));
        Assert.Equal(0, Rfid.SetActionMode(RFID_ScanMode.UHFInventoryReadMode, new ActionModeOption(), false));
        List<InputEventArgs> reads = Events(RFID_SendCommand.UHFInventoryRead, 3);
        Assert.Equal(3, reads.Count);
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(Epc(i), reads[i].EPC);
            Assert.Equal(Reader.Tags[i].Banks[2], reads[i].TID);
            Assert.Equal(Reader.Tags[i].Banks[2].Skip(2).Take(4), reads[i].MemBankData);
        }
    }

    [Fact]
    public void J07_BuzzerAndLed()
    {
        // Two calls are made, but only one raises a CallBuzzer event. The first frame's data, at
        // offset 4, is 00 02.
        Assert.Equal(0, Rfid.CallBuzzer(2));
        Assert.Equal(0, Rfid.CallBuzzer(3, true));
        Assert.Single(Events(RFID_SendCommand.CallBuzzer));
        Assert.Equal(new byte[] { 0x00, 0x02 }, Reader.ReceivedFrames[0].Skip(4).Take(2));
        Assert.Equal(0, Rfid.CallLEDBuzzer(0, RFID_LEDMode.Blink, 1, 4, 2));
        Assert.Equal(0x57, Last(RFID_SendCommand.CallLEDBuzzer).InputData[4]);
    }

    [Fact]
    public void J08_TransmitSignalOffFindsNoTag()
    {
        Assert.Equal(0, Rfid.SetTransmitSignal(false));
        Assert.Equal(0, Rfid.UHF_InventoryCmd());
        // With count 0, Events returns at once, so this checks only what arrived before
        // UHF_InventoryCmd returned.
        Assert.Empty(Events(RFID_SendCommand.UHFInventoryCmd, 0));
        // With the signal off, the count event reports zero tags; with it back on, all three are
        // found.
        Assert.Equal(0, Last(RFID_SendCommand.UHFInventoryCmdCount).BinaryData[0]);

        Assert.Equal(0, Rfid.SetTransmitSignal(RFID_TransmitSignal.On));
        Assert.Equal(0, Rfid.UHF_InventoryCmd());
        Assert.Equal(3, Last(RFID_SendCommand.UHFInventoryCmdCount).BinaryData[0]);
    }

    [Fact]
    public void J09_RestartDropsUnsavedSettings()
    {
        // Saved with true, then changed to CommandScanMode without saving. Restart brings back the
        // saved mode.
        Assert.Equal(0, Rfid.SetActionMode(RFID_ScanMode.UHFInventoryMode, new ActionModeOption(), true));
        Assert.Equal(0, Rfid.SetActionMode(RFID_ScanMode.CommandScanMode, new ActionModeOption(), false));
        Assert.Equal(0, Rfid.Restart());
        Assert.Equal(0, Rfid.GetActionMode());
        Assert.Equal((byte)RFID_ScanMode.UHFInventoryMode, Last(RFID_SendCommand.GetActionMode).InputData[5]);
    }

    [Fact]
    public void J10_FlashWriteReadAndInit()
    {
        Assert.Equal(0, Rfid.WriteFLASH(0x10, 0x5A));
        Assert.Equal(0, Rfid.ReadFLASH(0x10, out byte value));
        Assert.Equal(0x5A, value);
        Assert.Equal(0, Rfid.InitFLASH());
        Assert.Equal(0, Rfid.ReadFLASH(0x10, out value));
        // InitFLASH returns every address to 0xFF, including the one written above.
        Assert.Equal(0xFF, value);
    }

    [Fact]
    public void J11_InventoryParametersReadBackPerKind()
    {
        UHF_ParamKind[] kinds = { UHF_ParamKind.Param_Command, UHF_ParamKind.Param_Auto, UHF_ParamKind.Param_Flash };
        foreach (UHF_ParamKind kind in kinds)
        {
            // Each kind gets values built from k, so a read-back can't pass with another kind's
            // settings. With k = 1: Q 10, address 0x01020305, 6 words, tid true.
            byte k = (byte)kind;
            UHF_InventoryOption set = new UHF_InventoryOption
            {
                Session = (UHF_Session)k, Sel = UHF_Sel.NotSL, TRext = UHF_TRext.UsePilotTone, M = UHF_M.M8, DR = UHF_DR.DR8,
                Q = (byte)(9 + k), Qmin = 2, Qmax = 14, UseQ_AutoResize = false, UseAntiCollision = true, UseSelectCmd = false,
                InventoryTarget = UHF_InventoryTarget.InventoryB,
            };
            Assert.Equal(0, Rfid.UHF_SetInventoryParam(kind, set, (UHF_MemBank)k, 0x01020304u + k, (byte)(5 + k), k == 1));
        }
        // All kinds are set before any is read, so a set that overwrote another kind would show
        // here.
        foreach (UHF_ParamKind kind in kinds)
        {
            byte k = (byte)kind;
            Assert.Equal(0, Rfid.UHF_GetInventoryParam(kind, out UHF_InventoryOption got, out UHF_MemBank bank, out uint address, out byte words, out bool tid));
            Assert.Equal((UHF_Session)k, got.Session);
            Assert.Equal(UHF_Sel.NotSL, got.Sel);
            Assert.Equal(UHF_TRext.UsePilotTone, got.TRext);
            Assert.Equal(UHF_M.M8, got.M);
            Assert.Equal(UHF_DR.DR8, got.DR);
            Assert.Equal(9 + k, got.Q);
            Assert.Equal(2, got.Qmin);
            Assert.Equal(14, got.Qmax);
            Assert.False(got.UseQ_AutoResize);
            Assert.True(got.UseAntiCollision);
            Assert.False(got.UseSelectCmd);
            Assert.Equal(UHF_InventoryTarget.InventoryB, got.InventoryTarget);
            Assert.Equal((UHF_MemBank)k, bank);
            Assert.Equal(0x01020304u + k, address);
            Assert.Equal(5 + k, words);
            Assert.Equal(k == 1, tid);
        }
    }

    [Fact]
    public void J12_SelectAndExpandSelectReadBack()
    {
        UHF_SelectOption select = new UHF_SelectOption
        {
            MemBank = UHF_MemBank.TID, Action = UHF_Action.Act_101b, Target = UHF_Target.Inventoried_S2,
            Truncate = UHF_Truncate.Enable, startMaskAdd = 0x00010020, maskLength = 12, maskValue = new byte[] { 0xE2, 0x00 },
        };
        // A 12-bit mask is carried in two bytes.
        Assert.Equal(0, Rfid.UHF_SetSelectParam(UHF_ParamKind.Param_Flash, select));
        Assert.Equal(0, Rfid.UHF_GetSelectParam(UHF_ParamKind.Param_Flash, out UHF_SelectOption got));
        Assert.Equal(UHF_MemBank.TID, got.MemBank);
        Assert.Equal(UHF_Action.Act_101b, got.Action);
        Assert.Equal(UHF_Target.Inventoried_S2, got.Target);
        Assert.Equal(UHF_Truncate.Enable, got.Truncate);
        Assert.Equal(0x00010020u, got.startMaskAdd);
        Assert.Equal(12, got.maskLength);
        Assert.Equal(new byte[] { 0xE2, 0x00 }, got.maskValue);

        UHF_ExpandSelectOption[] entries =
        {
            new UHF_ExpandSelectOption { MemBank = UHF_MemBank.EPC, Action = UHF_Action.Act_001b, startMaskAdd = 0x20, maskLength = 16, maskValue = new byte[] { 0x30, 0x00 } },
            new UHF_ExpandSelectOption { MemBank = UHF_MemBank.User, Target = UHF_Target.Inventoried_S1, Truncate = UHF_Truncate.Enable, startMaskAdd = 4 },
        };
        // 2 is the number of entries given; the reader keeps more slots than that.
        Assert.Equal(0, Rfid.UHF_SetExpandSelectParam(UHF_ParamKind.Param_Auto, entries, 2));
        Assert.Equal(0, Rfid.UHF_GetExpandSelectParam(UHF_ParamKind.Param_Auto, out UHF_ExpandSelectOption[] read));
        // Read-back always returns 7 entries. The slots not written keep Target Inventoried_S0.
        Assert.Equal(7, read.Length);
        Assert.Equal(UHF_Action.Act_001b, read[0].Action);
        Assert.Equal(0x20u, read[0].startMaskAdd);
        Assert.Equal(16, read[0].maskLength);
        // Only the first two bytes are compared, since the read-back mask is longer.
        Assert.Equal(new byte[] { 0x30, 0x00 }, read[0].maskValue.Take(2));
        Assert.Equal(UHF_MemBank.User, read[1].MemBank);
        Assert.Equal(UHF_Target.Inventoried_S1, read[1].Target);
        Assert.Equal(UHF_Truncate.Enable, read[1].Truncate);
        Assert.Equal(4u, read[1].startMaskAdd);
        Assert.Equal(UHF_Target.Inventoried_S0, read[2].Target);
    }

    [Fact]
    public void J13_RadioParametersReadBack()
    {
        UHF_AntennaParamOption antenna = new UHF_AntennaParamOption { Ant0_en = false, Ant1_en = true, Ant3_en = true, AntennaIDOut = false };
        Assert.Equal(0, Rfid.UHF_SetAntennaParam(UHF_ParamKind.Param_Command, antenna));
        Assert.Equal(0, Rfid.UHF_GetAntennaParam(UHF_ParamKind.Param_Command, out UHF_AntennaParamOption gotAntenna));
        // Ant2_en and AntennaSwitching were left unset and read back false and NoControl.
        Assert.Equal(new[] { false, true, false, true, false }, new[] { gotAntenna.Ant0_en, gotAntenna.Ant1_en, gotAntenna.Ant2_en, gotAntenna.Ant3_en, gotAntenna.AntennaIDOut });
        Assert.Equal(RFID_AntennaSwitching.NoControl, gotAntenna.AntennaSwitching);

        UHF_TxPowerParamOption power = new UHF_TxPowerParamOption { Tx_Power = 270, Tx_OnTime = 4000, Tx_OffTime = 100, LBT_Time = 10 };
        Assert.Equal(0, Rfid.UHF_SetTxPowerParam(UHF_ParamKind.Param_Flash, power));
        Assert.Equal(0, Rfid.UHF_GetTxPowerParam(UHF_ParamKind.Param_Flash, out UHF_TxPowerParamOption gotPower));
        Assert.Equal(new[] { 270, 4000, 100, 10 }, new[] { gotPower.Tx_Power, gotPower.Tx_OnTime, gotPower.Tx_OffTime, gotPower.LBT_Time });

        UHF_FrequencyParamOption frequency = new UHF_FrequencyParamOption
        {
            FrequencyUseChannelKounai = (RFID_FrequencyChannelKounai)0x21, FrequencyUseChannelActive = (RFID_FrequencyChannelActive)0xA2,
        };
        Assert.Equal(0, Rfid.UHF_SetFrequencyParam(UHF_ParamKind.Param_Command, frequency));
        Assert.Equal(0, Rfid.UHF_GetFrequencyParam(UHF_ParamKind.Param_Command, out UHF_FrequencyParamOption gotFrequency));
        // Neither channel nor the Tokushou channel was set; the values below come from the
        // reader's defaults.
        Assert.Equal(RFID_FrequencyChannel.Ch26, gotFrequency.StartFrequencyChannel);
        Assert.Equal(RFID_FrequencyChannel.Ch26, gotFrequency.NowFrequencyChannel);
        Assert.Equal((RFID_FrequencyChannelKounai)0x21, gotFrequency.FrequencyUseChannelKounai);
        Assert.Equal(RFID_FrequencyChannelTokushou.ChALL, gotFrequency.FrequencyUseChannelTokushou);
        Assert.Equal((RFID_FrequencyChannelActive)0xA2, gotFrequency.FrequencyUseChannelActive);

        UHF_RFTAGComParamOption com = new UHF_RFTAGComParamOption { RSSIFilterFunc = true, TargetABAutoChange = false, RSSI = -60, InventoryRetryCount = 3, ReadWriteRetryCount = 5 };
        Assert.Equal(0, Rfid.UHF_SetRFTAGComParam(UHF_ParamKind.Param_Auto, com));
        Assert.Equal(0, Rfid.UHF_GetRFTAGComParam(UHF_ParamKind.Param_Auto, out UHF_RFTAGComParamOption gotCom));
        Assert.True(gotCom.RSSIFilterFunc);
        Assert.False(gotCom.TargetABAutoChange);
        // FrequencyScanMode was left unset and reads back as CarrierSensePriority.
        Assert.Equal(RFID_FrequencyScanMode.CarrierSensePriority, gotCom.FrequencyScanMode);
        Assert.Equal(new[] { -60, 3, 5 }, new[] { gotCom.RSSI, gotCom.InventoryRetryCount, gotCom.ReadWriteRetryCount });

        UHF_EPCParamOption epc = new UHF_EPCParamOption { EPCBuffering = true, AntennaSwitchingResponse = true, CarrierSenseRespose = false };
        Assert.Equal(0, Rfid.UHF_SetEPCParam(UHF_ParamKind.Param_Command, epc));
        Assert.Equal(0, Rfid.UHF_GetEPCParam(UHF_ParamKind.Param_Command, out UHF_EPCParamOption gotEpc));
        Assert.Equal(new[] { true, false, true, false }, new[] { gotEpc.EPCBuffering, gotEpc.InventoryCycleResponse, gotEpc.AntennaSwitchingResponse, gotEpc.CarrierSenseRespose });
    }

    [Fact]
    public void J14_AccessPasswordUnlocksAPasswordLockedBank()
    {
        byte[] password = { 0x11, 0x22, 0x33, 0x44 };
        // Reserved words 2 and 3 hold the tag's access password (Gen2 layout). The reader's own
        // password still differs from it.
        Assert.Equal(0, Rfid.UHF_BlockWrite(UHF_MemBank.Reserved, false, 2, 2, password));
        Assert.Equal(0, Rfid.UHF_Lock(new UHF_UserLockOption { User_PasswordWrite_Mask = true, User_PasswordWrite_Action = true }));
        // With password-write locked, a User write fails until the reader presents the matching
        // password.
        AssertNack(Rfid.UHF_Write(UHF_MemBank.User, 0, new byte[] { 1, 2 }), MemoryLock);

        Assert.Equal(0, Rfid.UHF_SetAccessPassword(password));
        Assert.Equal(0, Rfid.UHF_Write(UHF_MemBank.User, 0, new byte[] { 1, 2 }));
        Assert.Equal(new byte[] { 1, 2 }, Read(UHF_MemBank.User, 0, 1));
    }

    [Fact]
    public void J15_InventoryReportsEachTagThenTheCount()
    {
        Assert.Equal(0, Rfid.UHF_InventoryCmd());
        List<InputEventArgs> tags = Events(RFID_SendCommand.UHFInventoryCmd);
        Assert.Equal(3, tags.Count);
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(Epc(i), tags[i].EPC);
            Assert.Equal(new byte[] { 0x30, 0x00 }, tags[i].PC);
            Assert.Equal(Reader.Tags[i].Rssi, tags[i].RSSI);
        }
        Assert.Equal(new byte[] { 3 }, Last(RFID_SendCommand.UHFInventoryCmdCount).BinaryData);
        // The overload with an argument must also succeed.
        Assert.Equal(0, Rfid.UHF_InventoryCmd(300));
    }

    [Fact]
    public void J16_InventoryReadReportsMemoryAndTid()
    {
        Assert.Equal(0, Rfid.UHF_Write(UHF_MemBank.User, 0, new byte[] { 0xAB, 0xCD }));
        Assert.Equal(0, Rfid.UHF_InventoryReadCmd(UHF_MemBank.User, 0, 2, true));
        List<InputEventArgs> tags = Events(RFID_SendCommand.UHFInventoryReadCmd);
        Assert.Equal(3, tags.Count);
        // Word 0 holds the bytes written; word 1 was never written and reads as zero.
        Assert.Equal(new byte[] { 0xAB, 0xCD, 0, 0 }, tags[0].MemBankData);
        Assert.Equal(Epc(2), tags[2].EPC);
        Assert.Equal(Reader.Tags[2].Banks[2], tags[2].TID);
        Assert.Equal(3, Last(RFID_SendCommand.UHFInventoryReadCmdCount).BinaryData[0]);

        // Cleared so that the indexes below count only the second inventory's events.
        ClearEvents();
        // EPC bank from word 2 for 6 words is the EPC itself. With the TID flag false, TID stays
        // null.
        Assert.Equal(0, Rfid.UHF_InventoryReadCmd(UHF_MemBank.EPC, 2, 6, false));
        Assert.Equal(Epc(1), Events(RFID_SendCommand.UHFInventoryReadCmd)[1].MemBankData);
        Assert.Null(Events(RFID_SendCommand.UHFInventoryReadCmd)[1].TID);
    }

    [Fact]
    public void J17_ReadReturnsTheBankWordsAndNacksPastTheBank()
    {
        Assert.Equal(Epc(0), Read(UHF_MemBank.EPC, 2, 6));
        // Words 30 to 33 run past the end of the User bank.
        AssertNack(Rfid.UHF_Read(UHF_MemBank.User, 30, 4), "RFタグとの交信エラー(メモリオーバーラン)");
    }

    [Fact]
    public void J18_WritesAndEraseReadBack()
    {
        Assert.Equal(0, Rfid.UHF_Write(UHF_MemBank.User, 0, new byte[] { 1, 2 }));
        // Words 1 and 2 from BlockWrite and word 3 from BlockWrite2 join word 0. That gives 8
        // bytes over 4 words.
        Assert.Equal(0, Rfid.UHF_BlockWrite(UHF_MemBank.User, true, 1, 2, new byte[] { 3, 4, 5, 6 }));
        Assert.Equal(0, Rfid.UHF_BlockWrite2(UHF_MemBank.User, false, 3, 1, new byte[] { 7, 8 }));
        Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, Read(UHF_MemBank.User, 0, 4));
        // Erase zeroes words 1 and 2 and leaves words 0 and 3.
        Assert.Equal(0, Rfid.UHF_BlockErase(UHF_MemBank.User, 1, 2));
        Assert.Equal(new byte[] { 1, 2, 0, 0, 0, 0, 7, 8 }, Read(UHF_MemBank.User, 0, 4));
    }

    [Fact]
    public void J19_EncodeWritesEachSectionThenLocks()
    {
        byte[] kill = { 0xA1, 0xA2, 0xA3, 0xA4 };
        byte[] epc = { 0x35, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
        byte[] user = { 0x55, 0x66 };
        UHF_EncodeOption option = new UHF_EncodeOption { Lock = true, Reserved_Rewrite = true, EPC_Rewrite = true, User_Rewrite = true };
        UHF_UserLockOption userLock = new UHF_UserLockOption { User_PermaLock_Mask = true, User_PermaLock_Action = true };
        // Kill password at Reserved word 0 for 2 words, EPC at word 2 for 6 words, user data at
        // word 3 for 1 word. Then User is perma-locked.
        Assert.Equal(0, Rfid.UHF_Encode(false, false, option, 2, 0, kill, 6, 2, epc, 1, 3, user,
            new UHF_EPCLockOption(), new UHF_TIDLockOption(), userLock, new UHF_AccessPwdLockOption(), new UHF_KillPwdLockOption()));
        Assert.Equal(kill, Read(UHF_MemBank.Reserved, 0, 2));
        Assert.Equal(epc, Read(UHF_MemBank.EPC, 2, 6));
        Assert.Equal(user, Read(UHF_MemBank.User, 3, 1));
        // The perma-lock from the encode refuses any later User write.
        AssertNack(Rfid.UHF_Write(UHF_MemBank.User, 0, new byte[] { 0, 0 }), MemoryLock);
    }

    /// <summary>
    /// calls[i] is paired with row i of banks; both must keep the same length and order.
    /// </summary>
    public static IEnumerable<object[]> LockCases()
    {
        Func<RFIDControl, int>[] calls =
        {
            r => r.UHF_Lock(new UHF_EPCLockOption { EPC_PermaLock_Mask = true, EPC_PermaLock_Action = true }),
            r => r.UHF_Lock(new UHF_TIDLockOption { TID_PermaLock_Mask = true, TID_PermaLock_Action = true }),
            r => r.UHF_Lock(new UHF_UserLockOption { User_PermaLock_Mask = true, User_PermaLock_Action = true }),
            r => r.UHF_Lock(new UHF_AccessPwdLockOption { AccessPwd_PermaLock_Mask = true, AccessPwd_PermaLock_Action = true }),
            r => r.UHF_Lock(new UHF_KillPwdLockOption { KillPwd_PwdReadWrite_Mask = true, KillPwd_PwdReadWrite_Action = true }),
            r => r.UHF_Lock(new UHF_EPCLockOption(), new UHF_UserLockOption { User_PasswordWrite_Mask = true, User_PasswordWrite_Action = true }),
            r => r.UHF_Lock(new UHF_AccessPwdLockOption(), new UHF_KillPwdLockOption { KillPwd_PermaLock_Mask = true, KillPwd_PermaLock_Action = true }),
            r => r.UHF_Lock(new UHF_EPCLockOption(), new UHF_TIDLockOption { TID_PasswordWrite_Mask = true, TID_PasswordWrite_Action = true },
                new UHF_UserLockOption(), new UHF_AccessPwdLockOption(), new UHF_KillPwdLockOption()),
        };
        // The bank and word that each call locks, and one that it leaves writable.
        object[,] banks =
        {
            { UHF_MemBank.EPC, 2u, UHF_MemBank.User, 0u }, { UHF_MemBank.TID, 0u, UHF_MemBank.EPC, 2u },
            { UHF_MemBank.User, 0u, UHF_MemBank.TID, 0u }, { UHF_MemBank.Reserved, 2u, UHF_MemBank.Reserved, 0u },
            { UHF_MemBank.Reserved, 0u, UHF_MemBank.Reserved, 2u }, { UHF_MemBank.User, 5u, UHF_MemBank.EPC, 3u },
            { UHF_MemBank.Reserved, 1u, UHF_MemBank.Reserved, 3u }, { UHF_MemBank.TID, 5u, UHF_MemBank.User, 5u },
        };
        for (int i = 0; i < calls.Length; i++)
        {
            yield return new object[] { calls[i], banks[i, 0], banks[i, 1], banks[i, 2], banks[i, 3] };
        }
    }

    [Theory]
    [MemberData(nameof(LockCases))]
    public void J20_LockedBankRefusesWrites(Func<RFIDControl, int> lockCall, UHF_MemBank locked, uint word, UHF_MemBank open, uint openWord)
    {
        // A tag access password that the reader's (still zero) one does not match.
        Assert.Equal(0, Rfid.UHF_BlockWrite(UHF_MemBank.Reserved, false, 2, 2, new byte[] { 1, 2, 3, 4 }));
        // The lock itself must succeed even though the passwords differ.
        Assert.Equal(0, lockCall(Rfid));
        AssertNack(Rfid.UHF_Write(locked, word, new byte[] { 9, 9 }), MemoryLock);
        Assert.Equal(0, Rfid.UHF_Write(open, openWord, new byte[] { 9, 9 }));
    }

    [Fact]
    public void J21_KillRemovesTheTagOnlyWithTheRightPassword()
    {
        byte[] password = { 0xDE, 0xAD, 0xBE, 0xEF };
        byte[] killed = Epc(0);
        Assert.Equal(0, Rfid.UHF_BlockWrite(UHF_MemBank.Reserved, false, 0, 2, password));
        // A wrong kill password is refused and leaves the tag in place.
        AssertNack(Rfid.UHF_Kill(new byte[] { 1, 2, 3, 4 }), "RFタグとの交信エラー(Killに失敗)");
        Assert.Equal(0, Rfid.UHF_Kill(password));

        // Only the inventory after the kill counts, so earlier events are dropped.
        ClearEvents();
        Assert.Equal(0, Rfid.UHF_InventoryCmd());
        List<InputEventArgs> tags = Events(RFID_SendCommand.UHFInventoryCmd);
        Assert.Equal(2, tags.Count);
        Assert.DoesNotContain(tags, t => t.EPC.SequenceEqual(killed));
    }

    [Fact]
    public void J22_ThroughCommandAndHandle()
    {
        UHF_ThroughCmdOption option = new UHF_ThroughCmdOption { ThroughCmdType = UHF_ThroughCmdType.Send };
        // The expected data shows the second argument sets the reply length. 4 pads three bytes
        // with a zero; 2 cuts them to two.
        Assert.Equal(0, Rfid.UHF_ThroughCmd(option, 4, 3, new byte[] { 0xA1, 0xA2, 0xA3 }));
        Assert.Equal(new byte[] { 0xA1, 0xA2, 0xA3, 0x00 }, Last(RFID_SendCommand.UHFThroughCmd).BinaryData);
        option.ThroughCmdType = UHF_ThroughCmdType.SpecifyTimeout;
        Assert.Equal(0, Rfid.UHF_ThroughCmd(option, 2, 3, new byte[] { 0xB1, 0xB2, 0xB3 }, 5));
        Assert.Equal(new byte[] { 0xB1, 0xB2 }, Last(RFID_SendCommand.UHFThroughCmd).BinaryData);

        Assert.Equal(0, Rfid.UHF_GetHandle());
        byte[] first = Last(RFID_SendCommand.UHFGetHandle).BinaryData;
        Assert.Equal(2, first.Length);
        Assert.Equal(0, Rfid.UHF_GetHandle());
        // Each GetHandle returns a 2-byte handle that differs from the one before.
        Assert.NotEqual(first, Last(RFID_SendCommand.UHFGetHandle).BinaryData);
    }

    [Fact]
    public void J23_CheckAntennaTellsWhetherItIsEnabled()
    {
        Assert.Equal(0, Rfid.UHF_SetAntennaParam(UHF_ParamKind.Param_Command, new UHF_AntennaParamOption { Ant0_en = false, Ant2_en = true }));
        Assert.Equal(0, Rfid.UHF_CheckAntenna(2));
        // Reply bytes 4 to 6 are 0x44, the antenna number, and 1 if it is enabled or 0 if not.
        // Antenna 0 was disabled above.
        Assert.Equal(new byte[] { 0x44, 2, 1 }, Last(RFID_SendCommand.UHFCheckAntenna).InputData.Skip(4).Take(3));
        Assert.Equal(0, Rfid.UHF_CheckAntenna(0));
        Assert.Equal(new byte[] { 0x44, 0, 0 }, Last(RFID_SendCommand.UHFCheckAntenna).InputData.Skip(4).Take(3));
    }

    [Fact]
    public void J24_RawFramesAndTheSentFrameEvent()
    {
        List<byte[]> sent = new List<byte[]>();
        Rfid.UTRSendCmd += (s, frame) => sent.Add(frame);
        // SelectRW(3) puts 3 in byte 1 of the next frame, where Frame writes 0x00.
        Rfid.SelectRW(3);
        Assert.Equal(0, Rfid.GetError());
        Assert.Equal(3, sent.Single()[1]);
        // UTRSendCmd passes the exact bytes the reader received.
        Assert.Equal(sent[0], Reader.ReceivedFrames.Last());

        byte[] raw = FrameTests.Frame(0x4F, 0x90);
        // SendData sends the bytes as given, and its reply is classed Other. It does not raise
        // UTRSendCmd, so sent still holds one frame.
        Assert.Equal(0, Rfid.SendData(raw));
        Assert.Contains(Events(RFID_SendCommand.Other), e => e.InputData[4] == 0x90);
        Assert.Equal(raw, Reader.ReceivedFrames.Last());
        Assert.Single(sent);
        // Over LAN there is no serial buffer to clear, and both calls return false.
        Assert.False(Rfid.ClearSerialInputBuffer());
        Assert.False(Rfid.ClearSerialOutputBuffer());
    }
}
