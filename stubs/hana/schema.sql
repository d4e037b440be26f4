-- Stand-in for the SAP Business One company database on SAP HANA (schema DORVOTOR): the SAP B1 tables and
-- user tables ("@...") that the code's SQL names, with SAP's own (case-sensitive) table and column names and
-- the columns the queries read or filter on, plus the usual columns SAP's DI API writes. Loaded by start.sh
-- after functions.sql; views.sql adds the lower-case views that let unquoted names resolve as in HANA.

-- ---------------------------------------------------------------- company, setup, numbering
CREATE TABLE "OADM" ("CompnyName" varchar(100), "CompnyAddr" varchar(254), "Country" varchar(3), "Phone1" varchar(20),
  "Phone2" varchar(20), "Fax" varchar(20), "E_Mail" varchar(100), "TaxIdNum" varchar(32), "TaxIdNum2" varchar(32),
  "TaxIdNum3" varchar(32), "MainCurncy" varchar(3), "SysCurrncy" varchar(3), "DftResWhs" varchar(8), "DfltWhs" varchar(8),
  "BlockZeroQ" char(1) DEFAULT 'N', "AliasName" varchar(100), "PrintHeadr" varchar(100),
  "U_ShortCode" varchar(20), "U_MailID" varchar(100), "U_MailPwd" varchar(100), "U_Server" varchar(100),
  "U_UPort" varchar(10), "U_Subject" varchar(254), "U_Msg_Body" varchar(1000));
CREATE TABLE "OADP" ("PrintId" integer PRIMARY KEY, "AttachPath" varchar(254), "BitmapPath" varchar(254),
  "WordPath" varchar(254), "ExclPath" varchar(254), "LogoFile" varchar(254), "LogoImage" text);
CREATE TABLE "NNM1" ("ObjectCode" varchar(20), "Series" integer PRIMARY KEY, "SeriesName" varchar(8), "InitialNum" integer,
  "NextNumber" integer, "LastNum" integer, "BeginStr" varchar(20), "EndStr" varchar(20), "Remark" varchar(60),
  "Locked" char(1) DEFAULT 'N', "DocSubType" varchar(2) DEFAULT '--', "Indicator" varchar(10) DEFAULT 'Default',
  "IsForCncl" char(1) DEFAULT 'N', "IsManual" char(1) DEFAULT 'N', "GroupCode" char(1) DEFAULT '1', "BPLId" integer,
  "U_UserCode" varchar(50));
CREATE TABLE "NNM2" ("ObjectCode" varchar(20), "DocSubType" varchar(2) DEFAULT '--', "UserSign" integer, "Series" integer,
  PRIMARY KEY ("ObjectCode", "DocSubType", "UserSign"));
CREATE TABLE "OCRN" ("CurrCode" varchar(3) PRIMARY KEY, "CurrName" varchar(20), "DocCurrCod" varchar(3), "Locked" char(1) DEFAULT 'N');
CREATE TABLE "OVTG" ("Code" varchar(8) PRIMARY KEY, "Name" varchar(30), "Category" char(1) DEFAULT 'O', "Rate" numeric(19,6),
  "Locked" char(1) DEFAULT 'N', "Account" varchar(15), "Inactive" char(1) DEFAULT 'N');
CREATE TABLE "OCTG" ("GroupNum" smallint PRIMARY KEY, "PymntGroup" varchar(100), "ExtraDays" smallint DEFAULT 0,
  "ExtraMonth" smallint DEFAULT 0, "PayDuMonth" char(1) DEFAULT 'N', "CredLimit" numeric(19,6), "ListNum" smallint);
CREATE TABLE "OACT" ("AcctCode" varchar(15) PRIMARY KEY, "AcctName" varchar(100), "FormatCode" varchar(210),
  "CurrTotal" numeric(19,6) DEFAULT 0, "Postable" char(1) DEFAULT 'Y', "FatherNum" varchar(15), "Levels" smallint,
  "GroupMask" smallint, "ActCurr" varchar(3) DEFAULT '##', "Finanse" char(1) DEFAULT 'N', "LocManTran" char(1) DEFAULT 'N',
  "Frozen" char(1) DEFAULT 'N', "U_PaymentMode" varchar(30), "U_ShowInList" varchar(10));
CREATE TABLE "OPRC" ("PrcCode" varchar(8) PRIMARY KEY, "PrcName" varchar(30), "DimCode" smallint DEFAULT 1,
  "Active" char(1) DEFAULT 'Y', "ValidFrom" timestamp, "U_CashAcct" varchar(15));
CREATE TABLE "OUDG" ("Code" varchar(20) PRIMARY KEY, "Name" varchar(50), "Warehouse" varchar(8), "CashAcct" varchar(15),
  "SalesEmpl" integer);
CREATE TABLE "CUFD" ("TableID" varchar(20), "FieldID" integer, "AliasID" varchar(50), "Descr" varchar(80),
  "TypeID" char(1) DEFAULT 'A', "EditSize" integer, PRIMARY KEY ("TableID", "FieldID"));
CREATE TABLE "UFD1" ("TableID" varchar(20), "FieldID" integer, "IndexID" integer, "FldValue" varchar(254), "Descr" varchar(254),
  PRIMARY KEY ("TableID", "FieldID", "IndexID"));
