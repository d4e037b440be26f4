-- Stand-in for the data of the SAP Business One company DORVOTOR: a small, consistent set of setup rows,
-- people, business partners, items and documents (dated relative to CURRENT_DATE so that date-range queries
-- find them). Loaded by start.sh after schema.sql, schema_di.sql and views.sql.
-- Key values: users manager/1234 (admin, sales employee 1), driver1/1111 (driver, sales employee 2),
-- sales1/2222 (sales employee 3); customers C0001..C0004 (BP login C0001/alpha123), vendors V0001, V0002;
-- items I001..I004 (I004 batch-managed); warehouses HO, VAN1, DM; price list 2 = sales prices;
-- cost centre CC01; series of every document for the users' series code U01.

-- ---------------------------------------------------------------- company and setup
INSERT INTO "OADM" ("CompnyName", "CompnyAddr", "Country", "Phone1", "E_Mail", "TaxIdNum", "TaxIdNum2", "TaxIdNum3",
  "MainCurncy", "SysCurrncy", "DftResWhs", "DfltWhs", "BlockZeroQ", "AliasName", "U_ShortCode", "U_MailID", "U_MailPwd",
  "U_Server", "U_UPort", "U_Subject", "U_Msg_Body")
VALUES ('DorvoTor Trading Pte Ltd', '1 Harbour Road, Singapore 018989', 'SG', '+65 6000 0000', 'office@dorvotor.example',
  '201900001A', 'M2-0000001-1', '', 'SGD', 'SGD', 'HO', 'HO', 'N', 'DORVOTOR', 'DVT', 'invoices@dorvotor.example', 'mailpass',
  '127.0.0.1', '2525', 'Your invoice from DorvoTor', 'Please find your invoice attached.');
INSERT INTO "OADP" ("PrintId", "AttachPath", "BitmapPath", "LogoFile", "LogoImage") VALUES (1, '', '', '', '');
INSERT INTO "OCRN" ("CurrCode", "CurrName", "DocCurrCod") VALUES ('SGD', 'Singapore Dollar', 'SGD'), ('USD', 'US Dollar', 'USD');
INSERT INTO "OVTG" ("Code", "Name", "Category", "Rate", "Account") VALUES
  ('EX', 'GST 9% exclusive', 'O', 9, '210101'), ('IN', 'GST 9% inclusive', 'O', 9, '210101'),
  ('ZR', 'Zero rated', 'O', 0, '210101'), ('TX', 'Input GST 9%', 'I', 9, '110501');
INSERT INTO "OCTG" ("GroupNum", "PymntGroup", "ExtraDays") VALUES (-1, 'Cash Basic', 0), (1, 'Net 30', 30), (2, 'Net 60', 60);
INSERT INTO "OACT" ("AcctCode", "AcctName", "FormatCode", "Postable", "Levels", "GroupMask", "U_PaymentMode", "U_ShowInList") VALUES
  ('100101', 'Cash in Hand', '100101', 'Y', 5, 1, 'Cash', 'No'),
  ('100201', 'Bank - DBS Current', '100201', 'Y', 5, 1, 'BankTransfer', 'No'),
  ('100301', 'Cheques Received', '100301', 'Y', 5, 1, 'Cheque', 'No'),
  ('110101', 'Accounts Receivable', '110101', 'Y', 5, 1, NULL, 'No'),
  ('110501', 'GST Input', '110501', 'Y', 5, 1, NULL, 'No'),
  ('120101', 'Inventory', '120101', 'Y', 5, 1, NULL, 'No'),
  ('210101', 'GST Output', '210101', 'Y', 5, 2, NULL, 'No'),
  ('400101', 'Sales', '400101', 'Y', 5, 4, NULL, 'No'),
  ('500101', 'Cost of Goods Sold', '500101', 'Y', 5, 5, NULL, 'No'),
  ('600101', 'Fuel Expense', '600101', 'Y', 5, 5, NULL, 'Yes'),
  ('600102', 'Parking and Tolls', '600102', 'Y', 5, 5, NULL, 'Yes'),
  ('600201', 'Damaged Stock Write-off', '600201', 'Y', 5, 5, NULL, 'No');
INSERT INTO "OPRC" ("PrcCode", "PrcName", "ValidFrom", "U_CashAcct") VALUES ('CC01', 'Main Outlet', CURRENT_DATE - 365, '100101');
INSERT INTO "OUDG" ("Code", "Name", "Warehouse", "CashAcct", "SalesEmpl") VALUES ('HO', 'Head Office', 'HO', '100101', 1),
  ('VAN1', 'Van 1', 'VAN1', '100101', 2);
INSERT INTO "CUFD" ("TableID", "FieldID", "AliasID", "Descr", "TypeID", "EditSize") VALUES ('OINV', 1, 'Driver', 'Driver', 'A', 100);
INSERT INTO "UFD1" ("TableID", "FieldID", "IndexID", "FldValue", "Descr") VALUES
  ('OINV', 1, 0, 'driver1', 'Driver One'), ('OINV', 1, 1, 'driver2', 'Driver Two');
INSERT INTO "ODSC" ("AbsEntry", "BankCode", "BankName", "CountryCod", "SwiftNum", "UserSign") VALUES
  (1, 'DBS', 'DBS Bank', 'SG', 'DBSSSGSG', 1), (2, 'OCBC', 'OCBC Bank', 'SG', 'OCBCSGSG', 1);
INSERT INTO "DSC1" ("AbsEntry", "BankCode", "Account", "Branch", "Country", "GLAccount", "AcctName", "NextCheck") VALUES
  (1, 'DBS', '0011234567', 'Raffles Place', 'SG', '100201', 'DBS Current Account', 1);
INSERT INTO "@PAYMENTTYPE" ("Code", "Name", "U_Bank", "U_INorOUT") VALUES
  ('CASH', 'Cash', '', 'IN'), ('CHEQUE', 'Cheque', 'OCBC', 'IN'), ('PAYNOW', 'PayNow', 'DBS', 'IN'), ('TRANSFER', 'Bank Transfer', 'DBS', 'OUT');
INSERT INTO "@EXPENSES" ("Code", "Name", "U_DebitAccount", "U_CreditAccount") VALUES
  ('E01', 'Fuel', '600101', '100101'), ('E02', 'Parking', '600102', '100101');
INSERT INTO "@DENOMINATION" ("Code", "Name") VALUES ('1', '100'), ('2', '50'), ('3', '10'), ('4', '5'), ('5', '2'), ('6', '1'), ('7', '0.5');

-- numbering: one open series per document type for the users' series code U01 (OUSR."Fax")
INSERT INTO "NNM1" ("ObjectCode", "Series", "SeriesName", "InitialNum", "NextNumber", "LastNum", "U_UserCode") VALUES
  ('2', 1, 'CUST', 1, 5, NULL, 'U01'),       ('13', 11, 'INV', 1001, 1005, NULL, 'U01'),
  ('14', 12, 'CN', 3001, 3002, NULL, 'U01'),   ('15', 13, 'DO', 6001, 6002, NULL, 'U01'),
  ('16', 14, 'RET', 3501, 3502, NULL, 'U01'),  ('17', 15, 'SO', 5001, 5003, NULL, 'U01'),
  ('18', 16, 'APINV', 8201, 8202, NULL, 'U01'), ('20', 17, 'GRPO', 8101, 8102, NULL, 'U01'),
  ('22', 18, 'PO', 8001, 8003, NULL, 'U01'),   ('23', 19, 'QUO', 4001, 4002, NULL, 'U01'),
  ('24', 20, 'RCPT', 7001, 7004, NULL, 'U01'), ('46', 21, 'PAY', 7501, 7502, NULL, 'U01'),
  ('59', 22, 'GR', 9501, 9502, NULL, 'U01'),   ('60', 23, 'GI', 9601, 9601, NULL, 'U01'),
  ('67', 24, 'TRF', 9001, 9002, NULL, 'U01'),  ('1250000001', 25, 'TRQ', 9101, 9102, NULL, 'U01'),
  ('112', 26, 'DRF', 1, 1, NULL, 'U01'),       ('30', 27, 'JE', 1, 6, NULL, 'U01'),
  ('19', 28, 'APCN', 8301, 8301, NULL, 'U01');
-- the users' cancellation series for invoices, which a cancelled invoice's cancellation document takes
INSERT INTO "NNM1" ("ObjectCode", "Series", "SeriesName", "InitialNum", "NextNumber", "LastNum", "U_UserCode", "IsForCncl") VALUES
  ('13', 29, 'CINV', 1901, 1901, NULL, 'U01', 'Y');
INSERT INTO "NNM2" ("ObjectCode", "UserSign", "Series") VALUES ('13', 1, 11), ('17', 1, 15), ('24', 1, 20),
  ('13', 2, 11), ('17', 2, 15), ('24', 2, 20), ('13', 3, 11), ('17', 3, 15), ('24', 3, 20);

-- ---------------------------------------------------------------- people: sales employees, employees (app login), SAP users
INSERT INTO "OSLP" ("SlpCode", "SlpName", "Memo", "EmpID", "Telephone", "Mobil", "Email") VALUES
  (-1, '-No Sales Employee-', NULL, NULL, NULL, NULL, NULL),
  (1, 'manager', 'Manager', 1, '+65 6000 0001', '+65 9000 0001', 'manager@dorvotor.example'),
  (2, 'driver1', 'Driver One', 2, '+65 6000 0002', '+65 9000 0002', 'driver1@dorvotor.example'),
  (3, 'sales1', 'Sales One', 3, '+65 6000 0003', '+65 9000 0003', 'sales1@dorvotor.example');
