-- Stand-in for HANA's reading of unquoted names: HANA upper-cases them (FROM OINV, T0.CANCELED), PostgreSQL
-- lower-cases them. Loaded after functions.sql, schema.sql and schema_di.sql, so it covers all their tables:
-- 1. each all-upper-case column ("CANCELED", "USER_CODE", ...) gets a lower-case twin (canceled, user_code) in
--    its table, kept equal by a trigger (whichever of the two a statement writes wins), so that T0.CANCELED
--    works also where the table is named quoted (FROM "ORDR" T0 ... WHERE T0.CANCELED = 'N');
-- 2. each upper-case table gets a lower-case view ("oinv" over "OINV") with all its columns under their own
--    names; a simple view, so it can be written through as well.
CREATE OR REPLACE FUNCTION hana_twin_columns() RETURNS trigger LANGUAGE plpgsql AS $$
DECLARE
  n jsonb := to_jsonb(NEW);
  o jsonb := CASE WHEN TG_OP = 'UPDATE' THEN to_jsonb(OLD) END;
  c text;
  s jsonb := '{}';
BEGIN
  FOREACH c IN ARRAY TG_ARGV LOOP
    IF (TG_OP = 'INSERT' AND jsonb_typeof(n -> lower(c)) <> 'null')
       OR (TG_OP = 'UPDATE' AND n -> lower(c) IS DISTINCT FROM o -> lower(c) AND n -> c IS NOT DISTINCT FROM o -> c) THEN
      s := s || jsonb_build_object(c, n -> lower(c));
    ELSE
      s := s || jsonb_build_object(lower(c), n -> c);
    END IF;
  END LOOP;
  RETURN jsonb_populate_record(NEW, s);
END $$;

DO $$
DECLARE
  t record;
  a record;
  twins text[];
BEGIN
  FOR t IN SELECT c.oid, c.relname FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
           WHERE n.nspname = 'public' AND c.relkind = 'r' AND c.relname <> lower(c.relname) ORDER BY 2 LOOP
    twins := '{}';
    FOR a IN SELECT attname, format_type(atttypid, atttypmod) AS typ FROM pg_attribute
             WHERE attrelid = t.oid AND attnum > 0 AND NOT attisdropped
               AND attname = upper(attname) AND attname <> lower(attname)
               AND NOT EXISTS (SELECT 1 FROM pg_attribute b WHERE b.attrelid = t.oid AND b.attname = lower(pg_attribute.attname))
             ORDER BY attnum LOOP
      EXECUTE format('ALTER TABLE %I ADD COLUMN %I %s', t.relname, lower(a.attname), a.typ);
      EXECUTE format('UPDATE %I SET %I = %I', t.relname, lower(a.attname), a.attname);
      twins := twins || a.attname::text;
    END LOOP;
    IF cardinality(twins) > 0 THEN
      EXECUTE format('CREATE TRIGGER hana_twin_columns BEFORE INSERT OR UPDATE ON %I FOR EACH ROW EXECUTE FUNCTION hana_twin_columns(%s)',
                     t.relname, (SELECT string_agg(quote_literal(x), ', ') FROM unnest(twins) x));
    END IF;
    IF t.relname ~ '^[A-Z][A-Z0-9_]*$' THEN
      EXECUTE format('CREATE OR REPLACE VIEW %I AS SELECT %s FROM %I', lower(t.relname),
                     (SELECT string_agg(format('%I', attname), ', ' ORDER BY attnum) FROM pg_attribute
                       WHERE attrelid = t.oid AND attnum > 0 AND NOT attisdropped), t.relname);
    END IF;
  END LOOP;
END $$;
