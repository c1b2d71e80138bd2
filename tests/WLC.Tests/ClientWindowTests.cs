/*
 * Tests of the client's main window (Form1) and its WaterTestPanel, run in the shared WinForms
 * collection. The startup test removes the Data folder, points the settings at a missing file and
 * checks that building Form1 creates and remembers a new database there. Poll skips the real
 * status poll by calling the window's completion handler with a made-up ServiceStateV2. The panel
 * test checks that messages are grouped by error code, that rows take their location and meter,
 * and that a second save of the same results is refused. Field and Click reach private members by
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WaterLinkConnectClient;
using WaterLinkConnectClient.data;
using WaterLinkConnectClient.data.Models;
using WaterLinkConnectServer.DeviceAPI;
using WLCTypes.Server;
using WLCTypes.Server.V2;
using Xunit;
using ClientSettings = WaterLinkConnectClient.Properties.Settings;

namespace WLC.Tests
{
    // The client's main window and its results panel, run under Xvfb (README's test command).
    [Collection("WinForms")]
    public class ClientWindowTests
    {
        /// <summary>
        /// Returns the field as object, so each caller casts to the control type it expects.
        /// </summary>
        private static object Field(object o, string name) =>
            o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        /// <summary>
        /// Calls a private event handler with the object itself as sender and empty EventArgs. The
        /// handler must take (object, EventArgs).
        /// </summary>
        private static void Click(object o, string handler) =>
            o.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, new object[] { o, EventArgs.Empty });

        [Fact]
        public void StartUpWithMissingDatabaseCreatesDataFolderAndDatabaseAndRemembersIt()
        {
            // BaseDirectory as the window reads it (the test host's has no trailing separator).
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            // The folder is removed first so the test sees it created by the window, not left over
            // from an earlier run.
            if (Directory.Exists(baseDir + "Data"))
                Directory.Delete(baseDir + "Data", true);
            // The file sits in a new, never-created GUID folder, so the configured database cannot
            // exist. Save persists the setting so the window's constructor reads it.
            ClientSettings.Default.DatabaseFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "WLCDB.sqlite");
            ClientSettings.Default.Save();

            // Only the constructor runs. The window is never shown, so the database is created
            // during construction.
            using (new Form1())
            {
            }

            // The file holds the created tables (SQLite's new file is empty until then).
            Assert.True(Directory.Exists(baseDir + "Data"));
            Assert.True(new FileInfo(baseDir + @"Data\WLCDB.sqlite").Length > 0);
            // Reload reads the saved settings back, so the assertion checks the persisted path and
            // not just the in-memory value.
            ClientSettings.Default.Reload();
            Assert.Equal(baseDir + @"Data\WLCDB.sqlite", ClientSettings.Default.DatabaseFile);
        }

        private static void Poll(Form1 form, int options)
        {
            // Builds n options named "Test 0", "Test 1" and so on, each with a matching reagent
            // URL. The same list serves as the water test, log and calibrate options.
            List<APIOptionV2> list = Enumerable.Range(0, options).Select(i => new APIOptionV2 { Name = "Test " + i, URL = "/watertest?reagent=" + i }).ToList();
            ServiceStateV2 state = new ServiceStateV2 { Meter = new MeterStateV2 { Name = "Meter", Status = MeterStatus.Ready, WaterTestOptions = list, LogOptions = list, CalibrateOptions = list } };
            // The arguments stand for a poll that finished with state as its result, no error and
            // no cancellation.
            form.GetType().GetMethod("ServiceInfoWorker_RunWorkerCompleted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, new System.ComponentModel.RunWorkerCompletedEventArgs(state, null, false) });
        }

        [Fact]
        public void StatusPollShowsTheOptionListsWhenAOneOptionMeterIsReplacedByOneWithSeveral()
        {
            ClientSettings.Default.DatabaseFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "WLCDB.sqlite");
            using (Form1 form = new Form1())
            {
                form.Show();
                ((Timer)Field(form, "TestStatusCheckTimer")).Stop();
                Poll(form, 1);
                // With a single option the choice panel stays hidden.
                Assert.False(((Panel)Field(form, "WatertestOptionPanel")).Visible);

                Poll(form, 3);
                // Replacing the meter's one option with three shows all three option panels. The
                // combo box is refilled with exactly three items, not added to.
                Assert.True(((Panel)Field(form, "WatertestOptionPanel")).Visible);
                Assert.True(((Panel)Field(form, "LogOptionPanel")).Visible);
                Assert.True(((Panel)Field(form, "CalOptionPanel")).Visible);
                Assert.Equal(3, ((ComboBox)Field(form, "WaterTestOptionBox")).Items.Count);
            }
        }

        /// <summary>
        /// The two code 2 errors share one code, and the Info entry carries details that should not
        /// appear. Both results share one timestamp written with milliseconds, and only the pH
        /// result has a Tag.
        /// </summary>
        private static APIActionResponseV2 Response(DateTime when) => new APIActionResponseV2
        {
            Errors = new List<ErrorListV2>
            {
                new ErrorListV2 { Code = 2, Severity = SeverityLevel.Error },
                new ErrorListV2 { Code = 2, Severity = SeverityLevel.Error },
                new ErrorListV2 { Code = 13, Severity = SeverityLevel.Warning },
                new ErrorListV2 { Code = 12, Severity = SeverityLevel.Info, Details = "not shown" },
            },
            TestResults = new List<TestResult>
            {
                new TestResult { Name = "Free Chlorine", Value = 1.5m, Units = "ppm", State = "=", TimeStamp = when.ToString("yyyy-MM-dd HH:mm:ss.fff") },
                new TestResult { Name = "pH", Value = 7.4m, Units = "", State = "=", Tag = "Spa", TimeStamp = when.ToString("yyyy-MM-dd HH:mm:ss.fff") },
            }
        };

        [Fact]
        public void WaterTestPanelShowsGroupedMessagesAndRowsAndSavesThemOnce()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".sqlite");
            WLCDatabaseControler db = new WLCDatabaseControler(file);
            db.CreateDatabse(file);
            // The 250 ms part checks that the millisecond precision of the TimeStamp string
            // survives into the row.
            DateTime when = new DateTime(2024, 5, 6, 7, 8, 9, 250);
            // The panel gets a parent so its removal on save can be seen in queue.Controls.
            Panel queue = new Panel();

            WaterTestPanel panel = new WaterTestPanel(db, Response(when), "Pool", "Spin Classic");
            queue.Controls.Add(panel);

            // One box per error code, debug/info entries not shown: the lid error (red), the blank warning (orange).
            var boxes = ((FlowLayoutPanel)Field(panel, "MessagePanel")).Controls.Cast<Control>().ToList();
            Assert.Equal(2, boxes.Count);
            Assert.Equal(System.Drawing.Color.Crimson, boxes[0].BackColor);
            Assert.Contains(boxes[0].Controls.Cast<Control>(), c => c.Text == "The lid is open. Close the lid and try again.");
            Assert.Equal(System.Drawing.Color.Orange, boxes[1].BackColor);

            var rows = ((BindingSource)Field(panel, "uITestResultBindingSource")).List.Cast<UI_TestResult>().ToList();
            // The first row takes the panel's location, Pool. The second row's Tag, Spa, replaces
            // the location. Both rows take the panel's meter.
            Assert.Equal(new[] { "Pool", "Spa" }, rows.Select(r => r.Location));
            Assert.All(rows, r => Assert.Equal("Spin Classic", r.Meter));
            Assert.Equal(when, rows[0].Timestamp);

            Click(panel, "SaveButton_Click");
            // A save in which every row is stored removes the panel from its parent.
            Assert.Empty(queue.Controls);
            Assert.Equal(2, db.QueryTestResult().Count);

            // The same results again are duplicates: nothing is added and the panel stays with its rows.
            WaterTestPanel again = new WaterTestPanel(db, Response(when), "Pool", "Spin Classic");
            queue.Controls.Add(again);
            // Every row now matches a stored one, so nothing is inserted. The panel stays as the
            // parent's first child and keeps both rows in its binding source.
            Click(again, "SaveButton_Click");
            Assert.Same(again, queue.Controls[0]);
            Assert.Equal(2, ((BindingSource)Field(again, "uITestResultBindingSource")).Count);
            Assert.Equal(2, db.QueryTestResult().Count);
        }
    }
}
