/*
 * Unit tests of the rules under the jobs: config order, tool lookup by button name, access checks,
 * backup intervals, a failed save, the lock file and log file names. Each test starts from Reset's
 * plain folder and calls the classes directly, without showing a window.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using SolutionCenter.DataClasses;
using Xunit;
using static SolutionCenter.Tests.Folder;

namespace SolutionCenter.Tests {
    /// <summary>
    /// The rules that the jobs rest on.
    /// </summary>
    public class RuleTests {
        public RuleTests() {
            Reset();
        }

        [Fact]
        public void Configs_come_by_ID_with_the_shared_ones_first() {
            // Read-only, as a config folder that only the administrator may change.
            File.SetAttributes(Write("Configs/B.xml", ConfigXml(1)), FileAttributes.ReadOnly);
            // C has ID 0 and comes first; B and A share ID 1, and the shared B comes before the
            // personal A.
            Write("Configs/C.xml", ConfigXml(0));
            Write("UserConfigs/" + Login + "/A.xml", ConfigXml(1));

            // The XML sets no Name, yet the names come out as C, B and A, so each config is named
            // after its file.
            var configs = new SolutionCenter { ActualUser = new AccessConfiguration.AccessValue() }.DeserializeXmlToConfig();

            Assert.Equal(new[] { "C", "B", "A" }, configs.Select(c => c.Name));
        }

        [Fact]
        public void GetTCbyName_takes_the_button_name_with_either_prefix() {
            var config = new Config();
            var tool = new ToolConfig { Name = "Werkzeug" };
            config.ToolConfigs.Add(tool);

            // One prefix is stripped and the rest must equal the tool's Name, so Proc#Fehlt finds
            // nothing and gives null.
            Assert.Same(tool, config.GetTCbyName("Proc#Werkzeug"));
            Assert.Same(tool, config.GetTCbyName("Doc#Werkzeug"));
            Assert.Null(config.GetTCbyName("Proc#Fehlt"));
        }

        [Theory]
        [InlineData(false, false, false, true, true)]
        [InlineData(true, true, false, true, false)]
        [InlineData(true, false, true, false, true)]
        public void Access_protection_asks_for_AllowView_and_AllowConfig(bool protection, bool allowView, bool allowConfig, bool view, bool configure) {
            // Without protection anyone may view and configure; with it, viewing needs AllowView
            // and configuring needs AllowConfig, each on its own, as the third row shows.
            var access = new AccessConfiguration { AccessProtectionEnabled = protection };
            var user = new AccessConfiguration.AccessValue("Anna", "anna") { AllowView = allowView, AllowConfig = allowConfig };

            Assert.Equal(view, access.ProveUser(user));
            Assert.Equal(configure, access.ProveUserConfiguration(user));
        }

        [Theory]
        [InlineData(BackupIntervall.alle10Minuten, 10)]
        [InlineData(BackupIntervall.stündlich, 60)]
        [InlineData(BackupIntervall.alle2Stunden, 120)]
        [InlineData(BackupIntervall.täglich, 1440)]
        [InlineData(BackupIntervall.alle2Tage, 2880)]
        [InlineData(BackupIntervall.wöchentlich, 10080)]
        public void Backup_runs_again_one_Intervall_later(BackupIntervall intervall, int minutes) {
            // Both folders must exist for ProcessBackup to copy between them.
            Directory.CreateDirectory(PathOf("work/quelle"));
            Directory.CreateDirectory(PathOf("work/ziel"));
            var sysConfig = new SysConfig();
            var backup = new Backup { Name = "Sicherung", Intervall = intervall, SourceDirectory = PathOf("work/quelle"), DestinationDirectory = PathOf("work/ziel") };
            sysConfig.BackupConfig.Backups.Add(backup);

            // ProcessBackup returns true on success and sets NextExecution one Intervall after
            // LastExecution, for example täglich as 24 × 60 = 1440 minutes.
            Assert.True(backup.ProcessBackup(sysConfig));

            Assert.Equal(minutes, (backup.NextExecution - backup.LastExecution.Value).TotalMinutes, 2);
        }

        [Fact]
        public void Backup_leaves_no_plain_system_configuration_when_the_save_fails() {
            var sysConfig = new SysConfig();
            var backup = new Backup { Name = "Sicherung" };
            sysConfig.BackupConfig.Backups.Add(backup);
            // An empty, read-only SysConfig.dat makes the save fail.
            File.SetAttributes(Write("SysConfig.dat", ""), FileAttributes.ReadOnly);

            backup.ProcessBackup(sysConfig);

            // The plain copy in c:\Temp must still hold what Reset wrote, so a failed save writes
            // nothing there.
            Assert.Equal("<SysConfig />", File.ReadAllText(PathOf("c:/Temp/SysConfig.xml")));
        }

        [Fact]
        public void Lock_is_refused_while_another_holder_keeps_it() {
            // Another holder's Lock.lk makes Lock return false and leaves the file as it was.
            Write("Lock.lk", "anderer Halter");

            Assert.False(LockManager.Lock());
            Assert.Equal("anderer Halter", File.ReadAllText(PathOf("Lock.lk")));
        }

        [Fact]
        public void Log_file_name_takes_a_date_with_slashes() {
            var culture = Thread.CurrentThread.CurrentCulture;
            // en-US short dates use slashes, which a file name can't hold, so the log name must
            // carry the date as M-d-yyyy.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try {
                Logger.Log("Logon", "test", "[Test]", new AccessConfiguration.AccessValue("Test", "testuser"));

                Assert.True(File.Exists(PathOf("Logs/[" + DateTime.Today.ToString("M-d-yyyy") + "] testuser.log")));
            }
            finally {
                // The culture is restored even when an assertion fails, so that later tests on
                // this thread keep their own.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
