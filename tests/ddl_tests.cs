/*
 * Database tests for the table, index, grant, keep-value and dictionary commands. Each test builds
 * a program text from db.head_s plus its own lines, runs it through client, checks field values
 * with c.data, and in most tests then reads the tables back through db.real or db.run after the
 * client is disposed. The program names its tables as ?_M?_<name>, and the assertions read the
 * same tables as I_ABC_REAL_MAST_ZZZZ.ZZZZ_<name>. Each test first drops or clears what an earlier
 * run may have left, so that reruns start from the same rows.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// The shared "client" collection keeps xUnit from running these tests in parallel with the other
/// client tests, because tree() changes the process-wide SystemDrive variable and the current
/// directory.
/// </summary>
[Collection("client")]
public class ddl_tests
{
  // Job 1: a table made by CREATE_TABLE1 and filled goes out by SQL_FILE2 and back into a second
  // table by INSERT_FILE; COPY_TABLE copies part of it; IF_TABLE and DROP_TABLE.
  [Fact]
  public void tables_and_files()
    { using (client c = new client("TABLES_EN.TXT", db.head_s + "PROGRAM=NOT\n"
          + "=DROP_TABLE{?_M?_D1};DROP_TABLE{?_M?_D2};DROP_TABLE{?_M?_D3};\n"
          + "=CREATE_TABLE1{?_M?_D1}{ITEM CHAR(3),NAME VARCHAR*(20),PRICE DECIMAL(9,2),DAY DATETIME}{ITEM};\n"
          + "=SQL{INSERT INTO ?_M?_D1(ITEM,NAME,PRICE,DAY)VALUES('A01','Apple, red',1.5,'2024-01-02 03:04:05')};\n"
          + "=SQL{INSERT INTO ?_M?_D1(ITEM,NAME,PRICE)VALUES('B02','Banana',80)};\n"
          + "=SQL_FILE2{D1.CSV}{OT}{}{SELECT ITEM,NAME,PRICE,DAY FROM ?_M?_D1 ORDER BY ITEM};SET{N=_SQL_FILE_COUNT};\n"
          + "=CREATE_TABLE2{?_M?_D2}{ITEM CHAR(3),NAME VARCHAR(20),PRICE DECIMAL(9,2),DAY DATETIME,Z_ADD DATETIME,Z_LAST_JOB CHAR(10)}{};\n"
          + "=INSERT_FILE{?_M?_D2}{ITEM,NAME,PRICE,DAY}{D1.CSV}{};\n"
          + "=COPY_TABLE{?_M?_D3}{?_M?_D1}{ITEM>'A01'};\n"
          + "=IF_TABLE{?_M?_D3}SET{F1='yes'};IF_TABLE{?_M?_NONE}SET{F2='yes'};\n"
          + "=DROP_TABLE{?_M?_D3};IF_TABLE{?_M?_D3}SET{F3='yes'};\n"
          + "WORK=N{3,0,+}\nWORK=F1{3}\nWORK=F2{3}\nWORK=F3{3}\nDATA=D3{1}{}{}{}D3\n"))
        { Assert.Empty(c.dialog_a);
          // N is 2 because SQL_FILE2 wrote both inserted rows. F1 is set because COPY_TABLE made
          // D3 (ITEM>'A01' leaves B02). F2 stays empty because ?_M?_NONE does not exist, and F3
          // stays empty because D3 was dropped just before.
          Assert.Equal(new string[] {"2", "yes", "", ""}, new string[] {c.data("N"), c.data("F1"), c.data("F2"), c.data("F3")});
          // The CSV quotes only the name holding a comma. PRICE keeps its two decimals (80 becomes
          // 80.00), DAY carries milliseconds, and B02's missing DAY is an empty last field.
          Assert.Equal(new string[] {"A01,\"Apple, red\",1.50,2024-01-02 03:04:05.000", "B02,Banana,80.00,"},
              File.ReadAllLines(Path.Combine(c.drive_s, "I/TMP/D1.CSV")));
        }
      // INSERT_FILE read D1.CSV back into D2, so the four shared columns of both tables must match
      // row for row.
      Assert.Equal(db.real("SELECT ITEM,NAME,PRICE,DAY FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_D1 ORDER BY 1"),
          db.real("SELECT ITEM,NAME,PRICE,DAY FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_D2 ORDER BY 1"));
      // Rows added by INSERT_FILE get Z_ADD set, and they must all carry the single Z_LAST_JOB
      // value shown.
      Assert.Equal(new ArrayList {"ZZZZ000000"}, db.real("SELECT DISTINCT Z_LAST_JOB FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_D2 WHERE Z_ADD IS NOT NULL"));
      // CREATE_TABLE1 types map to the PostgreSQL types shown; VARCHAR*(20) appears as character
      // varying(20). Only DAY is left nullable.
      Assert.Equal(new ArrayList {"character(3)|True", "character varying(20)|True", "numeric(9,2)|True", "timestamp without time zone|False"},
          db.real("SELECT FORMAT_TYPE(ATTTYPID,ATTTYPMOD),ATTNOTNULL FROM PG_ATTRIBUTE WHERE ATTRELID='I_ABC_REAL_MAST_ZZZZ.ZZZZ_D1'::REGCLASS AND ATTNUM BETWEEN 1 AND 4 ORDER BY ATTNUM"));
    }

  // Job 2: a unique index refuses a duplicate until it is dropped; a view comes and goes; GRANT and
  // GRANT_PERMISSION / REVOKE_PERMISSION change what the link role and a person may read. Dropping
  // what is not there is no error.
  [Fact]
  public void indexes_objects_grants()
    { db.run("postgres", "DO $$BEGIN CREATE ROLE p1 LOGIN; EXCEPTION WHEN DUPLICATE_OBJECT THEN NULL; END$$");
      // The duplicate A01 insert fails while the unique index exists, and its error goes to E1.
      // After the index is dropped, the third insert succeeds, so X1 holds two rows (a and c), and
      // the view and the P1 login both count 2.
      using (client c = new client("OBJECTS_EN.TXT", db.head_s + "PROGRAM=NOT\n"
          + "=DROP_TABLE{?_M?_X1};CREATE_TABLE1{?_M?_X1}{ITEM CHAR(3),NAME VARCHAR(20)}{};CREATE_INDEX{?_M?_X1}{1}{ITEM}{U};\n"
          + "=SQL{INSERT INTO ?_M?_X1(ITEM,NAME)VALUES('A01','a')};\n"
          + "=SQL{INSERT INTO ?_M?_X1(ITEM,NAME)VALUES('A01','b')}SET{E1=_DB_ERROR};\n"
          + "=DROP_INDEX{?_M?_X1}{1};DROP_INDEX{?_M?_X1}{};\n"
          + "=SQL{INSERT INTO ?_M?_X1(ITEM,NAME)VALUES('A01','c')};\n"
          + "=CREATE_OBJECT{?_M?_V1}{VIEW}{SELECT NAME FROM ?_M?_X1};SQL_SET{C1}{SELECT COUNT(*) FROM ?_M?_V1};\n"
          + "=DROP_OBJECT{?_M?_V1}{VIEW};DROP_OBJECT{?_M?_V1}{VIEW};\n"
          + "=GRANT{?_M?_X1}{SELECT}{LINK};GRANT_PERMISSION{?_M?_X1}{SELECT}{P1}{};\n"
          + "=SET{_LOGIN_ID='P1'};LOGIN_SQL_SET{C2}{SELECT COUNT(*) FROM ?_M?_X1};\n"
          + "=REVOKE_PERMISSION{?_M?_X1}{SELECT}{P1}{};LOGIN_SQL1{SELECT COUNT(*) FROM ?_M?_X1}SET{E3=_DB_ERROR};\n"
          + "WORK=E1{20}\nWORK=E3{20}\nWORK=C1{5}\nWORK=C2{5}\nDATA=D3{1}{}{}{}D3\n"))
        { Assert.Empty(c.dialog_a);
          // 23505 and 42501 are PostgreSQL's SQLSTATE codes for a unique violation and for
          // insufficient privilege. E3 comes from the read as P1 after REVOKE_PERMISSION.
          Assert.Equal(new string[] {"P23505", "2", "2", "P42501"}, new string[] {c.data("E1"), c.data("C1"), c.data("C2"), c.data("E3")});
        }
      // The count read as i_abc_link follows the GRANT to LINK and sees the same two rows.
      Assert.Equal(new ArrayList {"2"}, db.run("i_abc_link", "SELECT COUNT(*) FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_X1"));
    }

  // Job 3: a !NAME value kept by one run is read by the next run on the same computer.
  [Fact]
  public void keep_values()
    { db.real("DELETE FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_KEEP_TABLE WHERE ZZZZ_NAME='LAST'");
      // The first run sets !LAST twice, so the value kept is the later one, 'two'.
      using (client c = new client("KEEP_EN.TXT", db.head_s + "PROGRAM=NOT\n=SET{!LAST='one'};SET{!LAST='two'};\nDATA=D3{1}{}{}{}D3\n"))
          Assert.Empty(c.dialog_a);
      // The second run is a new client on a fresh tree, but it still reads 'two'.
      using (client c = new client("KEEP_EN.TXT", db.head_s + "PROGRAM=NOT\n=SET{W=!LAST};\nWORK=W{9}\nDATA=D3{1}{}{}{}D3\n"))
          Assert.Equal("two", c.data("W"));
      // Exactly one row is expected for LAST. It is keyed by the upper-cased machine name, so the
      // second SET replaced the value rather than adding a row.
      Assert.Equal(new ArrayList {Environment.MachineName.ToUpper() + "|two"},
          db.real("SELECT TRIM(ZZZZ_COMPUTER),ZZZZ_KEEP FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_KEEP_TABLE WHERE ZZZZ_NAME='LAST'"));
    }

  // Job 4: DICTIONARY= chooses the dictionary whose checks the screen reads: a column that it says
  // looks up the screen's own table loses its check; SET_DICTIONARY{@NAME,DEFAULT} chooses another.
  [Fact]
  public void dictionaries()
    { string s = "PROGRAM=NOT,&IT,?_M?_T8\n{0}=SET_DICTIONARY{{@NONE,C}};SET{{L=_LEFT1}};\nWORK=L{{200}}\n"
          + "FORM0=Code @@@\nDATA={{,&IT}}CODE{{3,0,A}}{{A01,B02}}{{}}{{}}Code\nDATA=D3{{1}}{{}}{{}}{{}}D3\n";
      // Dictionary B gives CODE a LISTBOX1 check on ?_M?_T8, the screen's own table. Dictionary C
      // gives CODE a SECTION2 check on ?_M?_T8C.
      db.real("DROP TABLE IF EXISTS I_ABC_REAL_MAST_ZZZZ.ZZZZ_T8", "CREATE TABLE I_ABC_REAL_MAST_ZZZZ.ZZZZ_T8(CODE CHAR(3))",
              "DELETE FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_I_DICTIONARY_TABLE WHERE ZZZZ_DATA_NAME='CODE'",
              "INSERT INTO I_ABC_REAL_MAST_ZZZZ.ZZZZ_I_DICTIONARY_TABLE(ZZZZ_DICTIONARY,ZZZZ_DATA_NAME,ZZZZ_CHECK,ZZZZ_CHECK61,ZZZZ_CHECK62)"
              + "VALUES('B','CODE','LISTBOX1','?_M?_T8','CODE'),('C','CODE','SECTION2','?_M?_T8C','CODE')");
      // With no DICTIONARY= line, the {0} slot of the format string is empty. The doubled braces
      // in s stay single braces after string.Format.
      using (client c = new client("DIC_EN.TXT", db.head_s + string.Format(s, "")))
        { c.type("X99");
          // X99 is not in CODE's list {A01,B02}.
          c.key(Keys.Return);
          // The check refused X99, so the cursor stays on CODE.
          Assert.Equal("CODE", c.z.program_o.now_o.name_s);
          // SET_DICTIONARY{@NONE,C} switched to dictionary C, whose SECTION2 entry yields this
          // join on ?_M?_T8C through the screen's &IT alias.
          Assert.Equal("LEFT JOIN I_ABC_REAL_MAST_ZZZZ.ZZZZ_T8C IT ON IT.CODE=IT.CODE AND IT.Z_CANCEL IS NULL", c.data("L"));
        }
      // DICTIONARY=B points CODE's check at the screen's own table ?_M?_T8, which removes the
      // check.
      using (client c = new client("DIC_EN.TXT", db.head_s + string.Format(s, "DICTIONARY=B\n")))
        { c.type("X99");
          // Without the check, X99 is accepted.
          c.key(Keys.Return);
          // The cursor has left CODE, showing that no check stopped it.
          Assert.NotEqual("CODE", c.z.program_o.now_o.name_s);
        }
    }

  // CONTROL=1_TABLE: a master row that another master table of the permission still uses cannot
  // be cancelled (the schema's object and column views).
  [Fact]
  public void cancel_blocked_by_use()
    { db.real("DROP TABLE IF EXISTS I_ABC_REAL_MAST_ZZZZ.ZZZZ_T9", "CREATE TABLE I_ABC_REAL_MAST_ZZZZ.ZZZZ_T9(PART CHAR(3)," + db.z_s + ")",
              "DROP TABLE IF EXISTS I_ABC_REAL_MAST_ZZZZ.ZZZZ_T9O", "CREATE TABLE I_ABC_REAL_MAST_ZZZZ.ZZZZ_T9O(PART CHAR(3)," + db.z_s + ")",
              "INSERT INTO I_ABC_REAL_MAST_ZZZZ.ZZZZ_T9(PART)VALUES('Q77')", "INSERT INTO I_ABC_REAL_MAST_ZZZZ.ZZZZ_T9O(PART)VALUES('Q77')");
      // T9 is the screen's table and T9O another table, and both hold a row with PART Q77.
      using (client c = new client("USE_EN.TXT", db.head_s + "PROGRAM=INPUT,&IT,?_M?_T9\nCONTROL=1_TABLE\n"
          + "SQL=SELECT PART,Z_CANCEL FROM ?_M?_T9 ORDER BY PART\nFORM0=            @@@\nDATA={K}PART{3,0,A}{}{}{}Part\n"))
        { c.key(Keys.Left);
          c.type("1");
          // The refusal names ZZZZ_T9O and a count of 1, the single T9O row that still uses Q77.
          Assert.Contains("1_TABLE(ZZZZ_T9O) COUNT(1)", c.line(2));
        }
      // Z_CANCEL of the T9 row is still empty, so the cancel was not written.
      Assert.Equal(new ArrayList {""}, db.real("SELECT Z_CANCEL FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_T9"));
    }
}
