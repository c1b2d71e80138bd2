/*
 * Tests of WLCDatabaseControler on a fresh SQLite file in a per-instance temp folder. They cover
 * filtered queries, bulk insert with refused duplicates, location rename, delete and add,
 * CheckDatabase, and CSV export. Seed stores four rows over two days, three locations and two
 * meters, and each test starts from it. BootstrapperTests runs the built bootstrapper under mono
 * on a copy of the build output. TestPaths finds that output by walking up to the solution file
 * and copies it into a test folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using WaterLinkConnectClient.data;
using WaterLinkConnectClient.data.Models;
using Xunit;

namespace WLC.Tests
{
    public class DatabaseTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "wlcdb-" + Guid.NewGuid().ToString("N"));
        readonly WLCDatabaseControler db;

        public DatabaseTests()
        {
            Directory.CreateDirectory(dir);
            // Built without a path. The tests then reach the file created by CreateDatabse on the
            // next line.
            db = new WLCDatabaseControler();
            db.CreateDatabse(Path.Combine(dir, "WLCDB.sqlite"));
        }

        public void Dispose() => Directory.Delete(dir, true);

        static UI_TestResult Result(string name, decimal value, string location, string meter, DateTime time) =>
            new UI_TestResult { Name = name, Value = value, Units = "ppm", Location = location, Meter = meter, State = "OK", Timestamp = time };

        static readonly DateTime Day1 = new DateTime(2024, 3, 5, 14, 7, 9);
        static readonly DateTime Day2 = new DateTime(2024, 3, 7, 9, 30, 0);

        /// <summary>
        /// Pool holds the Free Chlorine and pH rows at Day1 on meter Spin. O'Hare, whose name
        /// contains an apostrophe, and Spa on Smart3 are both at Day2.
        /// </summary>
        void Seed() => db.InsterTestresults(new List<UI_TestResult>
        {
            Result("Free Chlorine", 1.5m, "Pool", "Spin", Day1),
            Result("pH", 7.4m, "Pool", "Spin", Day1),
            Result("Free Chlorine", 2.5m, "O'Hare", "Spin", Day2),
            Result("pH", 7.2m, "Spa", "Smart3", Day2),
        });

        [Fact]
        public void QueryFromFilters_AppliesEachFilterAndUnquotesValues()
        {
            Seed();
            // false turns the date range off and null lists turn the name, location and meter
            // filters off, so all four seeded rows return.
            Assert.Equal(4, db.QueryFromFilters(false, default, default, null, null, null).Count);

            // The range is 00:00 to 01:00 on 5 March, but both Day1 rows, taken at 14:07:09, come
            // back. The bounds are therefore matched by day, not by time.
            var day = db.QueryFromFilters(true, Day1.Date, Day1.Date.AddHours(1), null, null, null);
            Assert.Equal(2, day.Count);
            Assert.All(day, r => Assert.Equal(Day1, r.Timestamp));

            // Name and meter filters combine. pH on Smart3 matches only the Spa row with value
            // 7.2.
            var named = db.QueryFromFilters(false, default, default, new List<string> { "pH" }, null, new List<string> { "Smart3" });
            Assert.Equal(7.2m, Assert.Single(named).Value);

            // The location arrives SQL-quoted with a doubled apostrophe. The query unquotes it to
            // O'Hare, so exactly one row with 2.5 matches.
            var quoted = db.QueryFromFilters(false, default, default, null, new List<string> { "'O''Hare'" }, null);
            Assert.Equal(2.5m, Assert.Single(quoted).Value);

            var newestFirst = db.QueryFromFilters(false, default, default, new List<string> { "Free Chlorine" }, null, null);
            // Rows come newest first: O'Hare at Day2 before Pool at Day1.
            Assert.Equal(new[] { "O'Hare", "Pool" }, newestFirst.Select(r => r.Location));
        }

        [Fact]
        public void InsterTestresults_ReturnsTheDuplicatesItRefused()
        {
            Seed();
            // This row matches a seeded pH row in name, location and time, but value and meter
            // differ. It is still refused, so those two fields do not decide a duplicate.
            var again = Result("pH", 9m, "Pool", "Other", Day1);
            var blank = Result("pH", 7m, " ", "Spin", Day1);
            var failed = db.InsterTestresults(new List<UI_TestResult> { again, blank });
            // The refused list holds the very object that was passed in, not a copy.
            Assert.Same(again, Assert.Single(failed));
            Assert.Equal("None", blank.Location);
            // The blank location is stored as None on the caller's object. That row no longer
            // clashes with Pool and is inserted, so 4 + 1 = 5 rows.
            Assert.Equal(5, db.QueryTestResult().Count);
        }

        [Fact]
        public void Locations_RenameDeleteAndAdd()
        {
            Seed();
            db.RenameLocation("Pool", "Main Pool");
            db.RenameLocation("Spa", " ");
            // Renaming Spa to a blank name is ignored, so Spa keeps its name while Pool becomes
            // Main Pool.
            Assert.Equal(new[] { "Main Pool", "O'Hare", "Spa" }, db.GetExistingLocations().OrderBy(l => l));

            db.DeleteLocation("Main Pool");
            // Deleting a location moves its two rows, the former Pool ones, to None rather than
            // removing them.
            Assert.Equal(2, db.QueryFromFilters(false, default, default, null, new List<string> { "None" }, null).Count);

            db.AddLocation("Lake");
            // Adding a location that already exists throws SQLiteException.
            Assert.Throws<System.Data.SQLite.SQLiteException>(() => db.AddLocation("Lake"));
        }

        [Fact]
        public void CheckDatabase_LeavesTheDatabaseWritable()
        {
            Seed();
            Assert.True(db.CheckDatabase());
            // After the check the database still accepts a new row. Lake is not a seeded location,
            // so no duplicate is reported.
            Assert.Empty(db.InsterTestresults(new List<UI_TestResult> { Result("pH", 7m, "Lake", "Spin", Day1) }));
        }

        [Fact]
        public void ExportData_WritesRowsOrOneColumnPerTest()
        {
            Seed();
            string rows = Path.Combine(dir, "rows.csv"), cols = Path.Combine(dir, "cols.csv");
            db.ExportData(rows);
            db.ExportData(cols, "SELECT * FROM TestResult WHERE location = 'Pool'", true);

            var rowLines = File.ReadAllLines(rows);
            // The plain export writes a header line and one line per stored row: 1 + 4 = 5.
            Assert.Equal(5, rowLines.Length);
            Assert.Contains("Name", rowLines[0].Split(','));
            Assert.Contains(rowLines, l => l.Contains("O'Hare") && l.Contains("2.5"));

            var colLines = File.ReadAllLines(cols);
            // The Pool rows share Day1, so the columns export gives one data line. Each test's
            // value sits under the header column named after that test.
            Assert.Equal(2, colLines.Length);
            var header = colLines[0].Split(',').ToList();
            var values = colLines[1].Split(',');
            Assert.Equal(new[] { "Timestamp", "Location", "Meter" }, header.Take(3));
            Assert.Equal("1.5", values[header.IndexOf("Free Chlorine")]);
            Assert.Equal("7.4", values[header.IndexOf("pH")]);
        }
    }

    public class BootstrapperTests
    {
        [Fact]
        public void DatabaseStep_CreatesTheDatabaseOnceAndKeepsItsData()
        {
            // The copied Data folder is removed so the bootstrapper has to create the database
            // itself.
            string dir = TestPaths.CopyProductTo("boot");
            string dbFile = Path.Combine(dir, "Data", "WLCDB.sqlite");
            if (Directory.Exists(Path.GetDirectoryName(dbFile))) Directory.Delete(Path.GetDirectoryName(dbFile), true);
            // These are the arguments under which the test expects the database step to run.
            TestPaths.RunMono(dir, "WLCBootstrapper.exe", "-drivers -service -patcher");
            Assert.True(File.Exists(dbFile));

            var db = new WLCDatabaseControler(dbFile);
            db.InsertTestResult(new UI_TestResult { Name = "pH", Value = 7m, Meter = "Spin", Timestamp = DateTime.Now });
            db.AddLocation("Pool");
            TestPaths.RunMono(dir, "WLCBootstrapper.exe", "-drivers -service -patcher");
            // The second run leaves the existing file in place, so the one inserted row is still
            // the only one.
            Assert.Single(new WLCDatabaseControler(dbFile).QueryTestResult());
            Directory.Delete(dir, true);
        }
    }

    static class TestPaths
    {
        /// <summary>bin/&lt;Configuration&gt;/ at the repository root, where the programs are built.</summary>
        public static string ProductDir
        {
            get
            {
                var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!File.Exists(Path.Combine(d.FullName, "WaterLinkConnect.sln"))) d = d.Parent;
                // The output folder is taken to be bin under the repository root, in a subfolder
                // named like the test host's own folder, for example bin/Debug for tests run from
                // a Debug folder.
                return Path.Combine(d.FullName, "bin", new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Name);
            }
        }

        /// <summary>A fresh copy of the product folder, so a program's files land in a folder of the test's own.</summary>
        public static string CopyProductTo(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N"));
            // ProductDir is computed again on each access, since it is a property getter that
            // walks the folders every time.
            foreach (string f in Directory.GetFiles(ProductDir, "*", SearchOption.AllDirectories))
            {
                // Removing the ProductDir prefix and its separator gives the relative path.
                // /r/bin/Debug/Drivers/a.exe becomes Drivers/a.exe under dir.
                string target = Path.Combine(dir, f.Substring(ProductDir.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(f, target);
            }
            return dir;
        }

        public static int RunMono(string dir, string exe, string args)
        {
            // The program runs without a shell, with the copy folder as its working directory.
            var psi = new ProcessStartInfo("mono", $"{exe} {args}") { WorkingDirectory = dir, UseShellExecute = false };
            using (var p = Process.Start(psi))
            {
                // The test fails if the program has not exited within 60 seconds. The exit code is
                // returned after a normal exit.
                Assert.True(p.WaitForExit(60000), exe + " did not exit");
                return p.ExitCode;
            }
        }
    }
}
