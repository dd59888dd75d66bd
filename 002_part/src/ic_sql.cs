using System;
using System.Collections;
using System.Text.RegularExpressions;
using Npgsql;

// database layer: PostgreSQL through Npgsql. One database i_<system>; names are schema.table.
// Connections are kept per login kind and side; the texts BEGIN/COMMIT/ROLLBACK TRANSACTION are
// transaction control, everything else runs in autocommit.
public class ic_sql
{
  ic_z z;
  public ArrayList sql_a   = new ArrayList();
  public ArrayList table_a = new ArrayList();
  public string table_top_s        = "";
  public string table_top_sys_s    = "";
  public string table_permission_s = "";
  public string table_name_s       = "";
  public string table_mast_work_s  = "";
  Hashtable connection_h  = new Hashtable();   // kind, side, user, password -> connection
  Hashtable transaction_h = new Hashtable();   // connection -> its open transaction
  NpgsqlConnection same_o = null;              // connection of the last BEGIN TRANSACTION
  int cancel = -1;                             // column of Z_CANCEL in the last result
  int datetime_sw = 0;                         // z.datetime's layout of date-times: 1 in files

  public ic_sql(ic_z i_z)
    {z = i_z;}

  // prefix of the framework's own tables: REAL, master, permission ZZZZ
  public string m_real_dbo_zzzz()
    {return z.db_o.db("_M_","REAL","DBO","ZZZZ",z.db_s);}

  // Ends the open transactions; i_sw 0 also closes the connections.
  public void sql_close(int i_commit_rollback, int i_sw)
    { foreach (NpgsqlTransaction t in transaction_h.Values)
        { try
            { if (z.COMMIT == i_commit_rollback) t.Commit();
              else t.Rollback();
            }
          catch (Exception e) {z.err_s = e.Message;}
        }
      transaction_h.Clear();
      if (0 != i_sw)
          return;
      foreach (NpgsqlConnection o in connection_h.Values)
          o.Close();
      connection_h.Clear();
      same_o = null;
    }

  // The connection of a login kind (INP, OUT, DBO, LOGIN; "" is z.inp_out_s) and side (REAL,
  // TEST). LOGIN is the person's login (in lower case, as PostgreSQL folds names); the others are
  // the role i_<system>_<side>_<kind> with the side's password.
  int connect(ref NpgsqlConnection o_o, string i_usr_s, string i_real_test_s)
    { string user_s, password_s, key_s;
      int    port;

      if (z.equal(z.db_s, "M", "O", "I"))
        { z.err_s = "DB_SOFT[" + z.db_soft_s + "] NOT SERVED (PostgreSQL only)";
          z.db_error_s = z.db_s + "_NOT_SERVED";
          return 1;
        }
      if ("" == i_usr_s) i_usr_s = z.inp_out_s;
      if ("LOGIN" == i_usr_s)
        { user_s     = z.program_o.login_id_s.ToLower();
          password_s = z.program_o.login_password_s;
        }
      else
        { user_s     = ("I_" + z.system_s + "_" + i_real_test_s + "_" + i_usr_s).ToLower();
          password_s = ic_password.pwddb("REAL" == i_real_test_s ? z.password_real_s : z.password_test_s,
                                         "_PASSWORD_" + i_real_test_s, z, "OUT");
        }
      key_s = i_usr_s + "\t" + i_real_test_s + "\t" + user_s + "\t" + password_s;
      if (null != (o_o = (NpgsqlConnection)connection_h[key_s]))
          return 0;
      int.TryParse(z.instance_s, out port);
      NpgsqlConnectionStringBuilder b = new NpgsqlConnectionStringBuilder();
      b.Host           = z.server_name_s;
      b.Port           = 0 < port ? port : 5432;
      b.Database       = ("I_" + z.system_s).ToLower();
      b.Username       = user_s;
      b.Password       = password_s;
      b.Timeout        = Math.Min(z.timeout_connect, 1024);
      b.CommandTimeout = z.timeout_sql;
      b.Pooling        = false;
      try
        { o_o = new NpgsqlConnection(b.ConnectionString);
          o_o.Open();
          // z.sql_string doubles backslashes, and date8_select_s slices an ISO date.
          using (NpgsqlCommand c = new NpgsqlCommand("SET standard_conforming_strings=off;SET DateStyle='ISO, YMD'", o_o))
              c.ExecuteNonQuery();
        }
      catch (Exception e)
        { z.err_s = "CONNECT " + user_s + "@" + b.Host + ":" + b.Port + "/" + b.Database + " " + e.Message;
          z.db_error_s = "P_CONNECT";
          return 1;
        }
      connection_h[key_s] = o_o;
      return 0;
    }

