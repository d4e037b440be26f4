/*
 * Runs SQL Server commands through one connection and one transaction held in instance fields, and
 * reports outcomes in a shared ResponseModel. For writes, callers set Query and optionally
 * objParams/objParamValues, call setConnection, run ExecuteNonQuery or GetScalarString, then
 * finish with returnSuccessResponse to commit or returnCatchLog to roll back, and then
 * closeConnection. responseData instead runs Query as a read through GetDataTable, which opens and
 * closes its own connection and maps the row count to a status.
 */
using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.LogTracker;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Data;
using System.Data.Odbc;
using System.Data.SqlClient;

namespace DorvoTor.Models.SqlConnections
{
    public class SqlCon
    {
        #region Variable

        /// <summary>
        /// Read once, at construction, from the "sqlConnectionString" configuration entry.
        /// </summary>
        string connectionString;
        DataTable dtTable;

        SqlConnection sqlConnection;
        SqlCommand sqlCommand;
        /// <summary>
        /// Begun by setConnection; every command built here is enlisted in it, so their work
        /// commits or rolls back together.
        /// </summary>
        SqlTransaction sqlTransaction;
        SqlDataAdapter hanaDataAdapter;

        /// <summary>
        /// One instance is reused by every method, so a status set by an earlier call stays until
        /// it is overwritten.
        /// </summary>
        ResponseModel responseModel;

        internal string Query { get; set; }
        private bool IsSelectQuery { get; set; }

        /// <summary>
        /// Parameter names, paired by index with objParamValues.
        /// </summary>
        internal object[] objParams { get; set; }
        internal object[] objParamValues { get; set; }

        #endregion

        public SqlCon()
        {
            Initialization();
        }

        private void Initialization()
        {
            dtTable = new DataTable();
            responseModel = new ResponseModel();
            Query = string.Empty;
            objParamValues = objParams = null;
            // A missing entry makes the indexer return null, so construction fails here.
            connectionString = ConfigurationManager.ConnectionStrings["sqlConnectionString"].ConnectionString;
        }

        #region DML Operation

        /// <summary>
        /// setConnection must run first, because the command uses the sqlConnection and
        /// sqlTransaction fields. Returns the affected row count.
        /// </summary>
        internal int ExecuteNonQuery(bool IsSetCommandTimeOut = false)
        {
            sqlCommand = new SqlCommand(Query, sqlConnection);

            if (IsSetCommandTimeOut)
            {
                // CommandTimeout is in seconds, so 10000 is about 2.8 hours instead of the default
                // 30.
                sqlCommand.CommandTimeout = 10000;
            }

            if (this.objParams != null && this.objParamValues != null)
            {
                // The loop follows objParams' length, so objParamValues needs at least as many
                // entries; names {"@id","@name"} with values {5,"A"} add two parameters.
                for (int p = 0; p < this.objParams.Length; p++)
                {
                    sqlCommand.Parameters.AddWithValue(this.objParams[p].ToString(), this.objParamValues[p]);
                }
            }

            // SqlClient rejects a command on a connection with a pending transaction unless the
            // command is assigned that transaction.
            sqlCommand.Transaction = sqlTransaction;
            return sqlCommand.ExecuteNonQuery();
        }

        internal string GetScalarString()
        {
            sqlCommand = new SqlCommand(Query, sqlConnection);
            sqlCommand.Transaction = sqlTransaction;
            // Convert.ToString turns a null or DBNull result into an empty string.
            return Convert.ToString(sqlCommand.ExecuteScalar());
        }
        #endregion

        #region "Connection and Transaction"

        internal void setConnection()
        {
            sqlConnection = new SqlConnection(connectionString);
            // A freshly created connection is Closed, so this branch always opens it.
            if (sqlConnection.State == ConnectionState.Closed)
            {
                sqlConnection.Open();
            }

            sqlTransaction = sqlConnection.BeginTransaction();
        }

        internal void rollbackTransaction()
        {
            sqlTransaction.Rollback();
        }

        internal void commitTransaction()
        {
            sqlTransaction.Commit();
        }

        /// <summary>
        /// Closing a connection whose transaction was neither committed nor rolled back makes SQL
        /// Server roll that transaction back.
        /// </summary>
        internal void closeConnection()
        {
            if (sqlConnection.State == ConnectionState.Open)
            {
                sqlConnection.Close();
            }

            if (sqlCommand != null)
            {
                sqlCommand.Dispose();
            }
            if (sqlTransaction != null)
            {
                sqlTransaction.Dispose();
            }

            if (sqlConnection != null)
            {
                sqlConnection.Dispose();
            }
        }

        #endregion

        #region ResponseModel or DataSet

        /// <summary>
        /// Requires an open transaction from setConnection. The log gets the full exception text
        /// and the JSON-serialized input model.
        /// </summary>
        internal ResponseModel returnCatchLog(object model, Exception ex, Postings posting)
        {
            rollbackTransaction();

            this.responseModel.StatusCode = (int)StatusCodes.Exception;
            this.responseModel.StatusMessage = ex.Message;

            ErrorLog.WriteLog(ex.ToString());
            ErrorLog.WriteLog(string.Format("Posting : {0} i/p JSON {1}", posting.ToString(), JsonConvert.SerializeObject(model)));

            return this.responseModel;
        }

        #endregion

        #region GenericResponse

        private DataTable GetDataTable()
        {
            try
            {
                IsSelectQuery = true;
                dtTable = new DataTable();
                // This opens a separate connection and transaction; because closeConnection runs
                // in finally without a commit, the read leaves nothing pending.
                setConnection();
                hanaDataAdapter = new SqlDataAdapter(Query, sqlConnection);
                hanaDataAdapter.SelectCommand.Transaction = sqlTransaction;
                hanaDataAdapter.Fill(dtTable);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog(ex.ToString());
                this.responseModel.StatusCode = (int)StatusCodes.Exception;
                this.responseModel.StatusMessage = ex.Message;
                // The null result tells responseData to pass on the Exception status already
                // stored in responseModel.
                dtTable = null;
            }
            finally
            {
                closeConnection();
            }

            return dtTable;
        }

        internal ResponseModel responseData()
        {
            this.dtTable = GetDataTable();

            if (this.dtTable == null)
            {
                return this.responseModel;
            }

            // For example, 3 rows give Success and 0 rows give NotFound.
            if (this.dtTable.Rows.Count > 0)
            {
                this.responseModel.StatusCode = (int)StatusCodes.Success;
                this.responseModel.StatusMessage = StatusCodes.Success.ToString();
            }
            else
            {
                this.responseModel.StatusCode = (int)StatusCodes.NotFound;
                this.responseModel.StatusMessage = StatusCodes.NotFound.ToString();
            }

            return this.responseModel;
        }

        #endregion

        internal ResponseModel returnSuccessResponse(string documentId, Postings posting)
        {
            // Commit runs before the status is set, so if it throws, responseModel is left
            // unchanged here.
            commitTransaction();

            this.responseModel.StatusCode = (int)StatusCodes.Success;
            this.responseModel.StatusMessage = StatusCodes.Success.ToString();
            this.responseModel.ResponseData = string.Format("new object key document '{0}' is created.", documentId);

            ErrorLog.WriteLog(string.Format("Posting : {0} {1}", posting.ToString(), this.responseModel.ResponseData.ToString()));

            return this.responseModel;
        }
    }
}
