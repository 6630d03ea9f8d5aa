using System;
using System.Collections;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Linq;
using WinAppSetupCustomAction;
using Xunit;

/// <summary>J26: the setup custom action, with Context set as the installer host sets it.</summary>
public class CustomActionTests
{
    private static class1 NewAction()
    {
        // Install and Commit run with a Context as under the installer host; the empty argument
        // array gives no parameters.
        return new class1 { Context = new InstallContext(null, new string[0]) };
    }

    [Fact]
    public void J26_FirstInstallRegistersTheSourceAndWritesEntry1000()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        // Mono's EventLog keeps its logs under this fresh temp directory, so the Application log
        // starts empty and the machine's own log is untouched.
        Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + dir);
        try
        {
            class1 action = NewAction();
            action.Install(new Hashtable());
            action.Commit(new Hashtable());
            Assert.True(EventLog.SourceExists("消火器ミテピッ"));
            // Single() fails unless Install and Commit together wrote exactly one entry.
            EventLogEntry entry = new EventLog("Application").Entries.Cast<EventLogEntry>().Single();
            Assert.Equal(1000, entry.InstanceId);
            Assert.Equal("消火器ミテピッ", entry.Source);
            Assert.Equal("インストール完了。イベントログが正常に初期化されました。", entry.ReplacementStrings.Single());

            // A second install, with the source already present, must not add a second entry.
            NewAction().Install(new Hashtable());
            Assert.Single(new EventLog("Application").Entries.Cast<EventLogEntry>());
            NewAction().Uninstall(new Hashtable());
        }
        finally
        {
            // Cleared before the directory goes, so later tests see the default event log store.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
            Directory.Delete(dir, true);
        }
    }
}
