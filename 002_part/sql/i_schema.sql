-- The database of one system for PostgreSQL (psql script):
--   psql -h HOST -p PORT -U postgres -v sys=ABC -v perms=ABCD,EFGH -v pwd_real=... -v pwd_test=... -v pwd_link=... -f i_schema.sql
-- sys: the system (z.system_s); perms: permissions besides ZZZZ (may be left out); pwd_real and
-- pwd_test, pwd_link: the database passwords of the option file, in clear (may be left out).
-- Makes the database i_<sys>; per side (real, test) the owner role i_<sys>_<side> and the login
-- roles i_<sys>_<side>_inp, _out, _dbo, which act as the owner role; the login role i_<sys>_link
-- (GRANT ...{LINK}); per side and permission the schemas i_<sys>_<side>_mast_<perm> and
-- i_<sys>_<side>_work_<perm>, and in the side's ZZZZ master schema the views of their tables and
-- columns (CONTROL=1_TABLE); the framework's own tables.
\set ON_ERROR_STOP on
\if :{?perms}
\else
\set perms ''
\endif
\if :{?pwd_real}
\else
\set pwd_real ''
\endif
\if :{?pwd_test}
\else
\set pwd_test ''
\endif
\if :{?pwd_link}
\else
\set pwd_link ''
\endif
SELECT lower('i_' || :'sys') AS db, lower('i_' || :'sys' || '_real') AS g_real, lower('i_' || :'sys' || '_test') AS g_test,
       lower('i_' || :'sys' || '_real_mast_zzzz') AS zr, lower('i_' || :'sys' || '_test_mast_zzzz') AS zt \gset
CREATE DATABASE :"db";
\c :"db"
SELECT set_config('i.sys', lower(:'sys'), false), set_config('i.perms', lower(:'perms'), false),
       set_config('i.pwd_real', :'pwd_real', false), set_config('i.pwd_test', :'pwd_test', false), set_config('i.pwd_link', :'pwd_link', false) \gset x_
DO $$
DECLARE
  s    text := current_setting('i.sys');
  side text;
  kind text;
  perm text;
  mw   text;
  zs   text;
BEGIN
  EXECUTE format('CREATE ROLE %I LOGIN PASSWORD %L', 'i_' || s || '_link', nullif(current_setting('i.pwd_link'), ''));
  FOREACH side IN ARRAY ARRAY['real', 'test'] LOOP
    EXECUTE format('CREATE ROLE %I NOLOGIN', 'i_' || s || '_' || side);
    FOREACH kind IN ARRAY ARRAY['inp', 'out', 'dbo'] LOOP
      EXECUTE format('CREATE ROLE %I LOGIN PASSWORD %L IN ROLE %I', 'i_' || s || '_' || side || '_' || kind,
                     nullif(current_setting('i.pwd_' || side), ''), 'i_' || s || '_' || side);
      EXECUTE format('ALTER ROLE %I SET role = %L', 'i_' || s || '_' || side || '_' || kind, 'i_' || s || '_' || side);
    END LOOP;
    zs := 'i_' || s || '_' || side || '_mast_zzzz';
    FOREACH perm IN ARRAY array_remove(string_to_array('zzzz,' || current_setting('i.perms'), ','), '') LOOP
      perm := trim(perm);
      FOREACH mw IN ARRAY ARRAY['mast', 'work'] LOOP
        EXECUTE format('CREATE SCHEMA %I AUTHORIZATION %I', 'i_' || s || '_' || side || '_' || mw || '_' || perm,
                       'i_' || s || '_' || side);
      END LOOP;
      EXECUTE format('CREATE VIEW %I.%I AS SELECT UPPER(TABLE_NAME) AS ZZZZ_NAME, CASE TABLE_TYPE WHEN ''BASE TABLE'' THEN'
                     ' ''TABLE'' ELSE ''VIEW'' END AS ZZZZ_KIND FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA=%L',
                     zs, 'zzzz_sys_mast_' || perm || '_object_view', 'i_' || s || '_' || side || '_mast_' || perm);
      EXECUTE format('CREATE VIEW %I.%I AS SELECT UPPER(TABLE_NAME) AS ZZZZ_NAME, UPPER(COLUMN_NAME) AS ZZZZ_DATA_NAME'
                     ' FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA=%L',
                     zs, 'zzzz_sys_mast_' || perm || '_column_view', 'i_' || s || '_' || side || '_mast_' || perm);
      EXECUTE format('ALTER VIEW %I.%I OWNER TO %I', zs, 'zzzz_sys_mast_' || perm || '_object_view', 'i_' || s || '_' || side);
      EXECUTE format('ALTER VIEW %I.%I OWNER TO %I', zs, 'zzzz_sys_mast_' || perm || '_column_view', 'i_' || s || '_' || side);
    END LOOP;
  END LOOP;