  int run(ArrayList o_a, string i_usr_s, string i_real_test_s, string i_sql_s, string[] i_value_sx)
    { NpgsqlConnection o = null;

      if (0 == connect(ref o, i_usr_s, i_real_test_s))
          return execute(o, o_a, i_sql_s, i_value_sx);
      z.sql_s = i_sql_s;
      z.sql_limit = z.db_record_cnt = z.db_column_cnt = z.db_affected_cnt = 0;
      sql_a.Clear();
      if (null != o_a) o_a.Clear();
      return 1;
    }

  // Runs one text. o_a null: sql_a gets the first row; otherwise o_a gets all rows, row after
  // row. Values are strings: NULL "", CHAR without its padding, date-times as z.datetime gives
  // them. Inside a transaction a failing statement is undone alone (a savepoint), as on SQL Server.
  int execute(NpgsqlConnection i_o, ArrayList o_a, string i_sql_s, string[] i_value_sx)
    { NpgsqlTransaction t = (NpgsqlTransaction)transaction_h[i_o];
      string s = i_sql_s.Trim().ToUpper();
      int    limit = z.sql_limit, i;
      object v;

      z.sql_limit = 0;
      z.db_error_s = "";
      z.sql_s = i_sql_s;
      z.db_record_cnt = z.db_column_cnt = z.db_affected_cnt = 0;
      cancel = -1;
      sql_a.Clear();
      if (null != o_a) o_a.Clear();
      try
        { if ("BEGIN TRANSACTION" == s)
            { if (null == t) transaction_h[i_o] = i_o.BeginTransaction();
              same_o = i_o;
              return 0;
            }
          if ("COMMIT TRANSACTION" == s || "ROLLBACK TRANSACTION" == s)
            { transaction_h.Remove(i_o);
              if (null != t && "COMMIT TRANSACTION" == s) t.Commit();
              else if (null != t) t.Rollback();
              return 0;
            }
          if (null != t) t.Save("ic_sql");
          using (NpgsqlCommand c = new NpgsqlCommand(i_sql_s, i_o, t))
            { c.CommandTimeout = z.timeout_sql;
              for (i = 0; null != i_value_sx && i_value_sx.Length > i; i++)
                  c.Parameters.AddWithValue("p" + i, i_value_sx[i]);
              using (NpgsqlDataReader r = c.ExecuteReader())
                { z.db_column_cnt = r.FieldCount;
                  for (i = 0; r.FieldCount > i; i++)
                      if ("Z_CANCEL" == r.GetName(i).ToUpper()) cancel = i;
                  while ((0 == limit || limit > z.db_record_cnt) && r.Read())
                    { for (i = 0; r.FieldCount > i; i++)
                        { v = r.GetValue(i);
                          if (v is DBNull)               v = "";
                          else if (v is DateTime)        v = z.datetime((DateTime)v, datetime_sw);
                          else if ("bpchar" == r.GetPostgresType(i).InternalName) v = ((string)v).TrimEnd(' ');
                          else                           v = v.ToString();
                          if (null != o_a)                 o_a.Add(v);
                          else if (0 == z.db_record_cnt) sql_a.Add(v);
                        }
                      z.db_record_cnt++;
                    }
                  r.Close();
                  z.db_affected_cnt = Math.Max(r.RecordsAffected, 0);
                  if (0 == z.db_column_cnt) z.db_record_cnt = z.db_affected_cnt;
                }
            }
          if (null != t) t.Release("ic_sql");
        }
      catch (Exception e)
        { PostgresException p = e as PostgresException;
          z.db_error_s = null == p ? "P_ERROR"
                       : z.equal(p.SqlState, "42P01", "42704", "42883") ? "P_NOT_EXIST" : "P" + p.SqlState;
          z.err_s = e.Message;
          z.db_record_cnt = z.db_column_cnt = z.db_affected_cnt = 0;
          sql_a.Clear();
          if (null != o_a) o_a.Clear();
          if (null != t && null != p)
            { try {t.Rollback("ic_sql");} catch (Exception) {}
            }
          return 1;
        }
      return 0;
    }

