// Host example: plays the CAD host's part for the add-in (stand-in host from stubs/), no more.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SolidEdgeFramework_VALRETIA;
using SolidEdgePart_VALRETIA;
using Application = System.Windows.Forms.Application;

namespace HostExample
{
    static class Program
    {
        const string PartEnv = "{26618396-09D6-11d1-BA07-080036230602}";
        const string SyncPartEnv = "{D9B0BB85-3A6C-4086-A0BB-88A1AAD57A58}";

        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The host: application, the part given on the command line (if any), the add-in object.
            var app = new SolidEdgeFramework_VALRETIA.Application();
            if (args.Length > 0)
                app.Documents.Open(args[0]);
            var addIn = new AddIn(app);

            // The host creates the add-in class and connects it to the part environments.
            ISolidEdgeAddIn tool = new VALRETIA.SETool_CamModeler.ToolBase();
            tool.OnConnection(app, SeConnectMode.seConnectAtStartup, addIn);
            tool.OnConnectToEnvironment(PartEnv, null, true);
            tool.OnConnectToEnvironment(SyncPartEnv, null, true);

            // Buttons of the environment of the active document (part env when none is open).
            string env = app.ActiveDocumentType == DocumentTypeConstants.igSyncPartDocument ? SyncPartEnv : PartEnv;
            PartDocument doc = app.ActiveDocument as PartDocument;

            var form = new Form()
            {
                Text = "Host example - " + (doc != null ? Path.GetFileName(doc.FullName) : "no document"),
                Width = 520,
                Height = 200,
                StartPosition = FormStartPosition.CenterScreen,
            };
            var tools = new ToolStrip() { Dock = DockStyle.Top, ShowItemToolTips = true };
            var status = new StatusStrip() { AutoSize = false, Height = 22 };
            var statusText = new ToolStripStatusLabel(app.StatusBar) { Spring = true, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
            status.Items.Add(statusText);

            var commandItems = addIn.CommandBarButtons
                .Where(b => string.Equals(b.EnvCatID, env, StringComparison.OrdinalIgnoreCase))
                .Select(b =>
                {
                    var item = new ToolStripButton(b.Caption) { ToolTipText = b.ToolTip, Tag = b.CommandID };
                    item.Click += (s, e) => addIn.AddInEvents.RaiseCommand(b.CommandID);
                    return item;
                }).ToList();
            foreach (var item in commandItems)
                tools.Items.Add(item);

            tools.Items.Add(new ToolStripSeparator());
            var save = new ToolStripButton("Save part") { Enabled = doc != null };
            // A host command: a running add-in command is deactivated while it saves.
            save.Click += (s, e) => app.RunHostCommand(() =>
            {
                (app.ActiveDocument as PartDocument)?.Save();
                app.StatusBar = "Part saved";
            });
            tools.Items.Add(save);

            // Enabled state asked from the add-in when the host is idle.
            EventHandler updateUI = (s, e) =>
            {
                foreach (var item in commandItems)
                    item.Enabled = addIn.AddInEvents.RaiseCommandUpdateUI((int)item.Tag) == 1;
                save.Enabled = app.ActiveDocument is PartDocument;
            };
            Application.Idle += updateUI;
            app.StatusBarChanged += (s, e) => statusText.Text = app.StatusBar;

            form.FormClosing += (s, e) =>
            {
                Application.Idle -= updateUI;
                tool.OnDisconnection(SeDisconnectMode.seDisconnectAtShutdown);
            };
            form.Controls.Add(tools);
            form.Controls.Add(status);
            Application.Run(form);
        }
    }
}
