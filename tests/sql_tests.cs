using System;
using System.Collections;
using System.Windows.Forms;
using Npgsql;
using Xunit;

// The database of the tests: system ABC on the PostgreSQL that tests/run starts (port IC_PG_PORT).
public static class db
{
  public static readonly string port_s = Environment.GetEnvironmentVariable("IC_PG_PORT") ?? "5432";
  // First screen of a test program: points the client at the database, then opens the next screen.
  public static readonly string head_s = "PROGRAM=NOT\n=SET{_SYSTEM='ABC'};SET{_DB_SOFT='P15'};SET{_INSTANCE='"
      + port_s + "'};EXIT{+1};\nDATA=D{1}{}{}{}D\n";
  public const string z_s = "Z_CANCEL TIMESTAMP,Z_CANCEL_PERSON CHAR(8) DEFAULT ' ' NOT NULL,Z_CHANGE TIMESTAMP,"
      + "Z_CHANGE_PERSON CHAR(8) DEFAULT ' ' NOT NULL,Z_ADD TIMESTAMP DEFAULT NOW() NOT NULL,Z_ADD_PERSON CHAR(8) DEFAULT ' ' NOT NULL,"
      + "Z_LAST_COMPUTER CHAR(15) DEFAULT ' ' NOT NULL,Z_LAST_JOB CHAR(10) DEFAULT ' ' NOT NULL";

  // Runs SQL texts as the given role (its side's owner) and answers the rows of the last one, each
  // row its columns joined by '|'.
  public static ArrayList run(string i_user_s, params string[] i_sql_sx)
    { ArrayList a = new ArrayList();
      using (NpgsqlConnection o = new NpgsqlConnection("Host=127.0.0.1;Port=" + port_s + ";Database=i_abc;Pooling=false;Username=" + i_user_s))
        { o.Open();
          foreach (string s in i_sql_sx)
            { a.Clear();
              using (NpgsqlCommand c = new NpgsqlCommand(s, o))
              using (NpgsqlDataReader r = c.ExecuteReader())
                  while (r.Read())
                    { string[] v_sx = new string[r.FieldCount];
                      for (int i = 0; r.FieldCount > i; i++)
                          v_sx[i] = Convert.ToString(r.GetValue(i));
                      a.Add(string.Join("|", v_sx));
                    }
            }
        }
      return a;
    }
  public static ArrayList real(params string[] i_sql_sx) {return run("i_abc_real_dbo", i_sql_sx);}

  // A fresh item table on the REAL (and TEST) side.
  public static void item(string i_name_s, bool i_test_b)
    { foreach (string side_s in i_test_b ? new string[] {"real", "test"} : new string[] {"real"})
          run("i_abc_" + side_s + "_dbo", "DROP TABLE IF EXISTS I_ABC_" + side_s + "_MAST_ZZZZ." + i_name_s,
              "CREATE TABLE I_ABC_" + side_s + "_MAST_ZZZZ." + i_name_s + "(ITEM CHAR(3) NOT NULL PRIMARY KEY,"
              + "NAME VARCHAR(20) DEFAULT ' ' NOT NULL,PRICE DECIMAL(7) DEFAULT 0 NOT NULL," + z_s + ")");
    }
}

[Collection("client")]
public class sql_tests
{
  // Job 1: SQL commands of sections, their counts and cursors, and the error branch.
  [Fact]
  public void sections()
    { db.item("ZZZZ_T1", true);
      db.item("ZZZZ_T2", false);
      db.real("INSERT INTO I_ABC_REAL_MAST_ZZZZ.ZZZZ_T2(ITEM,NAME,PRICE)VALUES('A01','Old',1),('Z99','Gone',9)");
      using (client c = new client("SQL_EN.TXT", db.head_s + "PROGRAM=NOT\n"
          + "=SQL{INSERT INTO ?_M?_T1(ITEM,NAME,PRICE)VALUES('A01','Apple',120)};\n"
          + "=SQL{INSERT INTO ?_M?_T1(ITEM,NAME,PRICE)VALUES('B02','Banana',80)};\n"
          + "=SQL{UPDATE ?_M?_T1 SET PRICE=PRICE+1};SET{N=_SQL_COUNT_123};\n"
          + "=SQL1{SELECT ITEM,NAME FROM ?_M?_T1 ORDER BY ITEM};\n"
          + "=L1:SQL1_NEXT{X,Y}JUMP{E1};SET{S=S+X+Y+','};BACK{L1};\n"
          + "=E1:SET{F=_ERROR};SQL1_FIRST{};SQL1_NEXT{X};\n"
          + "=SQL_SET{P2}{SELECT PRICE FROM ?_M?_T1 WHERE ITEM='B02'};\n"
          + "=SQL_REAL_TEST{INSERT INTO ?_M?_T1(ITEM,NAME,PRICE)VALUES('C03','Cherry',300)};\n"
          + "=SET{ITEM='D04',NAME='Date',PRICE=5};INSERT{?_M?_T1}{ITEM,NAME,PRICE};\n"
          + "=SET{ITEM='B02',NAME='Blueberry'};PROGRAM{?_M?_T1}{ITEM}{NAME}{3};\n"
          + "=SET{ITEM='A01'};PROGRAM{?_M?_T1}{ITEM}{}{1};\n"
          + "=REPLACE_ALL{?_M?_T2}{?_M?_T1}{ITEM}{NAME,PRICE}{}{};\n"
          + "=SQL{SELECT * FROM ?_M?_NONE}SET{E=_DB_ERROR};\n"
          + "WORK=S{60}\nWORK=N{3,0,+}\nWORK=E{20}\nWORK=F{20}\nWORK=X{3}\nWORK=Y{20}\n"
          + "WORK=ITEM{3}\nWORK=NAME{20}\nWORK=PRICE{7,0,+}\nWORK=P2{7,0,+}\nDATA=D2{1}{}{}{}D2\n"))
        { Assert.Empty(c.dialog_a);
          Assert.Equal("2", c.data("N"));
          Assert.Equal("A01Apple,B02Banana,", c.data("S"));
          Assert.Equal("NOT FOUND", c.data("F"));
          Assert.Equal("A01", c.data("X"));
          Assert.Equal("81", c.data("P2"));
          Assert.Equal("P_NOT_EXIST", c.data("E"));
          Assert.Equal(new ArrayList {"A01|Apple|121|x", "B02|Blueberry|81|", "C03|Cherry|300|", "D04|Date|5|"},
              db.real("SELECT ITEM,NAME,PRICE,CASE WHEN Z_CANCEL IS NULL THEN '' ELSE 'x' END FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_T1 ORDER BY 1"));
          Assert.Equal(new ArrayList {"C03"}, db.run("i_abc_test_dbo", "SELECT ITEM FROM I_ABC_TEST_MAST_ZZZZ.ZZZZ_T1"));
          Assert.Equal(new ArrayList {"A01|Old|x", "B02|Blueberry|", "C03|Cherry|", "D04|Date|", "Z99|Gone|x"},
              db.real("SELECT ITEM,NAME,CASE WHEN Z_CANCEL IS NULL THEN '' ELSE 'x' END FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_T2 ORDER BY 1"));
        }
    }
}
