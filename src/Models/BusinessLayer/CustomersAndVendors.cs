/*
 * Builds read-only SQL queries over the business partner, address, currency, tax, price list and
 * invoice tables, then hands each one to a new SqlConnectionData. That object's responseData call,
 * given a tag such as "Customer" or "InvoiceList", produces the ResponseModel the method returns.
 * Apart from the null-input exits, every method follows the same path. Any request values become
 * literal text inside the query. The text is appended to the shared _stringBuilder, and the
 * builder's whole content is copied to both sqlDataAccessLayer.Query and this.Query. Exceptions
 * while the query is being built are only logged, and responseData is still called after the try.
 */
using System;
using System.Linq;
using System.Web;
using DorvoTor.Models.DomainClasses;
using DorvoTor.Models.SqlConnections;
using DorvoTor.Models.LogTracker;

namespace DorvoTor.Models.BusinessLayer
{
    public partial class BusinessLogic
    {

        /// <summary>
        /// Looks up one customer (CardType 'C') by exact CardCode, joined with its CRD1 address
        /// rows, currency name, VAT group and payment terms. TOP 1 keeps a single row even when the
        /// customer has several addresses. A null argument sets status 2 on the current
        /// _responseModel instance and returns it before any query text is built.
        /// </summary>
        public ResponseModel Customer(Customer Cust)
        {
            if (Cust == null)
            {
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = "Data Is Not Present";
                return _responseModel;
            }
            try
            {
                _responseModel = new ResponseModel();
                Cust.CustomerCode = Cust.CustomerCode;//Get customer/Sales Code.
                // TaxType is 'Z' when the VAT group rate is 0.0. Otherwise it is 'I' when the
                // partner's price list is gross (IsGrossPrc 'Y'), 'E' when that list is net, and
                // '' when none of these applies. Balance is the credit line minus the balance
                // owed: a credit line of 5000 with 1200 owed gives 3800. The dates are cast to
                // ten-character text and their dashes removed, which leaves eight digits.
                // NoOfOutstandingInvoice counts the partner's OINV rows with DocStatus 'O'.
                // ExpenseAccount and ExpenseAccountName are fixed empty strings here.
                string geCustomers = @"SELECT TOP 1 T0.""CardCode"" AS ""CustomerCode"", T0.""CardName"" AS ""CustomerName"", T0.""GroupCode"", " +
                                        "T0.\"CntctPrsn\" AS \"ContactPerson\",T0.\"Phone1\" As \"Phone\",  " +
                                        "T1.\"Address\", T1.\"Street\", T1.\"City\", T1.\"State\", T1.\"ZipCode\", T1.\"Country\", " +
                                        "REPLACE(CAST(T0.\"CreateDate\" AS char(10)), '-', '') AS \"CreateDate\", REPLACE(CAST(T0.\"UpdateDate\" AS char(10)), '-', '') AS " +
                                        "\"UpdateDate\", T0.\"validFor\", T0.\"frozenFor\" AS \"Active\", T0.\"Notes\" AS \"Remark\", T0.\"CreditLine\" AS \"CreditLimit\", T0.\"Currency\" AS " +
                                        "\"CurrencyCode\", T2.\"CurrName\" AS \"CurrencyName\", T0.\"ECVatGroup\" AS \"TaxCode\", T3.\"Name\" AS \"TaxName\", T3.\"Rate\" AS " +
                                        "\"TaxPercentage\", T0.\"Balance\" AS \"OutstandingAmount\", (T0.\"CreditLine\" - T0.\"Balance\") AS \"Balance\", IFNULL((CASE " +
                                        "WHEN T3.\"Rate\" = 0.0 THEN 'Z' WHEN (SELECT PLN.\"IsGrossPrc\" FROM OPLN PLN WHERE PLN.\"ListNum\" = T0.\"ListNum\") = 'Y' THEN 'I' WHEN " +
                                        "(SELECT PLN.\"IsGrossPrc\" FROM OPLN PLN WHERE PLN.\"ListNum\" = T0.\"ListNum\") = 'N' THEN 'E' END), '') AS \"TaxType\", (SELECT COUNT(1) " +
                                        "FROM OINV WHERE \"DocStatus\" = 'O' AND \"CardCode\" = T0.\"CardCode\") AS \"NoOfOutstandingInvoice\", '' as \"ExpenseAccount\", '' as " +
                                        "\"ExpenseAccountName\", T0.\"Discount\" as Discount, IFNULL(T0.\"U_AllowFOC\", 'No') AS \"AllowFOC\",  " +
                                        "IFNULL(T0.\"E_Mail\",'') as \"Mail\" ,  T10.\"PymntGroup\" AS \"PaymentTerm\"  " +
                                        " FROM OCRD T0 LEFT OUTER JOIN CRD1 T1 ON T0.\"CardCode\" = T1.\"CardCode\" LEFT OUTER JOIN OCRN T2 ON T2.\"CurrCode\" = T0.\"Currency\" LEFT " +
                                        "OUTER JOIN OVTG T3 ON T3.\"Code\" = T0.\"ECVatGroup\"   " +
                                        " LEFT OUTER JOIN OCTG T10 ON T10.\"GroupNum\" = T0.\"GroupNum\"     " +
                                        " WHERE T0.\"CardType\" = 'C' AND T0.\"CardCode\" = '{0}' ORDER BY T0.\"CardType\"";
                // The text is a format string whose only placeholder is {0}, which receives the
                // escaped customer code. Any literal brace added to the query must be doubled, or
                // string.Format throws a FormatException that the catch below only logs.
                geCustomers = string.Format(geCustomers, EscapeSqlLiteral(Cust.CustomerCode));
                _stringBuilder.Append(geCustomers);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }

            return sqlDataAccessLayer.responseData("Customer");
        }

