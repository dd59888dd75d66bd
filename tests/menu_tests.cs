using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Setup run, menu mode, job mode with log-in, child jobs. Menu and job mode read an option file,
// which the install-key check refuses; so these tests start the client on a program file, then set
// what a read option file would have given (system ABC on the tests' PostgreSQL) and run the steps
// of ic_sc.on_load that follow z.option.
[Collection("client")]
public class menu_tests
{
  const string SETUP_S = "S1";
  const string M_S = "I_ABC_REAL_MAST_ZZZZ.ZZZZ_I_";

  // The client in menu mode (a code ending in 00) or job mode, started the way on_load goes on after
  // a read option file; children it starts are recorded, not run.
  static client behind(string i_job_s)
    { client c = new client(new string[] {"EN", "30/600", "START.TXT"},
                            x => x.file("START.TXT", "PROGRAM=NOT\nDATA=D{1}{}{}{}D\n"));
      ic_z z = c.z;

      while (0 < z.program_list_o.a.Count)
        { z.program_o.end();
          z.program_list_o.del_last();
        }
      z.program_list_o = new ic_program_list(z);
      z.program_c = 'M';
      z.lang_system_s = "EN";
      z.server_name_s = Environment.MachineName.ToUpper();
      z.system_s = "ABC";
      z.set_db_soft("P15");
      z.setup_s = SETUP_S;
      z.instance_s = db.port_s;
      z.system_name_s = "ABC";
      z.exe_option_s = z.exe_param_s + " " + z.server_name_s + "_ABC.I";
      z.menu0_s = i_job_s.Substring(0, 4);
      z.menu1_s = i_job_s.Substring(4, 2);
      z.menu2_s = i_job_s.Substring(6, 2);
      z.menu3_s = i_job_s.Substring(8, 2);
      z.job_s = i_job_s;
      z.exe_name_s = recorder(c);
      if ("00" != z.job_s.Substring(8, 2))
        { z.program_c = 'J';
          z.sw_exe = 9;
          Assert.Equal(0, c.sc_o.read_etc());
        }
      Assert.Equal(0, z.window_begin());
      if ('J' != z.program_c)
          Assert.Equal(0, z.init_fix());
      Assert.Equal(0, z.read_program());
      c.sc_o.main(Keys.None, false, -1);
      Application.DoEvents();
      return c;
    }

  // In place of the client's own program: a script that writes the arguments of each start as a
  // line (TAB between them) to CHILD.TXT.
  static string recorder(client c)
    { string s = c.file("CHILD.SH", "#!/bin/sh\nline=$(printf '%s\\t' \"$@\")\necho \"$line\" >> CHILD.TXT\n");
      System.Diagnostics.Process.Start("chmod", "+x " + s).WaitForExit();
      return s;
    }

  // The argument lists of the starts so far, in text order (waits until there are i_cnt).
  static string[][] children(client c, int i_cnt)
    { string s = Path.Combine(c.drive_s, "I/TMP/CHILD.TXT");
      string[] line_sx = new string[0];

      for (int i = 0; 100 > i && i_cnt > line_sx.Length; i++)
        { Thread.Sleep(100);
          if (File.Exists(s))
              line_sx = File.ReadAllLines(s);
        }
      Assert.Equal(i_cnt, line_sx.Length);
      Array.Sort(line_sx, StringComparer.Ordinal);
      return Array.ConvertAll(line_sx, x => x.TrimEnd('\t').Split('\t'));
    }

  static void person(string i_person_s, string i_password_s, string i_limit_s)
    { db.real("DELETE FROM " + M_S + "SECURITY_TABLE WHERE ZZZZ_PERSON='" + i_person_s + "'",
              "INSERT INTO " + M_S + "SECURITY_TABLE(ZZZZ_PERSON,ZZZZ_PASSWORD,ZZZZ_PERSON_NAME,ZZZZ_PERMISSION,"
              + "ZZZZ_PASSWORD_LIMIT_DATE)VALUES('" + i_person_s + "','" + ic_password.pwd(i_person_s, SETUP_S, i_password_s)
              + "','Name of " + i_person_s + "','ZZZZ','" + i_limit_s + "')");
    }

