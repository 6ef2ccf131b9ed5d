/*
 * A Windows Forms launcher that loads tool layouts and an encrypted system configuration, checks
 * the signed-in account against an access list, and draws one button per configured tool, with an
 * optional documentation button below it. SolutionCenter_Load drives startup. It starts a
 * 10-second timer that polls marker files beside the executable, reads the layouts and SysConfig,
 * and may start a backup timer. It then resolves ActualUser and calls CreateGUI for the first
 * layout. Toolbar clicks switch actualConfig and rebuild the window through CreateGUI. Tool
 * buttons pass their command to RunProcessAsync, which fills in clipboard and server placeholders
 * before starting the process. AllConfigs, actualConfig, ActualUser and SystemConfiguration are
 * the state these methods share.
 */
using SolutionCenter.DataClasses;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace SolutionCenter {
    public class SolutionCenter : Form {
        private IContainer components;
        /// <summary>
        /// Holds one button per layout, each followed by a separator, and a final "Über" item;
        /// CreateGUI clears and refills it on every rebuild.
        /// </summary>
        private ToolStrip tsSolutionCenter;
        /// <summary>
        /// One tooltip component shared by all generated buttons; CreateGUI removes each control's
        /// entry before disposing the control.
        /// </summary>
        private ToolTip ttSolutionCenter;

        /// <summary>
        /// Filled by DeserializeXmlToConfig and sorted by ID; Load adds an empty Config when
        /// nothing was found, so index 0 exists afterwards.
        /// </summary>
        public List<Config> AllConfigs { get; set; }
        /// <summary>
        /// The layout currently drawn. It starts as an empty Config, so it is not null even if Load
        /// fails before assigning AllConfigs[0].
        /// </summary>
        public Config actualConfig = new Config();


        
        /// <summary>
        /// The caption becomes Titel, two spaces, then the designer text; SolutionCenter_Load later
        /// puts the user and version in front of that.
        /// </summary>
        public SolutionCenter(string Titel) {
            InitializeComponent();
            this.Text = Titel + "  " + this.Text;
        }

        public SolutionCenter() {
            InitializeComponent();
        }

        /// <summary>
        /// Invoked every 10 seconds by the timer started in SolutionCenter_Load. Each check reads
        /// marker files from the executable's folder.
        /// </summary>
        private static void OnTimedEventForCommand(Object source, ElapsedEventArgs e) {
            // This handler runs on a thread-pool thread, because the timer has no synchronizing
            // object. Every other SolutionCenter instance on the machine is killed when s.upd
            // exists; this one shows the message and then exits.
            if (File.Exists(Application.StartupPath + "\\s.upd")) {
                // Matching uses Contains on the process name, so any process whose name includes
                // the text counts, not only exact matches.
                foreach (Process p in Process.GetProcesses()) {
                    if (p.ProcessName.Contains("SolutionCenter") && p.Id != Process.GetCurrentProcess().Id) {
                        p.Kill();
                    }
                }
                MessageBox.Show("Das Programm wurde vom Administrator für ein Update beendet." + Environment.NewLine + "Bitte versuchen Sie es später nochmal");
                Application.Exit();
            }

            // The message form appears once per change of the file's write time. MessageTimestamp
            // starts at DateTime.MinValue, so a file that already exists is shown on the first
            // tick.
            if (File.Exists(Application.StartupPath + "\\s.msg") && MessageTimestamp != File.GetLastWriteTime(Application.StartupPath + "\\s.msg")) {
                MessageTimestamp = File.GetLastWriteTime(Application.StartupPath + "\\s.msg");
                var messageForm = new frmMessage();
                messageForm.ShowDialog();
            }

            // Unlike the s.upd branch, this loop does not exclude the current process id, so this
            // instance is ended as well.
            if (File.Exists(Application.StartupPath + "\\UserConfigs\\_")) {
                foreach (Process p in Process.GetProcesses()) {
                    if (p.ProcessName.Contains("SolutionCenter")) {
                        p.Kill();
                    }
                }
                Application.Exit();
            }
        }

        /// <summary>
        /// Reloads SysConfig on every tick, so edits to the stored configuration reach the backups
        /// without a restart. Any exception stops the remaining backups for that tick; it is logged
        /// with a fresh AccessValue because this static handler has no access to ActualUser.
        /// </summary>
        private static void OnTimedEventForBackup(Object source, ElapsedEventArgs e) {
            try {
                SysConfig config = DeserializeXmlToSysConfig();
                foreach (var backup in config.BackupConfig.Backups) {
                    backup.ProcessBackup(config);
                }
            }
            catch (Exception f) {
                Logger.LogError("FatalError", "Backup", "[SolutionCenter]", "Msg:" + f.Message + "   Stacktrace: " + f.StackTrace, new AccessConfiguration.AccessValue());
            }
        }

        /// <summary>
        /// First a fresh AccessValue whose ADName serves as the login name; replaced by the
        /// matching entry from the access list once one is found.
        /// </summary>
        public AccessConfiguration.AccessValue ActualUser { get; set; }

        public SysConfig SystemConfiguration { get; set; }

        /// <summary>
        /// Decides whether closing logs "Logoff" or "ForceLogoff".
        /// </summary>
        public bool UserProved { get; set; }

        /// <summary>
        /// Static so the static timer handler can compare the last seen write time of s.msg across
        /// ticks.
        /// </summary>
        public static DateTime MessageTimestamp { get; set; }

        private void SolutionCenter_Load(object sender, EventArgs e) {
            // The command timer is started before anything can fail, so marker-file polling runs
            // even when loading the configuration ends in an error.
            var commandTimer = new System.Timers.Timer();
            commandTimer.Elapsed += OnTimedEventForCommand;
            commandTimer.Interval = 10 * 1000;
            commandTimer.Enabled = true;
            ActualUser = new AccessConfiguration.AccessValue();

            // Captured before ActualUser is replaced by an access-list entry, so the caption shows
            // the name the session started with.
            string loginName = ActualUser.ADName;

            try {
                // Must run after ActualUser is created, because DeserializeXmlToConfig uses
                // ActualUser.ADName to find the per-user folder.
                AllConfigs = DeserializeXmlToConfig();
                SystemConfiguration = DeserializeXmlToSysConfig();

                if (SystemConfiguration.BackupConfig.BackUpManagerEnabled) {
                    var backupTimer = new System.Timers.Timer();
                    backupTimer.Elapsed += OnTimedEventForBackup;
                    // Random.Next excludes its upper bound, so the interval falls between 300000
                    // and 539999 ms, a single random value between 5 and 9 minutes fixed for this
                    // session.
                    backupTimer.Interval = new Random().Next(5 * 60000, 9 * 60000);
                    backupTimer.Enabled = true;
                }
                bool userFound = false;
                // Lower-case account name without a domain, e.g. "DOMAIN\User" becomes "user", the
                // same form AccountName produces for list entries.
                String accountName = ActualUser.ADName.ToLower();
                if (ActualUser.ADName.Contains('\\')) {
                    accountName = ActualUser.ADName.Split('\\')[1].ToLower();
                }
                foreach (var u in SystemConfiguration.AccessConfig.AccessValues) {
                    // Entries are matched by account name only, ignoring case and any domain
                    // prefix. "DOMAIN\User" and "user" match the same entry. An ADName of 4
                    // characters or fewer never matches, so such a user ends with userFound == false.
                    if (ActualUser.ADName.Length > 4 && u.ADName != null && AccountName(u.ADName) == accountName) {
                        userFound = true;
                        ActualUser = u;
                        break;
                    }
                }

                // With protection off, an unknown user gets a view-only entry named "Unbekannt".
                // The list is searched again so ActualUser becomes that stored entry. A name of 4
                // characters or fewer still fails the second search, so such a user is refused
                // below.
                if (SystemConfiguration.AccessConfig.AccessProtectionEnabled == false && userFound == false) {
                    var neuAccess = new AccessConfiguration.AccessValue();
                    neuAccess.ADName = ActualUser.ADName;
                    neuAccess.AllowConfig = false;
                    neuAccess.AllowView = true;
                    neuAccess.Name = "Unbekannt";
                    SystemConfiguration.AccessConfig.AccessValues.Add(neuAccess);
                    accountName = ActualUser.ADName.ToLower();
                    if (ActualUser.ADName.Contains('\\')) {
                        accountName = ActualUser.ADName.Split('\\')[1].ToLower();
                    }
                    foreach (var u in SystemConfiguration.AccessConfig.AccessValues) {
                        if (ActualUser.ADName.Length > 4 && u.ADName != null && AccountName(u.ADName) == accountName) {
                            ActualUser = u;
                            userFound = true;
                            break;
                        }
                    }
                    // The new entry is written only when the lock is obtained; UnLock is called in
                    // both cases.
                    if (LockManager.Lock()) {
                        saveSysConfig();
                    }
                    LockManager.UnLock();
                }

                // Access is refused when ProveUser rejects the entry or no entry matched.
                // Application.Exit returns to this method, so the steps after it still run before
                // the message loop ends.
                if (SystemConfiguration.AccessConfig.ProveUser(ActualUser) == false || userFound == false) {
                    UserProved = false;
                    MessageBox.Show("Die Anmeldung wurde verweigert. Bitte melden Sie sich bei Ihrem Administrator.", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    Application.Exit();
                }
                else {
                    UserProved = true;
                }
                // Guarantees an entry at index 0 when neither folder held any XML file.
                if (AllConfigs.Count == 0) {
                    AllConfigs.Add(new Config());
                }
                actualConfig = AllConfigs[0];
            }
            catch (Exception f) {
                // Releases a lock that may have been taken in the protection-off branch before the
                // failure.
                LockManager.UnLock();
                MessageBox.Show("Fehler beim Laden der Konfigurationsdatei - Programm wird beendet", "Fehler",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Logger.LogError("FatalError", ActualUser.ADName, "[SolutionCenter]", "Msg:" + f.Message + "   Stacktrace: " + f.StackTrace, ActualUser);
                Logger.Log("Logoff", ActualUser.ADName, "[SolutionCenter]", ActualUser);
                Application.Exit();
            }
            try {
                // Logon is logged before the window is drawn; a drawing failure then logs the
                // matching Logoff.
                Logger.Log("Logon", ActualUser.ADName, "[SolutionCenter]", ActualUser);
                CreateGUI(actualConfig);
            }
            catch (Exception f) {
                MessageBox.Show("Fehler beim Zeichnen der Oberfläche- Programm wird beendet", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Logger.LogError("FatalError", ActualUser.ADName, "[SolutionCenter]", "Msg:" + f.Message + "   Stacktrace: " + f.StackTrace, ActualUser);
                Logger.Log("Logoff", ActualUser.ADName, "[SolutionCenter]", ActualUser);
                LockManager.UnLock();
                Application.Exit();
            }
            try {
                // ColorTranslator.FromHtml accepts forms such as "#RRGGBB" or a named color; an
                // unparsable value falls back to DarkTurquoise.
                BackColor = ColorTranslator.FromHtml(actualConfig.HintergrundFarbe);
            }
            catch (Exception) {
                MessageBox.Show("HintergrundFarbe nicht korrekt gesetzt", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                BackColor = Color.DarkTurquoise;
            }
            // Produces "User: <login>  -   <Name>      SolutionCenter  <version>" followed by the
            // caption set so far.
            this.Text = "User: " + loginName + "  -   " + ActualUser.Name + "      SolutionCenter  " +
                          Assembly.GetExecutingAssembly().GetName().Version + this.Text;
        }

        /// <summary>
        /// Lower-cases the name and keeps only the segment after the first backslash, e.g.
        /// "DOM\Max" gives "max"; a name without a backslash is only lower-cased.
        /// </summary>
        private static string AccountName(string adName) {
            string name = adName.ToLower();
            if (name.Contains('\\')) {
                name = name.Split('\\')[1];
            }
            return name;
        }

        /// <summary>
        /// Prefers the encrypted SysConfig.dat beside the executable; otherwise reads plain XML
        /// from c:\Temp\SysConfig.xml. If neither exists, FileStream throws, and the callers catch
        /// that.
        /// </summary>
        private static SysConfig DeserializeXmlToSysConfig() {
            SysConfig sysConf;

            string inputPath = Application.StartupPath + "\\SysConfig.dat";
            string outputPath = @"c:\Temp\SysConfig.xml";
            if (!Directory.Exists(@"c:\Temp")) {
                Directory.CreateDirectory(@"c:\Temp");
            }
            if (File.Exists(Application.StartupPath + "\\SysConfig.dat")) {
                // The same key string appears in saveSysConfig; the two must match for a save and
                // load round trip.
                string key = "CHANGEME";
                // GetTempFileName creates an empty file that DecryptFile fills. The finally block
                // deletes it even when decryption or deserialization throws.
                string decryptedPath = Path.GetTempFileName();
                try {
                    EncryptDecrypt.DecryptFile(inputPath, decryptedPath, key);
                    

                    var serialiser = new XmlSerializer(typeof(SysConfig));
                    using (var filestream = new FileStream(decryptedPath, FileMode.Open)) {
                        sysConf = serialiser.Deserialize(filestream) as SysConfig;
                    }
                }
                finally {
                    File.Delete(decryptedPath);
                }
            } else {
                var serialiser = new XmlSerializer(typeof(SysConfig));
                using (var filestream = new FileStream(outputPath, FileMode.Open, FileAccess.Read)) {
                    sysConf = serialiser.Deserialize(filestream) as SysConfig;
                }
            }
            return sysConf;
        }

        /// <summary>
        /// Reads shared layouts from Configs and personal ones from UserConfigs\&lt;ADName&gt;,
        /// creating both folders if absent, so a first run returns an empty list.
        /// </summary>
        public List<Config> DeserializeXmlToConfig() {
            var loadedConfigs = new List<Config>();
            var serialiser = new XmlSerializer(typeof(Config));
            if (!Directory.Exists(Application.StartupPath + "\\Configs")) {
                Directory.CreateDirectory(Application.StartupPath + "\\Configs");
            }
            if (!Directory.Exists(Application.StartupPath + "\\UserConfigs\\" + ActualUser.ADName)) {
                Directory.CreateDirectory(Application.StartupPath + "\\UserConfigs\\" + ActualUser.ADName);
            }
            foreach (string path in Directory.EnumerateFiles(Application.StartupPath + "\\Configs", "*.xml")) {
                using (var filestream = new FileStream(path, FileMode.Open, FileAccess.Read)) {
                    var loadedConfig = serialiser.Deserialize(filestream) as Config;
                    FileInfo fi = new FileInfo(path);
                    // The layout's Name comes from the file name, e.g. "Admin.xml" gives "Admin".
                    // Toolbar clicks find layouts by this name, so in a duplicate the first one in
                    // ID order wins.
                    loadedConfig.Name = fi.Name.Replace(".xml", "");
                    loadedConfigs.Add(loadedConfig);
                }
            }
            foreach (string path in Directory.EnumerateFiles(Application.StartupPath + "\\UserConfigs\\" + ActualUser.ADName, "*.xml")) {
                using (var filestream = new FileStream(path, FileMode.Open, FileAccess.Read)) {
                    var loadedConfig = serialiser.Deserialize(filestream) as Config;
                    FileInfo fi = new FileInfo(path);
                    loadedConfig.Name = fi.Name.Replace(".xml", "");
                    loadedConfigs.Add(loadedConfig);
                }
            }
            // OrderBy is stable, so layouts with equal IDs keep shared-before-personal order.
            return loadedConfigs.OrderBy(o => o.ID).ToList();
        }

        /// <summary>
        /// Rebuilds the whole window for one config. All controls except the ToolStrip lose their
        /// tooltip and are disposed, which removes them, walking backwards so that the removal does
        /// not shift indices still to be visited.
        /// </summary>
        private void CreateGUI(Config config) {
            for (int i = Controls.Count - 1; i >= 0; i--) {
                if (Controls[i].GetType() != typeof(ToolStrip)) {
                    ttSolutionCenter.SetToolTip(Controls[i], null);
                    Controls[i].Dispose();
                }
            }

            var roundedRectangleRegion = new RoundedRectangleRegion();
            // Corner radius in pixels for the rounded regions of both button kinds.
            var radius = 10;

            // Columns run left to right from x = 5, and y = 35 leaves room for the toolbar. Widths
            // 100 and 120 put the columns at x = 5 and x = 110 and leave initX at 235.
            var initX = 5;
            var initY = 35;
            int btnmaxY = initY;
            foreach (var tc in config.ToolConfigs.OrderBy(o => o.ID).ToList()) {
                //Button erstellen
                var btnTool = new Button();
                btnTool.Width = tc.Breite;
                btnTool.Height = tc.Hoehe;
                btnTool.Text = tc.Name;
                // The click handlers pass this Name to GetTCbyName to find the ToolConfig, so tool
                // names need to be unique within a layout.
                btnTool.Name = "Proc#" + tc.Name;
                if (tc.TooltipVisible && tc.Tooltip != null && tc.Tooltip != "") {
                    ttSolutionCenter.SetToolTip(btnTool, tc.Tooltip);
                }
                btnTool.Click += dynamicbutton_Click;
                btnTool.Left = initX;
                btnTool.Top = initY;
                try {
                    btnTool.BackColor = ColorTranslator.FromHtml(tc.HintergrundFarbe);
                    btnTool.ForeColor = ColorTranslator.FromHtml(tc.SchriftFarbe);
                }
                catch (Exception) {
                    btnTool.BackColor = Color.DarkBlue;
                    btnTool.ForeColor = Color.White;
                }
                btnTool.FlatStyle = FlatStyle.Flat;
                btnTool.FlatAppearance.BorderColor = ColorTranslator.FromHtml(tc.Rahmenfarbe);
                btnTool.FlatAppearance.BorderSize = 1;
                btnTool.FlatAppearance.MouseOverBackColor = ColorTranslator.FromHtml(tc.HoverFarbe);
                btnTool.FlatAppearance.CheckedBackColor = Color.Transparent;
                btnTool.FlatAppearance.MouseDownBackColor = ColorTranslator.FromHtml(tc.HoverFarbeInfo);

                // Computed after Width and Height are set, so the rounded clip matches the final
                // button size.
                btnTool.Region = roundedRectangleRegion.GetRoundedRect(new RectangleF(btnTool.ClientRectangle.Left, btnTool.ClientRectangle.Top,
                    btnTool.ClientRectangle.Width, btnTool.ClientRectangle.Height), radius);

                Controls.Add(btnTool);
                //Button erstellen Ende
                //Doku-Button erstellen
                var btnDoku = new Button();

                if (tc.NameInfo != null && tc.NameInfo != "") {
                    btnDoku.Text = tc.NameInfo;
                }
                else {
                    btnDoku.Text = "Doku";
                }
                // "Doc#" keeps the documentation button's Name distinct from the tool button's
                // "Proc#" name for the same tool.
                btnDoku.Name = "Doc#" + tc.Name;
                btnDoku.Click += dynamicdokubutton_Click;
                btnDoku.Width = btnTool.Width;
                btnDoku.Height = tc.HoeheInfo;
                btnDoku.Left = initX;
                // Placed 4 px below the tool button. btnmaxY follows the lowest edge, and a hidden
                // documentation button still raises it to its top.
                btnDoku.Top = initY + 4 + btnTool.Height;
                if (btnmaxY < btnDoku.Top) {
                    btnmaxY = btnDoku.Top;
                }
                // A documentation button is added to Controls only when DokuButtonSichtbar is set;
                // otherwise the new Button is simply dropped.
                if (tc.DokuButtonSichtbar) {
                    if (btnmaxY < (btnDoku.Top + btnDoku.Height)) {
                        btnmaxY = btnDoku.Top + btnDoku.Height;
                    }
                    try {
                        btnDoku.BackColor = ColorTranslator.FromHtml(tc.HintergrundFarbeInfo);
                        btnDoku.ForeColor = ColorTranslator.FromHtml(tc.SchriftFarbeInfo);
                    }
                    catch (Exception) {
                        btnDoku.BackColor = Color.Green;
                    }

                    if (tc.DokuButtonSichtbar == false) {
                        btnDoku.Visible = false;
                    }
                    btnDoku.FlatStyle = FlatStyle.Flat;
                    btnDoku.FlatAppearance.BorderColor = ColorTranslator.FromHtml(tc.RahmenfarbeInfo);
                    btnDoku.FlatAppearance.BorderSize = 1;
                    btnDoku.FlatAppearance.MouseOverBackColor = ColorTranslator.FromHtml(tc.HoverFarbeInfo);
                    btnDoku.FlatAppearance.CheckedBackColor = Color.Transparent;
                    btnDoku.FlatAppearance.MouseDownBackColor = ColorTranslator.FromHtml(tc.HoverFarbeInfo);

                    btnDoku.Region = roundedRectangleRegion.GetRoundedRect(new RectangleF(
                        btnDoku.ClientRectangle.Left,
                        btnDoku.ClientRectangle.Top,
                        btnDoku.ClientRectangle.Width,
                        btnDoku.ClientRectangle.Height), radius);

                    Controls.Add(btnDoku);
                }
                //Doku-Button erstellen

                //X Ausrichtung
                initX += btnTool.Width + 5;
            }
            // The lowest edge plus 48 becomes the form height. A tool height of 50 and
            // documentation height of 30 give a top of 89, a bottom of 119 and a height of 167.
            btnmaxY += 48;

            //GUI erstellen
            BackColor = ColorTranslator.FromHtml(config.HintergrundFarbe);

            int toolbarWidth = 0;
            int itemIndex = 0;
            // Items are rebuilt from scratch, so itemIndex must start at 0 to address the first
            // added button.
            tsSolutionCenter.Items.Clear();
            foreach (Config c in AllConfigs.OrderBy(o => o.ID).ToList()) {
                tsSolutionCenter.Items.Add(c.Name);
                tsSolutionCenter.Items[itemIndex].Click += dynamictoolStripButton_Click;
                tsSolutionCenter.Items[itemIndex].TextImageRelation = TextImageRelation.TextBeforeImage;
                tsSolutionCenter.Items[itemIndex].AutoToolTip = false;
                tsSolutionCenter.Items[itemIndex].Padding = new Padding(10, 0, 10, 0);
                // The current layout is found by Name and shown in bold.
                if (config.Name == c.Name) {//aktuelle Konfiguration fett markieren
                    tsSolutionCenter.Items[itemIndex].Font = new Font(tsSolutionCenter.Items[itemIndex].Font, FontStyle.Bold);
                }
                // Each pass adds a button and a separator, so the next button's index in Items is
                // itemIndex + 2.
                itemIndex = itemIndex + 2;
                tsSolutionCenter.Items.Add(new ToolStripSeparator());
                // Rough width estimate per layout: 20 plus 11 per character, so "Admin" adds 75.
                toolbarWidth = toolbarWidth + 20 + (c.Name.Length * 11);
            }
            // "Über" is always the last button; the click handler recognises it by its text.
            tsSolutionCenter.Items.Add("Über");
            tsSolutionCenter.Items[itemIndex].Click += dynamictoolStripButton_Click;
            tsSolutionCenter.Items[itemIndex].TextImageRelation = TextImageRelation.TextBeforeImage;
            tsSolutionCenter.Items[itemIndex].AutoToolTip = false;
            tsSolutionCenter.Items[itemIndex].Padding = new Padding(10, 0, 10, 0);
            itemIndex = itemIndex + 2;
            tsSolutionCenter.Items.Add(new ToolStripSeparator());
            // "Über" adds 30 + 4 × 10 = 70 to the estimate.
            toolbarWidth = toolbarWidth + 30 + ("Über".Length * 10);
            // The form takes whichever is wider, the toolbar estimate or the button row, plus 15.
            // For example, toolbarWidth 300 and initX 410 give a width of 425.
            if (toolbarWidth > initX) {
                this.Width = toolbarWidth + 15;
            }
            else {
                this.Width = initX + 15;
            }
            // A computed height under 70 is raised to 100.
            Height = btnmaxY;
            if (this.Height < 70) {
                Height = 100;
            }
        }

        /// <summary>
        /// Not an async method. It runs synchronously up to process start and returns a task that
        /// completes at exit, completes at once for web targets, or holds false when the target is
        /// unreachable. Clipboard access needs an STA thread, which the UI click handlers provide.
        /// </summary>
        private static Task RunProcessAsync(string fileName, List<Server> serverList, int timeoutInMilliseconds) {
            var tcs = new TaskCompletionSource<bool>();
            var process = new Process();

            //Zwischenspeicher einfügen
            if (fileName.Contains("%Zwischenspeicher%")) {
                if (Clipboard.ContainsText()) {
                    fileName = fileName.Replace("%Zwischenspeicher%", Clipboard.GetText());
                }
                else {
                    MessageBox.Show("Der Zwischenspeicher wird bei diesem Befehl ausgelesen, ist jedoch momentan leer.", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            //Server einfügen
            if (fileName.Contains("%Server%")) {
                bool found = false;
                //Von Platz aufsteigend sortieren und auf die schnellste Datei pro Server prüfen.
                foreach (var server in serverList.OrderBy(o => o.ID).ToList()) {
                    // A UNC path such as \\server\share\tool.exe parses as a file Uri whose
                    // LocalPath gives the path back for the checks.
                    if (VerifyFileExists(new Uri(fileName.Replace("%Server%", server.FQDN)), timeoutInMilliseconds) || VerifyFolderExists(new Uri(fileName.Replace("%Server%", server.FQDN)), timeoutInMilliseconds)) {
                        fileName = fileName.Replace("%Server%", server.FQDN);
                        found = true;
                        break;
                    }
                }
                if (found == false) {
                    MessageBox.Show("Datei auf keinem Server im konfigurierten Zeitfenster ausführbar", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            process.EnableRaisingEvents = true;
            // Web targets skip the existence check and never wait for exit; their task completes
            // at once. With a quote, the text before the first quote is the program and the text
            // between the first two quotes is the argument. For example, browser.exe "page.html"
            // becomes program "browser.exe", without surrounding spaces, with argument "page.html".
            if (fileName.Contains("www.") || fileName.Contains("http:") || fileName.Contains("https:") || fileName.Contains("ftp:") || fileName.Contains(".aspx") || fileName.Contains(".html")) {
                if (fileName.Split('"').Count() > 1) {
                    string exec = fileName.Split('"')[0].Trim();
                    string arg = fileName.Split('"')[1];
                    process.StartInfo = new ProcessStartInfo {
                        FileName = exec,
                        Arguments = arg
                    };
                    try {
                        process.Start();
                    }
                    catch (Exception) {
                        MessageBox.Show("Der Aufruf war fehlerhaft - bitte prüfen.", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                else {
                    Process.Start(fileName);
                }
                tcs.SetResult(true);
                return tcs.Task;
            }
            if (Path.GetExtension(fileName) == ".bat") {
                // A batch file gets its own folder as a quoted argument with a trailing backslash,
                // e.g. C:\Tools\run.bat receives "C:\Tools\".
                string arg = "\"" + Path.GetDirectoryName(fileName) + "\\\"";
                process.StartInfo = new ProcessStartInfo {
                    FileName = fileName,
                    Arguments = arg
                };
            }
            else {
                // Other targets start with their own folder as the working directory.
                string workingdir = Path.GetDirectoryName(fileName);
                process.StartInfo = new ProcessStartInfo {
                    FileName = fileName,
                    WorkingDirectory = workingdir
                };
            }

            //Datei vorhanden?
            try {
                Uri uri = new Uri(fileName);
                if (Path.GetExtension(fileName) == "") {//Ordner?
                    if (VerifyFolderExists(uri, timeoutInMilliseconds) == false) {
                        //Datei nicht in zulässigem Zeitlimit ausführbar
                        tcs.SetResult(false);
                        MessageBox.Show("Ordner im konfigurierten Zeitfenster nicht aufrufbar.", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return tcs.Task;
                    }
                }
                else {
                    if (VerifyFileExists(uri, timeoutInMilliseconds) == false) {
                        //Datei nicht in zulässigem Zeitlimit ausführbar
                        tcs.SetResult(false);
                        MessageBox.Show("Datei im konfigurierten Zeitfenster nicht ausführbar.", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return tcs.Task;
                    }
                }
            }
            catch (Exception) {
            }

            // Needs EnableRaisingEvents, set earlier, for Exited to fire. The handler completes
            // the task and disposes the process.
            process.Exited += (sender, args) => {
                tcs.SetResult(true);
                process.Dispose();
            };
            if (String.IsNullOrEmpty(fileName)) {
                MessageBox.Show("Der Aufruf ist noch nicht konfiguriert - bitte prüfen.", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else {
                try {
                    process.Start();
                }
                catch (Exception) {
                    MessageBox.Show("Der Aufruf war fehlerhaft - bitte prüfen.", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            return tcs.Task;
        }

        /// <summary>
        /// Runs the check on a pool task so a hanging network path can be abandoned. Wait returning
        /// false short-circuits before Result can block, and the check keeps running in the
        /// background. A timeout of -1 waits without limit.
        /// </summary>
        private static bool VerifyFileExists(Uri uri, int timeout) {
            var task = new Task<bool>(() => {
                var fileInfo = new FileInfo(uri.LocalPath);
                return fileInfo.Exists;
            });
            task.Start();
            return task.Wait(timeout) && task.Result;
        }

        /// <summary>
        /// Same timeout pattern as VerifyFileExists, applied to a directory.
        /// </summary>
        private static bool VerifyFolderExists(Uri uri, int timeout) {
            var task = new Task<bool>(() => Directory.Exists(uri.LocalPath));
            task.Start();
            return task.Wait(timeout) && task.Result;
        }

        /// <summary>
        /// Serializes SystemConfiguration to a temporary plain file and encrypts it to
        /// SysConfig.dat beside the executable. The temporary file is deleted in finally. Any error
        /// is shown, logged, and reported by returning false.
        /// </summary>
        public bool saveSysConfig() {
            try {
                Logger.Log("SaveSysConfig", ActualUser.ADName, "[SolutionCenterConfig]", ActualUser);
                string plainPath = Path.GetTempFileName();
                try {
                    var serialiser = new XmlSerializer(typeof(SysConfig));
                    var tw = new StreamWriter(plainPath);

                    serialiser.Serialize(tw, SystemConfiguration);
                    // Closing the writer flushes the XML to disk before EncryptFile reads it.
                    tw.Close();

                    string key = "CHANGEME";
                    string outputPath = Application.StartupPath + "\\SysConfig.dat";
                    EncryptDecrypt.EncryptFile(plainPath, outputPath, key);
                }
                finally {
                    File.Delete(plainPath);
                }
            }
            catch (Exception e) {
                MessageBox.Show("Schwerwiegender Fehler beim Speichern derSystemkonfiguration: " + e.Message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.LogError("FatalError - Saving - SysConfig", ActualUser.ADName, "[SolutionCenterConfig]", "Msg:" + e.Message + "   Stacktrace: " + e.StackTrace, ActualUser);
                return false;
            }
            return true;
        }

        private void dynamictoolStripButton_Click(object sender, EventArgs e) {
            // Items.Add(string) creates ToolStripButton items, so the cast holds. "Über" opens the
            // information window without blocking; any other text selects the first layout in ID
            // order with that Name and rebuilds the window.
            if (((ToolStripButton)sender).Text == "Über") {
                var informationForm = new frmInformation();
                informationForm.Show();
            }
            else {
                foreach (Config configs in AllConfigs.OrderBy(o => o.ID).ToList()) {
                    if (configs.Name == ((ToolStripButton)sender).Text) {
                        actualConfig = configs;
                        CreateGUI(actualConfig);
                        break;
                    }
                }
            }
        }

        private void dynamicbutton_Click(object sender, EventArgs e) {
            // Because RunProcessAsync throws synchronously, exceptions such as a null toolConfig
            // from GetTCbyName or a bad Uri reach this catch; the returned task is not observed.
            ToolConfig toolConfig = actualConfig.GetTCbyName(((Button)sender).Name);
            Logger.Log("ProcessExecTool", ActualUser.ADName, "[SolutionCenter]", ActualUser);
            try {
                RunProcessAsync(toolConfig.Aufruf, SystemConfiguration.ServerConfig.Servers,
                    SystemConfiguration.ServerConfig.TimeoutInMilliseconds);
            }
            catch (Exception) {
                MessageBox.Show("Der Aufruf war fehlerhaft - bitte prüfen.", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void dynamicdokubutton_Click(object sender, EventArgs e) { //Dokumentenbutton gedrückt
            Logger.Log("ProcessExecInfo", ActualUser.ADName, "[SolutionCenter]", ActualUser);
            // Runs the documentation command AufrufInfo instead of Aufruf; here the log entry is
            // written before the lookup.
            ToolConfig toolConfig = actualConfig.GetTCbyName(((Button)sender).Name);
            try {
                RunProcessAsync(toolConfig.AufrufInfo, SystemConfiguration.ServerConfig.Servers,
                    SystemConfiguration.ServerConfig.TimeoutInMilliseconds);
            }
            catch (Exception) {
                MessageBox.Show("Der Aufruf war fehlerhaft - bitte prüfen.", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void SolutionCenter_FormClosing(object sender, FormClosingEventArgs e) {
            // A session refused in SolutionCenter_Load logs "ForceLogoff", every other one logs
            // "Logoff".
            if (!UserProved) {
                Logger.Log("ForceLogoff", ActualUser.ADName, "[SolutionCenter]", ActualUser);
            }
            else {
                Logger.Log("Logoff", ActualUser.ADName, "[SolutionCenter]", ActualUser);
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Load and FormClosing are attached here, so SolutionCenter_Load runs when the form is
        /// first shown. The form keeps itself on top and scales from a 144 DPI design basis.
        /// </summary>
        private void InitializeComponent() {
            this.components = new Container();
            var resources = new ComponentResourceManager(typeof(SolutionCenter));
            this.tsSolutionCenter = new ToolStrip();
            this.ttSolutionCenter = new ToolTip(this.components);
            this.SuspendLayout();
            // 
            // tsSolutionCenter
            // 
            this.tsSolutionCenter.AllowMerge = false;
            this.tsSolutionCenter.BackColor = SystemColors.ControlLight;
            this.tsSolutionCenter.Font = new Font("Calibri", 12.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.tsSolutionCenter.ImageScalingSize = new Size(20, 20);
            this.tsSolutionCenter.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.tsSolutionCenter.Location = new Point(0, 0);
            this.tsSolutionCenter.Name = "tsSolutionCenter";
            this.tsSolutionCenter.Padding = new Padding(0);
            this.tsSolutionCenter.RenderMode = ToolStripRenderMode.Professional;
            this.tsSolutionCenter.ShowItemToolTips = false;
            this.tsSolutionCenter.Size = new Size(699, 25);
            this.tsSolutionCenter.Stretch = true;
            this.tsSolutionCenter.TabIndex = 0;
            this.tsSolutionCenter.Text = "tsSolutionCenter";
            // 
            // SolutionCenter
            // 
            this.AutoScaleDimensions = new SizeF(144F, 144F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.BackColor = Color.Silver;
            this.ClientSize = new Size(699, 150);
            this.Controls.Add(this.tsSolutionCenter);
            this.Font = new Font("Calibri", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(144, 45, 144, 45);
            this.Name = "SolutionCenter";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "                 © 2016     Jan Muster ";
            this.TopMost = true;
            this.FormClosing += SolutionCenter_FormClosing;
            this.Load += SolutionCenter_Load;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