CREATE TABLE "OATC" ("AbsEntry" integer PRIMARY KEY);
CREATE TABLE "ATC1" ("AbsEntry" integer, "Line" integer, "srcPath" varchar(254), "trgtPath" varchar(254),
  "FileName" varchar(254), "FileExt" varchar(8), "Date" timestamp, "UsrID" integer, "Copied" char(1) DEFAULT 'N',
  "Override" char(1) DEFAULT 'N', "FreeText" varchar(254), PRIMARY KEY ("AbsEntry", "Line"));

-- ---------------------------------------------------------------- people
CREATE TABLE "OSLP" ("SlpCode" integer PRIMARY KEY, "SlpName" varchar(155), "Memo" varchar(50), "Commission" numeric(19,6) DEFAULT 0,
  "GroupCode" integer DEFAULT 0, "Locked" char(1) DEFAULT 'N', "Active" char(1) DEFAULT 'Y', "EmpID" integer,
  "Telephone" varchar(20), "Mobil" varchar(50), "Fax" varchar(20), "Email" varchar(100));
CREATE TABLE "OHEM" ("empID" integer PRIMARY KEY, "lastName" varchar(50), "firstName" varchar(50), "middleName" varchar(50),
  "sex" char(1), "jobTitle" varchar(20), "type" integer, "dept" smallint, "branch" smallint, "position" integer,
  "officeTel" varchar(20), "mobile" varchar(50), "pager" varchar(20), "homeTel" varchar(20), "fax" varchar(20),
  "email" varchar(100), "startDate" timestamp, "userId" integer, "salesPrson" integer, "Active" char(1) DEFAULT 'Y',
  "BPLink" varchar(15), "Code" varchar(8));
CREATE TABLE "OUSR" ("USERID" integer PRIMARY KEY, "USER_CODE" varchar(25) UNIQUE, "U_NAME" varchar(155), "SUPERUSER" char(1) DEFAULT 'N',
  "E_Mail" varchar(100), "PortNum" varchar(50), "Fax" varchar(20), "Department" smallint, "Branch" smallint,
  "Locked" char(1) DEFAULT 'N', "Groups" integer, "DfltsGroup" varchar(20), "INTERNAL_K" integer, "UserSign" integer,
  "U_Invent" varchar(10), "U_DeviceId" varchar(254), "U_ShowModulePermission" varchar(10), "U_HaveSettlementByDate" varchar(10),
  "U_ShowCust" varchar(10), "U_ShowProd" varchar(10), "U_ShowCat" varchar(10), "U_ShowSO" varchar(10), "U_ShowDO" varchar(10),
  "U_ShowInv" varchar(10), "U_ShowSR" varchar(10), "U_ShowReturn" varchar(10), "U_ShowOutAmt" varchar(10),
  "U_ShowPaidL" varchar(10), "U_ShowLogo" varchar(10), "U_ShowLocPer" varchar(10), "U_ShowQRCode" varchar(10),
  "U_ShowSign" varchar(10), "U_ShowUomFlg" varchar(10), "U_ShowUserN" varchar(10), "U_ShowDisAmt" varchar(10),
  "U_DisAmtValF" numeric(19,6), "U_DisAmtValT" numeric(19,6), "U_EditBillDiscount" varchar(10), "U_EditSO" varchar(10),
  "U_HaveEditPrice" varchar(10));

-- ---------------------------------------------------------------- business partners
CREATE TABLE "OCRG" ("GroupCode" smallint PRIMARY KEY, "GroupName" varchar(100), "GroupType" char(1) DEFAULT 'C',
  "Locked" char(1) DEFAULT 'N', "PriceList" smallint);
CREATE TABLE "OPLN" ("ListNum" smallint PRIMARY KEY, "ListName" varchar(32), "BASE_NUM" smallint, "Factor" numeric(19,6) DEFAULT 1,
  "RoundSys" smallint DEFAULT 0, "IsGrossPrc" char(1) DEFAULT 'N', "PrimCurr" varchar(3), "ValidFor" char(1) DEFAULT 'Y',
  "Locked" char(1) DEFAULT 'N');
CREATE TABLE "OCRD" ("CardCode" varchar(15) PRIMARY KEY, "CardName" varchar(100), "CardType" char(1) DEFAULT 'C',
  "GroupCode" smallint, "CmpPrivate" char(1) DEFAULT 'C', "Address" varchar(254), "ZipCode" varchar(20), "MailAddres" varchar(254),
  "MailZipCod" varchar(20), "Phone1" varchar(20), "Phone2" varchar(20), "Fax" varchar(20), "CntctPrsn" varchar(90),
  "Notes" varchar(100), "Balance" numeric(19,6) DEFAULT 0, "ChecksBal" numeric(19,6) DEFAULT 0, "DNotesBal" numeric(19,6) DEFAULT 0,
  "OrdersBal" numeric(19,6) DEFAULT 0, "GroupNum" smallint, "CreditLine" numeric(19,6) DEFAULT 0, "DebtLine" numeric(19,6) DEFAULT 0,
  "Discount" numeric(19,6) DEFAULT 0, "VatStatus" char(1) DEFAULT 'Y', "LicTradNum" varchar(32), "ListNum" smallint,
  "Currency" varchar(3), "Cellular" varchar(50), "City" varchar(100), "County" varchar(100), "Country" varchar(3),
  "E_Mail" varchar(100), "ShipType" smallint, "Password" varchar(32), "SlpCode" integer DEFAULT -1, "DflAccount" varchar(50),
  "DflBranch" varchar(50), "BankCode" varchar(30), "ECVatGroup" varchar(8), "VatGroup" varchar(8), "DebPayAcct" varchar(15),
  "validFor" char(1) DEFAULT 'Y', "frozenFor" char(1) DEFAULT 'N', "BillToDef" varchar(50), "ShipToDef" varchar(50),
  "AtcEntry" integer, "CreateDate" timestamp, "UpdateDate" timestamp, "UserSign" integer, "TaxIdNum2" varchar(32),
  "TaxIdNum3" varchar(32), "U_ExpCode" varchar(15), "U_AllowFOC" varchar(10), "U_CC_Email" varchar(254),
  "U_To_Email" varchar(254), "U_ShowShippingAddress" varchar(10), "U_Outlet" varchar(50), "U_Bank" varchar(30), "U_NonInv" varchar(10));