  // framework tables (DBO, REAL)
  public int sql_dbo_zzzz(string i_sql_s)
    {return run(null, "DBO", "REAL", i_sql_s, null);}
  public int sql_dbo_zzzz(ArrayList o_a, string i_sql_s)
    {return run(o_a, "DBO", "REAL", i_sql_s, null);}
  // values bound as @p0, @p1, ... (text; the SQL casts where it needs another type)
  public int sql_dbo_zzzz(string i_sql_s, params string[] i_value_sx)
    {return run(null, "DBO", "REAL", i_sql_s, i_value_sx);}

  // keep values (!NAME) on the DBO login of the command's side
  public int sql_dbo_zzzz_real_test(string i_sql_s)
    {return run(null, "DBO", z.real_test_s, i_sql_s, null);}

  // the script's login kind, the command's side
  public int sql_usr(string i_sql_s, string i_usr_s)
    {return run(null, i_usr_s, z.real_test_s, i_sql_s, null);}
  public int sql_usr(ArrayList o_a, string i_sql_s, string i_usr_s)
    {return run(o_a, i_usr_s, z.real_test_s, i_sql_s, null);}
  // values bound as @p0, @p1, ... (text)
  public int sql_usr(string i_sql_s, string i_usr_s, string[] i_value_sx)
    {return run(null, i_usr_s, z.real_test_s, i_sql_s, i_value_sx);}

  // on the connection of the open transaction, else as sql_usr with z.inp_out_s
  public int sql_same(string i_sql_s)
    { NpgsqlConnection o = same_o;

      if (null != o && null != transaction_h[o])
          return execute(o, null, i_sql_s, null);
      return run(null, "", z.real_test_s, i_sql_s, null);
    }

  // the list of a screen; also tells which column is Z_CANCEL
  public int sql_sel(ArrayList o_a, string i_sel_s, string i_sel_test_s, string i_sql_s)
    { int i = run(o_a, i_sel_s, "TEST" == i_sel_test_s ? "TEST" : z.real_test_s, i_sql_s, null);

      z.db_cancel = cancel;
      return i;
    }

  // the server's date yyyyMMdd and time yyyyMMddHHmmssfff (the client's when there is no server)
  public string sql_date()
    { if (0 != run(null, "", z.real_test_s, "SELECT " + z.db_o.date8_select_s, null))
          return z.datetime(DateTime.Now, 0).Substring(0, 8);
      return (string)sql_a[0];
    }
  public string sql_time()
    { if (0 != run(null, "", z.real_test_s, "SELECT " + z.db_o.date_select_s, null))
          return z.datetime(DateTime.Now, 0).PadRight(17, '0');
      return ((string)sql_a[0]).PadRight(17, '0');
    }

  // @ fixed values and % switches of the side in z.test_s, in name order
  public int select_etc(ArrayList o_a, string i_mark_s)
    { ArrayList a = new ArrayList();

      if (0 != run(a, "DBO", z.test_s, "SELECT ZZZZ_NAME,ZZZZ_DATA,ZZZZ_TYPE FROM "
                   + z.db_o.db("_M_", z.test_s, "DBO", "ZZZZ", z.db_s)
                   + "_I_FIX_TABLE WHERE ZZZZ_MARK=@p0 AND Z_CANCEL IS NULL ORDER BY ZZZZ_NAME", new string[] {i_mark_s}))
          return 1;
      o_a.Clear();
      for (int i = 0; a.Count > i; i += 3)
          o_a.Add(new ic_data((string)a[i], (string)a[i + 1], (string)a[i + 2], z));
      return 0;
    }

  // &ALIAS.TABLE, and the checks of the table's columns from the dictionary ' '
  public int set_table(ArrayList io_table_a, string i_alias_s, string i_table_s, string i_usr_s)
    { z.set_name_data(io_table_a, i_alias_s + ".TABLE", i_table_s);
      return checks(io_table_a, i_alias_s, i_table_s, " ");
    }

  // DICTIONARY=NAME, SET_DICTIONARY{@NAME[,DEFAULT]}: the checks of the tables set so far from the
  // dictionary NAME, or from the one the @ fixed value NAME names (DEFAULT when there is none)
  public int set_dictionary(ArrayList io_table_a, string i_s)
    { string[] x_sx = i_s.Trim().Split(',');
      string   dictionary_s = x_sx[0].Trim();
      int      i = 0;
      ic_data  data_o = null;

      if (dictionary_s.StartsWith("@"))
        { if (0 == z.get_name(ref data_o, z.fix_a, dictionary_s.Substring(1).ToUpper()))
              dictionary_s = data_o.data_s;
          else if (1 < x_sx.Length)
              dictionary_s = x_sx[1].Trim();
          else
            { z.err_s = "DICTIONARY [" + i_s + "] NOT FOUND";
              return 1;
            }
        }
      for (i = 0; io_table_a.Count > i; i++)
        { data_o = (ic_data)io_table_a[i];
          if (data_o.name_s.StartsWith("&") && data_o.name_s.EndsWith(".TABLE")
              && 0 != checks(io_table_a, data_o.name_s.Substring(0, data_o.name_s.Length - 6), data_o.data_s, dictionary_s))
              return 1;
        }
      return 0;
    }