END
$$;

-- the audit columns of ic_z.z_create()
\set z 'Z_CANCEL TIMESTAMP, Z_CANCEL_PERSON CHAR(8) DEFAULT \' \' NOT NULL, Z_CHANGE TIMESTAMP, Z_CHANGE_PERSON CHAR(8) DEFAULT \' \' NOT NULL, Z_ADD TIMESTAMP DEFAULT NOW() NOT NULL, Z_ADD_PERSON CHAR(8) DEFAULT \' \' NOT NULL, Z_LAST_COMPUTER CHAR(15) DEFAULT \' \' NOT NULL, Z_LAST_JOB CHAR(10) DEFAULT \' \' NOT NULL'

SET ROLE :"g_real";
-- menu: jobs and their program sources (COPY1..5; COPY2 ZZZZZZZZZZ makes the row an alias of COPY1)
CREATE TABLE :"zr".ZZZZ_I_MENU_TABLE (
  ZZZZ_LANG CHAR(2) NOT NULL, ZZZZ_MENU0 CHAR(4) NOT NULL, ZZZZ_MENU1 CHAR(2) NOT NULL, ZZZZ_MENU2 CHAR(2) NOT NULL,
  ZZZZ_MENU3 CHAR(2) NOT NULL, ZZZZ_TEST CHAR(4) DEFAULT ' ' NOT NULL,
  ZZZZ_COPY1 CHAR(10) DEFAULT ' ' NOT NULL, ZZZZ_COPY2 CHAR(10) DEFAULT ' ' NOT NULL, ZZZZ_COPY3 CHAR(10) DEFAULT ' ' NOT NULL,
  ZZZZ_COPY4 CHAR(10) DEFAULT ' ' NOT NULL, ZZZZ_COPY5 CHAR(10) DEFAULT ' ' NOT NULL,
  ZZZZ_PERMISSION CHAR(4) DEFAULT 'ZZZZ' NOT NULL, ZZZZ_SECURITY CHAR(1) DEFAULT ' ' NOT NULL,
  ZZZZ_PROGRAM_KIND CHAR(6) DEFAULT 'INPUT' NOT NULL, ZZZZ_MENU VARCHAR(80) DEFAULT ' ' NOT NULL, :z,
  PRIMARY KEY (ZZZZ_LANG, ZZZZ_MENU0, ZZZZ_MENU1, ZZZZ_MENU2, ZZZZ_MENU3, ZZZZ_TEST));
-- program lines of a job
CREATE TABLE :"zr".ZZZZ_I_PROGRAM_TABLE (
  ZZZZ_JOB CHAR(10) NOT NULL, ZZZZ_SEQ DECIMAL(6) NOT NULL, ZZZZ_PROGRAM VARCHAR(4000) DEFAULT ' ' NOT NULL, :z,
  PRIMARY KEY (ZZZZ_JOB, ZZZZ_SEQ));
-- error log (REAL only)
CREATE TABLE :"zr".ZZZZ_I_ERROR_TABLE (
  ZZZZ_JOB CHAR(10) DEFAULT ' ' NOT NULL, ZZZZ_COMPUTER CHAR(15) DEFAULT ' ' NOT NULL,
  ZZZZ_ERROR VARCHAR(50000) DEFAULT ' ' NOT NULL, :z);
