using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Xunit;

// TIME behind the install-key check: I5TIME.Main runs on its arguments and stops at the option file, as it must;
// the test then sets what a read option file would have given and runs what Main runs after it, on Main's
// own statics (TIME.cs), against the database of system ABC that tests/run starts.
[Collection("client")]
public class time_tests
{
  static readonly Type TIME_O = typeof(ic_cgi).Assembly.GetType("I5TIME");
  ic_z z;
  string drive_s = client.tree();

  static object get(string i_name_s)
    {return TIME_O.GetField(i_name_s, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);}

  // A fresh I5TIME (its statics as at start) runs Main; the option file is refused. Then the option
  // file's values: language, server, system, database kind and instance (the port).
  void main(params string[] i_arg_sx)
    { Directory.CreateDirectory(Path.Combine(drive_s, "I/TMP/ABC.I/TEST"));
      Directory.CreateDirectory(Path.Combine(drive_s, "I/FILE/SHARE/MESSAGE"));
      Directory.CreateDirectory(Path.Combine(drive_s, "I/FILE/ABC.I/BIN"));
      File.WriteAllText(Path.Combine(drive_s, "I/FILE/ABC.I/BIN/" + Environment.MachineName.ToUpper() + "_ABC.I"),
          "JA\t" + Environment.MachineName.ToUpper() + "\tABC\tP15\tSETUP\t" + db.port_s + "\tDEMO\t\t\t\tSEAL\n");
      TIME_O.TypeInitializer.Invoke(null, null);
      TIME_O.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] {i_arg_sx});
      z = (ic_z)get("z");
      Assert.EndsWith(" NG", z.err_s);
      z.lang_system_s = "JA";
      z.server_name_s = "127.0.0.1";
      z.system_s = "ABC";
      z.instance_s = db.port_s;
      z.set_db_soft("P15");
    }

  // I5TIME.Main from its option file on (TIME.cs), the same calls in the same order; no client for NET SEND.
  void rest()
    { ArrayList menu_a = new ArrayList();
      string opt_s = (string)get("opt_s"), jobg_s = (string)get("jobg_s"), step_s = "", w_s;
      string menu0_s = (string)get("menu0_s"), menu1_s = (string)get("menu1_s"), menu2_s = (string)get("menu2_s"), menu3_s = (string)get("menu3_s");
      int sw_menu3 = (int)get("sw_menu3"), a = 1, i;
      if (0 != z.sw_cgi)
        { z.program_list_o = new ic_program_list(z);
          z.program_c = 'T';
          z.path_s = z.server_tmp_path();
          Assert.Equal(0, z.change_dir(z.path_s));
          jobg_s = z.job_s; menu0_s = z.job_s.Substring(0, 4); menu1_s = z.job_s.Substring(4, 2); menu2_s = z.job_s.Substring(6, 2); menu3_s = z.job_s.Substring(8, 2);
          sw_menu3 = 1;
          opt_s = "TEST" == z.test_s ? "TRACE" : "ONE";
        }
      Assert.Equal(0, z.program_o.read_etc());
      if ("TRACE" == opt_s || "TEST" == z.test_s) {z.sw_trace_s = "1"; z.trace(0, "TIME_TRACE(" + z.job_s + ")");}
      if (z.equal(opt_s, "ALL", "AT")) step_s = ">";
      else if (!z.equal(opt_s, "ONE", "TRACE"))
        { z.err_s = z.equal(opt_s, "TIME", "RUN") ? "STATUS(" + opt_s + ") NG" : "START_TIME" == opt_s ? "[START TIME < NOW+2]" : "OPTION(" + opt_s + ") NG";
          goto L3;
        }
      if (menu1_s[0] < '5') {z.err_s = "menu1<'50'"; goto L3;}
      if (0 != z.sql_o.sql_dbo_zzzz(menu_a, "SELECT ZZZZ_MENU3,ZZZZ_MENU FROM " + z.sql_o.m_real_dbo_zzzz() + "_I_MENU_TABLE WHERE ZZZZ_LANG='" + z.lang_system_s + "' "
          + "AND ZZZZ_MENU0='" + menu0_s + "' AND  ZZZZ_MENU1='" + menu1_s + "' AND  ZZZZ_MENU2='" + menu2_s + "' AND  ZZZZ_MENU3"
          + (1 == sw_menu3 ? step_s + "='" + menu3_s + "' " : ">'00'") + ("TRACE" == opt_s ? "" : " AND ZZZZ_TEST IN(' '" + ("TEST" == z.test_s ? ",'TEST')" : ")"))
          + " AND Z_CANCEL IS NULL")) goto L3;
      if (0 == z.db_record_cnt) {z.err_s = "JOB NOT FOUND(" + z.job_s + ")"; goto L3;}
      z.program_list_o.add_last();
      for (i = 0; i < menu_a.Count; i = i + 2)
        { z.begin_time_s = z.datetime(DateTime.Now, 0);
          z.program_list_o.del_last();
          z.program_list_o.add_last();
          z.real_test_s = z.test_s;
          z.job_s = menu0_s + menu1_s + menu2_s + menu_a[i];
          z.job_name_s = (string)menu_a[i + 1];
          if ("" == z.jobg_begin_job_s) {z.jobg_begin_job_s = z.job_s; z.jobg_begin_menu_s = z.job_name_s;}
          z.update_time("RUN", "");
          if (1 == a) {a = 0; z.time_send("", z.jobg_job_s, "BEGIN", opt_s);}
          z.insert_time_log("", z.job_s, "START", z.job_name_s);
          if (0 != z.read_program() || 0 != z.program_o.fetch() || 0 != z.program_o.section("BEGIN", z.program_o.BEGIN)) goto L3;
          z.use_job(1);
          z.insert_time_log(z.begin_time_s, z.job_s, "STOP", z.job_name_s);
          if ("ALL" != opt_s && "AT" != opt_s) break;
        }
      z.job_s = jobg_s;
      z.update_time("", "");
      z.time_send(z.jobg_begin_time_s, z.job_s, "END", opt_s);
      z.err_s = "";
      goto L5;
    L3:
      z.end_time_s = z.datetime(DateTime.Now, 0);
      w_s = z.set_form_length(z.err_s + " " + z.err2_s + " " + z.err3_s, 200);
      z.update_time("ERROR", w_s);
      z.time_send(z.jobg_begin_time_s, z.job_s, "ERROR", w_s);
    L5:
      z.cgi_end();
    }

  // A job in the menu table (JA, permission ZZZZ, kind OUTPUT) and its program lines.
  static void job(string i_job_s, string i_name_s, params string[] i_line_sx)
    { db.real("DELETE FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_I_MENU_TABLE WHERE ZZZZ_MENU0||ZZZZ_MENU1||ZZZZ_MENU2||ZZZZ_MENU3='" + i_job_s + "'",
              "DELETE FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_I_PROGRAM_TABLE WHERE ZZZZ_JOB='" + i_job_s + "'",
              "INSERT INTO I_ABC_REAL_MAST_ZZZZ.ZZZZ_I_MENU_TABLE(ZZZZ_LANG,ZZZZ_MENU0,ZZZZ_MENU1,ZZZZ_MENU2,ZZZZ_MENU3,ZZZZ_PROGRAM_KIND,ZZZZ_MENU)"
              + " VALUES('JA','" + i_job_s.Substring(0, 4) + "','" + i_job_s.Substring(4, 2) + "','" + i_job_s.Substring(6, 2) + "','"
              + i_job_s.Substring(8, 2) + "','OUTPUT','" + i_name_s + "')");
      for (int i = 0; i_line_sx.Length > i; i++)
          db.real("INSERT INTO I_ABC_REAL_MAST_ZZZZ.ZZZZ_I_PROGRAM_TABLE(ZZZZ_JOB,ZZZZ_SEQ,ZZZZ_PROGRAM) VALUES('" + i_job_s + "'," + (i + 1) + ",'"
                  + i_line_sx[i].Replace("'", "''") + "')");
    }

  static ArrayList rows(string i_sql_s) {return db.real(i_sql_s);}

  string[] notices()
    {return File.ReadAllLines(Path.Combine(drive_s, "I/FILE/SHARE/MESSAGE/NOTICE_ABC.TXT"));}

  // Job 1: a job group of two steps; ALL runs both BEGIN sections in order (a file, then a row that sees the
  // status RUN), the status ends blank, the log has START and STOP per step, BEGIN and END go out; ONE runs one step.
  [Fact]
  public void batch()
    { db.run("i_abc_test_dbo", "DROP TABLE IF EXISTS I_ABC_TEST_MAST_ZZZZ.ZZZZ_TIME_DEMO",
             "CREATE TABLE I_ABC_TEST_MAST_ZZZZ.ZZZZ_TIME_DEMO(ZZZZ_JOB CHAR(10),ZZZZ_TEXT VARCHAR(40))");
      db.real("GRANT USAGE ON SCHEMA I_ABC_REAL_MAST_ZZZZ TO I_ABC_TEST", "GRANT SELECT ON I_ABC_REAL_MAST_ZZZZ.ZZZZ_I_TIME_TABLE TO I_ABC_TEST",
              "DELETE FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_I_TIME_TABLE", "DELETE FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_I_TIME_LOG_TABLE");
      job("ABCD500001", "WRITE", "* step 1: a file", "=WRITE1_OPEN{STEP1.TXT}{OT}{UTF-8};", "=WRITE1{'STEP1',_JOB,_JOB_NAME,_HHMM};", "=WRITE1_CLOSE{};");
      job("ABCD500002", "INSERT", "=SQL{INSERT INTO ?_M?_TIME_DEMO(ZZZZ_JOB,ZZZZ_TEXT) SELECT '?_JOB?',ZZZZ_STATUS||ZZZZ_RUN_JOB"
          + " FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_I_TIME_TABLE WHERE ZZZZ_JOB='ABCD5000'};");
      string tmp_s = Path.Combine(drive_s, "I/TMP/ABC.I/TEST");
      Process p = client.service(drive_s);
      try
        { main("ja", "30", "600", "test", "abc", "-", "09", "30", "abcd5000", "all", "-");
          rest();
          Assert.Equal("", z.err_s);
          Assert.Equal("STEP1\tABCD500001\tWRITE\t0930\n", File.ReadAllText(Path.Combine(tmp_s, "STEP1.TXT")));
          Assert.Equal(new ArrayList {"ABCD500002|RUNABCD500002"}, db.run("i_abc_test_dbo", "SELECT * FROM I_ABC_TEST_MAST_ZZZZ.ZZZZ_TIME_DEMO"));
          Assert.Equal(new ArrayList {"09|30|ABCD5000  |TEST|     |ABCD5000  |x"},
              rows("SELECT ZZZZ_HH,ZZZZ_MM,ZZZZ_JOB,ZZZZ_REAL_TEST,ZZZZ_STATUS,ZZZZ_RUN_JOB,CASE WHEN ZZZZ_END_TIME>ZZZZ_BEGIN_TIME THEN 'x' END FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_I_TIME_TABLE"));
          Assert.Equal(new ArrayList {"ABCD500001|START|0", "ABCD500001|STOP|17", "ABCD500002|START|0", "ABCD500002|STOP|17"},
              rows("SELECT ZZZZ_JOB,RTRIM(ZZZZ_KIND),LENGTH(ZZZZ_BEGIN_TIME) FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_I_TIME_LOG_TABLE WHERE ZZZZ_GROUP_JOB='ABCD5000' AND ZZZZ_HHMM='0930' ORDER BY 1,2"));
          File.Delete(Path.Combine(tmp_s, "STEP1.TXT"));
          main("ja", "30", "600", "test", "abc", "-", "09", "31", "abcd500002", "one", "-");
          rest();
        }
      finally {p.Kill();}
      Assert.False(File.Exists(Path.Combine(tmp_s, "STEP1.TXT")));
      Assert.Equal(2, db.run("i_abc_test_dbo", "SELECT * FROM I_ABC_TEST_MAST_ZZZZ.ZZZZ_TIME_DEMO").Count);
      Assert.Equal(new ArrayList {"ABCD500002|START", "ABCD500002|STOP"},
          rows("SELECT ZZZZ_JOB,RTRIM(ZZZZ_KIND) FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_I_TIME_LOG_TABLE WHERE ZZZZ_HHMM='0931' ORDER BY 1,2"));
      string[] x_sx = notices();
      Assert.Equal(4, x_sx.Length);
      Assert.EndsWith("\tABC\tTEST\tabcd5000\tBEGIN\tALL", x_sx[0]);
      Assert.Matches("\tABC\tTEST\tABCD5000  \tEND\t[0-9]{17} ALL$", x_sx[1]);
      Assert.EndsWith("\tabcd500002\tBEGIN\tONE", x_sx[2]);
      Assert.Matches("\tABCD500002\tEND\t[0-9]{17} ONE$", x_sx[3]);
    }

  // A step that fails gives status ERROR with its message, a START without STOP and the ERROR notice; the
  // options TIME, RUN and START_TIME are recorded as errors.
  [Fact]
  public void batch_errors()
    { db.real("DELETE FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_I_TIME_TABLE", "DELETE FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_I_TIME_LOG_TABLE");
      job("ABCD510001", "FAIL", "=SQL{INSERT INTO ?_M?_TIME_NONE(ZZZZ_JOB) VALUES('?_JOB?')};");
      Process p = client.service(drive_s);
      try
        { main("ja", "30", "600", "test", "abc", "-", "10", "00", "abcd510001", "one", "-");
          rest();
          string[] opt_sx = {"TIME", "RUN", "START_TIME"};
          for (int i = 0; opt_sx.Length > i; i++)
            { main("ja", "30", "600", "test", "abc", "-", "11", "0" + i, "abcd510001", opt_sx[i], "-");
              rest();
            }
        }
      finally {p.Kill();}
      Assert.Equal(new ArrayList {"1000|ERROR|ABCD510001|42P01: relation \"i_abc_test_mast_zzzz.zzzz_time_none\" does not exist [ BEGIN]",
                                  "1100|ERROR|ABCD510001|STATUS(TIME) NG", "1101|ERROR|ABCD510001|STATUS(RUN) NG", "1102|ERROR|ABCD510001|[START TIME < NOW+2]"},
          rows("SELECT ZZZZ_HH||ZZZZ_MM,ZZZZ_STATUS,ZZZZ_RUN_JOB,RTRIM(ZZZZ_MESSAGE) FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_I_TIME_TABLE WHERE ZZZZ_END_TIME>ZZZZ_BEGIN_TIME ORDER BY 1"));
      Assert.Equal(new ArrayList {"ABCD510001|START"}, rows("SELECT ZZZZ_JOB,RTRIM(ZZZZ_KIND) FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_I_TIME_LOG_TABLE"));
      string[] x_sx = notices();
      Assert.Equal(5, x_sx.Length);
      Assert.EndsWith("\tABC\tTEST\tabcd510001\tBEGIN\tONE", x_sx[0]);
      Assert.Matches("\tABC\tTEST\tABCD510001\tERROR\t[0-9]{17} 42P01: relation .* does not exist \\[ BEGIN\\]$", x_sx[1]);
      Assert.Matches("\tABC\tTEST\tABCD510001\tERROR\t[0-9]{17} STATUS\\(TIME\\) NG$", x_sx[2]);
    }

  [DllImport("libc")] static extern int dup(int i_fd);
  [DllImport("libc")] static extern int dup2(int i_fd, int i_fd2);
  [DllImport("libc")] static extern int close(int i_fd);

  // What i_o writes on file descriptor 1 (ic_cgi.begin writes there through Console.OpenStandardOutput()).
  static string stdout(Action i_o)
    { string file_s = Path.GetTempFileName();
      TextWriter out_o = Console.Out;
      int fd = dup(1);
      using (FileStream f = new FileStream(file_s, FileMode.Create))
          dup2((int)f.SafeFileHandle.DangerousGetHandle(), 1);
      try {i_o();}
      finally
        { dup2(fd, 1);
          close(fd);
          Console.SetOut(out_o);
        }
      string s = File.ReadAllText(file_s);
      File.Delete(file_s);
      return s;
    }

  // TIME in CGI mode on a PATH_INFO and a GET query: Main (refused at its option file), then ic_cgi.begin and
  // what Main runs after it; the page that comes out.
  string cgi(string i_path_info_s, string i_query_s)
    { Environment.SetEnvironmentVariable("REQUEST_METHOD", "GET");
      Environment.SetEnvironmentVariable("QUERY_STRING", i_query_s);
      main("ABC");
      try
        { return stdout(() =>
            { if (new ic_cgi(z).begin(i_path_info_s, new string[] {"ABC"})) rest();
              else z.cgi_end();
            });
        }
      finally
        { Environment.SetEnvironmentVariable("REQUEST_METHOD", null);
          Environment.SetEnvironmentVariable("QUERY_STRING", null);
        }
    }

  // Job 2: a CGI job's page: the header and head from ic_cgi.begin, what its HEAD and BODY wrote with the
  // query's #NAME values, and the end; a PATH_INFO that ic_cgi rejects gives its error page.
  [Fact]
  public void cgi_page()
    { job("ABCD800001", "PAGE", "=HEAD{<title>Hello ?#NAME?</title>};", "=BODY{<H1>Hello ?#NAME?</H1>};", "=BODY{<p>?_JOB? ?#CITY?</p>};");
      string[] x_sx = cgi("/cgi/test_ja_ABCD800001.html", "name=J%C3%BCrgen+M&City=K%C3%B6ln").Split('\n');
      Assert.Equal(new string[] {"Content-Type: text/html;", ""}, new string[] {x_sx[0], x_sx[1]});
      Assert.Equal(new string[] {"--></style>", "<title>hello J\u00fcrgen M</title>", "</head><body>", "<h1>hello J\u00fcrgen M</h1>",
                                 "<p>ABCD800001 K\u00f6ln</p>", "</body></html>", ""}, new ArraySegment<string>(x_sx, x_sx.Length - 7, 7));
      Assert.Single(rows("SELECT * FROM I_ABC_REAL_MAST_ZZZZ.ZZZZ_I_TIME_LOG_TABLE WHERE ZZZZ_JOB='ABCD800001' AND ZZZZ_KIND='STOP' AND ZZZZ_BEGIN_TIME='" + z.begin_time_s + "'"));
      Assert.EndsWith("--></style>\n</head><body>\n<p class=\"red\">PATH_INFO(JOB) </p>\n</body></html>\n", cgi("/cgi/test_ja_WBCD800001.html", ""));
    }

  string common(string i_name_s)
    { foreach (ic_data d in z.common_a)
          if (i_name_s == d.name_s) return d.data_s;
      return null;
    }

  // ic_cgi.begin on a PATH_INFO and a GET query: "" when it goes on, else its message.
  string begin(string i_path_info_s, string i_query_s, params string[] i_arg_sx)
    { Environment.SetEnvironmentVariable("REQUEST_METHOD", "GET");
      Environment.SetEnvironmentVariable("QUERY_STRING", i_query_s);
      z.err_s = "";
      bool b = false;
      stdout(() => b = new ic_cgi(z).begin(i_path_info_s, i_arg_sx));
      Environment.SetEnvironmentVariable("QUERY_STRING", null);
      Assert.Equal(b, "" == z.err_s);
      return z.err_s;
    }

  // ic_cgi's rules: the PATH_INFO grammar and the job code, the query's decoding and its errors.
  [Fact]
  public void cgi_rules()
    { z = new ic_z();
      Assert.Equal("(CGI) ....exe SYSTEM_NAME", begin("/cgi/test_ja_ABCD800001.html", "", "ABC", "X"));
      Assert.Equal("PATH_INFO(???)", begin("/cgi/test_ja_ABCD800001", "", "ABC"));
      Assert.Equal("PATH_INFO(length)", begin("/cgi/test_ja_ABCD80000.html", "", "ABC"));
      Assert.Equal("PATH_INFO(real/test)", begin("/cgi/prod_ja_ABCD800001.html", "", "ABC"));
      Assert.Equal("PATH_INFO(not(_))", begin("/cgi/test_ja-ABCD800001.html", "", "ABC"));
      Assert.Equal("PATH_INFO(JOB)", begin("/cgi/test_ja_ABCD810001.html", "", "ABC"));
      Assert.Equal("", begin("/app/real_en_abcd800001_x.htm", "x=", "abc"));
      Assert.Equal(new string[] {"REAL", "EN", "ABCD800001", "/app/real_en_", ".htm", "ABC"},
          new string[] {z.test_s, z.lang_s, z.job_s, z.cgi_info_begin_s, z.cgi_info_end_s, z.system_s});
      foreach (string s in new string[] {"WBCD800001", "XBCD800001", "YBCD800001", "ABCD80000", "ABCD80000A", "aBCD800001", "AB1D800001"})
          Assert.False(new ic_cgi(z).job(s), s);
      Assert.True(new ic_cgi(z).job("VBCD800001") && new ic_cgi(z).job("ZBCD809999"));
      Assert.Equal("", begin("/cgi/test_ja_ABCD800001.html", " name =J%C3%BCrgen+M+&A%3D1%2Cb%3D2=&_JOB=abcd800002", "ABC"));
      Assert.Equal(new string[] {"J\u00fcrgen M", "1", "2", "ABCD800002"}, new string[] {common("NAME"), common("A"), common("B"), z.job_s});
      Assert.Equal("NAME=VALUE[y]", begin("/cgi/test_ja_ABCD800001.html", "x=1&y", "ABC"));
      Assert.Equal("ENCODE VALUE[x=%4]", begin("/cgi/test_ja_ABCD800001.html", "x=%4", "ABC"));
      Assert.Equal("ENCODE NAME[%4=1]", begin("/cgi/test_ja_ABCD800001.html", "%4=1", "ABC"));
      Assert.Equal("_JOB[ABCD500001]", begin("/cgi/test_ja_ABCD800001.html", "_job=abcd500001", "ABC"));
    }

  // The install-key check: batch and CGI runs stop at the option file ("... NG") with the ERROR file written,
  // and the CGI run writes no page.
  [Fact]
  public void option_file()
    { string bin_s = drive_s + @"\I\FILE\ABC.I\BIN\" + Environment.MachineName.ToUpper() + "_ABC.I", msg_s = Path.Combine(drive_s, "I/FILE/SHARE/MESSAGE/");
      main("ja", "30", "600", "test", "abc", "-", "09", "30", "abcd5000", "all", "-");
      Assert.EndsWith(" ERROR(ABCD5000  )" + bin_s + " NG/" + Environment.NewLine, File.ReadAllText(msg_s + "ERROR_ABCD5000  .TXT"));
      Assert.Equal("", stdout(() => main("ABC")));
      Assert.EndsWith(" ERROR(CGI)" + bin_s + " NG/" + Environment.NewLine, File.ReadAllText(msg_s + "ERROR_CGI.TXT"));
    }
}
