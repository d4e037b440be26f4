-- Stand-in for SAP HANA: the columns that the DI API stand-in (stubs/SAPbobsCOM) writes and schema.sql lacks.
-- Loaded by start.sh after schema.sql, before views.sql.
DO $$
DECLARE
  t text;
BEGIN
  -- document lines: the COGS distribution rule (Lines.COGSCostingCode)
  FOREACH t IN ARRAY ARRAY['QUT1','RDR1','DLN1','RDN1','INV1','RIN1','POR1','PDN1','PCH1','RPC1','DRF1','WTR1','WTQ1','IGE1','IGN1'] LOOP
    EXECUTE format('ALTER TABLE %I ADD COLUMN IF NOT EXISTS "CogsOcrCod" varchar(8)', t);
  END LOOP;
  -- payments to accounts: the gross amount and the user field the code sets there
  FOREACH t IN ARRAY ARRAY['RCT4','VPM4'] LOOP
    EXECUTE format('ALTER TABLE %I ADD COLUMN IF NOT EXISTS "GrossAmnt" numeric(19,6) DEFAULT 0', t);
    EXECUTE format('ALTER TABLE %I ADD COLUMN IF NOT EXISTS "U_VendorName" varchar(100)', t);
  END LOOP;
END $$;
-- business partners: the numbering series, foreign name and the bill-to / ship-to block and building
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "Series" integer;
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "CardFName" varchar(100);
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "Block" varchar(100);
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "Building" varchar(100);
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "MailBuildi" varchar(100);