CREATE TABLE "CRD1" ("Address" varchar(50), "CardCode" varchar(15), "Street" varchar(100), "Block" varchar(100),
  "ZipCode" varchar(20), "City" varchar(100), "County" varchar(100), "Country" varchar(3), "State" varchar(3),
  "UserSign" integer, "LineNum" integer, "TaxCode" varchar(8), "Building" varchar(100), "AdresType" char(1) DEFAULT 'B',
  "Address2" varchar(50), "Address3" varchar(50), "StreetNo" varchar(100), "GlblLocNum" varchar(50),
  PRIMARY KEY ("Address", "CardCode", "AdresType"));
CREATE TABLE "OCPR" ("CntctCode" integer PRIMARY KEY, "CardCode" varchar(15), "Name" varchar(50), "Position" varchar(90),
  "Address" varchar(100), "Tel1" varchar(20), "Tel2" varchar(20), "Cellolar" varchar(50), "Fax" varchar(20),
  "E_MailL" varchar(100), "FirstName" varchar(50), "LastName" varchar(50), "Active" char(1) DEFAULT 'Y');
CREATE TABLE "ODSC" ("AbsEntry" integer PRIMARY KEY, "BankCode" varchar(30) UNIQUE, "BankName" varchar(250), "CountryCod" varchar(3),
  "SwiftNum" varchar(50), "Locked" char(1) DEFAULT 'N', "UserSign" integer);
CREATE TABLE "DSC1" ("AbsEntry" integer PRIMARY KEY, "BankCode" varchar(30), "Account" varchar(50), "Branch" varchar(50),
  "Country" varchar(3), "GLAccount" varchar(15), "AcctName" varchar(250), "NextCheck" integer);

-- ---------------------------------------------------------------- items, units, prices, stock
CREATE TABLE "OITB" ("ItmsGrpCod" smallint PRIMARY KEY, "ItmsGrpNam" varchar(100), "Locked" char(1) DEFAULT 'N',
  "BalInvntAc" varchar(15), "SaleCostAc" varchar(15), "CreateDate" timestamp, "UpdateDate" timestamp);
CREATE TABLE "OUOM" ("UomEntry" integer PRIMARY KEY, "UomCode" varchar(20) UNIQUE, "UomName" varchar(100), "Locked" char(1) DEFAULT 'N');
CREATE TABLE "OUGP" ("UgpEntry" integer PRIMARY KEY, "UgpCode" varchar(20), "UgpName" varchar(100), "BaseUom" integer);
CREATE TABLE "UGP1" ("UgpEntry" integer, "UomEntry" integer, "AltQty" numeric(19,6), "BaseQty" numeric(19,6),
  "LineNum" integer, "WghtFactr" numeric(19,6) DEFAULT 0, "UdfFactor" numeric(19,6) DEFAULT -1, PRIMARY KEY ("UgpEntry", "UomEntry"));
CREATE TABLE "OITM" ("ItemCode" varchar(50) PRIMARY KEY, "ItemName" varchar(200), "FrgnName" varchar(200), "ItmsGrpCod" smallint,
  "CodeBars" varchar(254), "VATLiable" char(1) DEFAULT 'Y', "PrchseItem" char(1) DEFAULT 'Y', "SellItem" char(1) DEFAULT 'Y',
  "InvntItem" char(1) DEFAULT 'Y', "OnHand" numeric(19,6) DEFAULT 0, "IsCommited" numeric(19,6) DEFAULT 0,
  "OnOrder" numeric(19,6) DEFAULT 0, "CardCode" varchar(15), "SuppCatNum" varchar(50), "BuyUnitMsr" varchar(100),
  "NumInBuy" numeric(19,6) DEFAULT 1, "SalUnitMsr" varchar(100), "NumInSale" numeric(19,6) DEFAULT 1, "LastPurPrc" numeric(19,6),
  "AvgPrice" numeric(19,6) DEFAULT 0, "PicturName" varchar(200), "Location" smallint, "ValidComm" varchar(30),
  "VatGourpSa" varchar(8), "VatGourpPu" varchar(8), "ManBtchNum" char(1) DEFAULT 'N', "ManSerNum" char(1) DEFAULT 'N',
  "validFor" char(1) DEFAULT 'Y', "frozenFor" char(1) DEFAULT 'N', "InvntryUom" varchar(100), "UgpEntry" integer DEFAULT -1,
  "IUoMEntry" integer, "SUoMEntry" integer, "PUoMEntry" integer, "DfltWH" varchar(8), "ItemType" char(1) DEFAULT 'I',
  "UserSign" integer, "CreateDate" timestamp, "UpdateDate" timestamp, "U_MinimumSellingPrice" numeric(19,6));