        /// <summary>
        /// Lists active customers (validFor 'Y'), optionally narrowed to one group code and to the
        /// customers a named employee may see. Each customer is joined with its distinct billing
        /// addresses.
        /// </summary>
        public ResponseModel CustomerList(BPGroupList model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string BPGroup = "";
                // A specific group code is used as the LIKE pattern, while "" or "All" becomes
                // "%", which matches every group. The single & and | evaluate both sides. A null
                // GroupCode differs from both strings, so it takes the first branch and BPGroup
                // becomes null.
                if (model.GroupCode != "" & model.GroupCode != "All")
                {
                    BPGroup = model.GroupCode;
                }
                else
                {
                    if (model.GroupCode == "" | model.GroupCode == "All")
                        BPGroup = "%";
                }
                string User = "";
                // For a named user, keeps customers that have no sales employee (a null SlpCode
                // becomes -1, so the < 0 test passes). It also keeps customers whose sales
                // employee is the salesPrson of the first OHEM row with that first name. If no
                // employee has that name, the subquery yields null, the equality fails, and only
                // unassigned customers remain.
                if (!string.IsNullOrEmpty(model.User) && model.User != "All")
                {
                    User = " AND ( IFNULL(T0.\"SlpCode\", -1) < 0  OR T0.\"SlpCode\" = ( SELECT TOP 1 T1.\"salesPrson\" FROM OHEM T1 WHERE T1.\"firstName\" = '" + EscapeSqlLiteral(model.User) + "' ))";
                }
                // For "" or "All", the clause is a LIKE '%' test on SlpCode. It is written with @
                // because the replacement below runs after the clause is joined into the query. A
                // null User matches neither this test nor the one above, so no sales filter is
                // added.
                if (model.User == "" | model.User == "All")
                {
                    User = " AND T0.@SlpCode@ like '%' ";
                }
                // The inner query cte yields one row per matching customer. cte1 merges CRD1
                // billing rows (AdresType 'B') that share every address field into one row,
                // keeping the lowest LineNum. The LEFT JOIN keeps customers without a billing
                // address, with null address columns. Otherwise it returns one row per distinct
                // billing address, so a customer with two different billing addresses appears
                // twice. ExpenseAccountName is read from OACT through U_ExpCode and falls back to
                // ''.
                string query = "Select @cte@.*,@cte1@.* from ( SELECT T0.@CardCode@ as @CustomerCode@, T0.@CardName@ as @CustomerName@, T0.@GroupCode@, T0.@Phone1@ as @Phone@," +
                "  T0.@CntctPrsn@ as @ContactPerson@, REPLACE(CAST(T0.@CreateDate@ AS char(10)), '-', '') AS @CreateDate@, REPLACE(CAST(T0.@UpdateDate@ AS char(10)), '-', '') AS" +
                " @UpdateDate@, T0.@validFor@,  T0.@frozenFor@ as @Active@, T0.@Notes@ as @Remark@, T0.@CreditLine@ as @CreditLimit@, T0.@Currency@ as @CurrencyCode@, " +
                "(Select @CurrName@ from OCRN where @CurrCode@ = T0.@Currency@) as @CurrencyName@, T0.@ECVatGroup@ as @TaxCode@, (Select @Name@ from OVTG where @Code@ =" +
                " T0.@ECVatGroup@) as @TaxName@, (Select @Rate@ from OVTG where @Code@ = T0.@ECVatGroup@) as @TaxPercentage@, T0.@Balance@ as @OutstandingAmount@, " +
                "(T0.@CreditLine@ -T0.@Balance@) as @Balance@,  IFNULL((Case when(Select @Rate@ from OVTG where @Code@ = T0.@ECVatGroup@) = 0.0 then 'Z' when" +
                "(select PLN.@IsGrossPrc@ from OPLN PLN where PLN.@ListNum@ = T0.@ListNum@ ) = 'Y' then 'I' when(select PLN.@IsGrossPrc@ from OPLN PLN " +
                "where PLN.@ListNum@ = T0.@ListNum@ ) = 'N' then 'E' end),'') as @TaxType@, (Select count(1) from OINV where @DocStatus@ = 'O' and " +
                "@CardCode@ = T0.@CardCode@) as @NoOfOutstandingInvoice@, IFNULL(T0.@U_ExpCode@, '') AS @ExpenseAccount@, IFNULL((Select @AcctName@ " +
                "from OACT Where @AcctCode@ =  IFNULL(T0.@U_ExpCode@,'')), '') AS @ExpenseAccountName@, IFNULL(T0.@Discount@,0) as Discount,  IFNULL(T0.@U_AllowFOC@, " +
                "'No') AS @AllowFOC@,IFNULL(T0.@E_Mail@,'') as @Mail@, T10.@PymntGroup@ AS @PaymentTerm@ FROM OCRD T0 LEFT OUTER JOIN OCTG T10 ON T10.@GroupNum@ = T0.@GroupNum@ Where" +
                " T0.@CardType@ = 'C' and T0.@validFor@ = 'Y' and T0.@GroupCode@ like('" + EscapeSqlLiteral(BPGroup) + "')  " + User + " ) as @cte@" +
                " LEFT OUTER JOIN(SELECT T1.@CardCode@, IFNULL(T1.@Address@, '') AS @Address@, IFNULL(T1.@Street@, '') AS @Street@, IFNULL(T1.@City@, '') AS @City@, IFNULL(T1.@State@, '') AS" +
                " @State@, IFNULL(T1.@ZipCode@, '') AS @ZipCode@, IFNULL(T1.@Country@, '') AS @Country@, MIN(T1.@LineNum@) AS @LineNum@ FROM" +
                " CRD1 T1 WHERE @AdresType@ = 'B' GROUP BY T1.@CardCode@, T1.@Address@, T1.@Street@, T1.@City@, T1.@State@, T1.@ZipCode@, T1.@Country@) AS @cte1@ ON @cte@.@CustomerCode@ = @cte1@.@CardCode@";
                // Every @ in the finished text becomes a double quote, which quotes the
                // identifiers. This also covers the User clause, because that clause was joined in
                // before this line.
                query = query.Replace("@", "\"");
                _stringBuilder.Append(query);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("Customer");
        }

