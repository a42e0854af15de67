/*
 * Looks up connection details and table metadata for Microsoft Access databases through OLE DB and
 * for SQL Server through SqlClient. The provider is chosen by an int code compared with
 * DBConnectionString_Types. The static helpers parse a connection string for its data source or
 * password, and the data-source text also forms part of the key of the per-instance cache that
 * check_DB_Table_Exists fills. check_DB_Table_Exists, Count_DB_TableContent and
 * RetrunString_DB_TableContent open a connection for each query, close it in finally and report a
 * database failure as an ApplicationException with a fixed message. A type code matching neither
 * provider yields 0 or an empty string without touching a database.
 */
using PMBB30ToolBox;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Data.Sql;

namespace PMBB30ToolBox.DBUtils
{
    /// <summary>
    /// Each instance keeps its own existence cache, so the cache only helps callers that reuse one
    /// DBUtil; the two static helpers need no instance.
    /// </summary>
    public class DBUtil
    {
        // Constructor
        public DBUtil()
        {
            // Starts empty; entries are added or overwritten by check_DB_Table_Exists and never
            // removed.
            TableExistList = new Dictionary<string, bool>();
        }




        // GetDBConnectionInformation -- START
        public static string GetDBConnectionInformation(string _DBUserConntionstring, int _DBUserConnetionstring_Typ)
        {
            // Access yields the DataSource, that is the file path; SQL Server yields server and
            // catalog joined by a space, e.g. Data Source=srv;Initial Catalog=pm gives "srv pm".
            // An unknown type code, or a string the builder rejects, gives an empty string.
            try
            {
                if (_DBUserConnetionstring_Typ == (int)DBConnectionString_Types.ACCESS2000)
                {
                    OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(_DBUserConntionstring);
                    string PMDBFileLocation = builder.DataSource;
                    return PMDBFileLocation;
                }
                else if (_DBUserConnetionstring_Typ == (int)DBConnectionString_Types.MSSQL)
                {
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(_DBUserConntionstring);
                    string PMDBFileLocation = builder.DataSource + " " + builder.InitialCatalog;
                    return PMDBFileLocation;
                }
                else
                    return "";

            }
            catch (Exception Exc)
            {
                return "";
            }
        }
        // GetDBConnectionInformation -- END


        // GetDBConnectionPassword -- START
        public static string GetDBConnectionPassword(string _DBUserConntionstring, int _DBUserConnetionstring_Typ)
        {
            // Access reads the Jet OLEDB:Database Password keyword and SQL Server the Password
            // property; any exception while parsing or reading gives an empty string, as does an
            // unknown type code.
            try
            {
                if (_DBUserConnetionstring_Typ == (int)DBConnectionString_Types.ACCESS2000)
                {
                    OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(_DBUserConntionstring);
                    string PMDBFilePassword = builder["Jet OLEDB:Database Password"].ToString();
                    return PMDBFilePassword;

                }
                else if (_DBUserConnetionstring_Typ == (int)DBConnectionString_Types.MSSQL)
                {
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(_DBUserConntionstring);
                    string PMDBFilePassword = builder.Password;
                    return PMDBFilePassword;
                }
                else
                    return "";

            }
            catch (Exception Exc)
            {
                return "";
            }
        }
        // GetDBConnectionPassword -- END




