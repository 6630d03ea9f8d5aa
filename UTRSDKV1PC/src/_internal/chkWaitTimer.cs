using System;

namespace UTRSDKV1PC._internal
{
    /// <summary>
    /// 待ち時間の監視タイマ
    /// </summary>
    internal class chkWaitTimer
    {
        internal enum TimerType
        {
            /// <summary>指定ミリ秒でタイマを(再)起動する</summary>
            Start,
            /// <summary>最後に起動した時間が過ぎたかを調べる</summary>
            Wait,
        }

        /// <summary>タイムアウトする時刻</summary>
        private DateTime m_LimitTime = DateTime.MinValue;

        /// <summary>
        /// タイマを起動する、またはタイムアウトを調べる
        /// </summary>
        /// <param name="type">Start:起動 Wait:確認</param>
        /// <param name="msec">起動時の待ち時間(ms)</param>
        /// <returns>Wait時、タイムアウトしていればtrue</returns>
        public bool ChkWait(TimerType type, ushort msec)
        {
            if (type == TimerType.Start)
            {
                // msec is a ushort, so the longest wait is 65535 ms. Each Start replaces the
                // previous limit.
                m_LimitTime = DateTime.Now.AddMilliseconds(msec);
                return false;
            }

            // Before the first Start the limit is DateTime.MinValue, so Wait reports a timeout at
            // once.
            return DateTime.Now >= m_LimitTime;
        }
    }
}
