using System;
using System.Collections;                   // ArrayList
using System.Management;                    // ManagementObject
using System.Net.Mail;
using System.Windows.Forms;

/* ---------------------------------------------------------------------------- */
public class ic_section
{
    public ic_z z;
    /// <summary>
    /// The data item the current command writes to, chosen by set_name and filled by w_data_set;
    /// section, compute, read, the SQL row loop and the SPLIT commands all share this one field, so
    /// each of them calls set_name before w_data_set.
    /// </summary>
    ic_data  w_data_o;
    /// <summary>
    /// File reader built on z in the constructor and reused by IF_FILE, which opens and closes a
    /// file to test it, and by INSERT_FILE, which reads a whole file record by record.
    /// </summary>
    ic_read  read_o;
    /// <summary>
    /// Flags taken from the letters after the first character of PROGRAM's fourth argument, E, P
    /// and N in that order; the PROGRAM case clears all three before parsing, and program() reads
    /// them to choose between returning, reporting a count error, cancelling, inserting and
    /// updating.
    /// </summary>
    int      sw_e_program, sw_p_program,sw_n_program;
    /// <summary>
    /// edit_s is the edited text of the argument being parsed, scanned by edit_word and edit_left.
    /// cmd_s is the upper-cased command word and cmd2_s the same word without a DBO_, LOGIN_ or
    /// OUT_ prefix. w_kind_s is the kind string set_name returned for w_data_o. usr_s is the user
    /// mode passed to every SQL call the command makes.
    /// </summary>
    string   edit_s, w_kind_s, cmd_s, cmd2_s, usr_s;

    public  ic_section(ic_z i_z)
    {
        // The field initializer leaves element zero of both one-slot arrays null; setting it to ""
        // lets program() read them as the empty placeholder that the PROGRAM case also assigns,
        // through its test "" == data_sx[0] with a length of 1.
        key_sx[0] = "";
        data_sx[0] = "";

        z    = i_z;
        read_o = new ic_read(z);
    }

    /// <summary>
    /// counter is the number written in place of $$, with $- and $+ getting counter-1 and
    /// counter+1. Setting sw_counter to 1 makes the next NEXT_PROGRAM pass reread the counter from
    /// the data_s of z.common_a[0], which is the item set_name returns for the name _COUNTER.
    /// </summary>
    int counter = 1, sw_counter = 1;
    /// <summary>
    /// Digit counts of counter, counter-1 and counter+1 in their expanded form; for counter 9 they
    /// are 1, 1 and 2, and for counter 10 they are 2, 1 and 2.
    /// </summary>
    int counter_len_0 =1, counter_len_m = 1, counter_len_p =1;
    /// <summary>
    /// The same three digit counts as used for the current expansion. Comparing them with the new
    /// counts tells section whether the read position z.prog has to move because expanded markers
    /// got longer or shorter. They are instance fields, so they keep their values from one section
    /// call to the next.
    /// </summary>
    int counter_len_old_0 = 1, counter_len_old_m = 1, counter_len_old_p = 1;

    /// <summary>
    /// edit is the read position inside edit_s used by edit_word and edit_left, reset to 0 by
    /// prog_edit1 and prog_edit2. prog_cmd is the offset in z.prog_s where the current command word
    /// began; the error path copies the script text from there into err3_s.
    /// </summary>
    int edit = 0, prog_cmd=0;

    /// <summary>
    /// Names that SET handles as built-in settings rather than data items. A name found here goes
    /// straight to value parsing with reserv_no holding its index, and the switch on the name
    /// inside SET then runs the matching action.
    /// </summary>
    readonly string[] reserv_sx = {
                       "_JOB_PERMISSION","_WMI",
                       "_CLICK","_CODE","_CODE39","_DATE","_DIGIT11",
                       "_EDIT","_DATETIME","_EDIT_ERROR","_ENVIRONMENT","_SPACE","_ESC",
                       "_RETURN_SQL","_JAN","_NEXT","_REAL_TEST",
                       "_TRACE","_JOB","_HEAD","_TITLE","_PASSWORD","_SQL_LIMIT","_PAGE_SW","_LOGIN_PASSWORD","_LOGIN_ID",
                       "_UPPER","_LOWER","_X","_SET"
                      };

    /// <summary>
    /// Further built-in SET names that are accepted only when z.program_c is 'F'; in any other
    /// program kind SET jumps to SET_NG and fails with a "SET{name=...} NG" message.
    /// </summary>
    readonly string[] reserv2_sx = {
                       "_SETUP",
                       "_DB_SOFT","_INSTANCE","_SYSTEM","_SYSTEM_NAME",
                       "_PASSWORD_LINK","_PASSWORD_REAL","_PASSWORD_TEST","_PASSWORD64_CHECK","_REGISTRY","_REGISTRY_WRITE",
                       "_LANG_SYSTEM","_PERSON"
                      };


    /// <summary>
    /// Characters that WRITE1_OPEN and WRITE2_OPEN refuse in a file name when z.program_c is 'T',
    /// so such jobs can only give a bare file name with no drive or directory part.
    /// </summary>
    readonly char[] file_cx = {':', '/', '\\'};

    /// <summary>
    /// Edited text of the current command's first to sixth brace arguments. An argument is only
    /// edited when no earlier switch handled the command, so for a one-argument command opt2_s to
    /// opt6_s still hold text left by older commands.
    /// </summary>
    string   opt1_s = "", opt2_s = "", opt3_s = "", opt4_s = "", opt5_s = "", opt6_s = "";
    /// <summary>
    /// Delimiter that ended the last edit_word call. List loops continue while it is ',' and stop
    /// at '}', and SET, IF and COMPUTE read it to learn which operator followed a word.
    /// </summary>
    char     edit_c = (char)0;
    /// <summary>
    /// Column names of the last PROGRAM command, split by split_data from its second argument
    /// (keys) and third argument (data); key_a and data_a hold the matching SQL literals in the
    /// same order.
    /// </summary>
    string[] key_sx = new string[1], data_sx = new string[1];
    ArrayList key_a = new ArrayList(), data_a = new ArrayList();
    /// <summary>
    /// 1 only when PROGRAM was given data names; with 0, sql_insert and the UPDATE built by
    /// program() leave the data columns out entirely, and the PROGRAM case refuses operation '3'.
    /// </summary>
    int sw_data = 0;
    /* -------------------- sql_insert -------------------- */
    public string sql_insert()
    {
        // Builds the column and value lists for the INSERT in program(): "(" plus the
        // z_insert_name columns, every key column and, only when sw_data is 1, every data column,
        // then ")VALUES(" plus z_insert_value and the literals of key_a and data_a in the same
        // order. Names and values stay aligned because split_data fills each name array and its
        // value list in one loop.
        int i;
        string s;

        s = "(" + z.z_insert_name();
        // Each column name goes through z.dot_string before it is added, the same treatment
        // sql_data and insert give to names.
        for (i = 0; i < key_sx.Length; i++) s += ","
                                              + z.dot_string(key_sx[i]);
        if (1 == sw_data)
        {
            for (i = 0; i < data_sx.Length; i++) s += "," + z.dot_string(data_sx[i]);
        }
        s += ")VALUES(" + z.z_insert_value();
        // key_a and data_a already hold literals produced by z.sql_data, so they are appended here
        // as they are.
        for (i = 0; i < key_a.Count; i++) s += "," + (string)key_a[i];
        if (1 == sw_data)
        {
            for (i = 0; i < data_a.Count; i++) s += "," + (string)data_a[i];
        }
        s += ")";
        return s;
    }
    /* -------------------- program -------------------- */
    public int program()
    {
        // Runs the row operation of PROGRAM. The first character of opt4_s picks it: '0' reads
        // into data items, '1' runs the CANCEL update, '2' may insert, '3' changes; the E, P and N
        // flags change what an existing or missing row means. It first selects the row by its
        // keys, stores the record count in slot 3, then returns, reports a count error, or issues
        // one UPDATE or INSERT whose status is returned. Slot 3 is the index these counters use
        // for this command.
        const int sw_master_file = 3;
        string s;
        int i;

        // Rewinds slot 3's fetch position before its record count is replaced below.
        z.program_o.sql_cnt_ix[sw_master_file] = 0;
        // Only a read ('0') that has data columns selects those columns; every other case selects
        // Z_CANCEL alone, so z.sql_o.sql_a[0] holds the first row's Z_CANCEL and the tests below
        // read an empty value there as a row that is not cancelled. Reads and P-flagged operations
        // add Z_CANCEL IS NULL, so cancelled rows are not counted at all.
        if ('0' != opt4_s[0] || ("" == data_sx[0] && 1 == data_sx.Length))
        {
            s = "SELECT Z_CANCEL FROM " + opt1_s + z.db_o.lock1_s + sql_data(" WHERE ", " AND ", key_sx, "=", key_a)
                + ('0' == opt4_s[0] || 1 == sw_p_program ? " AND Z_CANCEL IS NULL" : "")
                + z.db_o.lock2_s;
        }
        else
        {
            // The data columns are selected in the order of data_sx, which is the order the read
            // loop below assigns them in.
            s  = "SELECT " + sql_data("", ",", data_sx)
                 + " FROM " + opt1_s + z.db_o.lock1_s + sql_data(" WHERE ", " AND ", key_sx, "=", key_a)
                 + ('0' == opt4_s[0] || 1 == sw_p_program ? " AND Z_CANCEL IS NULL" : "")
                 + z.db_o.lock2_s;
        }
        // A failed SELECT returns 1 at once; after success z.db_record_cnt is the number of rows
        // found with these keys.
        if (0 != z.sql_o.sql_usr(s,usr_s)) return(1);
        z.program_o.sql_record_cnt_ix[sw_master_file] = z.db_record_cnt;
        // Read mode copies each selected column, in order, into the data item of the same name;
        // with no row every item gets "", and a name set_name cannot resolve returns 9.
        if ('0' == opt4_s[0])
        {
            // With no data columns a read only counts rows, so it stops once the count is stored.
            if ("" == data_sx[0] && 1 == data_sx.Length) return(0);
            for (i = 0; i < data_sx.Length; i++)
            {
                if (0 != set_name(ref w_data_o,ref w_kind_s, data_sx[i])) return 9;
                // sql_a is indexed by column number, so only the first row's values are used when
                // several rows match.
                if (0 != w_data_set(0 == z.db_record_cnt ? "" : (string)z.sql_o.sql_a[i])) return 9;
            }
            return (0);
        }
        // With N, the command does nothing and returns 0 when there is no work: cancel or change
        // while no active row exists, or add while an active row already exists.
        if (1 == sw_n_program)
        {
            if (0 == z.db_record_cnt || "" != (string)z.sql_o.sql_a[0])
            {
                if (z.equal(opt4_s[0], '1', '3')) return (0);
            }
            else if ('2' == opt4_s[0]) return (0);
        }
        // Without P, more than one row for the keys is an error, and so is an add ('2') without E
        // while one active row exists; the message carries the count, for example DATA COUNT[2].
        if (0 == sw_p_program && (1 <  z.db_record_cnt
                              || (0 <  z.db_record_cnt
                                  && '2' == opt4_s[0]   && 0 == sw_e_program && "" == (string)z.sql_o.sql_a[0])))
        {
            z.err_s = "DATA COUNT[" + z.db_record_cnt + "]";
            return (1);
        }
        // Cancel or change with no active row fails as DATA COUNT[0] unless E is given. With E a
        // cancel has nothing to do and returns 0, a change with both P and E also returns 0, and a
        // change with E alone falls through to the write below: an INSERT when no row exists, an
        // UPDATE of the cancelled row otherwise.
        if ((0 == z.db_record_cnt || "" != (string)z.sql_o.sql_a[0]) && z.equal(opt4_s[0], '1', '3'))
        {
            if (0 == sw_e_program)
            {
                z.err_s = "DATA COUNT[0]";
                return (1);
            }
            if ('1' == opt4_s[0] || ('3' == opt4_s[0] && 1 == sw_p_program && 1 == sw_e_program)) return (0);
        }
        // Cancel marks the matching active rows through z.z_update("CANCEL", "").
        if ('1' == opt4_s[0])
        {
            s = "UPDATE " + opt1_s + " SET " + z.z_update("CANCEL", "") + sql_data(" WHERE ", " AND ", key_sx, "=", key_a)
                + " AND Z_CANCEL IS NULL";
        }
        else if (0 == z.db_record_cnt && ('2' == opt4_s[0] || '3' == opt4_s[0] && 1 == sw_e_program))
        {
            s = "INSERT INTO " + opt1_s + sql_insert();
        }
        else
        {
            // Every other case updates the keyed rows. With data columns the SET list gets
            // col=value pairs and the WHERE gets AND(col<>value OR ... OR Z_CANCEL IS NOT NULL),
            // so a row that already holds the same values and is not cancelled is left alone. A
            // change with P also requires the row to be active.
            s = "UPDATE " + opt1_s + " SET " + z.z_update("ADD_CHANGE_PROGRAM", "")
                + (1 == sw_data ? sql_data(",", ",", data_sx, "=", data_a) : "")
                + sql_data(" WHERE ", " AND ", key_sx, "=", key_a)
                + ('3' == opt4_s[0] && 1 == sw_p_program ? " AND Z_CANCEL IS NULL" : "")
                + (1 == sw_data
                                  ? sql_data(" AND(", " OR ", data_sx, "<>", data_a) + " OR Z_CANCEL IS NOT NULL)"
                                  :"");
        }
        // The write's status from z.sql_o.sql_usr is returned as it is; the PROGRAM case passes it
        // on to the database error trace and the result check.
        return (z.sql_o.sql_usr(s,usr_s));
    }
    /* -------------------- prog_edit1 -------------------- */
    int prog_edit1(ref string o_s, ref string o_org_s, Boolean i_lower_b)

    {
        // Reads the command's first brace argument. z.prog_word copies the raw text up to "}" into
        // o_org_s (callers pass z.program_o.opt_org_sx[1]), and only when that succeeds z.edit
        // turns it into o_s, with the raw text lower-cased first when i_lower_b is set, as for
        // HEAD and BODY. edit and edit_s are reset so edit_word and edit_left start at the
        // beginning of this argument; the first non-zero status met is returned, otherwise 0.
        int i = 0;

        edit   = 0;
        o_s = "";
        if (0 == (i = z.prog_word(ref o_org_s, "}")))
        {
            i = z.edit(ref o_s, i_lower_b ? o_org_s.ToLower() : o_org_s);
        }
        edit_s = o_s;
        return (i);
    }
    /* -------------------- prog_edit2 -------------------- */
    int prog_edit2(ref string o_s, ref string o_org_s)

    {
        // Reads the next brace argument of a multi-argument command. z.prog_left("{") has to
        // succeed first, otherwise the message is '{' NOT FOUND; then the raw text up to "}" goes
        // into o_org_s and is edited into o_s, and edit and edit_s are reset as in prog_edit1.
        int i = 0;

        edit   = 0;
        o_s = "";
        if (0 != (i = z.prog_left("{"))) z.err_s = "'{' NOT FOUND[" + cmd_s +"]";
        else if (0 == (i = z.prog_word(ref o_org_s, "}"))) i = z.edit(ref o_s, o_org_s);
        edit_s = o_s;
        // An unknown command reaches this point, because it fell through every earlier switch and
        // runs out of braces; when cmd2_s is not in z.command_sx the message becomes COMMAND[...]
        // NOT FOUND, otherwise the brace error stays.
        if (0 != i)
        {
                 if (-1 == Array.IndexOf(z.command_sx, cmd2_s)) z.err_s = "COMMAND[" + cmd_s +"] NOT FOUND";
        }
        return (i);
    }
    /* -------------------- split_data -------------------- */
    int split_data(ref string[] o_name_sx, ArrayList o_data_a, string i_s)

    {
        // Splits a comma list of data names, with line breaks removed, for PROGRAM. The names go
        // into o_name_sx and, for each, the SQL literal z.sql_data gives for the named item's
        // current value is added to o_data_a, which is cleared first, so both come out the same
        // length. The first name find_name cannot resolve sets NAME [...] NOT FOUND and returns 1,
        // leaving o_data_a partly filled.
        ic_data data_o = new ic_data();
        string  name2_s = "";
        int     i;

        o_name_sx = i_s.Replace(Environment.NewLine,"").Split(',');
        o_data_a.Clear();
        for (i = 0; i < o_name_sx.Length; i++)
        {
            if (0 != z.program_o.find_name(ref data_o,ref name2_s, o_name_sx[i].Trim()))
            {
                z.err_s = "NAME [" + o_name_sx[i].Trim() + "] NOT FOUND";
                return (1);
            }
            o_data_a.Add(z.sql_data(data_o, ""));
        }
        return 0;
    }
    /* -------------------- sql_data -------------------- */
    string sql_data(string i_sep1_s, string i_sep2_s, string[] i_name_sx
                                                      , string i_pat_s, ArrayList i_data_a)

    {
        // Joins name/value pairs: i_sep1_s before the first pair and i_sep2_s before each later
        // one, each pair being z.dot_string(name) + i_pat_s + value. For example (" WHERE ", " AND
        // ", {A,B}, "=", {'1','2'}) gives " WHERE " + dot_string(A) + "='1' AND " + dot_string(B)
        // + "='2'". An empty name array gives "", and i_data_a needs at least as many entries as
        // there are names.
        int i;
        string s = "";

        for (i = 0; i < i_name_sx.Length; i++)
        {
            s += (0 == i ? i_sep1_s : i_sep2_s)
                   + z.dot_string(i_name_sx[i]) +i_pat_s + i_data_a[i];
        }
        return s;
    }
    /* -------------------- sql_data -------------------- */
    string sql_data(string i_sep1_s, string i_sep2_s, string[] i_name_sx)

    {
        // Same joining without values, used for SELECT column lists; for example ("", ",", {A,B})
        // gives dot_string(A) + "," + dot_string(B).
        int i;
        string  s = "";

        for (i = 0; i < i_name_sx.Length; i++) s += (0 == i ? i_sep1_s : i_sep2_s) + z.dot_string(i_name_sx[i]);
        return s;
    }
    /* -------------------- sql_text -------------------- */
    private static string sql_text(string i_s)
    {
        // Doubles every single quote so the text can sit inside '...' in SQL, for example it's
        // becomes it''s; null becomes "". SQL1_MENU uses it for every value it places in its
        // query.
        return (null == i_s ? "" : i_s.Replace("'", "''"));
    }
    /* -------------------- edit_left -------------------- */
    public int edit_left(string  i_s)
    {
        // Tests the text at the cursor edit in edit_s against i_s through z.equal_left, which also
        // receives edit by reference; callers read 0 as a match, as in the "+=" check, the IF
        // operators and COMPUTE.
        return (z.equal_left(ref edit,i_s,edit_s));
    }
    /* -------------------- edit_word -------------------- */
    int edit_word(ref string o_s, string i_s)
    {
        // Reads the next word of edit_s from the cursor, stopping at any character of i_s. A "}"
        // is appended to the scanned text, so with "}" among the stop characters the last word of
        // an argument ends there and edit_c reads '}', which is how every list loop knows it
        // reached the end.
        return (z.word(ref o_s,ref edit,ref edit_c, edit_s + "}", i_s, 1));
    }
    /* -------------------- set_data -------------------- */
    int set_data(ref string o_s, ref char o_c, string i_s)