        //Function -- Check_DB_Table_Exists - START
        public int check_DB_Table_Exists(string Tablename, string DBConnectionString, int DBConnectionString_Typ)
        {
            try
            {
                // Never changed, so every answer from the database is written to the cache below.
                bool UseOldValue = true;
                int TableCount = 0;

                // The cache key is prefix, table name and connection information run together,
                // e.g. table Orders on server srv, catalog pm gives check_DB_Table_ExistsOrderssrv
                // pm. User and password are not part of it, and a string that cannot be parsed
                // adds nothing, so such connections share keys.
                string myKey = "check_DB_Table_Exists" + Tablename + GetDBConnectionInformation(DBConnectionString, DBConnectionString_Typ);



                // Only a cached true ends the lookup early. A missing key or a cached false runs
                // the query again, so a table created later is still found, while a table dropped
                // after a true answer is still reported as present.
                if (!TableExistList.ContainsKey(myKey) || TableExistList[myKey] == false)
                {

                    if (DBConnectionString_Typ == (int)DBConnectionString_Types.ACCESS2000)
                    {
                        // ACCESS database
                        OleDbConnection AppDBConnection = new OleDbConnection(DBConnectionString);

                        try
                        {
                            AppDBConnection.Open();
                            // Table-schema restrictions are positional; leaving the first two null
                            // and setting the third filters by table name only, across all
                            // catalogs and schemas.
                            string[] restrictions = new string[3];
                            restrictions[2] = Tablename;

                            DataTable dt = AppDBConnection.GetSchema("Tables", restrictions);

                            // Any number of matching rows is reduced to 1, so the Access branch
                            // returns only 0 or 1.
                            if (dt.Rows.Count == 0) { TableCount = 0; }
                            else { TableCount = 1; };
                            if (TableCount > 0)
                            {
                                if (UseOldValue == true)
                                {
                                    if (!TableExistList.ContainsKey(myKey))
                                        TableExistList.Add(myKey, true);
                                    else
                                        TableExistList[myKey] = true;
                                }
                                return TableCount;
                            }

                            if (UseOldValue == true)
                            {
                                if (!TableExistList.ContainsKey(myKey))
                                    TableExistList.Add(myKey, false);
                                else
                                    TableExistList[myKey] = false;
                            }
                            return TableCount;

                        }
                        catch (Exception ee)
                        {
                            // The inner exception is dropped, and the outer catch of this method
                            // wraps this one again, so callers receive only the General Error
                            // message.
                            throw new System.ApplicationException("Error PRJC004: Data error.");

                        }
                        finally
                        {
                            AppDBConnection.Close();
                        }

                    }
                    else if (DBConnectionString_Typ == (int)DBConnectionString_Types.MSSQL)
                    {
                        // SQL database

                        SqlConnection AppDBConnection = new SqlConnection(DBConnectionString);
                        // Counts matching names across all schemas of the catalog, so the result
                        // can exceed 1 when the same table name exists in several schemas.
                        string SQLString = "select count(*) as TableCount ";
                        SQLString = SQLString + "from information_schema.tables ";
                        SQLString = SQLString + "where table_name = @Tablename ";

                        SqlCommand cmd = new SqlCommand(SQLString, AppDBConnection);
                        // The table name goes in as a parameter; null is sent as an empty string,
                        // which matches no table and yields 0.
                        cmd.Parameters.AddWithValue("@Tablename", Tablename ?? "");

                        try
                        {
                            AppDBConnection.Open();
                            SqlDataReader dataReader;
                            dataReader = cmd.ExecuteReader(CommandBehavior.SingleRow);

                            if (dataReader.HasRows)
                            {
                                dataReader.Read();
                                // count(*) comes back as an SQL int, so the unboxing cast to int
                                // holds.
                                TableCount = (int)dataReader["TableCount"];

                                if (TableCount > 0)
                                {
                                    if (UseOldValue == true)
                                    {
                                        if (!TableExistList.ContainsKey(myKey))
                                            TableExistList.Add(myKey, true);
                                        else
                                            TableExistList[myKey] = true;
                                    }
                                    return TableCount;
                                }
                                else
                                {
                                    if (UseOldValue == true)
                                    {
                                        if (!TableExistList.ContainsKey(myKey))
                                            TableExistList.Add(myKey, false);
                                        else
                                            TableExistList[myKey] = false;
                                    }

                                    return TableCount;
                                }
                            }
                            else
                            {
                                // A result without rows counts as absent and is cached as false.
                                if (UseOldValue == true)
                                {
                                    if (!TableExistList.ContainsKey(myKey))
                                        TableExistList.Add(myKey, false);
                                    else
                                        TableExistList[myKey] = false;
                                }
                                return TableCount;
                            }
                        }
                        catch (Exception ee)
                        {
                            throw new System.ApplicationException("Error PRJC004: Data error.");

                        }
                        finally
                        {
                            AppDBConnection.Close();
                        }
                    }
                    else
                    {
                        // Unknown type codes give 0 and leave the cache unchanged.
                        return 0;
                    }
                }
                else
                {
                    // A cached true answers 1 even when the original query counted more than one
                    // table.
                    bool tableexists = TableExistList[myKey];

                    if (tableexists == true)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }

                }

            }
            catch (Exception gErr)
            {
                // Every failure in the method, including the data errors raised above, reaches the
                // caller as this one message.
                throw new System.ApplicationException("General Error in check_DB_Table_Exists");
            }

        }
        //Function -- Check_DB_Table_Exists -- END


