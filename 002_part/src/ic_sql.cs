using System;
using System.Collections;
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
  // TEST). LOGIN is the person's login; the others are the role i_<system>_<side>_<kind> with the
  // side's password.
  int connect(ref NpgsqlConnection o_o, string i_usr_s, string i_real_test_s)
    { string user_s, password_s, key_s;
      int    port = 5432;

      if (z.equal(z.db_s, "M", "O", "I"))
        { z.err_s = "DB_SOFT[" + z.db_soft_s + "] NOT SERVED (PostgreSQL only)";
          z.db_error_s = z.db_s + "_NOT_SERVED";
          return 1;
        }
      if ("" == i_usr_s) i_usr_s = z.inp_out_s;
      if ("LOGIN" == i_usr_s)
        { user_s     = z.program_o.login_id_s;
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

      z.db_error_s = "";
      z.sql_s = i_sql_s;
      sql_a.Clear();
      if (0 != connect(ref o, i_usr_s, i_real_test_s))
        { if (null != o_a) o_a.Clear();
          z.db_record_cnt = z.db_column_cnt = z.db_affected_cnt = 0;
          return 1;
        }
      return execute(o, o_a, i_sql_s, i_value_sx);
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
                          else if (v is DateTime)        v = z.datetime((DateTime)v, 0);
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

  public int sql_dbo_zzzz_real_test(string i_sql_s) {return not_yet();}

  // the script's login kind, the command's side
  public int sql_usr(string i_sql_s, string i_usr_s)
    {return run(null, i_usr_s, z.real_test_s, i_sql_s, null);}
  public int sql_usr(ArrayList o_a, string i_sql_s, string i_usr_s)
    {return run(o_a, i_usr_s, z.real_test_s, i_sql_s, null);}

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

  // &ALIAS.TABLE, and for each column of the table that the dictionary knows
  // &ALIAS.CHECK&COLUMN and &ALIAS.CHECK61&COLUMN ... CHECK66&COLUMN
  public int set_table(ArrayList io_table_a, string i_alias_s, string i_table_s, string i_usr_s)
    { ArrayList a = new ArrayList();
      string[] x_sx = i_table_s.Split('.');
      int i, j;

      z.set_name_data(io_table_a, i_alias_s + ".TABLE", i_table_s);
      if (0 != run(a, "DBO", "REAL", "SELECT ZZZZ_DATA_NAME,ZZZZ_CHECK,ZZZZ_CHECK61,ZZZZ_CHECK62,ZZZZ_CHECK63,"
                   + "ZZZZ_CHECK64,ZZZZ_CHECK65,ZZZZ_CHECK66 FROM " + m_real_dbo_zzzz() + "_I_DICTIONARY_TABLE D"
                   + " WHERE Z_CANCEL IS NULL AND EXISTS(SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS"
                   + " WHERE TABLE_SCHEMA=LOWER(@p0) AND TABLE_NAME=LOWER(@p1) AND COLUMN_NAME=LOWER(D.ZZZZ_DATA_NAME))",
                   new string[] {1 < x_sx.Length ? x_sx[x_sx.Length - 2].Trim() : "", x_sx[x_sx.Length - 1].Trim()}))
          return 1;
      for (i = 0; a.Count > i; i += 8)
        { z.set_name_data(io_table_a, i_alias_s + ".CHECK&" + a[i], (string)a[i + 1]);
          for (j = 2; 8 > j; j++)
              z.set_name_data(io_table_a, i_alias_s + ".CHECK6" + (j - 1) + "&" + a[i], (string)a[i + j]);
        }
      return 0;
    }

  int not_yet()
    { z.err_s = "database not there yet";
      z.db_error_s = "P_CONNECT";
      sql_a.Clear();
      return 1;
    }

  public int sql(ArrayList o_a, string i_kind_s, string i_real_test_s, string i_usr_s, string i_x_s,
                 string i_sql_s, string i_file_s, string i_append_s, string i_encoding_s) {return not_yet();}
  public int set_dictionary(ArrayList io_table_a, string i_s) {return not_yet();}
  public int define_table(string i_table_s, string i_usr_s) {return not_yet();}
  public int get_table(string i_table_s, int i_sw, string i_usr_s) {return not_yet();}
  public int create_table(string i_table_s, string i_cols_s, string i_opt3_s, string i_x_s, string i_usr_s, string i_cmd_s) {return not_yet();}
  public int create_table(string i_table_s, string i_x_s, string i_usr_s) {return not_yet();}
  public int create_index(string i_table_s, string i_no_s, string i_cols_s, string i_kind_s, string i_usr_s) {return not_yet();}
  public int drop_index(string i_table_s, int i_no, string i_usr_s) {return not_yet();}
  public int drop_index(string i_table_s, int i_no, int i_sw, string i_usr_s) {return not_yet();}
  public int create_object(string i_name_s, string i_kind_s, string i_sql_s, string i_x_s, string i_usr_s) {return not_yet();}
  public int drop_object(string i_name_s, string i_kind_s, string i_usr_s) {return not_yet();}
  public int grant_all(string i_table_s, string i_kind_s, string i_to_s, string i_usr_s, int i_sw) {return not_yet();}
  public int grant_permission(string i_cmd_s, string i_permission_s, string i_table_s, string i_name_s, string i_to_s, string i_usr_s) {return not_yet();}
  public string link_set(string i_1_s, string i_2_s, string i_3_s, string i_4_s) {not_yet(); return i_1_s + " " + i_2_s;}
}