-- use counts per month, job, computer and person
CREATE TABLE :"zr".ZZZZ_I_USE_TABLE (
  ZZZZ_YEAR_MONTH CHAR(6) NOT NULL, ZZZZ_JOB CHAR(10) NOT NULL, ZZZZ_COMPUTER CHAR(15) NOT NULL, ZZZZ_PERSON CHAR(8) NOT NULL,
  ZZZZ_USE DECIMAL(9) DEFAULT 0 NOT NULL, :z,
  PRIMARY KEY (ZZZZ_YEAR_MONTH, ZZZZ_JOB, ZZZZ_COMPUTER, ZZZZ_PERSON));
-- TIME: run status of a scheduled job group (hh, mm, group job, side) and the START / STOP log of its steps
CREATE TABLE :"zr".ZZZZ_I_TIME_TABLE (
  ZZZZ_HH CHAR(2) NOT NULL, ZZZZ_MM CHAR(2) NOT NULL, ZZZZ_JOB CHAR(10) NOT NULL, ZZZZ_REAL_TEST CHAR(4) NOT NULL,
  ZZZZ_STATUS CHAR(5) DEFAULT ' ' NOT NULL, ZZZZ_RUN_JOB CHAR(10) DEFAULT ' ' NOT NULL,
  ZZZZ_BEGIN_TIME CHAR(17) DEFAULT ' ' NOT NULL, ZZZZ_END_TIME CHAR(17) DEFAULT ' ' NOT NULL,
  ZZZZ_MESSAGE VARCHAR(200) DEFAULT ' ' NOT NULL, :z,
  PRIMARY KEY (ZZZZ_HH, ZZZZ_MM, ZZZZ_JOB, ZZZZ_REAL_TEST));
CREATE TABLE :"zr".ZZZZ_I_TIME_LOG_TABLE (
  ZZZZ_SERVER VARCHAR(64) DEFAULT ' ' NOT NULL, ZZZZ_SYSTEM VARCHAR(40) DEFAULT ' ' NOT NULL, ZZZZ_REAL_TEST CHAR(4) DEFAULT ' ' NOT NULL,
  ZZZZ_HHMM CHAR(4) DEFAULT ' ' NOT NULL, ZZZZ_GROUP_JOB CHAR(10) DEFAULT ' ' NOT NULL, ZZZZ_JOB CHAR(10) DEFAULT ' ' NOT NULL,
  ZZZZ_KIND CHAR(5) DEFAULT ' ' NOT NULL, ZZZZ_MENU VARCHAR(80) DEFAULT ' ' NOT NULL,
  ZZZZ_BEGIN_TIME CHAR(17) DEFAULT ' ' NOT NULL, :z);
-- security: persons, person-job rights, groups of persons, group-job rights
CREATE TABLE :"zr".ZZZZ_I_SECURITY_TABLE (
  ZZZZ_PERSON CHAR(8) NOT NULL PRIMARY KEY, ZZZZ_PASSWORD CHAR(16) DEFAULT ' ' NOT NULL,
  ZZZZ_SECURITY_MARK CHAR(5) DEFAULT ' ' NOT NULL, ZZZZ_PERSON_NAME VARCHAR(40) DEFAULT ' ' NOT NULL,
  ZZZZ_PERMISSION CHAR(4) DEFAULT ' ' NOT NULL, ZZZZ_BEGIN_DATE CHAR(8) DEFAULT ' ' NOT NULL,
  ZZZZ_END_DATE CHAR(8) DEFAULT ' ' NOT NULL, ZZZZ_PASSWORD_LIMIT_DATE CHAR(8) DEFAULT ' ' NOT NULL,
  ZZZZ_ERROR_COUNT INT DEFAULT 0 NOT NULL, ZZZZ_USE_DATE TIMESTAMP, ZZZZ_USE_COMPUTER CHAR(15) DEFAULT ' ' NOT NULL, :z);
CREATE TABLE :"zr".ZZZZ_I_SECURITY_JOB_TABLE (
  ZZZZ_PERSON CHAR(8) NOT NULL, ZZZZ_JOB CHAR(10) NOT NULL, ZZZZ_BEGIN_DATE CHAR(8) DEFAULT ' ' NOT NULL,
  ZZZZ_END_DATE CHAR(8) DEFAULT ' ' NOT NULL, ZZZZ_USE_DATE TIMESTAMP, ZZZZ_USE_COMPUTER CHAR(15) DEFAULT ' ' NOT NULL, :z,
  PRIMARY KEY (ZZZZ_PERSON, ZZZZ_JOB));