  // The test job TEST010101: log-in asked (security ' '), part of its program in TEST010199 (COPY1),
  // rights for the persons named. Its BEGIN lists its menu level with the rights column (TEST010102,
  // security P, is no one's); D='E' stops it with an error on a line that ends in emoji text.
  static void job(params string[] i_person_sx)
    { db.real("DELETE FROM " + M_S + "MENU_TABLE WHERE ZZZZ_MENU0='TEST'",
              "DELETE FROM " + M_S + "PROGRAM_TABLE WHERE ZZZZ_JOB LIKE 'TEST%'",
              "DELETE FROM " + M_S + "SECURITY_JOB_TABLE WHERE ZZZZ_JOB='TEST010101'",
              "DELETE FROM " + M_S + "ERROR_TABLE WHERE ZZZZ_JOB='TEST010101'",
              "INSERT INTO " + M_S + "MENU_TABLE(ZZZZ_LANG,ZZZZ_MENU0,ZZZZ_MENU1,ZZZZ_MENU2,ZZZZ_MENU3,ZZZZ_COPY1,ZZZZ_SECURITY,ZZZZ_MENU)"
              + "VALUES('EN','TEST','01','01','01','TEST010199',' ','Test job'),('EN','TEST','01','01','02',' ','P','Other job')",
              "INSERT INTO " + M_S + "PROGRAM_TABLE(ZZZZ_JOB,ZZZZ_SEQ,ZZZZ_PROGRAM)VALUES('TEST010101',1,'PROGRAM=NOT'),"
              + "('TEST010101',2,'=SET{RAN=''YES''};SQL1_MENU{99};'),"
              + "('TEST010101',3,'=L1:SQL1_NEXT{,,,M3,,,OK}JUMP{E1};SET{RIGHTS=RIGHTS+M3+OK};BACK{L1};'),('TEST010101',4,'=E1:NOP{};'),"
              + "('TEST010199',1,'WORK=RAN{3}'),('TEST010199',2,'WORK=M3{2}'),('TEST010199',3,'WORK=OK{1}'),"
              + "('TEST010199',4,'WORK=RIGHTS{12}'),('TEST010199',5,'DATA=D{1}{}{}{}D'),"
              + "('TEST010199',6,'=IF{D=''E''}SET{RAN=NOPE};SET{OK=''" + new string(' ', 60).Replace(" ", "\U0001F600") + "''};')");
      foreach (string s in i_person_sx)
          db.real("INSERT INTO " + M_S + "SECURITY_JOB_TABLE(ZZZZ_PERSON,ZZZZ_JOB)VALUES('" + s + "','TEST010101')");
    }

  static void login(client c, string i_person_s, string i_password_s)
    { c.key(Keys.Home);
      c.type(i_person_s);
      c.key(Keys.Return);
      c.key(Keys.Home);
      c.type(i_password_s);
      c.key(Keys.Return);
    }

  // Job 1: the setup settings are taken (database passwords kept with pwddb), the key is refused
  // and no option file is written.
  [Fact]
  public void setup()
    { string server_s = Environment.MachineName.ToUpper();

      using (client c = new client(new string[] {"EN", "30/600", "I_SERVER\\SET_I.TXT"}, x =>
               { Directory.CreateDirectory(Path.Combine(x.drive_s, "I/TMP/I_SERVER"));
                 File.Copy(Path.Combine(client.ROOT_S, "002_part/I_SERVER/SET_I.TXT"), Path.Combine(x.drive_s, "I/TMP/I_SERVER/SET_I.TXT"));
                 Directory.CreateDirectory(Path.Combine(x.drive_s, "I/FILE/ABC.I/BIN"));
                 File.WriteAllText(Path.Combine(x.drive_s, "I/FILE/ABC.I/BIN/" + server_s + "_ABC.CFG"), "");
               }))
        { Assert.Equal(1, c.z.sw_setup);
          Assert.Equal(" (SETUP)", c.z.person_s);
          foreach (string s in new string[] {"ABC", "Test system", "P15", db.port_s, SETUP_S, "pw Real", "pw Test", "pw Link", "no key"})
            { c.type(s);
              c.key(Keys.Return);
            }
          Assert.Equal("ABC", c.z.system_s);
          Assert.Equal("Test system", c.z.system_name_s);
          Assert.Equal("P", c.z.db_s);
          Assert.Equal(db.port_s, c.z.instance_s);
          Assert.Equal(SETUP_S, c.z.setup_s);
          Assert.Equal(ic_password.pwddb("pw Real", "_PASSWORD_REAL", c.z, "IN"), c.z.password_real_s);
          Assert.Equal("pw Real", ic_password.pwddb(c.z.password_real_s, "_PASSWORD_REAL", c.z, "OUT"));
          Assert.Equal("pw Test", ic_password.pwddb(c.z.password_test_s, "_PASSWORD_TEST", c.z, "OUT"));
          Assert.Equal("pw Link", ic_password.pwddb(c.z.password_link_s, "_PASSWORD_LINK", c.z, "OUT"));
          Assert.Equal("NG", c.z.password64_check_s);
          Assert.Contains("KEY NG", c.line(2));
          Assert.False(File.Exists(Path.Combine(c.drive_s, "I/FILE/ABC.I/BIN/" + server_s + "_ABC.I")));
          Assert.Empty(c.dialog_a);
        }
    }

