/*
 * Registers a custom event log source under the Application log during setup; RunInstaller(true)
 * marks the class for discovery by setup tooling. Install runs the base step first, then creates
 * the source only if it is absent, logs progress to the install context, and writes one
 * information entry with event ID 1000 once the new source is confirmed. Commit, Rollback and
 * Uninstall only call the base class and add no removal of the source.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Configuration.Install;


namespace WinAppSetupCustomAction
{
    [RunInstaller(true)]
    public class class1 : System.Configuration.Install.Installer
    {
        /// <summary>
        /// SourceExists searches every log on the machine, so a source already registered under
        /// another log takes the else branch.
        /// </summary>
        private const string SOURCE_NAME = "消火器ミテピッ";
        private const string LOG_NAME = "Application";
        /// <summary>
        /// カスタムイベントログソースを登録するプロセスのインストーラ
        /// </summary>
        public override void Install(IDictionary state)
        {
            base.Install(state);
            try
            {
                // ログソースが未登録かチェック
                if (!EventLog.SourceExists(SOURCE_NAME))
                {
                    // ログソースを作成
                    EventLog.CreateEventSource(SOURCE_NAME, LOG_NAME);
                    Context.LogMessage("イベントログソース '" + SOURCE_NAME + "' を作成しました");
                    
                    // カスタムログソースが正しく登録されたか確認し、テストイベントを記録
                    if (EventLog.SourceExists(SOURCE_NAME))
                    {
                        EventLog.WriteEntry(SOURCE_NAME, "インストール完了。イベントログが正常に初期化されました。", 
                            EventLogEntryType.Information, 1000);
                    }
                }
                else
                {
                    Context.LogMessage("イベントログソース '" + SOURCE_NAME + "' は既に存在します");
                }
            }
            catch (Exception ex)
            {
                // Source checks and creation can throw without administrative rights; the
                // exception is only logged, so setup completes without the source.
                Context.LogMessage("イベントログソース作成中にエラーが発生しました: " + ex.Message);
                // エラーは記録するが、インストールは中断しない
            }
        }
        /// <summary>
        /// コミット対応
        /// </summary>
        public override void Commit(IDictionary state)
        {
            base.Commit(state);
        }
        /// <summary>
        /// ロールバック対応
        /// </summary>
        public override void Rollback(IDictionary state)
        {
            base.Rollback(state);
        }
        /// <summary>
        /// アンインストール対応
        /// </summary>
        public override void Uninstall(IDictionary state)
        {
            base.Uninstall(state);
        }
    }
}
