using System;
using System.Collections;

// database layer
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

  public ic_sql(ic_z i_z)
    {z = i_z;}

  // prefix of the framework's own tables: REAL, master, permission ZZZZ
  public string m_real_dbo_zzzz()
    {return z.db_o.db("_M_","REAL","DBO","ZZZZ",z.db_s);}

  public void sql_close(int i_commit_rollback, int i_sw)
    {
    }

  int not_yet()
    { z.err_s = "database not there yet";
      z.db_error_s = "P_CONNECT";
      sql_a.Clear();
      return 1;
    }

  public int sql_dbo_zzzz(string i_sql_s) {return not_yet();}
  public int sql_dbo_zzzz(ArrayList o_a, string i_sql_s) {return not_yet();}
  public int sql_dbo_zzzz(string i_sql_s, params string[] i_value_sx) {return not_yet();}
  public int sql_dbo_zzzz_real_test(string i_sql_s) {return not_yet();}
  public int sql_usr(string i_sql_s, string i_usr_s) {return not_yet();}
  public int sql_usr(ArrayList o_a, string i_sql_s, string i_usr_s) {return not_yet();}
  public int sql_same(string i_sql_s) {return not_yet();}
  public int sql_sel(ArrayList o_a, string i_sel_s, string i_sel_test_s, string i_sql_s) {return not_yet();}
  public int sql(ArrayList o_a, string i_kind_s, string i_real_test_s, string i_usr_s, string i_x_s,
                 string i_sql_s, string i_file_s, string i_append_s, string i_encoding_s) {return not_yet();}
  public string sql_date() {not_yet(); return z.datetime(DateTime.Now,0).Substring(0,8);}
  public string sql_time() {not_yet(); return z.datetime(DateTime.Now,0).PadRight(17,'0').Substring(0,17);}
  public int select_etc(ArrayList o_a, string i_mark_s) {return not_yet();}
  public int set_table(ArrayList io_table_a, string i_alias_s, string i_table_s, string i_usr_s) {return not_yet();}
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
