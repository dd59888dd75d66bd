/*
 * Checks the script client end to end against a live PostgreSQL database. Each test prepares rows
 * through the db helpers, which open a direct Npgsql connection as a named role. It then starts a
 * client on a script that begins with db.head_s. Finally it asserts on the client's variables and
 * screen lines and on rows read back through db. The db helpers and the client meet only through
 * the shared port and the fixed schema names, so tests that use an item table drop and recreate it
 * first.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Npgsql;
using Xunit;

// The database of the tests: system ABC on the PostgreSQL that tests/run starts (port IC_PG_PORT).
public static class db
{
  /// <summary>
  /// Read once, when the type is first used, and 5432 when the variable is unset. The same text
  /// goes into the connection string and into head_s's _INSTANCE, so the helpers and the client
  /// reach one server.
  /// </summary>
  public static readonly string port_s = Environment.GetEnvironmentVariable("IC_PG_PORT") ?? "5432";
  // First screen of a test program: points the client at the database, then opens the next screen.
  public static readonly string head_s = "PROGRAM=NOT\n=SET{_SYSTEM='ABC'};SET{_DB_SOFT='P15'};SET{_INSTANCE='"
      + port_s + "'};EXIT{+1};\nDATA=D{1}{}{}{}D\n";
  /// <summary>
  /// Appended to every item table. Z_CANCEL and Z_CHANGE start NULL, which the assertions test with
  /// CASE WHEN ... IS NULL to tell cancelled and changed rows from untouched ones.
  /// </summary>
  public const string z_s = "Z_CANCEL TIMESTAMP,Z_CANCEL_PERSON CHAR(8) DEFAULT ' ' NOT NULL,Z_CHANGE TIMESTAMP,"
      + "Z_CHANGE_PERSON CHAR(8) DEFAULT ' ' NOT NULL,Z_ADD TIMESTAMP DEFAULT NOW() NOT NULL,Z_ADD_PERSON CHAR(8) DEFAULT ' ' NOT NULL,"
      + "Z_LAST_COMPUTER CHAR(15) DEFAULT ' ' NOT NULL,Z_LAST_JOB CHAR(10) DEFAULT ' ' NOT NULL";

  // Runs SQL texts as the given role (its side's owner) and answers the rows of the last one, each
  // row its columns joined by '|'.
  public static ArrayList run(string i_user_s, params string[] i_sql_sx)
    { ArrayList a = new ArrayList();
      // With pooling off, each call gets its own session, which ends when the using block disposes
      // the connection. Statements run one after another on that session, each committing on its
      // own unless the text itself opens a transaction.
      using (NpgsqlConnection o = new NpgsqlConnection("Host=127.0.0.1;Port=" + port_s + ";Database=i_abc;Pooling=false;Username=" + i_user_s))
        { o.Open();
          // If a statement throws, run stops there, while the statements before it on this
          // connection stay committed.
          foreach (string s in i_sql_sx)
            { a.Clear();
              // ExecuteReader is used for every statement; one without a result set simply yields
              // no rows.
              using (NpgsqlCommand c = new NpgsqlCommand(s, o))
              using (NpgsqlDataReader r = c.ExecuteReader())
                  while (r.Read())
                    { string[] v_sx = new string[r.FieldCount];
                      // Convert.ToString turns DBNull into "", so a NULL column reads as an empty
                      // part. For example, NULLIF(...,'|') on an untouched row gives "A02|N2|2||".
                      for (int i = 0; r.FieldCount > i; i++)
                          v_sx[i] = Convert.ToString(r.GetValue(i));
                      a.Add(string.Join("|", v_sx));
                    }
            }
        }
      return a;
    }
  /// <summary>
  /// The REAL side owner, used for all setup and for reading back results.
  /// </summary>
  public static ArrayList real(params string[] i_sql_sx) {return run("i_abc_real_dbo", i_sql_sx);}

  // A fresh item table on the REAL (and TEST) side.
  public static void item(string i_name_s, bool i_test_b)
    { foreach (string side_s in i_test_b ? new string[] {"real", "test"} : new string[] {"real"})
          run("i_abc_" + side_s + "_dbo", "DROP TABLE IF EXISTS I_ABC_" + side_s + "_MAST_ZZZZ." + i_name_s,
              "CREATE TABLE I_ABC_" + side_s + "_MAST_ZZZZ." + i_name_s + "(ITEM CHAR(3) NOT NULL PRIMARY KEY,"
              + "NAME VARCHAR(20) DEFAULT ' ' NOT NULL,PRICE DECIMAL(7) DEFAULT 0 NOT NULL," + z_s + ")");
    }
}

/// <summary>
/// Every class with this collection name runs one after another, never in parallel, so the shared
/// tables aren't written by two tests at once.
/// </summary>
[Collection("client")]
public class sql_tests
{
  // Job 1: SQL commands of sections, their counts and cursors, and the error branch.
  [Fact]
  public void sections()
    { db.item("ZZZZ_T1", true);
      // T2 exists only on the REAL side; it is the target of REPLACE_ALL below.
      db.item("ZZZZ_T2", false);
      // Seeds A01 and Z99 so that REPLACE_ALL meets one key that is also in T1 and one key that is
      // not.
      db.real("INSERT INTO I_ABC_REAL_MAST_ZZZZ.ZZZZ_T2(ITEM,NAME,PRICE)VALUES('A01','Old',1),('Z99','Gone',9)");
      // Judging by the assertions, ?_M?_T1 is I_ABC_REAL_MAST_ZZZZ.ZZZZ_T1 for plain SQL. The work
      // fields must be declared for every name the script sets.
      using (client c = new client("SQL_EN.TXT", db.head_s + "PROGRAM=NOT\n"
          + "=SQL{INSERT INTO ?_M?_T1(ITEM,NAME,PRICE)VALUES('A01','Apple',120)};\n"
          + "=SQL{INSERT INTO ?_M?_T1(ITEM,NAME,PRICE)VALUES('B02','Banana',80)};\n"
          + "=SQL{UPDATE ?_M?_T1 SET PRICE=PRICE+1};SET{N=_SQL_COUNT_123};\n"
          + "=SQL1{SELECT ITEM,NAME FROM ?_M?_T1 ORDER BY ITEM};\n"
          + "=L1:SQL1_NEXT{X,Y}JUMP{E1};SET{S=S+X+Y+','};BACK{L1};\n"
          + "=E1:SET{F=_ERROR};SQL1_FIRST{};SQL1_NEXT{X};\n"
          + "=SQL_SET{P2}{SELECT PRICE FROM ?_M?_T1 WHERE ITEM='B02'};\n"
          + "=SQL_REAL_TEST{INSERT INTO ?_M?_T1(ITEM,NAME,PRICE)VALUES('C03','Cherry',300)};\n"
          + "=SET{ITEM='D04',NAME='Da'+_P+'te',PRICE=5};INSERT{?_M?_T1}{ITEM,NAME,PRICE};\n"
          + "=SET{ITEM='B02',NAME='Blueberry'};PROGRAM{?_M?_T1}{ITEM}{NAME}{3};\n"
          + "=SET{ITEM='A01'};PROGRAM{?_M?_T1}{ITEM}{}{1};\n"
          + "=REPLACE_ALL{?_M?_T2}{?_M?_T1}{ITEM}{NAME,PRICE}{}{};\n"
          + "=SQL{SELECT * FROM ?_M?_NONE}SET{E=_DB_ERROR};\n"
          + "WORK=S{60}\nWORK=N{3,0,+}\nWORK=E{20}\nWORK=F{20}\nWORK=X{3}\nWORK=Y{20}\n"
          + "WORK=ITEM{3}\nWORK=NAME{20}\nWORK=PRICE{7,0,+}\nWORK=P2{7,0,+}\nDATA=D2{1}{}{}{}D2\n"))
        { Assert.Empty(c.dialog_a);
          // The UPDATE ran while only A01 and B02 existed, so _SQL_COUNT_123 reports 2 rows.
          Assert.Equal("2", c.data("N"));
          // Each SQL1_NEXT appends X+Y+',' until the cursor runs out and JUMP{E1} leaves the loop;
          // C03 and D04 are added later, so they are not included.
          Assert.Equal("A01Apple,B02Banana,", c.data("S"));
          // After the exhausted cursor, _ERROR reads NOT FOUND. SQL1_FIRST rewinds it, so the next
          // NEXT fills X with the first row again.
          Assert.Equal("NOT FOUND", c.data("F"));
          Assert.Equal("A01", c.data("X"));
          // B02's price after the UPDATE: 80+1.
          Assert.Equal("81", c.data("P2"));
          Assert.Equal("P_NOT_EXIST", c.data("E"));
          // A01 (120+1) ends cancelled by PROGRAM with mode 1, and B02 is renamed by mode 3. The
          // C# literal "Da\\te" is the stored text Da\te.
          Assert.Equal(new ArrayList {"A01|Apple|121|x", "B02|Blueberry|81|", "C03|Cherry|300|", "D04|Da\\te|5|"},
              db.real("SELECT ITEM,NAME,PRICE,CASE WHEN Z_CANCEL IS NULL THEN '' ELSE 'x' END FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_T1 ORDER BY 1"));
          // C03 is also in the REAL table above, so SQL_REAL_TEST ran its INSERT on both sides. It
          // is the only row the TEST table has.
          Assert.Equal(new ArrayList {"C03"}, db.run("i_abc_test_dbo", "SELECT ITEM FROM I_ABC_TEST_MAST_ZZZZ.ZZZZ_T1"));
          // After REPLACE_ALL, A01 keeps its old name but is cancelled, Z99 (not in T1) is
          // cancelled, and B02, C03 and D04 are copied from T1.
          Assert.Equal(new ArrayList {"A01|Old|x", "B02|Blueberry|", "C03|Cherry|", "D04|Da\\te|", "Z99|Gone|x"},
              db.real("SELECT ITEM,NAME,CASE WHEN Z_CANCEL IS NULL THEN '' ELSE 'x' END FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_T2 ORDER BY 1"));
        }
    }

  // Job 2: a check2 SELECT gives the pick list; a key not in it is refused.
  [Fact]
  public void pick_list()
    { db.item("ZZZZ_T3", false);
      // The two rows the pick list must show.
      db.real("INSERT INTO I_ABC_REAL_MAST_ZZZZ.ZZZZ_T3(ITEM,NAME)VALUES('A01','Apple'),('B02','Banana')");
      using (client c = new client("PICK_EN.TXT", db.head_s + "PROGRAM=NOT\n"
          + "DATA=ITEM{3,0,A}{}{SELECT ITEM,NAME FROM ?_M?_T3 ORDER BY ITEM}{}Item\nDATA=QTY{3,0,+}{}{}{}Qty\n"))
        { Assert.Equal("ITEM", c.z.program_o.now_o.name_s);
          Assert.Equal(new string[] {"A01", "B02"}, new string[] {(string)c.z.listbox_o.data_a[0], (string)c.z.listbox_o.data_a[2]});
          c.type("X99");
          c.key(Keys.Return);
          // Return on a key not in the list leaves the cursor on ITEM.
          Assert.Equal("ITEM", c.z.program_o.now_o.name_s);
          c.key(Keys.Home);
          // A key that is in the list moves on to QTY without a Return.
          c.type("B02");
          Assert.Equal("QTY", c.z.program_o.now_o.name_s);
        }
      // A query without rows: a click on the next field is refused like a key not in the list.
      using (client c = new client("PICK_EN.TXT", db.head_s + "PROGRAM=NOT\nFORM0=@@@ @@@\n"
          + "DATA=ITEM{3,0,A}{}{SELECT ITEM,NAME FROM ?_M?_T3 WHERE ITEM='NONE'}{}\nDATA=QTY{3,0,+}{}{}{}\n"))
        { c.click(c.z.program_o.line_start, 6);
          Assert.Equal("ITEM", c.z.program_o.now_o.name_s);
          // The refusal raises no dialog.
          Assert.Empty(c.dialog_a);
        }
    }

  const string item_form_s = "FORM1=            Code Name                 Price\n"
      + "FORM0=            @@@  @@@@@@@@@@@@@@@@@@@@ @@@@@@@@\n"
      + "DATA={K}ITEM{3,0,A}{}{}{}Code\nDATA=NAME{20}{}{}{}Name\nDATA=PRICE{7,0,+}{}{}{}Price\n";
  /// <summary>
  /// With FROM left empty, ITEM&gt;='' matches every row, so the first Return lists the whole
  /// table.
  /// </summary>
  const string item_sql_s = "SET=FROM{3,0,A}{}{}{}From\n"
      + "SQL=SELECT ITEM,NAME,PRICE,Z_CANCEL FROM ?_M?_T4 WHERE ITEM>='?FROM?' ORDER BY ITEM\n";

  // Job 3: a table screen pages its list; change, cancel and add write the row with its audit
  // columns in one transaction with STOP_BEFORE and STOP_AFTER, and an error in STOP_AFTER undoes
  // all of it.
  [Fact]
  public void table_screen()
    { string s = "";
      // PRICE is given no value here, so it defaults to 0.
      db.item("ZZZZ_T4", false);
      // The STOP_BEFORE log: each write inserts the row's ITEM and the chosen action (_START).
      db.real("DROP TABLE IF EXISTS I_ABC_REAL_MAST_ZZZZ.ZZZZ_T4L", "CREATE TABLE I_ABC_REAL_MAST_ZZZZ.ZZZZ_T4L(ITEM CHAR(3),NOTE CHAR(1))");
      for (int i = 0; 60 > i; i++)
          s += (0 == i ? "" : ",") + "('A" + i.ToString("d2") + "','N" + i + "'," + i + ")";
      db.real("INSERT INTO I_ABC_REAL_MAST_ZZZZ.ZZZZ_T4(ITEM,NAME,PRICE)VALUES" + s);
      using (client c = new client("TABLE_EN.TXT", db.head_s + "PROGRAM=INPUT,&IT,?_M?_T4\n" + item_sql_s
          + "STOP_BEFORE\n=SQL{INSERT INTO ?_M?_T4L(ITEM,NOTE)VALUES('?ITEM?','?_START?')};\n"
          + "STOP_AFTER\n=IF{PRICE>999}ERROR{Too dear};\n" + item_form_s))
        { c.key(Keys.Return);
          // Sixty rows over three pages.
          Assert.StartsWith("{PAGE 1(1)/3 1/60}", c.line(3));
          Assert.Contains("A00", c.line(7));
          c.key(Keys.Down);
          Assert.Contains("A50", c.line(7));
          c.key(Keys.Up);
          c.key(Keys.Left);
          // Mode 3 (change) on A00, which later logs A00|3 in T4L.
          c.type("3");
          c.key(Keys.Home);
          c.type("APPLE");
          c.key(Keys.Return);
          c.key(Keys.Home);
          c.type("12");
          // Delete clears whatever follows 12 in PRICE before Return writes it.
          c.key(Keys.Delete);
          c.key(Keys.Return);
          Assert.StartsWith("Changed", c.line(7));
          c.key(Keys.Down);
          c.type("1");
          c.type("1");
          c.key(Keys.Return);
          Assert.StartsWith("Cancelled", c.line(8));
          c.key(Keys.Down);
          c.type("3");
          c.key(Keys.Return);
          c.key(Keys.Home);
          // Over 999, so STOP_AFTER raises its error. The test expects A02 unchanged and no T4L
          // row for it, meaning the STOP_BEFORE insert was undone as well.
          c.type("1000");
          c.key(Keys.Return);
          Assert.Contains("Too dear", c.line(2));
          c.key(Keys.Left);
          c.key(Keys.Home);
          // A new FROM value re-runs item_sql_s from A59 onward.
          c.type("A59");
          c.key(Keys.Return);
          c.key(Keys.Left);
          c.key(Keys.Down);
          // Mode 2 (add), then key, name and, after Return, price.
          c.type("2");
          c.type("B01");
          c.type("BERRY");
          c.key(Keys.Return);
          c.type("5");
          c.key(Keys.Return);
          Assert.StartsWith("Added", c.line(8));
        }
      // Expected audit text: the upper-case machine name, '|', and the job column.
      s = Environment.MachineName.ToUpper() + "|ZZZZ000000";
      // On an untouched row, the blank CHAR columns concatenate to '|', which NULLIF makes NULL
      // and run turns into "".
      Assert.Equal(new ArrayList {"A00|APPLE|12|change|" + s, "A01|N1|1|cancel|" + s, "A02|N2|2||", "B01|BERRY|5||" + s},
          db.real("SELECT ITEM,NAME,PRICE,CASE WHEN Z_CANCEL IS NOT NULL THEN 'cancel' WHEN Z_CHANGE IS NOT NULL THEN 'change' ELSE '' END,"
                  + "NULLIF(TRIM(Z_LAST_COMPUTER)||'|'||Z_LAST_JOB,'|') FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_T4 WHERE ITEM IN('A00','A01','A02','B01') ORDER BY 1"));
      // Only three log rows: the failed change of A02 left none.
      Assert.Equal(new ArrayList {"A00|3", "A01|1", "B01|2"}, db.real("SELECT * FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_T4L ORDER BY 1"));
    }

  // Job 3: adding a key that is there is refused at once, and a change of a row that someone else
  // changed meanwhile is refused.
  [Fact]
  public void table_screen_refusals()
    { db.item("ZZZZ_T4", false);
      db.real("INSERT INTO I_ABC_REAL_MAST_ZZZZ.ZZZZ_T4(ITEM,NAME,PRICE)VALUES('A01','Apple',1)");
      using (client c = new client("TABLE_EN.TXT", db.head_s + "PROGRAM=INPUT,&IT,?_M?_T4\n" + item_sql_s + item_form_s))
        { c.key(Keys.Return);
          c.key(Keys.Left);
          c.key(Keys.Down);
          c.type("2");
          // Entering an existing key in add mode is refused at once, without Return.
          c.type("A01");
          Assert.Contains("Exists", c.line(2));
          c.key(Keys.Escape);
          c.key(Keys.Up);
          c.type("3");
          // Changes the row on another session while the client is editing it.
          db.real("UPDATE I_ABC_REAL_MAST_ZZZZ.ZZZZ_T4 SET NAME='Other'");
          c.type("X");
          c.key(Keys.Return);
          c.key(Keys.Return);
          // The refused change brings the screen back to its START state.
          Assert.Equal("START", c.z.program_o.now_kind_s);
        }
      // The other session's name stays, and Z_CHANGE remains NULL, so the client's change was not
      // written.
      Assert.Equal(new ArrayList {"A01|Other|"}, db.real("SELECT ITEM,NAME,Z_CHANGE FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_T4"));
    }

  // Job 3: an inquiry list; choosing a row opens the next screen, which reads that row's key.
  [Fact]
  public void inquiry()
    { db.item("ZZZZ_T4", false);
      db.real("INSERT INTO I_ABC_REAL_MAST_ZZZZ.ZZZZ_T4(ITEM,NAME,PRICE)VALUES('A01','Apple',120),('B02','Banana',80)");
      using (client c = new client("INQUIRY_EN.TXT", db.head_s + "PROGRAM=OUTPUT\nCONTROL=0\n" + item_sql_s + item_form_s
          + "PROGRAM=NOT\n=SET{CODE=$ITEM};SQL_SET{SHOWN}{SELECT NAME FROM ?_M?_T4 WHERE ITEM='?CODE?'};\n"
          + "WORK=CODE{3}\nWORK=SHOWN{20}\nDATA=D3{1}{}{}{}D3\n"))
        { c.key(Keys.Return);
          c.key(Keys.Left);
          c.key(Keys.Down);
          // Down then 0 chooses the second row, B02; the next screen's $ITEM carries that key.
          c.type("0");
          Assert.Equal("Banana", c.data("SHOWN"));
        }
    }

  // Job 4: the server's date and time, and the date fill-in of a D field.
  [Fact]
  public void today()
    { string day_s = (string)db.real("SELECT TO_CHAR(NOW(),'YYYYMMDD')")[0];
      using (client c = new client("TODAY_EN.TXT", db.head_s + "PROGRAM=NOT\n=SET{T=_TODAY,TT=_TODAY_TIME};\n"
          + "WORK=T{8}\nWORK=TT{17}\nDATA=DAY{8,0,D}{}{}{}Day\nDATA=D3{1}{}{}{}D3\n"))
        { Assert.Equal(day_s, c.data("T"));
          // Date plus nine time digits: 17 characters, the width of WORK TT.
          Assert.Matches("^" + day_s + "[0-9]{9}$", c.data("TT"));
          c.type("15");
          c.key(Keys.Return);
          // Only the day was typed; the year and month come from the first six characters of
          // day_s.
          Assert.Equal(day_s.Substring(0, 6) + "15", c.data("DAY"));
        }
    }
  // Rows reach the script as strings (NULL, CHAR padding, date-times, numbers); _SQL_LIMIT caps
  // one query only.
  [Fact]
  public void values_and_limit()
    { using (client c = new client("VALUES_EN.TXT", db.head_s + "PROGRAM=NOT\n"
          + "=SQL_SET{A,B,C,D,E}{SELECT CAST(NULL AS CHAR(3)),CAST('ab' AS CHAR(5)),CAST('2024-01-02 03:04:05.678' AS TIMESTAMP),"
          + "CAST('2024-01-02' AS DATE),CAST(5 AS DECIMAL(9,2))};\n"
          + "=SET{_SQL_LIMIT=2};SQL1{SELECT * FROM GENERATE_SERIES(1,5)};SET{L1=_SQL1_COUNT};\n"
          + "=SQL2{SELECT * FROM GENERATE_SERIES(1,5)};SET{L2=_SQL2_COUNT};\n"
          + "WORK=A{9}\nWORK=B{9}\nWORK=C{20}\nWORK=D{20}\nWORK=E{9}\nWORK=L1{9}\nWORK=L2{9}\nDATA=D3{1}{}{}{}D3\n"))
        { Assert.Equal(new string[] {"", "ab", "20240102030405678", "20240102", "5.00", "2", "5"},
              new string[] {c.data("A"), c.data("B"), c.data("C"), c.data("D"), c.data("E"), c.data("L1"), c.data("L2")});
        }
    }

  // An error inside a transaction undoes that statement only; ROLLBACK undoes the rest. A missing
  // table is P_NOT_EXIST, which DROP_TABLE passes over.
  [Fact]
  public void transactions()
    { db.item("ZZZZ_T6", false);
      // BEGIN, a failing INSERT, then COMMIT keeps A01 and B02. The later ROLLBACK discards C03,
      // and DROP_TABLE on a missing table raises nothing.
      using (client c = new client("TRAN_EN.TXT", db.head_s + "PROGRAM=NOT\n"
          + "=SQL{BEGIN TRANSACTION};SQL{INSERT INTO ?_M?_T6(ITEM)VALUES('A01')};\n"
          + "=SQL{INSERT INTO ?_M?_NONE(ITEM)VALUES('X')}SET{E=_DB_ERROR};\n"
          + "=SQL{INSERT INTO ?_M?_T6(ITEM)VALUES('B02')};SQL{COMMIT TRANSACTION};\n"
          + "=SQL{BEGIN TRANSACTION};SQL{INSERT INTO ?_M?_T6(ITEM)VALUES('C03')};SQL{ROLLBACK TRANSACTION};\n"
          + "=DROP_TABLE{?_M?_NONE};\n"
          + "WORK=E{20}\nDATA=D3{1}{}{}{}D3\n"))
        { Assert.Empty(c.dialog_a);
          Assert.Equal("P_NOT_EXIST", c.data("E"));
        }
      // Confirms the failed statement undid neither A01 nor B02, and that C03 is gone.
      Assert.Equal(new ArrayList {"A01", "B02"}, db.real("SELECT ITEM FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_T6 ORDER BY 1"));
    }

  // Each login kind and side has its own role; LOGIN is the script's login; another database kind
  // is refused by name.
  [Fact]
  public void connections()
    { using (client c = new client("LOGIN_EN.TXT", db.head_s + "PROGRAM=NOT\n"
          + "=SQL_SET{U1}{SELECT SESSION_USER};DBO_SQL_SET{U2}{SELECT SESSION_USER};\n"
          + "=SET{_LOGIN_ID=_LOGIN_ID_ADMIN};LOGIN_SQL_SET{U3}{SELECT SESSION_USER};\n"
          + "=SET{_REAL_TEST='TEST'};SQL_SET{U4}{SELECT SESSION_USER};\n"
          + "=SET{_DB_SOFT='M2019'};SQL{SELECT 1}SET{E=_ERROR};\n"
          + "WORK=U1{20}\nWORK=U2{20}\nWORK=U3{20}\nWORK=U4{20}\nWORK=E{80}\nDATA=D3{1}{}{}{}D3\n"))
        { Assert.Equal(new string[] {"i_abc_real_inp", "i_abc_real_dbo", "postgres", "i_abc_test_inp"},
              new string[] {c.data("U1"), c.data("U2"), c.data("U3"), c.data("U4")});
          // Another database kind makes SQL fail with an _ERROR that names it.
          Assert.Contains("M2019", c.data("E"));
        }
    }

  // The @ fixed values of the side, in name order, carry the versions the start checks.
  [Fact]
  public void fixed_values()
    { using (client c = new client("FIX_EN.TXT", db.head_s + "PROGRAM=NOT\nDATA=D3{1}{}{}{}D3\n"))
        { Assert.Equal(0, c.z.program_o.read_etc());
          // fix_a is in name order, so entry 1 is ZZZZ_VERSION2.
          Assert.Equal("ZZZZ_VERSION2", ((ic_data)c.z.fix_a[1]).name_s);
          db.real("UPDATE I_ABC_REAL_MAST_ZZZZ.ZZZZ_I_FIX_TABLE SET ZZZZ_DATA='2' WHERE ZZZZ_NAME='ZZZZ_VERSION2'");
          try
            { Assert.Equal(1, c.z.program_o.read_etc());
              Assert.StartsWith("@ZZZZ_VERSION2(2) > 1", c.z.err_s);
            }
          finally {db.real("UPDATE I_ABC_REAL_MAST_ZZZZ.ZZZZ_I_FIX_TABLE SET ZZZZ_DATA='1' WHERE ZZZZ_NAME='ZZZZ_VERSION2'");}
        }
    }

  // The dictionary's checks of a column reach the screen as &ALIAS.CHECK... entries, from which
  // _LEFTn builds the join to the lookup table.
  [Fact]
  public void dictionary_checks()
    { db.real("DROP TABLE IF EXISTS I_ABC_REAL_MAST_ZZZZ.ZZZZ_T7", "CREATE TABLE I_ABC_REAL_MAST_ZZZZ.ZZZZ_T7(ITEM CHAR(3),CUST CHAR(3))",
              "DROP TABLE IF EXISTS I_ABC_REAL_MAST_ZZZZ.ZZZZ_T7C", "CREATE TABLE I_ABC_REAL_MAST_ZZZZ.ZZZZ_T7C(CUST CHAR(3),KIND CHAR(1))",
              "DELETE FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_I_DICTIONARY_TABLE WHERE ZZZZ_DATA_NAME='CUST'",
              "INSERT INTO I_ABC_REAL_MAST_ZZZZ.ZZZZ_I_DICTIONARY_TABLE(ZZZZ_DATA_NAME,ZZZZ_CHECK,ZZZZ_CHECK61,ZZZZ_CHECK62,ZZZZ_CHECK64)"
              + "VALUES('CUST','LISTBOX21','?_M?_T7C','CUST','?_X?.KIND=''A''')");
      // The dictionary row gives CUST a lookup: table ?_M?_T7C, column CUST and condition
      // ?_X?.KIND='A' ('' inside the SQL literal is one quote). {,&CU} ties the field to alias CU.
      using (client c = new client("DIC_EN.TXT", db.head_s + "PROGRAM=OUTPUT,&OD,?_M?_T7\nTABLE=&CU,?_M?_T7C\n=SET{L=_LEFT2};\n"
          + "WORK=L{200}\nSQL=SELECT ITEM,CUST FROM ?_M?_T7 OD\nFORM0=  @@@ @@@\nDATA=ITEM{3}{}{}{}Item\nDATA={,&CU}CUST{3}{}{}{}Cust\n"))
        { Assert.Empty(c.dialog_a);
          // ?_X? becomes the alias CU, the condition is wrapped in parentheses, and cancelled
          // lookup rows are excluded.
          Assert.Equal("LEFT JOIN I_ABC_REAL_MAST_ZZZZ.ZZZZ_T7C CU ON OD.CUST=CU.CUST AND(CU.KIND='A') AND CU.Z_CANCEL IS NULL", c.data("L"));
        }
    }
}
