/*
 * Integration tests that drive the real SolutionCenter window: each test starts from Reset's plain
 * folder and writes config XML, scripts or a system configuration. It then starts the form as
 * Program does, clicks buttons or toolbar items, or calls private timer handlers by reflection.
 * Finally it checks the controls, the saved system configuration, or the output that a tool's
 * shell script writes to work/out.txt. Dispose disposes every open form, so that no window reaches
 * into the next test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SolutionCenter.DataClasses;
using Xunit;
using static SolutionCenter.Tests.Folder;

namespace SolutionCenter.Tests {
    /// <summary>
    /// One test a job, through the window as Program starts it.
    /// </summary>
    public class JobTests : IDisposable {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test begins with no configs, logs or
        /// state files and a plain &lt;SysConfig /&gt; in c:\Temp\SysConfig.xml.
        /// </summary>
        public JobTests() {
            Reset();
        }

        public void Dispose() {
            // ToList copies the forms first, because disposing a form removes it from
            // Application.OpenForms, which would otherwise change during the loop.
            foreach (var form in Application.OpenForms.Cast<Form>().ToList()) {
                form.Dispose();
            }
        }

        [Fact]
        public void Start_draws_the_first_config_and_the_toolbar() {
            // Werkzeug gets a visible documentation button labelled Hilfe; Web sets no
            // DokuButtonSichtbar and so gets only its tool button.
            Write("Configs/Standard.xml", ConfigXml(1,
                ToolXml("Werkzeug", "/bin/true", "<DokuButtonSichtbar>true</DokuButtonSichtbar><NameInfo>Hilfe</NameInfo>"),
                ToolXml("Web", "/bin/true")));
            // A personal config of the current login with ID 2, so it comes after the shared
            // Standard with ID 1.
            Write("UserConfigs/" + Login + "/Privat.xml", ConfigXml(2, ToolXml("Server", "/bin/true")));

            var form = Start();

            // The title holds the login, the user's name (Unbekannt for a login not yet in the
            // access list) and the program name with its version.
            Assert.StartsWith("User: " + Login + "  -   Unbekannt      SolutionCenter  1.0.0.0", form.Text);
            // Each button is named Proc# or Doc# plus the tool name, the name that GetTCbyName
            // takes apart again.
            Assert.Equal(new[] { "Proc#Werkzeug", "Doc#Werkzeug", "Proc#Web" }, form.Controls.OfType<Button>().Select(b => b.Name));
            Assert.Equal("Hilfe", form.Controls["Doc#Werkzeug"].Text);
            // The toolbar holds Standard, then Privat, then Über, and only the active config's
            // item is bold.
            var items = Toolbar(form).OfType<ToolStripButton>().ToList();
            Assert.Equal(new[] { "Standard", "Privat", "Über" }, items.Select(i => i.Text));
            Assert.True(items[0].Font.Bold);
            Assert.False(items[1].Font.Bold);
        }

        [Fact]
        public void Start_without_config_files_draws_the_default_config() {
            var form = Start();

            // With no config files the window falls back to the Config constructor's default,
            // named Standard.
            Assert.Equal("Standard", form.actualConfig.Name);
            Assert.Equal(new[] { "Standard", "Über" }, Toolbar(form).OfType<ToolStripButton>().Select(i => i.Text));
        }

        [Fact]
        public void Start_adds_an_unknown_login_as_Unbekannt_and_finds_it_again() {
            // An unknown login is added to the access list as Unbekannt and may view.
            var first = Start();
            Assert.True(first.UserProved);
            Assert.Equal("Unbekannt", first.ActualUser.Name);
            first.Close();
            // With the c:\Temp copy removed, the saved configuration is read back and must hold
            // exactly the one entry added at start.
            File.Delete(PathOf("c:/Temp/SysConfig.xml"));
            Assert.Single(SavedSysConfig().AccessConfig.AccessValues);

            // A second start must find that entry instead of adding another, and it grants no
            // AllowConfig.
            var second = Start();

            Assert.True(second.UserProved);
            Assert.Equal("Unbekannt", second.ActualUser.Name);
            Assert.False(second.ActualUser.AllowConfig);
            Assert.Single(second.SystemConfiguration.AccessConfig.AccessValues);
        }

        [Fact]
        public void Start_with_access_protection_lets_a_login_with_AllowView_in() {
            // The ADName carries a domain part and the login in upper case, and the test expects
            // it to match the plain login.
            Reset("<SysConfig><AccessConfig><AccessProtectionEnabled>true</AccessProtectionEnabled><AccessValues><AccessValue>" +
                  "<ADName>DOMAENE\\" + Login.ToUpper() + "</ADName><Name>Anna</Name><AllowView>true</AllowView>" +
                  "</AccessValue></AccessValues></AccessConfig></SysConfig>");

            var form = Start();

            Assert.True(form.UserProved);
            Assert.Equal("Anna", form.ActualUser.Name);
            // A login already in the list leads to no save, so SysConfig.dat stays absent.
            Assert.False(File.Exists(PathOf("SysConfig.dat")));
        }

        [Fact]
        public void Tool_button_runs_its_call() {
            // The script echoes its own path, which shows which program the button ran.
            string script = Script("work/tool.sh");
            Write("Configs/Standard.xml", ConfigXml(1, ToolXml("Werkzeug", script)));

            ((Button)Start().Controls["Proc#Werkzeug"]).PerformClick();

            // WaitForOutput polls up to 200 times at 100 ms, about 20 s, and returns null if no
            // output comes, which fails the comparison.
            Assert.Equal(script, WaitForOutput());
        }

        [Fact]
        public void Tool_button_runs_a_program_with_a_web_address() {
            string script = Script("work/browser");
            // The quoted web address reaches the program as its argument without the quotes.
            Write("Configs/Standard.xml", ConfigXml(1, ToolXml("Web", script + " \"http://localhost/x.html\"")));

            ((Button)Start().Controls["Proc#Web"]).PerformClick();

            Assert.Equal(script + " http://localhost/x.html", WaitForOutput());
        }

        [Fact]
        public void Tool_button_fills_Server_with_the_first_server_by_ID_that_has_the_path() {
            // Servers are listed out of ID order: 3 (c), 1 (a), 2 (b).
            Reset("<SysConfig><ServerConfig><Servers>" +
                  "<Server><ID>3</ID><FQDN>c</FQDN></Server><Server><ID>1</ID><FQDN>a</FQDN></Server><Server><ID>2</ID><FQDN>b</FQDN></Server>" +
                  "</Servers></ServerConfig></SysConfig>");
            // Only c and b have the script, so %Server% must become b: a has the lowest ID but no
            // file, and c comes first in the XML but has ID 3.
            Script("work/srv/c/tool.sh");
            string onB = Script("work/srv/b/tool.sh");
            Write("Configs/Standard.xml", ConfigXml(1, ToolXml("Server", PathOf("work/srv/%Server%/tool.sh"))));

            ((Button)Start().Controls["Proc#Server"]).PerformClick();

            Assert.Equal(onB, WaitForOutput());
        }

        [Fact]
        public void Doku_button_runs_AufrufInfo() {
            string doku = Script("work/doku.sh");
            // No NameInfo is given, so the button text falls back to Doku.
            Write("Configs/Standard.xml", ConfigXml(1, ToolXml("Werkzeug", "/bin/true",
                "<DokuButtonSichtbar>true</DokuButtonSichtbar><AufrufInfo>" + doku + "</AufrufInfo>")));

            var button = (Button)Start().Controls["Doc#Werkzeug"];
            button.PerformClick();

            Assert.Equal("Doku", button.Text);
            Assert.Equal(doku, WaitForOutput());
        }

        [Fact]
        public void Toolbar_item_switches_to_its_config() {
            Write("Configs/Standard.xml", ConfigXml(1, ToolXml("Werkzeug", "/bin/true")));
            Write("UserConfigs/" + Login + "/Privat.xml", ConfigXml(2, ToolXml("Server", "/bin/true")));
            var form = Start();

            // Clicking Privat replaces the tool buttons with Privat's and moves the bold mark to
            // its item.
            Toolbar(form).OfType<ToolStripButton>().Single(i => i.Text == "Privat").PerformClick();

            Assert.Equal("Privat", form.actualConfig.Name);
            Assert.Equal(new[] { "Proc#Server" }, form.Controls.OfType<Button>().Select(b => b.Name));
            Assert.True(Toolbar(form).OfType<ToolStripButton>().Single(i => i.Text == "Privat").Font.Bold);
        }

        [Fact]
        public void Ueber_opens_the_information_window() {
            var form = Start();

            // Über opens frmInformation, which the test finds among the open forms.
            Toolbar(form).OfType<ToolStripButton>().Single(i => i.Text == "Über").PerformClick();

            Assert.Contains("Version 1.0.0.0", Application.OpenForms.OfType<frmInformation>().Single().Controls.OfType<Label>().Single().Text);
        }

        [Fact]
        public void Admin_message_is_shown_once_until_s_msg_changes() {
            Write("s.msg", "Wartung heute um 18 Uhr");

            // The handler runs on a thread of its own, so this thread polls for the message form.
            var tick = TimerTick();
            var message = WaitFor(() => Application.OpenForms.OfType<frmMessage>().FirstOrDefault());

            Assert.Equal("Wartung heute um 18 Uhr", message.Controls.OfType<TextBox>().Single().Text);
            // The form belongs to the timer thread, so it is closed through Invoke on that thread.
            message.Invoke((Action)message.Close);
            // The first tick must end within 5 s once its message is closed.
            Assert.True(tick.Join(5000));
            // A second tick with s.msg unchanged must finish without showing the message again.
            Assert.True(TimerTick().Join(5000));
            Assert.Empty(Application.OpenForms.OfType<frmMessage>());
        }

        /// <summary>
        /// Runs the command timer's handler on a thread of its own, as the timer does.
        /// </summary>
        private static Thread TimerTick() {
            // The handler is static, so no instance is passed, and both event arguments are null.
            var tick = new Thread(() => Call<object>(null, "OnTimedEventForCommand", null, null));
            tick.Start();
            return tick;
        }

        /// <summary>
        /// With s.upd the program stays until its message is confirmed; under Mono the names of
        /// other processes are "mono-sgen", so it can't end other instances here.
        /// </summary>
        [Theory]
        [InlineData("s.upd", false)]
        [InlineData("UserConfigs/_", true)]
        public void Admin_file_ends_the_running_program(string file, bool endsAtOnce) {
            // A folder of its own, so that the windows of this test run don't see the file. It is
            // kept between runs: the folder "c:\Temp" that the program makes there can't be deleted
            // under MONO_IOMAP.
            string dir = PathOf("program");
            // The program resolves c:\Temp\SysConfig.xml to this relative folder under its working
            // directory, so this copy gets a plain system configuration.
            Directory.CreateDirectory(dir + "/c:/Temp");
            File.WriteAllText(dir + "/c:/Temp/SysConfig.xml", "<SysConfig />");
            // UserStates.xml is removed so that its reappearance shows that the new process has
            // started.
            File.Delete(dir + "/UserStates.xml");
            // Copies every file beginning with S from the test output, the program and its
            // assemblies among them.
            foreach (var binary in Directory.GetFiles(Application.StartupPath, "S*.*")) {
                File.Copy(binary, Path.Combine(dir, Path.GetFileName(binary)), true);
            }
            // UseShellExecute is false so that mono starts directly in this folder.
            var program = Process.Start(new ProcessStartInfo("mono", "SolutionCenter.exe") { WorkingDirectory = dir, UseShellExecute = false });
            try {
                // Waits up to about 20 s for the start, since WaitFor stops at its first non-null
                // result.
                Assert.NotNull(WaitFor(() => File.Exists(dir + "/UserStates.xml") ? "" : null));
                // The file is written only after start, so a later check finds it; with checks
                // every 10 s, 30 s leaves room for the exit, while 12 s shows that s.upd keeps the
                // program running past one check.
                File.WriteAllText(Path.Combine(dir, file), "");

                // The program looks every 10 s.
                Assert.Equal(endsAtOnce, program.WaitForExit(endsAtOnce ? 30000 : 12000));
            }
            finally {
                // A process still running is killed so that no copy outlives the test, and the
                // file is removed so that the next run starts without it.
                if (!program.HasExited) {
                    program.Kill();
                }
                File.Delete(Path.Combine(dir, file));
            }
        }

        [Fact]
        public void Backup_copies_the_source_and_saves_its_times() {
            // An hourly backup from work/quelle to work/ziel.
            Reset("<SysConfig><BackupConfig><BackUpManagerEnabled>true</BackUpManagerEnabled><Backups><Backup><Name>Sicherung</Name>" +
                  "<Intervall>stündlich</Intervall><SourceDirectory>" + PathOf("work/quelle") + "</SourceDirectory>" +
                  "<DestinationDirectory>" + PathOf("work/ziel") + "</DestinationDirectory><NextExecution>2026-01-01T00:00:00</NextExecution>" +
                  "</Backup></Backups></BackupConfig></SysConfig>");
            Write("work/quelle/a.txt", "a");
            // A nested file checks that subfolders are copied too.
            Write("work/quelle/unter/b.txt", "b");
            Directory.CreateDirectory(PathOf("work/ziel"));
            // before and the time after the call bracket the saved LastExecution.
            var before = DateTime.Now;

            // Runs the backup timer's handler directly on the test thread.
            Call<object>(null, "OnTimedEventForBackup", null, null);

            Assert.Equal("b", File.ReadAllText(PathOf("work/ziel/unter/b.txt")));
            Assert.Equal("a", File.ReadAllText(PathOf("work/ziel/a.txt")));
            var saved = SavedSysConfig().BackupConfig.Backups.Single();
            Assert.InRange(saved.LastExecution.Value, before, DateTime.Now);
            // stündlich puts NextExecution 60 minutes after LastExecution, compared to 2 decimal
            // places.
            Assert.Equal(60, (saved.NextExecution - saved.LastExecution.Value).TotalMinutes, 2);
            // No Lock.lk may remain after the run.
            Assert.False(File.Exists(PathOf("Lock.lk")));
        }

        [Fact]
        public void SaveSysConfig_writes_SysConfig_dat_encrypted() {
            // The form is never shown, so its Load doesn't run and only the given user and
            // configuration are used.
            var form = new SolutionCenter { ActualUser = new AccessConfiguration.AccessValue("Test", "testuser"), SystemConfiguration = new SysConfig() };
            form.SystemConfiguration.ServerConfig.Servers.Add(new Server { ID = 1, FQDN = "server1.firma.local" });

            Assert.True(form.saveSysConfig());

            // The server name must not appear in the file as plain text, yet the deserializer must
            // restore it.
            Assert.DoesNotContain("server1", File.ReadAllText(PathOf("SysConfig.dat")));
            Assert.Equal("server1.firma.local", SavedSysConfig().ServerConfig.Servers.Single().FQDN);
        }

        [Fact]
        public void Logon_and_logoff_are_logged_and_set_the_user_state() {
            // The log name is the date in the current culture's short format in brackets, followed
            // by the login.
            string log = PathOf("Logs/[" + DateTime.Today.ToShortDateString() + "] " + Login + ".log");
            var states = new UserState();

            var form = Start();
            // LoadConfig reads the state file afresh, so it is called again after each step.
            states.LoadConfig();
            Assert.Contains("(Logon)  [SolutionCenter]", File.ReadAllText(log));
            Assert.True(states.UserStateList.Single().LoggedOnView);

            form.Close();
            states.LoadConfig();
            Assert.Contains("(Logoff)  [SolutionCenter]", File.ReadAllText(log));
            Assert.False(states.UserStateList.Single().LoggedOnView);

            // SetUserStateConfig sets LoggedOnConfig for one ADName, and FalseAllValues clears
            // both flags on every entry.
            states.SetUserStateConfig("konfigurator", true);
            states.LoadConfig();
            Assert.True(states.UserStateList.Single(u => u.ADName == "konfigurator").LoggedOnConfig);
            states.FalseAllValues();
            states.LoadConfig();
            Assert.All(states.UserStateList, u => Assert.False(u.LoggedOnView || u.LoggedOnConfig));
        }
    }
}