CREATE TABLE :"zr".ZZZZ_I_SECURITY_G_TABLE (
  ZZZZ_GROUP CHAR(8) NOT NULL, ZZZZ_PERSON CHAR(8) NOT NULL, ZZZZ_BEGIN_DATE CHAR(8) DEFAULT ' ' NOT NULL,
  ZZZZ_END_DATE CHAR(8) DEFAULT ' ' NOT NULL, ZZZZ_USE_DATE TIMESTAMP, ZZZZ_USE_COMPUTER CHAR(15) DEFAULT ' ' NOT NULL, :z,
  PRIMARY KEY (ZZZZ_GROUP, ZZZZ_PERSON));
CREATE TABLE :"zr".ZZZZ_I_SECURITY_G_JOB_TABLE (
  ZZZZ_GROUP CHAR(8) NOT NULL, ZZZZ_JOB CHAR(10) NOT NULL, :z,
  PRIMARY KEY (ZZZZ_GROUP, ZZZZ_JOB));
-- keep values (!NAME) per computer, written on the DBO login of either side
CREATE TABLE :"zr".ZZZZ_KEEP_TABLE (
  ZZZZ_COMPUTER CHAR(15) NOT NULL, ZZZZ_NAME VARCHAR(40) NOT NULL, ZZZZ_KEEP VARCHAR(4000) DEFAULT ' ' NOT NULL, :z,
  PRIMARY KEY (ZZZZ_COMPUTER, ZZZZ_NAME));
GRANT USAGE ON SCHEMA :"zr" TO :"g_test";
GRANT SELECT, INSERT, UPDATE ON :"zr".ZZZZ_KEEP_TABLE TO :"g_test";
-- data dictionaries (' ' and those DICTIONARY= names): the checks of a column (data name) wherever
-- it appears (&ALIAS.CHECK&NAME, CHECK61..66)
CREATE TABLE :"zr".ZZZZ_I_DICTIONARY_TABLE (
  ZZZZ_DICTIONARY CHAR(10) DEFAULT ' ' NOT NULL, ZZZZ_DATA_NAME VARCHAR(128) NOT NULL, ZZZZ_CHECK VARCHAR(10) DEFAULT ' ' NOT NULL,
  ZZZZ_CHECK61 VARCHAR(400) DEFAULT ' ' NOT NULL, ZZZZ_CHECK62 VARCHAR(400) DEFAULT ' ' NOT NULL,
  ZZZZ_CHECK63 VARCHAR(400) DEFAULT ' ' NOT NULL, ZZZZ_CHECK64 VARCHAR(400) DEFAULT ' ' NOT NULL,
  ZZZZ_CHECK65 VARCHAR(400) DEFAULT ' ' NOT NULL, ZZZZ_CHECK66 VARCHAR(400) DEFAULT ' ' NOT NULL, :z,
  PRIMARY KEY (ZZZZ_DICTIONARY, ZZZZ_DATA_NAME));
-- @ fixed values (ZZZZ_MARK '@') and % switches ('%', data + or -) of the side
CREATE TABLE :"zr".ZZZZ_I_FIX_TABLE (
  ZZZZ_MARK CHAR(1) NOT NULL, ZZZZ_NAME VARCHAR(80) NOT NULL, ZZZZ_DATA VARCHAR(4000) DEFAULT ' ' NOT NULL,
  ZZZZ_TYPE CHAR(1) DEFAULT ' ' NOT NULL, :z,
  PRIMARY KEY (ZZZZ_MARK, ZZZZ_NAME));
INSERT INTO :"zr".ZZZZ_I_FIX_TABLE (ZZZZ_MARK, ZZZZ_NAME, ZZZZ_DATA, ZZZZ_TYPE) VALUES
  ('@', 'ZZZZ_VERSION1', '5', '+'), ('@', 'ZZZZ_VERSION2', '1', '+');