CREATE TABLE "ITM1" ("ItemCode" varchar(50), "PriceList" smallint, "Price" numeric(19,6), "Currency" varchar(3),
  "Factor" numeric(19,6) DEFAULT 1, "BasePLNum" smallint, "UomEntry" integer, "Ovrwritten" char(1) DEFAULT 'N',
  PRIMARY KEY ("ItemCode", "PriceList"));
CREATE TABLE "ITM9" ("ItemCode" varchar(50), "PriceList" smallint, "UomEntry" integer, "Price" numeric(19,6), "Currency" varchar(3),
  "ReduceBy" numeric(19,6) DEFAULT 0, "AutoUpdt" char(1) DEFAULT 'N', PRIMARY KEY ("ItemCode", "PriceList", "UomEntry"));
CREATE TABLE "OWHS" ("WhsCode" varchar(8) PRIMARY KEY, "WhsName" varchar(100), "Street" varchar(100), "City" varchar(100),
  "Country" varchar(3), "Locked" char(1) DEFAULT 'N', "DropShip" char(1) DEFAULT 'N', "Inactive" char(1) DEFAULT 'N',
  "BinActivat" char(1) DEFAULT 'N', "DftBinAbs" integer, "BPLid" integer, "U_ShowList" varchar(10), "U_DmgAcct" varchar(15));
CREATE TABLE "OITW" ("ItemCode" varchar(50), "WhsCode" varchar(8), "OnHand" numeric(19,6) DEFAULT 0, "IsCommited" numeric(19,6) DEFAULT 0,
  "OnOrder" numeric(19,6) DEFAULT 0, "MinStock" numeric(19,6) DEFAULT 0, "MaxStock" numeric(19,6) DEFAULT 0,
  "AvgPrice" numeric(19,6) DEFAULT 0, "Locked" char(1) DEFAULT 'N', "StockValue" numeric(19,6) DEFAULT 0,
  PRIMARY KEY ("ItemCode", "WhsCode"));
CREATE TABLE "OBIN" ("AbsEntry" integer PRIMARY KEY, "WhsCode" varchar(8), "BinCode" varchar(228) UNIQUE, "SL1Code" varchar(50),
  "Disabled" char(1) DEFAULT 'N', "Descr" varchar(254), "SysBin" char(1) DEFAULT 'N');
CREATE TABLE "OIBQ" ("AbsEntry" integer PRIMARY KEY, "ItemCode" varchar(50), "BinAbs" integer, "OnHandQty" numeric(19,6) DEFAULT 0,
  "WhsCode" varchar(8));
CREATE TABLE "OBTN" ("AbsEntry" integer PRIMARY KEY, "ItemCode" varchar(50), "SysNumber" integer, "DistNumber" varchar(36),
  "MnfSerial" varchar(36), "LotNumber" varchar(36), "ExpDate" timestamp, "MnfDate" timestamp, "InDate" timestamp,
  "Status" char(1) DEFAULT '0', "ItemName" varchar(200), "CreateDate" timestamp);
CREATE TABLE "OBTQ" ("AbsEntry" integer PRIMARY KEY, "ItemCode" varchar(50), "SysNumber" integer, "WhsCode" varchar(8),
  "Quantity" numeric(19,6) DEFAULT 0, "CommitQty" numeric(19,6) DEFAULT 0, "CountQty" numeric(19,6) DEFAULT 0, "MdAbsEntry" integer);
CREATE TABLE "OSCN" ("ItemCode" varchar(50), "CardCode" varchar(15), "Substitute" varchar(50), "DisplayBP" char(1) DEFAULT 'N',
  PRIMARY KEY ("ItemCode", "CardCode"));
CREATE TABLE "OINM" ("TransNum" integer PRIMARY KEY, "TransType" integer, "CreatedBy" integer, "BASE_REF" varchar(11),
  "DocLineNum" integer, "DocDate" timestamp, "DocDueDate" timestamp, "CardCode" varchar(15), "CardName" varchar(100),
  "Ref1" varchar(11), "Ref2" varchar(11), "Comments" varchar(254), "JrnlMemo" varchar(50), "ItemCode" varchar(50),
  "Dscription" varchar(200), "InQty" numeric(19,6) DEFAULT 0, "OutQty" numeric(19,6) DEFAULT 0, "Price" numeric(19,6),
  "Currency" varchar(3), "Warehouse" varchar(8), "TransValue" numeric(19,6) DEFAULT 0, "CreateDate" timestamp, "UserSign" integer);

