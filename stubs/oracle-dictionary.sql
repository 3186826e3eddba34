-- Stand-in for Oracle's data dictionary: run in the PostgreSQL database that plays the Oracle
-- server for the Oracle.DataAccess stand-in (stubs/Oracle.DataAccess, database nyxorcl), on every
-- start (.ci/services). It makes the dictionary views that the program's Oracle SQL reads, computed
-- from PostgreSQL's own catalog and settings, under Oracle's column names. The views live in schema
-- sys, which the database searches after public, so they are not listed among the user's objects.
-- Oracle names objects in upper case: the views show upper(name), and an unquoted upper-case name
-- in a query folds back to PostgreSQL's lower case. user_* covers the current schema (public).
SET client_min_messages = warning;
CREATE SCHEMA IF NOT EXISTS sys;
DO $$BEGIN EXECUTE format('ALTER DATABASE %I SET search_path = "$user", public, sys', current_database()); END$$;

CREATE OR REPLACE VIEW sys.v$parameter AS
SELECT name, setting AS value, CASE WHEN source = 'default' THEN 'TRUE' ELSE 'FALSE' END AS isdefault,
  short_desc AS description
FROM pg_settings;

CREATE OR REPLACE VIEW sys.all_tables AS
SELECT upper(n.nspname) AS owner, upper(c.relname) AS table_name
FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
WHERE c.relkind IN ('r', 'p') AND n.nspname NOT IN ('pg_catalog', 'information_schema');

CREATE OR REPLACE VIEW sys.user_tables AS
SELECT table_name FROM sys.all_tables WHERE owner = upper(current_schema());

CREATE OR REPLACE VIEW sys.all_tab_columns AS
SELECT upper(n.nspname) AS owner, upper(c.relname) AS table_name, upper(a.attname) AS column_name,
  upper(format_type(a.atttypid, NULL)) AS data_type,
  coalesce(information_schema._pg_char_max_length(a.atttypid, a.atttypmod), nullif(t.typlen, -1)) AS data_length,
  information_schema._pg_numeric_precision(a.atttypid, a.atttypmod) AS data_precision,
  information_schema._pg_numeric_scale(a.atttypid, a.atttypmod) AS data_scale,
  CASE WHEN a.attnotnull THEN 'N' ELSE 'Y' END AS nullable, a.attnum AS column_id
FROM pg_attribute a JOIN pg_class c ON c.oid = a.attrelid JOIN pg_namespace n ON n.oid = c.relnamespace
  JOIN pg_type t ON t.oid = a.atttypid
WHERE a.attnum > 0 AND NOT a.attisdropped AND c.relkind IN ('r', 'p', 'v', 'm', 'f')
  AND n.nspname NOT IN ('pg_catalog', 'information_schema');

CREATE OR REPLACE VIEW sys.user_tab_columns AS
SELECT table_name, column_name, data_type, data_length, data_precision, data_scale, nullable, column_id
FROM sys.all_tab_columns WHERE owner = upper(current_schema());

CREATE OR REPLACE VIEW sys.all_views AS
SELECT upper(n.nspname) AS owner, upper(c.relname) AS view_name,
  length(pg_get_viewdef(c.oid)) AS text_length, pg_get_viewdef(c.oid) AS text
FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
WHERE c.relkind = 'v' AND n.nspname NOT IN ('pg_catalog', 'information_schema');

CREATE OR REPLACE VIEW sys.user_views AS
SELECT view_name, text_length, text FROM sys.all_views WHERE owner = upper(current_schema());

CREATE OR REPLACE VIEW sys.user_segments AS
SELECT upper(c.relname) AS segment_name, CASE c.relkind WHEN 'i' THEN 'INDEX' ELSE 'TABLE' END AS segment_type,
  pg_relation_size(c.oid) AS bytes
FROM pg_class c
WHERE c.relkind IN ('r', 'm', 'i') AND c.relnamespace = current_schema()::regnamespace;

CREATE OR REPLACE VIEW sys.user_indexes AS
SELECT upper(ic.relname) AS index_name, upper(tc.relname) AS table_name,
  CASE WHEN x.indisunique THEN 'UNIQUE' ELSE 'NONUNIQUE' END AS uniqueness,
  CASE WHEN x.indisvalid THEN 'VALID' ELSE 'UNUSABLE' END AS status,
  greatest(s.last_analyze, s.last_autoanalyze) AS last_analyzed
FROM pg_index x JOIN pg_class ic ON ic.oid = x.indexrelid JOIN pg_class tc ON tc.oid = x.indrelid
  LEFT JOIN pg_stat_all_tables s ON s.relid = x.indrelid