RESET ROLE;
CREATE TABLE :"zt".ZZZZ_I_FIX_TABLE (LIKE :"zr".ZZZZ_I_FIX_TABLE INCLUDING ALL);
INSERT INTO :"zt".ZZZZ_I_FIX_TABLE SELECT * FROM :"zr".ZZZZ_I_FIX_TABLE;
ALTER TABLE :"zt".ZZZZ_I_FIX_TABLE OWNER TO :"g_test";

-- seed: the menu of the framework's own jobs (EN, JA) and the program of ZZZZ010121, the password
-- change that the log-in starts at the fifth wrong password or when the password has expired
INSERT INTO :"zr".ZZZZ_I_MENU_TABLE (ZZZZ_LANG, ZZZZ_MENU0, ZZZZ_MENU1, ZZZZ_MENU2, ZZZZ_MENU3, ZZZZ_SECURITY, ZZZZ_MENU) VALUES
  ('EN', 'ZZZZ', '00', '00', '00', 'X', 'Menu'), ('EN', 'ZZZZ', '01', '00', '00', 'X', 'System'),
  ('EN', 'ZZZZ', '01', '01', '00', 'X', 'Persons'), ('EN', 'ZZZZ', '01', '01', '21', 'X', 'Change password'),
  ('JA', 'ZZZZ', '00', '00', '00', 'X', 'メニュー'), ('JA', 'ZZZZ', '01', '00', '00', 'X', 'システム'),
  ('JA', 'ZZZZ', '01', '01', '00', 'X', '利用者'), ('JA', 'ZZZZ', '01', '01', '21', 'X', 'パスワード変更');
INSERT INTO :"zr".ZZZZ_I_PROGRAM_TABLE (ZZZZ_JOB, ZZZZ_SEQ, ZZZZ_PROGRAM) VALUES
  ('ZZZZ010121', 1, $$PROGRAM=NOT$$),
  ('ZZZZ010121', 2, $$=SET{PERSON=_PERSON};$$),
  ('ZZZZ010121', 3, $$WORK=X_SAVED{16}$$),
  ('ZZZZ010121', 4, $$FORM0=Person              @@@@@@@@$$),
  ('ZZZZ010121', 5, $$FORM0=Current password    @@@@@@@@@@@@@@@@$$),
  ('ZZZZ010121', 6, $$FORM0=New password        @@@@@@@@@@@@@@@@$$),
  ('ZZZZ010121', 7, $$FORM0=New password again  @@@@@@@@@@@@@@@@$$),
  ('ZZZZ010121', 8, $$DATA=PERSON{8}{}{}{Person}$$),
  ('ZZZZ010121', 9, $$DATA=OLD{16,0,S,*}{}{}{Current password}$$),
  ('ZZZZ010121', 10, $$DATA=NEW{16,0,S,*}{}{}{New password}$$),
  ('ZZZZ010121', 11, $$=IF{NEW=''}ERROR{A new password is needed};$$),
  ('ZZZZ010121', 12, $$DATA=NEW2{16,0,S,*}{}{}{New password again}$$),
  ('ZZZZ010121', 13, $$=IF{NEW2<>NEW}ERROR{The new passwords differ};$$),
  ('ZZZZ010121', 14, $$=SQL_SET{X_SAVED}{SELECT ZZZZ_PASSWORD FROM ?_M?_I_SECURITY_TABLE WHERE ZZZZ_PERSON='?PERSON?' AND Z_CANCEL IS NULL}ERROR{?PERSON? NOT FOUND};$$),
  ('ZZZZ010121', 15, $$=SET{_PASSWORD=PERSON+OLD};IF{_PASSWORD<>X_SAVED}ERROR{Wrong password};$$),
  ('ZZZZ010121', 16, $$=SET{_PASSWORD=PERSON+NEW};SQL{UPDATE ?_M?_I_SECURITY_TABLE SET ZZZZ_PASSWORD='?_PASSWORD?',ZZZZ_ERROR_COUNT=0,ZZZZ_PASSWORD_LIMIT_DATE=' ' WHERE ZZZZ_PERSON='?PERSON?'};$$),
  ('ZZZZ010121', 17, $$=EXIT{_END};$$);
