/*
 * Stores, reads, relabels and exports water test results kept in a SQLite file. Each public method
 * opens its own connection from the shared ConnectionString. The constructor sets that string, and
 * SetDBFile or CreateDatabse replace it, so every later call goes to the new file. Results go in
 * through the two insert methods, which write timestamps as fixed-width text. They come back
 * through QueryTestResult, which parses that text and sorts newest first. QueryFromFilters builds
 * a parameterised WHERE clause for that reader, and ExportData writes rows to CSV either as they
 * are or pivoted into one column per test name.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using WaterLinkConnectClient.data.Models;

namespace WaterLinkConnectClient.data
{
    public class WLCDatabaseControler
    {
        /// <summary>
        /// Shared by every method; no connection is kept open between calls, so changing this
        /// string takes effect on the next call.
        /// </summary>
        private string ConnectionString;
        /// <summary>
        /// Read formats tried in order by ParseExact; the first matches what the insert methods
        /// write, the second accepts the older stored text described in QueryTestResult.
        /// </summary>
        private static readonly string[] StoredTimestampFormats = { "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-dd HH:mm:ss.sss" };
         
        /// <summary>
        /// Only swaps the connection string; it neither checks that the file exists nor that it
        /// holds the TestResult table, which CheckDatabase can confirm.
        /// </summary>
        public void SetDBFile(string FilePath = @"\data\WLCDB.sqlite")
        {
            ConnectionString = $"Data Source='{FilePath}'; Read Only=False;";
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public WLCDatabaseControler(string FilePath = @"\data\WLCDB.sqlite")
        {
            ConnectionString = $"Data Source='{FilePath}'; Read Only=False;";
        }

        /// <summary>
        /// Check to make sure you are able to connect to the database and read the test results table
        /// </summary>
        /// <returns></returns>
        public bool CheckDatabase()
        {
            // Stays false unless the query succeeds, so a missing table, unreadable file or any
            // other exception yields false because the empty catch swallows it.
            bool databaseOK = false;
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(ConnectionString))
                {
                    conn.Open();
                    string sql = "SELECT * FROM TestResult;";
                    using (SQLiteCommand command = new SQLiteCommand(sql, conn))
                    {
                        // The reader is disposed so that the read does not keep the file locked
                        // against later writes.
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            // The table could be read; a freshly created empty database passes too.
                            if (reader is not null)
                            {
                                databaseOK = true;
                            }
                        }
                    }
                    conn.Close();
                }
            }
            catch
            {
            }

            return databaseOK;
        }

        /// <summary>
        /// Creates a new database
        /// </summary>
        public void CreateDatabse(string FilePath = @"\Data\WLCDB.sqlite")
        {
            // CreateFile makes an empty file at the path, replacing any file already there, before
            // the tables are added.
            SQLiteConnection.CreateFile(FilePath);
            // Redirects the controller to the new file so that later calls read and write the
            // database just built.
            ConnectionString = $"Data Source='{FilePath}';";

            using (SQLiteConnection conn = new SQLiteConnection(ConnectionString))
            {
                conn.Open();

                // The primary key (location, timestamp, name) lets only one row per test name at a
                // given location and time; meter is not part of it, so the same test from two
                // meters at the same moment and location collides and the second insert fails.
                string createTestResultTable = "CREATE TABLE 'TestResult' ('location' TEXT NOT NULL DEFAULT 'None', " +
                    "'timestamp' TEXT NOT NULL, 'meter' TEXT NOT NULL, 'name' TEXT NOT NULL, " +
                    "'value' REAL, 'units' TEXT, 'state' TEXT, PRIMARY KEY(location, timestamp, name));";

                using (SQLiteCommand command = new SQLiteCommand(createTestResultTable, conn))
                {
                    command.ExecuteNonQuery();
                }

                // Creates the TestTag and Location tables; of these, the methods shown only write
                // to Location, through AddLocation.
                string createTestTagsTable = "CREATE TABLE 'TestTag' ('testID' INT NOT NULL, 'tag' TEXT NOT NULL, PRIMARY KEY(testID, tag));";
                using (SQLiteCommand command = new SQLiteCommand(createTestTagsTable, conn))
                {
                    command.ExecuteNonQuery();
                }

                string createLocationTable = "CREATE TABLE 'Location' ('name' TEXT NOT NULL, PRIMARY KEY(name));";
                using (SQLiteCommand command = new SQLiteCommand(createLocationTable, conn))
                {
                    command.ExecuteNonQuery();
                }

                conn.Close();
            }

        }
        /// <summary>
        /// Sort comparison that negates DateTime.Compare, giving newest first: for results at 10:00
        /// and 11:00, Compare returns negative, the negation makes it positive, so the 11:00 result
        /// sorts ahead.
        /// </summary>
        private static int CompareTestsByTimestamp(UI_TestResult t1, UI_TestResult t2)
        {
            return -1 * DateTime.Compare(t1.Timestamp, t2.Timestamp);
        }

        /// <summary>
        /// Query the database to retrieve test results given the sql query, 
        /// ideally should not be used directly but through a helper method
        /// </summary>
        /// <param name="Query"></param>
        /// <returns></returns>
        public List<UI_TestResult> QueryTestResult(string Query = "SELECT * FROM TestResult;")
        {
            // Runs a caller-supplied SQL string with no parameters; the text is executed as given,
            // so any values must already be part of it.
            return QueryTestResult(Query, new List<SQLiteParameter>());
        }

        /// <summary>
        /// Shared reader behind the public query methods: it binds the given parameters, maps each
        /// row to a UI_TestResult by column name, and sorts the list newest first. The query must
        /// return the location, meter, name, units, timestamp, value and state columns, or the
        /// lookups by name throw.
        /// </summary>
        private List<UI_TestResult> QueryTestResult(string Query, List<SQLiteParameter> Parameters)
        {
            List<UI_TestResult> TestResults = new();

            using (SQLiteConnection conn = new SQLiteConnection(ConnectionString))
            {
                conn.Open();

                using (SQLiteCommand command = new SQLiteCommand(Query, conn))
                {
                    foreach (SQLiteParameter parameter in Parameters)
                    {
                        command.Parameters.Add(parameter);
                    }
                    // The reader is not disposed here; it is released when the command and
                    // connection around it are.
                    SQLiteDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        UI_TestResult test = new UI_TestResult()
                        {
                            Location = Convert.ToString(reader["location"]),
                            Meter = Convert.ToString(reader["meter"]),
                            Name = Convert.ToString(reader["name"]),
                            Units = Convert.ToString(reader["units"])
                        };

                        string time = Convert.ToString(reader["timestamp"]);
                        // Parsing must match the exact text written by the insert methods, with
                        // milliseconds after the dot; rows stored earlier repeat the seconds there,
                        // as in "2024-03-05 14:07:09.09", and are still read.
                        test.Timestamp = DateTime.ParseExact(time, StoredTimestampFormats, System.Globalization.CultureInfo.CurrentUICulture, System.Globalization.DateTimeStyles.None);

                        // Value is stored as text in a REAL column; SQLite turns numeric-looking
                        // text into a number on insert, and Convert.ToDecimal reads it back.
                        test.Value = Convert.ToDecimal(reader["value"]);
                        test.State = Convert.ToString(reader["state"]);

                        TestResults.Add(test);
                    }
                }

                conn.Close();
            }

            // Sorting happens in memory after all rows are read, so any ORDER BY in the query is
            // overridden by newest-first order.
            TestResults.Sort(CompareTestsByTimestamp);
            return TestResults;
        }

        /// <summary>
        /// Get the existing location labels in the test result
        /// </summary>
        /// <returns></returns>
        public List<string> GetExistingLocations()
        {
            List<string> Locations = new();

            using (SQLiteConnection conn = new SQLiteConnection(ConnectionString))
            {
                conn.Open();
                // DISTINCT returns each label once, in whatever order SQLite yields since no ORDER
                // BY is given; GetMeters and GetTestNames below work the same way on their
                // columns.
                string sql = "SELECT DISTINCT location FROM TestResult";
                using (SQLiteCommand command = new SQLiteCommand(sql, conn))
                {
                    SQLiteDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        Locations.Add(Convert.ToString(reader["location"]));
                    }
                }
                conn.Close();
            }
            return Locations;
        }

        /// <summary>
        /// Retrieves all the distinct Meters in the test result, note that this might contains missing meters due to missing data
        /// </summary>
        /// <returns></returns>
        public List<string> GetMeters()
        {
            List<string> Meters = new();

            using (SQLiteConnection conn = new SQLiteConnection(ConnectionString))
            {
                conn.Open();
                string sql = "SELECT DISTINCT meter FROM TestResult";
                using (SQLiteCommand command = new SQLiteCommand(sql, conn))
                {
                    SQLiteDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        Meters.Add(Convert.ToString(reader["meter"]));
                    }
                }
                conn.Close();
            }
            return Meters;
        }

        /// <summary>
        /// Gets the exising names of the test in the database
        /// </summary>
        /// <returns></returns>
        public List<string> GetTestNames()
        {
            List<string> TestNames = new();

            using (SQLiteConnection conn = new SQLiteConnection(ConnectionString))
            {
                conn.Open();
                string sql = "SELECT DISTINCT name FROM TestResult";
                using (SQLiteCommand command = new SQLiteCommand(sql, conn))
                {
                    SQLiteDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        TestNames.Add(Convert.ToString(reader["name"]));
                    }
                }
                conn.Close();
            }
            return TestNames;
        }

        /// <summary>
        /// Get the earliest timestamp date from the test results
        /// </summary>
        /// <returns></returns>
        public DateTime GetEarliestDate()
        {
            DateTime date;
            using (SQLiteConnection conn = new SQLiteConnection(ConnectionString))
            {
                conn.Open();
                // Ordering the text works as time ordering because the stored format is
                // fixed-width with the largest unit first, so the first row after ascending sort
                // is the earliest.
                string sql = "SELECT DISTINCT timestamp FROM TestResult ORDER BY timestamp ASC Limit 1";
                using (SQLiteCommand command = new SQLiteCommand(sql, conn))
                {
                    string? timestamp = Convert.ToString(command.ExecuteScalar());
                    // On an empty table ExecuteScalar gives null, which Convert.ToString turns
                    // into an empty string, so this branch is skipped.
                    if (!string.IsNullOrEmpty(timestamp))
                    {
                        // Parse reads the text under the current culture rather than the fixed
                        // formats that GetlatestDate uses.
                        date = DateTime.Parse(timestamp);
                    }
                    else
                    {
                        // With no results the current time stands in as the earliest date;
                        // returning here still disposes the command and connection through the
                        // using blocks.
                        return DateTime.Now;
                    }
                }
                conn.Close();
            }

            return date;
        }

        /// <summary>
        /// Get the latest date from the test results
        /// </summary>
        /// <returns></returns>
        public DateTime GetlatestDate()
        {
            DateTime date;
            using (SQLiteConnection conn = new SQLiteConnection(ConnectionString))
            {
                conn.Open();
                // Same as GetEarliestDate but sorted descending, so the single row returned is the
                // latest timestamp; an empty table again yields DateTime.Now.
                string sql = "SELECT DISTINCT timestamp FROM TestResult ORDER BY timestamp DESC Limit 1";
                using (SQLiteCommand command = new SQLiteCommand(sql, conn))
                {
                    string? timestamp = Convert.ToString(command.ExecuteScalar());
                    if (!string.IsNullOrEmpty(timestamp))
                    {
                        date = DateTime.ParseExact(timestamp, StoredTimestampFormats, System.Globalization.CultureInfo.CurrentUICulture, System.Globalization.DateTimeStyles.None);
                    }
                    else
                    {
                        return DateTime.Now;
                    }

                }
                conn.Close();
            }
            
            return date;
        }

        /// <summary>
        /// Exports the given query output to csv files
        /// </summary>
        /// <param name="File"></param>
        /// <param name="Query"></param>
        public void ExportData(string File, string Query = "SELECT * FROM TestResult", bool Columns = false)
        {
            // Runs the raw query through QueryTestResult, so the exported rows come out newest
            // first, then hands them to the list overload.
            ExportData(File, QueryTestResult(Query), Columns);
        }

        /// <summary>
        /// Exports the given test results, such as the rows a filtered query returned, to csv files
        /// </summary>
        public void ExportData(string File, List<UI_TestResult> TestResults, bool Columns)
        {
            // Column mode pivots the results: one CSV row per timestamp, location and meter, with
            // one column per distinct test name in the order first seen.
            if (Columns)
            {
                Dictionary<string, EX_SpinTestSession> Results = new();
                List<string> TestNames = new List<string>();
                foreach (UI_TestResult test in TestResults)
                {

                    if (!TestNames.Contains(test.Name))
                    {
                        TestNames.Add(test.Name);
                    }
                    // The key uses DateTime.ToString() with the current culture's default pattern,
                    // which has no milliseconds. Under en-US a result at 2:07:09.045 PM for
                    // location Tank and meter M1 gives a key ending "2:07:09 PM" + "Tank" + "M1".
                    // A result at 2:07:09.500 PM with the same location and meter gets the same
                    // key, so both land in one row.
                    string key = test.Timestamp.ToString() + test.Location + test.Meter;
                    if (Results.ContainsKey(key))
                    {
                        // When the same test name repeats within one session key, the later result
                        // in the list overwrites the earlier value.
                        if (Results[key].Tests.ContainsKey(test.Name))
                        {
                            Results[key].Tests[test.Name] = test.Value;
                        }
                        else
                        {
                            //adding a new test to the testsession
                            Results[key].Tests.Add(test.Name, test.Value);
                        }

                    }
                    else
                    {
                        //adding a new testsession
                        Results.Add(key, new EX_SpinTestSession()
                        {
                            Timestamp = test.Timestamp,
                            Location = test.Location,
                            meter = test.Meter,
                            Tests = new()
                            {
                                {test.Name, test.Value }
                            }
                        });
                    }
                }

                using (var writer = new StreamWriter(File))
                {
                    // CsvWriter formats values with the current culture, so decimal separators and
                    // timestamp text in the file follow the user's locale; the false lets the
                    // writer dispose the StreamWriter.
                    var csvWriter = new CsvHelper.CsvWriter(writer, System.Globalization.CultureInfo.CurrentCulture, false);

                    csvWriter.WriteField("Timestamp");
                    csvWriter.WriteField("Location");
                    csvWriter.WriteField("Meter");

                    foreach (string Name in TestNames)
                    {
                        csvWriter.WriteField(Name);
                    }

                    // Flushing before NextRecord pushes the buffered header fields out before the
                    // record is ended.
                    csvWriter.Flush();
                    csvWriter.NextRecord();

                    
                    // Rows come out in the dictionary's enumeration order, not re-sorted by time.
                    foreach (var kv in Results)
                    { 
                        csvWriter.WriteField(kv.Value.Timestamp);
                        csvWriter.WriteField(kv.Value.Location);
                        csvWriter.WriteField(kv.Value.meter);

                        // Looping over TestNames keeps every row aligned with the header; a
                        // session lacking a test gets an empty cell in that column.
                        foreach (string testName in TestNames)
                        {
                            if (kv.Value.Tests.ContainsKey(testName))
                            {
                                csvWriter.WriteField(kv.Value.Tests[testName]);
                            }
                            else
                            {
                                csvWriter.WriteField(string.Empty);
                            }
                        }
                        csvWriter.Flush();
                        csvWriter.NextRecord();

                    }
                }
            }
            else
            {
                // Plain mode writes the list as it is, one CSV row per result.
                using (var writer = new StreamWriter(File))
                {
                    var csvWriter = new CsvHelper.CsvWriter(writer, System.Globalization.CultureInfo.CurrentCulture, false);
                    // WriteRecords writes a header from UI_TestResult's public properties, then
                    // one row per result.
                    csvWriter.WriteRecords(TestResults);
                }
            }

        }

        /// <summary>
        /// Inserts the given list of test results and returns back the ones that failed to import
        /// </summary>
        /// <param name="Results"></param>
        /// <returns></returns>
        public List<UI_TestResult> InsterTestresults(List<UI_TestResult> Results)
        {
            // Collects results whose insert threw, so the caller can report or retry them; the
            // capacity only presizes the list.
            List<UI_TestResult> failed = new(Results.Count);
            using (SQLiteConnection conn = new SQLiteConnection(ConnectionString))
            {
                conn.Open();

                foreach (UI_TestResult testResult in Results)
                {
                    // A blank location is stored as 'None', matching the table default and the
                    // label DeleteLocation resets to. This changes the caller's object too.
                    if (string.IsNullOrWhiteSpace(testResult.Location))
                    {
                        testResult.Location = "None";
                    }
                    // One shared connection serves every insert in the loop; each row runs as its
                    // own statement, so earlier rows stay stored when a later one fails.
                    string insertTestResult = "INSERT INTO TestResult (location, timestamp, meter, name, value, units, state) " +
                                               "VALUES (@location, @timestamp, @meter, @name, @value, @units, @state);";

                    using (SQLiteCommand command = new SQLiteCommand(insertTestResult, conn))
                    {
                        command.Parameters.AddWithValue("@location", testResult.Location);
                        // Milliseconds are written with fff, so 14:07:09.045 is stored as the date
                        // then "14:07:09.045", the first read format in StoredTimestampFormats.
                        command.Parameters.AddWithValue("@timestamp", testResult.Timestamp.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                        command.Parameters.AddWithValue("@meter", testResult.Meter ?? string.Empty);
                        command.Parameters.AddWithValue("@name", testResult.Name ?? string.Empty);
                        // Invariant culture keeps a dot as the decimal separator whatever the
                        // user's locale, so SQLite can read the text as a number.
                        command.Parameters.AddWithValue("@value", Convert.ToString(testResult.Value, System.Globalization.CultureInfo.InvariantCulture));
                        command.Parameters.AddWithValue("@units", testResult.Units ?? string.Empty);
                        command.Parameters.AddWithValue("@state", testResult.State ?? string.Empty);
                        // Any exception counts as a failure here, not only the primary-key clash
                        // from a result already stored.
                        try
                        {
                            command.ExecuteNonQuery();
                        }
                        catch (Exception) //exists in new test result already
                        {
                            failed.Add(testResult);
                            
                        }
                    }
                }
                conn.Close();
            }

            return failed;
        }

        /// <summary>
        /// Inserts a single test result into the database, ignoring it if the insert fails
        /// </summary>
        /// <param name="Result"></param>
        public void InsertTestResult(UI_TestResult Result)
        {
            // Same location fallback as the batch insert, also changing the caller's object.
            if (string.IsNullOrWhiteSpace(Result.Location))
            {
                Result.Location = "None";
            }

            string insertTestResult = "INSERT INTO TestResult (location, timestamp, meter, name, value, units, state) " +
                                       "VALUES (@location, @timestamp, @meter, @name, @value, @units, @state);";
            
            using (SQLiteConnection conn = new SQLiteConnection(ConnectionString))
            {
                conn.Open();

                using (SQLiteCommand command = new SQLiteCommand(insertTestResult, conn))
                {
                    command.Parameters.AddWithValue("@location", Result.Location);
                    command.Parameters.AddWithValue("@timestamp", Result.Timestamp.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                    command.Parameters.AddWithValue("@meter", Result.Meter ?? string.Empty);
                    command.Parameters.AddWithValue("@name", Result.Name ?? string.Empty);
                    command.Parameters.AddWithValue("@value", Convert.ToString(Result.Value, System.Globalization.CultureInfo.InvariantCulture));
                    command.Parameters.AddWithValue("@units", Result.Units ?? string.Empty);
                    command.Parameters.AddWithValue("@state", Result.State ?? string.Empty);
                    // Any exception is swallowed, so the caller gets no sign that the row was not
                    // stored.
                    try
                    {
                        command.ExecuteNonQuery();
                    }
                    catch (Exception) //exists in new test result already
                    {
                    }
                }

                conn.Close();
            }
        }

        /// <summary>
        /// Deletes a location label by setting it back to the default of none
        /// </summary>
        /// <param name="location"></param>
        public void DeleteLocation(string location)
        {
            using (SQLiteConnection conn = new SQLiteConnection(ConnectionString))
            {
                conn.Open();
                // Moves the rows back to 'None' instead of deleting them. If a row with the same
                // timestamp and name already sits under 'None', the primary key rejects the update
                // and the statement throws.
                string updatelocation = "UPDATE TestResult SET location='None' WHERE location = @location;";
                using (SQLiteCommand command = new SQLiteCommand(updatelocation, conn))
                {
                    command.Parameters.AddWithValue("@location", location ?? string.Empty);
                    command.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Renames a location label to the given string
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        public void RenameLocation(string from, string to)
        {
            // A blank or whitespace target is ignored, so a rename cannot leave rows with an empty
            // label.
            if (!string.IsNullOrWhiteSpace(to))
            {
                using (SQLiteConnection conn = new SQLiteConnection(ConnectionString))
                {
                    conn.Open();
                    // Renames only the location values on TestResult rows. The same primary-key
                    // clash as in DeleteLocation applies when the target label already holds a row
                    // with the same timestamp and name.
                    string updatelocation = "UPDATE TestResult SET location=@to WHERE location = @from;";
                    using (SQLiteCommand command = new SQLiteCommand(updatelocation, conn))
                    {
                        command.Parameters.AddWithValue("@to", to);
                        command.Parameters.AddWithValue("@from", from ?? string.Empty);
                        command.ExecuteNonQuery();
                    }
                    conn.Close();
                }
            }
        }

        public void AddLocation(string location)
        {
            // Writes to the Location table only; since name is its primary key, adding an existing
            // label throws, and nothing here catches it.
            string insterlocation = "INSERT INTO Location (name) VALUES (@name);";
            using (SQLiteConnection conn = new SQLiteConnection(ConnectionString))
            {
                conn.Open();
                using (SQLiteCommand command = new SQLiteCommand(insterlocation, conn))
                {
                    command.Parameters.AddWithValue("@name", location ?? string.Empty);
                    command.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Query the database to retrieve test results given the filters
        /// </summary>
        /// <returns></returns>
        public List<UI_TestResult> QueryFromFilters(bool TimeFilter, DateTime StartTime, DateTime EndTime, List<string> NameFilters, 
                                                    List<string> LocationFilters, List<string> MeterFilters )
        {
            string query ="SELECT * FROM TestResult";
            List<SQLiteParameter> parameters = new();
            // The WHERE clause is added only if at least one filter is active; null and empty
            // lists are both treated as no filter, and with none the whole table is returned.
            if (TimeFilter || (NameFilters is not null && NameFilters.Count > 0) || (LocationFilters is not null && LocationFilters.Count > 0) || (MeterFilters is not null && MeterFilters.Count > 0))
            {
                query += " WHERE";
                List<string> filters = new(3);
                if (TimeFilter)
                {
                    // date() reduces both sides to their calendar day, so the range covers whole
                    // days from start to end inclusive. A start at 09:00 on one day and an end at
                    // 08:00 two days later still matches every result from all three days.
                    filters.Add(" date(timestamp) BETWEEN date(@startTime) AND date(@endTime)");
                    parameters.Add(new SQLiteParameter("@startTime", StartTime.ToString("yyyy-MM-dd HH:mm:ss.sss")));
                    parameters.Add(new SQLiteParameter("@endTime", EndTime.ToString("yyyy-MM-dd HH:mm:ss.sss")));
                }
                if (NameFilters is not null && NameFilters.Count > 0)
                {
                    // Each list becomes an IN clause whose values are bound as parameters. Names
                    // ["pH", "'Cl'"] give " name IN (@name0,@name1)" bound to pH and Cl.
                    filters.Add(BuildInFilter("name", "name", NameFilters, parameters));
                }
                if (LocationFilters is not null && LocationFilters.Count > 0)
                {
                    filters.Add(BuildInFilter("location", "location", LocationFilters, parameters));
                }
                if (MeterFilters is not null && MeterFilters.Count > 0)
                {
                    filters.Add(BuildInFilter("meter", "meter", MeterFilters, parameters));
                }
                // Every fragment starts with a space, so joining with "AND" gives text such as "
                // date(...) AND date(@endTime)AND name IN (...)"; the closing parenthesis
                // separates the tokens, so SQLite reads the clauses as AND-ed together.
                query += String.Join("AND", filters);
            }



            return QueryTestResult(query, parameters);
        }

        /// <summary>
        /// Appends one parameter per value, named prefix plus index, to the shared list. The prefix
        /// must differ between calls on the same query, or the parameter names repeat.
        /// </summary>
        private static string BuildInFilter(string column, string prefix, List<string> values, List<SQLiteParameter> parameters)
        {
            List<string> names = new(values.Count);
            for (int i = 0; i < values.Count; i++)
            {
                string name = $"@{prefix}{i}";
                names.Add(name);
                parameters.Add(new SQLiteParameter(name, UnquoteLiteral(values[i])));
            }
            return $" {column} IN ({String.Join(",", names)})";
        }

        /// <summary>
        /// Strips one pair of matching single or double quotes and turns doubled inner quotes back
        /// into one. "'Tank ''A'''" becomes "Tank 'A'"; null becomes an empty string.
        /// </summary>
        private static string UnquoteLiteral(string value)
        {
            if (value is null)
            {
                return string.Empty;
            }
            string trimmed = value.Trim();
            // The value must be at least two characters long and start and end with the same quote
            // character; a lone quote or mismatched quotes are left alone.
            if (trimmed.Length >= 2 && (trimmed[0] == '\'' || trimmed[0] == '"') && trimmed[trimmed.Length - 1] == trimmed[0])
            {
                string quote = trimmed[0].ToString();
                return trimmed.Substring(1, trimmed.Length - 2).Replace(quote + quote, quote);
            }
            // Unquoted input is returned untrimmed, so surrounding spaces stay in the bound value
            // and must match the stored text exactly.
            return value;
        }
    }
}
