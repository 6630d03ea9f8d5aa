using System;
using System.Windows.Forms;

namespace UTRSDKV1PC._internal
{
    /// <summary>
    /// 送信したコマンドと受信した応答を紐付ける通信待ちデータ
    /// </summary>
    internal class responseWaiter
    {
        /// <summary>送信したコマンド</summary>
        public RFID_SendCommand SendCmd = RFID_SendCommand.Other;
        /// <summary>受信した応答の種類(ACK/NACK)</summary>
        public UTRCmdKind RecvCmd = UTRCmdKind.ACK;
        /// <summary>応答を受信して待ちを終了する</summary>
        public volatile bool ExitTimer = false;

        private chkWaitTimer m_Timer = new chkWaitTimer();

        /// <summary>
        /// 応答を受信するまで待つ
        /// </summary>
        /// <param name="msec">待ち時間(ms)</param>
        /// <returns>応答を受信した:true タイムアウト:false</returns>
        public bool Wait(ushort msec)
        {
            m_Timer.ChkWait(chkWaitTimer.TimerType.Start, msec);
            // A busy loop on the calling thread that pumps messages on every turn.
            while (true)
            {
                //DoEventsを入れないとResponseRFIDが呼び出されない。
                Application.DoEvents();

                // Checked before the timeout, so a reply flagged on the last turn still returns
                // true.
                if (ExitTimer == true)
                {
                    return true;
                }
                if (m_Timer.ChkWait(chkWaitTimer.TimerType.Wait, msec) == true)
                {
                    return false;
                }
            }
        }
    }
}