    {
        // Resolves a script word into its value through z.program_o.set_data, with o_c receiving a
        // kind character; IF passes the kind characters of its operands to z.compare.
        return (z.program_o.set_data(ref o_s,ref o_c, i_s));
    }
    /* -------------------- set_name -------------------- */
    int set_name(ref ic_data o_data_o, ref string o_kind_s,string i_s)
    {
        // Finds or creates the data item a name refers to and reports its kind in o_kind_s;
        // returns 0 with o_data_o set, or 1 with z.err_s set. The order matters: an empty name
        // fails, then _COUNTER, then existing names via find_name, then names starting with W or w
        // become new work items, then the prefixes #, %, ! and @ are tried, and anything left over
        // is NOT FOUND.
        if ("" == i_s) goto ERR;
        // _COUNTER maps to z.common_a[0], whose data_s holds the counter; setting sw_counter makes
        // the next NEXT_PROGRAM pass reread the counter and expand $$, $- and $+ again.
        if ("_COUNTER" == i_s)
        {
            sw_counter = 1;
            o_data_o = (ic_data)z.common_a[0];
            o_kind_s = "WORK";
            return(0);
        }
        if (0 == z.program_o.find_name(ref o_data_o,ref o_kind_s, i_s)) return (0);
        // An unknown name starting with W creates a new work item appended to z.program_o.work_a.
        // A digit as second character sets length2 to that digit with type1_s "-", and E or F as
        // second character becomes type1_s. For example W2 gives length2 2 and type "-", WF gives
        // type "F", and W alone keeps the new item's own settings.
        if ('W' == Char.ToUpper(i_s[0]))
        {
            z.program_o.work_a.Add(new ic_data(i_s, z));
            o_data_o = (ic_data)z.program_o.work_a[z.program_o.work_a.Count - 1]  ;
            if (1 < i_s.Length)
            {
                      if ('0' <= i_s[1] && '9' >= i_s[1])
                      {
                                o_data_o.length2 = Convert.ToInt32(i_s.Substring(1,1));
                                o_data_o.type1_s = "-";
                      }
                 else if ('E' == i_s[1] || 'F' == i_s[1]) o_data_o.type1_s = "" + i_s[1];
            }
            o_kind_s = "WORK";
            return (0);
        }
        // Past the W case a one-character name cannot carry both a prefix and a name, so it is not
        // found.
        if (i_s.Length < 2) goto ERR;
        // # names go to z.common_set without the prefix and are reported as COMMON; jobs whose
        // program_c is 'T' may use them only when z.sw_cgi is not 0.
        if (i_s.StartsWith("#"))
        {
            if ('T' == z.program_c)
            {
                if (0 == z.sw_cgi)
                {
                    z.err_s = "TIME JOB DATA NAME [" + i_s + "] NG";
                    return (1);
                }
            }
            o_data_o = z.common_set(i_s.Substring(1),""); o_kind_s = "COMMON"; return(0); }
        // % names are found or added in z.sw_a through z.get_name_add and reported as kind SW.
        if (i_s.StartsWith("%")) { z.get_name_add(ref o_data_o,z.sw_a,i_s.Substring(1)); o_kind_s = "SW";     return(0); }
        // All ! names share the single item z.common_a[1], which is renamed to the full name each
        // time and reported as KEEP; w_data_set later hands the value to set_keep under the name
        // without '!'. They are refused in 'T' jobs and while the current kind starts with STOP.
        if (i_s.StartsWith("!"))
        {
            if ('T' == z.program_c)
            {
                z.err_s = "TIME JOB DATA NAME [" + i_s + "] NG";
                return (1);
            }
            if (z.program_o.now_kind_s.StartsWith("STOP"))
            {
                z.err_s = "STOP_... DATA NAME [" + i_s + "] NG";
                return (1);
            }
            o_data_o = (ic_data)z.common_a[1];
            o_data_o.name_s = i_s;
            o_kind_s = "KEEP";
            return (0);
        }
        // @ names cannot be the target of an assignment.
        if (i_s.StartsWith("@"))
        {
            z.err_s = "DATA NAME SET [" + i_s + "] NG";
            return (1);
        }

        ERR :
        z.err_s = "DATA NAME [" + i_s + "] NOT FOUND";
        return (1);
    }
    /* -------------------- section -------------------- */
    public int section()
    {
        // Runs the section text of the item at z.program_o.now_cnt in z.program_o.now_a with kind
        // "?", the kind that also clears z.receive_sw_s at the end.
        return(section("?",(ic_data)z.program_o.now_a[z.program_o.now_cnt]));
    }
    /* -------------------- section_link -------------------- */
    public int section(string i_kind_s,ic_data i_data_o)
    {
        // Interprets one script: kind "CLICK" takes i_data_o.click_s, any other kind its
        // section_s. Returns 0 when the script ends or an EXIT leaves, 1 after an error with
        // z.err_s and z.sw_err set, and 9 when LINK_SET cannot resolve its target. Control moves
        // by labels: NEXT_PROGRAM reads the next command, NEXT_PROGRAM_SKIP first marks the rest
        // of the chain as skipped, and the labels near the end either pass control to the next
        // command in the chain or stop the script.
        ArrayList  tag_ax  = new ArrayList(), line_ax = new ArrayList();
        ArrayList  type_ax = new ArrayList(), data_ax = new ArrayList(), sql_a = null;
        string     section_s, word_s = "", name_s = "", name2_s = "", value_s = "", result_s = "", attr_s = "";
        string     left_s = "", right_s = "", level_s = "", cond_s = "", err_save_s = "";
        string     send1_s = "", send2_s = "", names_s = "", values_s = "", row_s = "", sep_s = "";
        string[]   names_sx;
        // cx[0] and cx[1] receive the kind characters of IF's left and right operands from
        // set_data.
        char[]     cx = new char[2];
        char       c  = ' ';
        object     reg_o;
        // if_sw: 0 runs commands, 1 skips commands up to the next ';', -1 means the IF just read
        // was true, and 2 means it was false or was itself skipped. When the next command word is
        // read, -1 turns into 0 and 2 into 1, so an IF governs the command right after it and,
        // through 1, the rest of its chain.
        int        i = 0, j = 0, k = 0, ret = 0, if_sw = 0, tag_sw = 0;
        // password_ok is set only by a _PASSWORD64_CHECK that returned OK earlier in this same
        // call, and _PASSWORD computes a password only after that or for two listed job ids; being
        // local, it starts at 0 in every section call. set_err keeps the first failure code of a
        // SET list.
        int        reserv_no = 0, set_err = 0, password_ok = 0, kind_no = 0, not_sw = 0;
        int        sw_gt = 0, sw_eq = 0, sw_lt = 0, sql_no = 0, column_cnt = 0, port = 0;
        int        quote = 0, in_word = 0, found = 0, width = 0, ptr = 0, form_max = 0;

     /* ---------- return  0 OK   1 NG   9 NG ---------- */

        cx[0] = cx[1] = ' ';

        // Clears the published argument texts of slots 1 to 6 so a new script does not see the
        // texts of the previous script's commands, and starts reading at position 0.
        for (i = 1; i < 7; i++)
        {
            z.program_o.text_sx[i] = "";
            z.program_o.opt_org_sx[i] = "";
        }
        z.prog = 0;
        prog_cmd = 0;
        if      ("CLICK" == i_kind_s) section_s = i_data_o.click_s;
        else                          section_s = i_data_o.section_s;

        // An empty script succeeds at once, still passing through the resets at SECTION_END.
        if ("" ==  section_s) goto SECTION_OK;
        // The counter starts at 1 both here and in the _COUNTER item, and the jump passes over the
        // NEXT_PROGRAM reread so the script is expanded once before its first command.
        sw_counter = counter = 1;
        ((ic_data)z.common_a[0]).data_s = "1";
        goto COUNTER_SET;


        // Reached after a command that succeeded: if_sw 1 skips the remaining commands up to the
        // next ';', so in a chain A{..}B{..}; the command B only runs when A failed in a way the
        // error path passes on.
        NEXT_PROGRAM_SKIP:
        if_sw = 1;
        // Loop head for every command: unless _COUNTER was assigned since the last expansion, the
        // expanded text and the tag list are still current and are reused.
        NEXT_PROGRAM:
        if (0 == sw_counter) goto TAG_SET;
        sw_counter = 0;
        // Rereads the counter from the _COUNTER item; a value z.to_int rejects falls back to 1.
        if (0 != z.to_int(ref counter, ((ic_data)z.common_a[0]).data_s, '+')) counter = 1;

        COUNTER_SET:
        counter_len_0 = ("" + counter).Length;
        counter_len_m = ("" + (counter - 1)).Length;
        counter_len_p = ("" + (counter + 1)).Length;


        // If any substitution changed length and reading has already begun, the offset z.prog in
        // the old expansion is moved to the same point in the new one. i walks the template
        // section_s, j the old expansion and k the new one, until j reaches z.prog; each
        // two-character marker adds its old length to j and its new length to k. For counter 9 to
        // 10 with one $$ before the cursor, j moves 1 and k moves 2 there, so z.prog grows by 1.
        if      (0 != z.prog    && (counter_len_0 != counter_len_old_0
                                 || counter_len_m != counter_len_old_m
                                 || counter_len_p != counter_len_old_p))
        {
            i = j = k = 0;
            for (; j < z.prog; i++, j++, k++)
            {
                     // Only a '$' followed by another character can start a marker; every other
                     // character moves all three positions by one.
                     if ('$' != section_s[i] || i + 1 >= section_s.Length) continue;
                     if ('$' == section_s[i + 1])
                     {
                         i++;
                         j += counter_len_old_0 - 1;
                         k += counter_len_0     - 1;
                     }
                else if ('-' == section_s[i + 1])
                {
                         i++;
                         j += counter_len_old_m - 1;
                         k += counter_len_m     - 1;
                }
                else if ('+' == section_s[i + 1])
                {
                         i++;
                         j += counter_len_old_p - 1;
                         k += counter_len_p     - 1;
                }
            }
            // Tag positions were recorded in the old expansion, so clearing tag_sw forces a new
            // scan at TAG_SET.
            z.prog = k;
            tag_sw = 0;
        }

        // Expands the markers with the current counter; for counter 3, "A$$,$-,$+" becomes
        // "A3,2,4".
        z.prog_s = section_s.Replace("$$", "" + counter).Replace("$-", "" + (counter - 1)).Replace("$+", "" + (counter + 1));

        // Remembered so the next counter change can be measured against this expansion.
        counter_len_old_0 = counter_len_0;
        counter_len_old_m = counter_len_m;
        counter_len_old_p = counter_len_p;

        TAG_SET:
        if (0 == tag_sw)
        {
            // Indexes the tags of the expanded script: scanning from position 0, each word ended
            // by ':' is stored upper-cased together with the z.prog value prog_word leaves after
            // it, and an empty word before ':' is an error. The read position is saved in i and
            // restored afterwards because the scan moves z.prog.
            i = z.prog;
            tag_ax.Clear();
            line_ax.Clear();
            z.prog = 0;
            while (0 == z.prog_word(ref cmd_s, "{}:;*"))
            {
                if (':' == z.prog_c)
                {
                    if ("" != cmd_s)
                    {
                        tag_ax.Add(cmd_s.ToUpper());
                        line_ax.Add(z.prog);
                    }
                    else
                    {
                        z.err_s = "TAG is null";
                        goto COMMAND_ERR;
                    }
                }
            }
            tag_sw = 1;
            z.prog = i;
        }
        // Remembers where this command starts, for err3_s on the error path.
        prog_cmd = z.prog;
        // Reads the command word up to '{', ':', ';' or '*'. When no further word can be read and
        // what remains is empty or a line break, the script has ended normally; any other leftover
        // is reported as COMMAND[...].
        if (0 != z.prog_word(ref cmd_s, "{:;*"))
        {
            if (z.equal(cmd_s, "", Environment.NewLine)) goto SECTION_OK;
            z.err_s = "COMMAND[" + cmd_s + "]";
            goto COMMAND_ERR;
        }
        cmd_s = cmd_s.ToUpper();
        // A word ended by ':' is a tag that is already indexed, and a word ended by '*' is passed
        // over the same way; neither runs anything.
        if (z.equal(z.prog_c,':','*'))  goto NEXT_PROGRAM;
        // ';' closes a chain and clears if_sw, but directly after an IF (if_sw -1 or 2) it would
        // leave the IF with no command to govern, so that is an error.
        if (';' == z.prog_c)
        {
            if (z.equal(if_sw, -1,2))
            {
                z.err_s = "IF...{...}; SEMICOLON FOUND";
                goto COMMAND_ERR;
            }
            if_sw = 0;
        }
        // A word not followed by '{' must be empty or a bare line feed; otherwise the word itself
        // becomes the error message.
        if ('{' != z.prog_c)
        {
            if (z.equal(cmd_s, "", "\n")) goto NEXT_PROGRAM;
            z.err_s = cmd_s;
            goto COMMAND_ERR;
        }

        // A '{' with no command word before it is an error that shows the rest of the script.
        if ("" == cmd_s)
        {
            z.err_s = "COMMAND IS SPACE {" + z.prog_s.Substring(z.prog);
            goto COMMAND_ERR;
        }
        // Applies a pending IF outcome to this command: true (-1) runs it with if_sw 0, while
        // false or skipped (2) becomes 1, so this command and the rest of its chain are skipped.
        if      (-1 == if_sw) if_sw = 0;
        else if ( 2 == if_sw) if_sw = 1;

        // When the previous command left sw_text at 1, its raw argument texts, still held in
        // opt_org_sx, are copied to text_sx before this command's arguments replace them; commands
        // that set sw_text to 0 do not publish their texts.
        if (1 == z.program_o.sw_text)
        {
            for(i=1; i <7; i++)
            {
                z.program_o.text_sx[i] = z.program_o.opt_org_sx[i];
            }
        }
        // The first argument is edited for every command, including one that will be skipped, so a
        // bad first argument is an error whatever if_sw says; HEAD and BODY get their raw text
        // lower-cased before editing.
        if (0 != prog_edit1(ref opt1_s,ref z.program_o.opt_org_sx[1],z.equal(cmd_s,"HEAD","BODY")))  goto COMMAND_ERR;
        // Trace line for commands that are not being skipped; WRITE_SYSTEM arguments and any
        // argument containing PASSWORD are shown as ****.
        if (0 == if_sw) z.trace(0, cmd_s + "{"
                                   + (cmd_s.EndsWith("WRITE_SYSTEM") || -1 != opt1_s.ToUpper().IndexOf("PASSWORD")
                                          ? "****" : opt1_s) + "}");

        // A DBO_, LOGIN_ or OUT_ prefix selects the user mode passed to the SQL calls and is
        // removed before dispatch, so DBO_SQL runs SQL with usr_s "DBO"; without a prefix usr_s is
        // z.inp_out_s. The length tests require at least one character after the prefix.
        if (4 < cmd_s.Length && cmd_s.StartsWith("DBO_")) { usr_s = "DBO"; cmd2_s = cmd_s.Substring(4); }
        else if (6 < cmd_s.Length && cmd_s.StartsWith("LOGIN_")) { usr_s = "LOGIN"; cmd2_s= cmd_s.Substring(6); }
        else if (4 < cmd_s.Length && cmd_s.StartsWith("OUT_")) { usr_s = "OUT"; cmd2_s= cmd_s.Substring(4); }
        else
        {
            cmd2_s = cmd_s; usr_s = z.inp_out_s;
        }
        // Prefixed commands must pass z.menu_check with the full command word plus "{" before they
        // run.
        if (cmd2_s != cmd_s)
        {
            if (!z.menu_check(cmd_s + "{",0)) goto COMMAND_ERR;
        }
        // REPLACE_* commands set the qualifier for target columns in the generated SQL: the table
        // name itself when z.db_s is "P", the alias O otherwise; replace() and the "*O*."
        // substitution in the fifth argument both use it.
        if (cmd2_s.StartsWith("REPLACE")) z.program_o.o_o_s = ("P" == z.db_s ? opt1_s : "O") + ".";
        if ("" == cmd2_s)
        {
            z.err_s = "COMMAND IS SPACE " +  z.prog_s.Substring(z.prog);
            goto COMMAND_ERR;
        }
        // Default for every command: its raw texts are published to text_sx when the next command
        // is read; the cases that set sw_text to 0 opt out.
        z.program_o.sw_text = 1;
        // First dispatch, for commands that take one argument or none; a command not matched here
        // falls through to the code after the switch, which edits one more argument and tries the
        // next switch.
        switch (cmd2_s)
        {
   /* --------------------------- 0-------------------------- */
   /* SET{data_name=(+data,name+...)}                         */
   /* SET{data_name<=(+data,name+...)}                        */
   /* SET{_JOB_PERMISSIN{data,name,...}=(+data,name+...)}     */
   /* --------------------------- 0---------------------------*/
            case "SET"    :
                             z.program_o.sw_text = 0;
                             // SET{name=value,...} gives each name the '+'-joined value, and
                             // name+=value appends to the current value; every assignment in the
                             // list is tried even if one fails, and the first failure is reported
                             // at the closing brace.
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             set_err = 0;
                             err_save_s = "";
                             // The first name ends at '+' or '='; edit_c then tells the value
                             // parsing whether this is an append.
                             if (0 != edit_word(ref name_s ,"+=")) goto COMMAND_ERR;
                             while (true)
                             {
                                    attr_s = "";
                                    // reserv_no stays -1 for ordinary data names; for a name in
                                    // reserv_sx it holds the index and the name is not resolved as
                                    // a data item.
                                    if (-1 == (reserv_no = Array.IndexOf(reserv_sx, name_s.ToUpper())))
                                    {
                                        if (-1 != (reserv_no = Array.IndexOf(reserv2_sx, name_s.ToUpper())))
                                        {
                                            if ('F' == z.program_c) goto SET_VALUE;
                                            goto SET_NG;
                                        }
                                        // An '@' after the first character splits NAME@ATTR, so
                                        // SET{W1@LENGTH2=3} changes the item's length2 rather than
                                        // its value; searching from index 1 keeps a leading '@'
                                        // from being taken as the split.
                                        if (-1 != (i = name_s.IndexOf('@',1)))
                                        {
                                            attr_s  = name_s.Substring(i);
                                            name2_s = name_s.Substring(0,i);
                                        }
                                        else name2_s = name_s;
                                        if (0 != set_name(ref w_data_o,ref w_kind_s, name2_s)) goto COMMAND_ERR;
                                        // A DATA-kind item may get a plain value only while the
                                        // current kind is DATA, START, SQL or starts with STOP, in
                                        // a COLOR section, or when z.program_o.program_s is "NOT";
                                        // attribute changes are allowed in every case.
                                        if("NOT" != z.program_o.program_s && "DATA" == w_kind_s && "DATA" != z.program_o.now_kind_s
                                                                          && "START" != z.program_o.now_kind_s
                                                                          && "SQL" != z.program_o.now_kind_s
                                                                          && !z.program_o.now_kind_s.StartsWith("STOP")
                                                                          && "COLOR" != i_kind_s
                                          && "" == attr_s)
                                        {
                                            z.err_s = "SET NG[" + w_data_o.name_s + "]";
                                            goto COMMAND_ERR;
                                        }
                                        // Later messages and the trace use the item's own name
                                        // rather than the text typed.
                                        name_s = w_data_o.name_s;
                                    }

                                    // Value parsing starts here; SET_NEXT also jumps back here
                                    // when the next name is empty, so that value goes to the
                                    // target chosen before, with name_s now empty.
                                    SET_VALUE :

                                    value_s = "";
                                    // For "+=" the '=' must follow at once, and the value starts
                                    // from the target's current data_s.
                                    if('+' == edit_c)
                                    {
                                         if (0 != edit_left("=")) goto COMMAND_ERR;
                                         value_s = w_data_o.data_s;
                                    }
                                    else value_s = "";
                                    // Collects the value: each '+'-separated word is resolved by
                                    // set_data, all but the last are appended to value_s here, and
                                    // the last stays in word_s, because several built-in names use
                                    // the earlier pieces and the last piece as two separate
                                    // inputs, as in _REGISTRY=key+name. The last word is appended
                                    // further down for ordinary names.
                                    while (true)
                                    {
                                          if (0 != edit_word(ref word_s,"+,}")) goto COMMAND_ERR;
                                          if (0 != set_data(ref word_s,ref cx[0],word_s))
                                          {
                                              goto COMMAND_ERR;
                                          }
                                          if ('+' != edit_c) break;
                                          value_s += word_s;
                                    }
                                    switch (name_s.ToUpper())
                                    {
                                         // Sets the job permission for the rest of this call only;
                                         // SECTION_END restores job_permission_default_s.
                                         case "_JOB_PERMISSION":
                                                                  if (!z.menu_check("_JOB_PERMISSIN",1)) goto COMMAND_ERR;
                                                                  z.program_o.job_permission_s = result_s = word_s;
                                                                  goto SET_TRACE;
                                         // _WMI=path+property: value_s is the management object
                                         // path and word_s the property read from it; any
                                         // exception gives an empty result rather than an error.
                                         case "_WMI"   :
                                                        try
                                                        {
                                                            ManagementObject w_mobj_o = new ManagementObject(value_s);

                                                            result_s = w_mobj_o[word_s].ToString();
                                                        }
                                                        catch (Exception)
                                                        {
                                                            result_s = "";
                                                        }
                                                        z.program_o.wmi_s = result_s;
                                                        goto SET_TRACE;
                                         // _REGISTRY=subkey+name reads a value under
                                         // HKEY_LOCAL_MACHINE with "" as default for a missing
                                         // value; any exception, including one from a subkey that
                                         // does not open, is a command error. The subkey is kept
                                         // in z.registry_key_s for a later _REGISTRY_WRITE.
                                         case "_REGISTRY":
                                                        try
                                                        {
                                                               using (Microsoft.Win32.RegistryKey w_rk_o
     = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(value_s))
                                                               z.registry_s = result_s = w_rk_o.GetValue(word_s, "").ToString();
                                                                if (null == result_s) { z.registry_s = result_s =""; }
                                                        }
                                                        catch (Exception e)
                                                        {
                                                                 z.err_s = e.Message;
                                                                 goto COMMAND_ERR;
                                                        }
                                                        z.registry_key_s = value_s;
                                                        goto SET_TRACE;
                                         // _REGISTRY_WRITE=name+data writes under the subkey the
                                         // last _REGISTRY read, so that read has to come first,
                                         // and only when z.sw_setup is 1. Data Convert.ToInt32
                                         // accepts is stored as an integer and anything else as a
                                         // string, so 12 is stored as a number and 12a as text.
                                         case "_REGISTRY_WRITE":
                                                        if (1 != z.sw_setup)
                                                        {
                                                             z.err_s = "NOT SETUP";
                                                             goto COMMAND_ERR;
                                                        }
                                                        result_s = value_s + "+" + word_s;
                                                        try
                                                        {
                                                                reg_o = Convert.ToInt32(word_s);
                                                        }
                                                        catch (Exception)
                                                        {
                                                                reg_o = word_s;
                                                        }

                                                        try
                                                        {
                                                                using (Microsoft.Win32.RegistryKey w_rk_o
     = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(z.registry_key_s))
                                                                w_rk_o.SetValue(value_s,reg_o);
                                                        }
                                                        catch (Exception e)
                                                        {
                                                                z.err_s = e.Message;
                                                                goto COMMAND_ERR;
                                                        }
                                                        goto SET_TRACE;
                                          // _UPPER and _LOWER convert only the last '+' piece;
                                          // earlier pieces are not used.
                                          case "_UPPER":
                                                        z.program_o.upper_s = result_s = word_s.ToUpper();
                                                        goto SET_TRACE;
                                          case "_LOWER":
                                                        z.program_o.lower_s = result_s = word_s.ToLower();
                                                        goto SET_TRACE;
                                          // _PERSON sets z.person_s, which SQL1_MENU and
                                          // INSERT_FILE read later.
                                          case "_PERSON":
                                                        z.person_s = result_s = word_s;
                                                        goto SET_TRACE;
                                          // _PASSWORD=a+b computes z.password_s from value_s,
                                          // z.setup_s and the last piece only after a successful
                                          // _PASSWORD64_CHECK in this call or for two listed job
                                          // ids; otherwise the password is cleared.
                                          case "_PASSWORD":
                                                        if (1 == password_ok || z.equal(z.job_s,"ZZZZ010121","ZZZZ010124"))
                                                        {
                                                           z.password_s = result_s = ic_password.pwd(value_s, z.setup_s, word_s);
                                                        }
                                                        else z.password_s = result_s = "";
                                                        goto SET_TRACE;
                                          case "_LANG_SYSTEM":
                                                        z.lang_system_s = result_s = word_s;
                                                        goto SET_TRACE;
                                    }
                                    // Completes the value with the last piece, for ordinary names
                                    // and for the remaining built-in names.
                                    value_s += word_s;
                                    if (-1 == reserv_no)
                                    {
                   /* ------------- DATA WRITE --------------*/
                                          if ("" == attr_s)
                                          {
                                                // Plain assignment: only the first failure is
                                                // remembered, with code 5 and its message, and the
                                                // loop goes on to the next name; SET_NEXT returns
                                                // that code at the closing brace, so one rejected
                                                // value still lets the other names be set.
                                                if (0 != w_data_set(value_s) && 0 == set_err)
                                                {
                                                    set_err = 5;
                                                    err_save_s = z.err_s;
                                                }
                                                goto SET_NEXT;
                                          }
                                          // Attribute assignment: result_s starts as the value and
                                          // each case stores its normalised form for the trace.
                                          result_s = value_s;
                                          switch (attr_s.ToUpper())
                                          {
                                               // @MARK2 accepts "", " ", "/", "!" or "O" and is
                                               // refused for an item whose mark2_c is 'N'; an empty
                                               // value is stored as ' '.
                                               case "@MARK2": if ('N' == w_data_o.mark2_c || !z.equal(value_s,""," ","/","!","O"))
                                                              {
                                                                  z.err_s = "SET{..@MARK2 NG";
                                                                  goto COMMAND_ERR;
                                                              }
                                                              result_s = "" == value_s ? " " : value_s;
                                                              w_data_o.mark2_c = result_s[0];
                                                              break ;
                                               // @MARK3 takes a comparison operator or a blank; a
                                               // single space is stored as "".
                                               case "@MARK3": if (!z.equal(value_s,""," ","=","<",">","<=",">=","<>"))
                                                              {
                                                                  z.err_s = "SET{..@MARK3 NG";
                                                                  goto COMMAND_ERR;
                                                              }
                                                              result_s = " " == value_s ? "" : value_s;
                                                              w_data_o.mark3_s = result_s;
                                                              break ;
                                               // An empty type is stored as a single space, so
                                               // type1_s keeps at least one character for the
                                               // @TYPE2 check below.
                                               case "@TYPE1": result_s = "" == value_s ? " " : value_s;
                                                              w_data_o.type1_s = result_s;
                                                              break;
                                               // @TYPE2 keeps only a letter from an allowed set:
                                               // "ZC" when z.find_char(first character of type1_s,
                                               // "+-") returns 0, "LK*" otherwise; an empty value,
                                               // or a first letter for which find_char does not
                                               // return 0, becomes ' '.
                                               case "@TYPE2": result_s = "" == value_s ? " "
                                                                        : (0 == z.find_char(value_s[0],
                                                                                   0 == z.find_char(w_data_o.type1_s[0], "+-") ? "ZC" : "LK*")
                                                                               ? value_s : " ");
                                                              w_data_o.type2_c = result_s[0];
                                                              break;
                                               // @LENGTH0 and @LENGTH1 apply only to items whose
                                               // name starts with W, and the value must pass
                                               // z.to_int.
                                               case "@LENGTH0":
                                                             if (!w_data_o.name_s.StartsWith("W"))
                                                             {
                                                                 z.err_s = "SET{..@LENGTH0 NG";
                                                                 goto COMMAND_ERR;
                                                             }
                                                             if (0 != z.to_int(ref w_data_o.length0,value_s, '+')) goto COMMAND_ERR;
                                                             break;
                                               case "@LENGTH1":
                                                             if (!w_data_o.name_s.StartsWith("W"))
                                                             {
                                                                 z.err_s = "SET{..@LENGTH1 NG";
                                                                 goto COMMAND_ERR;
                                                             }
                                                             if (0 != z.to_int(ref w_data_o.length1,value_s, '+')) goto COMMAND_ERR;
                                                             break ;
                                               // @LENGTH2 is refused when type1_s is "+" or "-".
                                               case "@LENGTH2":if (z.equal(w_data_o.type1_s,"+","-"))
                                                              {
                                                                  z.err_s = "SET{..@LENGTH2 NG";
                                                                  goto COMMAND_ERR;
                                                              }
                                                              if (0 != z.to_int(ref w_data_o.length2,value_s, '+')) goto COMMAND_ERR;
                                                             break ;
                                               // @COLOR recolours and redisplays only items of kind
                                               // SET or DATA; for other kinds the value is accepted
                                               // and has no effect.
                                               case "@COLOR"  :
                                                              if (z.equal(w_kind_s,"SET","DATA"))
                                                              {
                                                                  w_data_o.color(value_s, z);
                                                                  z.program_o.display(2, w_data_o, w_kind_s);
                                                              }
                                                             break;
                                               case "@WHERE"  :
                                                               w_data_o.where_s = value_s;
                                                             break;
                                               // Any other attribute is an error naming it.
                                               default:
                                                               z.err_s = attr_s + " NG";
                                                               goto COMMAND_ERR;
                                          }
                                    }
                                    else
                                    {
                                /* -------------- PROGRAMS --------------*/
                                          switch (name_s.ToUpper())
                                          {
                                       // _CLICK passes the value to the keyboard object's auto
                                       // method and, inside a CLICK section, also sets z.sw_click.
                                       case "_CLICK"   : result_s = value_s;
                                                         z.program_o.keyboard_o.auto(1,value_s);
                                                         if ("CLICK" == i_kind_s) z.sw_click = 1;
                                                         break;
                                       // _CODE gives "1" for an empty value, otherwise the
                                       // z.kind_code of its first character as text.
                                       case "_CODE" :    z.program_o.code_s = ("" == value_s ? "1" :
                                                                                       "" + z.kind_code(value_s[0]));
                                                         result_s = z.program_o.code_s;
                                                         break;
                                       case "_CODE39" :  result_s = z.program_o.code39_s = z.code39(value_s);
                                                         break;
                                       case "_DIGIT11"  :result_s = z.program_o.digit11_s = z.digit11(value_s);
                                                         break;
                                       case "_DATE"  :   result_s = z.program_o.date_s = z.date(value_s);
                                                         break;
                                       case "_EDIT":
                                                         // _EDIT fails the command when z.edit fails;
                                                         // _EDIT_ERROR below ignores the status and keeps
                                                         // whatever result came back.
                                                         if (0 != z.edit(ref result_s,value_s))
                                                                 goto COMMAND_ERR;
                                                         z.program_o.edit_s = result_s;
                                                         break;
                                       case "_EDIT_ERROR":
                                                         z.edit(ref result_s,value_s);
                                                         z.program_o.edit_error_s = result_s;
                                                         break;
                                       // _ENVIRONMENT reads a process environment variable;
                                       // Environment.GetEnvironmentVariable returns null for one
                                       // that is not defined.
                                       case "_ENVIRONMENT"  :
                                                         z.program_o.environment_s = result_s
                                                               = Environment.GetEnvironmentVariable(value_s);
                                                         break;
                                       // Only the exact value "1" turns these switches on;
                                       // anything else, "" included, turns them off.
                                       case "_ESC"  :    z.program_o.sw_esc = ("1" == value_s ? 1 : 0);
                                                         result_s = value_s;
                                                         break;
                                       case "_RETURN_SQL"  : z.sw_return_sql = ("1" == value_s ? 1 : 0);
                                                         result_s = value_s;
                                                         break;
                                       // Every character below a space, such as a tab or a line
                                       // break, becomes a space, so "a\tb" becomes "a b".
                                       case "_SPACE" :   result_s = "";
                                                         for (k = 0; k < value_s.Length; k++)
                                                              result_s += (' ' > value_s[k] ? ' ': value_s[k]);
                                                         z.program_o.space_s = result_s;
                                                         break;
                                       case "_JAN"  :    result_s = z.program_o.jan_s = z.jan(value_s);
                                                         break;
                                       case "_NEXT" :    result_s = z.program_o.next_s = z.next(value_s);
                                                         break;
                                       // _REAL_TEST: ALTER flips z.test_s between REAL and TEST
                                       // for one listed job id and then calls z.init_fix.
                                       // Otherwise, for jobs with either listed prefix, in setup
                                       // mode or with menu permission "ZZZZ", REAL selects real
                                       // mode only if test_s is already REAL and any other value
                                       // selects TEST. SECTION_END resets real_test_s to test_s,
                                       // so the choice lasts only for the rest of this call.
                                       case "_REAL_TEST" :
                                                         if ("ALTER" == value_s)
                                                         {
                                                                 if ("ZZZZ010220" == z.job_s)
                                                                 {
                                                                    if ("REAL" == z.test_s)
                                                                         z.test_s = z.real_test_s = result_s = "TEST";
                                                                    else z.test_s = z.real_test_s = result_s = "REAL";
                                                                    z.init_fix();
                                                                 }
                                                         }
                                                         else if (z.job_s.StartsWith("ZZZZ01")
                                                                      || z.job_s.StartsWith("ZZZZ99")
                                                                      || 1 == z.sw_setup
                                                                      || "ZZZZ" == z.menu_permission_s)
                                                         {
                                                             if ("REAL" == value_s)
                                                             {
                                                                  if ("REAL" == z.test_s) z.real_test_s = result_s = "REAL";
                                                             }
                                                             else  z.real_test_s = result_s = "TEST";
                                                         }
                                                         break;
                                       // A value z.to_int rejects is ignored. The limit waits in
                                       // sql_limit_org and is consumed by the next SQL1, SQL2,
                                       // SQL_FILE or SQL_FILE2, which copy it into z.sql_limit and
                                       // reset it to 0.
                                       case "_SQL_LIMIT"  :
                                                         {
                                                                z.to_int(ref z.program_o.sql_limit_org,value_s, '+');
                                                                result_s = value_s;
                                                         }
                                                         break;
                                       // _TRACE only changes a switch that differs, 0 to 1 or 1 to
                                       // 0; any other request leaves it as it is and traces an
                                       // empty result.
                                       case "_TRACE"  : if ("0" == z.sw_trace_s && "1" == value_s)  z.sw_trace_s = result_s = "1";
                                                        else if ("1" == z.sw_trace_s && "0" == value_s)  z.sw_trace_s = result_s = "0";
                                                        else result_s = "";
                                                         break;
                                       // _JOB, _HEAD and _TITLE act only when z.program_c is 'M'
                                       // or 'F' and then refresh the title bar; _JOB is an error
                                       // in other kinds, while the other two are passed over
                                       // silently.
                                       case "_JOB"  :  if (z.equal(z.program_c, 'M', 'F'))
                                                       {
                                                            z.job_s = result_s = value_s;
                                                            z.title_bar();
                                                       }
                                                       else { z.err_s = "_JOB NG"; goto COMMAND_ERR;}
                                                       break;
                                       case "_HEAD"  :  if (z.equal(z.program_c, 'M', 'F'))
                                                        {
                                                            z.job_name_s = result_s = value_s;
                                                            z.title_bar();
                                                        }
                                                         break;
                                       case "_PAGE_SW"  :
                                                         {
                                                              z.page_sw_s = result_s = value_s;
                                                         }
                                                         break;
                                       case "_TITLE"  :  if (z.equal(z.program_c, 'M', 'F'))
                                                         {
                                                            z.title_s = result_s = value_s;
                                                            z.title_bar();
                                                            z.program_o.display("[" + z.title_s + "]",1, 28,34,z.head_c);
                                                        }
                                                         break;
                                       // _SETUP has effect only when z.sw_setup is 1.
                                       case "_SETUP"  :  if (1 == z.sw_setup)
                                                         {
                                                               z.setup_s = result_s = value_s;
                                                         }
                                                         break;
                                       case "_DB_SOFT"  :
                                                         {
                                                             result_s = value_s;
                                                             z.set_db_soft(result_s);
                                                        }
                                                        break;
                                       case "_INSTANCE"  :
                                                         {
                                                             z.instance_s = result_s = value_s;
                                                             z.sql_o.sql_close(z.COMMIT,0);
                                                        }
                                                        break;
                                          case "_LOGIN_PASSWORD":
                                                         {
                                                             z.program_o.login_password_s = result_s = value_s;
                                                         }
                                                        break;
                                          case "_LOGIN_ID":
                                                         {
                                                             z.program_o.login_id_s = result_s = value_s;
                                                         }
                                                        break;
                                       // _SYSTEM also calls z.set_db and rebuilds z.exe_option_s
                                       // as exe_param_s, a space, then server_name_s + "_" +
                                       // system_s + ".i"; for server S1 and system A the tail is
                                       // "S1_A.i".
                                       case "_SYSTEM"  :
                                                         {
                                                             z.system_s = result_s = value_s;
                                                             z.set_db();
                                                             z.title_bar();
                                                             z.exe_option_s = z.exe_param_s + " "
                                                                                + z.server_name_s
                                                                                + "_" + z.system_s + ".i";
                                                        }
                                                         break;
                                       case "_SYSTEM_NAME"  :
                                                         {
                                                             z.system_name_s = result_s = value_s;
                                                        }
                                                        break;
                                       // The three stored database passwords are set only when
                                       // z.sw_setup is 1, converted by ic_password.pwddb with
                                       // direction "IN"; otherwise the result is empty and the
                                       // stored value is left as it was.
                                       case "_PASSWORD_LINK"  :
                                                         if (1 == z.sw_setup)
                                                         {
                                                               z.password_link_s = result_s
                                                                                   = ic_password
                                                                                     .pwddb(value_s, name_s, z,"IN");
                                                         }
                                                         else result_s = "";
                                                         break;
                                       case "_PASSWORD_REAL"  :
                                                         if (1 == z.sw_setup)
                                                         {
                                                               z.password_real_s = result_s
                                                                                   = ic_password
                                                                                     .pwddb(value_s, name_s, z,"IN");
                                                         }
                                                         else result_s = "";
                                                         break;
                                       case "_PASSWORD_TEST"  :
                                                         if (1 == z.sw_setup)
                                                         {
                                                               z.password_test_s = result_s
                                                                                   = ic_password
                                                                                     .pwddb(value_s, name_s, z,"IN");
                                                         }
                                                         else result_s = "";
                                                         break;
                                       // Stores ic_password.pwd64 of the value when z.sw_setup is
                                       // 1 and the value is not empty, otherwise "NG"; an "OK"
                                       // result enables _PASSWORD for the rest of this call.
                                       case "_PASSWORD64_CHECK"  :
                                                         {
                                                               z.password64_check_s = result_s
                                                                                     = (1 == z.sw_setup
                                                                                        && "" != value_s)
                                                                                            ? ic_password.pwd64(value_s, z)
                                                                                            : "NG" ;
                                                               if ("OK" == z.password64_check_s) password_ok = 1;
                                                         }
                                                         break;
                                       case "_DATETIME"  :
                                                         {
                                                               z.program_o.datetime_s = result_s
                                                                                      = z.datetime_edit(value_s,2);
                                                         }
                                                         break;
                                       case "_X"  :
                                                         {
                                                             z.x_s = result_s = value_s;
                                                         }
                                                         break;
                                       case "_SET"  :
                                                         {
                                                             z.set_s = result_s = value_s;
                                                         }
                                                         break;
                                       // Reached only when the name matches no case above, which
                                       // happens when an empty name reuses a built-in target.
                                       default:
                                                         z.err_s = "PROGRAM MISS [" + name_s.ToUpper() + "]";
                                                         goto COMMAND_ERR;
                                          }
                                    }
                            // Built-in assignments and attribute changes are traced here, with any
                            // name containing PASSWORD shown as ****; plain assignments are traced
                            // inside w_data_set instead.
                            SET_TRACE :
                            z.trace(0, name_s + "=\""
                                       + (-1 != name_s.ToUpper().IndexOf("PASSWORD") ? "****" : result_s) + "\"");

                            // At the closing brace SET returns the first plain-assignment failure
                            // code (0 if none) with its saved message; otherwise the next name is
                            // read, again stopping at '+' or '='.
                            SET_NEXT :
                            if ('}' == edit_c) {ret = set_err; z.err_s = err_save_s; goto RESULT_CHECK;}
                            if (0 != edit_word(ref name_s, "+=")) goto COMMAND_ERR;
                            if ("" == name_s) goto SET_VALUE;

               } /* --------------------------- while ------------------------- */
   /* --------------------------- 1--------------------------*/
   /* IF{data_name=data,name,...;cmd1{prm};cmd2{prm};}        */
   /* IF{data_name<=data,name,...;cmd1{prm};cmd2{prm};}       */
   /* --------------------------- 1--------------------------*/
            case "IF"     :
                             z.program_o.sw_text = 0;
                             // A skipped IF sets if_sw to 2, so the command after it is skipped as
                             // well.
                             if (0 != if_sw)
                             {
                                 if_sw = 2;
                                 goto NEXT_PROGRAM;
                             }
                             // IF{left op right,...}: a '!' that is not part of "!=" negates the
                             // first word, and the "!" is put back on the word passed to set_data;
                             // the length test keeps edit+1 inside edit_s.
                             not_sw = 0;
                             if (edit_s.Length > (edit + 2)
                                            && '!' == edit_s[edit] && '=' != edit_s[edit + 1])
                             {
                                 edit++;
                                 not_sw = 1;
                             }
                             if (0 != edit_word(ref word_s,"=><!")) goto COMMAND_ERR;
                             if (1 == not_sw) word_s = "!" + word_s;
                             while(true)
                             {
                                   // Resolves the left operand. kind_no picks whose kind character
                                   // z.compare gets: the right operand's (cx[1]) when the left
                                   // word, after an optional leading '$', starts with '#', '!' or
                                   // '@', and the left operand's otherwise.
                                   if (0 != set_data(ref left_s,ref cx[0], word_s)) goto COMMAND_ERR;
                                   kind_no =0;
                                   if (1 < word_s.Length)
                                   {
                                      if ('$' == word_s[0]) j = 1;
                                      else j = 0;
                                      if (z.equal(word_s[j],'#','!','@')) kind_no = 1;
                                   }
                                   while(true)
                                   {
                                         // Each operator becomes three flags saying which
                                         // orderings make it true: "=" is eq, "<>", "><" and "!="
                                         // are gt and lt, "!<" is gt and eq, "!>" is eq and lt.
                                         // For A<=5, edit_c is '<', so lt is set, edit_left(">")
                                         // fails and edit_left("=") matches, giving lt and eq.
                                         sw_gt = sw_eq = sw_lt = 0;
                                         if ('!' == edit_c)
                                         {
                                             if (0 == edit_left("<"))
                                             {
                                                 sw_gt = sw_eq = 1;
                                                 goto IF_COMPARE;
                                             }
                                             if (0 == edit_left(">"))
                                             {
                                                 sw_eq = sw_lt = 1;
                                                 goto IF_COMPARE;
                                             }
                                             if (0 == edit_left("="))
                                             {
                                                 sw_gt = sw_lt = 1;
                                                 goto IF_COMPARE;
                                             }
                                             goto COMMAND_ERR;
                                         }

                                         // "="
                                         if ('=' == edit_c) sw_eq = 1;
                                         // "<", "<=", "<>"
                                         else if ('<' == edit_c)
                                         {
                                              sw_lt = 1;
                                              if (0 == edit_left(">"))
                                              {
                                                  sw_gt = 1;
                                                  goto IF_COMPARE;
                                              }
                                         }
                                         else
                                         {
                                             // ">", ">="
                                             sw_gt = 1;
                                             if (0 == edit_left("<"))
                                             {
                                                 sw_lt = 1;
                                                 goto IF_COMPARE;
                                             }
                                         }
                                         if (0 == edit_left("=")) sw_eq = 1;
                                         IF_COMPARE:;
                                         // The right operand ends at ',' or '}'.
                                         if (0 != edit_word(ref word_s,",}")) goto COMMAND_ERR;
                                         if (0 != set_data(ref right_s,ref cx[1], word_s))
                                         {
                                             goto COMMAND_ERR;
                                         }
                                         // The code reads status 0 from z.compare as true and 9 as
                                         // an error, and any other value as false; result_s is
                                         // only used in the trace line.
                                         ret = z.compare(ref result_s,
                                                        left_s, cx[kind_no], sw_gt, sw_eq, sw_lt, right_s);
                                         z.trace(0, "" + cx[kind_no]
                                                       + "\"" + left_s.Replace("\"","\"\"")
                                                       + "\"" + result_s
                                                       + "\"" + right_s.Replace("\"","\"\"") + "\"");
                                         // The first comparison that holds makes the whole IF
                                         // true, so commas act as OR.
                                         if (0 == ret)
                                         {
                                                  if_sw = -1;
                                                  goto NEXT_PROGRAM;
                                         }
                                         if (9 == ret) goto COMMAND_ERR;

                                         // Reaching '}' with no comparison true makes the IF
                                         // false.
                                         if ('}' == edit_c)
                                         {
                                             if_sw = 2;
                                             goto NEXT_PROGRAM;
                                         }

                                         // After a comma a new word is read: an empty word means
                                         // an operator followed at once, as in A=1,=2, and the
                                         // same left value is compared again; a non-empty word
                                         // starts a new left operand, as in A=1,B=2.
                                         not_sw = 0;
                                         if (edit_s.Length > (edit + 2)
                                                      && '!' == edit_s[edit] && '=' != edit_s[edit + 1])
                                         {
                                             edit++;
                                             not_sw = 1;
                                         }
                                         if (0 != edit_word(ref word_s,"=><!")) goto COMMAND_ERR;
                                         if (1 == not_sw) word_s = "!" + word_s;
                                         if ("" != word_s) break;
                                   }
                             }
                    /* --------------------------- 2--------------------------*/
                    /* JUMP{TAG_NAME}                                       */
                    /* --------------------------- 2--------------------------*/
                    case "JUMP"   :
                             z.program_o.sw_text = 0;
                             // An empty tag is an error even in a skipped command, because it is
                             // checked before if_sw.
                             if ("" == opt1_s) {z.err_s="JUMP TAG SPACE"; goto COMMAND_ERR;}
                             if (0 != if_sw) goto NEXT_PROGRAM;
                               /* ---------- JUMP ---------- */
                             opt1_s = opt1_s.ToUpper();
                             // JUMP goes forward: it takes the first tag of that name whose
                             // position lies after the current read position, so a tag of the same
                             // name behind the cursor is never chosen, and having none further on
                             // is an error.
                             for (i = 0; i < tag_ax.Count; i++)
                             {
                                     if (opt1_s == (string)tag_ax[i]
                                     && (int)line_ax[i] > z.prog)
                                     {
                                          z.prog = (int)line_ax[i];
                                          goto NEXT_PROGRAM;
                                     }
                             }
                             z.err_s="TAG [" + opt1_s + "] NOT FOUND"; goto COMMAND_ERR;
                    /* --------------------------- 3--------------------------*/
                    /* BACK{TAG_NAME}                                       */
                    /* --------------------------- 3--------------------------*/
                    case "BACK"   :
                             z.program_o.sw_text = 0;
                             if ("" == opt1_s) {z.err_s="BACK TAG SPACE"; goto COMMAND_ERR;}
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             opt1_s = opt1_s.ToUpper();
                             // BACK searches from the last tag backwards and takes the nearest tag
                             // of that name that lies before the current position, which is what
                             // makes loops possible; the counter is only reread if _COUNTER was
                             // set.
                             for (i = tag_ax.Count - 1; 0 <= i; i--)
                             {
                                     if (opt1_s == (string)tag_ax[i]
                                     && (int)line_ax[i] < z.prog)
                                     {
                                          z.prog = (int)line_ax[i];
                                          goto NEXT_PROGRAM;
                                     }
                             }
                             z.err_s="TAG [" + opt1_s + "] NOT FOUND"; goto COMMAND_ERR;
                    /* --------------------------- 4--------------------------*/
                    /* COMPUTE{+name1=+name2+name3,.....@kind2}               */
                    /* --------------------------- 4--------------------------*/
                    case "COMPUTE":
                             z.program_o.sw_text = 0;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // compute returns 0, 9 for a syntax or name error, which becomes a
                             // command error, or 5 for a value error, which takes the soft path at
                             // RESULT_CHECK.
                             ret = compute(0);
                             goto RESULT_CHECK;
                    /* --------------------------- 5--------------------------*/
                    /* COMPUTE_CUT{+name1=+name2+name3,...@kind2}             */
                    /* --------------------------- 5--------------------------*/
                    case "COMPUTE_CUT":
                             z.program_o.sw_text = 0;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             ret = compute(1);
                             goto RESULT_CHECK;
                    /* --------------------------- 6--------------------------*/
                    /* EXIT{PROCEDURE}             EXIT{-n}                   */
                    /* EXIT{FUNCTION}              EXIT{(n)}                  */
                    /* --------------------------- 6--------------------------*/
                    case "EXIT":
                             z.program_o.sw_text = 0;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // EXIT with no argument ends this script successfully.
                             if ("" == opt1_s) goto SECTION_OK;
                             // _END points z.sw_program at the last entry of z.program_list_o.a.
                             if      ("_END" == opt1_s) { z.sw_program = z.program_list_o.a.Count -1;goto SECTION_OK;}
                             // Numeric forms: +1 sets z.sw_program to -2 and any other +n is an
                             // error; -n counts back from the list size and is clamped at 0; n
                             // selects entry n and must not exceed the size. For a list of 5,
                             // EXIT{-2} gives 3 and EXIT{7} is an error.
                             if (z.equal(opt1_s[0],'-','+')) i = 1;
                             else                            i = 0;
                             try
                             {
                                   i = Convert.ToInt32(opt1_s.Substring(i));
                                   if ('+' == opt1_s[0])
                                   {
                                            if (1 != i) goto BAD_NUMBER_JOB;
                                            z.sw_program = -2;
                                            goto SECTION_OK;
                                   }
                                   else if ('-' == opt1_s[0])
                                   {
                                              z.sw_program = z.program_list_o.a.Count  - i;
                                              if (0 > z.sw_program) z.sw_program  = 0;
                                   }
                                   else
                                   {
                                             if (i > z.program_list_o.a.Count) goto BAD_NUMBER_JOB;
                                             z.sw_program = i;
                                   }
                                   goto SECTION_OK;
                                   // An out-of-range number leaves this message and reaches the
                                   // command error after the try block.
                                   BAD_NUMBER_JOB :
                                   z.err_s = "EXIT NUMBER [" + i + "]";
                             }
                             catch (Exception )
                             {
                               // A non-numeric argument such as PROCEDURE or FUNCTION is handed to
                               // z.program_o.exit with the command name, and sw_exit 1 records
                               // that plain EXIT was used; EXIT2 and EXIT3 below record 2 and 3.
                               if (0 != z.program_o.exit(opt1_s, cmd2_s)) goto COMMAND_ERR;
                               z.sw_exit = 1;
                               goto SECTION_OK;

                             }
                             goto COMMAND_ERR;
                    /* --------------------------- 7--------------------------*/
                    /* EXIT2{PROCEDURE}                                       */
                    /* EXIT2{FUNCTION}                                        */
                    /* --------------------------- 7--------------------------*/
                    case "EXIT2":
                             z.program_o.sw_text = 0;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             if (0 != z.program_o.exit(opt1_s, cmd2_s)) goto COMMAND_ERR;
                             z.sw_exit = 2;
                             goto SECTION_OK;
                    /* --------------------------- 8--------------------------*/
                    /* EXIT3{PROCEDURE}                                       */
                    /* EXIT3{FUNCTION}                                        */
                    /* --------------------------- 8--------------------------*/
                    case "EXIT3":
                             z.program_o.sw_text = 0;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             if (0 != z.program_o.exit(opt1_s, cmd2_s)) goto COMMAND_ERR;
                             z.sw_exit = 3;
                             goto SECTION_OK;
                    /* --------------------------- 9--------------------------*/
                    /* SQL{SQL}                                               */
                    /* --------------------------- 9--------------------------*/
                    case "SQL":
                             // SQL is refused in menu jobs ('M'); the affected-row count is kept
                             // in z.sql_count_123 whatever the status.
                             if ('M' == z.program_c) goto NOT_USE;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             ret = z.sql_o.sql_usr(opt1_s,usr_s);
                             z.sql_count_123 = z.db_affected_cnt;
                             goto DB_ERROR_TRACE;
                    /* --------------------------- 10--------------------------*/
                    /* SQL1{SQL}                                              */
                    /* --------------------------- 10-------------------------*/
                    case "SQL1"   :
                             if ('M' == z.program_c) goto NOT_USE;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // SQL1 and SQL2 share SQL1_SQL and differ only in slot number and
                             // result list.
                             sql_no = 1;
                             sql_a = z.program_o.sql1_a;
                             goto SQL1_SQL;

                    case "SQL1_MENU":
                            if (0 != if_sw) goto NEXT_PROGRAM;
                            // Picks the menu level from z.job_s: "00" at positions 4-5 means level
                            // 1, "00" at 6-7 level 2, otherwise level 3, and cond_s limits rows to
                            // the entries up to the one named in the argument at that level.
                            // z.job_s must be at least 8 characters long for these Substring
                            // calls.
                            if ("00" ==z.job_s.Substring(4,2))
                            {
                                level_s = "1";
                                cond_s = "<='" + sql_text(opt1_s) + "' AND ZZZZ_MENU2='00' AND ZZZZ_MENU3='00'";
                            }
                            else if ("00" == z.job_s.Substring(6,2))
                            {
                                level_s = "2";
                                cond_s = "='" + sql_text(z.job_s.Substring(4,2)) + "' AND ZZZZ_MENU2<='" + sql_text(opt1_s) + "' AND ZZZZ_MENU3='00'";
                            }
                            else
                            {
                                 level_s = "3";
                                 cond_s = "='" + sql_text(z.job_s.Substring(4,2))
                                          + "' AND ZZZZ_MENU2 in('00','" + sql_text(z.job_s.Substring(6,2))
                                          + "') AND ZZZZ_MENU3<='" + sql_text(opt1_s) + "'";
                            }

                            // The extra column is a mark: unless security is z.SECURITY_OFF it is
                            // '-' for rows open to this user (blank or X security, an
                            // administrator with matching permission, or for P rows a person or
                            // group grant that is not cancelled and whose dates, ' ' meaning open,
                            // bracket z.db_o.date8_select_s) and '+' otherwise; with security off
                            // it is '='. Rows are filtered by language, job prefix and level, test
                            // rows join unless test_s is REAL, and cancelled rows are left out.
                            result_s = "SELECT ZZZZ_MENU" + level_s + ",ZZZZ_MENU1,ZZZZ_MENU2,ZZZZ_MENU3,ZZZZ_MENU,ZZZZ_SECURITY,"
                                   + (z.SECURITY_OFF != z.sw_security
                                   ? "CASE WHEN ZZZZ_SECURITY IN('X',' ') THEN '-'"
                                            + " WHEN 'ZZZZ'='" + sql_text(z.permission_s) + "' AND '" + z.SECURITY_ADMIN
                                            +"'='" + z.sw_security + "' THEN '-'"
                                            + " WHEN ZZZZ_SECURITY='A' THEN (CASE WHEN '" + z.SECURITY_ADMIN
                                            +"'='" + z.sw_security + "' AND "
                                                    + " ZZZZ_PERMISSION IN('ZZZZ','" + sql_text(z.permission_s) + "') THEN '-'"
                                            +" ELSE '+' END)"
                                            + " WHEN ZZZZ_SECURITY='P' AND '" + z.SECURITY_OFF +"'<>'" + z.sw_security
                                            + "' AND ('" + z.SECURITY_ADMIN +"'='" + z.sw_security
                                            +       "' AND ZZZZ_PERMISSION IN('ZZZZ','" + sql_text(z.permission_s)
                                                   + "') OR EXISTS"
                                                   + " (SELECT 'A' FROM " + z.sql_o.m_real_dbo_zzzz()
                                                         + "_I_SECURITY_JOB_TABLE X2"
                                                          + " WHERE ZZZZ_MENU0" + z.db_o.c_s + "ZZZZ_MENU1" + z.db_o.c_s
                                                                + "ZZZZ_MENU2" + z.db_o.c_s + "ZZZZ_MENU3=ZZZZ_JOB"
                                                                + " AND ZZZZ_PERSON='" + sql_text(z.person_s) + "'"
                                                                + " AND X2.Z_CANCEL IS NULL"
                                                                + " AND (ZZZZ_END_DATE=' ' OR ZZZZ_END_DATE>="
                                                                       + z.db_o.date8_select_s + ")"
                                                                + " AND (ZZZZ_BEGIN_DATE=' ' OR ZZZZ_BEGIN_DATE<="
                                                                       + z.db_o.date8_select_s + "))"
                                                   + " OR EXISTS"
                                                   + " (SELECT 'A' FROM " + z.sql_o.m_real_dbo_zzzz()
                                                         + "_I_SECURITY_G_JOB_TABLE X2"
                                                          + " WHERE ZZZZ_MENU0" + z.db_o.c_s + "ZZZZ_MENU1" + z.db_o.c_s
                                                                + "ZZZZ_MENU2" + z.db_o.c_s + "ZZZZ_MENU3=ZZZZ_JOB "
                                                                + " AND X2.Z_CANCEL IS NULL"
                                                                + " AND EXISTS (SELECT 'A' FROM " + z.sql_o.m_real_dbo_zzzz()
                                                                     + "_I_SECURITY_G_TABLE X3"
                                                                       + " WHERE X3.ZZZZ_GROUP=X2.ZZZZ_GROUP"
                                                                       + " AND X3.ZZZZ_PERSON='" + sql_text(z.person_s) + "'"
                                                                       + " AND X3.Z_CANCEL IS NULL"
                                                                + " AND (ZZZZ_END_DATE=' ' OR ZZZZ_END_DATE>="
                                                                       + z.db_o.date8_select_s + ")"
                                                                + " AND (ZZZZ_BEGIN_DATE=' ' OR ZZZZ_BEGIN_DATE<="
                                                                       + z.db_o.date8_select_s + "))"
                                                   + ")) THEN '-'"
                                            + " ELSE '+' END "
                                   : "'='")
                                    + "FROM " + z.sql_o.m_real_dbo_zzzz() + "_I_MENU_TABLE X1"
                                   + " WHERE ZZZZ_LANG='" + sql_text(z.lang_s) + "'"
                                   + " AND (ZZZZ_MENU0='" + sql_text(z.job_s.Substring(0,4)) + "'"
                                   + " AND (ZZZZ_MENU1" + cond_s + " OR ZZZZ_MENU1='00' AND ZZZZ_MENU2='00')"
                                   + "OR ZZZZ_MENU0='" + sql_text(z.job_s.Substring(0,4)) + "' AND ZZZZ_MENU1='00'"
                                         + " AND ZZZZ_MENU2='00' AND ZZZZ_MENU3 IN('98','99'))"
                                   + " AND ZZZZ_TEST in(' '" + ("REAL" == z.test_s ? "" : ",'TEST'") + ")"
                                   + " AND Z_CANCEL IS NULL ORDER BY 2,3,4";
                             // Runs the query into slot 1 directly rather than through SQL1_SQL,
                             // so a pending _SQL_LIMIT is not consumed; SQL1_FIRST and SQL1_NEXT
                             // then read it like an SQL1 result.
                             opt1_s = result_s;
                             sql_no = 1;
                             sql_a = z.program_o.sql1_a;
                             z.program_o.sw_sql_ix[sql_no] = 1;
                             z.program_o.sql_cnt_ix[sql_no] = 0;
                             ret = z.sql_o.sql_dbo_zzzz(sql_a, opt1_s);
                             z.program_o.sql_record_cnt_ix[sql_no] = z.db_record_cnt;
                             z.program_o.sql_column_cnt_ix[sql_no] = z.db_column_cnt;
                             goto RESULT_CHECK;
                    case "SQL1_FIRST":
                             z.program_o.sw_text = 0;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // Rewinding requires sw_sql_ix for the slot to be 1, as SQL1 or
                             // SQL1_MENU leave it; otherwise the message is "NG SQL1_FIRST{".
                             if (1 != z.program_o.sw_sql_ix[1]) goto SQL_NG;
                             z.program_o.sql_cnt_ix[1] = 0;
                             goto NEXT_PROGRAM;
                    case "SQL1_NEXT":
                             z.program_o.sw_text = 0;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             if (1 != z.program_o.sw_sql_ix[1]) goto SQL_NG;
                             sql_no = 1;
                             sql_a = z.program_o.sql1_a;
                             // SQL1_NEXT{name,...} copies the next row of slot 1 into the named
                             // items through the shared loop at SQL1_NEXT.
                             goto SQL1_NEXT;
                    /* --------------------------- 14--------------------------*/
                    /* SQL2{SQL}                                              */
                    /* --------------------------- 14-------------------------*/
                    case "SQL2"   :
                             if ('M' == z.program_c) goto NOT_USE;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             sql_no = 2;
                             sql_a = z.program_o.sql2_a;
                             goto SQL1_SQL;
                    case "SQL2_FIRST":
                             z.program_o.sw_text = 0;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             if (1 != z.program_o.sw_sql_ix[2]) goto SQL_NG;
                             z.program_o.sql_cnt_ix[2] = 0;
                             goto NEXT_PROGRAM;
                    case "SQL2_NEXT":
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             if (1 != z.program_o.sw_sql_ix[2]) goto SQL_NG;
                             sql_no = 2;
                             sql_a = z.program_o.sql2_a;
                             goto SQL1_NEXT;
                    /* --------------------------- 16--------------------------*/
                    /* DROP_TABLE{TABLE_NAME}                                 */
                    /* --------------------------- 16--------------------------*/
                    case "DROP_TABLE" :
                             // The table name is trimmed and may not be empty or contain a space;
                             // the four listed database error codes are cleared and counted as
                             // success.
                             if ('M' == z.program_c) goto NOT_USE;
                             opt1_s = opt1_s.Trim();
                             if (opt1_s.IndexOf(' ') != -1 || "" == opt1_s) goto SPACE;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             ret = z.sql_o.sql_usr("DROP TABLE " + opt1_s, usr_s);
                             if (z.equal(z.db_error_s,"M3701","P_NOT_EXIST","I-204","O942"))
                             {
                                   z.db_error_s = "";
                                   ret = 0;
                             }
                             goto DB_ERROR_TRACE;
                    /* --------------------------- 17--------------------------*/
                    /* SLEEP{N}                                               */
                    /* --------------------------- 17--------------------------*/
                    case "SLEEP"  :
                             z.program_o.sw_text = 0;
                             // The number is checked before if_sw, so a bad value fails even in a
                             // skipped command; the pause is that many seconds and blocks the
                             // current thread.
                             if (0 != z.to_int(ref j, opt1_s,'+'))
                             {
                                  z.err_s = "[" + opt1_s + "] NOT NUMERIC";
                                  goto COMMAND_ERR;
                             }
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             System.Threading.Thread.Sleep(j * 1000);
                             goto NEXT_PROGRAM;
                    /* --------------------------- 18--------------------------*/
                    /* CHANGE_DIR                                             */
                    /* CHANGE_DIR{DIR}                                        */
                    /* --------------------------- 18--------------------------*/
                    case "CHANGE_DIR":
                             // Only file jobs ('F'); an empty argument changes to z.path_s.
                             if ('F' != z.program_c) goto TIME_MENU_JOB;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             ret = z.change_dir("" == opt1_s ? z.path_s : opt1_s);
                             goto RESULT_CHECK;
                    /* --------------------------- 19--------------------------*/
                    /* COMMAND{COMMAND{PARAM}}                                */
                    /* --------------------------- 19--------------------------*/
                    case "COMMAND":
                             // Not in time jobs; z.set_password may rewrite the argument before it
                             // runs, line breaks become spaces, and the screen is refreshed once
                             // the command returns.
                             if ('T' == z.program_c) goto TIME_MENU_JOB;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             z.set_password(ref opt1_s);
                             ret = z.command(opt1_s.Replace('\n',' ').Replace('\r',' '));
                             z.sc_o.Refresh();
                             goto RESULT_CHECK;
                    /* --------------------------- 20--------------------------*/
                    /* DIR                                                    */
                    /* DIR{DIR}                                               */
                    /* --------------------------- 20--------------------------*/
                    case "DIR":
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // Opens the file listing that DIR_NEXT walks; an empty argument lists
                             // z.path_s. DIR_DIR below does the same for directories.
                             ret = z.program_o.dir_o.open("" == opt1_s ? z.path_s : opt1_s);
                             goto RESULT_CHECK;
                    /* --------------------------- 21--------------------------*/
                    /* DIR_DIR                                                */
                    /* DIR_DIR{DIR}                                           */
                    /* --------------------------- 21--------------------------*/
                    case "DIR_DIR":
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             ret = z.program_o.dir_dir_o.open("" == opt1_s ? z.path_s : opt1_s);
                             goto RESULT_CHECK;
                    /* --------------------------- 22--------------------------*/
                    /* DIR_DIR_NEXT{(NAME,DIR...)}                            */
                    /* --------------------------- 22--------------------------*/
                    case "DIR_DIR_NEXT":
                             z.program_o.sw_text = 0;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // An exhausted listing ends at NEXT_PROGRAM without marking a skip,
                             // so the next command in the chain runs; a listing entry sets the
                             // named item and skips the rest of the chain.
                             if (0 != z.program_o.dir_dir_o.next()) goto NEXT_PROGRAM;
                             if (0 != edit_word(ref name_s, ",}")) goto COMMAND_ERR;
                             // Only one name is allowed, so a comma is an error; an empty name
                             // reads the entry without storing it.
                             if (',' == edit_c)
                             {
                                 z.err_s = ", found";
                                 goto COMMAND_ERR;
                             }
                             if ("" != name_s)
                             {
                                 if (0 != set_name(ref w_data_o,ref w_kind_s, name_s)) goto COMMAND_ERR;
                                 w_data_set(z.program_o.dir_dir_o.dir_s);
                             }
                             goto NEXT_PROGRAM_SKIP;
                    /* --------------------------- 24--------------------------*/
                    /* DIR_NEXT{(NAME,FILE,LAST_WRITE_TIME)}                    */
                    /* --------------------------- 24--------------------------*/
                    case "DIR_NEXT":
                             z.program_o.sw_text = 0;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // Same loop pattern as DIR_DIR_NEXT with up to two names: the first
                             // gets the file name and the second its last write time; a third name
                             // is an error.
                             if (0 != z.program_o.dir_o.next()) goto NEXT_PROGRAM;
                             if (0 != edit_word(ref name_s,",}")) goto COMMAND_ERR;
                             if ("" != name_s)
                             {
                                    if (0 != set_name(ref w_data_o,ref w_kind_s, name_s)) goto COMMAND_ERR;
                                    w_data_set(z.program_o.dir_o.file_s);
                             }
                             if ('}' == edit_c) goto NEXT_PROGRAM_SKIP;
                             if (0 != edit_word(ref name_s, ",}")) goto COMMAND_ERR;
                             if (',' == edit_c)
                             {
                                 z.err_s = ", found";
                                 goto COMMAND_ERR;
                             }
                             if ("" != name_s)
                             {
                                    if (0 != set_name(ref w_data_o,ref w_kind_s, name_s)) goto COMMAND_ERR;
                                    w_data_set(z.program_o.dir_o.last_write_time_s);
                             }
                             goto NEXT_PROGRAM_SKIP;
                    /* --------------------------- 25--------------------------*/
                    /* ERASE_FILE{PATH}                                       */
                    /* --------------------------- 25--------------------------*/
                    case "ERASE_FILE" :
                            if (0 != if_sw) goto NEXT_PROGRAM;
                            try
                            {
                                 // The path is always built from z.path_s, z.DIR_S and the
                                 // argument; a failed delete is a soft error passed to the chain.
                                 System.IO.File.Delete(z.path_s + z.DIR_S + opt1_s);
                            }
                            catch (Exception e)
                            {
                                 z.err_s = e.Message;
                                 goto COMMAND_ERR_ERROR;
                            }
                            goto NEXT_PROGRAM_SKIP;
                    /* --------------------------- 26--------------------------*/
                    /* ERROR{(msg)}                                           */
                    /* --------------------------- 26--------------------------*/
                    case "ERROR"  :
                             z.program_o.sw_text = 0;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // Ends the script with sw_err 5, keeping the current z.err_s when the
                             // argument is empty; it jumps to SECTION_NG, so err2_s and err3_s are
                             // not set.
                             if ("" != opt1_s) z.err_s = opt1_s;
                             z.sw_err = 5;
                             goto SECTION_NG;
                    /* --------------------------- 27--------------------------*/
                    /* IF_FILE{FILENAME}                                      */
                    /* --------------------------- 27--------------------------*/
                    case "IF_FILE"   :
                             z.program_o.sw_text = 0;
                             if (0 != if_sw)
                             {
                               if_sw = 2;
                               goto NEXT_PROGRAM;
                             }
                             // A file read_o can open makes IF_FILE true after it is closed again;
                             // anything else makes it false.
                             if (0 == read_o.open(opt1_s,""))
                             {
                                read_o.close();
                                if_sw = -1;
                                goto NEXT_PROGRAM;
                             }
                             if_sw = 2;
                             goto NEXT_PROGRAM;
                    /* --------------------------- 28--------------------------*/
                    /* IF_NAME{TAG}                                           */
                    /* --------------------------- 28--------------------------*/
                    case "IF_NAME"   :
                            z.program_o.sw_text = 0;
                            if (0 != if_sw)
                            {
                                if_sw = 2;
                                goto NEXT_PROGRAM;
                            }
                            // True when z.program_o.set_data with final argument 1 returns 0 for
                            // the argument text.
                            if (0 == z.program_o.set_data(ref name_s,ref cx[0],opt1_s,1))
                            {
                                if_sw = -1;
                                goto NEXT_PROGRAM;
                            }
                            if_sw = 2;
                            goto NEXT_PROGRAM;
                    /* --------------------------- 29--------------------------*/
                    /* IF_TABLE{TABLE_NAME}                                   */
                    /* --------------------------- 29--------------------------*/
                    case "IF_TABLE"  :
                            z.program_o.sw_text = 0;
                            opt1_s = opt1_s.Trim();
                            if (opt1_s.IndexOf(' ') != -1 || "" == opt1_s) goto SPACE;
                            if (0 != if_sw)
                            {
                                if_sw = 2;
                                goto NEXT_PROGRAM;
                            }
                            // get_table status 0 makes the IF true: the column list it loaded is
                            // dropped and table_found leaves a TABLE FOUND message; status 1 makes
                            // it false; any other status is a command error.
                            if (0 == (ret = z.sql_o.get_table(opt1_s,0,usr_s)))
                            {
                                z.sql_o.table_a.Clear();
                                table_found(opt1_s);
                                if_sw = -1;
                                goto NEXT_PROGRAM;
                            }
                            if (1 == ret)
                            {
                                if_sw = 2;
                                goto NEXT_PROGRAM;
                            }
                            goto COMMAND_ERR;
                    /* --------------------------- 30--------------------------*/
                    /* MAKE_DIR{DIR}                                    */
                    /* --------------------------- 30--------------------------*/
                    case "MAKE_DIR" :
                             if ('F' != z.program_c) goto TIME_MENU_JOB;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             try
                             {
                                 // Creates the full path, including missing parent directories,
                                 // resolved by Path.GetFullPath against the process's current
                                 // directory.
                                 System.IO.Directory.CreateDirectory(System.IO.Path.GetFullPath(opt1_s));
                             }
                             catch (Exception e)
                             {
                                 z.err_s = e.Message;
                                 goto COMMAND_ERR_ERROR;
                             }
                             goto NEXT_PROGRAM_SKIP;
                    /* --------------------------- 31--------------------------*/
                    /* MESSAGE{msg}                                           */
                    /* --------------------------- 31--------------------------*/
                    case "MESSAGE":
                             z.program_o.sw_text = 0;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // An empty argument shows the current z.err_s, so a MESSAGE placed
                             // after a failing command in the same chain shows why it failed; line
                             // breaks become spaces, and since it ends at NEXT_PROGRAM the chain
                             // continues after it.
                             z.program_o.display_msg("" == opt1_s ? z.err_s : opt1_s.Replace('\n',' ').Replace('\r',' '));
                             z.sw_refresh = 1;
                             goto NEXT_PROGRAM;
                    /* HEAD{html} to the page head, BODY{html} to its body (the first BODY closes the head) */
                    case "HEAD":
                    case "BODY":
                             z.program_o.sw_text = 0;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // Only while z.sw_cgi is 1 does the first BODY write "</head><body>";
                             // sw_cgi 2 keeps it from being written again, and with sw_cgi 0 only
                             // the argument text is written.
                             if ("BODY" == cmd2_s && 1 == z.sw_cgi) { Console.WriteLine("</head><body>"); z.sw_cgi = 2; }
                             Console.WriteLine(opt1_s);
                             goto NEXT_PROGRAM;
                    /* --------------------------- 32--------------------------*/
                    /* NOP{}                                                  */
                    /* --------------------------- 32--------------------------*/
                    case "NOP":
                             z.program_o.sw_text = 0;
                             goto NEXT_PROGRAM;
                    /* --------------------------- 33--------------------------*/
                    /* OUTPUT_CLEAR                                           */
                    /* --------------------------- 33--------------------------*/
                    case "OUTPUT_CLEAR":
                             z.program_o.sw_text = 0;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // Empties the OUTPUT buffer and its counters before new rows are
                             // collected.
                             output_clear();
                             goto NEXT_PROGRAM;
                    /* --------------------------- 34--------------------------*/
                    /* OUTPUT{DATA1...}                                        */
                    /* --------------------------- 34--------------------------*/
                    case "OUTPUT"  :
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // OUTPUT appends one row of values to z.program_o.sql0_a; see output.
                             ret = output();
                             goto DB_ERROR_TRACE;
                    /* --------------------------- 35--------------------------*/
                    /* READ1_CLOSE                                              */
                    /* --------------------------- 35--------------------------*/
                    case "READ1_CLOSE":
                             z.program_o.sw_text = 0;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             z.program_o.read1_o.close();
                             goto NEXT_PROGRAM;
                    /* --------------------------- 36--------------------------*/
                    /* READ1_NEXT{DATA_NAME1,DATA_NAME2,...}                    */
                    /* --------------------------- 36--------------------------*/
                    case "READ1_NEXT":
                             z.program_o.sw_text = 0;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // read returns 0 for a record (rest of the chain skipped), 1 at end
                             // of file (next command runs), 5 for a read or store failure (script
                             // ends with sw_err 5) and 9 for a syntax or name error.
                             if (0 == (ret = read(z.program_o.read1_o))) goto NEXT_PROGRAM_SKIP;
                             if (1 == ret) goto NEXT_PROGRAM;
                             if (5 == ret) goto ERR_END;
                             goto COMMAND_ERR;
                    /* --------------------------- 37--------------------------*/
                    /* READ2_CLOSE                                              */
                    /* --------------------------- 37--------------------------*/
                    case "READ2_CLOSE":
                             z.program_o.sw_text = 0;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             z.program_o.read2_o.close();
                             goto NEXT_PROGRAM;
                    /* --------------------------- 38--------------------------*/
                    /* READ2_NEXT{DATA_NAME1,DATA_NAME2,...}                    */
                    /* --------------------------- 38--------------------------*/
                    case "READ2_NEXT":
                             z.program_o.sw_text = 0;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             if (0 == (ret = read(z.program_o.read2_o))) goto NEXT_PROGRAM_SKIP;
                             if (1 == ret) goto NEXT_PROGRAM;
                             if (5 == ret) goto ERR_END;
                             goto COMMAND_ERR;
                    /* --------------------------- 39--------------------------*/
                    /* SET_DICTIONARY{@SW}                                    */
                    /* SET_DICTIONARY{@SW,default}                            */
                    /* --------------------------- 39--------------------------*/
                    case "SET_DICTIONARY":
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             ret = z.sql_o.set_dictionary(z.program_o.table_a, opt1_s);
                             goto RESULT_CHECK;
                    /* --------------------------- 40--------------------------*/
                    /* SQL_REAL_TEST{SQL}                                     */
                    /* --------------------------- 40--------------------------*/
                    case "SQL_REAL_TEST" :
                             if ('M' == z.program_c) goto NOT_USE;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // Runs the statement once; when test_s and real_test_s are both REAL
                             // it switches real_test_s to TEST, edits the raw argument again and
                             // runs the result a second time, then switches back, so in real mode
                             // the statement is applied in both modes. A failure on the first run
                             // skips the second.
                             if (0 != (ret = z.sql_o.sql_usr(opt1_s,usr_s))) goto DB_ERROR_TRACE;
                             z.sql_count_123 = z.db_affected_cnt;
                             if ("REAL" == z.test_s && "REAL" == z.real_test_s)
                             {
                                 z.real_test_s = "TEST";
                                 if (0 != z.edit(ref opt1_s,z.program_o.opt_org_sx[1])) goto COMMAND_ERR;
                                 ret = z.sql_o.sql_usr(opt1_s,usr_s);
                                 z.real_test_s = "REAL";
                             }
                             goto DB_ERROR_TRACE;
               /* --------------------------- 41--------------------------*/
                    /* TIMER{sec}                                             */
                    /* --------------------------- 41--------------------------*/
                    case "TIMER"  : z.program_o.sw_text = 0;
                                    if (0 != if_sw) goto NEXT_PROGRAM;
                                    try
                                    {
                                       // Convert.ToInt32 must accept the argument, so an empty or
                                       // non-numeric value is a soft error; z.sc_o.timer receives
                                       // milliseconds, so TIMER{5} passes 5000.
                                       i = Convert.ToInt32(opt1_s);
                                    }
                                    catch (Exception e)
                                    {
                                       z.err_s = cmd_s + "{" + opt1_s + "}" + e.Message;
                                       goto COMMAND_ERR_ERROR;
                                    }
                                    z.sc_o.timer(i * 1000);
                                    goto NEXT_PROGRAM;
                    /* --------------------------- 42--------------------------*/
                    /* TIMER_BEEP{sec}                                        */
                    /* --------------------------- 42--------------------------*/
                    case "TIMER_BEEP"  :
                                    if (0 != if_sw) goto NEXT_PROGRAM;
                                    // Same as TIMER but also sets z.sw_beep to 1 before the number
                                    // is checked.
                                    z.sw_beep = 1;
                                    z.program_o.sw_text = 0;
                                    try
                                    {
                                       i = Convert.ToInt32(opt1_s);
                                    }
                                    catch (Exception e)
                                    {
                                       z.err_s = cmd_s + "{" + opt1_s + "}" + e.Message;
                                       goto COMMAND_ERR_ERROR;
                                    }
                                    z.sc_o.timer(i * 1000);
                                    goto NEXT_PROGRAM;

                       /* --------------------------- 43--------------------------*/
                    /* WRITE_SYSTEM{last_user}                            */
                    /* --------------------------- 43--------------------------*/
                 case "WRITE_SYSTEM":
                                    if (0 != if_sw) goto NEXT_PROGRAM;
                                    // The command quietly succeeds when z.sw_setup is not 1, when
                                    // the .CFG file for this server and system cannot be opened,
                                    // or when the .I file cannot be opened; it uses the read1_o
                                    // and write1_o slots that the READ1_* and WRITE1_* commands
                                    // also use.
                                    if (1 != z.sw_setup) goto NEXT_PROGRAM_SKIP;
                                    if (0 != z.program_o.read1_o.open(z.server_file_path() + z.DIR_S + "BIN"
                                                + z.DIR_S + z.server_name_s + "_" + z.system_s + ".CFG",""))
                                   {

                                       goto NEXT_PROGRAM_SKIP;

                                   }
                                   z.program_o.read1_o.close();
                                   if (0 != z.program_o.write1_o.open(z.server_file_path() + z.DIR_S + "BIN" +
                                                                  z.DIR_S + z.server_name_s + "_" +
                                                                  z.system_s + ".I", "", ""))
                                   {
                                       goto NEXT_PROGRAM_SKIP;
                                   }
                                   // The tab-separated settings line, ending with what
                                   // ic_password.pwd32set derives from the argument, is written
                                   // only when ic_password.pwd64 returns OK for the argument; the
                                   // .I file is opened and closed either way.
                                   if("OK" == ic_password.pwd64(opt1_s, z))
                                   {
                                       z.program_o.write1_o.write(
                                            z.lang_s + "\t" + z.server_name_s + "\t" +
                                            z.system_s + "\t" + z.db_soft_s + "\t" + z.setup_s + "\t" +
                                            z.instance_s + "\t" + z.system_name_s + "\t" + z.password_real_s + "\t" +
                                            z.password_test_s + "\t" + z.password_link_s + "\t" +
                                            ic_password.pwd32set(opt1_s, z));
                                   }
                                   z.program_o.write1_o.close();


                                   goto NEXT_PROGRAM_SKIP;

                    /* --------------------------- 44--------------------------*/
                    /* WRITE1{DATA...}                                        */
                    /* --------------------------- 44--------------------------*/
                    case "WRITE1"  :
                             z.program_o.sw_text = 0;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // write returns 0 for a written line, 5 when the file write failed,
                             // which takes the soft path, and 9 for a bad argument.
                             if (0 == (ret = write(z.program_o.write1_o))) goto NEXT_PROGRAM_SKIP;
                             if (5 == ret) goto COMMAND_ERR_ERROR;
                             goto COMMAND_ERR;
                    /* --------------------------- 45--------------------------*/
                    /* WRITE1_CLOSE                                              */
                    /* --------------------------- 45--------------------------*/
                    case "WRITE1_CLOSE":
                             z.program_o.sw_text = 0;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             z.program_o.write1_o.close();
                             goto NEXT_PROGRAM;
                    /* --------------------------- 46--------------------------*/
                    /* WRITE2{DATA...}                                        */
                    /* --------------------------- 46--------------------------*/
                    case "WRITE2"  :
                             z.program_o.sw_text = 0;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             if (0 == (ret = write(z.program_o.write2_o))) goto NEXT_PROGRAM_SKIP;
                             if (5 == ret) goto COMMAND_ERR_ERROR;
                             goto COMMAND_ERR;
                    /* --------------------------- 47--------------------------*/
                    /* WRITE2_CLOSE                                              */
                    /* --------------------------- 47--------------------------*/
                    case "WRITE2_CLOSE":
                             z.program_o.sw_text = 0;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             z.program_o.write2_o.close();
                             goto NEXT_PROGRAM;
               /* --------------------------- 48--------------------------*/
                    /* SERVER_PUT{PROGRAM_ID,INDATA,PATH_INDATA}                  */
                    /* --------------------------- 48--------------------------*/
                    case "SERVER_PUT":
                             // Refused in time and menu jobs; the argument becomes the second part
                             // sent by SEND, with an empty first part that SEND replaces with TMP.
                             if ('T' == z.program_c) goto TIME_MENU_JOB;
                             if ('M' == z.program_c) goto NOT_USE;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             send1_s  = "";
                             send2_s  = opt1_s;
                             goto SEND;
               /* --------------------------- 49--------------------------*/
                    /* RECEIVE{PROGRAM_ID}                        */
                    /* --------------------------- 49--------------------------*/
                    case "RECEIVE"        :
                             if ('T' == z.program_c) goto TIME_MENU_JOB;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // Cancels any pending receive first; the number must be 1 to 99 and
                             // is passed as two digits, so 7 becomes "07".
                             z.socket_o.receive_cancel();
                             try
                             {
                                  i = Convert.ToInt32(opt1_s);
                             }
                             catch (Exception e)
                             {
                                 z.err_s = cmd_s + "{" + opt1_s + "}" + e.Message;
                                 goto COMMAND_ERR_ERROR;
                             }
                             if (1 > i || 99 < i)
                             {
                                 z.err_s = cmd_s + "{" + opt1_s + "} Number";
                                 goto COMMAND_ERR_ERROR;
                             }
                             if (0 != z.socket_o.receive(("" + i).PadLeft(2, '0'), z)) goto COMMAND_ERR_ERROR;
                             goto NEXT_PROGRAM_SKIP;

                    /* --------------------------- 50--------------------------*/
                    /* RECEIVE_BEEP{PROGRAM_ID}                        */
                    /* --------------------------- 50--------------------------*/
                    case "RECEIVE_BEEP"        :
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // Same as RECEIVE with z.sw_beep set to 2.
                             z.sw_beep = 2;
                             if ('T' == z.program_c) goto TIME_MENU_JOB;
                             z.socket_o.receive_cancel();
                             try
                             {
                                  i = Convert.ToInt32(opt1_s);
                             }
                             catch (Exception e)
                             {
                                 z.err_s = cmd_s + "{" + opt1_s + "}" + e.Message;
                                 goto COMMAND_ERR_ERROR;
                             }
                             if (1 > i || 99 < i)
                             {
                                 z.err_s = cmd_s + "{" + opt1_s + "} Number";
                                 goto COMMAND_ERR_ERROR;
                             }
                             if (0 != z.socket_o.receive(("" + i).PadLeft(2, '0'), z)) goto COMMAND_ERR_ERROR;
                             goto NEXT_PROGRAM_SKIP;
                    /* --------------------------- 51--------------------------*/
                    /* BEEP                                                   */
                    /* --------------------------- 51--------------------------*/
                    case "BEEP":
                             z.program_o.sw_text = 0;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             z.beep();
                             goto NEXT_PROGRAM;
        }



/* --------------------------- 1 -------------------------*/
   /* SQL_SET{TABLE_NAME}{SQL}                                      */
   /* --------------------------------------------------------------*/
        if (0 != prog_edit2(ref opt2_s,ref z.program_o.opt_org_sx[2])) goto COMMAND_ERR;
        // Second dispatch, with the second argument edited into opt2_s: commands that take two
        // arguments.
        switch (cmd2_s)
        {
                    case "SQL_SET"     :
                             if ('M' == z.program_c) goto NOT_USE;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // SQL_SET{names}{query} runs the query into slot 3, then parses the
                             // first argument as the name list by pointing edit_s at opt1_s, with
                             // edit just reset to 0 by prog_edit2, and copies the first row
                             // through SQL1_NEXT_COMMON. A failure with no database error code
                             // goes through the trace and result check; one with a code is a
                             // command error.
                             ret = z.sql_o.sql_usr(z.program_o.sql3_a,opt2_s,usr_s);
                             z.program_o.sql_column_cnt_ix[3] = z.db_column_cnt;
                             if (0 != ret)
                             {
                                  if ("" == z.db_error_s) goto DB_ERROR_TRACE;
                                  goto COMMAND_ERR;
                             }
                             sql_a = z.program_o.sql3_a;
                             sql_no = 3;
                             edit_s = opt1_s;
                             goto SQL1_NEXT_COMMON;
                           /* --------------------------- 27--------------------------*/
                    /* BAT_SEVER{PROGRAM_ID,PARAM}                                */
                    /* --------------------------- 27--------------------------*/
                    case "BAT_SERVER":
                             if ('T' != z.program_c) goto TIME_MENU_JOB;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // Only time jobs: runs the batch file named by the first argument
                             // from the server's BAT directory, passing lang_system_s,
                             // real_test_s, system_s, job_s and the second argument, with line
                             // breaks in both arguments turned into spaces.
                             ret = z.command(z.server_file_path() + z.DIR_S + "BAT" + z.DIR_S
                    + opt1_s.Replace('\n',' ').Replace('\r',' ') + " " + z.lang_system_s + " "
                    + z.real_test_s + " " + z.system_s + " " + z.job_s + " "
                    + opt2_s.Replace('\n',' ').Replace('\r',' '));
                             goto RESULT_CHECK;
                    /* --------------------------- 20--------------------------*/
                    /* COPY_FILE{new_path,org_path}                           */
                    /* --------------------------- 20--------------------------*/
                    case "COPY_FILE" :
                             if ('T' == z.program_c) goto TIME_MENU_JOB;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             try
                             {
                                  // The arguments are {new}{original}, so File.Copy receives them
                                  // in reverse brace order, and an existing destination is
                                  // overwritten.
                                  System.IO.File.Copy(opt2_s, opt1_s,true);
                             }
                             catch (Exception e)
                             {
                                  z.err_s = e.Message;
                                  goto COMMAND_ERR_ERROR;
                             }
                             goto NEXT_PROGRAM_SKIP;
                    /* --------------------------- 3-------------------------*/
                    /* DROP_OBJECT{OBJECT}{VIEW/FUNCTION/PROCEDURE/TRIGGER}     */
                    /* --------------------------- 3--------------------------*/
                    case "DROP_OBJECT" :
                             if ('M' == z.program_c) goto NOT_USE;
                             opt1_s = opt1_s.Trim();
                             if ("" == opt1_s) goto SPACE_NAME;
                             // The name may contain spaces only inside parentheses, tracked by j
                             // as a single open/closed flag: f(int, int) passes, my f is rejected.
                             // The kind must be one of the seven listed words, and the same error
                             // codes as DROP_TABLE count as success.
                             for (i = j = 0; i < opt1_s.Length; i++)
                             {
                                if (0 == j && ' ' == opt1_s[i]) goto SPACE_NAME;
                                if ('(' == opt1_s[i])      j = 1;
                                else if (')' == opt1_s[i]) j = 0;
                             }

                             if (0 != if_sw) goto NEXT_PROGRAM;
                             if (   "VIEW"      != opt2_s
                                 && "FUNCTION"  != opt2_s
                                 && "PROCEDURE" != opt2_s
                                 && "TRIGGER"   != opt2_s
                                 && "FUNC"      != opt2_s
                                 && "PROC"      != opt2_s
                                 && "TRIG"      != opt2_s)
                             {
                                  z.err_s = "OBJECT [" + opt2_s + "]";
                                  goto COMMAND_ERR_ERROR;
                             }
                             ret   = z.sql_o.drop_object(opt1_s,opt2_s,usr_s);
                             if (z.equal(z.db_error_s,"M3701","P_NOT_EXIST","I-204","O942")) ret = 0;
                             goto DB_ERROR_TRACE;
                    /* --------------------------- 4-------------------------*/
                    /* DROP_INDEX{TABLE_NAME}                                 */
                    /* DROP_INDEX{TABLE_NAME}{N}                                    */
                    /* --------------------------- 4--------------------------*/
                    case "DROP_INDEX" :
                             if ('M' == z.program_c) goto NOT_USE;
                             opt1_s = opt1_s.Trim();
                             if (opt1_s.IndexOf(' ') != -1 || "" == opt1_s) goto SPACE;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // With an empty second argument the three-argument drop_index is
                             // called and the listed codes count as success; otherwise the number
                             // must pass z.to_int and not exceed 9, and the four-argument
                             // drop_index runs with no codes excused.
                             if ("" == opt2_s)
                             {
                                     ret = z.sql_o.drop_index(opt1_s, 1,usr_s);
                                     if (z.equal(z.db_error_s,"M3701","P_NOT_EXIST","O1418")) ret = 0;
                                     goto DB_ERROR_TRACE;
                             }
                             if (0 != z.to_int(ref i, opt2_s,'+')) goto COMMAND_ERR_ERROR;
                             if (9 < i)
                             {
                                 z.err_s = "INDEX [" + opt2_s + "]";
                                 goto COMMAND_ERR_ERROR;
                             }
                             ret = z.sql_o.drop_index(opt1_s, i,1, usr_s);
                             goto DB_ERROR_TRACE;
                    /* --------------------------- 11-------------------------*/
                    /* EXE{EXE}                  */
                    /* EXE{EXE}{param}           */
                    /* --------------------------- 11--------------------------*/
    case "EXE":
                             if ('T' == z.program_c) goto TIME_MENU_JOB;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // EXE and EXE_WAIT both call z.process with program and parameters,
                             // passing false here and true for EXE_WAIT; EXE_I calls z.process_i
                             // with z.test_s instead.
                             ret = z.process(opt1_s, opt2_s,false);
                             goto RESULT_CHECK;
                    /* --------------------------- 11-------------------------*/
                    /* EXE_I{EXE}{param}           */
                    /* --------------------------- 11--------------------------*/
                    case "EXE_I":
                             if ('T' == z.program_c) goto TIME_MENU_JOB;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             ret = z.process_i(opt1_s, opt2_s,z.test_s);
                             goto RESULT_CHECK;
                    /* --------------------------- 11-------------------------*/
                    /* EXE_WAIT{EXE}                  */
                    /* EXE_WAIT{EXE}{param}           */
                    /* --------------------------- 11--------------------------*/
                    case "EXE_WAIT":
                             if ('T' == z.program_c) goto TIME_MENU_JOB;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             ret = z.process(opt1_s, opt2_s,true);
                             goto RESULT_CHECK;
                    /* --------------------------- 12-------------------------*/
                    /* INSERT{TABLE_NAME}{DATA_NAME1,DATA_NAME2,...}          */
                    /* --------------------------- 12--------------------------*/
                    case "INSERT":
                             if ('M' == z.program_c) goto NOT_USE;
                             opt1_s = opt1_s.Trim();
                             if (opt1_s.IndexOf(' ') != -1 || "" == opt1_s) goto SPACE;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // insert builds an INSERT from the current values of the named items.
                             ret = insert(opt1_s, opt2_s);
                             goto DB_ERROR_TRACE;
                    /* --------------------------- 12--------------------------*/
                    /* READ1_OPEN{file_path}{NAME1,NAME2...}                 */
                    /* READ1_OPEN{file_path}{NAME1,NAME2...},HEAD            */
                    /* READ1_OPEN{file_path}{POINT1,POINT2}                  */
                    /* --------------------------- 12--------------------------*/
                    case "READ1_OPEN":
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             ret = z.program_o.read1_o.open(opt1_s,opt2_s);
                             goto RESULT_CHECK;
                    /* --------------------------- 13--------------------------*/
                    /* READ2_OPEN{file_path}{NAME1,NAME2...}                 */
                    /* READ2_OPEN{file_path}{NAME1,NAME2...},HEAD            */
                    /* READ2_OPEN{file_path}{POINT1,POINT2}                  */
                    /* --------------------------- 13--------------------------*/
                    case "READ2_OPEN":
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             ret = z.program_o.read2_o.open(opt1_s,opt2_s);
                             goto RESULT_CHECK;
                    /* --------------------------- 26--------------------------*/
                    /* SERVER_BAT{station}{program{prm...}}                        */
                    /* --------------------------- 26--------------------------*/
                    case "SERVER_BAT"  : if ('M' == z.program_c) goto NOT_USE;
                             if ('F' == z.program_c) goto TIME_MENU_JOB;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // Refused in menu and file jobs; the station becomes SEND's first
                             // part and the command text, line breaks turned into spaces, the
                             // second.
                             send1_s = opt1_s;
                             send2_s = opt2_s.Replace('\n',' ').Replace('\r',' ');
                             goto SEND;
                    /* --------------------------- 27--------------------------*/
                    /* SERVER_GET{MENU_NO}{filename}                   */
                    /* --------------------------- 27--------------------------*/
                    case "SERVER_GET"   : if ('M' == z.program_c) goto NOT_USE;
                             if ('F' == z.program_c) goto TIME_MENU_JOB;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             send1_s = opt1_s;
                             send2_s = opt2_s;
                             goto SEND;
                    /* --------------------------- 29--------------------------*/
                    /* SET_TABLE{TABLE_NAME,TABLE_NAME,TABLE_NAME,...}                  */
                    /* --------------------------- 29--------------------------*/
                    case "SET_TABLE"       :
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // The table list gets a leading '&' when it lacks one before it is
                             // handed to z.sql_o.set_table.
                             if (!opt1_s.StartsWith("&")) opt1_s = "&" + opt1_s;
                             ret = z.sql_o.set_table(z.program_o.table_a, opt1_s, opt2_s,usr_s);
                             goto RESULT_CHECK;
        }
/* --------------------------- 1 -------------------------*/
   /* CREATE_TABLE1{TABLE_NAME}{NAME TYPE*(n),.....}  */
   /* CREATE_TABLE2{TABLE_NAME}{NAME TYPE*(n),.....}  */
   /* --------------------------- 1 -------------------------*/
        if (0 != prog_edit2(ref opt3_s,ref z.program_o.opt_org_sx[3]))    goto COMMAND_ERR;
        // Third dispatch, with opt3_s edited: commands that take three arguments.
        switch (cmd2_s)
        {
                    case "CREATE_TABLE1": case "CREATE_TABLE2":
                             if ('M' == z.program_c) goto NOT_USE;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             opt1_s = opt1_s.Trim();
                             if (opt1_s.IndexOf(' ') != -1 || "" == opt1_s) goto SPACE;
                             // The command name is passed along, so CREATE_TABLE1 and
                             // CREATE_TABLE2 share this call.
                             ret = z.sql_o.create_table(opt1_s,opt2_s,opt3_s,"",usr_s,cmd2_s);
                             goto DB_ERROR_TRACE;
                    /* --------------------------- 1 -------------------------*/
                    /* COPY_TABLE{NEW_TABLE_NAME}{ORG_TABLE_NAME} */
                    /* --------------------------- 1 -------------------------*/
                    case "COPY_TABLE":
                             if ('M' == z.program_c) goto NOT_USE;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             opt1_s = opt1_s.Trim();
                             if (opt1_s.IndexOf(' ') != -1 || "" == opt1_s) goto SPACE;
                             // Loads the source table definition in mode 1, creates the new table
                             // from it, then copies rows with INSERT ... SELECT unless the third
                             // argument is NOT; a blank third argument passes "" to link_set,
                             // anything else "I".
                             if (0 != (ret = z.sql_o.get_table(opt2_s,1,usr_s))) goto DB_ERROR_TRACE;
                             if (0 != (ret = z.sql_o.create_table(opt1_s,"",usr_s))) goto DB_ERROR_TRACE;
                             if ("NOT" != opt3_s) ret = z.sql_o.sql_usr("INSERT INTO " + opt1_s + " "
                                               + z.sql_o.link_set("SELECT * FROM",opt2_s,
                                             (z.equal(opt3_s,""," ") ? "" : "I"), opt3_s), usr_s);
                             goto DB_ERROR_TRACE;
                                 /* --------------------------- 3--------------------------*/
                    /* GRANT{TABLE_NAME}{ALL} GRANT{TABLE_NAME}{ALL}{PUBLIC}  */
                    /* GRANT{TABLE_NAME}{ALL}{LINK}        */
                    /* --------------------------- 3--------------------------*/
                    case "GRANT":
                             if ('M' == z.program_c) goto NOT_USE;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // The third argument must be empty, PUBLIC or LINK, and the table
                             // goes through define_table before grant_all runs.
                             if ("PUBLIC" != opt3_s && "" != opt3_s
                                  && "LINK" != opt3_s)
                             {
                                 z.err_s = "GRANT{}{}{" + opt3_s +"}";
                                 goto COMMAND_ERR_ERROR;
                             }
                             opt1_s = opt1_s.Trim();
                             if (opt1_s.IndexOf(' ') != -1 || "" == opt1_s) goto SPACE;
                             z.sql_o.define_table(opt1_s, usr_s);
                             ret = z.sql_o.grant_all(opt1_s, opt2_s, opt3_s, usr_s,1);
                             goto DB_ERROR_TRACE;
                             /* --------------------------- 1 -------------------------*/
                    /* CREATE_OBJECT{OBJECT}{[VIEW][FUNCTION][PROCEDURE][TRIGGER]}{SQL} */
                    /* --------------------------- 1 -------------------------*/
                    case "CREATE_OBJECT":
                             if ('M' == z.program_c) goto NOT_USE;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             opt1_s = opt1_s.Trim();
                             // The object name must be non-empty without spaces, and the kind must
                             // be one of the same seven words DROP_OBJECT accepts.
                             if (opt1_s.IndexOf(' ') != -1 || "" == opt1_s) goto SPACE_NAME;
                             if (       "VIEW"      != opt2_s
                                     && "FUNCTION"  != opt2_s
                                     && "PROCEDURE" != opt2_s
                                     && "TRIGGER"   != opt2_s
                                     && "FUNC"      != opt2_s
                                     && "PROC"      != opt2_s
                                     && "TRIG"      != opt2_s)
                             {
                                     z.err_s = "OBJECT [" + opt2_s + "]";
                                     goto COMMAND_ERR_ERROR;
                             }
                             ret     = z.sql_o.create_object(opt1_s,opt2_s,opt3_s,"",usr_s);
                             goto DB_ERROR_TRACE;
                    /* --------------------------- 10--------------------------*/
                    /* SEND{HOST_NO}{SQL;FILE;COPY}{PARAM}          */
                    /* --------------------------- 10--------------------------*/
                    case "SEND":
                             if ('F' == z.program_c) goto TIME_MENU_JOB;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // SEND{host}{kind}{param}: the host must be 1 to 99 and is sent as
                             // two digits; the command waits 3 seconds after sending whether or
                             // not the send worked.
                             try
                             {
                                    i = Convert.ToInt32(opt1_s);
                             }
                             catch (Exception e)
                             {
                                 z.err_s = cmd_s + "{" + opt1_s + "}" + e.Message;
                                 goto COMMAND_ERR_ERROR;
                             }
                             if (1 > i || 99 < i)
                             {
                                 z.err_s = cmd_s + "{" + opt1_s + "} Number";
                                 goto COMMAND_ERR_ERROR;
                             }
                             if (0 != z.socket_o.send(("" + i).PadLeft(2, '0'),opt2_s,opt3_s, z))
                             {
                                 System.Threading.Thread.Sleep(3000);
                                 goto COMMAND_ERR_ERROR;
                             }
                             else
                             {
                                 System.Threading.Thread.Sleep(3000);
                                 goto NEXT_PROGRAM_SKIP;
                             }
                    /* --------------------------- 28--------------------------*/
                    /* SPLIT_CHAR{TAG}{DATA}{SEPARATORS}                     */
                    /* --------------------------- 28--------------------------*/
                    case "SPLIT_CHAR":
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // Splits the second argument into items named by the first argument
                             // plus 1, 2, 3 and so on, counted in z.split_count. The third
                             // argument lists the separator characters, a space by default. A
                             // single quote toggles quoting, so separators inside quotes are
                             // ignored and the quotes are kept; spaces before a piece are skipped
                             // and each piece is trimmed.
                             z.split_count = 0;
                             if ("" == opt3_s) opt3_s = " ";
                             if ("" == opt1_s)
                             {
                                     z.err_s = "DATA NAME IS SPACE";
                                     goto COMMAND_ERR_ERROR;
                             }

                             // For SPLIT_CHAR{W}{a,'b,c',d}{,}, W1 gets "a", W2 gets "'b,c'", W3
                             // gets "d" and split_count ends at 3; a trailing separator adds one
                             // more empty item.
                             i = j = in_word = quote = 0;
                             while (true)
                             {
                                 if (i >= opt2_s.Length)
                                 {
                                     value_s = "";
                                 }
                                 else
                                 do
                                 {
                                     if (i < opt2_s.Length) if ('\'' == opt2_s[i]) if (0 == quote) in_word = quote = 1; else quote = 0;
                                     // A separator outside quotes, or the end of the text, closes
                                     // the piece from j to i, and both positions move past the
                                     // separator.
                                     if (i >= opt2_s.Length || (0 == quote && -1 != opt3_s.IndexOf(opt2_s[i])))
                                     {
                                         if (i >= j)
                                             value_s = opt2_s.Substring(j, i - j).Trim();
                                         j = i = i + 1;
                                         in_word = 0;
                                         break;
                                     }
                                     // Spaces before the first character of a piece move its start
                                     // j forward; any other character marks the piece as begun.
                                     if (i < opt2_s.Length) if (0 == quote && 0 == in_word && ' ' == opt2_s[i]) j = i + 1; else in_word = 1;
                                     if (i >= opt2_s.Length)
                                     {
                                         value_s = "";
                                         break;
                                     }
                                     i++;
                                 } while (true);
                                 // With the default space separator empty pieces are dropped, so
                                 // runs of spaces count as one; with any other separator an empty
                                 // piece keeps its own item, so "a,,b" gives a, "" and b, and an
                                 // empty text still gives one empty item.
                                 if (" " != opt3_s || "" != value_s)
                                 {
                                     if (0 != set_name(ref w_data_o, ref w_kind_s, opt1_s + (++z.split_count)))
                                     {
                                         goto COMMAND_ERR_ERROR;
                                     }
                                     if (0 != w_data_set(value_s))
                                     {
                                         goto COMMAND_ERR_ERROR;
                                     }
                                 }
                                 if (i >= opt2_s.Length)
                                 {
                                     goto NEXT_PROGRAM_SKIP;
                                 }
                              }
                    /* --------------------------- 28--------------------------*/
                    /* SPLIT_FORM{TAG}{DATA}{FORM(length80)}                 */
                    /* --------------------------- 28--------------------------*/
                    case "SPLIT_FORM":
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // Cuts the second argument into pieces whose width, summed from
                             // z.form_length per character, and whose length in chars both stay
                             // within the limit from the third argument, 80 by default and
                             // resolved through set_data. A character z.kind_code classes as
                             // z.SURROGATE moves two positions, and characters it classes as
                             // z.UNION stay with the character before them.
                             z.split_count = i = 0;
                             if ("" == opt3_s) opt3_s = "80";
                             if (0 != set_data(ref word_s, ref c, opt3_s )) goto COMMAND_ERR_ERROR;
                             if (0 != z.to_int(ref form_max, word_s, '+'))
                             {
                                  goto COMMAND_ERR_ERROR;
                             }
                             if ("" == opt1_s)
                             {
                                     z.err_s = "DATA NAME IS SPACE";
                                     goto COMMAND_ERR_ERROR;
                             }

                             while (true)
                             {
                                 width = 0;
                                 j = ptr = i;
                                 for (; i < opt2_s.Length; i = ptr)
                                 {
                                       width += z.form_length(opt2_s[ptr]);
                                       if  (ptr < opt2_s.Length
                                             && z.SURROGATE  == z.kind_code(opt2_s[ptr]))
                                       {
                                            ptr++;
                                            ptr++;
                                       }
                                       else
                                       {
                                           ptr++;
                                           while (true)
                                           {
                                               if (ptr < opt2_s.Length
                                                && z.UNION == z.kind_code(opt2_s[ptr]))
                                                ptr++;
                                               else break;
                                           }
                                       }
                                       // The piece ends before the character that made it too
                                       // long, because i only moves to ptr when the loop
                                       // continues; if every character has z.form_length 1 and the
                                       // limit is 3, "abcdefg" gives "abc", "def" and "g".
                                       if (ptr - j > form_max || width > form_max) break;
                                 }
                                 // No character fitted: for non-empty text this is a single
                                 // character wider than the limit, which is an error; an empty
                                 // text gives one empty item.
                                 if (i == j)
                                 {
                                     if (0 != opt2_s.Length)
                                     {
                                         z.err_s = "length==0 found";
                                         goto COMMAND_ERR_ERROR;
                                     }
                                     value_s = "";
                                 }
                                 else value_s = opt2_s.Substring(j, i - j);
                                 if (0 != set_name(ref w_data_o, ref w_kind_s, opt1_s + (++z.split_count)))
                                 {
                                     goto COMMAND_ERR_ERROR;
                                 }
                                 if (0 != w_data_set(value_s))
                                 {
                                     goto COMMAND_ERR_ERROR;
                                 }
                                 if (i >= opt2_s.Length) goto NEXT_PROGRAM_SKIP;
                             }
                    /* --------------------------- 28--------------------------*/
                    /* WRITE1_OPEN{file_path}{(ADD)OT}{NAME1,NAME2...}                 */
                    /* --------------------------- 28--------------------------*/
                    case "WRITE1_OPEN":
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // Time jobs may not use ':', '/' or '\' in the name; the mode must be
                             // empty, ADD or OT, and the third argument is passed to write1_o.open
                             // with them. WRITE2_OPEN below makes the same checks.
                             if ('T' == z.program_c)
                                     if (-1 != opt1_s.IndexOfAny(file_cx))
                             {
                                 z.err_s = "FILENAME (" + new string(file_cx) + ") FOUND";
                                 goto COMMAND_ERR_ERROR;
                             }
                             if (!z.equal(opt2_s,"","ADD","OT"))
                             {
                                 z.err_s = "(Space) or ADD or OT";
                                 goto COMMAND_ERR_ERROR;
                             }
                             ret = z.program_o.write1_o.open(opt1_s,opt2_s,opt3_s);
                             goto RESULT_CHECK;
                    /* --------------------------- 28--------------------------*/
                    /* WRITE2_OPEN{file_path}{(ADD)OT}{NAME1,NAME2...}                 */
                    /* --------------------------- 28--------------------------*/
                    case "WRITE2_OPEN":
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             if (!z.equal(opt2_s,"","ADD","OT"))
                             {
                                 z.err_s = "(Space) or ADD or OT";
                                 goto COMMAND_ERR_ERROR;
                             }
                             if ('T' == z.program_c)
                                     if (-1 != opt1_s.IndexOfAny(file_cx))
                             {
                                 z.err_s = "FILENAME (" + new string(file_cx) + ") FOUND";
                                 goto COMMAND_ERR_ERROR;
                             }
                             ret = z.program_o.write2_o.open(opt1_s,opt2_s,opt3_s);
                             goto RESULT_CHECK;
        }
        if (0 != prog_edit2(ref opt4_s,ref z.program_o.opt_org_sx[4])) goto COMMAND_ERR;
        // Fourth dispatch, with opt4_s edited: commands that take four arguments.
        switch (cmd2_s)
        {
                    /* --------------------------- 2--------------------------*/
                    /* CREATE_INDEX{TABLE}{NAME}{NAME...}{U/C}                  */
                    /* CREATE_INDEX{TABLE}{NAME}{NAME...}                       */
                    /* --------------------------- 2--------------------------*/
                    case "CREATE_INDEX":
                             if ('M' == z.program_c) goto NOT_USE;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             opt1_s = opt1_s.Trim();
                             if (opt1_s.IndexOf(' ') != -1 || "" == opt1_s) goto SPACE;
                             // The table goes through define_table before the index columns and
                             // option are passed on as given.
                             z.sql_o.define_table(opt1_s, usr_s);
                             ret = z.sql_o.create_index(opt1_s, opt2_s, opt3_s, opt4_s,usr_s);
                             goto DB_ERROR_TRACE;
                    /* --------------------------- 5--------------------------*/
                    /* SQL_FILE{PATH,....}                                */
                    /* --------------------------- 5--------------------------*/
                    case "SQL_FILE" :
                             if ('M' == z.program_c) goto NOT_USE;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             if (!z.equal(opt2_s,"","ADD","OT"))
                             {
                                 z.err_s = "(Space) or ADD or OT";
                                 goto COMMAND_ERR_ERROR;
                             }
                             // Consumes a pending _SQL_LIMIT, then runs the fourth argument
                             // through z.sql_o.sql in FILE mode; SQL_FILE prefixes the name with
                             // z.job_s, z.hh_s and z.mm_s, while SQL_FILE2 uses the name as given
                             // and is refused in time jobs. Row and column counts go to
                             // file_record_cnt and file_column_cnt.
                             z.sql_limit        = z.program_o.sql_limit_org;
                             z.program_o.sql_limit_org = 0;

                             ret = z.sql_o.sql(z.sql_o.sql_a
                                     ,"FILE",z.real_test_s,usr_s
                                     ,"",opt4_s
                                     ,z.job_s + z.hh_s + z.mm_s + opt1_s
                                     ,opt2_s,opt3_s);
                             z.program_o.file_record_cnt = z.db_record_cnt;
                             z.program_o.file_column_cnt = z.db_column_cnt;
                             goto DB_ERROR_TRACE;
                    /* --------------------------- 5--------------------------*/
                    /* SQL_FILE2{PATH,....}                               */
                    /* --------------------------- 5--------------------------*/
                    case "SQL_FILE2":
                             if ('M' == z.program_c) goto NOT_USE;
                             if ('T' == z.program_c) goto TIME_MENU_JOB;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             if (!z.equal(opt2_s,"","ADD","OT"))
                             {
                                 z.err_s = "(Space) or ADD or OT";
                                 goto COMMAND_ERR_ERROR;
                             }
                             z.sql_limit        = z.program_o.sql_limit_org;
                             z.program_o.sql_limit_org = 0;

                             ret = z.sql_o.sql(z.sql_o.sql_a
                                     ,"FILE2",z.real_test_s,usr_s
                                     ,"",opt4_s
                                     ,opt1_s
                                     ,opt2_s,opt3_s);
                             z.program_o.file_record_cnt = z.db_record_cnt;
                             z.program_o.file_column_cnt = z.db_column_cnt;
                             goto DB_ERROR_TRACE;
                    case "REVOKE_PERMISSION":
                    case "GRANT_PERMISSION" :
                                            /* --------------------------- 10--------------------------*/
                    /* REVOKE_PERMISSION{PERMISSION}{TABLE}{NAME}{person} */
                    /* REVOKE_PERMISSION{PERMISSION}{TABLE}{NAME}{person}{LNK} */
                    /* GRANT_PERMISSION{PERMISSION}{TABLE}{NAME}{person}  */
                    /* GRANT_PERMISSION{PERMISSION}{TABLE}{NAME}{person}{LNK} */
                    /* --------------------------- 10--------------------------*/
                             if ('M' == z.program_c) goto NOT_USE;
                             if (0 !=  if_sw) goto NEXT_PROGRAM;
                             // opt4_s must be empty or LNK and opt3_s must not be empty; cmd2_s is
                             // passed on, so one call serves both GRANT_PERMISSION and
                             // REVOKE_PERMISSION.
                             if ("" != opt4_s && "LNK" != opt4_s)
                             {
                                 z.err_s = cmd_s + "{}{}{}{" + opt4_s + "}";
                                 goto COMMAND_ERR_ERROR;
                             }
                             if ("" == opt3_s)
                             {
                                 z.err_s = cmd_s + "{}{}{" + opt3_s +"}";
                                 goto COMMAND_ERR_ERROR;
                             }
                             opt1_s = opt1_s.Trim();
                             if (opt1_s.IndexOf(' ') != -1 || "" == opt1_s) goto SPACE;
                             z.sql_o.define_table(opt1_s, usr_s);
                             ret = z.sql_o.grant_permission(cmd2_s,opt1_s, opt2_s, opt3_s,opt4_s, usr_s);
                             goto DB_ERROR_TRACE;
                    /* --------------------------- 24--------------------------*/
                    /* INSERT_FILE{TABLE_NAME}{NAME1,NAME2...}{FILEPATH}      */
                    /* INSERT_FILE{TABLE_NAME}{NAME1,NAME2...}{FILEPATH}{LNK}      */
                    /* --------------------------- 24--------------------------*/
                    case "INSERT_FILE":
                            if ('M' == z.program_c) goto NOT_USE;
                             opt1_s = opt1_s.Trim();
                             if (opt1_s.IndexOf(' ') != -1 || "" == opt1_s) goto SPACE;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                     /* -------------------- TABLE PROCUREMENT -------------------- */
                             if ("" == opt1_s)
                             {
                                     z.err_s = cmd_s + "{} TABLE NAME IS NULL";
                                     goto COMMAND_ERR_ERROR;
                             }
                             if ("" == opt2_s)
                             {
                                     z.err_s = cmd_s + "{.}{} DATA NAME IS NULL";
                                     goto COMMAND_ERR_ERROR;
                             }
                             if ("" == opt3_s)
                             {
                                     z.err_s = cmd_s + "{.}{.}{} FILE NAME IS NULL";
                                     goto COMMAND_ERR_ERROR;
                             }
                             // Builds the column list: each name from the second argument must be
                             // a column of the table, whose definition get_table leaves in
                             // z.sql_o.table_a as name/type pairs, hence the step of 2. The z.type
                             // code of each column is kept per position in type_ax; an empty name
                             // adds a " " entry and no column.
                             names_sx = opt2_s.Split(',');
                             names_s  = ""; values_s ="";
                             type_ax.Clear();
                             if (0 != (ret = z.sql_o.get_table(opt1_s, 0,usr_s))) goto DB_ERROR_TRACE;
                             found = 0;
                             for (k = 0; k < names_sx.Length; k++)
                             {
                                 name_s = names_sx[k].Trim();
                                 if ("" == name_s)
                                 {
                                     type_ax.Add(" ");
                                     continue;
                                 }
                                 for (i = 0;;i += 2)
                                 {
                                     if (z.sql_o.table_a.Count <= i)
                                     {
                                         z.err_s = cmd_s + "{} TABLE DATA NAME ["
                                            + name_s + "] NOT FOUND";
                                         goto COMMAND_ERR_ERROR;
                                     }
                                     if (name_s == (string)z.sql_o.table_a[i])
                                     {
                                         type_ax.Add(z.type((string)z.sql_o.table_a[i + 1]));
                                         names_s  += ("" == names_s ? "" : ",") + name_s;
                                         found = 1;
                                         break;
                                     }
                                 }
                             }
                             // found is set by any matched name, so at least one real column is
                             // required.
                             if (0 == found)
                             {
                                     z.err_s = cmd_s + "{.}{} DATA NAME IS NULL";
                                     goto COMMAND_ERR_ERROR;
                             }
                             // Audit columns the table has are added after the data columns with
                             // values made here: Z_ADD from z.db_o.date_value_s, and person,
                             // computer and job text, each " " when empty.
                             for (i = 0; z.sql_o.table_a.Count > i; i += 2)
                             {
                                 if ("Z_ADD" == (string)z.sql_o.table_a[i])
                                 {
                                     names_s  += ("" == names_s ? "" : ",") + (string)z.sql_o.table_a[i];
                                     values_s += "," + z.db_o.date_value_s;
                                 }
                                 else if ("Z_ADD_PERSON" == (string)z.sql_o.table_a[i])
                                 {
                                     names_s  += ("" == names_s ? "" : ",") + (string)z.sql_o.table_a[i];
                                     values_s += ",'" + ("" == z.person_s ? " " : z.person_s) + "'";
                                 }
                                 else if ("Z_LAST_COMPUTER" == (string)z.sql_o.table_a[i])
                                 {
                                     names_s  += ("" == names_s ? "" : ",") + (string)z.sql_o.table_a[i];
                                     values_s += ",'" + ("" == z.computer_s ? " " : z.computer_s) + "'";
                                 }
                                 else if ("Z_LAST_JOB" == (string)z.sql_o.table_a[i])
                                 {
                                     names_s  += ("" == names_s ? "" : ",") + (string)z.sql_o.table_a[i];
                                     values_s += ",'" + ("" == z.job_s ? " " : z.job_s) + "'";
                                 }
                             }
                             z.sql_o.table_a.Clear();

                             // The fourth argument is passed as read_o.open's second parameter;
                             // each record is then split by z.csv_in into data_ax.
                             if (0 != read_o.open(opt3_s,opt4_s)) goto COMMAND_ERR_ERROR;
                             while (0 == (ret = read_o.read()))
                             {
                                 z.csv_in(data_ax, read_o.data_s,opt3_s);
                                 row_s = sep_s = "";
                                 // Types " " and "E" become character literals through z.sql_char,
                                 // with an empty field written as ' ' or, for "E", as NULL; other
                                 // types become a parameter @p plus the field index cast to
                                 // NUMERIC, or 0 when empty. data_ax is passed as the parameter
                                 // array, so @p1 is the second field.
                                 for (i = 0; type_ax.Count > i; i++)
                                 {
                                    if (z.equal((string)type_ax[i]," ","E"))
                                    {
                                        row_s += sep_s + (data_ax.Count > i && "" != (string)data_ax[i]
                                                   ? z.sql_char((string)data_ax[i])
                                                   : ("E" == (string)type_ax[i]
                                                                ? "NULL" : "' '"));
                                    }
                                    else
                                    {
                                        row_s += sep_s + (data_ax.Count > i && "" != (string)data_ax[i]
                                                   ? "CAST(@p" + i + " AS NUMERIC)" : "0");
                                    }
                                    sep_s = ",";
                                 }
                                 // One INSERT per record; the first failure closes the file and
                                 // takes the soft error path, leaving earlier rows inserted.
                                 if (0 != (ret = z.sql_o.sql_usr("INSERT INTO " + opt1_s + "("
                                                 + names_s + ")VALUES(" + row_s + values_s + ")",usr_s,
                                                 (string[])data_ax.ToArray(typeof(string)))))
                                 {
                                     read_o.close();
                                     goto COMMAND_ERR_ERROR;
                                 }
                             }
                             type_ax.Clear();
                             z.sql_o.sql_a.Clear();
                             read_o.close();
                             // read_o.read returning 1 means end of file and counts as success;
                             // any other stop is an error.
                             if (1 != ret) goto COMMAND_ERR_ERROR;
                             goto NEXT_PROGRAM_SKIP;
                    /* --------------------------- 24--------------------------*/
                    /* PROGRAM{TABLE_NAME}{KEY}{DATA}{UPD_KIND}               */
                    /* --------------------------- 24--------------------------*/
                    case "PROGRAM":
                             if ('M' == z.program_c) goto NOT_USE;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             // PROGRAM{table}{keys}{data}{op}: op is 0 to 3 followed by up to two
                             // of E, P and N, as in 3EP; E is refused after 0, P after 0 or 2, and
                             // any other letter is an error. Key and data names are split and
                             // their values read before program() runs, and operation 3 needs data
                             // names.
                             sw_n_program = sw_p_program = sw_e_program = 0;
                             opt1_s = opt1_s.Trim();
                             if (opt1_s.IndexOf(' ') != -1 || "" == opt1_s) goto SPACE;
                             if ("" == opt2_s)
                             {
                                 z.err_s = "KEY IS SPACE";
                                 goto COMMAND_ERR_ERROR;
                             }
                             // Resets both name arrays to the single empty placeholder, so a
                             // PROGRAM without data names never sees the names of an earlier one.
                             key_sx = new string[]{""};
                             data_sx = new string[]{""};
                             if ("" == opt3_s)
                             {
                                 sw_data = 0;
                                 if ('3' == opt4_s[0])
                                 {
                                       z.err_s = "DATA IS SPACE [CHANGE]";
                                       goto COMMAND_ERR_ERROR;
                                 }
                             }
                             else sw_data = 1;
                             if  (('0' != opt4_s[0] && '1' != opt4_s[0]
                             && '2' != opt4_s[0] && '3' != opt4_s[0]) || 3 < opt4_s.Length)
                             {
                                 z.err_s = "OPERATION{" + opt4_s + "} NG";
                                 goto COMMAND_ERR_ERROR;
                             }
                             for (i = 1; i < opt4_s.Length; i++)
                             {
                                 if     ('E' == opt4_s[i] && '0' != opt4_s[0]) sw_e_program = 1;
                                 else if('P' == opt4_s[i] && z.equal(opt4_s[0],'1','3'))   sw_p_program = 1;
                                 else if('N' == opt4_s[i])                                 sw_n_program = 1;
                                 else
                                 { z.err_s = "OPERATION{" + opt4_s[i] + "} NG"; goto COMMAND_ERR_ERROR; }
                             }
                             if (0 != (ret = split_data(ref key_sx, key_a, opt2_s))) goto COMMAND_ERR_ERROR;
                             if (1 == sw_data)
                             {
                                 if (0 != (ret = split_data(ref data_sx, data_a, opt3_s))) goto COMMAND_ERR_ERROR;
                             }
                             ret = program();
                             goto DB_ERROR_TRACE;
        }
        // Fifth argument: from here only LINK_SET and the six-argument commands remain.
        if (0 != prog_edit2(ref opt5_s,ref z.program_o.opt_org_sx[5])) goto COMMAND_ERR;
   /* ------------------- LINK_SET ------------------- */
        if ("LINK_SET" == cmd2_s)
        {
              // LINK_SET{name}{a}{b}{c}{d} stores the text z.sql_o.link_set builds directly in the
              // item's data_s, not through w_data_set, so nothing is traced or displayed; an
              // unknown name ends the script with 9 through SECTION_END, without the error-path
              // fields.
              if (0 != set_name(ref w_data_o,ref w_kind_s, opt1_s))
              {
                 ret = 9;
                 goto SECTION_END;
              }
              w_data_o.data_s = z.sql_o.link_set(opt2_s,opt3_s,opt4_s,opt5_s);
              goto NEXT_PROGRAM;
        }
/* ------------------- Replace(*O*. = o_o_s) ------------------- */
        if (cmd2_s.StartsWith("REPLACE")) opt5_s = opt5_s.Replace("*O*.",z.program_o.o_o_s);
        // For REPLACE commands "*O*." in the fifth argument, the extra condition on the target,
        // has just been replaced by the target qualifier, so the condition names target columns
        // the same way on every database; the sixth argument is edited next.
        if (0 != prog_edit2(ref opt6_s,ref z.program_o.opt_org_sx[6])) goto COMMAND_ERR;
        switch (cmd2_s)
        {
                    /* --------------------------- 10--------------------------*/
                    /* REPLACE_ALL{WRITE_TABLE}{READ_TABLE}{KEYS}{DATAS}{WHERE}{READ_WHERE} */
                    /* REPLACE_ALL2, REPLACE_PART, REPLACE_PART2,                        */
                    /* REPLACE_PART_ADD, REPLACE_PART_ADD2,                              */
                    /* REPLACE_PART_CHANGE, REPLACE_PART_CHANGE2, REPLACE_PART_CANCEL    */
                    /* --------------------------- 10--------------------------*/
                    case "REPLACE_ALL":
                    case "REPLACE_ALL2":
                    case "REPLACE_PART":
                    case "REPLACE_PART2":
                    case "REPLACE_PART_ADD":
                    case "REPLACE_PART_ADD2":
                    case "REPLACE_PART_CHANGE":
                    case "REPLACE_PART_CHANGE2":
                    case "REPLACE_PART_CANCEL":
                             // All REPLACE variants share replace(), which reads opt1_s to opt6_s
                             // and cmd2_s.
                             if ('M' == z.program_c) goto NOT_USE;
                             if (0 != if_sw) goto NEXT_PROGRAM;
                             ret = replace();
                             goto DB_ERROR_TRACE;
                    /* --------------------------- 48--------------------------*/
                    /* SMTP{SERVER}{PORT}{TO;TO...}{FROM}{SUBJECT}{BODY}      */
                    /* --------------------------- 48--------------------------*/
                    case "SMTP"        :
                             // SMTP{server}{port}{to;...}{from}{subject}{body}: recipients and
                             // sender are required; an empty server or port is taken from the item
                             // named ZZZZ_SMTP_SERVER or ZZZZ_SMTP_PORT in z.fix_a.
                             if (z.equal("", opt3_s, opt4_s))
                             {
                                 z.err_s = "NULL";
                                 goto COMMAND_ERR_ERROR;
                             }

                             if ("" == opt1_s)
                             {
                                  i = 0;
                                  if (0 != z.program_o.find_name(ref i, ref w_data_o,
                                                             "ZZZZ_SMTP_SERVER", z.fix_a))
                                  {
                                      z.err_s = "@ZZZZ_SMTP_SERVER NOT FOUND";
                                      goto COMMAND_ERR_ERROR;
                                  }
                                  opt1_s = w_data_o.data_s.ToLower();
                             }

                             opt1_s = opt1_s.ToLower();

                             // The port must convert to a whole number; the server and all
                             // addresses are lower-cased.
                             port = 0;
                             if ("" == opt2_s)
                             {
                                  i = 0;
                                  if (0 != z.program_o.find_name(ref i, ref w_data_o,
                                                             "ZZZZ_SMTP_PORT", z.fix_a))
                                  {
                                      z.err_s = "@ZZZZ_SMTP_PORT NOT FOUND";
                                      goto COMMAND_ERR_ERROR;
                                  }
                                  opt2_s = w_data_o.data_s.ToLower();
                             }
                             try
                             {
                                  port = Convert.ToInt32(opt2_s);
                             }
                             catch (Exception )
                             {
                                  z.err_s = "PORT NOT NUMERIC";
                                  goto COMMAND_ERR_ERROR;
                             }

                             opt3_s = opt3_s.ToLower();

                             opt4_s = opt4_s.ToLower();

                             // Outside real mode subject and body are prefixed with *(TEST)*.
                             if ("REAL" != z.real_test_s)
                             {
                                  opt5_s = "*(TEST)*" + opt5_s;
                                  opt6_s = "*(TEST)*" + opt6_s;
                             }

                             // The user must confirm the message in a dialog; Cancel ends the
                             // command as a success without sending anything.
                             if (DialogResult.OK != MessageBox.Show("To=" + opt3_s + "\n"
                                                    + "From=" + opt4_s + "\n"
                                                    + "Subject=" + opt5_s + "\n"
                                                    + "Body=" + opt6_s, "SMTP", MessageBoxButtons.OKCancel))
                             {
                                 goto NEXT_PROGRAM_SKIP;
                             }

                             // Sends one message per ';'-separated recipient, skipping empty
                             // entries such as the one after a trailing ';'; the loop ends when no
                             // further ';' is found or the text is used up. The first send error
                             // stops the loop as a soft error, after earlier recipients were
                             // already sent.
                             i = 0;
                             do
                             {
                                  j = opt3_s.IndexOf(';', i);

       word_s = (-1 == j ? opt3_s.Substring(i) : opt3_s.Substring(i, j - i)).Trim();
                                  try
                                  {
                                       if ("" != word_s)
                                       {
                                          using (MailMessage   w_mm_o = new MailMessage(opt4_s,word_s,opt5_s,opt6_s))
                                          using (SmtpClient    w_sc_o    = new SmtpClient(opt1_s,port))
                                          w_sc_o.Send(w_mm_o);
                                    }
                                  }
                                  catch (Exception e)
                                  {
                                       z.err_s = e.Message;
                                       goto COMMAND_ERR_ERROR;
                                  }
                                  i = j + 1;

                             } while (-1 != j && opt3_s.Length > i);
                             goto NEXT_PROGRAM_SKIP;

                    // A command no switch matched after six arguments is unknown.
                    default       :
                             z.err_s = "NG COMMAND[" + cmd_s +"]";
                             goto COMMAND_ERR;
        }


        /* --------------------------- SEND -------------------------*/
        SEND:
        if (-1 != send1_s.IndexOf(' '))
        {
            z.err_s = "SPACE FOUND [" + send1_s + "]";
            goto COMMAND_ERR_ERROR;
        }
        // Shared by SERVER_PUT, SERVER_BAT and SERVER_GET: both parts must pass z.dot_dot_check,
        // and an empty first part becomes TMP before z.socket_o.client is called with the
        // unprefixed command name.
        if (0 != z.dot_dot_check(send1_s)) goto COMMAND_ERR_ERROR;
        if (0 != z.dot_dot_check(send2_s)) goto COMMAND_ERR_ERROR;
        if ("" == send1_s) send1_s = "TMP";
        if (0 != z.socket_o.client(cmd2_s, z.lang_system_s, z.real_test_s, z.system_s, z.job_s,
                                   send1_s, send2_s, z.server_name_s, z.path_s, z)) goto COMMAND_ERR_ERROR;
        goto NEXT_PROGRAM_SKIP;

        /* --------------------------- SQL -------------------------*/
        SQL1_SQL :
        z.program_o.sw_sql_ix[sql_no] = 1;
        // Marks the slot as filled for the _FIRST and _NEXT commands, consumes a pending
        // _SQL_LIMIT as a one-shot limit, rewinds the slot and runs the query, keeping its row and
        // column counts per slot.
        z.sql_limit = z.program_o.sql_limit_org;
        z.program_o.sql_limit_org = 0;
        z.program_o.sql_cnt_ix[sql_no] = 0;
        ret = z.sql_o.sql_usr(sql_a ,opt1_s,usr_s);
        z.program_o.sql_record_cnt_ix[sql_no] = z.db_record_cnt;
        z.program_o.sql_column_cnt_ix[sql_no] = z.db_column_cnt;
        goto RESULT_CHECK;

        // SQL_SET enters here to start at the first value, while SQL1_NEXT and SQL2_NEXT enter
        // below and continue from the slot's cursor; each slot holds all rows as one flat list,
        // row after row.
        SQL1_NEXT_COMMON :
        z.program_o.sql_cnt_ix[sql_no] = 0;
        SQL1_NEXT :
        column_cnt = 0;
        do
        {
            // When the cursor has passed the last value the result is exhausted: z.err_s gets the
            // not-found text and the command ends at NEXT_PROGRAM, so the next command in the
            // chain runs.
            if (sql_a.Count <= z.program_o.sql_cnt_ix[sql_no])
            {
                z.err_s = (string)z.lang_a[z.txt_not_found];
                goto NEXT_PROGRAM;
            }
            if (0 != edit_word(ref word_s,",}")) goto COMMAND_ERR;
            // Names are filled in column order; an empty name skips a column, and names beyond the
            // column count get "".
            if ("" != word_s && 0 != set_name(ref w_data_o,ref w_kind_s, word_s)) goto COMMAND_ERR;
            column_cnt++;
            if (   sql_a.Count   <= z.program_o.sql_cnt_ix[sql_no]
                || column_cnt > z.program_o.sql_column_cnt_ix[sql_no]) value_s = "" ;
            else  value_s = (string)sql_a[z.program_o.sql_cnt_ix[sql_no]++];
            if ("" != word_s && 0 != w_data_set(value_s)) goto COMMAND_ERR;
        } while (',' == edit_c);
        // With fewer names than columns the cursor jumps over the unread columns, so the next call
        // starts at the next row; for 3 columns and SQL1_NEXT{A,B}, A and B get the first two
        // values and the cursor moves 3 in all.
        if (column_cnt < z.program_o.sql_column_cnt_ix[sql_no])
        {
            z.program_o.sql_cnt_ix[sql_no] += z.program_o.sql_column_cnt_ix[sql_no] - column_cnt;
        }
        goto NEXT_PROGRAM_SKIP;

        // Reached when a _FIRST or _NEXT command names a slot whose sw_sql_ix flag is not 1.
        SQL_NG:
        z.err_s = "NG " + cmd_s + "{";
        goto COMMAND_ERR;

        // Reached for a reserv2_sx name outside file jobs.
        SET_NG:
        z.err_s = "SET{" + name_s + "=...} NG";
        goto COMMAND_ERR;

        /* --------------------------- 50-------------------------*/
        /* TIME_MENU_JOB                                            */
        /* --------------------------- 50-------------------------*/
        TIME_MENU_JOB:

        if      ('T' == z.program_c)
                z.err_s = "TIME JOB NG COMMAND[" + cmd_s +"]";
        else if ('M' == z.program_c)
                z.err_s = "MENU JOB NG COMMAND[" + cmd_s +"]";
        else
                z.err_s = "FILE JOB NG COMMAND[" + cmd_s +"]";
        goto COMMAND_ERR;

        /****************************/
        DB_ERROR_TRACE:
        /****************************/
        if (0 != ret) z.trace(0, "db_error=" + z.db_error_s);
        /****************************/
        RESULT_CHECK:
        /****************************/
        if (0 == ret) goto NEXT_PROGRAM_SKIP;
        // Status 0 succeeded and skips the rest of the chain, 9 is a hard command error, and any
        // other non-zero status falls into the soft path below.
        if (9 == ret) goto COMMAND_ERR;
        /****************************/
        COMMAND_ERR_ERROR:
        /****************************/
        ret = 0;
        // Soft error: if another '{' command follows before the next ';', control passes to it
        // with z.err_s still set and if_sw still 0, so that command acts as the error handler.
        // Otherwise the script stops, with sw_err 5 when the program's C_ERROR control is 1 and 9
        // when it is not.
        for (i = z.prog; z.prog_s.Length > i; i++)
        {
            if (';' == z.prog_s[i]) break;
            if ('{' == z.prog_s[i]) goto NEXT_PROGRAM;
        }
        if (1 == z.program_o.control_ix[z.program_o.C_ERROR]) goto ERR_END;
        goto COMMAND_ERR;

        /****************************/
        SPACE:
        /****************************/
        z.err_s = "TABLE NAME SPACE FOUND [" + cmd_s + "{" + opt1_s + "}]";
        goto COMMAND_ERR;
        /****************************/
        SPACE_NAME:
        /****************************/
        z.err_s = "OBJECT NAME SPACE FOUND [" + cmd_s + "{" + opt1_s + "}]";
        goto COMMAND_ERR;

        /****************************/
        NOT_USE:
        /****************************/
        z.err_s = "MENU NOT USE (" + cmd_s +"{})";
        /****************************/
        COMMAND_ERR:
        /****************************/
        z.sw_err = 9;
        goto ERR;
        /****************************/
        ERR_END:
        /****************************/
        z.sw_err = 5;
        /****************************/
        ERR:

        z.err2_s = "[" + i_data_o.name_s + "]";
        // err2_s names the failing item; err3_s gets the script text from the start of the failing
        // command, except after a database error or when z.sw_cgi is not 0.
        if ("" == z.db_error_s && 0 == z.sw_cgi) z.err3_s = z.prog_s.Substring(prog_cmd);
        /****************************/
        SECTION_NG:
        /****************************/
        ret = 1;
        goto SECTION_END;
        /****************************/
        SECTION_OK:
        /****************************/
        ret = 0;
        // Success clears any message left by soft errors handled inside the chain.
        z.err_s = "";
        /****************************/
        SECTION_END:
        /****************************/
        z.program_o.job_permission_s = z.program_o.job_permission_default_s;
        // Whatever the outcome, the job permission and the real/test choice made by this script
        // are undone here, and for the default kind "?" the receive switch is cleared.
        z.real_test_s = z.test_s;
        if ("?" == i_kind_s) z.receive_sw_s = "";
        return ret;
    }
/* --------------------------- 50-------------------------*/
/* compute=0    compute_cut=1                               */
/* --------------------------- 50-------------------------*/
    int compute(int i_compute_cut)