WHERE tc.relnamespace = current_schema()::regnamespace;

CREATE OR REPLACE VIEW sys.user_ind_columns AS
SELECT upper(ic.relname) AS index_name, upper(tc.relname) AS table_name, upper(a.attname) AS column_name,
  k.n AS column_position, CASE WHEN x.indoption[k.n - 1] & 1 = 1 THEN 'DESC' ELSE 'ASC' END AS descend
FROM pg_index x JOIN pg_class ic ON ic.oid = x.indexrelid JOIN pg_class tc ON tc.oid = x.indrelid
  CROSS JOIN LATERAL unnest(x.indkey::int2[]) WITH ORDINALITY AS k(attnum, n)
  JOIN pg_attribute a ON a.attrelid = x.indrelid AND a.attnum = k.attnum
WHERE tc.relnamespace = current_schema()::regnamespace;

CREATE OR REPLACE VIEW sys.user_constraints AS
SELECT upper(k.conname) AS constraint_name, CASE k.contype WHEN 'f' THEN 'R' ELSE upper(k.contype::text) END AS constraint_type,
  upper(tc.relname) AS table_name, CASE WHEN k.contype IN ('p', 'u') THEN upper(ic.relname) END AS index_name
FROM pg_constraint k JOIN pg_class tc ON tc.oid = k.conrelid LEFT JOIN pg_class ic ON ic.oid = k.conindid
WHERE tc.relnamespace = current_schema()::regnamespace;

CREATE OR REPLACE VIEW sys.all_triggers AS
SELECT upper(n.nspname) AS owner, upper(t.tgname) AS trigger_name,
  CASE WHEN t.tgtype & 2 = 2 THEN 'BEFORE' WHEN t.tgtype & 64 = 64 THEN 'INSTEAD OF' ELSE 'AFTER' END
    || CASE WHEN t.tgtype & 1 = 1 THEN ' EACH ROW' ELSE ' STATEMENT' END AS trigger_type,
  concat_ws(' OR ', CASE WHEN t.tgtype & 4 = 4 THEN 'INSERT' END, CASE WHEN t.tgtype & 16 = 16 THEN 'UPDATE' END,
    CASE WHEN t.tgtype & 8 = 8 THEN 'DELETE' END, CASE WHEN t.tgtype & 32 = 32 THEN 'TRUNCATE' END) AS triggering_event,
  upper(c.relname) AS table_name, CASE t.tgenabled WHEN 'D' THEN 'DISABLED' ELSE 'ENABLED' END AS status,
  pg_get_triggerdef(t.oid) AS description, p.prosrc AS trigger_body
FROM pg_trigger t JOIN pg_class c ON c.oid = t.tgrelid JOIN pg_namespace n ON n.oid = c.relnamespace
  JOIN pg_proc p ON p.oid = t.tgfoid
WHERE NOT t.tgisinternal;

CREATE OR REPLACE VIEW sys.user_triggers AS
SELECT trigger_name, trigger_type, triggering_event, table_name, status, description, trigger_body
FROM sys.all_triggers WHERE owner = upper(current_schema());

CREATE OR REPLACE VIEW sys.all_procedures AS
SELECT upper(n.nspname) AS owner, upper(p.proname) AS object_name,
  CASE p.prokind WHEN 'p' THEN 'PROCEDURE' ELSE 'FUNCTION' END AS object_type,
  CASE p.prokind WHEN 'a' THEN 'YES' ELSE 'NO' END AS aggregate,
  CASE p.provolatile WHEN 'i' THEN 'YES' ELSE 'NO' END AS deterministic,
  CASE WHEN p.prosecdef THEN 'DEFINER' ELSE 'CURRENT_USER' END AS authid
FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace
WHERE n.nspname NOT IN ('pg_catalog', 'information_schema');

CREATE OR REPLACE VIEW sys.user_procedures AS
SELECT object_name, object_type, aggregate, deterministic, authid
FROM sys.all_procedures WHERE owner = upper(current_schema());

CREATE OR REPLACE VIEW sys.user_source AS
SELECT upper(p.proname) AS name, CASE p.prokind WHEN 'p' THEN 'PROCEDURE' ELSE 'FUNCTION' END AS type,
  s.line, s.text
FROM pg_proc p CROSS JOIN LATERAL regexp_split_to_table(pg_get_functiondef(p.oid), E'\n') WITH ORDINALITY AS s(text, line)
WHERE p.prokind IN ('f', 'p') AND p.pronamespace = current_schema()::regnamespace;
