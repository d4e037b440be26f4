/*
 * Inserts one driver-assignment notification row for an invoice through the oCompany connection.
 * InsertNotification gets a recordset, computes the next id, builds the INSERT with the values
 * inlined, and runs it on the same recordset. Rows are stored unread, with NotifSent set to 1.
 */
using System;
using System.Data.SqlClient; 
using System.Web;
using SAPbobsCOM;
using System.Net.Mail;
using System.Net.Configuration;
using System.Data.Odbc;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {
        /// <summary>
        /// Static, so id allocation is serialized across every BusinessLogic instance in this
        /// process.
        /// </summary>
        private static readonly object notificationIdLock = new object();

        private void InsertNotification(string invoiceNo, string docEntry, string userId, string BPCode, string messageBody)
        {
            Recordset transientRecordset = null;

            try
            {
                transientRecordset = (Recordset)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                // Reading MAX+1 and inserting under one lock stops two callers here from taking
                // the same id.
                lock (notificationIdLock)
                {
                    // With ids up to 41 this yields 42, and an empty table yields 1.
                    string getNextIdQuery = @"SELECT IFNULL(MAX(""id""), 0) + 1 AS ""NextId"" FROM ""notifications""";
                    transientRecordset.DoQuery(getNextIdQuery);
                    int notifId = Convert.ToInt32(transientRecordset.Fields.Item("NextId").Value);
                
                    // messageBody must be non-null, unlike invoiceNo and BPCode, which fall back
                    // to empty.
                    string messageBodyEscaped = messageBody.Replace("'", "''");
                    // Text such as "123" is written bare, and unparsable or null text becomes SQL
                    // NULL.
                    string docEntrySafe = long.TryParse(docEntry, out long docEntryNumber) ? docEntryNumber.ToString() : "NULL";
                    string userIdSafe = long.TryParse(userId, out long userIdNumber) ? userIdNumber.ToString() : "NULL";
                    string invoiceNoEscaped = (invoiceNo ?? string.Empty).Replace("'", "''");
                    string bpCodeEscaped = (BPCode ?? string.Empty).Replace("'", "''");
                    string sqlQuery = string.Format(@" INSERT INTO ""notifications""
                        (""id"", ""created_at"", ""doc_type"", ""doc_entry"", ""user_id"", ""title"", ""message"", ""id_doc"", ""is_read"", ""updated_at"", ""BPCode"", ""NotifSent"" )
                          VALUES ({0}, CURRENT_TIMESTAMP, 'INVOICE', {1}, {2}, 'Driver Assignment', '{3}', 
                               '{4}', 0, CURRENT_TIMESTAMP, '{5}', 1)", notifId,
                               docEntrySafe, userIdSafe, messageBodyEscaped,
                               invoiceNoEscaped, bpCodeEscaped);
                    transientRecordset.DoQuery(sqlQuery);
                }
            }
            finally
            {
                // Proper COM object cleanup
                if (transientRecordset != null)
                {
                    // Runs even when a query throws.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(transientRecordset);
                }
            }
        }

    }
}
