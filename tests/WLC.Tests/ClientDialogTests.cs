/*
 * Tests that drive the client's dialogs (database view, settings, test results, database setup and
 * calibration wizard) against a real SQLite database. xUnit builds a new instance for each test,
 * so the constructor gives each test its own temp folder and database, and Dispose removes both
 * afterwards. Private controls and handlers are reached by reflection through Field and GetMethod,
 * so no dialog has to be shown or clicked by hand. Query pumps the message loop until a form's
 * BackgroundWorker reports completion. The calibration test answers the wizard from a one-shot
 * HttpListener on a free loopback port.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using WaterLinkConnectClient;
using WaterLinkConnectClient.data;
using WaterLinkConnectClient.data.Models;
using WaterLinkConnectServer.DeviceAPI;
using WLCTypes.Server.V2;
using Xunit;

namespace WLC.Tests
{
    /// <summary>The client's dialogs, shown under Xvfb, doing their jobs against a real database.</summary>
    [Collection("WinForms")]
    public class ClientDialogTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so every test instance gets a
        /// separate folder and tests never see each other's rows or export files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "wlc-dialogs-" + Guid.NewGuid().ToString("N"));
        private readonly string dbFile;
        private readonly WLCDatabaseControler db;

        public ClientDialogTests()
        {
            Directory.CreateDirectory(dir);
            dbFile = Path.Combine(dir, "WLCDB.sqlite");
            db = new WLCDatabaseControler(dbFile);
            // The tables are set up here, before any test calls Store or opens a form on dbFile.
            db.CreateDatabse(dbFile);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private static T Field<T>(object owner, string name)
        {
            // Looks up a non-public instance field by name on the runtime type. A misspelled name
            // makes GetField return null, which throws NullReferenceException, and a wrong T
            // throws InvalidCastException. Either way the test fails at the lookup.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        private void Store(string name, string location, string meter, decimal value, DateTime time)
        {
            // Units and State are fixed because no test here checks them. Only name, location,
            // meter, value and time vary.
            db.InsertTestResult(new UI_TestResult { Name = name, Location = location, Meter = meter, Value = value, Units = "ppm", State = "=", Timestamp = time });
        }

        private static void Query(Form form, Action start, string worker = "DatabaseWorker")
        {
            bool done = false;
            // The handler is attached before start() runs, so a worker that finishes at once still
            // sets done. It runs next to the form's own completion handler.
            Field<BackgroundWorker>(form, worker).RunWorkerCompleted += (s, e) => done = true;
            start();
            // RunWorkerCompleted is raised through the UI message loop, so DoEvents must pump it
            // on this thread. The 10 ms sleep keeps the wait from spinning. After 20 seconds the
            // loop gives up and the assertion below fails the test.
            DateTime until = DateTime.Now.AddSeconds(20);
            while (!done && DateTime.Now < until)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            Assert.True(done);
        }

        [Fact]
        public void DatabaseViewQueriesAndExportsTheFilteredRows()
        {
            Store("pH", "Pool", "SpinTouch", 7.2m, new DateTime(2024, 5, 1, 10, 0, 0));
            Store("Chlorine", "Pool", "SpinTouch", 1.5m, new DateTime(2024, 5, 1, 10, 0, 0));
            Store("pH", "Spa", "Spin Classic", 7.6m, new DateTime(2024, 5, 2, 9, 0, 0));
            // The view form takes no database argument and opens the file named in the client
            // settings, so the setting must point at this test's database before the form is
            // built.
            WaterLinkConnectClient.Properties.Settings.Default.DatabaseFile = dbFile;

            using (DatabaseViewForm form = new DatabaseViewForm())
            {
                BindingSource rows = Field<BindingSource>(form, "uITestResultBindingSource");
                // Showing the form starts the first, unfiltered query, which returns all three
                // stored rows.
                Query(form, form.Show);
                Assert.Equal(3, rows.Count);

                CheckedListBox locations = Field<CheckedListBox>(form, "LocationList");
                // The location list holds each distinct stored location once. It is sorted here
                // because the test does not rely on the form's order.
                Assert.Equal(new[] { "Pool", "Spa" }, locations.Items.Cast<string>().OrderBy(l => l));
                locations.SetItemChecked(locations.Items.IndexOf("Pool"), true);
                // Checking only Pool narrows the search to the pH and Chlorine rows stored at
                // Pool.
                Query(form, Field<Button>(form, "SearchButton").PerformClick);
                Assert.Equal(new[] { "Pool", "Pool" }, rows.List.Cast<UI_TestResult>().Select(r => r.Location));

                string csv = Path.Combine(dir, "export.csv");
                Field<CheckBox>(form, "ExportColumnsBox").Checked = true;
                Field<SaveFileDialog>(form, "ExportDataDialog").FileName = csv;
                // The FileOk handler is invoked directly with a null sender, so no file dialog
                // opens. It writes to the FileName set just above.
                typeof(DatabaseViewForm).GetMethod("ExportDataDialog_FileOk", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, new CancelEventArgs() });
                string[] lines = File.ReadAllLines(csv);
                // With columns export, results that share a timestamp and location collapse into
                // one row. The Pool pH 7.2 and Chlorine 1.5 taken at 10:00 on 1 May give one data
                // line under a header of Timestamp, Location, Meter and then one column per test
                // name.
                Assert.Equal(2, lines.Length);
                Assert.StartsWith("Timestamp,Location,Meter,", lines[0]);
                Assert.Contains("pH", lines[0]);
                Assert.Contains("Chlorine", lines[0]);
                Assert.Contains(",Pool,SpinTouch,", lines[1]);
            }
        }

        [Fact]
        public void SettingsRenamesALocation()
        {
            Store("pH", "Pool", "SpinTouch", 7.2m, new DateTime(2024, 5, 1, 10, 0, 0));
            Store("pH", "Spa", "SpinTouch", 7.6m, new DateTime(2024, 5, 2, 10, 0, 0));

            // The settings form works on the db passed in here, not on the settings file, so the
            // rename can be checked straight in db.
            using (SettingsForm form = new SettingsForm(db, "1.7", "SpinTouch v1.2"))
            {
                form.Show();
                ListBox locations = Field<ListBox>(form, "LocationList");
                locations.SelectedItem = "Pool";
                Field<TextBox>(form, "NewLocationBox").Text = "Backyard";
                // The rename takes its old name from the selected item in the list and its new
                // name from the text box.
                Field<Button>(form, "RenameButton").PerformClick();

                // The new name must show both in the database and in the form's own list, which is
                // refreshed after the rename.
                Assert.Equal(new[] { "Backyard", "Spa" }, db.GetExistingLocations().OrderBy(l => l));
                Assert.Equal(new[] { "Backyard", "Spa" }, locations.Items.Cast<string>().OrderBy(l => l));
            }
        }

        [Fact]
        public void ResultsFormSavesALogAndCloses()
        {
            // TimeStamp is a string in the form "yyyy-MM-dd HH:mm:ss.fff". Units are empty for pH
            // and ppm for Alkalinity.
            APIActionResponseV2 log = new APIActionResponseV2
            {
                TestResults = new List<TestResult>
                {
                    new TestResult { Name = "pH", Value = 7.4m, Units = "", State = "=", TimeStamp = "2024-05-03 08:30:15.000" },
                    new TestResult { Name = "Alkalinity", Value = 90m, Units = "ppm", State = "=", TimeStamp = "2024-05-03 08:30:15.000" },
                }
            };

            // The form is not in a using block because saving disposes it, which the last
            // assertion checks.
            TestResultsForm form = new TestResultsForm(db, log, "Pool", "SpinTouch");
            form.Show();
            // Single() also checks that the form holds exactly one WaterTestPanel among its
            // top-level controls.
            WaterTestPanel panel = form.Controls.OfType<WaterTestPanel>().Single();
            Field<Button>(panel, "SaveButton").PerformClick();

            List<UI_TestResult> stored = db.QueryTestResult();
            Assert.Equal(new[] { "Alkalinity", "pH" }, stored.Select(r => r.Name).OrderBy(n => n));
            // The stored rows take location and meter from the form's constructor arguments, since
            // the log's results carry neither.
            Assert.All(stored, r => Assert.Equal("Pool", r.Location));
            Assert.All(stored, r => Assert.Equal("SpinTouch", r.Meter));
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void SetupCreatesANewDatabaseAndRemembersIt()
        {
            string file = Path.Combine(dir, "New.sqlite");
            using (SetupDBForm form = new SetupDBForm())
            {
                form.Show();
                Field<SaveFileDialog>(form, "CreateDBDialog").FileName = file;
                // Invoking the FileOk handler directly stands in for the user confirming the save
                // dialog. The form closes itself afterwards, and the using block's Dispose on an
                // already disposed form does nothing.
                typeof(SetupDBForm).GetMethod("CreateDBDialog_FileOk", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, new CancelEventArgs() });
                Assert.True(form.IsDisposed);
            }
            // Creating the database also stores its path in the client settings for later runs.
            Assert.Equal(file, WaterLinkConnectClient.Properties.Settings.Default.DatabaseFile);
            WLCDatabaseControler created = new WLCDatabaseControler(file);
            created.InsertTestResult(new UI_TestResult { Name = "pH", Location = "Pool", Meter = "SpinTouch", Value = 7.2m, Timestamp = DateTime.Now });
            // A second controller opened on the new file can insert a row and pass CheckDatabase,
            // so the file really holds the tables.
            Assert.True(created.CheckDatabase());
        }

        [Fact]
        public void CalibrationWizardShowsTheOutcomeAndMeterErrors()
        {
            // Binding a listener to port 0 lets the OS pick a free port. The port is read back and
            // the listener stopped so HttpListener can claim the same port.
            System.Net.Sockets.TcpListener free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            HttpListener service = new HttpListener();
            // The prefix must match the start of the URL handed to the wizard below, or the
            // request would not reach this listener.
            service.Prefixes.Add(string.Format("http://localhost:{0}/wlc/", port));
            service.Start();
            string asked = null;
            // BeginGetContext accepts a single request. Its callback runs on a pool thread and
            // records the path that Query's wait makes visible to the assertions.
            service.BeginGetContext(ar =>
            {
                HttpListenerContext c = service.EndGetContext(ar);
                asked = c.Request.Url.AbsolutePath;
                // The service's answer to a failed calibration: 409 and the meter's errors.
                APIActionResponseV2 failed = new APIActionResponseV2();
                failed.Errors.Add(new ErrorListV2 { Code = 5, Details = "Chamber empty", Severity = WLCTypes.Server.SeverityLevel.Error });
                failed.Errors.Add(new ErrorListV2 { Code = 11, Details = "trace", Severity = WLCTypes.Server.SeverityLevel.Debug });
                byte[] body = Encoding.UTF8.GetBytes(new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(failed));
                // The status code is set before the body is written, because HttpListenerResponse
                // sends its headers with the first write.
                c.Response.StatusCode = 409;
                c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
            }, null);

            using (CalMeterWizard form = new CalMeterWizard(string.Format("http://localhost:{0}/wlc/V2/calibrate", port)))
            {
                form.Show();
                // The wizard runs its request on a worker named CalibrateWorker, not the default
                // DatabaseWorker.
                Query(form, Field<Button>(form, "StartButton").PerformClick, "CalibrateWorker");
                Assert.Equal("/wlc/V2/calibrate", asked);
                Assert.Equal("Meter Error", Field<Label>(form, "StatusLabel").Text);
                Assert.Single(Field<FlowLayoutPanel>(form, "MessagePanel").Controls.OfType<MessageBoxPanel>());
            }
            // The listener is stopped only after the form is disposed and the request has been
            // answered.
            service.Stop();
        }
    }
}