  // for each column of the table that the dictionary knows: &ALIAS.CHECK&COLUMN and
  // &ALIAS.CHECK61&COLUMN ... CHECK66&COLUMN
  int checks(ArrayList io_table_a, string i_alias_s, string i_table_s, string i_dictionary_s)
    { ArrayList a = new ArrayList();
      int i, j;

      if (0 != run(a, "DBO", "REAL", "SELECT ZZZZ_DATA_NAME,ZZZZ_CHECK,ZZZZ_CHECK61,ZZZZ_CHECK62,ZZZZ_CHECK63,"
                   + "ZZZZ_CHECK64,ZZZZ_CHECK65,ZZZZ_CHECK66 FROM " + m_real_dbo_zzzz() + "_I_DICTIONARY_TABLE D"
                   + " WHERE ZZZZ_DICTIONARY=CAST(@p1 AS CHAR(10)) AND Z_CANCEL IS NULL AND EXISTS(SELECT 1 FROM PG_ATTRIBUTE"
                   + " WHERE ATTRELID=TO_REGCLASS(@p0) AND 0<ATTNUM AND NOT ATTISDROPPED AND ATTNAME=LOWER(D.ZZZZ_DATA_NAME))",
                   new string[] {i_table_s, i_dictionary_s}))
          return 1;
      for (i = 0; a.Count > i; i += 8)
        { z.set_name_data(io_table_a, i_alias_s + ".CHECK&" + a[i], (string)a[i + 1]);
          for (j = 2; 8 > j; j++)
              z.set_name_data(io_table_a, i_alias_s + ".CHECK6" + (j - 1) + "&" + a[i], (string)a[i + j]);
        }
      return 0;
    }

  // SQL_FILE / SQL_FILE2: the rows into a file, laid out as WRITE1 does (CSV when the name ends in
  // CSV, else TAB), date-times as yyyy-MM-dd HH:mm:ss.fff, which INSERT_FILE reads back
  public int sql(ArrayList o_a, string i_kind_s, string i_real_test_s, string i_usr_s, string i_x_s,
                 string i_sql_s, string i_file_s, string i_append_s, string i_encoding_s)
    { ArrayList a = new ArrayList();
      ic_write  write_o = new ic_write(z);
      string    s, t;
      int       i, j;

      datetime_sw = 1;
      i = run(a, i_usr_s, i_real_test_s, i_sql_s, null);
      datetime_sw = 0;
      if (0 != i)
          return 1;
      if (0 != write_o.open(i_file_s, i_append_s, i_encoding_s))
          return 5;
      for (i = 0; a.Count > i; i += z.db_column_cnt)
        { s = t = "";
          for (j = 0; z.db_column_cnt > j; j++)
              s += t + z.csv_out(ref t, (string)a[i + j], i_file_s);
          if (0 != write_o.write(s))
              return 5;
        }
      write_o.close();
      return 0;
    }

  // the table's parts: prefix up to the last dot, bare name, permission, MAST or WORK, and the
  // prefix of the ZZZZ schema of its side (I_ABC_REAL_MAST_ABCD.ABCD_ITEM: I_ABC_REAL_MAST_ABCD.,
  // ABCD_ITEM, ABCD, MAST, I_ABC_REAL_MAST_ZZZZ.)
  public int define_table(string i_table_s, string i_usr_s)
    { int i = i_table_s.LastIndexOf('.');
      string[] x_sx = (0 > i ? "" : i_table_s.Substring(0, i)).Split('.')[0].Split('_');

      table_top_s        = i_table_s.Substring(0, i + 1);
      table_name_s       = i_table_s.Substring(i + 1);
      table_permission_s = x_sx[x_sx.Length - 1];
      table_mast_work_s  = 2 > x_sx.Length || "MAST" != x_sx[x_sx.Length - 2].ToUpper() ? "WORK" : "MAST";
      table_top_sys_s    = z.db_o.db("_MX", 3 > x_sx.Length || "TEST" != x_sx[x_sx.Length - 3].ToUpper() ? "REAL" : "TEST",
                                     "DBO", "ZZZZ", z.db_s);
      return 0;
    }

