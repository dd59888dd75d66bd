/*
 * Holds SQL text fragments for one database dialect and builds qualified name prefixes from them.
 * @set must run first: it resets shared defaults, then fills the dialect fields for SQL Server
 * ("M"), Oracle ("O"), DB2 ("I") or, for any other code, PostgreSQL. db then joins the real or
 * test, master or work fields that @set filled with a permission code. The other fields are left
 * for callers to splice into generated SQL, such as c_s for string concatenation and
 * lock1_s/lock2_s for row locks.
 */
using System;

public class
ic_db
	{
	public string m_real1_s = "";
	public string m_test1_s = "";
	public string w_real1_s = "";
	public string w_test1_s = "";

	public string m_real2_s = "";
	public string m_test2_s = "";
	public string w_real2_s = "";
	public string w_test2_s = "";
	public string link_s = "";

	public string cursor1_s = "";
	public string cursor2_s = "";
	public string set1_s = "";
	public string set2_s = "";
	public string c_s = "";
	public string e_s = ""; // scalar-sub query終了
	public string d_s = ""; // scalar-sub queryでの変数先頭記号
	public string from_dual_s = "";
	public string date_value_s = "";
	public string date_select_s = "";
	public string date8_select_s = "";
	public string substr_s = "";
	public string lock1_s = "";
	public string lock2_s = "";
	public string v_s = "";
	public string check1_type_s = "";
	public string ec_s = "";
	public string sql_yyyymm_s = "";
	public string sql_datetime_s = "";
	public string sql_null_s = "";
	public string end_s = "";
	public string sql_length_s = "";
	public string admin_s = "";
	public string ix_s = "";
	public string found_s = "";
	public string not_found_s = "";
	public string n_s = "";
	public string grant_add_s = "";
	public string sql_nchar_s = "";
	public string sql_nvarchar_s = "";
	public string sql_varchar_s = "";
	public string oracle_s = "";
	public string
	db	(string i_mw_s, string i_real_test_s, 
		string i_inp_out_s, string i_permission_s, string i_db_s)
		{
		if('M' == i_mw_s[1])//master
			return			
			("REAL" == i_real_test_s ? m_real1_s : m_test1_s) +
			("O" == i_db_s ? "DBO" : "")    +
			"_" + i_permission_s +
			("REAL" == i_real_test_s ? m_real2_s : m_test2_s)+
			('X' == i_mw_s[2] ? "" : i_permission_s)	;
		//work etc
		return
			("REAL" == i_real_test_s ? w_real1_s : w_test1_s) +
			("O" == i_db_s ? i_inp_out_s : "") +
			"_" + i_permission_s +
			("REAL" == i_real_test_s ? w_real2_s : w_test2_s)+
			('X' == i_mw_s[2] ? "" : i_permission_s)		;
		}
	/// <summary>
	/// Always returns 0. Fields assigned before the branches are reset on every call, so a branch
	/// that leaves one alone keeps that default; for example, v_s stays "V_" except for SQL Server.
	/// found_s and not_found_s are set only for "M" and are not reset, so they keep any earlier
	/// value.
	/// </summary>
	public int
	@set		(string i_db_s, string i_system_s, string i_db_soft_s)
		{
		check1_type_s = "CHAR,NCHAR,DECIMAL,INT,FLOAT,"
				+ "VARCHAR,NVARCHAR,DATETIME";
		from_dual_s = "";
		v_s = "V_";
		e_s = ";";
		d_s = "D";
		ix_s = "";
		sql_length_s = "LENGTH";

		grant_add_s = "";
		oracle_s = "";

		if("M" == i_db_s)//MS
			{
			// SQL Server variables start with "@", so d_s and, further down, v_s use it instead of
			// the defaults.
			d_s = "@";	


			m_real1_s = "I_" + i_system_s + "_REAL_MAST";
			m_real2_s = ".DBO.";
			m_test1_s = "I_" + i_system_s + "_TEST_MAST";
			m_test2_s = ".DBO.";
			w_real1_s = "I_" + i_system_s + "_REAL_WORK";
			w_real2_s = ".DBO.";
			w_test1_s = "I_" + i_system_s + "_TEST_WORK";
			w_test2_s = ".DBO.";


		
			link_s = ".";
			c_s = "+";
			end_s = "";
			ec_s = ",";
			cursor1_s = "DECLARE";
			cursor2_s = "CURSOR FOR";
			set1_s = "SELECT";
			set2_s = "=";
			date_value_s = "GETDATE()";
			date_select_s = "GETDATE()";
			// CONVERT style 112 renders yyyymmdd; CHAR(8) keeps all of it, while sql_yyyymm_s uses
			// CHAR(6) to cut it to yyyymm.
			date8_select_s =
			"CONVERT(CHAR(8),GETDATE(),112)";
		
			substr_s = "SUBSTRING";
			lock1_s = "(UPDLOCK)";
			lock2_s = "";
			sql_yyyymm_s = "CONVERT(CHAR(6),GETDATE(),112)";
			sql_datetime_s = "DATETIME";
			sql_null_s = "NULL";
			sql_nchar_s = "NCHAR";
			sql_nvarchar_s = "NVARCHAR";
			sql_varchar_s = "VARCHAR";
			admin_s = "SA";
			found_s = "M2714";
			not_found_s = "M208";
			// i_db_soft_s must not be null here; unless it starts with "M2000", grants also
			// include VIEW DEFINITION.
			if(false == i_db_soft_s.StartsWith("M2000"))
				grant_add_s = "VIEW DEFINITION,";
			sql_length_s = "DATALENGTH";
			v_s = "@";
			e_s = "";
			n_s = "N";
			}
		else	if("O" == i_db_s)//oracle
			{
			m_real1_s = "I_" + i_system_s + "_REAL_";
			m_real2_s = ".";
			m_test1_s = "I_" + i_system_s + "_TEST_";
			m_test2_s = ".";
			w_real1_s = "I_" + i_system_s + "_REAL_";
			w_real2_s = ".";
			w_test1_s = "I_" + i_system_s + "_TEST_";
			w_test2_s = ".";


			link_s = "..";
			c_s = "||";
			end_s = ";";
			ec_s = ";";
			cursor1_s = "CURSOR";
			cursor2_s = "IS";
			set1_s = "";
			set2_s = ":=";
			from_dual_s =  "FROM DUAL";
			date_value_s =  "SYSDATE";
			date_select_s =
			"to_char(sysdate,'YYYYMMDDHH24MISS')||'000'";
			date8_select_s =
			"to_char(sysdate,'YYYYMMDD')";
			substr_s =  "SUBSTR";
			lock1_s =  "";
			lock2_s =  " FOR UPDATE";
			sql_yyyymm_s = "TO_CHAR(SYSDATE,'YYYYMM')";
			sql_datetime_s = "TIMESTAMP";
			sql_null_s = "NULL";
			sql_nchar_s = "NCHAR";
			sql_nvarchar_s = "NVARCHAR2";
			sql_varchar_s = "VARCHAR2";
			admin_s = "SYSTEM";
			n_s = "N";
			// Only the exact value "O10EX" selects "xe"; any other value selects "orcl".
			oracle_s = 
				"O10EX" == i_db_soft_s ? "xe" : "orcl";
			}
		else	if("I" == i_db_s)//IBM
			{
			ix_s = "ix";

			m_real1_s = "I_" + i_system_s + "_REAL_MAST";
			m_real2_s = ".";
			m_test1_s = "I_" + i_system_s + "_TEST_MAST";
			m_test2_s = ".";
			w_real1_s = "I_" + i_system_s + "_REAL_WORK";
			w_real2_s = ".";
			w_test1_s = "I_" + i_system_s + "_TEST_WORK";
			w_test2_s = ".";



			link_s = "";
			c_s = "||";
			end_s = ";";
			ec_s = ";";
			cursor1_s = "CURSOR";
			cursor2_s = "IS";
			set1_s = "";
			set2_s = ":=";
			set1_s = "";
			set2_s = ":=";
			from_dual_s = "FROM SYSIBM.SYSDUMMY1";
			date_value_s = "CURRENT TIMESTAMP";
			date_select_s = "CURRENT TIMESTAMP";
			// Takes characters 1–4, 6–7 and 9–10 of the date text, which for a YYYY-MM-DD layout
			// drops both hyphens and yields YYYYMMDD; sql_yyyymm_s keeps only the first two parts.
			date8_select_s = 
			"(SUBSTR(CHAR(CURRENT DATE),1,4)||SUBSTR(CHAR(CURRENT DATE),6,2)||SUBSTR(CHAR(CURRENT DATE),9,2))";
			substr_s =  "SUBSTR";
			lock1_s =  "";
			lock2_s =  " FOR UPDATE WITH RS";
			sql_yyyymm_s = 
"SUBSTR(CHAR(CURRENT DATE),1,4)||SUBSTR(CHAR(CURRENT DATE),6,2)";

			sql_datetime_s = "TIMESTAMP";
			sql_null_s = "";
			sql_nchar_s = "CHAR";
			sql_nvarchar_s = "VARCHAR";
			sql_varchar_s = "VARCHAR";
			admin_s = "DB2ADMIN";
			n_s = "";
			}
		else	{ //pgsql
			m_real1_s = "I_" + i_system_s + "_REAL_MAST";
			m_real2_s = ".";
			m_test1_s = "I_" + i_system_s + "_TEST_MAST";
			m_test2_s = ".";
			w_real1_s = "I_" + i_system_s + "_REAL_WORK";
			w_real2_s = ".";
			w_test1_s = "I_" + i_system_s + "_TEST_WORK";
			w_test2_s = ".";

			link_s = "...";
			c_s = "||";
			end_s = ";";
			ec_s = ";";
			cursor1_s = "CURSOR";
			cursor2_s = "IS";
			set1_s = "";
			set2_s = ":=";
			date_value_s =  "NOW()";
			date_select_s =  "NOW()";
			// CAST to CHAR(10) keeps the first ten characters of the timestamp text, and the same
			// positions as the DB2 branch remove the hyphens.
			date8_select_s =
			"(SUBSTR(CAST(NOW() AS CHAR(10)),1,4)||"+
			 "SUBSTR(CAST(NOW() AS CHAR(10)),6,2)||"+ 
			 "SUBSTR(CAST(NOW() AS CHAR(10)),9,2))";

			substr_s =  "SUBSTR";
			lock1_s =  "";
			lock2_s =  " FOR UPDATE";
			sql_yyyymm_s =
			"SUBSTR(CAST(NOW() AS CHAR(10)),1,4)||"+
			"SUBSTR(CAST(NOW() AS CHAR(10)),6,2)";
			sql_datetime_s = "TIMESTAMP";
			sql_null_s = "";
			sql_nchar_s = "CHAR";
			sql_nvarchar_s = "VARCHAR";
			sql_varchar_s = "VARCHAR";
			admin_s = "postgres";
			n_s = "";
		}

		return 0;
		}

	}
