/*
 * Builds SAP Business One DI API connections and runs ODBC lookups for the surrounding partial
 * class. Both connect overloads read one semicolon-separated app setting, fill the shared oCompany
 * field and return either a success message or an error text instead of throwing. The lookup
 * methods open a fresh ODBC connection per call, load the results into the shared datatable field,
 * close the connection, then read the first row. Failures in the lookups yield empty results
 * rather than exceptions.
 */
using System;
using System.Web;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using Newtonsoft.Json;
using SAPbobsCOM;
using System.Web.UI;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Takes every connection value from the SAPConnect setting and returns the DI API error
        /// description, a success message, or "Failed to connect" if anything throws.
        /// </summary>
        public string DIAPIConnectCompay()
        {
            try
            {
                //using SAP DI API to Connect to Database

                string Server = "";
                string CompanyUsername = "";
                string CompanyPassword = "";
                string DBUsername = "";
                string DBPassword = "";
                string CompanyDBname = "";
                string strOutletAuth = "";
                string sldserver = "";

                string[] strOutlet = null;

                strOutletAuth = "SAPConnect";
                String SLDServerName = string.Empty;
                SLDServerName = System.Configuration.ConfigurationSettings.AppSettings.Get(strOutletAuth);
                // Positions map to CompanyDB, UserName, Password, Server, DbUserName, DbPassword
                // and, at 7, SLDServer. For example "A;B;C;D;E;F;G;H" gives CompanyDB A, Server D
                // and SLDServer H. A value with fewer than eight parts throws
                // IndexOutOfRangeException, and a missing setting throws on Split; both land in
                // the catch below.
                strOutlet = SLDServerName.Split(';');
                CompanyDBname = strOutlet[0].ToString();
                CompanyUsername = strOutlet[1].ToString();
                CompanyPassword = strOutlet[2].ToString();
                Server = strOutlet[3].ToString();
                DBUsername = strOutlet[4].ToString();
                DBPassword = strOutlet[5].ToString();
                sldserver = strOutlet[7];

                // A new Company object replaces whatever oCompany held before, so the most recent
                // call decides which company later code uses.
                oCompany = new SAPbobsCOM.Company();
                oCompany.Server = Server.ToString();
                oCompany.DbUserName = DBUsername.ToString();
                oCompany.DbPassword = DBPassword.ToString();
                oCompany.DbServerType = SAPbobsCOM.BoDataServerTypes.dst_HANADB;
                oCompany.UserName = CompanyUsername.ToString();
                oCompany.Password = CompanyPassword.ToString();
                oCompany.CompanyDB = CompanyDBname.ToString();
                oCompany.SLDServer = sldserver.ToString();


                write_log("Before connect company, and sld server name : " + sldserver.ToString() + " and Server name : " + Server.ToString());
                // Connect returns 0 on success; any other code is turned into the DI API's own
                // error description.
                int errorCode = oCompany.Connect();
                if (errorCode != 0)
                {
                    string fail = oCompany.GetLastErrorDescription().ToString();
                    return fail.ToString();

                }
                else
                {
                    return "Company Connected Successfully";
                }

            }
            catch (Exception ex)
            {
                write_log(ex.Message);
                return "Failed to connect";
            }
        }



        /// <summary>
        /// Same flow as the parameterless overload, but the company database, user and password
        /// come from the caller. Only positions 3, 4, 5 and 7 of the setting are applied here.
        /// </summary>
        public string DIAPIConnectCompay(string DBName, string CompanyUsername, string CompanyPassword)
        {
            try
            {
                //using SAP DI API to Connect to Database

                string Server = "";
                string DBUsername = "";
                string DBPassword = "";
                string strOutletAuth = "";
                string sldserver = "";


                string[] strOutlet = null;

                strOutletAuth = "SAPConnect";
                String SLDServerName = string.Empty;
                SLDServerName = System.Configuration.ConfigurationSettings.AppSettings.Get(strOutletAuth);
                strOutlet = SLDServerName.Split(';');
                strOutletAuth = strOutlet[0].ToString();
                Server = strOutlet[3].ToString();
                DBUsername = strOutlet[4].ToString();
                DBPassword = strOutlet[5].ToString();
                sldserver = strOutlet[7];

                oCompany = new SAPbobsCOM.Company();
                oCompany.Server = Server.ToString();
                oCompany.DbUserName = DBUsername.ToString();
                oCompany.DbPassword = DBPassword.ToString();
                oCompany.DbServerType = SAPbobsCOM.BoDataServerTypes.dst_HANADB;
                oCompany.UserName = CompanyUsername;
                oCompany.Password = CompanyPassword;
                oCompany.CompanyDB = DBName;
                oCompany.SLDServer = sldserver.ToString();


                write_log("Before connect company, and sld server name : " + sldserver.ToString() + " and Server name : " + Server.ToString());
                int errorCode = oCompany.Connect();
                if (errorCode != 0)
                {
                    string fail = oCompany.GetLastErrorDescription().ToString();
                    return fail.ToString();

                }
                else
                {
                    return "Company Connected Successfully";
                }

            }
            catch (Exception ex)
            {
                write_log(ex.Message);
                return "Failed to connect";
            }
        }


        /// <summary>
        /// Returns a four-slot array in the order company name, outlet code, username, password.
        /// This differs from the SELECT column order, so the indexes below are what callers rely
        /// on. When no row matches or an exception occurs, every slot is null.
        /// </summary>
        public string[] GetDBName( string OutletCode)
        {
            string strDatabaseName = "";
            string strCompanyName = "";
            string strCompanyUsername = "";
            string strCompanyPassword = "";
            string[] arrResult = new string[4];
            
            try
            {
                OdbcCommand innerConnection = new OdbcCommand();
                DbProviderFactory dbFactory = DbProviderFactories.GetFactory("System.Data.Odbc");
                string connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["sqlConnectionString"].ToString();
                DbConnection connection = dbFactory.CreateConnection();
                connection.ConnectionString = connectionString;
                connection.Open();
                innerConnection.CommandType = CommandType.Text;
                // ODBC binds the "?" marker by position, so the "@CCCode" name given to the
                // parameter has no effect on binding. "top 1" keeps only one row even if several
                // share the code.
                String SQL = "SELECT top 1  \"U_CompName\",\"U_CUsername\", \"U_CPassword\", \"U_CCCode\", \"U_CCName\" from \"@LOCBASEDLOGIN\" Where \"U_CCCode\" = ?";
                innerConnection.CommandText = SQL;
                // A null OutletCode is sent as DBNull, so the comparison matches no row and the
                // array comes back with null slots.
                innerConnection.Parameters.AddWithValue("@CCCode", (object)OutletCode ?? DBNull.Value);
                innerConnection.Connection = (OdbcConnection)connection;
                // A timeout of 0 lets the command wait without limit.
                innerConnection.CommandTimeout = 0;
                OdbcDataAdapter dataAdapter = new OdbcDataAdapter(innerConnection);
                datatable = new System.Data.DataTable();
                int record = dataAdapter.Fill(datatable);
                // The adapter has already copied the rows into datatable, so closing here still
                // leaves the row reads below valid.
                connection.Close();
                connection.Dispose();
                if (datatable.Rows.Count > 0)
                {
                    arrResult[0] = Convert.ToString(datatable.Rows[0]["U_CompName"]);
                    arrResult[1] = Convert.ToString(datatable.Rows[0]["U_CCCode"]);
                    arrResult[2] = Convert.ToString(datatable.Rows[0]["U_CUsername"]);
                    arrResult[3] = Convert.ToString(datatable.Rows[0]["U_CPassword"]);
                }
                return arrResult;
            }
            catch (Exception ex)
            {

                return arrResult;
            }
        }









        /// <summary>
        /// Runs any query against the location-based connection and returns the first column of the
        /// first row as a string. It returns "" when there are no rows, the value is DBNull, or
        /// anything fails.
        /// </summary>
        public string GetSingleValue_LocationBased(string Query, string DBName)
        {
            string strDatabaseName = "";
            try
            {


                OdbcCommand innerConnection = new OdbcCommand();
                DbProviderFactory dbFactory = DbProviderFactories.GetFactory("System.Data.Odbc");
                string connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["sqlConnectionString_LocBased"].ToString();
                // The configured string acts as a format template: each {0} in it is replaced with
                // DBName. For example, a template ending "X={0}" with DBName "ABC" ends with
                // "X=ABC". A template with no placeholder ignores DBName, and stray braces make
                // Format throw, which returns "".
                connectionString = string.Format(connectionString, DBName);
                DbConnection connection = dbFactory.CreateConnection();
                connection.ConnectionString = connectionString;
                connection.Open();
                innerConnection.CommandType = CommandType.Text;
                // The query text is executed exactly as passed in, with no parameters bound.
                String SQL = Query;
                innerConnection.CommandText = SQL;
                innerConnection.Connection = (OdbcConnection)connection;
                innerConnection.CommandTimeout = 0;
                OdbcDataAdapter dataAdapter = new OdbcDataAdapter(innerConnection);
                datatable = new System.Data.DataTable();
                int record = dataAdapter.Fill(datatable);
                connection.Close();
                connection.Dispose();
                if (datatable.Rows.Count > 0)
                {
                    // Convert.ToString turns a DBNull cell into "", so a null result and an empty
                    // result look the same to callers.
                    strDatabaseName = Convert.ToString(datatable.Rows[0][0]);
                }
                else
                {
                    strDatabaseName = "";
                }
                return strDatabaseName;
            }
            catch (Exception ex)
            {

                return strDatabaseName;
            }
        }

        /// <summary>
        /// Same single-value lookup as GetSingleValue_LocationBased, but it uses the fixed
        /// sqlConnectionString connection instead of a per-database template.
        /// </summary>
        public string GetSingleValue(string Query)
        {
            string strDatabaseName = "";
            try
            {


                OdbcCommand innerConnection = new OdbcCommand();
                DbProviderFactory dbFactory = DbProviderFactories.GetFactory("System.Data.Odbc");
                string connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["sqlConnectionString"].ToString();
                DbConnection connection = dbFactory.CreateConnection();
                connection.ConnectionString = connectionString;
                connection.Open();
                innerConnection.CommandType = CommandType.Text;
                String SQL = Query;
                innerConnection.CommandText = SQL;
                innerConnection.Connection = (OdbcConnection)connection;
                innerConnection.CommandTimeout = 0;
                OdbcDataAdapter dataAdapter = new OdbcDataAdapter(innerConnection);
                // datatable is a class-level field, so after this call it holds this query's full
                // result set until the next lookup replaces it.
                datatable = new System.Data.DataTable();
                int record = dataAdapter.Fill(datatable);
                connection.Close();
                connection.Dispose();
                if (datatable.Rows.Count > 0)
                {
                    // Only row 0, column 0 is read; any other rows or columns are ignored.
                    strDatabaseName = Convert.ToString(datatable.Rows[0][0]);
                }
                else
                {
                    strDatabaseName = "";
                }
                return strDatabaseName;
            }
            catch (Exception ex)
            {

                // Any failure, including a missing connection string entry, returns "", so errors
                // can't be told apart from an empty result.
                return strDatabaseName;
            }
        }
    }
}
