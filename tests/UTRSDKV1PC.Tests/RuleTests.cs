using System;
using UTRSDKV1PC;
using Xunit;

/// <summary>The argument checks, NACK texts and reply routing that the reader jobs rest on.</summary>
public class RuleTests : ReaderTestBase
{
    [Fact]
    public void ArgumentChecksThrowBeforeAnythingIsSent()
    {
        // A Q of 16 is out of range for this call, as is a word count of 0 on the next line.
        UHF_InventoryOption inventory = new UHF_InventoryOption { Q = 16 };
        Assert.Throws<ArgumentOutOfRangeException>(() => Rfid.UHF_SetInventoryParam(UHF_ParamKind.Param_Command, inventory, UHF_MemBank.EPC, 0, 1, false));
        Assert.Throws<ArgumentOutOfRangeException>(() => Rfid.UHF_SetInventoryParam(UHF_ParamKind.Param_Command, new UHF_InventoryOption(), UHF_MemBank.EPC, 0, 0, false));
        Assert.Throws<ArgumentOutOfRangeException>(() => Rfid.UHF_Read(UHF_MemBank.EPC, 0, 33));
        Assert.Throws<ArgumentOutOfRangeException>(() => Rfid.UHF_InventoryReadCmd(UHF_MemBank.EPC, 0, 0, false));
        Assert.Throws<ArgumentOutOfRangeException>(() => Rfid.UHF_SetSelectParam(UHF_ParamKind.Param_Command, new UHF_SelectOption { maskLength = 129 }));
        Assert.Throws<ArgumentOutOfRangeException>(() => Rfid.UHF_SetAccessPassword(new byte[3]));
        Assert.Throws<ArgumentOutOfRangeException>(() => Rfid.UHF_Kill(new byte[5]));
        Assert.Throws<ArgumentOutOfRangeException>(() => Rfid.UHF_Write(UHF_MemBank.User, 0, new byte[3]));
        Assert.Throws<ArgumentOutOfRangeException>(() => Rfid.UHF_BlockWrite(UHF_MemBank.User, false, 0, 2, new byte[2]));
        Assert.Throws<ArgumentOutOfRangeException>(() => Rfid.UHF_SetExpandSelectParam(UHF_ParamKind.Param_Flash, new[] { new UHF_ExpandSelectOption() }, 1));
        Assert.Throws<ArgumentOutOfRangeException>(() => Rfid.UHF_GetExpandSelectParam(UHF_ParamKind.Param_Flash, out UHF_ExpandSelectOption[] unused));
        Assert.Throws<ArgumentOutOfRangeException>(() => Rfid.CallBuzzer(9));
        Assert.Empty(Reader.ReceivedFrames);
    }

    [Fact]
    public void NackTextsFollowTheReplyAndThePendingCommand()
    {
        // Nothing pending yet: reader NACKs are decoded as such.
        Assert.Equal(0, Rfid.SendData(FrameTests.Frame(0x4F, 0x77)));
        Assert.Equal("サポートされないコマンドです。または要求コードが識別されません。", Events(RFID_SendCommand.NACK)[0].TextData);

        byte[] badSum = FrameTests.Frame(0x4F, 0x80);
        // Bumping byte 6 spoils the frame, so a format-error NACK is expected instead.
        badSum[6]++;
        Assert.Equal(0, Rfid.SendData(badSum));
        // Events waits until two NACK events have arrived and takes the second one.
        Assert.Equal("コマンドが認識されません。形式エラーが発生しました。", Events(RFID_SendCommand.NACK, 2)[1].TextData);

        // A tag command pending: the tag's error code is decoded.
        Assert.Equal(0, Rfid.SetTransmitSignal(false));
        // With the transmit signal off and a read pending, AssertNack expects a return value of 1
        // and the tag's own error text.
        AssertNack(Rfid.UHF_Read(UHF_MemBank.EPC, 0, 1), "RFタグとの交信エラー(検出されない)");
    }

    [Fact]
    public void AckWithoutDataIsRoutedByThePendingCommand()
    {
        // With nothing pending, an ACK with no data is reported as Other.
        Assert.Equal(0, Rfid.SendData(FrameTests.Frame(0x42, 0x01, 0x00)));
        Assert.Equal(0, Events(RFID_SendCommand.Other)[0].InputData[3]);

        Assert.Equal(0, Rfid.SetActionMode(RFID_ScanMode.CommandScanMode, new ActionModeOption(), false));
        // Once SetActionMode is pending, the same kind of ACK is reported under SetActionMode
        // instead of Other.
        Assert.Equal(0, Last(RFID_SendCommand.SetActionMode).InputData[3]);
    }
}