-- ---------------------------------------------------------------- marketing documents
-- Every SAP marketing document has the same header (O...) and line (...1) columns; ORDR/RDR1 stand for all.
DO $$
DECLARE
  hdr text := '"DocEntry" integer PRIMARY KEY, "DocNum" integer, "DocType" char(1) DEFAULT ''I'', "CANCELED" char(1) DEFAULT ''N'',
  "Handwrtten" char(1) DEFAULT ''N'', "Printed" char(1) DEFAULT ''N'', "DocStatus" char(1) DEFAULT ''O'', "InvntSttus" char(1) DEFAULT ''O'',
  "Transfered" char(1) DEFAULT ''N'', "ObjType" integer, "DocDate" timestamp, "DocDueDate" timestamp, "TaxDate" timestamp,
  "ReqDate" timestamp, "CancelDate" timestamp, "CardCode" varchar(15), "CardName" varchar(100), "Address" varchar(254),
  "Address2" varchar(254), "Address3" varchar(254), "ShipToCode" varchar(50), "PayToCode" varchar(50), "NumAtCard" varchar(100),
  "VatPercent" numeric(19,6) DEFAULT 0, "VatSum" numeric(19,6) DEFAULT 0, "VatSumFC" numeric(19,6) DEFAULT 0,
  "DiscPrcnt" numeric(19,6) DEFAULT 0, "DiscSum" numeric(19,6) DEFAULT 0, "DiscSumFC" numeric(19,6) DEFAULT 0,
  "DocCur" varchar(3), "DocRate" numeric(19,6) DEFAULT 1, "DocTotal" numeric(19,6) DEFAULT 0, "DocTotalFC" numeric(19,6) DEFAULT 0,
  "DocTotalSy" numeric(19,6) DEFAULT 0, "PaidToDate" numeric(19,6) DEFAULT 0, "PaidFC" numeric(19,6) DEFAULT 0,
  "GrosProfit" numeric(19,6) DEFAULT 0, "Ref1" varchar(11), "Ref2" varchar(11), "Comments" varchar(254), "JrnlMemo" varchar(50),
  "TransId" integer, "ReceiptNum" integer, "GroupNum" smallint, "DocTime" smallint, "SlpCode" integer DEFAULT -1,
  "TrnspCode" smallint, "Confirmed" char(1) DEFAULT ''Y'', "Series" integer, "CntctCode" integer, "OwnerCode" integer,
  "AtcEntry" integer, "ISINS" char(1) DEFAULT ''N'', "PeyMethod" varchar(15), "Filler" varchar(8), "ToWhsCode" varchar(8),
  "BPLId" integer, "Project" varchar(20), "Footer" text, "Header" text, "DocSubType" varchar(2) DEFAULT ''--'',
  "Indicator" varchar(2), "LicTradNum" varchar(32), "UserSign" integer, "UserSign2" integer, "CreateDate" timestamp,
  "UpdateDate" timestamp, "U_DateTime" varchar(50), "U_Latitude" varchar(50), "U_Longitude" varchar(50),
  "U_CurrentAddress" varchar(254), "U_CreatedBy" varchar(50), "U_CreatedBy_MobileUser" varchar(50), "U_Signature" text,
  "U_Remark" varchar(254), "U_Reason" varchar(254), "U_OrderStatus" varchar(10), "U_PackStatus" varchar(10),
  "U_Driver" varchar(100), "U_Del_Contact" varchar(100), "U_ShipTo" varchar(254), "U_Priority" varchar(20),
  "U_DeliveryStatus" varchar(20), "U_IsTrackingScanned" varchar(10), "U_TrackingNum" varchar(100), "U_InvType" varchar(20),
  "U_InvNo" varchar(50), "U_InvDocE" varchar(20), "U_OldInvDate" timestamp, "U_OutletCode" varchar(50),
  "U_MailStatus" varchar(254), "U_EmailDateTime" varchar(50), "U_GIssueNo" varchar(20)';
  lin text := '"DocEntry" integer, "LineNum" integer, "TargetType" integer DEFAULT -1, "TrgetEntry" integer, "BaseRef" varchar(16),
  "BaseType" integer DEFAULT -1, "BaseEntry" integer, "BaseLine" integer, "LineStatus" char(1) DEFAULT ''O'',
  "ItemCode" varchar(50), "Dscription" varchar(200), "Quantity" numeric(19,6) DEFAULT 0, "ShipDate" timestamp,
  "OpenQty" numeric(19,6) DEFAULT 0, "Price" numeric(19,6) DEFAULT 0, "Currency" varchar(3), "Rate" numeric(19,6) DEFAULT 0,
  "DiscPrcnt" numeric(19,6) DEFAULT 0, "LineTotal" numeric(19,6) DEFAULT 0, "TotalFrgn" numeric(19,6) DEFAULT 0,
  "OpenSum" numeric(19,6) DEFAULT 0, "PriceBefDi" numeric(19,6) DEFAULT 0, "DocDate" timestamp, "WhsCode" varchar(8),
  "FromWhsCod" varchar(8), "SlpCode" integer DEFAULT -1, "AcctCode" varchar(15), "TaxStatus" char(1) DEFAULT ''Y'',
  "VatPrcnt" numeric(19,6) DEFAULT 0, "VatGroup" varchar(8), "TaxCode" varchar(8), "PriceAfVAT" numeric(19,6) DEFAULT 0,
  "VatSum" numeric(19,6) DEFAULT 0, "GTotal" numeric(19,6) DEFAULT 0, "GrossBuyPr" numeric(19,6) DEFAULT 0,
  "StockPrice" numeric(19,6) DEFAULT 0, "ObjType" integer, "unitMsr" varchar(100), "NumPerMsr" numeric(19,6) DEFAULT 1,
  "UomCode" varchar(20), "UomEntry" integer, "InvQty" numeric(19,6) DEFAULT 0, "OpenInvQty" numeric(19,6) DEFAULT 0,
  "OcrCode" varchar(8), "Project" varchar(20), "FreeTxt" varchar(100), "BinAbs" integer, "U_FocQty" numeric(19,6),
  "U_FocItem" varchar(10), "U_ReturnQty" numeric(19,6), "U_ExcQty" numeric(19,6), "U_Price" numeric(19,6),
  "U_InvNo" varchar(50), "U_InvDocE" varchar(20), "U_InvLineNum" varchar(20), "U_UOM" varchar(20), "U_PackStatus" varchar(10),
  PRIMARY KEY ("DocEntry", "LineNum")';
  d text[];