        //Function -- Count_DB_TableContent -- START
        internal int Count_DB_TableContent(string SQLstatement, string DBConnectionString, int DBConnectionString_Typ)
        {

            // Runs the caller's SQL text unchanged, without parameters, on a new connection per
            // call. It must yield an integer in the first column of the first row, e.g. select
            // count(*) from Orders.
            if (DBConnectionString_Typ == (int)DBConnectionString_Types.ACCESS2000)
            {
                OleDbConnection AppDBConnection = new OleDbConnection(DBConnectionString);
                try
                {
                    AppDBConnection.Open();
                    string sql = SQLstatement;
                    var cmd = new OleDbCommand(sql, AppDBConnection);
                    // The unboxing cast needs an Int32: a bigint, decimal or string value, or no
                    // row at all (null), throws and turns into the data error below.
                    return (int)cmd.ExecuteScalar();

                }
                catch (Exception ee)
                {
                    throw new System.ApplicationException("Error PRJC004: Data error.");
                }
                finally
                {
                    AppDBConnection.Close();
                }
            }
            else if (DBConnectionString_Typ == (int)DBConnectionString_Types.MSSQL)
            {
                SqlConnection AppDBConnection = new SqlConnection(DBConnectionString);
                string sql = SQLstatement;

                try
                {
                    AppDBConnection.Open();
                    var cmd = new SqlCommand(sql, AppDBConnection);
                    return (int)cmd.ExecuteScalar();

                }
                catch (Exception ee)
                {
                    throw new System.ApplicationException("Error PRJC004: Data error.");
                }
                finally
                {
                    AppDBConnection.Close();
                }
            }
            else
            {
                // Unknown type codes return 0 without opening a connection.
                return 0;
            }
        }
        //Function -- Count_DB_TableContent -- END




        //Function -- RetrunString_DB_TableContent -- START
        internal string RetrunString_DB_TableContent(string SQLstatement, string DBConnectionString, int DBConnectionString_Typ)
        {

            // Returns the first column of the first row as text. A database NULL gives an empty
            // string, and no row at all gives null because ExecuteScalar then returns null. A
            // non-string value such as a number fails the cast and becomes the data error.
            if (DBConnectionString_Typ == (int)DBConnectionString_Types.ACCESS2000)
            {
                OleDbConnection AppDBConnection = new OleDbConnection(DBConnectionString);
                try
                {
                    AppDBConnection.Open();
                    string sql = SQLstatement;
                    var cmd = new OleDbCommand(sql, AppDBConnection);
                    var value = cmd.ExecuteScalar();

                    if (value != System.DBNull.Value)
                    {
                        return (string)value;

                    }
                    else {
                        return "";
                    }

                }
                catch (Exception ee)
                {
                    throw new System.ApplicationException("Error PRJC004: Data error.");
                }
                finally
                {
                    AppDBConnection.Close();
                }
            }
            else if (DBConnectionString_Typ == (int)DBConnectionString_Types.MSSQL)
            {
                SqlConnection AppDBConnection = new SqlConnection(DBConnectionString);
                string sql = SQLstatement;

                try
                {
                    AppDBConnection.Open();
                    var cmd = new SqlCommand(sql, AppDBConnection);
                    var value = cmd.ExecuteScalar();

                    if (value != System.DBNull.Value)
                    {
                        return (string)value;

                    }
                    else
                    {
                        return "";
                    }

                }
                catch (Exception ee)
                {
                    throw new System.ApplicationException("Error PRJC004: Data error.");
                }
                finally
                {
                    AppDBConnection.Close();
                }
            }
            else
            {
                return "";
            }
        }


        // Cache of table existence checks
        Dictionary<string, bool> TableExistList;

    }
}