        /// <summary>
        /// Uses the same group filter as CustomerList but no active-only test and no sales-employee
        /// filter. It returns a narrower column set with no addresses, discount, FOC, mail or
        /// payment term, under the tag "Customer1".
        /// </summary>
        public ResponseModel CustomerList1(BPGroupList model)
        {
            try
            {
                _responseModel = new ResponseModel();
                string BPGroup = "";
                if (model.GroupCode != "" & model.GroupCode != "All")
                {
                    BPGroup = model.GroupCode;
                }
                else
                {
                    if (model.GroupCode == "" | model.GroupCode == "All")
                        BPGroup = "%";
                }

                // Written as a verbatim string, so double quotes are doubled rather than marked.
                // The escaped group value is appended last to close the LIKE pattern.
                string CustomerList1 = @"SELECT T0.""CardCode"" as ""CustomerCode"", T0.""CardName"" as ""CustomerName"", T0.""GroupCode"", T0.""CntctPrsn"" as 
""ContactPerson"", REPLACE(CAST(T0.""CreateDate"" AS char(10)), '-', '') AS ""CreateDate"", REPLACE(CAST(T0.""UpdateDate"" AS char(10)), '-', '') AS
""UpdateDate"", T0.""validFor"",  T0.""frozenFor"" as ""Active"", T0.""Notes"" as ""Remark"", T0.""CreditLine"" as ""CreditLimit"", T0.""Currency"" as ""CurrencyCode"", 
(Select ""CurrName"" from OCRN where ""CurrCode"" = T0.""Currency"") as ""CurrencyName"", T0.""ECVatGroup"" as ""TaxCode"", (Select ""Name"" from OVTG
where ""Code"" = T0.""ECVatGroup"") as ""TaxName"", (Select ""Rate"" from OVTG where ""Code"" = T0.""ECVatGroup"") as ""TaxPercentage"", 
T0.""Balance"" as ""OutstandingAmount"", (T0.""CreditLine"" - T0.""Balance"") as ""Balance"",  IFNULL((Case when(Select ""Rate"" from OVTG
 where ""Code"" = T0.""ECVatGroup"") = 0.0 then 'Z' when(select PLN.""IsGrossPrc"" from OPLN PLN where PLN.""ListNum"" = T0.""ListNum"") = 'Y' then 'I'
 when(select PLN.""IsGrossPrc"" from OPLN PLN where PLN.""ListNum"" = T0.""ListNum"") = 'N' then 'E' end),'') as ""TaxType"", 
(Select count(1) from OINV where ""DocStatus"" = 'O' and ""CardCode"" = T0.""CardCode"") as ""NoOfOutstandingInvoice"", IFNULL(T0.""U_ExpCode"", '') AS
""ExpenseAccount"", IFNULL((Select ""AcctName"" from OACT Where ""AcctCode"" = IFNULL(T0.""U_ExpCode"", '')), '') AS ""ExpenseAccountName""
FROM OCRD T0 Where T0.""CardType"" = 'C' and T0.""GroupCode"" like('" + EscapeSqlLiteral(BPGroup) + "')";
                _stringBuilder.Append(CustomerList1);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("Customer1");
        }

        /// <summary>
        /// Lists every supplier (CardType 'S'), active or not, with the same billing-address join
        /// as CustomerList but without payment term, FOC or mail. Supplier code and name keep the
        /// aliases CustomerCode and CustomerName. No request value enters this query, so the @
        /// replacement below only touches the fixed text.
        /// </summary>
        public ResponseModel VendorList_New()
        {

            try
            {
                _responseModel = new ResponseModel();

                string Vendor = @"Select @cte@.*,@cte1@.* from ( SELECT T0.@CardCode@ as @CustomerCode@, T0.@CardName@ as @CustomerName@, T0.@GroupCode@, T0.@CntctPrsn@ as @ContactPerson@," +
" REPLACE(CAST(T0.@CreateDate@ AS char(10)), '-', '') AS @CreateDate@, REPLACE(CAST(T0.@UpdateDate@ AS char(10)), '-', '') AS" +
" @UpdateDate@, T0.@validFor@,  T0.@frozenFor@ as @Active@, T0.@Notes@ as @Remark@, T0.@CreditLine@ as @CreditLimit@, T0.@Currency@ as @CurrencyCode@," +
" (Select @CurrName@ from OCRN where @CurrCode@ = T0.@Currency@) as @CurrencyName@, T0.@ECVatGroup@ as @TaxCode@, (Select @Name@ from OVTG where @Code@ " +
"= T0.@ECVatGroup@) as @TaxName@, (Select @Rate@ from OVTG where @Code@ = T0.@ECVatGroup@) as @TaxPercentage@, T0.@Balance@ as @OutstandingAmount@," +
" (T0.@CreditLine@ -T0.@Balance@) as @Balance@,  IFNULL((Case when(Select @Rate@ from OVTG where @Code@ = T0.@ECVatGroup@) = 0.0 then 'Z' when" +
"(select PLN.@IsGrossPrc@ from OPLN PLN where PLN.@ListNum@ = T0.@ListNum@ ) = 'Y' then 'I' when(select PLN.@IsGrossPrc@ from OPLN PLN " +
"where PLN.@ListNum@ = T0.@ListNum@ ) = 'N' then 'E' end),'') as @TaxType@, (Select count(1) from OINV where @DocStatus@ = 'O' and " +
"@CardCode@ = T0.@CardCode@) as @NoOfOutstandingInvoice@,IFNULL(T0.@U_ExpCode@, '') AS @ExpenseAccount@," +
" IFNULL((Select @AcctName@ from OACT Where @AcctCode@ =  IFNULL(T0.@U_ExpCode@,'')), '') AS @ExpenseAccountName@, IFNULL(T0.@Discount@,0) as Discount" +
" FROM OCRD T0 Where T0.@CardType@ = 'S') as @cte@ LEFT OUTER JOIN(SELECT T1.@CardCode@, IFNULL(T1.@Address@, '') AS @Address@, IFNULL(T1.@Street@, '') AS @Street@, IFNULL(T1.@City@, '') AS @City@, IFNULL(T1.@State@, '') AS" +
" @State@, IFNULL(T1.@ZipCode@, '') AS @ZipCode@, IFNULL(T1.@Country@, '') AS @Country@, MIN(T1.@LineNum@) AS @LineNum@ FROM " +
"CRD1 T1 WHERE @AdresType@ = 'B' GROUP BY T1.@CardCode@, T1.@Address@, T1.@Street@, T1.@City@, T1.@State@, T1.@ZipCode@, T1.@Country@) AS @cte1@ ON @cte@.@CustomerCode@ = @cte1@.@CardCode@";
                Vendor = Vendor.Replace("@", "\"");
                _stringBuilder.Append(Vendor);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("Vendor");

        }

        /// <summary>
        /// Lists suppliers without reading CRD1. The address columns are fixed empty strings, so
        /// the rows still carry Address, Street, City, State, ZipCode and Country.
        /// </summary>
        public ResponseModel VendorList()
        {

            try
            {
                _responseModel = new ResponseModel();

                // TaxType here comes from the VAT group code itself rather than the tax rate or
                // price list. 'IN' gives 'I', 'EX' gives 'E', 'ZR' gives 'Z', and any other code
                // gives ''. A supplier with no matching OCRN or OVTG row still appears, with null
                // names.
                _stringBuilder.Append(@"SELECT T0.""CardCode"" AS ""CustomerCode"", T0.""CardName"" AS ""CustomerName"", T0.""GroupCode"", T0.""CntctPrsn"" AS ""ContactPerson"", " +
                    @"'' AS ""Address"", '' AS ""Street"", '' AS ""City"", '' AS ""State"", '' AS ""ZipCode"", '' AS ""Country"", REPLACE(CAST(T0.""CreateDate"" AS char(10)), '-', '') AS ""CreateDate"", " +
                    @"REPLACE(CAST(T0.""UpdateDate"" AS char(10)), '-', '') AS ""UpdateDate"", T0.""validFor"", T0.""frozenFor"" AS ""Active"", T0.""Notes"" AS ""Remark"", " +
                    @"T0.""CreditLine"" AS ""CreditLimit"", T0.""Currency"" AS ""CurrencyCode"", T2.""CurrName"" AS ""CurrencyName"", T0.""ECVatGroup"" AS ""TaxCode"", T3.""Name"" AS ""TaxName"", " +
                    @"T3.""Rate"" AS ""TaxPercentage"", T0.""Balance"" AS ""OutstandingAmount"", (T0.""CreditLine"" - T0.""Balance"") AS ""Balance"", IFNULL((CASE WHEN T0.""ECVatGroup"" = 'IN' " +
                    @"THEN 'I' WHEN T0.""ECVatGroup"" = 'EX' THEN 'E' WHEN T0.""ECVatGroup"" = 'ZR' THEN 'Z' END), '') AS ""TaxType"" FROM OCRD T0 LEFT OUTER JOIN OCRN T2 ON T2.""CurrCode"" = " +
                    @"T0.""Currency"" LEFT OUTER JOIN OVTG T3 ON T3.""Code"" = T0.""ECVatGroup"" WHERE T0.""CardType"" = 'S' ");
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("VendorList");

        }

        /// <summary>
        /// Looks up one supplier by exact CardCode with its address, currency and VAT group, using
        /// the same TaxType code mapping as VendorList. TOP 1 keeps a single row out of the
        /// supplier's CRD1 rows. A null argument sets status 2 on the current _responseModel and
        /// returns it. The result uses the tag "VendorList", the same tag as VendorList.
        /// </summary>
        public ResponseModel VendorDetails(Vendor Cust)
        {
            if (Cust == null)
            {
                _responseModel.StatusCode = 2;
                _responseModel.StatusMessage = "Data Is Not Present";
                return _responseModel;
            }
            try
            {
                _responseModel = new ResponseModel();
                Cust.VendorCode = Cust.VendorCode;
                _stringBuilder.Append("SELECT Top 1 T0.\"CardCode\" as CustomerCode, T0.\"CardName\" as CustomerName, T0.\"GroupCode\", T0.\"CntctPrsn\" as ContactPerson," +
                    "T1.\"Address\", T1.\"Street\", T1.\"City\",T1.\"State\",T1.\"ZipCode\",T1.\"Country\",  REPLACE(CAST(T0.\"CreateDate\" AS char(10)), '-', '') as CreateDate," +
                    "REPLACE(CAST(T0.\"UpdateDate\" AS char(10)), '-', '') as UpdateDate, T0.\"validFor\", T0.\"frozenFor\" as Active,T0.\"Notes\" as Remark,T0.\"CreditLine\" as CreditLimit," +
                    "T0.\"Currency\" as CurrencyCode,T2.\"CurrName\" as CurrencyName, T0.\"ECVatGroup\" as TaxCode, T3.\"Name\" as TaxName, T3.\"Rate\" as TaxPercentage, T0.\"Balance\" as OutstandingAmount, " +
                    "(T0.\"CreditLine\" - T0.\"Balance\") as Balance, IFNULL((Case when T0.\"ECVatGroup\" = 'IN' then 'I' when T0.\"ECVatGroup\" = 'EX' then 'E' when T0.\"ECVatGroup\" = " +
                    "'ZR' then 'Z' end),'') as TaxType " +
                    "FROM OCRD T0 LEFT JOIN CRD1 T1 ON T0.\"CardCode\" = T1.\"CardCode\" " +
                    "Left JOIN OCRN T2 ON T2.\"CurrCode\" = T0.\"Currency\" " +
                    "LEFT JOIN OVTG T3 ON T3.\"Code\" = T0.\"ECVatGroup\" " +
                    "WHERE T0.\"CardType\" = 'S' and T0.\"CardCode\" = '" + EscapeSqlLiteral(Cust.VendorCode) + "' ");
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("VendorList");
        }

        /// <summary>
        /// Reads the defined values of the user field with alias Driver on the OINV table. CUFD
        /// identifies the field, and UFD1 holds its value and description pairs, returned as Code
        /// and Name in value order. Because of the LEFT JOIN, a field with no defined values yields
        /// one row of nulls.
        /// </summary>
        public ResponseModel GetDriverList()
        {
            try
            {
                _responseModel = new ResponseModel();
                string geCustomers = @"SELECT V.""FldValue"" AS ""Code"", V.""Descr"" AS ""Name"" FROM ""CUFD"" F LEFT JOIN ""UFD1"" V ON F.""TableID"" = V.""TableID""  AND F.""FieldID"" = V.""FieldID"" 
                              WHERE F.""TableID"" = 'OINV' AND F.""AliasID"" = 'Driver' ORDER BY V.""FldValue""";
                _stringBuilder.Append(geCustomers);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }

            return sqlDataAccessLayer.responseData("DriverList");

        }

        /// <summary>
        /// Lists invoices that are not cancelled and whose picking status is not 'C', one row per
        /// invoice, sorted by the ship-to zip code. The list can be filtered by customer, driver,
        /// picking status, date range, document number and priority.
        /// </summary>
        public ResponseModel InvoiceList(CurrentUser model)
        {

            try
            {
                _responseModel = new ResponseModel();
                string criteria = "";
                string SalesP;
                // An empty User or CustomerCode becomes "%". For CustomerCode this makes the later
                // LIKE match every customer, and a given code is itself used as a LIKE pattern.
                if (model.User != "")
                {
                    SalesP = model.User;
                }
                else
                {
                    SalesP = "%";
                }
                string BP;
                if (model.CustomerCode != "")
                {
                    BP = model.CustomerCode;
                }
                else
                {
                    BP = "%";
                }


                string DocStatus = "";
                string DocNo = "";
                string Priority = "";

                // A status of "O" becomes an IS NULL test, matching invoices with no stored
                // U_OrderStatus, which PickingStatus reports as 'O'. Any other value except "All"
                // is matched exactly, and null, "" or "All" add no status filter.
                if (!string.IsNullOrEmpty(model.DocStatus) && model.DocStatus != "All")
                {
                    DocStatus = " AND T0.\"U_OrderStatus\" = '" + EscapeSqlLiteral(model.DocStatus) + "'";

                    if (model.DocStatus == "O")
                    {
                        DocStatus = " AND T0.\"U_OrderStatus\" IS NULL";
                    }
                }


                // Both dates must be non-empty for the range to apply, and BETWEEN includes both
                // ends. The values are inserted as given, so they must be text the database
                // accepts as a date.
                if (model.FromDate != string.Empty & model.ToDate != string.Empty)
                {
                    criteria = " and T0.\"DocDate\" BETWEEN '" + EscapeSqlLiteral(model.FromDate) + "' AND '" + EscapeSqlLiteral(model.ToDate) + "'";
                }

                string SAPUserName = "";
                // The User value filters on the invoice's U_Driver field, not on a sales employee.
                // When User is "" or "All", the check below leaves the driver clause empty.
                if (model.User != "" & model.User != "All")
                {
                    SAPUserName = " AND T0.\"U_Driver\" = '" + EscapeSqlLiteral(SalesP) + "'";


                }
                if (model.User == "" | model.User == "All")
                {
                    SAPUserName = "";
                }

                if (!string.IsNullOrEmpty(model.DocNo) && model.DocNo != "All")
                {

                    DocNo = " AND T0.\"DocNum\" = '" + EscapeSqlLiteral(model.DocNo) + "'";
                }

                if (!string.IsNullOrEmpty(model.Priority) && model.Priority != "All")
                {
                    Priority = " AND T0.\"U_Priority\" = '" + EscapeSqlLiteral(model.Priority) + "'";
                }
                // InvoiceNumber is NumAtCard when that is non-empty. Otherwise it is the series
                // name, a dash and DocNum, with 'Manual' when the series has no name or no NNM1
                // row: series "INV" with DocNum 1052 gives "INV-1052". Balance is DocTotal minus
                // PaidToDate, so 1000 with 400 paid gives 600. The LATERAL joins pick the
                // partner's first billing and first shipping CRD1 rows by address name, the INV12
                // ship-to data, and the INV1 line count. ShipTo is U_ShipTo unless that is blank
                // after trimming, else Address2.
                string GetInvoice = @"SELECT T0.""CardCode"" AS ""CustomerCode"", T0.""CardName"" AS ""CustomerName"", T0.""DocNum"" AS ""Code"", CASE WHEN IFNULL(NULLIF(T0.""NumAtCard"", ''), '') <> '' 
THEN T0.""NumAtCard"" ELSE CONCAT(CONCAT(COALESCE(NULLIF(T8.""SeriesName"", ''), 'Manual'), '-'), TO_VARCHAR(T0.""DocNum"")) END AS ""InvoiceNumber"", T0.""DocStatus"" AS ""InvoiceStatus"", 
IFNULL(NULLIF(T0.""U_OrderStatus"", ''), 'O') AS ""PickingStatus"", T0.""U_Del_Contact"" AS ""DeliveryContactPerson"", TO_VARCHAR(T0.""DocDate"", 'YYYYMMDD') AS ""InvoiceDate"",
T0.""DocTotal"" AS ""NetTotal"", (T0.""DocTotal"" - T0.""PaidToDate"") AS ""Balance"", T0.""DiscSum"" AS ""TotalDiscount"", T0.""PaidToDate"" AS ""PaidAmount"", T0.""CntctCode"" AS ""ContactPersonCode"", 
TO_VARCHAR(T0.""CreateDate"", 'YYYYMMDD') AS ""CreateDate"", TO_VARCHAR(T0.""UpdateDate"", 'YYYYMMDD') AS ""UpdateDate"", T0.""Comments"" AS ""Remark"", IFNULL(CAST(T0.""AtcEntry"" AS NVARCHAR), 0) AS 
""AttachmentEntry"", T0.""U_DateTime"" AS ""DateTimes"", IFNULL(ItemCount.""ItemCount"", 0) AS ""NoOfItemCount"", IFNULL(Slp.""SlpName"", '') AS ""UserName"", IFNULL(BillAddr.""Address"", '') AS ""BillingAddress"", 
IFNULL(BillAddr.""Address2"", '') AS ""BillingAddress2"", IFNULL(BillAddr.""Address3"", '') AS ""BillingAddress3"", IFNULL(BillAddr.""Street"", '') AS ""BillingStreet"", 
IFNULL(BillAddr.""City"", '') AS ""BillingCity"", IFNULL(BillAddr.""State"", '') AS ""BillingState"", IFNULL(BillAddr.""ZipCode"", '') AS ""BillingZipCode"", 
IFNULL(BillAddr.""Country"", '') AS ""BillingCountry"", IFNULL(ShipAddr.""Address"", '') AS ""ShippingAddress"", IFNULL(ShipAddr.""Address2"", '') AS ""ShippingAddress2"",
IFNULL(ShipAddr.""Address3"", '') AS ""ShippingAddress3"", IFNULL(ShipAddr.""Street"", '') AS ""ShippingStreet"", IFNULL(ShipAddr.""City"", '') AS ""ShippingCity"",
IFNULL(ShipAddr.""State"", '') AS ""ShippingState"", IFNULL(ShipAddr.""ZipCode"", '') AS ""ShippingZipCode"", IFNULL(ShipAddr.""Country"", '') AS ""ShippingCountry"", 
IFNULL(T1.""Phone1"", '') AS ""Phone1"", IFNULL(T1.""Phone2"", '') AS ""Phone2"", IFNULL(T1.""Cellular"", '') AS ""MobilePhone"", 
IFNULL(T0.""U_CreatedBy_MobileUser"", '') AS ""MobileUser"", CASE WHEN IFNULL(LTRIM(RTRIM(T0.""U_ShipTo"")), '') <> '' THEN T0.""U_ShipTo"" ELSE T0.""Address2"" END AS ""ShipTo"",
IFNULL(T0.""U_Reason"", '') AS ""Reason"", IFNULL(T0.""U_Remark"", '') AS ""DeliveryRemark"", ""U_Priority"" AS ""Priority"" FROM OINV T0 LEFT JOIN NNM1 T8 ON T0.""Series"" = T8.""Series"" LEFT JOIN OCRD T1 ON T1.""CardCode"" = T0.""CardCode"" 
LEFT JOIN LATERAL (SELECT TOP 1 * FROM CRD1 WHERE CRD1.""CardCode"" = T1.""CardCode"" AND CRD1.""AdresType"" = 'B' ORDER BY CRD1.""Address"") AS BillAddr ON 1=1 
LEFT JOIN LATERAL (SELECT TOP 1 * FROM CRD1 WHERE CRD1.""CardCode"" = T1.""CardCode"" AND CRD1.""AdresType"" = 'S' ORDER BY CRD1.""Address"") AS ShipAddr ON 1=1 
LEFT JOIN LATERAL (SELECT CONCAT(CONCAT(CONCAT(IFNULL(T12.""StreetS"", ''), ' '), IFNULL(T12.""ZipCodeS"", '')), CONCAT(' ', IFNULL(T12.""CountryS"", ''))) AS ""ShipAddress"",
T12.""ZipCodeS"" FROM INV12 T12 WHERE T12.""DocEntry"" = T0.""DocEntry"") AS ShipTo ON 1=1 LEFT JOIN LATERAL (SELECT COUNT(*) AS ""ItemCount"" FROM INV1
WHERE INV1.""DocEntry"" = T0.""DocEntry"") AS ItemCount ON 1=1 LEFT JOIN OSLP Slp ON T0.""SlpCode"" = Slp.""SlpCode"" WHERE T0.""CANCELED"" = 'N' " + DocStatus + " AND T0.$CardCode$ LIKE '" + EscapeSqlLiteral(BP) + "' " + criteria + "  " + SAPUserName + " " + DocNo + " " + Priority + " AND IFNULL(NULLIF(T0.$U_OrderStatus$, ''), '') NOT IN ('C') ORDER BY ShipTo.$ZipCodeS$ ASC ";
                // The $ marks appear only in the tail that was joined after the verbatim text.
                // Replacing them quotes CardCode, U_OrderStatus and the ZipCodeS sort key.
                GetInvoice = GetInvoice.Replace("$", "\"");
                _stringBuilder.Append(GetInvoice);
                sqlDataAccessLayer = new SqlConnectionData();
                sqlDataAccessLayer.Query = _stringBuilder.ToString();
                this.Query = _stringBuilder.ToString();
                sqlDataAccessLayer.DBName = "";
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("The Error is : " + ex.ToString());
            }
            return sqlDataAccessLayer.responseData("InvoiceList");
        }
    }
}