BEGIN
  FOREACH d SLICE 1 IN ARRAY ARRAY[['OQUT','QUT1'],['ORDR','RDR1'],['ODLN','DLN1'],['ORDN','RDN1'],['OINV','INV1'],
      ['ORIN','RIN1'],['OPOR','POR1'],['OPDN','PDN1'],['OPCH','PCH1'],['ORPC','RPC1'],['ODRF','DRF1'],['OWTR','WTR1'],
      ['OWTQ','WTQ1'],['OIGE','IGE1'],['OIGN','IGN1']] LOOP
    EXECUTE format('CREATE TABLE %I (%s)', d[1], hdr);
    EXECUTE format('CREATE TABLE %I (%s)', d[2], lin);
  END LOOP;
END $$;
-- the invoice's tax extension (ship-to / bill-to address parts)
CREATE TABLE "INV12" ("DocEntry" integer PRIMARY KEY, "StreetS" varchar(100), "StreetNoS" varchar(100), "BlockS" varchar(100),
  "BuildingS" varchar(100), "CityS" varchar(100), "ZipCodeS" varchar(20), "CountyS" varchar(100), "StateS" varchar(3),
  "CountryS" varchar(3), "Address2S" varchar(50), "Address3S" varchar(50), "GlbLocNumS" varchar(50), "StreetB" varchar(100),
  "CityB" varchar(100), "ZipCodeB" varchar(20), "CountryB" varchar(3), "ObjectType" integer DEFAULT 13);

-- ---------------------------------------------------------------- payments, journal, pick lists
DO $$
DECLARE
  hdr text := '"DocEntry" integer PRIMARY KEY, "DocNum" integer, "DocType" char(1) DEFAULT ''C'', "Canceled" char(1) DEFAULT ''N'',
  "Handwrtten" char(1) DEFAULT ''N'', "Printed" char(1) DEFAULT ''N'', "Status" char(1) DEFAULT ''O'', "ObjType" integer,
  "DocDate" timestamp, "DocDueDate" timestamp, "TaxDate" timestamp, "CardCode" varchar(15), "CardName" varchar(100),
  "Address" varchar(254), "CashAcct" varchar(15), "CashSum" numeric(19,6) DEFAULT 0, "CashSumFC" numeric(19,6) DEFAULT 0,
  "CreditSum" numeric(19,6) DEFAULT 0, "CredSumFC" numeric(19,6) DEFAULT 0, "CheckAcct" varchar(15),
  "CheckSum" numeric(19,6) DEFAULT 0, "CheckSumFC" numeric(19,6) DEFAULT 0, "TrsfrAcct" varchar(15),
  "TrsfrSum" numeric(19,6) DEFAULT 0, "TrsfrSumFC" numeric(19,6) DEFAULT 0, "TrsfrDate" timestamp, "TrsfrRef" varchar(27),
  "PayNoDoc" char(1) DEFAULT ''N'', "NoDocSum" numeric(19,6) DEFAULT 0, "NoDocSumFC" numeric(19,6) DEFAULT 0,
  "DocCurr" varchar(3), "DocRate" numeric(19,6) DEFAULT 1, "DocTotal" numeric(19,6) DEFAULT 0, "DocTotalFC" numeric(19,6) DEFAULT 0,
  "VatSum" numeric(19,6) DEFAULT 0, "VatSumFC" numeric(19,6) DEFAULT 0, "BankCode" varchar(30), "BankAcct" varchar(50),
  "Ref1" varchar(11), "Ref2" varchar(11), "CounterRef" varchar(27), "Comments" varchar(254), "JrnlMemo" varchar(50),
  "TransId" integer, "Series" integer, "CntctCode" integer, "AtcEntry" integer, "BPLId" integer, "UserSign" integer,
  "CreateDate" timestamp, "UpdateDate" timestamp, "U_Employee" varchar(50), "U_PayMode" varchar(30),
  "U_PaymentType" varchar(30), "U_CardCode" varchar(15), "U_OutletCode" varchar(50), "U_VendorName" varchar(100)';
  d text[];