    {
        // Evaluates COMPUTE lists such as COMPUTE{W1=A+B,W2+=1}: each entry is target=operand op
        // operand or target op= operand, with one operator. Numbers are decimal unless the
        // target's type1_s is "F", which uses double. For targets of type "+" or "-" the result is
        // rounded (i_compute_cut 0) or truncated (1) to length2 decimals; other targets are stored
        // as computed. Returns 0, 9 for a syntax or name error, 5 for a value error.
        string   s = "", t = "";
        char     c;
        decimal  d1 = 0, d2 = 0;
        double   d3 = 0, d4 = 0;
        char     cx = ' ', cy = ' ';
        int      i, k, cut;

        // The first target ends at an operator or '='.
        if (0 != edit_word(ref s ,"+-*=/")) return 9;

        do
        {
           if (0 != set_name(ref w_data_o, ref w_kind_s, s)) return 9;
           do
           {
               // Chooses the arithmetic for this target: i is the number of decimals kept, and cut
               // -1 means no rounding or cutting.
               if (z.equal(w_data_o.type1_s, "+","-"))
               {
                   cx = w_data_o.type1_s[0];
                   i  = w_data_o.length2;
                   cut = i_compute_cut;
               }
               else
               {
                   i  = 0;
                   cut = -1;
                   cx = ("F" == w_data_o.type1_s ? w_data_o.type1_s[0] :'+');
               }
               // target=x op y reads the first operand; target op= y, as in W1+=1, uses the
               // target's current value and needs the '=' right after the operator.
               if ('=' == edit_c)
               {
                    if (0 != edit_word(ref s ,"+*-/")) return 9;
                    if (0 != set_data(ref s, ref cy, s)) return 9;
               }
               else
               {
                   s = w_data_o.data_s;
                   if (0 != edit_left("=")) return 9;
               }
               // c is the operator after the first operand and is applied below.
               c = edit_c;
               if ('F' == cx)
               {
                   if (0 != z.to_double(ref d3,s,1)) return 5;
               }
               else
               {
                   // The first operand is parsed with the target's sign character, the second
                   // always with '-'.
                   if (0 != z.to_decimal(ref d1, s, cx, 1)) return 5;
               }
               if (0 != edit_word(ref s, ",}"))  return 9;
               if (0 != set_data(ref s, ref cy, s))  return 9;
               if ('F' == cx)
               {
                     if (0 != z.to_double(ref d4,s,1))  return 5;
                     if      ('+' == c) d3 += d4;
                     else if ('-' == c) d3 -= d4;
                     else if ('*' == c) d3 *= d4;
                     else if ('/' == c) d3 /= d4;
                     t = "" + d3;
               }
               else
               {
                    if (0 != z.to_decimal(ref d2,s,'-', 1))  return 5;
                    if      ('+' == c) d1 += d2;
                    else if ('-' == c) d1 -= d2;
                    else if ('*' == c) d1 *= d2;
                    else if ('/' == c && 0 == d2)
                    {
                         z.err_s = "(" + s + ") Divide by zero";
                         return 5;
                    }
                    else if ('/' == c) d1 /= d2;
                    // decimal.Round uses banker's rounding by default: with 2 decimals 0.125
                    // becomes 0.12 and 2/3 becomes 0.67.
                    if (0 == cut) d1 = decimal.Round(d1,i);
                    t = "" + d1;
                    // Truncation cuts the text after i decimals, or at the point when i is 0: with
                    // a '.' decimal point 2/3 prints as 0.6666666666666666666666666667, k is 1 and
                    // becomes 4 for 2 decimals, and the stored text is 0.66.
                    if (1 == cut)
                        if (-1 != (k = t.IndexOf('.')))
                        {
                                   if (0 < i) k += i + 1;
                                   t = t.Substring(0, Math.Min(k, t.Length));
                        }
                }
                // The result is stored as text through w_data_set; a rejected value returns 5.
                if (0 != w_data_set(t)) return 5;
                if ('}' == edit_c) return 0;
                // After a comma an empty word means another operation on the same target, so
                // W1=A+B,+=1 adds 1 to the new W1; a name starts the next entry.
                if (0 != edit_word(ref s, "+*-/=")) return 9;
           } while ("" == s);
        } while (true);
    }
    /* -------------------- read -------------------- */
    int read(ic_read i_read_o)
    {
        // Reads one record from the given reader and stores its fields, split by z.csv_in with the
        // file name passed along, into the listed names by position: an empty name skips a field
        // and names past the last field get "". Returns 1 at end of file, 5 for any other read
        // failure or a rejected value, 9 for a bad name list, and 0 otherwise.
        string  t = "", v = ""; int  i;
        int     j = 0;

        ArrayList  data_ax = new ArrayList();

        // Any read status other than 0 or 1 is mapped to 5.
        if      (0 != (i = i_read_o.read())) return (1 == i ? 1: 5);
        z.csv_in(data_ax, i_read_o.data_s, i_read_o.file_s);

        do
        {
            if (0 != edit_word(ref t ,",}")) return(9);
            if ("" != t)
            {
                if (0 != set_name(ref w_data_o,ref w_kind_s, t)) return 9;
                if (j < data_ax.Count) v = (string)data_ax[j];
                else v = "";
                if (0 != w_data_set(v)) return 5;
            }
            if (',' != edit_c) break;
            j++;
        } while (true);
        return (0);
    }
    /*-------------------- replace -------------------- */
    int replace()
    {
        // Builds and runs up to three statements that make the first table (target, alias O)
        // follow the second (source, alias I), matched on the key columns: cancel target rows,
        // update changed ones, insert missing ones. Which steps run and which rows they touch
        // depends on the command name; the fifth argument adds a condition on the target and the
        // sixth one on the source. Returns the first non-zero SQL status, or 0.
        string[] keys_sx, datas_sx;
        string  sql_s, sep_s;
        string  where_s = "", read_where_s = "";
        int     i = 0;

        if     ("" == opt1_s)
        {
            z.err_s = "OUTPUT TABLE NAME IS NULL";
            return (1);
        }
        if     ("" == opt2_s)
        {
            z.err_s = "INPUT TABLE NAME IS NULL";
            return (1);
        }
        if     ("" == opt3_s)
        {
            z.err_s = "KEYS NAME IS NULL";
            return (1);
        }
        // Keys and data lists are split on ','; the data list may be empty.
        keys_sx = opt3_s.Split(',');
        datas_sx = opt4_s.Split(',');
        if ("" != opt5_s) where_s = " AND (" + opt5_s + ")";
        if ("" != opt6_s) read_where_s = " AND (" + opt6_s + ")";

        // The cancel step is left out for PART2, PART_ADD, PART_ADD2, PART_CHANGE and
        // PART_CHANGE2.
        if (z.equal(cmd2_s,"REPLACE_PART2","REPLACE_PART_ADD","REPLACE_PART_ADD2"
                          ,"REPLACE_PART_CHANGE","REPLACE_PART_CHANGE2")
            )
        { }
        else
        {
            // Cancel step: REPLACE_ALL and REPLACE_ALL2 cancel active target rows with no matching
            // source row, REPLACE_ALL counting only active source rows, while REPLACE_PART and
            // REPLACE_PART_CANCEL cancel those whose source row is cancelled. The UPDATE form
            // depends on z.db_s: "M" updates alias O with a FROM clause, "P" names the table
            // alone, and others give the table the alias O.
            sql_s  = "UPDATE " + ("M" == z.db_s ? "" : (opt1_s + " ")) + ("P" == z.db_s ? "" : "O ")
                    + " SET " + z.z_update("CANCEL", "")
                    + ("M" == z.db_s ? (" FROM " + opt1_s + " O") : "")
                    + " WHERE" + (z.equal(cmd2_s,"REPLACE_ALL","REPLACE_ALL2") ? " NOT" : "")
                    + " EXISTS(SELECT " + keys_sx[0] + " FROM " + opt2_s +" I";
            sep_s = " WHERE ";
            foreach (string w_s in keys_sx)
                {
                    sql_s  = sql_s + sep_s + z.program_o.o_o_s + w_s + "=I." + w_s;
                    sep_s = " AND ";
                }
            if      (z.equal(cmd2_s, "REPLACE_PART", "REPLACE_PART_CANCEL")) sql_s = sql_s + " AND I.Z_CANCEL IS NOT NULL";
            else if ("REPLACE_ALL" == cmd2_s)                                sql_s = sql_s + " AND I.Z_CANCEL IS NULL";

            sql_s  = sql_s + read_where_s + ")AND " + z.program_o.o_o_s + "Z_CANCEL IS NULL" + where_s;
            if (0 !=  (i = z.sql_o.sql_usr(sql_s, usr_s))) return (i);
            // REPLACE_PART_CANCEL does only the cancel step.
            if ("REPLACE_PART_CANCEL" == cmd2_s) return (i);
        }
        // Update step: target rows whose data columns differ from the matching source row, a NULL
        // on one side only counting as different, or which are cancelled, get the source values
        // and the ADD_CHANGE stamp.
        sql_s = "UPDATE " + ("M" == z.db_s ? "" : (opt1_s + " "))
               + ("P" == z.db_s ? "" : "O ") + "SET ";
        // M and P use UPDATE ... SET col=I.col ... FROM source I WHERE keys; other databases
        // assign a column tuple from a correlated SELECT and repeat the key match in a WHERE
        // EXISTS, which the ")" appended later closes.
        if (z.equal(z.db_s, "M", "P"))
        {
            sql_s += z.z_update("ADD_CHANGE", z.program_o.o_o_s);
            if ("" != opt4_s.Trim())
                foreach (string w_s in datas_sx)
                {
                    sql_s = sql_s + "," + w_s + "=I." + w_s;
                }
            sep_s  = " FROM " + ("P" == z.db_s ? "" : (opt1_s + " O,")) + opt2_s + " I WHERE ";
        }
        else
        {
            sql_s = sql_s + "(" + z.z_update("ADD_CHANGE1", z.program_o.o_o_s);
            if ("" != opt4_s.Trim())
                foreach (string w_s in datas_sx)
                {
                    sql_s = sql_s + "," + w_s;
                }
            sql_s = sql_s + ")=(SELECT " + z.z_update("ADD_CHANGE2", z.program_o.o_o_s);
            if ("" != opt4_s.Trim())
                foreach (string w_s in datas_sx)
                {
                    sql_s = sql_s + ",I." + w_s;
                }
            sep_s  = " FROM " + opt2_s + " I WHERE ";
            foreach (string w_s in keys_sx)
            {
                sql_s = sql_s + sep_s + z.program_o.o_o_s + w_s + "=I." + w_s;
                sep_s = " AND ";
            }
            sep_s = read_where_s + ") WHERE EXISTS(SELECT 'X' FROM " + opt2_s + " I WHERE ";
        }
        foreach (string w_s in keys_sx)
        {
            sql_s = sql_s + sep_s + z.program_o.o_o_s + w_s + "=I." + w_s;
            sep_s = " AND ";
        }
        // With data columns a row must differ or be cancelled; without them only cancelled target
        // rows qualify.
        if ("" != opt4_s.Trim())
        {
            sep_s = " AND(";
            foreach (string w_s in datas_sx)
            {
                sql_s = sql_s + sep_s + z.program_o.o_o_s + w_s + "<>"
                       + "I." + w_s
                       + " OR " + z.program_o.o_o_s + w_s + " IS NULL AND I." + w_s + " IS NOT NULL"
                       + " OR " + z.program_o.o_o_s + w_s + " IS NOT NULL AND I." + w_s + " IS NULL";
                sep_s = " OR ";
            }
            sql_s = sql_s + " OR " + z.program_o.o_o_s + "Z_CANCEL IS NOT NULL)";
        }
        else sql_s = sql_s + " AND " + z.program_o.o_o_s + "Z_CANCEL IS NOT NULL";
        // Commands ending in 2 also take cancelled source rows; the others only active ones.
        if (!cmd2_s.EndsWith("2")) sql_s = sql_s + " AND I.Z_CANCEL IS NULL";
        sql_s = sql_s + read_where_s + (z.equal(z.db_s, "M", "P") ? "" : ")") + where_s;

        // PART_CHANGE variants only update active target rows, PART_ADD variants only cancelled
        // ones.
        if      (z.equal(cmd2_s, "REPLACE_PART_CHANGE", "REPLACE_PART_CHANGE2")) sql_s = sql_s + " AND " + z.program_o.o_o_s + "Z_CANCEL IS NULL";
        else if (z.equal(cmd2_s, "REPLACE_PART_ADD", "REPLACE_PART_ADD2"))       sql_s = sql_s + " AND " + z.program_o.o_o_s + "Z_CANCEL IS NOT NULL";
        if (0 == (i = z.sql_o.sql_usr(sql_s, usr_s)))
        {
            // The insert step is left out for PART_CHANGE, PART_CHANGE2 and PART_CANCEL; it copies
            // source rows whose keys have no target row, with the z_insert columns first, and the
            // fifth-argument condition is not applied to it.
            if (z.equal(cmd2_s, "REPLACE_PART_CHANGE", "REPLACE_PART_CHANGE2", "REPLACE_PART_CANCEL")) goto END;
            sql_s = "INSERT INTO " + opt1_s + "(" + z.z_insert_name() + "," + opt3_s
                    + ("" == opt4_s ? "" : ("," + opt4_s)) + ")"
                    + "SELECT " + z.z_insert_value() + "," + opt3_s + ("" == opt4_s ? "" : ("," + opt4_s))
                    + " FROM " + opt2_s
                    + " I WHERE NOT EXISTS(SELECT " + keys_sx[0] + " FROM " + opt1_s;
            sep_s = ("P" == z.db_s ? "" : " O") + " WHERE ";
            // For keys K1,K2 on a database other than P the subquery ends with " O WHERE O.K1=I.K1
            // AND O.K2=I.K2".
            foreach (string w_s in keys_sx)
            {
                sql_s = sql_s + sep_s + z.program_o.o_o_s + w_s + "=I." + w_s;
                sep_s = " AND ";
            }
            sql_s  = sql_s + ")";
            if (!cmd2_s.EndsWith("2")) sql_s = sql_s + "AND I.Z_CANCEL IS NULL";
            sql_s = sql_s + read_where_s;
            if (0 != (i  = z.sql_o.sql_usr(sql_s, usr_s)))  return (i);
        }

        END :
        return (i);
    }
    /*-------------------- w_data_set -------------------- */
    int w_data_set(string i_s)
    {
        // Stores a value in w_data_o through its set method and traces it; set_name must have
        // chosen w_data_o and w_kind_s first. Unless set returned 9, items other than WORK and
        // KEEP are redisplayed, a SET item written outside a SET context keeps the value as its
        // saved value, and a KEEP item passes the raw input to set_keep under its name without the
        // leading '!'. The status of set is returned.
        int i = 0;

        i = w_data_o.set(i_s, z);
        z.trace(0, w_data_o.name_s + "=\"" + w_data_o.data_s.Replace("\"", "\"\"") + "\"");
        if (9 != i)
        {
               if ("WORK" != w_kind_s && "KEEP" != w_kind_s)
                                        z.program_o.display(2, w_data_o, w_kind_s);
               if ("SET"  == w_kind_s && "SET"  != z.program_o.now_kind_s)
                                        w_data_o.data_save_s = w_data_o.data_s;
               if ("KEEP" == w_kind_s) z.program_o.set_keep(w_data_o.name_s.Substring(1), i_s);
        }
        return (i);
    }
    /*-------------------- output_clear -------------------- */
    int output_clear()
    {
        // Empties the OUTPUT buffer and resets both of its counters.
        z.program_o.output_record_cnt = 0;
        z.program_o.output_column_cnt = 0;
        z.program_o.sql0_a.Clear();
        return (0);
    }
    /*-------------------- output -------------------- */
    int output()
    {
        // Appends one row to z.program_o.sql0_a, each comma-separated word resolved by set_data
        // becoming one value; output_column_cnt is reset in each call, so it holds the width of
        // the last row, while output_record_cnt grows by one per call. Returns 9 on a bad word.
        string  s = "", v = "";
        char    cx = ' ';

        z.program_o.output_column_cnt = 0;
        do
        {
             if (0 != edit_word(ref s ,",}"))             return (9);
             if (0 != set_data(ref v, ref cx, s))         return (9);
             z.program_o.sql0_a.Add(v);
             z.program_o.output_column_cnt++;
             if ( ',' != edit_c)
             {
                    z.program_o.output_record_cnt++;
                    break;
             }
        } while(true);
        return (0);
    }
    /*-------------------- write -------------------- */
    int write(ic_write i_write_o)
    {
        // Builds one line from the comma-separated words and writes it: z.csv_out formats each
        // value for the file and returns through t the separator to put before the next value. s +
        // t is evaluated before the call updates t, so the first value gets an empty separator.
        // Returns 9 for a bad word, 5 when the write fails, 0 otherwise.
        string  w_s = "", v = "";
        string  s = "", t = "";
        char    cx = ' ';

        do
        {
             if (0 != edit_word(ref w_s ,",}"))             return (9);
             if (0 != set_data(ref v, ref cx, w_s))         return (9);
             s = s + t + z.csv_out(ref t, v, i_write_o.file_s);
             if (',' != edit_c)
             {
                    if (0 != i_write_o.write(s)) return 5;
                    return 0;
             }
        } while(true);

    }
    /*-------------------- table_found -------------------- */
    void table_found(string i_s)
    {
        // Leaves TABLE FOUND [name] as the message and z.db_o.found_s as the database error code
        // after IF_TABLE finds a table.
        z.err_s = "TABLE FOUND [" + i_s + "]";
        z.db_error_s = z.db_o.found_s;
    }
    /*-------------------- insert -------------------- */
    public int insert(string i_table_s, string i_datas_s)
    {
        // Builds INSERT INTO table(z_insert_name columns, names...)VALUES(z_insert_value,
        // literals...), where each literal is z.sql_data of the named item's current value; a name
        // find_name cannot resolve returns 9 before anything runs, otherwise the SQL status is
        // returned.
        string[] datas_sx ;
        string  s= "";
        int     i;
        ic_data data_o = new ic_data();
        string  name2_s = "";

        s = "INSERT INTO " + i_table_s + "(" + z.z_insert_name();
        datas_sx = i_datas_s.Split(',');
        for (i = 0; i < datas_sx.Length; i++) s = s + "," + z.dot_string(datas_sx[i]);
        s = s + ")VALUES(" + z.z_insert_value();
        for (i = 0; i < datas_sx.Length; i++)
        {
            if (0 != z.program_o.find_name(ref data_o,ref name2_s, datas_sx[i])) return 9;
            s = s + "," + z.sql_data(data_o, "");
        }
        s += ")";
        return (z.sql_o.sql_usr(s,usr_s));
    }
}