  // 0 the table is there, 1 it is not. i_sw 0: table_a gets NAME, TYPE pairs in the type words of
  // ic_z.type; i_sw 1: table_a keeps the table's name for create_table(...,"",...).
  public int get_table(string i_table_s, int i_sw, string i_usr_s)
    { if (0 != run(table_a, i_usr_s, z.real_test_s, "SELECT UPPER(ATTNAME),CASE WHEN T LIKE 'numeric%' THEN 'DECIMAL'"
                   + " WHEN T IN('integer','bigint','smallint') THEN 'INT' WHEN T IN('double precision','real') THEN 'FLOAT'"
                   + " WHEN T LIKE 'timestamp%' THEN 'DATETIME' WHEN T='date' THEN 'DATE' WHEN T LIKE 'character(%' THEN 'CHAR'"
                   + " ELSE 'VARCHAR' END FROM (SELECT ATTNAME,ATTNUM,FORMAT_TYPE(ATTTYPID,ATTTYPMOD) T FROM PG_ATTRIBUTE"
                   + " WHERE ATTRELID=TO_REGCLASS(@p0) AND 0<ATTNUM AND NOT ATTISDROPPED) A ORDER BY ATTNUM", new string[] {i_table_s}))
          return 5;
      if (0 == table_a.Count)
        { z.err_s = "TABLE [" + i_table_s + "] NOT FOUND";
          return 1;
        }
      if (1 == i_sw)
        { table_a.Clear();
          table_a.Add(i_table_s);
        }
      return 0;
    }

  // CREATE_TABLE1/2{TABLE}{NAME TYPE[*][(n[,m])],...}{KEY,...}: TYPE* (and NCHAR, NVARCHAR) is the
  // national kind, DATETIME the database's; characters default to ' ' and numbers to 0, NOT NULL.
  // The names of opt3 make the primary key; CREATE_TABLE1 adds the audit columns.
  public int create_table(string i_table_s, string i_cols_s, string i_opt3_s, string i_x_s, string i_usr_s, string i_cmd_s)
    { string s = "", t;
      Match m;

      foreach (string x_s in Regex.Split(i_cols_s, @",(?![^(]*\))"))
        { if ("" == x_s.Trim()) continue;
          if (!(m = Regex.Match(x_s, @"^\s*(\S+)\s+([A-Za-z]+)(\*?)\s*(\(.*\))?\s*$")).Success)
            { z.err_s = "COLUMN [" + x_s.Trim() + "] NG";
              return 1;
            }
          t = m.Groups[2].Value.ToUpper();
          if ("NCHAR" == t || "CHAR" == t && "" != m.Groups[3].Value) t = z.db_o.sql_nchar_s;
          else if ("NVARCHAR" == t || "VARCHAR" == t && "" != m.Groups[3].Value) t = z.db_o.sql_nvarchar_s;
          else if ("DATETIME" == t) t = z.db_o.sql_datetime_s;
          s += ("" == s ? "" : ",") + m.Groups[1].Value + " " + t + m.Groups[4].Value
             + ("E" == z.type(t) ? "" : " " == z.type(t) ? " DEFAULT ' ' NOT NULL" : " DEFAULT 0 NOT NULL");
        }
      return run(null, i_usr_s, z.real_test_s, "CREATE TABLE " + i_table_s + "(" + s
                 + ("CREATE_TABLE1" == i_cmd_s ? "," + z.z_create() : "")
                 + ("" == i_opt3_s.Trim() ? "" : ",PRIMARY KEY(" + i_opt3_s + ")") + ")", null);
    }

  // COPY_TABLE: the columns of the table get_table(...,1,...) found
  public int create_table(string i_table_s, string i_x_s, string i_usr_s)
    {return run(null, i_usr_s, z.real_test_s, "CREATE TABLE " + i_table_s + "(LIKE " + table_a[0] + " INCLUDING DEFAULTS)", null);}