BEGIN
  -- d[6]: the table's own user fields (the incoming payment's visit stamp and place)
  FOREACH d SLICE 1 IN ARRAY ARRAY[['ORCT','RCT1','RCT2','RCT3','RCT4', ', "U_DateTime" varchar(50), "U_Latitude" varchar(50),
      "U_Longitude" varchar(50), "U_CurrentAddress" varchar(254)'],['OVPM','VPM1','VPM2','VPM3','VPM4','']] LOOP
    EXECUTE format('CREATE TABLE %I (%s%s)', d[1], hdr, d[6]);
    -- cheques
    EXECUTE format('CREATE TABLE %I ("DocNum" integer, "LineID" integer, "DueDate" timestamp, "CheckNum" integer,
      "BankCode" varchar(30), "Branch" varchar(50), "AcctNum" varchar(50), "CheckSum" numeric(19,6) DEFAULT 0, "Currency" varchar(3),
      "CountryCod" varchar(3), "CheckAct" varchar(15), "Trnsfrable" char(1) DEFAULT ''N'', PRIMARY KEY ("DocNum", "LineID"))', d[2]);
    -- documents paid
    EXECUTE format('CREATE TABLE %I ("DocNum" integer, "InvoiceId" integer, "DocEntry" integer, "SumApplied" numeric(19,6) DEFAULT 0,
      "AppliedFC" numeric(19,6) DEFAULT 0, "DcntSum" numeric(19,6) DEFAULT 0, "DcntSumFC" numeric(19,6) DEFAULT 0, "InvType" integer,
      "DocTransId" integer, "DocLine" integer, "InstId" integer DEFAULT 1, "OcrCode" varchar(8), "ObjType" integer,
      PRIMARY KEY ("DocNum", "InvoiceId"))', d[3]);
    -- credit cards
    EXECUTE format('CREATE TABLE %I ("DocNum" integer, "LineID" integer, "CreditCard" smallint, "CreditAcct" varchar(15),
      "CrCardNum" varchar(64), "CardValid" timestamp, "VoucherNum" varchar(20), "CreditSum" numeric(19,6) DEFAULT 0,
      PRIMARY KEY ("DocNum", "LineID"))', d[4]);
    -- accounts
    EXECUTE format('CREATE TABLE %I ("DocNum" integer, "LineId" integer, "AcctCode" varchar(15), "AcctName" varchar(100),
      "SumApplied" numeric(19,6) DEFAULT 0, "AppliedFC" numeric(19,6) DEFAULT 0, "Descrip" varchar(254), "VatGroup" varchar(8),
      "OcrCode" varchar(8), "Project" varchar(20), PRIMARY KEY ("DocNum", "LineId"))', d[5]);
  END LOOP;
END $$;
CREATE TABLE "OJDT" ("TransId" integer PRIMARY KEY, "Number" integer, "BatchNum" integer, "TransType" varchar(20),
  "BaseRef" varchar(11), "RefDate" timestamp, "DueDate" timestamp, "TaxDate" timestamp, "Memo" varchar(50), "Ref1" varchar(100),
  "Ref2" varchar(100), "Ref3" varchar(27), "LocTotal" numeric(19,6) DEFAULT 0, "Series" integer, "UserSign" integer,
  "CreateDate" timestamp, "ObjType" integer DEFAULT 30);
CREATE TABLE "JDT1" ("TransId" integer, "Line_ID" integer, "Account" varchar(15), "Debit" numeric(19,6) DEFAULT 0,
  "Credit" numeric(19,6) DEFAULT 0, "FCDebit" numeric(19,6) DEFAULT 0, "FCCredit" numeric(19,6) DEFAULT 0, "FCCurrency" varchar(3),
  "ShortName" varchar(15), "ContraAct" varchar(15), "LineMemo" varchar(50), "RefDate" timestamp, "DueDate" timestamp,
  "TaxDate" timestamp, "Ref1" varchar(100), "Ref2" varchar(100), "TransType" varchar(20), "BaseRef" varchar(11),
  "ProfitCode" varchar(8), "OcrCode2" varchar(8), "Project" varchar(20), PRIMARY KEY ("TransId", "Line_ID"));
CREATE TABLE "OPKL" ("AbsEntry" integer PRIMARY KEY, "Name" varchar(155), "OwnerCode" integer, "OwnerName" varchar(155),
  "PickDate" timestamp, "Remarks" varchar(254), "Status" char(1) DEFAULT 'N', "ObjType" integer DEFAULT 156,
  "UserSign" integer, "CreateDate" timestamp, "UpdateDate" timestamp);
CREATE TABLE "PKL1" ("AbsEntry" integer, "PickEntry" integer, "OrderEntry" integer, "OrderLine" integer,
  "PickQtty" numeric(19,6) DEFAULT 0, "PickStatus" char(1) DEFAULT 'N', "RelQtty" numeric(19,6) DEFAULT 0,
  "PrevReleas" numeric(19,6) DEFAULT 0, "BaseObject" integer DEFAULT 17, PRIMARY KEY ("AbsEntry", "PickEntry"));

-- ---------------------------------------------------------------- user tables (user-defined tables and objects)
CREATE TABLE "@LOCBASEDLOGIN" ("Code" varchar(50) PRIMARY KEY, "Name" varchar(100), "U_UserName" varchar(50),
  "U_Password" varchar(50), "U_CompName" varchar(100), "U_CUsername" varchar(50), "U_CPassword" varchar(50),
  "U_CCCode" varchar(50), "U_CCName" varchar(100), "U_App" varchar(50), "U_Location" varchar(100));
CREATE TABLE "@GRPAUTH1" ("Code" varchar(50), "LineId" integer, "U_CardGrp" smallint, PRIMARY KEY ("Code", "LineId"));
CREATE TABLE "@SALESPERSONLIST" ("Code" varchar(50) PRIMARY KEY, "Name" varchar(100), "U_User" varchar(50), "U_SalPer" varchar(100),
  "U_SCDate" timestamp, "U_DDate" timestamp, "U_Van" varchar(50), "U_CustCode" varchar(15), "U_CustName" varchar(100),
  "U_Status" varchar(20), "U_Remark" varchar(254));
CREATE TABLE "@SALPERPRODUCTLIST" ("Code" varchar(50) PRIMARY KEY, "Name" varchar(100), "U_SCDate" timestamp, "U_CustCode" varchar(15),
  "U_CustName" varchar(100), "U_Product" varchar(50), "U_ProdNme" varchar(200), "U_Qty" numeric(19,6), "U_Price" numeric(19,6),
  "U_SOCrate" varchar(10));
CREATE TABLE "@PAYMENTTYPE" ("Code" varchar(50) PRIMARY KEY, "Name" varchar(100), "U_Bank" varchar(30), "U_INorOUT" varchar(10));
CREATE TABLE "@EXPENSES" ("Code" varchar(50) PRIMARY KEY, "Name" varchar(100), "U_DebitAccount" varchar(15), "U_CreditAccount" varchar(15));
CREATE TABLE "@DENOMINATION" ("Code" varchar(50) PRIMARY KEY, "Name" varchar(100));
-- document-type user objects (GeneralService "OSET", "OSCU", "SCPATY") with their child tables
DO $$
DECLARE
  hdr text := '"DocEntry" integer PRIMARY KEY, "DocNum" integer, "Period" integer, "Instance" smallint DEFAULT 0, "Series" integer,
  "Handwrtten" char(1) DEFAULT ''N'', "Canceled" char(1) DEFAULT ''N'', "Object" varchar(20), "LogInst" integer,
  "UserSign" integer, "Transfered" char(1) DEFAULT ''N'', "Status" char(1) DEFAULT ''O'', "CreateDate" timestamp,
  "CreateTime" smallint, "UpdateDate" timestamp, "UpdateTime" smallint, "DataSource" char(1) DEFAULT ''I'', "Creator" varchar(155),
  "Remark" text';
  lin text := '"DocEntry" integer, "LineId" integer, "VisOrder" integer, "Object" varchar(20), "LogInst" integer';
BEGIN
  EXECUTE format('CREATE TABLE "@OSET" (%s, "U_User" varchar(50), "U_DocDate" timestamp, "U_TotCash" numeric(19,6),
    "U_LocCode" varchar(50), "U_TotalExp" numeric(19,6), "U_JENo" varchar(20))', hdr);
  EXECUTE format('CREATE TABLE "@SET1" (%s, "U_Currency" varchar(20), "U_Count" numeric(19,6), "U_Total" numeric(19,6),
    PRIMARY KEY ("DocEntry", "LineId"))', lin);
  EXECUTE format('CREATE TABLE "@SET2" (%s, "U_GroupNo" varchar(50), "U_GroupNme" varchar(100), "U_Amount" numeric(19,6),
    PRIMARY KEY ("DocEntry", "LineId"))', lin);
  EXECUTE format('CREATE TABLE "@OSCU" (%s, "U_VanCode" varchar(50), "U_DocDate" timestamp)', hdr);
  EXECUTE format('CREATE TABLE "@SCU1" (%s, "U_CardCode" varchar(100), "U_CardName" varchar(100), "U_Status" varchar(20), "U_Area" varchar(100),
    "U_Mon" varchar(10), "U_Tue" varchar(10), "U_Wed" varchar(10), "U_Thu" varchar(10), "U_Fri" varchar(10), "U_Sat" varchar(10),
    "U_Sun" varchar(10), PRIMARY KEY ("DocEntry", "LineId"))', lin);
  EXECUTE format('CREATE TABLE "@SCPATY" (%s, "U_SalPer" varchar(100), "U_CDate" timestamp, "U_DevDte" timestamp,
    "U_Van" varchar(50), "U_CustCode" varchar(15), "U_CustName" varchar(100), "U_Status" varchar(20), "U_Remark" varchar(254),
    "U_User" varchar(50))', hdr);
  EXECUTE format('CREATE TABLE "@SCACTIVITY1" (%s, "U_Product" varchar(50), "U_ProdNme" varchar(200), "U_Qty" numeric(19,6),
    "U_Price" numeric(19,6), "U_UOM" varchar(20), "U_SOCrate" varchar(10), PRIMARY KEY ("DocEntry", "LineId"))', lin);
END $$;
-- the app's push notification inbox (a plain table, lower-case as the code names it)
CREATE TABLE "notifications" ("id" integer PRIMARY KEY, "created_at" timestamp, "doc_type" varchar(30), "doc_entry" integer,
  "user_id" integer, "title" varchar(254), "message" varchar(1000), "id_doc" varchar(50), "is_read" integer DEFAULT 0,
  "updated_at" timestamp, "BPCode" varchar(15), "NotifSent" integer DEFAULT 0);