  // An option file with a seal is refused: menu and job mode stop there.
  [Fact]
  public void option_file()
    { using (client c = new client(new string[] {"EN", "30/600", "VM_ABC.I", "ZZZZ000000", "REAL"},
               x => File.WriteAllText(Path.Combine(x.drive_s, "I/BIN/VM_ABC.I"),
                        "EN\tVM\tABC\tP15\tS1\t" + db.port_s + "\tABC\t\t\t\t" + ic_password.pwd32set("KEY", null) + "\n")))
        { Assert.Equal(1, c.dialog_a.Count);
          Assert.EndsWith("VM_ABC.I NG", ((string)c.dialog_a[0]).Trim());
          Assert.True(c.form_o.IsDisposed);
        }
    }

  // Job 2: the menu lists the level; a code opens its level or starts its job (ZZZZ010121 here, whose
  // program comes from the program table); after the job the menu comes back; 00 (Escape) goes up a
  // level and leaves at the top.
  [Fact]
  public void menu()
    { person("P1", "PW1", "");
      using (client c = behind("ZZZZ000000"))
        { Assert.Equal("[Menu]", c.line(1).Trim());
          Assert.StartsWith("01 System", c.line(4));
          c.type("01");
          c.key(Keys.Return);
          Assert.Equal("[System]", c.line(1).Trim());
          c.type("01");
          c.key(Keys.Return);
          Assert.Equal("ZZZZ010100", c.z.job_s);
          Assert.StartsWith("21 Change password", c.line(4));
          c.type("21");
          c.key(Keys.Return);
          Assert.Equal('J', c.z.program_c);
          Assert.Equal("(Change password)", c.line(1).Trim());
          foreach (string s in new string[] {"P1", "PW1", "PW2", "PW2"})
            { c.type(s);
              c.key(Keys.Return);
            }
          Assert.Equal(new ArrayList {ic_password.pwd("P1", SETUP_S, "PW2")},
                       db.real("SELECT ZZZZ_PASSWORD FROM " + M_S + "SECURITY_TABLE WHERE ZZZZ_PERSON='P1'"));
          Assert.Equal('M', c.z.program_c);
          Assert.Equal("[Persons]", c.line(1).Trim());
          c.key(Keys.Escape);
          Assert.Equal("ZZZZ010000", c.z.job_s);
          c.key(Keys.Escape);
          Assert.Equal("[Menu]", c.line(1).Trim());
          c.key(Keys.Escape);
          Assert.True(c.form_o.IsDisposed);
          Assert.Empty(c.dialog_a);
        }
    }

  // Job 3: a job code started alone asks for the log-in; a person without rights to the job is
  // refused; after a good log-in the name shows and the job runs, its menu level marks the entry
  // the person has no rights to (+). Its error is logged.
  [Fact]
  public void job_login()
    { person("P1", "PW1", "");
      person("P2", "PW2", "");
      job("P1");
      using (client c = behind("TEST010101"))
        { Assert.Equal("(Test job)", c.line(1).Trim());
          Assert.Equal("PASSWORD", c.z.program_o.now_kind_s);
          login(c, "P2", "PW2");
          Assert.Equal("PASSWORD", c.z.program_o.now_kind_s);
          Assert.Equal("", c.data("RAN"));
          login(c, "P1", "PW1");
          Assert.Equal("DATA", c.z.program_o.now_kind_s);
          Assert.StartsWith("Name of P1", c.line(1));
          Assert.Equal("YES", c.data("RAN"));
          Assert.Equal("01-02+", c.data("RIGHTS"));
          Assert.Empty(c.dialog_a);
          c.type("E");
          c.key(Keys.Return);
          Assert.Single(c.dialog_a);
          Assert.StartsWith("Data name [NOPE] not found [D] SET{RAN=NOPE};SET{OK='\U0001F600",
                            (string)db.real("SELECT ZZZZ_ERROR FROM " + M_S + "ERROR_TABLE WHERE ZZZZ_JOB='TEST010101'")[0]);
        }
    }

