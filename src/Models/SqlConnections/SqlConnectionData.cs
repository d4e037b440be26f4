/*
 * Runs the query held in Query over ODBC and wraps the filled DataTable in a ResponseModel. It
 * returns Success with the table when rows came back, NotFound with no data when none did, and
 * Failed with the exception message after logging the error. Callers set Query, and optionally
 * DBName, before calling responseData.
 */
using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.LogTracker;
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace DorvoTor.Models.SqlConnections
{
    public class SqlConnectionData
    {
        internal string Query { get; set; }
        internal string DBName { get; set; }

        internal ResponseModel responseData(string tableName)
        {
            ResponseModel responseModel = new ResponseModel();
            try
            {
                string connectionString;
                // A null or empty DBName uses the fixed connection string; otherwise DBName fills
                // the first format placeholder of the location template.
                if (string.IsNullOrEmpty(DBName))
                {
                    connectionString = ConfigurationManager.ConnectionStrings["sqlConnectionString"].ToString();
                }
                else
                {
                    connectionString = string.Format(ConfigurationManager.ConnectionStrings["sqlConnectionString_LocBased"].ToString(), DBName);
                }

                DbProviderFactory dbFactory = DbProviderFactories.GetFactory("System.Data.Odbc");
                DataTable dtTable = new DataTable(tableName);
                using (DbConnection connection = dbFactory.CreateConnection())
                {
                    connection.ConnectionString = connectionString;
                    connection.Open();
                    DbCommand command = connection.CreateCommand();
                    command.CommandText = Query;
                    // A timeout of zero lets the command wait without any limit.
                    command.CommandTimeout = 0;
                    DbDataAdapter dataAdapter = dbFactory.CreateDataAdapter();
                    dataAdapter.SelectCommand = command;
                    dataAdapter.Fill(dtTable);
                }

                if (dtTable.Rows.Count > 0)
                {
                    responseModel.StatusCode = (int)StatusCodes.Success;
                    responseModel.StatusMessage = StatusCodes.Success.ToString();
                    responseModel.ResponseData = dtTable;
                }
                else
                {
                    responseModel.StatusCode = (int)StatusCodes.NotFound;
                    responseModel.StatusMessage = StatusCodes.NotFound.ToString();
                }
            }
            catch (Exception ex)
            {
                // The log line carries the table name, the full exception and the query text,
                // while the caller receives only ex.Message.
                ErrorLog.WriteLog(tableName + " : " + ex.ToString() + Environment.NewLine + Query);
                responseModel.StatusCode = (int)StatusCodes.Failed;
                responseModel.StatusMessage = ex.Message;
            }

            return responseModel;
        }
    }
}