  // CREATE_INDEX{TABLE}{N}{NAME,...}{U/C} makes the index <table>N (U unique; C is a plain index
  // here); DROP_INDEX{TABLE}{N} drops it, N 1 when not given. define_table has run.
  public int create_index(string i_table_s, string i_no_s, string i_cols_s, string i_kind_s, string i_usr_s)
    { return run(null, i_usr_s, z.real_test_s, "CREATE " + ("U" == i_kind_s ? "UNIQUE " : "") + "INDEX "
                 + z.db_o.ix_s + table_name_s + i_no_s + " ON " + i_table_s + "(" + i_cols_s + ")", null);
    }
  public int drop_index(string i_table_s, int i_no, string i_usr_s)
    {return drop_index(i_table_s, i_no, 0, i_usr_s);}
  public int drop_index(string i_table_s, int i_no, int i_sw, string i_usr_s)
    { define_table(i_table_s, i_usr_s);
      return run(null, i_usr_s, z.real_test_s, "DROP INDEX " + table_top_s + z.db_o.ix_s + table_name_s + i_no, null);
    }

  // CREATE_OBJECT{NAME}{KIND}{SQL}: CREATE VIEW NAME AS SQL, CREATE FUNCTION NAME SQL, ...
  public int create_object(string i_name_s, string i_kind_s, string i_sql_s, string i_x_s, string i_usr_s)
    { string kind_s = object_kind(i_kind_s);

      return run(null, i_usr_s, z.real_test_s, "CREATE " + kind_s + " " + i_name_s + ("VIEW" == kind_s ? " AS " : " ") + i_sql_s, null);
    }
  // DROP_OBJECT{NAME}{KIND}; a trigger is named TRIGGER(TABLE)
  public int drop_object(string i_name_s, string i_kind_s, string i_usr_s)
    { string kind_s = object_kind(i_kind_s);

      if ("TRIGGER" == kind_s && i_name_s.EndsWith(")") && 0 < i_name_s.IndexOf('('))
          i_name_s = i_name_s.Substring(0, i_name_s.IndexOf('(')) + " ON "
                   + i_name_s.Substring(i_name_s.IndexOf('(') + 1).TrimEnd(')');
      return run(null, i_usr_s, z.real_test_s, "DROP " + kind_s + " " + i_name_s, null);
    }
  string object_kind(string i_kind_s)
    {return "FUNC" == i_kind_s ? "FUNCTION" : "PROC" == i_kind_s ? "PROCEDURE" : "TRIG" == i_kind_s ? "TRIGGER" : i_kind_s;}

  // GRANT{TABLE}{ALL}{""|PUBLIC|LINK}: to the INP and OUT roles of the side, to everyone, or to the
  // role i_<system>_link. define_table has run.
  public int grant_all(string i_table_s, string i_kind_s, string i_to_s, string i_usr_s, int i_sw)
    { string to_s = ("I_" + z.system_s + "_" + z.real_test_s + "_").ToLower();

      to_s = "PUBLIC" == i_to_s ? "PUBLIC" : "LINK" == i_to_s ? ("I_" + z.system_s + "_LINK").ToLower() : to_s + "inp," + to_s + "out";
      return run(null, i_usr_s, z.real_test_s, "GRANT USAGE ON SCHEMA " + table_top_s.TrimEnd('.') + " TO " + to_s
                 + ";GRANT " + i_kind_s + " ON " + i_table_s + " TO " + to_s, null);
    }

  // GRANT_PERMISSION / REVOKE_PERMISSION{TABLE}{SELECT,UPDATE,...}{PERSON}{LNK}: the privileges (ALL
  // when none are named) of a person's login. LNK changes nothing here (one database).
  public int grant_permission(string i_cmd_s, string i_table_s, string i_permission_s, string i_person_s, string i_lnk_s, string i_usr_s)
    { string permission_s = "" == i_permission_s.Trim() ? "ALL" : i_permission_s;

      return run(null, i_usr_s, z.real_test_s, "REVOKE_PERMISSION" == i_cmd_s
                 ? "REVOKE " + permission_s + " ON " + i_table_s + " FROM " + i_person_s
                 : "GRANT USAGE ON SCHEMA " + table_top_s.TrimEnd('.') + " TO " + i_person_s
                   + ";GRANT " + permission_s + " ON " + i_table_s + " TO " + i_person_s, null);
    }

  // a SELECT of a table of this database: TEXT TABLE [ALIAS] [WHERE CONDITION]
  public string link_set(string i_text_s, string i_table_s, string i_alias_s, string i_where_s)
    { return i_text_s + " " + i_table_s + ("" == i_alias_s ? "" : " " + i_alias_s)
           + ("" == i_where_s.Trim() ? "" : " WHERE " + i_where_s);
    }
}