  // A wrong password counts up ZZZZ_ERROR_COUNT; from the fifth on, and for an expired password, the
  // log-in starts ZZZZ010121 for the person and refuses.
  [Fact]
  public void wrong_password()
    { person("P3", "PW3", "");
      person("P4", "PW4", "20000101");
      job("P3", "P4");
      using (client c = behind("TEST010101"))
        { for (int i = 1; 5 >= i; i++)
            { login(c, "P3", "BAD");
              Assert.Contains(i + "/5", c.line(2));
            }
          Assert.Equal(new ArrayList {"5"}, db.real("SELECT ZZZZ_ERROR_COUNT FROM " + M_S + "SECURITY_TABLE WHERE ZZZZ_PERSON='P3'"));
          login(c, "P3", "PW3");
          Assert.Equal("PASSWORD", c.z.program_o.now_kind_s);
          login(c, "P4", "PW4");
          Assert.Contains("Change Password", c.line(2));
          Assert.Equal("PASSWORD", c.z.program_o.now_kind_s);
          string[][] a = children(c, 2);
          Assert.Equal(new string[] {"EN", "30/600", c.z.server_name_s + "_ABC.I", "ZZZZ010121", "REAL", "ZZZZ_ARG_PERSON=P3"}, a[0]);
          Assert.Equal("ZZZZ_ARG_PERSON=P4", a[1][5]);
          Assert.Empty(c.dialog_a);
        }
    }

  // A window in a job with a person logged in (as password() leaves it); F1-F4 and EXE_I there start
  // children. Its setup and system are empty, as they are in a child started in file mode.
  static client parent()
    { client c = new client(new string[] {"EN", "30/600", "START.TXT"},
                            x => x.file("START.TXT", "PROGRAM=NOT\nDATA=D{1}{}{}{}D\n=EXE_I{TEST010102}{ZZZZ_ARG_X=1};\n"));
      c.z.program_c = 'J';
      c.z.job_s = "TEST010101";
      c.z.exe_option_s = "30/600 VM_ABC.I";
      c.z.exe_name_s = recorder(c);
      c.z.sw_security = c.z.SECURITY_ON;
      c.z.person_s = "P1";
      c.z.permission_s = "ZZZZ";
      c.z.person_name_s = "Name of P1";
      c.z.pass_date_s = c.z.datetime(DateTime.Now, 0).Substring(0, 8);
      return c;
    }

  // A child started with the arguments a parent gave it. It cannot read the option file (the check),
  // so it starts in file mode: a program file takes the option file's place, and the job and side
  // arguments, which file mode reads as program files, are empty files.
  static client child(string[] i_arg_sx)
    { string[] arg_sx = (string[])i_arg_sx.Clone();

      arg_sx[2] = "CHILD.TXT";
      return new client(arg_sx, x =>
        { x.file("CHILD.TXT", "PROGRAM=NOT\nDATA=D{1}{}{}{}D\n");
          x.file(arg_sx[3], "");
          x.file(arg_sx[4], "");
        });
    }

  // Job 4: F1-F4 and EXE_I start the client for a job with the person's log-in handed over; the
  // child started within the token's window takes the log-in.
  [Fact]
  public void child_jobs()
    { using (client c = parent())
        { foreach (Keys k in new Keys[] {Keys.F1, Keys.F2, Keys.F3, Keys.F4})
              c.key(k);
          c.type("1");
          c.key(Keys.Return);
          string[][] a = children(c, 5);
          Assert.Equal(new string[] {"TEST0101", "TEST010102", "ZZZZ010101", "ZZZZ010111", "ZZZZ010201"},
                       Array.ConvertAll(a, x => x[3]));
          foreach (string[] x in a)
            { Assert.Equal(new string[] {"EN", "30/600", "VM_ABC.I"}, new string[] {x[0], x[1], x[2]});
              Assert.Equal(new string[] {"ZZZZ_ARG_PERSON=P1", "ZZZZ_ARG_PERMISSION=ZZZZ", "ZZZZ_ARG_PERSON_NAME=Name of P1",
                                         "ZZZZ_ARG_ADMIN=1"}, new string[] {x[5], x[6], x[7], x[8]});
              Assert.Matches("^ZZZZ_ARG_PASS=[0-9A-F]{15}$", x[9]);
            }
          Assert.Equal(new string[] {"ZZZZ_ARG_BEGIN_ENTER=BEGIN_ENTER", "ZZZZ_ARG_JOB=TEST010101"}, new string[] {a[2][10], a[2][11]});
          Assert.Equal("ZZZZ_ARG_X=1", a[1][10]);
          using (client k = child(a[2]))
            { Assert.Equal(k.z.SECURITY_ON, k.z.sw_security);
              Assert.Equal("P1", k.z.person_s);
            }
        }
    }

  // The token is refused ten seconds after it was made: the child asks for the log-in again.
  [Fact]
  public void token_window()
    { using (client c = parent())
        { c.key(Keys.F1);
          DateTime t = DateTime.Now;
          string[] arg_sx = children(c, 1)[0];
          Thread.Sleep(t.AddTicks(-(t.Ticks % TimeSpan.TicksPerSecond)).AddSeconds(10) - DateTime.Now);
          using (client k = child(arg_sx))
              Assert.Equal(k.z.SECURITY_OFF, k.z.sw_security);
        }
    }
}
