-- Stand-in for SAP HANA's built-in SQL functions that PostgreSQL lacks, as the code's queries call them,
-- and HANA's one-row table DUMMY. Loaded first by start.sh into the fresh database (before schema.sql).
-- Signatures are concrete (no polymorphic ones beside them) so that PostgreSQL's overload resolution
-- picks one for every argument pair the queries pass, including untyped literals ('' and 0).

-- IFNULL(a, b): the first argument unless it is NULL.
CREATE OR REPLACE FUNCTION ifnull(text, text) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';
CREATE OR REPLACE FUNCTION ifnull(integer, integer) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';
CREATE OR REPLACE FUNCTION ifnull(bigint, bigint) RETURNS bigint LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';
CREATE OR REPLACE FUNCTION ifnull(numeric, numeric) RETURNS numeric LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';
CREATE OR REPLACE FUNCTION ifnull(date, date) RETURNS date LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';
CREATE OR REPLACE FUNCTION ifnull(timestamp, timestamp) RETURNS timestamp LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';
-- mixed pairs, as strings: IFNULL(CAST(x AS NVARCHAR), 0); IFNULL(datetime, '') (HANA's empty date)
CREATE OR REPLACE FUNCTION ifnull(text, numeric) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2::text)';
CREATE OR REPLACE FUNCTION ifnull(timestamp, text) RETURNS text LANGUAGE sql STABLE AS 'SELECT COALESCE($1::text, $2)';

-- TO_VARCHAR(x): x as a string; TO_VARCHAR(datetime, format): formats as HANA does
-- (the formats used, 'DD/MM/YYYY', 'DD-MM-YYYY', 'YYYYMMDD', 'YYYY-MM-DD', read the same in to_char);
-- a string literal as first argument is read as a date, as HANA does.
CREATE OR REPLACE FUNCTION to_varchar(anyelement) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT $1::text';
CREATE OR REPLACE FUNCTION to_varchar(timestamp, text) RETURNS text LANGUAGE sql STABLE AS 'SELECT to_char($1, $2)';

-- TO_DATE(datetime or 'YYYY-MM-DD' / 'YYYYMMDD'): the date part (TO_DATE(string, format) is PostgreSQL's own).
CREATE OR REPLACE FUNCTION to_date(timestamp) RETURNS date LANGUAGE sql IMMUTABLE AS 'SELECT $1::date';

-- number LIKE pattern: HANA compares the number as a string (T0."GroupCode" LIKE '%').
CREATE OR REPLACE FUNCTION hana_number_like(numeric, text) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1::text LIKE $2';
CREATE OPERATOR ~~ (LEFTARG = numeric, RIGHTARG = text, FUNCTION = hana_number_like);
-- string + number: HANA converts the string to a number for the arithmetic (IFNULL(MAX("U_InvNo"), 1000) + 1).
CREATE OR REPLACE FUNCTION hana_text_plus(text, integer) RETURNS numeric LANGUAGE sql IMMUTABLE AS 'SELECT $1::numeric + $2';
CREATE OPERATOR + (LEFTARG = text, RIGHTARG = integer, FUNCTION = hana_text_plus);

-- DUMMY: HANA's one-row table, with a lower-case view so that unquoted "FROM DUMMY" resolves.
CREATE TABLE "DUMMY" ("DUMMY" varchar(1) NOT NULL DEFAULT 'X');
INSERT INTO "DUMMY" VALUES ('X');
CREATE VIEW dummy AS SELECT * FROM "DUMMY";