INSERT INTO "OHEM" ("empID", "lastName", "firstName", "middleName", "jobTitle", "mobile", "pager", "email", "startDate", "userId",
  "salesPrson", "Active") VALUES
  (1, 'Tan', 'manager', '', 'Admin', '+65 9000 0001', '1234', 'manager@dorvotor.example', CURRENT_DATE - 400, 1, 1, 'Y'),
  (2, 'Lim', 'driver1', '', 'Driver', '+65 9000 0002', '1111', 'driver1@dorvotor.example', CURRENT_DATE - 200, 2, 2, 'Y'),
  (3, 'Ng', 'sales1', '', 'Salesman', '+65 9000 0003', '2222', 'sales1@dorvotor.example', CURRENT_DATE - 100, 3, 3, 'Y'),
  (4, 'Goh', 'olduser', '', 'Salesman', NULL, '3333', NULL, CURRENT_DATE - 900, NULL, NULL, 'N');
INSERT INTO "OUSR" ("USERID", "USER_CODE", "U_NAME", "SUPERUSER", "E_Mail", "Fax", "DfltsGroup", "UserSign", "U_Invent", "U_DeviceId",
  "U_ShowModulePermission", "U_HaveSettlementByDate", "U_ShowCust", "U_ShowProd", "U_ShowCat", "U_ShowSO", "U_ShowDO", "U_ShowInv",
  "U_ShowSR", "U_ShowReturn", "U_ShowOutAmt", "U_ShowPaidL", "U_ShowLogo", "U_ShowLocPer", "U_ShowQRCode", "U_ShowSign",
  "U_ShowUomFlg", "U_ShowUserN", "U_ShowDisAmt", "U_DisAmtValF", "U_DisAmtValT", "U_EditBillDiscount", "U_EditSO", "U_HaveEditPrice") VALUES
  (1, 'manager', 'manager', 'Y', 'manager@dorvotor.example', 'U01', 'HO', 1, 'Y', 'device-manager', 'True', 'Yes',
   'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 0, 10, 'Yes', 'Yes', 'Yes'),
  (2, 'driver1', 'driver1', 'N', 'driver1@dorvotor.example', 'U01', 'VAN1', 1, 'N', 'device-driver1', 'False', 'No',
   'Yes', 'Yes', 'Yes', 'No', 'Yes', 'Yes', 'No', 'No', 'Yes', 'Yes', 'Yes', 'No', 'No', 'Yes', 'No', 'Yes', 'No', 0, 0, 'No', 'No', 'No'),
  (3, 'sales1', 'sales1', 'N', 'sales1@dorvotor.example', 'U01', 'HO', 1, 'N', 'device-sales1', 'False', 'No',
   'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'No', 'No', 'Yes', 'Yes', 'Yes', 'Yes', 0, 5, 'No', 'Yes', 'Yes');
INSERT INTO "@LOCBASEDLOGIN" ("Code", "Name", "U_UserName", "U_Password", "U_CompName", "U_CUsername", "U_CPassword", "U_CCCode",
  "U_CCName", "U_App", "U_Location") VALUES
  ('1', 'manager', 'manager', '1234', 'DORVOTOR', 'manager', 'manager', 'CC01', 'Main Outlet', 'manager', 'Head Office'),
  ('2', 'driver1', 'driver1', '1111', 'DORVOTOR', 'manager', 'manager', 'CC01', 'Main Outlet', 'manager', 'Van 1');
INSERT INTO "@SALESPERSONLIST" ("Code", "Name", "U_User", "U_SalPer", "U_SCDate", "U_DDate", "U_Van", "U_CustCode", "U_CustName",
  "U_Status", "U_Remark") VALUES
  ('1', '1', 'sales1', 'sales1', CURRENT_DATE - 1, CURRENT_DATE, 'VAN1', 'C0002', 'Beta Foods', 'Visited', 'Took an order');

-- ---------------------------------------------------------------- business partners
INSERT INTO "OCRG" ("GroupCode", "GroupName", "GroupType", "PriceList") VALUES
  (100, 'Retail', 'C', 2), (101, 'Wholesale', 'C', 2), (102, 'Local Suppliers', 'S', 3);
INSERT INTO "@GRPAUTH1" ("Code", "LineId", "U_CardGrp") VALUES ('manager', 1, 100), ('manager', 2, 101), ('sales1', 1, 100),
  ('driver1', 1, 100), ('driver1', 2, 101);
INSERT INTO "OPLN" ("ListNum", "ListName", "BASE_NUM", "Factor", "IsGrossPrc", "PrimCurr") VALUES
  (1, 'Base Price', 1, 1, 'N', 'SGD'), (2, 'Sales Price', 1, 1, 'N', 'SGD'), (3, 'Purchase Price', 1, 1, 'N', 'SGD');
INSERT INTO "OCRD" ("CardCode", "CardName", "CardType", "GroupCode", "Address", "ZipCode", "Phone1", "Phone2", "CntctPrsn", "Notes",
  "Balance", "DNotesBal", "OrdersBal", "GroupNum", "CreditLine", "Discount", "ListNum", "Currency", "Cellular", "City", "Country",
  "E_Mail", "ShipType", "Password", "SlpCode", "DflAccount", "ECVatGroup", "VatGroup", "DebPayAcct", "validFor", "frozenFor",
  "BillToDef", "ShipToDef", "CreateDate", "UpdateDate", "UserSign", "U_ExpCode", "U_AllowFOC", "U_CC_Email", "U_To_Email",
  "U_ShowShippingAddress", "U_Outlet", "U_Bank") VALUES
  ('C0001', 'Alpha Mart', 'C', 100, '10 Alpha Street', '100010', '+65 6100 0001', '', 'Alice Tan', 'Key account', 124.40, 0, 76.30,
   1, 1000, 0, 2, 'SGD', '+65 9100 0001', 'Singapore', 'SG', 'alpha@customer.example', 1, 'alpha123', 1, '0011111111', 'EX', 'EX',
   '110101', 'Y', 'N', 'BILL', 'SHIP', CURRENT_DATE - 300, CURRENT_DATE - 10, 1, '600101', 'Yes', 'accounts@customer.example',
   'alpha@customer.example', 'Yes', 'alpha mart', 'DBS'),
  ('C0002', 'Beta Foods', 'C', 101, '20 Beta Avenue', '200020', '+65 6100 0002', '', 'Bob Lee', '', 34.50, 38.15, 0,
   1, 500, 5, 2, 'SGD', '+65 9100 0002', 'Singapore', 'SG', 'beta@customer.example', 1, 'beta123', 1, NULL, 'EX', 'EX',
   '110101', 'Y', 'N', 'BILL', 'SHIP', CURRENT_DATE - 250, CURRENT_DATE - 5, 1, '600101', 'No', NULL, 'beta@customer.example',
   'No', 'beta foods', 'OCBC'),
  ('C0003', 'Gamma Retail', 'C', 100, '30 Gamma Road', '300030', '+65 6100 0003', '', 'Gina Ong', 'Over credit limit', 228.90, 0, 0,
   -1, 100, 0, 2, 'SGD', '+65 9100 0003', 'Singapore', 'SG', 'gamma@customer.example', 1, 'gamma123', 3, NULL, 'EX', 'EX',
   '110101', 'Y', 'N', 'BILL', 'SHIP', CURRENT_DATE - 200, CURRENT_DATE - 10, 1, NULL, 'No', NULL, NULL, 'No', NULL, NULL),
  ('C0004', 'Delta Cafe', 'C', 101, '40 Delta Lane', '400040', '+65 6100 0004', '', 'Dan Koh', '', 0, 0, 0,
   1, 300, 0, 2, 'SGD', '+65 9100 0004', 'Singapore', 'SG', 'delta@customer.example', 1, 'delta123', 1, NULL, 'ZR', 'ZR',
   '110101', 'Y', 'N', 'BILL', 'SHIP', CURRENT_DATE - 100, CURRENT_DATE - 100, 1, NULL, 'No', NULL, NULL, 'No', NULL, NULL),
  ('V0001', 'Fresh Supplies Pte Ltd', 'S', 102, '1 Supplier Way', '500001', '+65 6200 0001', '', 'Sam Wong', '', -156.96, 0, 0,
   1, 0, 0, 3, 'SGD', '+65 9200 0001', 'Singapore', 'SG', 'sales@supplier1.example', NULL, NULL, -1, NULL, 'TX', 'TX',
   '210101', 'Y', 'N', 'BILL', 'SHIP', CURRENT_DATE - 300, CURRENT_DATE - 2, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
  ('V0002', 'Snack Distributors', 'S', 102, '2 Supplier Way', '500002', '+65 6200 0002', '', 'Sue Chan', '', 0, 0, 0,
   2, 0, 0, 3, 'SGD', '+65 9200 0002', 'Singapore', 'SG', 'sales@supplier2.example', NULL, NULL, -1, NULL, 'TX', 'TX',
   '210101', 'Y', 'N', 'BILL', 'SHIP', CURRENT_DATE - 300, CURRENT_DATE - 1, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL);
-- Gamma Retail is a non-invoice customer: its sales leave stock by goods issue instead of an A/R invoice
UPDATE "OCRD" SET "U_NonInv" = 'Yes' WHERE "CardCode" = 'C0003';
INSERT INTO "CRD1" ("Address", "CardCode", "Street", "Block", "ZipCode", "City", "Country", "State", "LineNum", "AdresType",
  "Address2", "Address3", "StreetNo", "Building") VALUES
  ('BILL', 'C0001', '10 Alpha Street', '', '100010', 'Singapore', 'SG', '', 0, 'B', 'Unit 01-01', '', '10', 'Alpha Building'),
  ('SHIP', 'C0001', '12 Alpha Street', '', '100012', 'Singapore', 'SG', '', 0, 'S', 'Loading Bay', '', '12', 'Alpha Warehouse'),
  ('BILL', 'C0002', '20 Beta Avenue', '', '200020', 'Singapore', 'SG', '', 0, 'B', '', '', '20', ''),
  ('SHIP', 'C0002', '20 Beta Avenue', '', '200020', 'Singapore', 'SG', '', 0, 'S', '', '', '20', ''),
  ('BILL', 'C0003', '30 Gamma Road', '', '300030', 'Singapore', 'SG', '', 0, 'B', '', '', '30', ''),
  ('SHIP', 'C0003', '30 Gamma Road', '', '300030', 'Singapore', 'SG', '', 0, 'S', '', '', '30', ''),
  ('BILL', 'C0004', '40 Delta Lane', '', '400040', 'Singapore', 'SG', '', 0, 'B', '', '', '40', ''),
  ('SHIP', 'C0004', '40 Delta Lane', '', '400040', 'Singapore', 'SG', '', 0, 'S', '', '', '40', ''),
  ('BILL', 'V0001', '1 Supplier Way', '', '500001', 'Singapore', 'SG', '', 0, 'B', '', '', '1', ''),
  ('BILL', 'V0002', '2 Supplier Way', '', '500002', 'Singapore', 'SG', '', 0, 'B', '', '', '2', '');
INSERT INTO "OCPR" ("CntctCode", "CardCode", "Name", "Position", "Tel1", "Cellolar", "E_MailL", "FirstName", "LastName") VALUES
  (1, 'C0001', 'Alice Tan', 'Purchaser', '+65 6100 0001', '+65 9100 0001', 'alpha@customer.example', 'Alice', 'Tan'),
  (2, 'C0002', 'Bob Lee', 'Owner', '+65 6100 0002', '+65 9100 0002', 'beta@customer.example', 'Bob', 'Lee'),
  (3, 'C0003', 'Gina Ong', 'Manager', '+65 6100 0003', '+65 9100 0003', 'gamma@customer.example', 'Gina', 'Ong'),
  (4, 'C0004', 'Dan Koh', 'Owner', '+65 6100 0004', '+65 9100 0004', 'delta@customer.example', 'Dan', 'Koh'),
  (5, 'V0001', 'Sam Wong', 'Sales', '+65 6200 0001', '+65 9200 0001', 'sales@supplier1.example', 'Sam', 'Wong');

-- ---------------------------------------------------------------- items, units, prices, warehouses, stock
INSERT INTO "OITB" ("ItmsGrpCod", "ItmsGrpNam", "BalInvntAc", "SaleCostAc", "CreateDate") VALUES
  (100, 'Beverages', '120101', '500101', CURRENT_DATE - 400), (101, 'Snacks', '120101', '500101', CURRENT_DATE - 400);
INSERT INTO "OUOM" ("UomEntry", "UomCode", "UomName") VALUES (-1, 'Manual', 'Manual'), (1, 'PCS', 'Piece'), (2, 'CTN', 'Carton');
INSERT INTO "OUGP" ("UgpEntry", "UgpCode", "UgpName", "BaseUom") VALUES (1, 'PCS-CTN', 'Pieces and cartons of 12', 1);
INSERT INTO "UGP1" ("UgpEntry", "UomEntry", "AltQty", "BaseQty", "LineNum") VALUES (1, 1, 1, 1, 1), (1, 2, 1, 12, 2);
INSERT INTO "OITM" ("ItemCode", "ItemName", "FrgnName", "ItmsGrpCod", "CodeBars", "OnHand", "IsCommited", "OnOrder", "CardCode",
  "SuppCatNum", "BuyUnitMsr", "NumInBuy", "SalUnitMsr", "NumInSale", "LastPurPrc", "AvgPrice", "PicturName", "ValidComm",
  "VatGourpSa", "VatGourpPu", "ManBtchNum", "ManSerNum", "InvntryUom", "UgpEntry", "IUoMEntry", "SUoMEntry", "PUoMEntry", "DfltWH",
  "UserSign", "CreateDate", "UpdateDate", "U_MinimumSellingPrice") VALUES
  ('I001', 'Mineral Water 500ml', NULL, 100, '8880000000011', 640, 50, 0, 'V0001', 'FS-W500', 'PCS', 1, 'PCS', 1, 0.60, 0.60, NULL,
   NULL, 'EX', 'TX', 'N', 'N', 'PCS', 1, 1, 1, 1, 'HO', 1, CURRENT_DATE - 400, CURRENT_DATE - 30, 0.80),
  ('I002', 'Orange Juice 1L', NULL, 100, '8880000000028', 90, 0, 0, 'V0001', 'FS-OJ1L', 'PCS', 1, 'PCS', 1, 2.20, 2.20, NULL,
   NULL, 'EX', 'TX', 'N', 'N', 'PCS', 1, 1, 1, 1, 'HO', 1, CURRENT_DATE - 400, CURRENT_DATE - 30, 3.00),
  ('I003', 'Potato Chips 150g', NULL, 101, '8880000000035', 280, 10, 0, 'V0002', 'SD-PC150', 'PCS', 1, 'PCS', 1, 1.20, 1.20, NULL,
   NULL, 'EX', 'TX', 'N', 'N', 'PCS', 1, 1, 1, 1, 'HO', 1, CURRENT_DATE - 400, CURRENT_DATE - 30, 1.50),
  ('I004', 'Chocolate Bar 50g', NULL, 101, '8880000000042', 82, 0, 100, 'V0002', 'SD-CB50', 'PCS', 1, 'PCS', 1, 0.90, 0.90, NULL,
   NULL, 'EX', 'TX', 'Y', 'N', 'PCS', 1, 1, 1, 1, 'HO', 1, CURRENT_DATE - 400, CURRENT_DATE - 30, 1.20);
-- SALES: the non-stock item that PostingInvoice_App posts each line of an app sale as (no group, prices or stock)
INSERT INTO "OITM" ("ItemCode", "ItemName", "PrchseItem", "InvntItem", "VatGourpSa", "UserSign", "CreateDate", "UpdateDate") VALUES
  ('SALES', 'Sales', 'N', 'N', 'EX', 1, CURRENT_DATE - 400, CURRENT_DATE - 400);
INSERT INTO "ITM1" ("ItemCode", "PriceList", "Price", "Currency", "BasePLNum", "UomEntry") VALUES
  ('I001', 1, 0.60, 'SGD', 1, 1), ('I001', 2, 1.00, 'SGD', 1, 1), ('I001', 3, 0.60, 'SGD', 1, 1),
  ('I002', 1, 2.20, 'SGD', 1, 1), ('I002', 2, 3.50, 'SGD', 1, 1), ('I002', 3, 2.20, 'SGD', 1, 1),
  ('I003', 1, 1.20, 'SGD', 1, 1), ('I003', 2, 2.00, 'SGD', 1, 1), ('I003', 3, 1.20, 'SGD', 1, 1),
  ('I004', 1, 0.90, 'SGD', 1, 1), ('I004', 2, 1.50, 'SGD', 1, 1), ('I004', 3, 0.90, 'SGD', 1, 1);
INSERT INTO "ITM9" ("ItemCode", "PriceList", "UomEntry", "Price", "Currency") VALUES
  ('I001', 2, 2, 11.50, 'SGD'), ('I002', 2, 2, 40.00, 'SGD'), ('I003', 2, 2, 22.00, 'SGD'), ('I004', 2, 2, 17.00, 'SGD'),
  ('I001', 2, 1, 1.00, 'SGD'), ('I002', 2, 1, 3.50, 'SGD');
INSERT INTO "OWHS" ("WhsCode", "WhsName", "Street", "City", "Country", "DropShip", "Inactive", "BinActivat", "DftBinAbs", "U_ShowList",
  "U_DmgAcct") VALUES
  ('HO', 'Head Office', '1 Harbour Road', 'Singapore', 'SG', 'N', 'N', 'N', NULL, 'Yes', '600201'),
  ('VAN1', 'Van 1', '1 Harbour Road', 'Singapore', 'SG', 'N', 'N', 'N', NULL, 'Yes', '600201'),
  ('DM', 'Damaged Goods', '1 Harbour Road', 'Singapore', 'SG', 'N', 'N', 'N', NULL, 'No', '600201');
INSERT INTO "OITW" ("ItemCode", "WhsCode", "OnHand", "IsCommited", "OnOrder", "AvgPrice") VALUES
  ('I001', 'HO', 590, 50, 0, 0.60), ('I001', 'VAN1', 50, 0, 0, 0.60), ('I001', 'DM', 0, 0, 0, 0.60),
  ('I002', 'HO', 90, 0, 0, 2.20), ('I002', 'VAN1', 0, 0, 0, 2.20), ('I002', 'DM', 0, 0, 0, 2.20),
  ('I003', 'HO', 260, 10, 0, 1.20), ('I003', 'VAN1', 20, 0, 0, 1.20), ('I003', 'DM', 0, 0, 0, 1.20),
  ('I004', 'HO', 82, 0, 100, 0.90), ('I004', 'VAN1', 0, 0, 0, 0.90), ('I004', 'DM', 0, 0, 0, 0.90);
INSERT INTO "OBIN" ("AbsEntry", "WhsCode", "BinCode", "SL1Code", "SysBin") VALUES (1, 'HO', 'HO-SYSTEM-BIN-LOCATION', 'SYSTEM', 'Y'),
  (2, 'HO', 'HO-A01', 'A01', 'N');
INSERT INTO "OIBQ" ("AbsEntry", "ItemCode", "BinAbs", "OnHandQty", "WhsCode") VALUES
  (1, 'I001', 2, 590, 'HO'), (2, 'I002', 2, 90, 'HO'), (3, 'I003', 2, 260, 'HO'), (4, 'I004', 2, 82, 'HO');
INSERT INTO "OBTN" ("AbsEntry", "ItemCode", "SysNumber", "DistNumber", "ExpDate", "MnfDate", "InDate", "ItemName", "CreateDate") VALUES
  (1, 'I004', 1, 'B2501', CURRENT_DATE + 180, CURRENT_DATE - 60, CURRENT_DATE - 30, 'Chocolate Bar 50g', CURRENT_DATE - 30),
  (2, 'I004', 2, 'B2502', CURRENT_DATE + 270, CURRENT_DATE - 20, CURRENT_DATE - 30, 'Chocolate Bar 50g', CURRENT_DATE - 30);
INSERT INTO "OBTQ" ("AbsEntry", "ItemCode", "SysNumber", "WhsCode", "Quantity", "CommitQty", "MdAbsEntry") VALUES
  (1, 'I004', 1, 'HO', 50, 0, 1), (2, 'I004', 2, 'HO', 32, 0, 2);
INSERT INTO "OSCN" ("ItemCode", "CardCode", "Substitute") VALUES ('I001', 'C0001', 'ALPHA-W500');

-- ---------------------------------------------------------------- sales documents
-- quotation 4001 (C0004), sales orders 5001 (open, C0001) and 5002 (closed, delivered by 6001, C0002)
INSERT INTO "OQUT" ("DocEntry", "DocNum", "ObjType", "DocStatus", "DocDate", "DocDueDate", "TaxDate", "CardCode", "CardName",
  "VatPercent", "VatSum", "DocCur", "DocTotal", "GroupNum", "SlpCode", "Series", "CntctCode", "UserSign", "CreateDate", "UpdateDate")
VALUES (1, 4001, 23, 'O', CURRENT_DATE - 2, CURRENT_DATE + 28, CURRENT_DATE - 2, 'C0004', 'Delta Cafe', 9, 0.90, 'SGD', 10.90, 1, 1,
  19, 4, 1, CURRENT_DATE - 2, CURRENT_DATE - 2);
INSERT INTO "QUT1" ("DocEntry", "LineNum", "ItemCode", "Dscription", "Quantity", "OpenQty", "Price", "PriceBefDi", "LineTotal",
  "GTotal", "VatPrcnt", "VatSum", "VatGroup", "TaxCode", "WhsCode", "UomCode", "UomEntry", "ObjType", "DocDate", "Currency") VALUES
  (1, 0, 'I003', 'Potato Chips 150g', 5, 5, 2.00, 2.00, 10.00, 10.90, 9, 0.90, 'EX', 'EX', 'HO', 'PCS', 1, 23, CURRENT_DATE - 2, 'SGD');
INSERT INTO "ORDR" ("DocEntry", "DocNum", "ObjType", "DocStatus", "DocDate", "DocDueDate", "TaxDate", "CardCode", "CardName",
  "Address", "Address2", "VatPercent", "VatSum", "DocCur", "DocTotal", "PaidToDate", "GroupNum", "SlpCode", "Series", "CntctCode",
  "Comments", "UserSign", "CreateDate", "UpdateDate", "U_DateTime", "U_CreatedBy", "U_DeliveryStatus") VALUES
  (1, 5001, 17, 'O', CURRENT_DATE - 3, CURRENT_DATE + 2, CURRENT_DATE - 3, 'C0001', 'Alpha Mart', '10 Alpha Street',
   '12 Alpha Street', 9, 6.30, 'SGD', 76.30, 0, 1, 1, 15, 1, 'Weekly order', 1, CURRENT_DATE - 3, CURRENT_DATE - 3,
   'SO-5001-TS', 'Mobile', 'Pending'),
  (2, 5002, 17, 'C', CURRENT_DATE - 5, CURRENT_DATE - 4, CURRENT_DATE - 5, 'C0002', 'Beta Foods', '20 Beta Avenue',
   '20 Beta Avenue', 9, 3.15, 'SGD', 38.15, 0, 1, 1, 15, 2, '', 1, CURRENT_DATE - 5, CURRENT_DATE - 4,
   'SO-5002-TS', 'Mobile', 'Delivered');
INSERT INTO "RDR1" ("DocEntry", "LineNum", "TargetType", "TrgetEntry", "LineStatus", "ItemCode", "Dscription", "Quantity", "OpenQty",
  "Price", "PriceBefDi", "LineTotal", "GTotal", "VatPrcnt", "VatSum", "VatGroup", "TaxCode", "WhsCode", "UomCode", "UomEntry",
  "ObjType", "DocDate", "Currency", "SlpCode") VALUES
  (1, 0, -1, NULL, 'O', 'I001', 'Mineral Water 500ml', 50, 50, 1.00, 1.00, 50.00, 54.50, 9, 4.50, 'EX', 'EX', 'HO', 'PCS', 1, 17, CURRENT_DATE - 3, 'SGD', 1),
  (1, 1, -1, NULL, 'O', 'I003', 'Potato Chips 150g', 10, 10, 2.00, 2.00, 20.00, 21.80, 9, 1.80, 'EX', 'EX', 'HO', 'PCS', 1, 17, CURRENT_DATE - 3, 'SGD', 1),
  (2, 0, 15, 1, 'C', 'I002', 'Orange Juice 1L', 10, 0, 3.50, 3.50, 35.00, 38.15, 9, 3.15, 'EX', 'EX', 'HO', 'PCS', 1, 17, CURRENT_DATE - 5, 'SGD', 1);
-- pick list 1: both lines of sales order 5001 released, nothing picked yet
INSERT INTO "OPKL" ("AbsEntry", "Name", "OwnerCode", "PickDate", "Status", "UserSign", "CreateDate", "UpdateDate") VALUES
  (1, 'manager', 1, CURRENT_DATE - 2, 'R', 1, CURRENT_DATE - 2, CURRENT_DATE - 2);
INSERT INTO "PKL1" ("AbsEntry", "PickEntry", "OrderEntry", "OrderLine", "PickQtty", "PickStatus", "RelQtty", "BaseObject") VALUES
  (1, 0, 1, 0, 0, 'R', 50, 17), (1, 1, 1, 1, 0, 'R', 10, 17);
-- sales order 4901: placed by C0004 on the website (BP portal), closed, no sales employee (header only)
INSERT INTO "ORDR" ("DocEntry", "DocNum", "ObjType", "DocStatus", "DocDate", "DocDueDate", "TaxDate", "CardCode", "CardName",
  "VatPercent", "VatSum", "DocCur", "DocTotal", "PaidToDate", "GroupNum", "SlpCode", "Series", "CntctCode", "Comments", "UserSign",
  "CreateDate", "UpdateDate", "U_CreatedBy") VALUES
  (51, 4901, 17, 'C', CURRENT_DATE - 20, CURRENT_DATE - 18, CURRENT_DATE - 20, 'C0004', 'Delta Cafe', 9, 0.90, 'SGD', 10.90, 0, 1, -1,
   15, 4, 'Web order', 1, CURRENT_DATE - 20, CURRENT_DATE - 20, 'WebSite');
-- sales order 4902: open, C0002, taken by driver1 today and signed; I001 twice (the second line free of charge) and I003,
-- all three lines released in pick list 2
INSERT INTO "ORDR" ("DocEntry", "DocNum", "ObjType", "DocStatus", "DocDate", "DocDueDate", "TaxDate", "CardCode", "CardName",
  "VatPercent", "VatSum", "DocCur", "DocTotal", "PaidToDate", "GroupNum", "SlpCode", "Series", "CntctCode", "Comments", "UserSign",
  "CreateDate", "UpdateDate", "U_CreatedBy", "U_Signature") VALUES
  (52, 4902, 17, 'O', CURRENT_DATE, CURRENT_DATE + 2, CURRENT_DATE, 'C0002', 'Beta Foods', 9, 2.16, 'SGD', 26.16, 0, 1, 2, 15, 2,
   'Van order', 1, CURRENT_DATE, CURRENT_DATE, 'Mobile', 'iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==');
INSERT INTO "RDR1" ("DocEntry", "LineNum", "LineStatus", "ItemCode", "Dscription", "Quantity", "OpenQty", "Price", "PriceBefDi",
  "LineTotal", "GTotal", "VatPrcnt", "VatSum", "VatGroup", "TaxCode", "WhsCode", "UomCode", "UomEntry", "ObjType", "DocDate", "Currency",
  "SlpCode", "U_FocItem") VALUES
  (52, 0, 'O', 'I001', 'Mineral Water 500ml', 12, 12, 1.00, 1.00, 12.00, 13.08, 9, 1.08, 'EX', 'EX', 'VAN1', 'PCS', 1, 17, CURRENT_DATE, 'SGD', 2, 'N'),
  (52, 1, 'O', 'I001', 'Mineral Water 500ml', 1, 1, 0, 0, 0, 0, 9, 0, 'EX', 'EX', 'VAN1', 'PCS', 1, 17, CURRENT_DATE, 'SGD', 2, 'Y'),
  (52, 2, 'O', 'I003', 'Potato Chips 150g', 6, 6, 2.00, 2.00, 12.00, 13.08, 9, 1.08, 'EX', 'EX', 'VAN1', 'PCS', 1, 17, CURRENT_DATE, 'SGD', 2, 'N');
INSERT INTO "OPKL" ("AbsEntry", "Name", "OwnerCode", "PickDate", "Status", "UserSign", "CreateDate", "UpdateDate") VALUES
  (2, 'driver1', 2, CURRENT_DATE, 'R', 1, CURRENT_DATE, CURRENT_DATE);
INSERT INTO "PKL1" ("AbsEntry", "PickEntry", "OrderEntry", "OrderLine", "PickQtty", "PickStatus", "RelQtty", "BaseObject") VALUES
  (2, 0, 52, 0, 0, 'R', 12, 17), (2, 1, 52, 1, 0, 'R', 1, 17), (2, 2, 52, 2, 0, 'R', 6, 17);
INSERT INTO "ODLN" ("DocEntry", "DocNum", "ObjType", "DocStatus", "DocDate", "DocDueDate", "TaxDate", "CardCode", "CardName",
  "Address2", "VatPercent", "VatSum", "DocCur", "DocTotal", "PaidToDate", "GroupNum", "SlpCode", "Series", "CntctCode", "Comments",
  "UserSign", "CreateDate", "UpdateDate", "U_CreatedBy") VALUES
  (1, 6001, 15, 'O', CURRENT_DATE - 4, CURRENT_DATE - 4, CURRENT_DATE - 4, 'C0002', 'Beta Foods', '20 Beta Avenue', 9, 3.15, 'SGD',
   38.15, 0, 1, 1, 13, 2, 'Based on sales order 5002', 1, CURRENT_DATE - 4, CURRENT_DATE - 4, 'Mobile');
INSERT INTO "DLN1" ("DocEntry", "LineNum", "BaseType", "BaseEntry", "BaseLine", "BaseRef", "LineStatus", "ItemCode", "Dscription",
  "Quantity", "OpenQty", "Price", "PriceBefDi", "LineTotal", "GTotal", "VatPrcnt", "VatSum", "VatGroup", "TaxCode", "WhsCode",
  "UomCode", "UomEntry", "ObjType", "DocDate", "Currency", "SlpCode") VALUES
  (1, 0, 17, 2, 0, '5002', 'O', 'I002', 'Orange Juice 1L', 10, 10, 3.50, 3.50, 35.00, 38.15, 9, 3.15, 'EX', 'EX', 'HO', 'PCS', 1, 15,
   CURRENT_DATE - 4, 'SGD', 1);
-- invoices: 1001 paid (receipt 7001), 1002 open 196.20 with 50.00 paid (receipt 7002), 1003 open 54.50 (tracking TRK1003,
-- scanned), 1004 open 228.90 (C0003, over its credit line); 1002 and 1003 assigned to driver1
INSERT INTO "OINV" ("DocEntry", "DocNum", "ObjType", "DocStatus", "InvntSttus", "DocDate", "DocDueDate", "TaxDate", "CardCode",
  "CardName", "Address", "Address2", "ShipToCode", "NumAtCard", "VatPercent", "VatSum", "DocCur", "DocTotal", "DocTotalFC", "PaidToDate",
  "GroupNum", "SlpCode", "Series", "CntctCode", "Comments", "ISINS", "UserSign", "CreateDate", "UpdateDate", "U_DateTime",
  "U_CreatedBy", "U_CreatedBy_MobileUser", "U_Driver", "U_Del_Contact", "U_IsTrackingScanned", "U_TrackingNum", "U_Priority",
  "U_OrderStatus", "U_Latitude", "U_Longitude", "U_CurrentAddress", "U_Remark") VALUES
  (1, 1001, 13, 'C', 'C', CURRENT_DATE - 6, CURRENT_DATE + 24, CURRENT_DATE - 6, 'C0001', 'Alpha Mart', '10 Alpha Street',
   '12 Alpha Street', 'SHIP', '', 9, 9.00, 'SGD', 109.00, 0, 109.00, 1, 1, 11, 1, 'Paid in cash', 'N', 1, CURRENT_DATE - 6,
   CURRENT_DATE - 6, 'INV-1001-TS', 'Mobile', 'manager', NULL, NULL, 'No', NULL, 'Normal', 'C', '1.2800', '103.8500', '10 Alpha Street', ''),
  (2, 1002, 13, 'O', 'C', CURRENT_DATE - 2, CURRENT_DATE + 28, CURRENT_DATE - 2, 'C0001', 'Alpha Mart', '10 Alpha Street',
   '12 Alpha Street', 'SHIP', '', 9, 16.20, 'SGD', 196.20, 0, 50.00, 1, 1, 11, 1, '', 'N', 1, CURRENT_DATE - 2,
   CURRENT_DATE - 2, 'INV-1002-TS', 'Mobile', 'manager', 'driver1', 'Alice Tan', 'No', 'TRK1002', 'Normal', NULL, '1.2800',
   '103.8500', '10 Alpha Street', ''),
  (3, 1003, 13, 'O', 'C', CURRENT_DATE - 1, CURRENT_DATE + 29, CURRENT_DATE - 1, 'C0002', 'Beta Foods', '20 Beta Avenue',
   '20 Beta Avenue', 'SHIP', '', 9, 4.50, 'SGD', 54.50, 0, 0, 1, 1, 11, 2, '', 'N', 1, CURRENT_DATE - 1,
   CURRENT_DATE - 1, 'INV-1003-TS', 'Mobile', 'sales1', 'driver1', 'Bob Lee', 'Yes', 'TRK1003', 'High', NULL, '1.3000',
   '103.8000', '20 Beta Avenue', 'Leave at the back door'),
  (4, 1004, 13, 'O', 'C', CURRENT_DATE - 10, CURRENT_DATE - 10, CURRENT_DATE - 10, 'C0003', 'Gamma Retail', '30 Gamma Road',
   '30 Gamma Road', 'SHIP', 'PO-G-77', 9, 18.90, 'SGD', 228.90, 0, 0, -1, 3, 11, 3, '', 'N', 1, CURRENT_DATE - 10,
   CURRENT_DATE - 10, 'INV-1004-TS', 'Mobile', 'sales1', NULL, NULL, 'No', NULL, 'Normal', NULL, NULL, NULL, NULL, '');
INSERT INTO "INV1" ("DocEntry", "LineNum", "LineStatus", "ItemCode", "Dscription", "Quantity", "OpenQty", "Price", "PriceBefDi",
  "LineTotal", "GTotal", "VatPrcnt", "VatSum", "VatGroup", "TaxCode", "WhsCode", "UomCode", "UomEntry", "ObjType", "DocDate",
  "Currency", "SlpCode", "AcctCode", "OcrCode", "StockPrice") VALUES
  (1, 0, 'C', 'I001', 'Mineral Water 500ml', 100, 0, 1.00, 1.00, 100.00, 109.00, 9, 9.00, 'EX', 'EX', 'HO', 'PCS', 1, 13, CURRENT_DATE - 6, 'SGD', 1, '400101', 'CC01', 0.60),
  (2, 0, 'O', 'I002', 'Orange Juice 1L', 40, 40, 3.50, 3.50, 140.00, 152.60, 9, 12.60, 'EX', 'EX', 'HO', 'PCS', 1, 13, CURRENT_DATE - 2, 'SGD', 1, '400101', 'CC01', 2.20),
  (2, 1, 'O', 'I003', 'Potato Chips 150g', 20, 20, 2.00, 2.00, 40.00, 43.60, 9, 3.60, 'EX', 'EX', 'HO', 'PCS', 1, 13, CURRENT_DATE - 2, 'SGD', 1, '400101', 'CC01', 1.20),
  (3, 0, 'O', 'I004', 'Chocolate Bar 50g', 20, 20, 1.50, 1.50, 30.00, 32.70, 9, 2.70, 'EX', 'EX', 'HO', 'PCS', 1, 13, CURRENT_DATE - 1, 'SGD', 1, '400101', 'CC01', 0.90),
  (3, 1, 'O', 'I001', 'Mineral Water 500ml', 20, 20, 1.00, 1.00, 20.00, 21.80, 9, 1.80, 'EX', 'EX', 'HO', 'PCS', 1, 13, CURRENT_DATE - 1, 'SGD', 1, '400101', 'CC01', 0.60),
  (4, 0, 'O', 'I002', 'Orange Juice 1L', 60, 60, 3.50, 3.50, 210.00, 228.90, 9, 18.90, 'EX', 'EX', 'HO', 'PCS', 1, 13, CURRENT_DATE - 10, 'SGD', 3, '400101', 'CC01', 2.20);
INSERT INTO "INV12" ("DocEntry", "StreetS", "StreetNoS", "BlockS", "BuildingS", "CityS", "ZipCodeS", "CountyS", "StateS", "CountryS",
  "Address2S", "Address3S", "GlbLocNumS", "StreetB", "CityB", "ZipCodeB", "CountryB") VALUES
  (1, '12 Alpha Street', '12', '', 'Alpha Warehouse', 'Singapore', '100012', '', '', 'SG', 'Loading Bay', '', '', '10 Alpha Street', 'Singapore', '100010', 'SG'),
  (2, '12 Alpha Street', '12', '', 'Alpha Warehouse', 'Singapore', '100012', '', '', 'SG', 'Loading Bay', '', '', '10 Alpha Street', 'Singapore', '100010', 'SG'),
  (3, '20 Beta Avenue', '20', '', '', 'Singapore', '200020', '', '', 'SG', '', '', '', '20 Beta Avenue', 'Singapore', '200020', 'SG'),
  (4, '30 Gamma Road', '30', '', '', 'Singapore', '300030', '', '', 'SG', '', '', '', '30 Gamma Road', 'Singapore', '300030', 'SG');
-- invoice 1004 replaces an invoice of the old system, dated 15/03/2024 there
UPDATE "OINV" SET "U_OldInvDate" = '2024-03-15' WHERE "DocNum" = 1004;
-- credit note 3001 (C0001, open, against invoice 1001) and sales return 3501 (C0002)
INSERT INTO "ORIN" ("DocEntry", "DocNum", "ObjType", "DocStatus", "DocDate", "DocDueDate", "TaxDate", "CardCode", "CardName",
  "NumAtCard", "VatPercent", "VatSum", "DocCur", "DocTotal", "PaidToDate", "GroupNum", "SlpCode", "Series", "CntctCode", "Comments",
  "UserSign", "CreateDate", "UpdateDate", "U_InvNo", "U_InvDocE", "U_CreatedBy") VALUES
  (1, 3001, 14, 'O', CURRENT_DATE - 1, CURRENT_DATE - 1, CURRENT_DATE - 1, 'C0001', 'Alpha Mart', '', 9, 1.80, 'SGD', 21.80, 0, 1, 1,
   12, 1, 'Damaged bottles', 1, CURRENT_DATE - 1, CURRENT_DATE - 1, '1001', '1', 'Mobile');
INSERT INTO "RIN1" ("DocEntry", "LineNum", "BaseType", "BaseEntry", "BaseLine", "ItemCode", "Dscription", "Quantity", "Price",
  "PriceBefDi", "LineTotal", "GTotal", "VatPrcnt", "VatSum", "VatGroup", "TaxCode", "WhsCode", "UomCode", "UomEntry", "ObjType",
  "DocDate", "Currency", "SlpCode", "U_InvNo", "U_InvDocE", "U_InvLineNum") VALUES
  (1, 0, 13, 1, 0, 'I001', 'Mineral Water 500ml', 20, 1.00, 1.00, 20.00, 21.80, 9, 1.80, 'EX', 'EX', 'HO', 'PCS', 1, 14,
   CURRENT_DATE - 1, 'SGD', 1, '1001', '1', '0');
INSERT INTO "ORDN" ("DocEntry", "DocNum", "ObjType", "DocStatus", "DocDate", "DocDueDate", "TaxDate", "CardCode", "CardName",
  "VatPercent", "VatSum", "DocCur", "DocTotal", "GroupNum", "SlpCode", "Series", "CntctCode", "Comments", "UserSign", "CreateDate",
  "UpdateDate", "U_CreatedBy") VALUES
  (1, 3501, 16, 'O', CURRENT_DATE - 1, CURRENT_DATE - 1, CURRENT_DATE - 1, 'C0002', 'Beta Foods', 9, 0.27, 'SGD', 3.27, 1, 1, 14, 2,
   'Expired', 1, CURRENT_DATE - 1, CURRENT_DATE - 1, 'Mobile');
INSERT INTO "RDN1" ("DocEntry", "LineNum", "ItemCode", "Dscription", "Quantity", "OpenQty", "Price", "PriceBefDi", "LineTotal",
  "GTotal", "VatPrcnt", "VatSum", "VatGroup", "TaxCode", "WhsCode", "UomCode", "UomEntry", "ObjType", "DocDate", "Currency", "SlpCode") VALUES
  (1, 0, 'I004', 'Chocolate Bar 50g', 2, 2, 1.50, 1.50, 3.00, 3.27, 9, 0.27, 'EX', 'EX', 'HO', 'PCS', 1, 16, CURRENT_DATE - 1, 'SGD', 1);

-- ---------------------------------------------------------------- purchasing
-- purchase orders 8001 (closed, received by GRPO 8101, billed by A/P invoice 8201) and 8002 (open), both for the vendors
INSERT INTO "OPOR" ("DocEntry", "DocNum", "ObjType", "DocStatus", "DocDate", "DocDueDate", "TaxDate", "CardCode", "CardName",
  "NumAtCard", "VatPercent", "VatSum", "DocCur", "DocTotal", "PaidToDate", "GroupNum", "SlpCode", "Series", "CntctCode", "Comments",
  "UserSign", "CreateDate", "UpdateDate", "U_InvType") VALUES
  (1, 8001, 22, 'C', CURRENT_DATE - 4, CURRENT_DATE - 3, CURRENT_DATE - 4, 'V0001', 'Fresh Supplies Pte Ltd', 'FS-Q-100', 9, 12.96,
   'SGD', 156.96, 0, 1, 1, 18, 5, '', 1, CURRENT_DATE - 4, CURRENT_DATE - 3, 'Stock'),
  (2, 8002, 22, 'O', CURRENT_DATE - 1, CURRENT_DATE + 6, CURRENT_DATE - 1, 'V0002', 'Snack Distributors', 'SD-Q-200', 9, 8.10,
   'SGD', 98.10, 0, 2, 1, 18, NULL, '', 1, CURRENT_DATE - 1, CURRENT_DATE - 1, 'Stock');
INSERT INTO "POR1" ("DocEntry", "LineNum", "TargetType", "TrgetEntry", "LineStatus", "ItemCode", "Dscription", "Quantity", "OpenQty",
  "Price", "PriceBefDi", "LineTotal", "GTotal", "VatPrcnt", "VatSum", "VatGroup", "TaxCode", "WhsCode", "UomCode", "UomEntry",
  "ObjType", "DocDate", "Currency") VALUES
  (1, 0, 20, 1, 'C', 'I001', 'Mineral Water 500ml', 240, 0, 0.60, 0.60, 144.00, 156.96, 9, 12.96, 'TX', 'TX', 'HO', 'PCS', 1, 22, CURRENT_DATE - 4, 'SGD'),
  (2, 0, -1, NULL, 'O', 'I004', 'Chocolate Bar 50g', 100, 100, 0.90, 0.90, 90.00, 98.10, 9, 8.10, 'TX', 'TX', 'HO', 'PCS', 1, 22, CURRENT_DATE - 1, 'SGD');
INSERT INTO "OPDN" ("DocEntry", "DocNum", "ObjType", "DocStatus", "DocDate", "DocDueDate", "TaxDate", "CardCode", "CardName",
  "NumAtCard", "VatPercent", "VatSum", "DocCur", "DocTotal", "PaidToDate", "GroupNum", "SlpCode", "Series", "CntctCode", "Comments",
  "UserSign", "CreateDate", "UpdateDate") VALUES
  (1, 8101, 20, 'C', CURRENT_DATE - 3, CURRENT_DATE - 3, CURRENT_DATE - 3, 'V0001', 'Fresh Supplies Pte Ltd', 'FS-DO-100', 9, 12.96,
   'SGD', 156.96, 0, 1, 1, 17, 5, 'Based on purchase order 8001', 1, CURRENT_DATE - 3, CURRENT_DATE - 2);
INSERT INTO "PDN1" ("DocEntry", "LineNum", "BaseType", "BaseEntry", "BaseLine", "BaseRef", "TargetType", "TrgetEntry", "LineStatus",
  "ItemCode", "Dscription", "Quantity", "OpenQty", "Price", "PriceBefDi", "LineTotal", "GTotal", "VatPrcnt", "VatSum", "VatGroup",
  "TaxCode", "WhsCode", "UomCode", "UomEntry", "ObjType", "DocDate", "Currency") VALUES
  (1, 0, 22, 1, 0, '8001', 18, 1, 'C', 'I001', 'Mineral Water 500ml', 240, 0, 0.60, 0.60, 144.00, 156.96, 9, 12.96, 'TX', 'TX', 'HO',
   'PCS', 1, 20, CURRENT_DATE - 3, 'SGD');
-- goods receipt PO 8091 (V0002, open), received by sales1
INSERT INTO "OPDN" ("DocEntry", "DocNum", "ObjType", "DocStatus", "DocDate", "DocDueDate", "TaxDate", "CardCode", "CardName",
  "NumAtCard", "VatPercent", "VatSum", "DocCur", "DocTotal", "PaidToDate", "GroupNum", "SlpCode", "Series", "Comments",
  "UserSign", "CreateDate", "UpdateDate") VALUES
  (51, 8091, 20, 'O', CURRENT_DATE - 8, CURRENT_DATE - 8, CURRENT_DATE - 8, 'V0002', 'Snack Distributors', 'SD-DO-91', 9, 2.59,
   'SGD', 31.39, 0, 2, 3, 17, 'Chips delivered to the van', 3, CURRENT_DATE - 8, CURRENT_DATE - 8);
INSERT INTO "PDN1" ("DocEntry", "LineNum", "LineStatus", "ItemCode", "Dscription", "Quantity", "OpenQty", "Price", "PriceBefDi",
  "LineTotal", "GTotal", "VatPrcnt", "VatSum", "VatGroup", "TaxCode", "WhsCode", "UomCode", "UomEntry", "ObjType", "DocDate", "Currency",
  "SlpCode") VALUES
  (51, 0, 'O', 'I003', 'Potato Chips 150g', 24, 24, 1.20, 1.20, 28.80, 31.39, 9, 2.59, 'TX', 'TX', 'HO', 'PCS', 1, 20, CURRENT_DATE - 8,
   'SGD', 3);
INSERT INTO "OPCH" ("DocEntry", "DocNum", "ObjType", "DocType", "DocStatus", "DocDate", "DocDueDate", "TaxDate", "CardCode", "CardName",
  "NumAtCard", "VatPercent", "VatSum", "DocCur", "DocTotal", "PaidToDate", "GroupNum", "SlpCode", "Series", "CntctCode", "Comments",
  "UserSign", "CreateDate", "UpdateDate", "U_InvType") VALUES
  (1, 8201, 18, 'I', 'O', CURRENT_DATE - 2, CURRENT_DATE + 28, CURRENT_DATE - 2, 'V0001', 'Fresh Supplies Pte Ltd', 'FS-INV-100', 9,
   12.96, 'SGD', 156.96, 0, 1, 1, 16, 5, 'Based on goods receipt PO 8101', 1, CURRENT_DATE - 2, CURRENT_DATE - 2, 'Stock');
INSERT INTO "PCH1" ("DocEntry", "LineNum", "BaseType", "BaseEntry", "BaseLine", "BaseRef", "LineStatus", "ItemCode", "Dscription",
  "Quantity", "OpenQty", "Price", "PriceBefDi", "LineTotal", "GTotal", "VatPrcnt", "VatSum", "VatGroup", "TaxCode", "WhsCode", "UomCode",
  "UomEntry", "ObjType", "DocDate", "Currency") VALUES
  (1, 0, 20, 1, 0, '8101', 'O', 'I001', 'Mineral Water 500ml', 240, 240, 0.60, 0.60, 144.00, 156.96, 9, 12.96, 'TX', 'TX', 'HO', 'PCS',
   1, 18, CURRENT_DATE - 2, 'SGD');

-- ---------------------------------------------------------------- stock transfers
-- transfer 9001 HO -> VAN1 (closed) and transfer request 9101 HO -> VAN1 (open)
INSERT INTO "OWTR" ("DocEntry", "DocNum", "ObjType", "DocStatus", "DocDate", "DocDueDate", "TaxDate", "Filler", "ToWhsCode", "SlpCode",
  "Series", "Comments", "UserSign", "CreateDate", "UpdateDate") VALUES
  (1, 9001, 67, 'C', CURRENT_DATE - 1, CURRENT_DATE - 1, CURRENT_DATE - 1, 'HO', 'VAN1', 2, 24, 'Van loading', 1, CURRENT_DATE - 1, CURRENT_DATE - 1);
INSERT INTO "WTR1" ("DocEntry", "LineNum", "LineStatus", "ItemCode", "Dscription", "Quantity", "OpenQty", "Price", "LineTotal",
  "FromWhsCod", "WhsCode", "UomCode", "UomEntry", "ObjType", "DocDate") VALUES
  (1, 0, 'C', 'I001', 'Mineral Water 500ml', 50, 0, 0.60, 30.00, 'HO', 'VAN1', 'PCS', 1, 67, CURRENT_DATE - 1),
  (1, 1, 'C', 'I003', 'Potato Chips 150g', 20, 0, 1.20, 24.00, 'HO', 'VAN1', 'PCS', 1, 67, CURRENT_DATE - 1);
INSERT INTO "OWTQ" ("DocEntry", "DocNum", "ObjType", "DocStatus", "DocDate", "DocDueDate", "TaxDate", "Filler", "ToWhsCode", "SlpCode",
  "Series", "Comments", "UserSign", "CreateDate", "UpdateDate") VALUES
  (1, 9101, 1250000001, 'O', CURRENT_DATE, CURRENT_DATE + 1, CURRENT_DATE, 'HO', 'VAN1', 2, 25, 'Top up van 1', 1, CURRENT_DATE, CURRENT_DATE);
INSERT INTO "WTQ1" ("DocEntry", "LineNum", "LineStatus", "ItemCode", "Dscription", "Quantity", "OpenQty", "Price", "LineTotal",
  "FromWhsCod", "WhsCode", "UomCode", "UomEntry", "ObjType", "DocDate") VALUES
  (1, 0, 'O', 'I002', 'Orange Juice 1L', 24, 24, 2.20, 52.80, 'HO', 'VAN1', 'PCS', 1, 1250000001, CURRENT_DATE);
-- inventory audit: opening stock, the documents above
INSERT INTO "OINM" ("TransNum", "TransType", "CreatedBy", "BASE_REF", "DocLineNum", "DocDate", "CardCode", "CardName", "ItemCode",
  "Dscription", "InQty", "OutQty", "Price", "Currency", "Warehouse", "TransValue", "CreateDate", "UserSign") VALUES
  (1, 59, 1, '9501', 0, CURRENT_DATE - 30, NULL, NULL, 'I001', 'Mineral Water 500ml', 500, 0, 0.60, 'SGD', 'HO', 300.00, CURRENT_DATE - 30, 1),
  (2, 59, 1, '9501', 1, CURRENT_DATE - 30, NULL, NULL, 'I002', 'Orange Juice 1L', 200, 0, 2.20, 'SGD', 'HO', 440.00, CURRENT_DATE - 30, 1),
  (3, 59, 1, '9501', 2, CURRENT_DATE - 30, NULL, NULL, 'I003', 'Potato Chips 150g', 300, 0, 1.20, 'SGD', 'HO', 360.00, CURRENT_DATE - 30, 1),
  (4, 59, 1, '9501', 3, CURRENT_DATE - 30, NULL, NULL, 'I004', 'Chocolate Bar 50g', 100, 0, 0.90, 'SGD', 'HO', 90.00, CURRENT_DATE - 30, 1),
  (5, 13, 4, '1004', 0, CURRENT_DATE - 10, 'C0003', 'Gamma Retail', 'I002', 'Orange Juice 1L', 0, 60, 2.20, 'SGD', 'HO', -132.00, CURRENT_DATE - 10, 1),
  (6, 13, 1, '1001', 0, CURRENT_DATE - 6, 'C0001', 'Alpha Mart', 'I001', 'Mineral Water 500ml', 0, 100, 0.60, 'SGD', 'HO', -60.00, CURRENT_DATE - 6, 1),
  (7, 15, 1, '6001', 0, CURRENT_DATE - 4, 'C0002', 'Beta Foods', 'I002', 'Orange Juice 1L', 0, 10, 2.20, 'SGD', 'HO', -22.00, CURRENT_DATE - 4, 1),
  (8, 20, 1, '8101', 0, CURRENT_DATE - 3, 'V0001', 'Fresh Supplies Pte Ltd', 'I001', 'Mineral Water 500ml', 240, 0, 0.60, 'SGD', 'HO', 144.00, CURRENT_DATE - 3, 1),
  (9, 13, 2, '1002', 0, CURRENT_DATE - 2, 'C0001', 'Alpha Mart', 'I002', 'Orange Juice 1L', 0, 40, 2.20, 'SGD', 'HO', -88.00, CURRENT_DATE - 2, 1),
  (10, 13, 2, '1002', 1, CURRENT_DATE - 2, 'C0001', 'Alpha Mart', 'I003', 'Potato Chips 150g', 0, 20, 1.20, 'SGD', 'HO', -24.00, CURRENT_DATE - 2, 1),
  (11, 13, 3, '1003', 0, CURRENT_DATE - 1, 'C0002', 'Beta Foods', 'I004', 'Chocolate Bar 50g', 0, 20, 0.90, 'SGD', 'HO', -18.00, CURRENT_DATE - 1, 1),
  (12, 13, 3, '1003', 1, CURRENT_DATE - 1, 'C0002', 'Beta Foods', 'I001', 'Mineral Water 500ml', 0, 20, 0.60, 'SGD', 'HO', -12.00, CURRENT_DATE - 1, 1),
  (13, 14, 1, '3001', 0, CURRENT_DATE - 1, 'C0001', 'Alpha Mart', 'I001', 'Mineral Water 500ml', 20, 0, 0.60, 'SGD', 'HO', 12.00, CURRENT_DATE - 1, 1),
  (14, 16, 1, '3501', 0, CURRENT_DATE - 1, 'C0002', 'Beta Foods', 'I004', 'Chocolate Bar 50g', 2, 0, 0.90, 'SGD', 'HO', 1.80, CURRENT_DATE - 1, 1),
  (15, 67, 1, '9001', 0, CURRENT_DATE - 1, NULL, NULL, 'I001', 'Mineral Water 500ml', 0, 50, 0.60, 'SGD', 'HO', -30.00, CURRENT_DATE - 1, 1),
  (16, 67, 1, '9001', 0, CURRENT_DATE - 1, NULL, NULL, 'I001', 'Mineral Water 500ml', 50, 0, 0.60, 'SGD', 'VAN1', 30.00, CURRENT_DATE - 1, 1),
  (17, 67, 1, '9001', 1, CURRENT_DATE - 1, NULL, NULL, 'I003', 'Potato Chips 150g', 0, 20, 1.20, 'SGD', 'HO', -24.00, CURRENT_DATE - 1, 1),
  (18, 67, 1, '9001', 1, CURRENT_DATE - 1, NULL, NULL, 'I003', 'Potato Chips 150g', 20, 0, 1.20, 'SGD', 'VAN1', 24.00, CURRENT_DATE - 1, 1);

-- ---------------------------------------------------------------- payments and journal
-- receipts: 7001 cash 109.00 for invoice 1001, 7002 PayNow transfer 50.00 today for invoice 1002, 7003 cheque 20.00 on account (C0002);
-- cash out 7501 (fuel 30.00, cost centre CC01); all by user manager
INSERT INTO "ORCT" ("DocEntry", "DocNum", "DocType", "ObjType", "DocDate", "DocDueDate", "TaxDate", "CardCode", "CardName", "CashAcct",
  "CashSum", "CheckAcct", "CheckSum", "TrsfrAcct", "TrsfrSum", "TrsfrDate", "TrsfrRef", "PayNoDoc", "NoDocSum", "DocCurr", "DocTotal",
  "BankCode", "Comments", "JrnlMemo", "TransId", "Series", "CntctCode", "UserSign", "CreateDate", "UpdateDate", "U_Employee", "U_PayMode",
  "U_PaymentType", "U_CardCode", "U_OutletCode") VALUES
  (7001, 7001, 'C', 24, CURRENT_DATE - 6, CURRENT_DATE - 6, CURRENT_DATE - 6, 'C0001', 'Alpha Mart', '100101', 109.00, NULL, 0, NULL,
   0, NULL, NULL, 'N', 0, 'SGD', 109.00, NULL, 'Cash for invoice 1001', 'Incoming Payments - C0001', 3, 20, 1, 1, CURRENT_DATE - 6,
   CURRENT_DATE - 6, 'manager', 'Cash', 'Cash', 'C0001', 'CC01'),
  (7002, 7002, 'C', 24, CURRENT_DATE, CURRENT_DATE, CURRENT_DATE, 'C0001', 'Alpha Mart', NULL, 0, NULL, 0, '100201', 50.00,
   CURRENT_DATE, 'PN-7002', 'N', 0, 'SGD', 50.00, 'DBS', 'Part payment of invoice 1002', 'Incoming Payments - C0001', 4, 20, 1, 1,
   CURRENT_DATE, CURRENT_DATE, 'manager', 'BankTransfer', 'PayNow', 'C0001', 'CC01'),
  (7003, 7003, 'C', 24, CURRENT_DATE - 1, CURRENT_DATE - 1, CURRENT_DATE - 1, 'C0002', 'Beta Foods', NULL, 0, '100301', 20.00, NULL,
   0, NULL, NULL, 'Y', 20.00, 'SGD', 20.00, 'OCBC', 'Cheque on account', 'Incoming Payments - C0002', 5, 20, 2, 1, CURRENT_DATE - 1,
   CURRENT_DATE - 1, 'manager', 'Cheque', 'Cheque', 'C0002', 'CC01');
-- receipt 6951: cash 15.00 on account from C0004, taken by driver1 on a visit 15 days ago (no order or invoice of his that day)
INSERT INTO "ORCT" ("DocEntry", "DocNum", "DocType", "ObjType", "DocDate", "DocDueDate", "TaxDate", "CardCode", "CardName", "CashAcct",
  "CashSum", "PayNoDoc", "NoDocSum", "DocCurr", "DocTotal", "Comments", "JrnlMemo", "Series", "CntctCode", "UserSign", "CreateDate",
  "UpdateDate", "U_Employee", "U_PayMode", "U_PaymentType", "U_CardCode", "U_OutletCode", "U_DateTime", "U_Latitude", "U_Longitude",
  "U_CurrentAddress") VALUES
  (6951, 6951, 'C', 24, CURRENT_DATE - 15, CURRENT_DATE - 15, CURRENT_DATE - 15, 'C0004', 'Delta Cafe', '100101', 15.00, 'Y', 15.00,
   'SGD', 15.00, 'Cash on account', 'Incoming Payments - C0004', 20, 4, 2, CURRENT_DATE - 15, CURRENT_DATE - 15, 'driver1', 'Cash',
   'Cash', 'C0004', 'CC01', to_char(CURRENT_DATE - 15, 'YYYYMMDD') || ' 101500', '1.3100', '103.9000', '40 Delta Lane');
INSERT INTO "RCT1" ("DocNum", "LineID", "DueDate", "CheckNum", "BankCode", "Branch", "AcctNum", "CheckSum", "Currency", "CountryCod",
  "CheckAct") VALUES (7003, 0, CURRENT_DATE + 7, 100123, 'OCBC', 'Orchard', '5550001', 20.00, 'SGD', 'SG', '100301');
INSERT INTO "RCT2" ("DocNum", "InvoiceId", "DocEntry", "SumApplied", "AppliedFC", "DcntSum", "InvType", "DocTransId", "DocLine",
  "OcrCode", "ObjType") VALUES (7001, 0, 1, 109.00, 0, 0, 13, 1, 0, 'CC01', 24), (7002, 0, 2, 50.00, 0, 0, 13, 2, 0, 'CC01', 24);
INSERT INTO "OVPM" ("DocEntry", "DocNum", "DocType", "ObjType", "DocDate", "DocDueDate", "TaxDate", "CardCode", "CardName", "CashAcct",
  "CashSum", "DocCurr", "DocTotal", "Comments", "JrnlMemo", "TransId", "Series", "UserSign", "CreateDate", "UpdateDate", "U_Employee",
  "U_PayMode", "U_PaymentType", "U_CardCode", "U_OutletCode") VALUES
  (7501, 7501, 'A', 46, CURRENT_DATE - 1, CURRENT_DATE - 1, CURRENT_DATE - 1, '', 'Fuel for van 1', '100101', 30.00, 'SGD', 30.00,
   'Fuel', 'Outgoing Payments - fuel', 6, 21, 1, CURRENT_DATE - 1, CURRENT_DATE - 1, 'manager', 'Cash', 'Cash', 'C0001', 'CC01');
INSERT INTO "VPM4" ("DocNum", "LineId", "AcctCode", "AcctName", "SumApplied", "Descrip", "OcrCode") VALUES
  (7501, 0, '600101', 'Fuel Expense', 30.00, 'Fuel for van 1', 'CC01');
INSERT INTO "OJDT" ("TransId", "Number", "TransType", "BaseRef", "RefDate", "DueDate", "TaxDate", "Memo", "LocTotal", "Series",
  "UserSign", "CreateDate") VALUES
  (1, 1, '13', '1002', CURRENT_DATE - 2, CURRENT_DATE + 28, CURRENT_DATE - 2, 'A/R Invoices - C0001', 196.20, 27, 1, CURRENT_DATE - 2),
  (2, 2, '13', '1003', CURRENT_DATE - 1, CURRENT_DATE + 29, CURRENT_DATE - 1, 'A/R Invoices - C0002', 54.50, 27, 1, CURRENT_DATE - 1),
  (3, 3, '24', '7001', CURRENT_DATE - 6, CURRENT_DATE - 6, CURRENT_DATE - 6, 'Incoming Payments - C0001', 109.00, 27, 1, CURRENT_DATE - 6),
  (4, 4, '24', '7002', CURRENT_DATE, CURRENT_DATE, CURRENT_DATE, 'Incoming Payments - C0001', 50.00, 27, 1, CURRENT_DATE),
  (5, 5, '24', '7003', CURRENT_DATE - 1, CURRENT_DATE - 1, CURRENT_DATE - 1, 'Incoming Payments - C0002', 20.00, 27, 1, CURRENT_DATE - 1);
INSERT INTO "JDT1" ("TransId", "Line_ID", "Account", "ShortName", "Debit", "Credit", "RefDate", "DueDate", "TaxDate", "TransType",
  "BaseRef", "LineMemo", "ProfitCode") VALUES
  (1, 0, '110101', 'C0001', 196.20, 0, CURRENT_DATE - 2, CURRENT_DATE + 28, CURRENT_DATE - 2, '13', '1002', 'A/R Invoices - C0001', NULL),
  (1, 1, '400101', '400101', 0, 180.00, CURRENT_DATE - 2, CURRENT_DATE + 28, CURRENT_DATE - 2, '13', '1002', 'A/R Invoices - C0001', 'CC01'),
  (1, 2, '210101', '210101', 0, 16.20, CURRENT_DATE - 2, CURRENT_DATE + 28, CURRENT_DATE - 2, '13', '1002', 'A/R Invoices - C0001', NULL),
  (1, 3, '500101', '500101', 112.00, 0, CURRENT_DATE - 2, CURRENT_DATE + 28, CURRENT_DATE - 2, '13', '1002', 'A/R Invoices - C0001', 'CC01'),
  (1, 4, '120101', '120101', 0, 112.00, CURRENT_DATE - 2, CURRENT_DATE + 28, CURRENT_DATE - 2, '13', '1002', 'A/R Invoices - C0001', NULL),
  (2, 0, '110101', 'C0002', 54.50, 0, CURRENT_DATE - 1, CURRENT_DATE + 29, CURRENT_DATE - 1, '13', '1003', 'A/R Invoices - C0002', NULL),
  (2, 1, '400101', '400101', 0, 50.00, CURRENT_DATE - 1, CURRENT_DATE + 29, CURRENT_DATE - 1, '13', '1003', 'A/R Invoices - C0002', 'CC01'),
  (2, 2, '210101', '210101', 0, 4.50, CURRENT_DATE - 1, CURRENT_DATE + 29, CURRENT_DATE - 1, '13', '1003', 'A/R Invoices - C0002', NULL),
  (2, 3, '500101', '500101', 30.00, 0, CURRENT_DATE - 1, CURRENT_DATE + 29, CURRENT_DATE - 1, '13', '1003', 'A/R Invoices - C0002', 'CC01'),
  (2, 4, '120101', '120101', 0, 30.00, CURRENT_DATE - 1, CURRENT_DATE + 29, CURRENT_DATE - 1, '13', '1003', 'A/R Invoices - C0002', NULL),
  (3, 0, '100101', '100101', 109.00, 0, CURRENT_DATE - 6, CURRENT_DATE - 6, CURRENT_DATE - 6, '24', '7001', 'Incoming Payments - C0001', NULL),
  (3, 1, '110101', 'C0001', 0, 109.00, CURRENT_DATE - 6, CURRENT_DATE - 6, CURRENT_DATE - 6, '24', '7001', 'Incoming Payments - C0001', NULL),
  (4, 0, '100201', '100201', 50.00, 0, CURRENT_DATE, CURRENT_DATE, CURRENT_DATE, '24', '7002', 'Incoming Payments - C0001', NULL),
  (4, 1, '110101', 'C0001', 0, 50.00, CURRENT_DATE, CURRENT_DATE, CURRENT_DATE, '24', '7002', 'Incoming Payments - C0001', NULL),
  (5, 0, '100301', '100301', 20.00, 0, CURRENT_DATE - 1, CURRENT_DATE - 1, CURRENT_DATE - 1, '24', '7003', 'Incoming Payments - C0002', NULL),
  (5, 1, '110101', 'C0002', 0, 20.00, CURRENT_DATE - 1, CURRENT_DATE - 1, CURRENT_DATE - 1, '24', '7003', 'Incoming Payments - C0002', NULL);

-- ---------------------------------------------------------------- app tables: settlements, schedules, notifications
INSERT INTO "@OSET" ("DocEntry", "DocNum", "Series", "Object", "UserSign", "Status", "CreateDate", "UpdateDate", "Creator",
  "U_User", "U_DocDate", "U_TotCash", "U_LocCode", "U_TotalExp", "U_JENo") VALUES
  (1, 1, NULL, 'OSET', 1, 'O', CURRENT_DATE - 1, CURRENT_DATE - 1, 'manager', 'manager', CURRENT_DATE - 1, 109.00, 'CC01', 30.00, NULL);
INSERT INTO "@SET1" ("DocEntry", "LineId", "VisOrder", "Object", "U_Currency", "U_Count", "U_Total") VALUES
  (1, 1, 0, 'OSET', '100', 1, 100.00), (1, 2, 1, 'OSET', '5', 1, 5.00), (1, 3, 2, 'OSET', '2', 2, 4.00);
INSERT INTO "@SET2" ("DocEntry", "LineId", "VisOrder", "Object", "U_GroupNo", "U_GroupNme", "U_Amount") VALUES
  (1, 1, 0, 'OSET', 'E01', 'Fuel', 30.00);
INSERT INTO "@OSCU" ("DocEntry", "DocNum", "Object", "UserSign", "Status", "CreateDate", "UpdateDate", "Creator", "U_VanCode", "U_DocDate")
  VALUES (1, 1, 'OSCU', 1, 'O', CURRENT_DATE - 7, CURRENT_DATE - 7, 'manager', 'VAN1', CURRENT_DATE - 7);
INSERT INTO "@SCU1" ("DocEntry", "LineId", "VisOrder", "Object", "U_CardCode", "U_Status", "U_Area", "U_Mon", "U_Tue", "U_Wed",
  "U_Thu", "U_Fri", "U_Sat", "U_Sun") VALUES
  (1, 1, 0, 'OSCU', 'C0001', 'Active', 'Central', 'Y', 'N', 'Y', 'N', 'Y', 'N', 'N'),
  (1, 2, 1, 'OSCU', 'C0002', 'Active', 'East', 'N', 'Y', 'N', 'Y', 'N', 'N', 'N');
INSERT INTO "notifications" ("id", "created_at", "doc_type", "doc_entry", "user_id", "title", "message", "id_doc", "is_read",
  "updated_at", "BPCode", "NotifSent") VALUES
  (1, CURRENT_DATE - 2, 'INVOICE', 2, 2, 'Driver Assignment', 'Invoice 1002 for Alpha Mart is assigned to you.', '1002', 1,
   CURRENT_DATE - 2, 'C0001', 1),
  (2, CURRENT_DATE - 1, 'INVOICE', 3, 2, 'Driver Assignment', 'Invoice 1003 for Beta Foods is assigned to you.', '1003', 0,
   CURRENT_DATE - 1, 'C0002', 1);
