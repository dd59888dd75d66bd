/*
 * Shared state and helper object for the program's other classes: its public fields hold session,
 * menu, language, display and database settings, and its methods cover text width, dates, check
 * digits, CSV, SQL text, files and child processes. The parameterless constructor runs set() to
 * read machine facts and create sql_o and socket_o, then builds the font, the brushes and the
 * security fields; the two-argument form chains to it. Most methods return nonzero on failure and
 * leave the message in err_s. lang() must run before the txt_* indices and the security field
 * columns are valid, and read_program rebuilds the program lists.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Text;
using System.Collections;
using System.Management;

public class ic_z {
    /// <summary>
    /// Upper-case command keywords; readonly fixes only the array reference, so any holder of this
    /// object can still reassign the elements.
    /// </summary>
    public readonly string[] command_sx = {
      "BACK",
      "BAT_SERVER",
      "BEEP",
      "COMMAND",
      "COMPUTE",
      "COMPUTE_CUT",
      "COPY_FILE",
      "COPY_TABLE",
      "CREATE_INDEX",
      "CREATE_OBJECT",
      "CREATE_TABLE1",
      "CREATE_TABLE2",
      "DIR",
      "DIR_NEXT",
      "DIR_DIR",
      "DIR_DIR_NEXT",
      "DROP_INDEX",
      "DROP_OBJECT",
      "DROP_TABLE",
      "ERASE_FILE",
      "ERROR",
      "EXE",
      "EXE_I",
      "EXE_WAIT",
      "EXIT",
      "EXIT2",
      "EXIT3",
      "EXPORT",
      "IMPORT",
      "SQL_FILE",
      "SQL_FILE2",
      "GRANT",
      "GRANT_PERMISSION",
      "REVOKE_PERMISSION",
      "IF",
      "IF_FILE",
      "IF_TABLE",
      "INSERT",
      "INSERT_FILE",
      "JUMP",
      "MESSAGE",
      "LINK_SET",
      "NOP",
      "PROGRAM",
      "OUTPUT",
      "OUTPUT_CLEAR",
      "PROGRAM",
      "READ1_OPEN",
      "READ2_OPEN",
      "READ1_NEXT",
      "READ2_NEXT",
      "READ1_CLOSE",
      "READ2_CLOSE",
      "RECEIVE",
      "RECEIVE_BEEP",
      "REPLACE_ALL",
      "REPLACE_ALL2",
      "REPLACE_PART",
      "REPLACE_PART_ADD",
      "REPLACE_PART_CHANGE",
      "REPLACE_PART_CANCEL",
      "SERVER_BAT",
      "SEND",
      "SERVER_BAT",
      "SERVER_GET",
      "SERVER_PUT",
      "SET",
      "SET_DICTIONARY",
      "SET_TABLE",
      "SLEEP",
      "SMTP",
      "SMTP_MAIL",
      "SPLIT_CHAR",
      "SPLIT_FORM",
      "SQL",
      "SQL_REAL_TEST",
      "SQL_SET",
      "SQL1",
      "SQL2",
      "SQL1_NEXT",
      "SQL2_NEXT",
      "SQL1_FIRST",
      "SQL2_FIRST",
      "TIMER",
      "TIMER_BEEP",
      "WRITE1_OPEN",
      "WRITE2_OPEN",
      "WRITE1",
      "WRITE2",
      "WRITE1_CLOSE",
      "WRITE2_CLOSE"
    };
    public string SERVICE_NAME_S = "I5SRVC";
    public readonly int SERVICE_PORT_NO = 65432;

    /// <summary>
    /// Starting character-grid size; the constructor copies these into form_x_desktop and
    /// form_y_desktop.
    /// </summary>
    public readonly int X_MAX = 80;
    public readonly int Y_MAX = 25;

    /// <summary>
    /// Codes handed to the SQL layer; set_db passes COMMIT to sql_close after switching the
    /// database settings.
    /// </summary>
    public readonly int COMMIT = 0;
    public readonly int ROLLBACK = 1;
    public readonly int SECURITY_ADMIN = 5;
    /// <summary>
    /// sw_security is compared with SECURITY_OFF in process_i: when they are equal the child run
    /// gets no identity arguments, otherwise its value is sent as ZZZZ_ARG_ADMIN.
    /// </summary>
    public readonly int SECURITY_ON = 1;
    public readonly int SECURITY_OFF = 0;
    public char head_c = 'N';
    /// <summary>
    /// read_program sets OUT for menu-file runs, and job_program sets INP or OUT depending on
    /// whether the menu kind is INPUT.
    /// </summary>
    public string inp_out_s = "INP";
    public string IV_S;

    public string receive_lang_s = "";
    public string receive_system_s = "";
    public string receive_job_s = "";
    public string receive_person_s = "";
    public string receive_computer_name_s = "";
    public string receive_s = "";
    public string receive_sw_s = "0";

    public string[] parameter_sx;
    /// <summary>
    /// Two entry fields created in the constructor, person at index 0 and password at index 1;
    /// lang() later sets their columns from the label widths.
    /// </summary>
    public ArrayList security_a = new ArrayList();

    /// <summary>
    /// DIR_S joins every path built in this class; OS_S is appended to the I5MENU program name in
    /// server_halt_exe.
    /// </summary>
    public readonly string DIR_S = @"\";
    public readonly string OS_S = "W";
    public readonly string RM_S = "DEL";
    /// <summary>
    /// At 0 (batch mode) cgi_end writes nothing; at 1 cgi_end first closes the page head before the
    /// body.
    /// </summary>
    public int sw_cgi = 0;
    public string cgi_info_s = "";
    public string cgi_info_begin_s = "";
    public string cgi_info_job_s = "";
    public string cgi_info_end_s = "";
    public int sw_program = -1;
    public int sw_exe = 0;
    public string VERSION_S;
    /// <summary>
    /// prog is the read cursor into prog_s; prog_left, prog_word and prog_skip each advance it past
    /// what they consume.
    /// </summary>
    public int prog = 0;
    public string prog_s, prog_save_s;
    public int sw_setup = 0;
    public int sw_click = 0;
    public int sw_mouse = -1;
    public int sw_security = 0;
    public int sw_job_use = 0;
    public int sw_return_sql = 0;
    public int scroll_x_now = 0;
    public int x_now = 0;
    public int scroll_y_now = 0;
    public int y_now = 0;
    public int timer = 0;
    public int sw_beep = 0;
    public int sw_beep_udp = 0;
    public int sql_limit = 0;
    public int sw_refresh = 0;
    public int sql_count_123 = 0;
    public int split_count = 0;
    public int timeout_connect = 30;
    public int timeout_sql = 600;
    public string path_s = "";
    public string setup_s = "";
    /// <summary>
    /// Ten characters that job_program cuts 4+2+2+2 into the ZZZZ_MENU0..3 keys, e.g. ZZZZ010540
    /// gives ZZZZ, 01, 05 and 40.
    /// </summary>
    public string job_s = "ZZZZ000000";
    public string hh_s = "";
    public string mm_s = "";
    /// <summary>
    /// menu_check treats only ZZZZ as unrestricted; job_program overwrites this value from the menu
    /// row.
    /// </summary>
    public string menu_permission_s = "ZZZZ";
    public string lang_s = "JA";
    public string lang_system_s = "";
    public string real_test_s = "REAL";
    /// <summary>
    /// REAL or TEST: with REAL, job_program requires ZZZZ_TEST=' ' and error_log writes to the
    /// error table, and with TEST, use_job skips counting.
    /// </summary>
    public string test_s = "REAL";
    public string server_name_s = "";
    public string system_s = "";
    public string system_name_s = "";
    public string db_s = "";
    public string err_s = "", err2_s = "", err3_s = "";
    public string computer_s;
    public string scroll_s = "";
    /// <summary>
    /// trace() writes its first trace with mode OT and every later one with ADD; sw_trace_s 1
    /// traces every call, 0 only calls made with i_sw 1, and any other value none.
    /// </summary>
    public string trace_s = "_TRACE.TXT";
    public string trace_add_s = "OT";
    public string sw_trace_s = "";
    public string exe_name_s = "";
    public string exe_option_s = "";
    /// <summary>
    /// Goes first on child command lines: option() prefixes it to exe_option_s, and server_halt_exe
    /// passes it directly.
    /// </summary>
    public string exe_param_s = "30/600";
    public string exe_path_s = "";
    public string password_s = "";
    public string job_name_s = "";
    public string jobg_begin_time_s = "";
    public string jobg_job_s = "";
    public string jobg_begin_job_s = "";
    public string jobg_begin_menu_s = "";
    public string begin_time_s = "";
    public string end_time_s = "";
    public string title_s = "";
    public string os_drive_s;
    public string os_ver_s;
    /// <summary>
    /// These defaults let menu_check pass until job_program replaces them from the menu table.
    /// </summary>
    public string menu_kind_s = "INPUT";
    public string password_check_s = "ng";
    public string password64_check_s = "NG";
    public string db_soft_s = "";
    public string password_test_s = "";
    public string password_real_s = "";
    public string menu_security_s = "A";
    public string password_link_s = "";
    public string instance_s = "";
    public string registry_key_s = "";
    public string x_s = "";
    public string set_s = "";
    public string db_error_s = "";
    public string registry_s = "";
    public string permission_s = "ZZZZ";
    public string person_s = " ";
    public string person_name_s = "";
    public string sql_s = "";
    public string sql_program_s = "";
    /// <summary>
    /// Date order for datetime_edit with i_sw 1: Y puts the year first, M the month first, and any
    /// other value the day first; date_sep_s goes between the parts.
    /// </summary>
    public string date_ymd_s = "Y";
    public string date_sep_s = "-";
    /// <summary>
    /// Each check2_* string lays out code,label pairs in one comma list; a leading empty code is
    /// the first, default entry.
    /// </summary>
    public readonly string check2_type1_decimal_s = "+,{Numeric}.[0-9],-,{Numeric}-.[0-9]";
    public readonly string check2_type2_decimal_s = ",Normal,C,No Comma,Z,Display 0";
    public readonly string check2_type1_nchar_s = "/,All,*,All+IME,!,Full All,N,Name[0-9A-Z_(Japanese)],:,File Name(Japanese),J,Japanese Only";
    /// <summary>
    /// These are the codes of check2_type1_nchar_s; sql_nchar adds db_o.n_s for a field whose type1
    /// starts with one of them or whose type2 code is in type2_nchar_s.
    /// </summary>
    public readonly string type1_nchar_s = "/*!N:J";
    public readonly string check2_type1_char_s = ",Default(ASCII)[^`~{}]],9,[0-9],A,[0-9A-Z],B,BarCode39,C,[0-9A-Z] or -,D,Date(8),H,ASCII ALL,I,File Name,M,Name[0-9A-Z_],"
                             + "S,String(ASCII)[^`~{}]],T,DateTime(17),U,Upper(ASCII)[^ `~{}]],V,(ASCII)[^ ],Z,[A-Z]";
    public readonly string check2_type1_float_s = "F,Float";
    public readonly string check2_type1_int_s = "+,{Numeric}[0-9],-,{Numeric}-[0-9]";
    public readonly string check2_type1_datetime_s = "E,DateTime";
    public readonly string check2_type2_nchar_s = ",Normal,I,[^IO],L,[a-z],K,Kana,*,Display *,X,[^{}]";
    public readonly string type2_nchar_s = "K";
    public readonly string check2_type2_char_s = ",Normal,I,[^IO],L,[a-z],*,Display *,X,[^{}]";
    public string begin_program_s = "NOT";
    public string page_sw_s = "";
    public char prog_c = ' ';
    public int db_record_cnt = 0;
    public int db_reacord_cnt;
    public int db_column_cnt = 0;
    public int db_affected_cnt = 0;
    public int db_cancel = -1;
    /// <summary>
    /// Supplies the dialect pieces (n_s, date_value_s, sql_datetime_s, sql_null_s, sql_yyyymm_s,
    /// from_dual_s) that the SQL builders here splice in; set_db reconfigures it.
    /// </summary>
    public ic_db db_o = new ic_db();
    /// <summary>
    /// common_a is searched by exact name_s; common_counter assumes _COUNTER lands at index 0, so
    /// it has to run while the list is empty.
    /// </summary>
    public ArrayList common_a = new ArrayList();
    public ArrayList fix_a = new ArrayList();
    public ArrayList sw_a = new ArrayList();
    public ArrayList person_a = new ArrayList();
    /// <summary>
    /// Parallel lists filled by lang(): lang_name_a[i] is a key and lang_a[i] its text.
    /// </summary>
    public ArrayList lang_a = new ArrayList();
    public ArrayList lang_name_a = new ArrayList();
    /// <summary>
    /// Rebuilt by read_program; for job runs program_name_a holds job_s, any redirect targets and
    /// the final copy jobs, in the order the UNION tags use.
    /// </summary>
    public ArrayList program_a = new ArrayList();
    public ArrayList program_name_a = new ArrayList();
    /// <summary>
    /// Scratch return code shared by log_file, error_log and server_halt_exe.
    /// </summary>
    int rc = 0;
    public ic_program_list program_list_o;
    public ic_program program_o;
    public ic_sql sql_o;
    /// <summary>
    /// M makes read_program load programs from the menu text file; any other value loads them from
    /// the database for job_s.
    /// </summary>
    public char program_c = 'M';
    public int sw_err = 0;
    public int sw_exit = 0;
    /// <summary>
    /// use_job(0) counts only when this is nonzero, and every counting call clears it.
    /// </summary>
    public int sw_use_job = 0;
    /// <summary>
    /// Two-digit slot claimed by window_begin and shown at the start of the title bar.
    /// </summary>
    public string window_s = "00";
    public string pass_date_s = "";
    public ic_sc sc_o;
    public ic_form form_o;
    public ic_socket socket_o = null;
    /// <summary>
    /// Character kinds returned by kind_code; form_length turns them into widths 0, 1, 2, 1 and 2.
    /// </summary>
    public readonly int UNION = 0;
    public readonly int HALF = 1;
    public readonly int FULL = 2;
    public readonly int KANA = 3;
    public readonly int SURROGATE = 4;
    public ic_paint mouse_paint_o = null;
    public int sw_err_msg = 0;
    public readonly int FOCUS_START = -2;
    public readonly int FOCUS_OFF = -1;
    public readonly int FOCUS_OFF_TO_ON = 0;
    public readonly int FOCUS_ON_TO_ON = 1;
    public readonly int FOCUS_MOUSE_MOVE = 2;
    public int sw_focus = -2;
    public int form_x_desktop;
    public int form_y_desktop;
    public int x_font;
    public int sw_on_listbox = 0;
    /// <summary>
    /// lang() may replace the font name and size from the FONT entry; a size that fails to parse
    /// keeps this value.
    /// </summary>
    public int font_org_i = 12;
    public int font_height;
    public int sw_keyboard = 0;
    public int sw_on_keyboard = 0;
    public int y_font;
    /// <summary>
    /// lang() sets each of these to the index of a required key in lang_name_a, and fails with
    /// err_s naming the first key it cannot find.
    /// </summary>
    public int txt_start_0;
    public int txt_start_1;
    public int txt_start_2;
    public int txt_start_3;
    public int txt_xx_1 = 0;
    public int txt_ok_0 = 0;
    public int txt_ok_1 = 0;
    public int txt_ok_2 = 0;
    public int txt_ok_3 = 0;
    public int txt_ng_1 = 0;
    public int txt_xx_none = 0;
    public int txt_ng_none = 0;
    public int txt_ng_same = 0;
    public int txt_ng_xxxx = 0;
    public int txt_ng_find = 0;
    public int txt_ng_data = 0;
    public int txt_person = 0;
    public int txt_person_cnt = 0;
    public int txt_password = 0;
    public int txt_password_cnt = 0;
    public int txt_run = 0;
    public int txt_not_found = 0;
    public string text_s = "";
    public string time_s = "";
    public string font_org_s = "MS Gothic";
    public string font_s = "MS Gothic";
    public Font font_o;
    /// <summary>
    /// Eleven brushes indexed by the color constants below; indices 9 and 10 have no named constant
    /// and are reached through brush() by position.
    /// </summary>
    public Brush[] brush_ox;
    public Graphics graphics_o;
    /// <summary>
    /// Appended to system_s in server_file_path and server_tmp_path.
    /// </summary>
    public readonly string FILE_EXTENTION_S = ".I";
    public string menu0_s = "ZZZZ";
    public string menu1_s = "00";
    public string menu2_s = "00";
    public string menu3_s = "00";
    public readonly int WHITE = 0;
    public readonly int LIGHTGRAY = 1;
    public readonly int BACKCOLOR = 2;
    public readonly int DARKGRAY = 3;
    public readonly int BLACK = 4;
    public readonly int YELOW = 5;
    public readonly int RED = 6;
    public readonly int GREEN = 7;
    public readonly int BLUE = 8;
    public int db_attr_cnt = 0;
    ic_write window_write_o;
    string window_file_s = "";
    /// <summary>
    /// Position i of this string selects brush_ox[i] in brush(); its length equals the number of
    /// brushes.
    /// </summary>
    readonly string color_s = "WLNDXYRGBEP";
    string log_file_s = "";
    string log_add_s = "OT";
    public ic_listbox listbox_o;
    StringFormat sf_o;
    /// <summary>
    /// Chains to the parameterless constructor first, so set(), the font and the brushes exist
    /// before sc_o and form_o are stored.
    /// </summary>
    public ic_z(ic_sc i_sc_o, ic_form i_form_o) : this() {
        sc_o = i_sc_o;
        form_o = i_form_o;
    }
    public ic_z() {
        set();
        window_write_o = new ic_write(this);
        form_x_desktop = X_MAX;
        form_y_desktop = Y_MAX;
        font_o = new Font(font_org_s, font_org_i);
        font_s = font_org_s;
        // Sized to color_s so every position brush() can return has a brush.
        brush_ox = new Brush[11];
        brush_ox[WHITE] = new SolidBrush(Color.FromArgb(255, 255, 255));
        brush_ox[LIGHTGRAY] = new SolidBrush(Color.FromArgb(224, 224, 224));
        brush_ox[BACKCOLOR] = new SolidBrush(Color.FromKnownColor(KnownColor.Control));
        brush_ox[DARKGRAY] = new SolidBrush(Color.FromArgb(128, 128, 128));
        brush_ox[BLACK] = new SolidBrush(Color.FromArgb(0, 0, 0));
        brush_ox[YELOW] = new SolidBrush(Color.FromArgb(255, 255, 128));
        brush_ox[RED] = new SolidBrush(Color.FromArgb(255, 128, 192));
        brush_ox[GREEN] = new SolidBrush(Color.FromArgb(128, 255, 128));
        brush_ox[BLUE] = new SolidBrush(Color.FromArgb(128, 192, 255));
        brush_ox[9] = new SolidBrush(Color.FromArgb(255, 191, 127));
        brush_ox[10] = new SolidBrush(Color.FromArgb(192, 128, 255));
        // The person entry is added before the password entry, and the order matters because
        // lang() sets columns through security_a[0] and security_a[1].
        security_a.Add(new ic_data("ZZZZ_PERSON", "", "S", 2, 0, 8, 8, 1, this));
        security_a.Add(new ic_data("ZZZZ_PASSWORD", "", "S", 2, 0, 16, 16, 1, this));
    }
    void set() {
        VERSION_S = ""+ic_version.version1+"."+ic_version.version2;
        IV_S = "I" + ic_version.version1;
        server_name_s = System.Environment.MachineName.ToUpper();
        // Hyphens become underscores, e.g. PC-01 becomes PC_01; this is the computer name written
        // into Z_LAST_COMPUTER and the use and error tables.
        computer_s = server_name_s.Replace('-', '_');
        // The drive of the I tree: SystemDrive (Windows sets it; a run may point it at a folder), else the system directory's drive.
        os_drive_s = System.Environment.GetEnvironmentVariable("SystemDrive") ?? (1 < System.Environment.SystemDirectory.Length ? System.Environment.SystemDirectory.Substring(0, 2) : "");
        os_ver_s = System.Environment.OSVersion.ToString();
        // Path of the running program; process_i starts this same program as a child.
        exe_name_s = System.Environment.GetCommandLineArgs()[0];
        exe_path_s = System.Environment.CurrentDirectory;
        // sql_o and socket_o are created here, so every helper that uses them relies on the
        // constructor having run.
        sql_o = new ic_sql(this);
        socket_o = new ic_socket();
        sf_o = new StringFormat();
    }
    /// <summary>
    /// Linear, case-sensitive search of color_s, e.g. R sits at position 6 and returns brush_ox[6],
    /// the RED brush; a character not in color_s falls back to the BACKCOLOR brush.
    /// </summary>
    public Brush brush(char i_color_c) {
        for (int i = 0; color_s.Length > i; i++) if (i_color_c == color_s[i]) return brush_ox[i];
        return brush_ox[BACKCOLOR];
    }
    /// <summary>
    /// Strips the run of leading #, @, * and &amp; marks, counting each kind into the ref counters,
    /// which are zeroed first; counting stops at the first other character and one trailing dot is
    /// removed. E.g. #@*NAME. gives one of each of the first three marks and returns NAME; input
    /// made only of marks returns an empty string.
    /// </summary>
    public string alias(ref int io_sharp, ref int io_at, ref int io_ast, ref int io_amp, string i_alias_s) {
        io_amp = io_at = io_ast = io_sharp = 0;
        int i;
        for (i = 0; i_alias_s.Length > i; i++) {
            if ('#' == i_alias_s[i]) io_sharp++;
            else if ('@' == i_alias_s[i]) io_at++;
            else if ('*' == i_alias_s[i]) io_ast++;
            else if ('&' == i_alias_s[i]) io_amp++;
            else break;
        }
        return i_alias_s.Substring(i, i_alias_s.Length - i-(i_alias_s.EndsWith(".") ? 1 : 0));
    }
    /// <summary>
    /// Joins the four filter texts with no separator, so each caller supplies its own spacing and
    /// operators; i_check63_s is dropped for LISTBOX21, LISTBOX22 and SECTION2. All blank gives an
    /// empty string, otherwise e.g. A=1 yields " AND(A=1)".
    /// </summary>
    public string check_and(string i_check_s, string i_check63_s, string i_check64_s, string i_check65_s, string i_check66_s) {
        string x_s = ((equal(i_check_s, "LISTBOX21", "LISTBOX22", "SECTION2") ? "" : i_check63_s)
          + i_check64_s + i_check65_s + i_check66_s).Trim();
        return "" == x_s ? "" : " AND(" + x_s + ")";
    }
    public void beep() {
        System.Media.SystemSounds.Beep.Play();
    }
    /// <summary>
    /// Relative paths resolve against the current directory; any failure returns 5 with the path
    /// named in err_s.
    /// </summary>
    public int change_dir(string i_s) {
        try {
            Directory.SetCurrentDirectory(Path.GetFullPath(i_s));
        } catch {
            err_s = "CHANGE_DIR{" + i_s + "}";
            return 5;
        }
        return 0;
    }
//ic_z.code39
    public string code39(string i_s) {
        // Mod 43 Code 39 check character: each character's index in code_s is summed and the sum
        // reduced mod 43. E.g. AB gives 10 + 11 = 21, returning L; lower case is upper-cased
        // first, an empty string returns 0, and any character outside code_s returns an empty
        // string.
        string code_s = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";
        int code_i;
        int sum_i = 0;
        foreach (char c in i_s) {
            if (-1 != (code_i = code_s.IndexOf(Char.ToUpper(c, System.Globalization.CultureInfo.CurrentCulture)))) sum_i += code_i;
            else return "";
        }  //(c)
        if (43 <= sum_i) sum_i %= 43;
        return code_s[sum_i].ToString();
    }
    /// <summary>
    /// Inserts thousands commas into the integer part, keeping a leading minus and everything from
    /// the last dot on. z_i first holds the integer digit count, less one for the sign; its
    /// remainder by 3 (3 when zero) is how many digits precede the first comma, and it becomes -1
    /// at the last integer digit so no comma follows. E.g. -1234 gives -1,234 and 1234567.89 gives
    /// 1,234,567.89; three digits or fewer, or an empty string, come back unchanged.
    /// </summary>
    public string comma(string i_s) {
        string x_s = "";
        string y_s = "";
        int z_i = i_s.LastIndexOf('.');
        if (-1 == z_i) z_i = i_s.Length;
        if (1 < i_s.Length && '-' == i_s[0]) z_i--;
        if (0 < (z_i - 1) / 3) {
            z_i = (z_i) % 3;
            if (0 == z_i) z_i = 3;
            y_s = i_s;
            x_s = "";
            for (int i = 0; y_s.Length > i; i++) {
                x_s += y_s[i];
                if (i + 1 == y_s.Length || '.' == y_s[i + 1]) z_i = -1;
                if (-1 != z_i) if ('-' != y_s[i]) z_i--;
                if (0 == z_i) {
                    x_s += ",";
                    z_i = 3;
                }
            } //(i)
        } else x_s = i_s;
        return x_s;
    }
    /// <summary>
    /// Runs the text through cmd /c and waits for it to finish, with the same dot-dot check and
    /// error code 5 as process.
    /// </summary>
    public int command(string i_s) {
        return process("cmd", "/c " + i_s, true);
    }
//ic_z.common_counter
    public void common_counter() {
        // Adds _COUNTER and then sets lengths and type on common_a[0], which is the new entry only
        // when the list was empty.
        common_a.Add(new ic_data("_COUNTER", this));
        ((ic_data)common_a[0]).length0 = 3;
        ((ic_data)common_a[0]).length1 = 3;
        ((ic_data)common_a[0]).type1_s = "+";
    }
//ic_z.common_set
    public ic_data common_set(string i_1_s, string i_2_s) {
        // The first entry whose name_s equals i_1_s exactly gets the new data and is returned;
        // otherwise a new entry is appended and returned, so this method never adds a duplicate
        // name.
        int x_i = 0;
        while (common_a.Count > x_i) {
            if (i_1_s == ((ic_data)common_a[x_i]).name_s) {
                ((ic_data)common_a[x_i]).data_s = i_2_s;
                return (ic_data)common_a[x_i];
            }
            x_i++;
        }
        common_a.Add(new ic_data(i_1_s, i_2_s, "", this));
        return (ic_data)common_a[common_a.Count - 1];
    }
    /// <summary>
    /// Returns false with err_s set when the current menu rules forbid the action. When
    /// menu_permission_s is not ZZZZ, i_sw 1 is refused outright and any other i_sw needs
    /// menu_security_s A; i_sw 0 also needs menu_kind_s INPUT, and menu_security_s X refuses every
    /// case, even with permission ZZZZ.
    /// </summary>
    public bool menu_check(string i_s, int i_sw) {
        if ("ZZZZ" != menu_permission_s) {
            if (1 == i_sw) {
                err_s = "(" + i_s + ") _MENU_PERMISSION != 'ZZZZ'";
                return false;
            } else if ("A" != menu_security_s) {
                err_s = "(" + i_s + ")_MENU_SECURYTY != 'A'";
                return false;
            }
        }
        if (0 == i_sw) if ("INPUT" != menu_kind_s) {
                err_s = "(" + i_s + ") _MENU_KIND != 'INPUT'";
                return false;
            }
        if ("X" == menu_security_s) {
            err_s = "(" + i_s + ") _MENU_SECURITY = 'X'";
            return false;
        }
        return true;
    }
    //ic_z.name_value
    public bool name_value(ref string o_name_s, ref string o_value_s, string i_s) {
        // Splits at the first equals sign: the name is trimmed and upper-cased, the value only
        // trimmed. E.g. " a = B=c " gives A and B=c and returns true; with no equals sign the
        // whole text is the name, the value is empty and it returns false.
        int x_i;
        if (-1 == (x_i = i_s.IndexOf('='))) {
            o_name_s = i_s.Trim().ToUpper();  //name=
            o_value_s = "";
            return false;
        } else {
            o_name_s = i_s.Substring(0, x_i).Trim().ToUpper();
            o_value_s = i_s.Substring(x_i + 1).Trim();
            return true;
        }
    }
    //ic_z.compare
    public int compare(ref string o_s, string i_1_s, char i_type_c, int i_sw_great, int i_sw_equal, int i_sw_less, string i_2_s) {
        // Compares as decimal for types + and -, as double for F, and otherwise as ordinal strings
        // with trailing blanks removed; o_s receives =, < or >, or stays ? when a number fails to
        // parse. Returns 0 when the flag for the relation found is 1, returns 1 when it is not,
        // and returns 9 on a parse failure. E.g. 5 against 10 is < as a number but > as text,
        // because 5 sorts after 1.
        decimal x_o = 0;
        decimal y_o = 0;
        double x_d = 0;
        double y_d = 0;
        o_s = "?";
        // Both numeric types parse with '-', so negative values are accepted, and an empty string
        // counts as 0.
        if (equal(i_type_c, '+', '-')) {
            if (0 != to_decimal(ref x_o, i_1_s, '-', 1)) return 9;
            else if (0 != to_decimal(ref y_o, i_2_s, '-', 1)) return 9;
            else if (x_o == y_o) {
                o_s = "=";
                if (1 == i_sw_equal) return 0;
                else return 1;
            } else if (x_o < y_o) {
                o_s = "<";
                if (1 == i_sw_less) return 0;
                else return 1;
            } else {
                o_s = ">";
                if (1 == i_sw_great) return 0;
                else return 1;
            }
        } else if ('F' == i_type_c) {
            if (0 != to_double(ref x_d, i_1_s, 1)) return 9;
            else if (0 != to_double(ref y_d, i_2_s, 1)) return 9;
            else if (x_d == y_d) {
                o_s = "=";
                if (1 == i_sw_equal) return 0;
                else return 1;
            } else if (x_d < y_d) {
                o_s = "<";
                if (1 == i_sw_less) return 0;
                else return 1;
            } else {
                o_s = ">";
                if (1 == i_sw_great) return 0;
                else return 1;
            }
        } else {
            i_1_s = i_1_s.TrimEnd();
            i_2_s = i_2_s.TrimEnd();
            if (i_1_s == i_2_s) {
                o_s = "=";
                if (1 == i_sw_equal) return 0;
                else return 1;
            } else if (String.CompareOrdinal(i_1_s, i_2_s) < 0) {
                o_s = "<";
                if (1 == i_sw_less) return 0;
                else return 1;
            } else {
                o_s = ">";
                if (1 == i_sw_great) return 0;
                else return 1;
            }
        }
    } //ic_z.compare
    //ic_z.csv_in
    public void csv_in(ArrayList i_a, string i_s, string i_kind_s) {
        // Fills i_a, which is cleared first: a kind ending in CSV splits on commas outside double
        // quotes, and any other kind splits on tabs with no unquoting.
        int x_i;
        int y_i;
        int quote_i = 0;
        i_a.Clear();
        i_kind_s = i_kind_s.ToUpper();
        if (i_kind_s.EndsWith("CSV")) {
            y_i = x_i = 0;
            for (; ; ) {
                // A field ends at a comma outside quotes or at the end of the text; quote_i
                // toggles on every double quote, so a doubled quote inside a quoted field toggles
                // twice and the field stays quoted.
                if (i_s.Length <= x_i || ',' == i_s[x_i] && 0 == quote_i) {
                    string x_s = i_s.Substring(y_i, x_i - y_i).Trim();
                    // Only a field that both starts and ends with a double quote loses its outer
                    // quotes, and then every doubled quote becomes one; e.g. a,"b,c", splits into
                    // a, b,c and an empty field.
                    if (1 < x_s.Length && '"' == x_s[0] && '"' == x_s[x_s.Length - 1]) x_s = x_s.Substring(1, x_s.Length - 2);
                    x_s = x_s.Replace("\"\"", "\"");
                    i_a.Add(x_s);
                    if (i_s.Length <= x_i) {
                        break;
                    }
                    // A comma as the last character still yields a trailing empty field, and an
                    // empty line yields a single empty field.
                    if (i_s.Length <= (y_i = x_i + 1)) {
                        i_a.Add("");
                        break;
                    }
                } else if ('"' == i_s[x_i]) if (0 == quote_i) quote_i = 1;
                    else quote_i = 0;
                x_i++;
            }
        } else {
            string[] ax = i_s.Split('\t');
            foreach (string x in ax) i_a.Add(x);
        }
    }
//ic_z.csv_out
    public string csv_out(ref string o_s, string i_s, string i_kind_s) {
        // Returns one field ready to write and puts the separator for between fields in o_s. CR
        // and LF become ?, so a field never spans lines; in CSV mode a field holding a comma or
        // quote is wrapped in quotes with inner quotes doubled, e.g. say "hi", x becomes "say
        // ""hi"", x".
        i_kind_s = i_kind_s.ToUpper();
        i_s = i_s.Replace('\r', '?').Replace('\n', '?');
        if (i_kind_s.EndsWith("CSV")) {
            o_s = ",";
            if (-1 != i_s.IndexOfAny(",\"".ToCharArray())) return "\"" + i_s.Replace("\"", "\"\"") + "\"";
        } else {
            o_s = "\t";
        }
        return i_s;
    }
    /// <summary>
    /// Forces an eight-digit yyyymmdd value into a valid date position by position: a non-digit or
    /// missing position stays 0, the month is clamped to 01..12 and the day to a range that suits
    /// the month. A day tens digit above 2 becomes 29 in February or 3 elsewhere, a day above 30
    /// becomes 30 in months 04, 06, 09 and 11 and 31 otherwise, and February 29 drops to 28 outside
    /// leap years. An empty input gives zeros with month and day 01.
    /// </summary>
    public string date(string i_s) {
        char[] x_cx = { '0', '0', '0', '0', '0', '0', '0', '0' };
        int i;
        for (i = 0; 8 > i && i_s.Length > i; i++) {
            if ('0' > i_s[i] || '9' < i_s[i]) continue;
            else x_cx[i] = i_s[i];
        }
        // A month tens digit above 1 becomes 1; with tens 1 the units digit is capped at 2, and
        // with tens 0 a units 0 becomes 1, so 00 becomes 01 and 19 becomes 12.
        if ('1' < x_cx[4]) x_cx[4] = '1';
        if ('1' == x_cx[4]) {
            if ('2' < x_cx[5]) x_cx[5] = '2';
        } else if ('0' == x_cx[5]) x_cx[5] = '1';
        if ('2' < x_cx[6]) {
            if ('0' == x_cx[4] && '2' == x_cx[5]) {
                x_cx[6] = '2';
                x_cx[7] = '9';
            } else x_cx[6] = '3';
        }
        if ('0' == x_cx[6]) {
            if ('0' == x_cx[7]) x_cx[7] = '1';
        } else if ('3' == x_cx[6]) {
            if ('0' < x_cx[7]) {
                // Months 04, 06 and 09 can be matched on the units digit alone because a tens
                // digit of 1 has already capped the units at 2.
                if (equal(x_cx[5], '4', '6', '9') || '1' == x_cx[4] && '1' == x_cx[5]) x_cx[7] = '0';
                else x_cx[7] = '1';
            }
        }
        // Leap rule on the first four digits: divisible by 400 keeps 29, by 100 but not 400 gives
        // 28, by 4 keeps 29, and anything else gives 28.
        if ('0' == x_cx[4] && '2' == x_cx[5] && '2' == x_cx[6] && '9' == x_cx[7]) {
            i = Convert.ToInt32(new string(x_cx).Substring(0, 4));
            if (0 == i % 400) {
            } else if (0 == i % 100) {
                x_cx[7] = '8';
            } else if (0 == i % 4) {
            } else x_cx[7] = '8';
        }
        return new string(x_cx);
    }
//ic_z.datetime
    public string datetime(DateTime i_o, int i_i) {
        // i_i 0 gives the compact form yyyyMMddHHmmssfff and any other value yyyy-MM-dd
        // HH:mm:ss.fff; a value exactly at midnight with zero milliseconds returns only the date
        // part, 8 or 10 characters.
        string sep_s = "";
        string comma_s = "";
        string del_s = "";
        string msec_s = "";
        if (0 != i_i) {
            sep_s = "-";
            comma_s = " ";
            del_s = ":";
            msec_s = ".";
        }
        return i_o.Year.ToString("d4") + sep_s
          + i_o.Month.ToString("d2") + sep_s
          + i_o.Day.ToString("d2")
          + ((0 == i_o.Hour && 0 == i_o.Minute && 0 == i_o.Second && 0 == i_o.Millisecond) ? "" :
            (comma_s + i_o.Hour.ToString("d2") + del_s
            + i_o.Minute.ToString("d2") + del_s
            + i_o.Second.ToString("d2") + msec_s
            + i_o.Millisecond.ToString("d3")))
                    ;
    }
    /// <summary>
    /// Formats a stored yyyyMMdd string, optionally followed by HHmm, ss and fff. i_sw 0 adds no
    /// separators, 1 uses date_sep_s and the date_ymd_s order, and 2 forces year first with a
    /// hyphen, as sql_data needs. E.g. 12345678 with Y and a hyphen gives 1234-56-78, and with D
    /// gives 78-56-1234; text under 8 characters is returned as it is.
    /// </summary>
    public string datetime_edit(string i_s, int i_sw) {
        string date_s = "";
        string sep_s = "";
        string comma_s = "";
        string del_s = "";
        string msec_s = "";
        if (0 != i_sw) {
            sep_s = 1 == i_sw ? date_sep_s : "-";
            comma_s = " ";
            del_s = ":";
            msec_s = ".";
        }
        if (8 > i_s.Length) return i_s;
        else {
            if ("Y" == date_ymd_s || 2 == i_sw) {
                date_s = ""+i_s[0]+i_s[1]+i_s[2]+i_s[3]+sep_s+i_s[4]+i_s[5]+sep_s+i_s[6]+i_s[7];
            } else if ("M" == date_ymd_s) {
                date_s = ""+i_s[4]+i_s[5]+sep_s+i_s[6]+i_s[7]+sep_s+i_s[0]+i_s[1]+i_s[2]+i_s[3];
            } else {
                date_s = ""+i_s[6]+i_s[7]+sep_s+i_s[4]+i_s[5]+sep_s+i_s[0]+i_s[1]+i_s[2]+i_s[3];
            }
            // Time parts are added only as far as the input reaches: 12 or more characters add
            // HH:mm, 14 or more add :ss, and 17 or more add .fff.
            if (11 < i_s.Length) date_s += comma_s + i_s[8] + i_s[9] + del_s + i_s[10] + i_s[11];
            if (13 < i_s.Length) date_s += del_s + i_s[12] + i_s[13];
            if (16 < i_s.Length) date_s += msec_s + i_s[14] + i_s[15] + i_s[16];
            return date_s;
        }
    }
    public int dot_dot_check(string i_s) {
        // Returns 5 with err_s set when the text holds ..\ or ../; process() runs this on both the
        // program and its arguments.
        if (-1 != i_s.IndexOf(@"..\") || -1 != i_s.IndexOf("../")) {
            err_s = "(..) found";
            return 5;
        } else return 0;
    }
    public string dot_string(string i_s) {
        // Text after the last dot, trimmed; without a dot the index becomes 0 and the whole string
        // comes back trimmed, e.g. "A.B.C " gives C.
        return i_s.Substring(i_s.LastIndexOf('.') + 1).Trim();
    }
//ic_z.draw_string_len
    public int draw_string_len(string i_s, int i_i) {
        // How many UTF-16 units form the one drawn character at i_i: 2 for a surrogate, otherwise
        // 1 plus any combining marks that follow, e.g. e followed by one combining accent gives 2.
        if (SURROGATE == kind_code(i_s[i_i])) return 2;
        int x_i = 1;
        while (i_i + x_i < i_s.Length && UNION == kind_code(i_s[i_i + x_i])) x_i++;
        return x_i;
    }
    /// <summary>
    /// Coordinates are truncated to int, and NoPrefix keeps an ampersand from being taken as a
    /// mnemonic marker and dropped.
    /// </summary>
    public void text_renderer(Graphics i_g, string i_s, Font i_f, Color i_color, float i_x, float i_y, float i_xx, float i_yy) {
        TextRenderer.DrawText(i_g, i_s, i_f,
          new Rectangle((int)i_x, (int)i_y, (int)i_xx, (int)i_yy), i_color, TextFormatFlags.NoPrefix)
        ;
    }
//ic_z.edit
    public int edit(ref string o_s, string i_s) {
        // Replaces each ?name? in i_s with the value program_o.set_data finds for that name,
        // returning 0 when every lookup succeeds and 1 with err_s holding the first problem.
        // apost_no tracks whether the scan is inside apostrophes, and values placed there go
        // through sql_string. E.g. A='?X?' with X holding O'K becomes A='O''K'.
        int input_flag = 0;
        int i_before = 0;
        int apost_no = 0;
        string name_s = "";
        string msg_s = "";
        string value_s = "";
        o_s = "";
        char type_c = ' ';
        int i = 0;
        while (i_s.Length > i) {
            // Every apostrophe toggles the state, so a doubled apostrophe inside a literal toggles
            // twice and leaves it unchanged.
            if ('\'' == i_s[i]) {
                if (0 == apost_no) apost_no = 1;
                else apost_no = 0;
            } else if ('?' == i_s[i]) {
                o_s += i_s.Substring(i_before, i - i_before);
                i_before = i;
                // With no closing question mark, the text from the lone one onward is copied
                // unchanged after the loop.
                if (-1 == (i = i_s.IndexOf('?', i_before + 1))) {
                    if ("" == msg_s) msg_s = "? not Even";
                    input_flag = 1;
                    break;
                }
                name_s = i_s.Substring(i_before + 1, i - i_before - 1);
                // An empty name or a failed lookup copies ?name? unchanged and the scan continues,
                // so later names are still replaced.
                if ("" == name_s || 0 != program_o.set_data(ref value_s, ref type_c, name_s)) {
                    if ("" == msg_s) if ("" == name_s) msg_s = "data name is space";
                        else msg_s = err_s;
                    input_flag = 1;
                    o_s += i_s.Substring(i_before, i - i_before + 1);
                } else {
                    // An empty numeric value becomes 0, and an empty value sitting directly
                    // between two apostrophes becomes one space, giving ' ' instead of ''.
                    if ("" == value_s && equal(type_c, '+', '-')) value_s = "0";
                    if ("" == value_s && 0 < o_s.Length && '\'' == o_s[o_s.Length - 1] && i + 1 < i_s.Length && '\'' == i_s[i + 1]) value_s = " ";
                    o_s += (1 == apost_no ? sql_string(value_s) : value_s);
                }
                i_before = i + 1;
                if (!(i_before < i_s.Length)) {
                    break;
                }
            }
            i++;
        }
        if (i_before < i_s.Length) o_s += i_s.Substring(i_before);
        if (1 == input_flag) err_s = msg_s;
        return input_flag;
    }
    //ic_z.equal_left
    public int equal_left(string i_1_s, string i_2_s) {
        int i = 0;
        return equal_left(ref i, i_1_s, i_2_s);
    }
    /// <summary>
    /// Skips characters at or below space from io_index, then tests case-insensitively whether
    /// i_2_s continues with i_1_s; on a match io_index moves past it and 0 is returned, otherwise
    /// io_index is unchanged and 1 is returned. It is a prefix test only, so SET also matches
    /// SET_TABLE; e.g. from 0 in "  set x", SET matches and the index becomes 5.
    /// </summary>
    public int equal_left(ref int io_index, string i_1_s, string i_2_s) {
        int i = io_index;
        for (; ; ) {
            if (!(i_2_s.Length > i)) return 1;
            if (' ' < i_2_s[i]) {
                break;
            }
            i++;
        }
        if (!i_2_s.Substring(i).ToUpper().StartsWith(i_1_s.ToUpper())) return 1;
        io_index = i + i_1_s.Length;
        return 0;
    }
//ic_z.init_fix
    public int init_fix() {
        // Loads fix_a through sql_o.select_etc with the @ argument, as init_sw does for sw_a with
        // %; both return 1 on any nonzero result.
        if (0 != sql_o.select_etc(fix_a, "@")) return 1;
        return 0;
    }
    //ic_z.set_data
    public int set_name_data(ArrayList i_a, string i_name_s, string i_data_s) {
        // Returns 1 when the named entry already holds i_data_s, and 0 when the data was changed
        // or a new entry appended, so callers can tell whether anything changed.
        ic_data wk_o = new ic_data();
        if (0 == get_name(ref wk_o, i_a, i_name_s)) {
            if (i_data_s == wk_o.data_s) return 1;
            else wk_o.data_s = i_data_s;
        } else i_a.Add(new ic_data(i_name_s, i_data_s, "", this));
        return 0;
    }
//ic_z.get_name
    public int get_name_add(ref ic_data o_data_o, ArrayList i_a, string i_name_s) {
        // The _add forms append an empty entry when the name is missing, so they always return 0
        // with a non-null entry.
        int i = 0;
        return get_name(ref i, ref o_data_o, i_a, i_name_s, 1);
    }
    public int get_name_add(ref int o_i, ref ic_data o_data_o, ArrayList i_a, string i_name_s) {
        return get_name(ref o_i, ref o_data_o, i_a, i_name_s, 1);
    }
    public int get_name(ref ic_data o_data_o, ArrayList i_a, string i_name_s) {
        int i = 0;
        return get_name(ref i, ref o_data_o, i_a, i_name_s, 0);
    }
    /// <summary>
    /// These ref forms start the search at o_i, so passing the previous hit plus one finds the next
    /// entry with the same name.
    /// </summary>
    public int get_name(ref int o_i, ref ic_data o_data_o, ArrayList i_a, string i_name_s) {
        return get_name(ref o_i, ref o_data_o, i_a, i_name_s, 0);
    }
    /// <summary>
    /// On a miss the add mode appends an entry and leaves o_i at its index, the old Count; the
    /// plain mode returns 1 with a null entry and o_i set to -1.
    /// </summary>
    private int get_name(ref int o_i, ref ic_data o_data_o, ArrayList i_a, string i_name_s, int i_sw) {
        for (; i_a.Count > o_i; o_i++) if (i_name_s == ((ic_data)i_a[o_i]).name_s) {
                o_data_o = (ic_data)i_a[o_i];
                return 0;
            }
        if (1 == i_sw) {
            i_a.Add(o_data_o = new ic_data(i_name_s, "", "", this));
            return 0;
        } else {
            o_data_o = null;
            o_i = -1;
            return 1;
        }
    }
    public int init_sw() {
        if (0 != sql_o.select_etc(sw_a, "%")) return 1;
        return 0;
    }
//ic_z.find_char
    public int find_char(char i_c, string i_s) {
        // Returns 0 when i_c occurs in i_s and 1 when it does not, the same zero-for-success
        // convention as the other helpers.
        if (-1 == i_s.IndexOf(i_c)) return 1;
        else return 0;
    }
//ic_z.find_string
    public int find_string(ref int o_i, string i_s, string i_find_s) {
        // Scans from o_i for i_find_s at parenthesis depth 0 and outside apostrophes, and returns
        // the index of the first non-blank character after the match, or -1. Differing characters
        // still match when both are at or below space, so a pattern blank matches a tab. E.g. in
        // "SELECT (A FROM B) FROM C" with " FROM ", the FROM in parentheses is skipped, the match
        // starts at 17, and 23, the C, is returned.
        int x_i;
        int kakko_i = 0;
        int apost_i = 0;
        while (i_s.Length > o_i) {
            if ('\'' == i_s[o_i]) if (0 == apost_i) apost_i = 1;
                else apost_i = 0;
            if (0 == apost_i) {
                if ('(' == i_s[o_i]) kakko_i++;
                if (')' == i_s[o_i]) kakko_i--;
                if (0 == kakko_i) {
                    for (x_i = 0; i_find_s.Length > x_i; x_i++)
                        if (x_i + o_i >= i_s.Length || i_find_s[x_i] != i_s[x_i + o_i] && (' ' < i_find_s[x_i] || ' ' < i_s[x_i + o_i])) break;
                    if (i_find_s.Length <= x_i) {
                        o_i += x_i;
                        for (; i_s.Length > o_i; o_i++) if (i_s[o_i] > ' ') break;
                        break;
                    }
                }
            }
            o_i++;
        }
        // A match that ends at the end of the text, with nothing after it, also returns -1; o_i is
        // left wherever the scan stopped.
        if (i_s.Length > o_i) return o_i;
        else return -1;
    }
    /// <summary>
    /// Display width of one character: combining mark 0, Latin-1 and half-width kana 1, surrogate
    /// and every other character 2.
    /// </summary>
    public int form_length(char i_c) {
        int x_int = kind_code(i_c);
        if (KANA > x_int) return x_int;
        if (KANA == x_int) return 1;
        return 2;
    }
    /// <summary>
    /// Also steps i_i over the second half of a surrogate pair, so the pair is counted once at
    /// width 2.
    /// </summary>
    public int form_length(ref int i_i, char i_c) {
        if (char.IsSurrogate(i_c)) i_i++;
        return form_length(i_c);
    }
    public int form_length(string i_s) {
        return form_length(i_s, i_s.Length);
    }
    /// <summary>
    /// Width of the first i_i UTF-16 units, e.g. one Latin letter plus one full-width character
    /// gives 3.
    /// </summary>
    public int form_length(string i_s, int i_i) {
        int i = 0;
        int x_int = 0;
        for (; i_i > i && i_s.Length > i; i++) {
            x_int += form_length(ref i, i_s[i]);
        } //(i)
        return x_int;
    }
//ic_z.form_position
    public int form_position(string i_s, int i_i) {
        // Returns the UTF-16 index at which the display width reaches or first passes i_i,
        // counting each character together with its trailing combining marks.
        int length = 0;
        return form_position_sub(ref length, i_s, i_i);
    }
    /// <summary>
    /// E.g. for A, B, a full-width W and C (widths 1, 1, 2, 1), i_i 3 stops after the W with
    /// o_length 4 and returns index 3.
    /// </summary>
    public int form_position_sub(ref int o_length, string i_s, int i_i) {
        int i;
        o_length = i = 0;
        while (i_s.Length > i && i_i > o_length) {
            int x_int = i;
            o_length += form_length(ref i, i_s[i]);
            if (i == x_int) {
                i++;
                while (i < i_s.Length && UNION == kind_code(i_s[i])) i++;
            } else i++;
        }
        return i;
    }
    /// <summary>
    /// Returns 1 when the width reached overshoots i_i while text remains, i.e. i_i falls inside a
    /// wide character; in the A B W C example, i_i 3 gives 1 and i_i 4 gives 0.
    /// </summary>
    public int form_position_code(string i_s, int i_i) {
        int length = 0;
        int i = form_position_sub(ref length, i_s, i_i);
        return (length == i_i || i_s.Length == i) ? 0 : 1;
    }
//ic_z.read_program
    public int read_program() {
        // Clears both program lists, then fills program_a either from the menu text file
        // (program_c M) or through job_program's UNION query; an empty result is an error.
        program_name_a.Clear();
        program_a.Clear();
        if ('M' == program_c) {
            inp_out_s = "OUT";
            if (0 != sc_o.program(sc_o.path_s + "BIN" + DIR_S + IV_S + "_MENU.TXT")) return 1;
        } else {
            if (0 != job_program()) return 1;
            if (0 != sql_o.sql_dbo_zzzz(program_a, sql_program_s)) return 1;
        }
        if (0 == program_a.Count) {
            err_s = "PROGRAM IS NULL";
            return 1;
        } else return 0;
    }
//ic_z.job_program
    public int job_program() {
        // Builds the UNION query that read_program runs for job_s. The first menu row gives
        // permission, security, kind and name; while its ZZZZ_COPY2 is ten Z characters,
        // ZZZZ_COPY1 names another menu row to read instead, and five such hops are allowed before
        // the sixth fails. The last row's ZZZZ_COPY1..5 are then added to program_name_a after
        // job_s and each hop.
        sql_program_s = "";
        string or_s = "";
        // job_s must be at least ten characters long, since Substring cuts 4, 2, 2 and 2
        // characters for the menu key parts.
        sql_s = "SELECT ZZZZ_COPY1,ZZZZ_COPY2,ZZZZ_COPY3,ZZZZ_COPY4,ZZZZ_COPY5,ZZZZ_PERMISSION,ZZZZ_SECURITY,ZZZZ_PROGRAM_KIND,ZZZZ_MENU FROM "
          + sql_o.m_real_dbo_zzzz()
          + "_I_MENU_TABLE WHERE ZZZZ_LANG='" + space(sql_string(lang_s))
          + "' AND ZZZZ_MENU0='" + sql_string(job_s.Substring(0, 4))
          + "' AND ZZZZ_MENU1='" + sql_string(job_s.Substring(4, 2))
          + "' AND ZZZZ_MENU2='" + sql_string(job_s.Substring(6, 2))
          + "' AND ZZZZ_MENU3='" + sql_string(job_s.Substring(8, 2)) + "'"
          + ("REAL" == test_s ? " AND ZZZZ_TEST=' '" : "")
          + " AND Z_CANCEL IS NULL";
        if (0 != sql_o.sql_dbo_zzzz(sql_s)) return 1;
        if (0 == db_record_cnt) {
            err_s = "MENU NOT FOUND(" + job_s + ")";
            return 1;
        }
        // sql_a is read by position in the SELECT list: 5 is ZZZZ_PERMISSION, 6 ZZZZ_SECURITY, 7
        // ZZZZ_PROGRAM_KIND and 8 ZZZZ_MENU; the permission also becomes program_o's default, so
        // program_o must already exist.
        program_o.job_permission_default_s = menu_permission_s = (string)sql_o.sql_a[5];
        menu_security_s = (string)sql_o.sql_a[6];
        menu_kind_s = (string)sql_o.sql_a[7];
        inp_out_s = ("INPUT" == menu_kind_s) ? "INP" : "OUT";
        job_name_s = (string)sql_o.sql_a[8];
        program_name_a.Add(job_s);
        // Each pass replaces sql_a with the redirected row, so the loop condition rereads
        // ZZZZ_COPY2 of the latest row.
        for (int i = 0; "ZZZZZZZZZZ" == (string)sql_o.sql_a[1]; i++) {
            string x_s = ((string)sql_o.sql_a[0]).Trim();
            program_name_a.Add(x_s);
            sql_s = "SELECT ZZZZ_COPY1,ZZZZ_COPY2,ZZZZ_COPY3,ZZZZ_COPY4,ZZZZ_COPY5,ZZZZ_PERMISSION,ZZZZ_SECURITY,ZZZZ_PROGRAM_KIND,ZZZZ_MENU FROM "
              + sql_o.m_real_dbo_zzzz()
              + "_I_MENU_TABLE WHERE ZZZZ_LANG='" + space(sql_string(lang_s))
              + "' AND ZZZZ_MENU0='" + sql_string(x_s.Substring(0, 4))
              + "' AND ZZZZ_MENU1='" + sql_string(x_s.Substring(4, 2))
              + "' AND ZZZZ_MENU2='" + sql_string(x_s.Substring(6, 2))
              + "' AND ZZZZ_MENU3='" + sql_string(x_s.Substring(8, 2)) + "'"
              + ("REAL" == test_s ? " AND ZZZZ_TEST=' '" : "")
              + " AND Z_CANCEL IS NULL";
            if (0 != sql_o.sql_dbo_zzzz(sql_s)) return 1;
            if (0 == db_record_cnt) {
                err_s = "MENU NOT FOUND(" + x_s + "(" + job_s + "))";
                return 1;
            }
            if (5 <= i) {
                err_s = "MENU 'ZZZZZZZZZZ' 5 OVER (" + x_s + "(" + job_s + "))";
                return 1;
            }
        }
        for (int i = 0; 5 > i; i++) program_name_a.Add(((string)sql_o.sql_a[i]).Trim());
        // Each SELECT is tagged with the name's list index, so ORDER BY 1,2 groups programs by
        // source job and then by ZZZZ_SEQ; empty names are left out.
        for (int i = 0; i < program_name_a.Count; i++) if ("" != (string)program_name_a[i]) {
                sql_program_s += or_s + "SELECT '" + i + "',ZZZZ_SEQ,ZZZZ_PROGRAM FROM "
                  + sql_o.m_real_dbo_zzzz() + "_I_PROGRAM_TABLE WHERE ZZZZ_JOB='" + sql_string((string)program_name_a[i]) + "' AND Z_CANCEL IS NULL";
                or_s = " UNION ";
            }
        sql_program_s += " ORDER BY 1,2";
        return 0;
    }
//ic_z.lang
    public int lang(string i_path_s) {
        // Loads BIN\I5LANG plus lang_s plus .TXT into the parallel key and text lists, splitting
        // each line at its first equals sign and ignoring lines without one. The read loop must
        // end with 1, and any other stop code fails. The lists are appended to, not cleared, so
        // after a repeat call IndexOf still finds the first-loaded text for a key.
        ic_read read_o = new ic_read(this);
        int x_i;
        int y_i;
        string path_s = i_path_s + "BIN" + DIR_S + "I5LANG" + lang_s + ".TXT";
        string x_s = "Tool lang file not found(";
        string y_s = "=) ";
        if (0 != read_o.open(path_s, "")) return 1;
        while (0 == (x_i = read_o.read())) if (-1 != (y_i = read_o.data_s.IndexOf('='))) {
                lang_name_a.Add(read_o.data_s.Substring(0, y_i));
                lang_a.Add(read_o.data_s.Substring(y_i + 1));
            }
        read_o.close();
        if (1 != x_i) return 1;
        // FONT holds a name and a size separated by a comma; a missing or unparsable size keeps
        // font_org_i, and the font is rebuilt either way.
        if (-1 != (y_i = lang_name_a.IndexOf("FONT", 0))) {
            string[] font_sx = ((string)lang_a[y_i]).Split(',');
            if (0 < font_sx.Length) font_org_s = font_sx[0];
            if (1 < font_sx.Length) {
                try {
                    font_org_i = Convert.ToInt32(font_sx[1]);
                } catch (Exception) {
                }

            }
            font_o = new Font(font_org_s, font_org_i);
            font_s = font_org_s;
        }
        if (-1 == (txt_start_0 = lang_name_a.IndexOf("START_0", 0))) {
            err_s = x_s + "SATRT_0" + y_s + path_s;
            return 1;
        }
        if (-1 == (txt_start_1 = lang_name_a.IndexOf("START_1", 0))) {
            err_s = x_s + "SATRT_1" + y_s + path_s;
            return 1;
        }
        if (-1 == (txt_start_2 = lang_name_a.IndexOf("START_2", 0))) {
            err_s = x_s + "SATRT_2" + y_s + path_s;
            return 1;
        }
        if (-1 == (txt_start_3 = lang_name_a.IndexOf("START_3", 0))) {
            err_s = x_s + "SATRT_3" + y_s + path_s;
            return 1;
        }
        if (-1 == (txt_xx_1 = lang_name_a.IndexOf("XX_1", 0))) {
            err_s = x_s + "XX_1" + y_s + path_s;
            return 1;
        }
        if (-1 == (txt_ok_0 = lang_name_a.IndexOf("OK_0", 0))) {
            err_s = x_s + "OK_0" + y_s + path_s;
            return 1;
        }
        if (-1 == (txt_ok_1 = lang_name_a.IndexOf("OK_1", 0))) {
            err_s = x_s + "OK_1" + y_s + path_s;
            return 1;
        }
        if (-1 == (txt_ok_2 = lang_name_a.IndexOf("OK_2", 0))) {
            err_s = x_s + "OK_2" + y_s + path_s;
            return 1;
        }
        if (-1 == (txt_ok_3 = lang_name_a.IndexOf("OK_3", 0))) {
            err_s = x_s + "OK_3" + y_s + path_s;
            return 1;
        }
        if (-1 == (txt_ng_1 = lang_name_a.IndexOf("NG_1", 0))) {
            err_s = x_s + "NG_1" + y_s + path_s;
            return 1;
        }
        if (-1 == (txt_xx_none = lang_name_a.IndexOf("XX_NONE", 0))) {
            err_s = x_s + "XX_NONE" + y_s + path_s;
            return 1;
        }
        if (-1 == (txt_ng_none = lang_name_a.IndexOf("NG_NONE", 0))) {
            err_s = x_s + "NG_NONE" + y_s + path_s;
            return 1;
        }
        if (-1 == (txt_ng_same = lang_name_a.IndexOf("NG_SAME", 0))) {
            err_s = x_s + "NG_SAME" + y_s + path_s;
            return 1;
        }
        if (-1 == (txt_ng_xxxx = lang_name_a.IndexOf("NG_XXXX", 0))) {
            err_s = x_s + "NG_XXXX" + y_s + path_s;
            return 1;
        }
        if (-1 == (txt_ng_find = lang_name_a.IndexOf("NG_FIND", 0))) {
            err_s = x_s + "NG_FIND" + y_s + path_s;
            return 1;
        }
        if (-1 == (txt_ng_data = lang_name_a.IndexOf("NG_DATA", 0))) {
            err_s = x_s + "NG_DATA" + y_s + path_s;
            return 1;
        }
        if (-1 == (txt_run = lang_name_a.IndexOf("RUN", 0))) {
            err_s = x_s + "RUN" + y_s + path_s;
            return 1;
        }
        if (-1 == (txt_person = lang_name_a.IndexOf("PERSON", 0))) {
            err_s = x_s + "PERSON" + y_s + path_s;
            return 1;
        }
        // The person field starts five columns past the person label's width and the password
        // field fifteen past both labels, e.g. label widths 6 and 8 put them at columns 11 and 29.
        txt_person_cnt = (0 <= txt_person) ? form_length((string)lang_a[txt_person]) : 0;
        ((ic_data)security_a[0]).column = txt_person_cnt + 5;
        if (-1 == (txt_password = lang_name_a.IndexOf("PASSWORD", 0))) {
            err_s = x_s + "PASSWORD" + y_s + path_s;
            return 1;
        }
        txt_password_cnt = (0 <= txt_password) ? form_length((string)lang_a[txt_password]) : 0;
        ((ic_data)security_a[1]).column = txt_person_cnt + txt_password_cnt + 15;
        if (-1 == (txt_not_found = lang_name_a.IndexOf("NOT_FOUND", 0))) {
            err_s = x_s + "NOT_FOUND" + y_s + path_s;
            return 1;
        }
        return 0;
    }
    /// <summary>
    /// Text for a key, or an empty string when the key is absent; for keys starting with MSG_ the
    /// first character of the text is dropped.
    /// </summary>
    public string lang_find(string i_s) {
        int i;
        if (-1 != (i = lang_name_a.IndexOf(i_s, 0))) if (i_s.StartsWith("MSG_")) return ((string)lang_a[i]).Substring(1);
            else return (string)lang_a[i];
        return "";
    }
//ic_z.hex
    public int hex(char i_c) {
        // Value 0 to 15 of a hex digit in either case, or -1 for anything else.
        if ('0' <= i_c && '9' >= i_c) return Convert.ToInt32(i_c.ToString());
        switch (char.ToUpper(i_c)) {
            case 'A': return 10;
            case 'B': return 11;
            case 'C': return 12;
            case 'D': return 13;
            case 'E': return 14;
            case 'F': return 15;
        }
        return -1;
    }
//ic_z.log_file
    public void log_file(int i_err, string i_msg_s, string i_file_s) {
        // Adds a timestamped line to a file in the MESSAGE folder of the share path. The first
        // call fixes the file name for the run, so later i_file_s values are ignored; later calls
        // append, but i_err 0 always uses mode OT. Lines for i_err 9 start with a question mark
        // and others with two spaces, and a failed open writes nothing.
        if ("" == log_file_s) log_file_s = i_file_s; else log_add_s = "ADD";
        if (0 == i_err) log_add_s = "OT";
        ic_write write_o = new ic_write(this);
        if (0 == (rc = write_o.open(server_share_path() + DIR_S + "MESSAGE" + DIR_S + log_file_s, log_add_s, "UTF-8"))) {
            write_o.write((9 != i_err ? "  " : "? ") + datetime(DateTime.Now, 1) + " " + i_msg_s);
            write_o.close();
        }
    }
//ic_z.error_log
    public int error_log(string i_msg_s) {
        // The trace copy, on one line, is written only when sw_trace_s is 1; only REAL runs insert
        // into the error table, and TEST runs return 0 without inserting.
        trace(0, i_msg_s.Replace('\r', ' ').Replace('\n', ' '));
        if ("REAL" != test_s) return 0;
        int length_i;
        int sum_i = 0;
        // Stops before the character that would push the display width past 49998, so the stored
        // text is cut at that width; surrogate pairs are stepped over whole.
        for (length_i = 0; length_i < i_msg_s.Length; sum_i += form_length(ref length_i, i_msg_s[length_i]), length_i++) {
            if (49998 < sum_i + form_length(i_msg_s[length_i])) break;
        }
        // The stored message keeps its CR and LF, because only the trace copy has them replaced.
        rc = sql_o.sql_dbo_zzzz("INSERT INTO " + sql_o.m_real_dbo_zzzz()
                  + "_I_ERROR_TABLE(" + z_insert_name() + ",ZZZZ_JOB,ZZZZ_COMPUTER,ZZZZ_ERROR) VALUES(" + z_insert_value()
                  + "," + sql_char(job_s)
                  + "," + sql_char(computer_s)
                  + "," + sql_char(i_msg_s.Substring(0, length_i))
                  + ")");
        return rc;
    }
    /// <summary>
    /// Mod 11 check digit: weights run 2 to 7 from the rightmost character and then repeat, digits
    /// keep their value, and other characters are reduced to a digit by masking their code. A
    /// remainder of 0 or 1 gives 0, otherwise 11 minus it; e.g. 123 weighs 1x4 + 2x3 + 3x2 = 16,
    /// remainder 5, check digit 6.
    /// </summary>
    public string digit11(string i_s) {
        char code_c;
        int weight_i;
        int sum_i;
        // The starting weight is chosen so that the last character lands on 2, e.g. length 6
        // starts at 7 and steps down to 2.
        weight_i = (i_s.Length - 1) % 6 + 2;
        sum_i = 0;
        for (int i = 0; i < i_s.Length; i++, weight_i--) {
            if (1 == weight_i) weight_i = 7;
            code_c = (char)(i_s[i] & 0xf | 0x30);
            if ('9' < code_c) code_c = (char)(code_c & 0x37);
            sum_i += weight_i * Convert.ToInt32(code_c.ToString());
        }
        sum_i %= 11;
        if (0 == sum_i || 1 == sum_i) return "0";
        return System.Convert.ToString(11 - sum_i);
    }
    /// <summary>
    /// Next value of the first character within 0-9, a-z or A-Z, wrapping 9 to 0, z to a and Z to
    /// A; other characters come back as they are and the rest of the string is ignored.
    /// </summary>
    public string next(string i_s) {
        if (0 == i_s.Length) return "";
        else if ('9' == i_s[0]) return "0";
        else if ('z' == i_s[0]) return "a";
        else if ('Z' == i_s[0]) return "A";
        else {
            if ('0' <= i_s[0] && '9' > i_s[0] ||
            'a' <= i_s[0] && 'z' > i_s[0] ||
            'A' <= i_s[0] && 'Z' > i_s[0]) return ((char)(i_s[0] + 1)).ToString();
            return i_s[0].ToString();
        }
    }
//ic_z.option
    public int option(string i_1_s, string i_2_s) {
        // Reads the first record of the option file i_1_s + i_2_s, which must hold exactly 11
        // tab-separated fields, into language, server, system, database, setup, instance and
        // password settings. It succeeds only when ic_password.pwd32check accepts field 10; a
        // wrong field count or a failed check sets err_s to the path followed by NG.
        string[] sx;
        ic_read read_o = new ic_read(this);
        // exe_option_s is set before reading, so it holds the new value even when the option file
        // fails.
        exe_option_s = exe_param_s + " " + i_2_s;
        // An open or read failure returns 1 without setting err_s here.
        if (0 != read_o.open(i_1_s + i_2_s, "")) return 1;
        if (0 != read_o.read()) {
            read_o.close();
            return 1;
        } else {
            read_o.close();
            sx = read_o.data_s.Split('\t');
            if (11 != sx.Length) {
            } else if (11 == sx.Length) {
                lang_system_s = sx[0];
                server_name_s = sx[1];
                system_s = sx[2];
                // set_db_soft also reconfigures db_o and calls sql_close with COMMIT.
                set_db_soft(sx[3]);
                setup_s = sx[4];
                instance_s = sx[5];
                system_name_s = sx[6];
                password_real_s = sx[7];
                password_test_s = sx[8];
                password_link_s = sx[9];
                if (0 == ic_password.pwd32check(sx[10], this)) return 0;
            }
        }
        err_s = i_1_s + i_2_s + " NG";
        return 1;
    }
//ic_z.jan
    public string jan(string i_s) {
        // Modulo 10 check digit with weights 3 and 1 alternating so that the rightmost character
        // gets 3; non-digits count as 0 and an empty string returns an empty string. E.g. 123
        // gives 3 + 2 + 9 = 14, and 10 - 4 = 6.
        int length_i = i_s.Length;
        if (1 > length_i) return "";
        int sum_i = 0;
        length_i %= 2;
        if (1 == length_i) length_i = 3;
        else length_i = 1;
        int wk_i;
        foreach (char c in i_s) {
            if ('0' > c || '9' < c) wk_i = 0;
            else wk_i = Convert.ToInt32(c.ToString());
            sum_i += wk_i * length_i;
            if (3 == length_i) length_i = 1; else length_i = 3;
        } //(c)
        sum_i %= 10;
        sum_i = 10 - sum_i;
        if (10 == sum_i) sum_i = 0;
        return System.Convert.ToString(sum_i);
    }
//ic_z.kind_code
    public int kind_code(char i_c) {
        // Any code up to 255 is HALF before the other tests run; above that, non-spacing marks are
        // UNION, U+FF61 to U+FF9F KANA, either surrogate half SURROGATE, and everything else FULL.
        if (255 >= i_c) return HALF;
        if (System.Globalization.UnicodeCategory.NonSpacingMark == Char.GetUnicodeCategory(i_c)) return UNION;
        else if (0xff61 <= i_c && 0xff9f >= i_c) return KANA;
        else if (Char.IsSurrogate(i_c)) return SURROGATE;
        return FULL;
    }
    //ic_z.process_i
    public int process_i(string i_1_s, string i_2_s, string i_test_s) {
        // Starts this same program with lang_s, exe_option_s, i_1_s and i_test_s, then, unless
        // security is off, the person, permission and person name escaped by arg_set,
        // ZZZZ_ARG_ADMIN, and a ZZZZ_ARG_PASS value from nested ic_password.pwd15 calls over
        // permission, setup, computer, system, person, pass_date_s, the current HHmmss and i_1_s;
        // i_2_s goes last. It does not wait for the child.
        string parameter_s = lang_s + " " + exe_option_s
          + " " + i_1_s + " " + i_test_s + " "
          + (SECURITY_OFF == sw_security ? "" :
           "\"ZZZZ_ARG_PERSON=" + arg_set(person_s)
           + "\" \"ZZZZ_ARG_PERMISSION=" + arg_set(permission_s)
           + "\" \"ZZZZ_ARG_PERSON_NAME=" + arg_set(person_name_s)
           + "\" ZZZZ_ARG_ADMIN=" + sw_security
           + "  \"ZZZZ_ARG_PASS=" + arg_set(ic_password.pwd15(
             permission_s + sw_security,
             setup_s,
             ic_password.pwd15(computer_s, system_s, person_s + pass_date_s + datetime(DateTime.Now, 0).Substring(8, 6)) + i_1_s
           )) + "\" "
         ) + i_2_s;
        return process(exe_name_s, parameter_s, false);
    }
    //ic_z.process
    public int process(string i_1_s, string i_2_s, bool i_b) {
        // Refuses either string holding ..\ or ../ with code 5, replaces CR and LF with spaces,
        // starts the program and waits only when i_b is true; a start failure returns 5 with err_s
        // naming the program.
        if (0 != dot_dot_check(i_1_s)) return 5;
        if (0 != dot_dot_check(i_2_s)) return 5;
        try {
            using (Process p = Process.Start(i_1_s.Replace('\r', ' ').Replace('\n', ' '), i_2_s.Replace('\r', ' ').Replace('\n', ' ')))
                if (i_b) p.WaitForExit();
        } catch (Exception e) {
            err_s = "exe(" + i_1_s + ")" + e.Message;
            return 5;
        }
        return 0;
    }
    //ic_z.prog_left
    public int prog_left(string i_s) {
        // These three read prog_s at prog: prog_left matches a keyword prefix, prog_word returns
        // the trimmed text up to the next delimiter in i_s, and prog_skip moves past that text
        // without returning it, with the delimiter found stored in prog_c.
        return equal_left(ref prog, i_s, prog_s);
    }
    //ic_z.prog_word
    public int prog_word(ref string o_s, string i_s) {
        return word(ref o_s, ref prog, ref prog_c, prog_s, i_s, 1);
    }
//ic_z.prog_skip
    public int prog_skip(string i_s) {
        string o_s = "";
        return word(ref o_s, ref prog, ref prog_c, prog_s, i_s, 0);
    }
//ic_z.server_path
    public string server_file_path() {
        return (os_drive_s + DIR_S + "I" + DIR_S + "FILE" + DIR_S + system_s + FILE_EXTENTION_S);
    }
    public string server_tmp_path() {
        return (os_drive_s + DIR_S + "I" + DIR_S + "TMP" + DIR_S + system_s + FILE_EXTENTION_S + DIR_S + test_s);
    }
    public string server_share_path() {
        return (os_drive_s + DIR_S + "I" + DIR_S + "FILE" + DIR_S + "SHARE");
    }
//ic_z.server_halt_exe
    public int server_halt_exe(string i_color_s, string i_file_s) {
        // Starts I5MENU followed by OS_S and .EXE from the I\BIN folder, with the halt text file,
        // the file and the color as arguments, and returns at once; a start failure gives 5 with
        // err_s set.
        string path_s = os_drive_s + DIR_S + "I" + DIR_S + "BIN" + DIR_S;
        rc = 0;
        try {
            string exe_s = path_s + "I5MENU" + OS_S + ".EXE";
            System.Diagnostics.Process.Start(exe_s,
              lang_system_s + " " + exe_param_s + " " + path_s + "I5_HALT.TXT" +
              " ZZZZ_ARG_FILE=" + i_file_s
              + " ZZZZ_ARG_COLOR=" + i_color_s
            );
        } catch (Exception e) {
            err_s = "(HALT=" + i_file_s + ")" + e.Message;
            rc = 5;
        }
        return rc;
    }
//ic_z.fix_form_length
    public string fix_form_length(string i_s, int i_i) {
        // Cuts i_s to display width i_i and then pads with spaces to exactly i_i; e.g. width 5
        // with AB and two full-width characters keeps AB plus one wide character, width 4, and
        // adds one space.
        string wk_s = set_form_length(i_s, i_i);
        return wk_s.PadRight(wk_s.Length + i_i - form_length(wk_s));
    }
//ic_z.set_form_length
    public string set_form_length(string i_s, int i_i) {
        // Longest prefix whose display width fits in i_i; a wide character or surrogate pair that
        // would cross the limit is left out whole, y_i keeping the index where it starts.
        int i, y_i, length_i;
        int wk_i = 0;
        if ("" != i_s) {
            for (i = 0; i < i_s.Length; i++) {
                y_i = i;
                length_i = form_length(ref i, i_s[i]);
                if (wk_i + length_i > i_i) return i_s.Substring(0, y_i);
                wk_i += length_i;
            }
        }
        return i_s;
    }
//ic_z.set_db_soft
    public void set_db_soft(string i_db_soft_s) {
        // db_s is the first letter of the database software name, or M when that name is empty.
        db_soft_s = i_db_soft_s;
        db_s = (db_soft_s.Length > 0) ? db_soft_s.Substring(0, 1) : "M";
        set_db();
    }
    public void set_db() {
        // Reconfigures db_o from db_s, system_s and db_soft_s, then passes COMMIT and 0 to
        // sql_close.
        db_o.set(db_s, system_s, db_soft_s);
        sql_o.sql_close(COMMIT, 0);
    }
//ic_z.set_password
    public void set_password(ref string i_s) {
        // Only for job ZZZZ010540 in REAL mode on the machine named by server_name_s does this
        // replace the *REAL*, *TEST* and *LINK* tokens in i_s with the ic_password.pwddb results
        // for the three password fields; otherwise i_s is untouched.
        if (
          "ZZZZ010540" == job_s
          && "REAL" == test_s && server_name_s == System.Environment.MachineName.ToUpper()
        ) {
            i_s = i_s.Replace("*REAL*", ic_password.pwddb(password_real_s, "_PASSWORD_REAL", this, "OUT"));
            i_s = i_s.Replace("*TEST*", ic_password.pwddb(password_test_s, "_PASSWORD_TEST", this, "OUT"));
            i_s = i_s.Replace("*LINK*", ic_password.pwddb(password_link_s, "_PASSWORD_LINK", this, "OUT"));
        }
    }
    /// <summary>
    /// Quoted SQL literal with apostrophes doubled and an empty string stored as one space, e.g.
    /// O'K gives 'O''K' and an empty string gives ' '.
    /// </summary>
    public string set_char(string i_s) {
        return "'" + space(sql_string(i_s)) + "'";
    }
//ic_z.sql_char
    public string sql_char(string i_s) {
        // Puts db_o.n_s in front of the literal that set_char builds.
        return db_o.n_s + set_char(i_s);
    }
    /// <summary>
    /// Doubles apostrophes, and for db_s P doubles backslashes as well.
    /// </summary>
    public string sql_string(string i_s) {
        return "P" == db_s ? i_s.Replace("'", "''").Replace(@"\", @"\\") : i_s.Replace("'", "''");
    }
//ic_z.sql_data
    public string sql_data(ic_data i_data_o, string i_s) {
        int index_i = 0;
        string apost_s = "'";
        string wk_s = i_data_o.data_s;
        if ("" == i_s && equal(i_data_o.type1_s, "+", "-", "F")) {
            apost_s = "";
            if ("" == i_data_o.data_s) wk_s = "0";
            for (index_i = 0; index_i < wk_s.Length; index_i++) if ('0' != wk_s[index_i] && '+' != wk_s[index_i]
                 && '-' != wk_s[index_i] && '.' != wk_s[index_i]) break;
            if (index_i == wk_s.Length) wk_s = "0";
        } else if ("E" == i_data_o.type1_s) {
            wk_s = datetime_edit(wk_s, 2);
            apost_s = "'";
        } else if ("" == i_s && "" == i_data_o.data_s) wk_s = " ";
        else wk_s = sql_string(wk_s);
        return (("'" == apost_s && "" != sql_nchar(i_data_o)) ? db_o.n_s : "")
          + apost_s + (equal(i_s, "I", "E") ? "%" : "") + wk_s + (equal(i_s, "L", "I") ? "%" : "") + apost_s;
    }
    /// <summary>
    /// Returns db_o.n_s when the field's type1 starts with a code in type1_nchar_s or its type2
    /// code is in type2_nchar_s, and an empty string otherwise.
    /// </summary>
    public string sql_nchar(ic_data i_data_o) {
        return (-1 != type1_nchar_s.IndexOf(i_data_o.type1_s[0])
            || -1 != type2_nchar_s.IndexOf(i_data_o.type2_c)) ? db_o.n_s : ""
        ;
    }
//ic_z.sql_permission
    public string sql_permission() {
        // Falls back to ZZZZ when reading program_o.job_permission_s throws, as it does while
        // program_o is null.
        try {
            return program_o.job_permission_s;
        } catch (Exception) {
            return "ZZZZ";
        }
    }
    /// <summary>
    /// Maps database type names, matched exactly and case-sensitively, to field type codes: DECIMAL
    /// and INT to -, FLOAT and DOUBLE to F, DATETIME, DATE and TIMESTAMP to E, and anything else to
    /// a space.
    /// </summary>
    public string type(string i_type_s) {
        string[] DECIMAL_sx = { "DECIMAL", "INT" };
        string[] FLOAT_sx = { "FLOAT", "DOUBLE" };
        string[] DATETIME_sx = { "DATETIME", "DATE", "TIMESTAMP" };
        if (-1 != Array.IndexOf(DECIMAL_sx, i_type_s)) return "-";
        if (-1 != Array.IndexOf(FLOAT_sx, i_type_s)) return "F";
        if (-1 != Array.IndexOf(DATETIME_sx, i_type_s)) return "E";
        return " ";
    }
//ic_z.word
    public int word(ref string o_s, ref int io_index, ref char o_char_c, string i_s, string i_char_s, int sw_set) {
        // Finds the next delimiter from i_char_s at or after io_index, skipping apostrophe-quoted
        // spans. On success o_s gets the trimmed text before it (when sw_set is 1), o_char_c gets
        // the delimiter, and io_index moves past it. E.g. A='x,y',B with a comma delimiter skips
        // the quoted comma and returns A='x,y' with io_index 8.
        char[] char_cx = (i_char_s + "'").ToCharArray();
        int beg_i = io_index;
        bool found_b = false;
        while (true) {
            if (i_s.Length <= io_index || -1 == (io_index = i_s.IndexOfAny(char_cx, io_index))) break;
            if ('\'' == i_s[io_index]) {
                io_index++;
                if (i_s.Length <= io_index || -1 == (io_index = i_s.IndexOf('\'', io_index))) break;
                io_index++;
            } else {
                found_b = true;
                break;
            }
        }
        // With no delimiter, or an unclosed apostrophe, io_index goes to the end, o_char_c becomes
        // the null character, o_s takes the untrimmed rest, err_s names the delimiters and 1 is
        // returned.
        if (!found_b) {
            io_index = i_s.Length;
            o_char_c = '\0';
            if (1 == sw_set) o_s = beg_i < i_s.Length ? i_s.Substring(beg_i) : "";
            err_s = "'" + i_char_s + "' not found";
            return 1;
        }
        if (1 == sw_set) o_s = i_s.Substring(beg_i, io_index - beg_i).Trim();
        o_char_c = i_s[io_index++];
        return 0;
    }
//ic_z.title_bar
    public void title_bar() {
            // Builds the caption from the slot, the program list count, job, system, server,
            // language, job name, title and version; program_list_o and form_o must be set first.
            text_s = window_s + " " + program_list_o.a.Count + "/" + job_s + "/" + system_s + "/" + server_name_s + "/" + lang_s + " "
              + ("" == job_name_s ? "" : "(" + job_name_s + ")") + ("" == title_s ? "" : "[" + title_s + "]");
        text_s += " I VER " + VERSION_S;
        form_o.Text = text_s;
    }
    public int to_decimal(ref decimal o_d, string i_s, char i_type_c, int i_sw) {
        // Empty text gives 0 and succeeds. A parse failure, or a negative value when i_type_c is
        // not '-', returns 1 with o_d set to 0, and i_sw 1 also puts the reason in err_s; parsing
        // follows the current culture's number format.
        o_d = 0;
        if ("" == i_s) return 0;
        try {
            o_d = Convert.ToDecimal(i_s);
        } catch (Exception) {
            if (1 == i_sw) err_s = "(" + i_s + ") Not Decimal";
            return 1;
        }
        if ('-' != i_type_c && o_d < 0) {
            if (1 == i_sw) err_s = "(" + i_s + ") Minus";
            o_d = 0;
            return 1;
        }
        return 0;
    }
    public int to_double(ref double o_e, string i_s, int i_sw) {
        o_e = 0;
        if ("" == i_s) return 0;
        try {
            o_e = Convert.ToDouble(i_s);
        } catch (Exception) {
            if (1 == i_sw) err_s = "(" + i_s + ") not FLOAT(double)";
            return 1;
        }
        return 0;
    }
    //ic_z.to_int
    public int to_int(ref int o_i, string i_s, char i_type_c) {
        // Empty text gives 0. Type '-' allows negatives, every other type rejects them, and type
        // '0' also rejects zero, so an empty value fails under '0'; every failure sets err_s and
        // o_i to 0.
        o_i = 0;
        if ("" != i_s) {
            try {
                o_i = Convert.ToInt32(i_s);
            } catch (Exception) {
                err_s = "(" + i_s + ") not int";
                return 1;
            }
        }
        if ('-' != i_type_c && 0 > o_i) {
            err_s = "(" + i_s + ") Minus";
            o_i = 0;
            return 1;
        } else if ('0' == i_type_c && 0 == o_i) {
            err_s = "(" + i_s + ") Zero";
            o_i = 0;
            return 1;
        }
        return 0;
    }
    //ic_z.to_string
    public string to_string(ArrayList i_a) {
        // Joins an ArrayList of boxed chars into one string with the end trimmed; an element that
        // is not a char makes the cast throw.
        string i_s = "";
        foreach (char c in i_a) i_s += c.ToString();
        return i_s.TrimEnd();
    }
    public int read(string i_file_s, string i_encoding_s, ref string o_data_s) {
        // Opens, performs one read and closes; returns the open code when opening failed and
        // otherwise the read code, with o_data_s holding what was read.
        int x_i;
        ic_read read_o = new ic_read(this);
        o_data_s = "";
        if (0 == (x_i = read_o.open(i_file_s, i_encoding_s))) {
            x_i = read_o.read();
            o_data_s = read_o.data_s;
            read_o.close();
        }
        return x_i;
    }
//ic_z.trace
    public void trace(int i_sw, string i_s) {
        if ("1" == sw_trace_s || "0" == sw_trace_s && 1 == i_sw) {
            write(trace_s, trace_add_s, "UTF-8", i_s);
            trace_add_s = "ADD";
        }
    }
//ic_z.use_job
//ic_z.update_time: run status of the scheduled job group (RUN, blank when done, ERROR with the message)
    public int update_time(string i_status_s, string i_msg_s) {
        // Upserts the row keyed by hour, minute, group job and REAL or TEST: an INSERT that fires
        // only when the key is missing, then an UPDATE of the same key. value_sx fills @p0 to @p10
        // in order; the end time is end_time_s for ERROR, the current time for a blank status, and
        // one space otherwise. err_s is restored so the caller's message survives, and the first
        // nonzero code is returned.
        string err_save_s = err_s;
        string table_s = sql_o.m_real_dbo_zzzz() + "_I_TIME_TABLE";
        string where_s = " WHERE ZZZZ_HH=@p0 AND ZZZZ_MM=@p1 AND ZZZZ_JOB=@p2 AND ZZZZ_REAL_TEST=@p3";
        string[] value_sx = {space(hh_s), space(mm_s), space(jobg_job_s.ToUpper()), test_s, space(person_s), space(computer_s), space(job_s),
                             space(i_status_s), jobg_begin_time_s, space("ERROR" == i_status_s ? end_time_s : "" == i_status_s ? datetime(DateTime.Now, 0) : ""),
                             space(i_msg_s.Replace('\r', ' ').Replace('\n', ' '))};
        // z_insert_name lists Z_ADD, Z_ADD_PERSON, Z_LAST_COMPUTER and Z_LAST_JOB, which take the
        // date value and @p4 to @p6, that is person, computer and job.
        int x_i = sql_o.sql_dbo_zzzz("INSERT INTO " + table_s + "(" + z_insert_name() + ",ZZZZ_HH,ZZZZ_MM,ZZZZ_JOB,ZZZZ_REAL_TEST)"
          + " SELECT " + db_o.date_value_s + ",@p4,@p5,@p6,@p0,@p1,@p2,@p3 WHERE NOT EXISTS(SELECT ZZZZ_JOB FROM " + table_s + where_s + ")", value_sx);
        if (0 == x_i) x_i = sql_o.sql_dbo_zzzz("UPDATE " + table_s + " SET ZZZZ_STATUS=@p7,ZZZZ_RUN_JOB=@p6,ZZZZ_BEGIN_TIME=@p8,ZZZZ_END_TIME=@p9,ZZZZ_MESSAGE=@p10,"
          + "Z_CHANGE=" + db_o.date_value_s + ",Z_CHANGE_PERSON=@p4,Z_LAST_COMPUTER=@p5,Z_LAST_JOB=@p6" + where_s, value_sx);
        err_s = err_save_s;
        return x_i;
    }
//ic_z.insert_time_log: START and STOP rows of each step (a START without STOP: the step failed)
    public int insert_time_log(string i_begin_s, string i_job_s, string i_kind_s, string i_name_s) {
        // Inserts one log row with @p0 to @p11 taken in argument order: person, computer and job
        // for the Z columns, then server, system, REAL or TEST, hhmm, group job, step job, kind,
        // the name into ZZZZ_MENU, and the begin time; err_s is restored afterward.
        string err_save_s = err_s;
        int x_i = sql_o.sql_dbo_zzzz("INSERT INTO " + sql_o.m_real_dbo_zzzz() + "_I_TIME_LOG_TABLE(" + z_insert_name()
          + ",ZZZZ_SERVER,ZZZZ_SYSTEM,ZZZZ_REAL_TEST,ZZZZ_HHMM,ZZZZ_GROUP_JOB,ZZZZ_JOB,ZZZZ_KIND,ZZZZ_MENU,ZZZZ_BEGIN_TIME) VALUES("
          + db_o.date_value_s + ",@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11)",
          space(person_s), space(computer_s), space(job_s), space(server_name_s), space(system_s), test_s, space(hh_s + mm_s),
          space(jobg_job_s.ToUpper()), space(i_job_s), i_kind_s, space(i_name_s), space(i_begin_s));
        err_s = err_save_s;
        return x_i;
    }
//ic_z.time_send: BEGIN, END and ERROR notices of the job group, to the server service
    public int time_send(string i_begin_s, string i_job_s, string i_kind_s, string i_text_s) {
        string err_save_s = err_s;
        // Sends NOTICE through socket_o with the begin text and message joined by a space and
        // trimmed, then restores err_s.
        int x_i = socket_o.client("NOTICE", lang_system_s, test_s, system_s, i_job_s, i_kind_s, (i_begin_s + " " + i_text_s).Trim(), server_name_s, path_s, this);
        err_s = err_save_s;
        return x_i;
    }
//ic_z.cgi_abort: the page shows the message when cgi_end closes it
    public void cgi_abort(string i_msg_s) {
        err_s = i_msg_s;
    }
//ic_z.cgi_end: closes the page that ic_cgi.begin opened (nothing in batch mode)
    public void cgi_end() {
        // In batch mode (sw_cgi 0) nothing is written; a non-empty err_s is HTML-encoded together
        // with err2_s, so markup in a message shows as text.
        if (0 == sw_cgi) return;
        if (1 == sw_cgi) Console.WriteLine("</head><body>");
        if ("" != err_s) Console.WriteLine("<p class=\"red\">" + System.Net.WebUtility.HtmlEncode(err_s + " " + err2_s) + "</p>");
        Console.WriteLine("</body></html>");
    }
    /// <summary>
    /// Counts one use per month, job, computer and person: inserts a zero row when none exists,
    /// then adds 1 and clears Z_CANCEL. With i_sw 0 it runs only when sw_use_job is set; it clears
    /// that flag, skips TEST runs, records an empty person as a question mark, and returns 5 if
    /// either statement fails.
    /// </summary>
    public int use_job(int i_sw) {
        string where_s;
        string sql_use_tbl_s = sql_o.m_real_dbo_zzzz() + "_I_USE_TABLE";
        if (i_sw == 0 && 0 == sw_use_job) return 0;
        sw_use_job = 0;
        if ("TEST" == test_s) return 0;
        where_s = " WHERE ZZZZ_YEAR_MONTH=" + db_o.sql_yyyymm_s
          + " AND ZZZZ_JOB='" + space(sql_string(job_s))
          + "' AND ZZZZ_COMPUTER='" + space(sql_string(computer_s))
          + "' AND ZZZZ_PERSON='" + ("" == person_s ? "?" : sql_string(person_s)) + "'";
        if (0 != sql_o.sql_dbo_zzzz("INSERT INTO  " + sql_use_tbl_s
          + "(Z_ADD,ZZZZ_YEAR_MONTH,ZZZZ_JOB,ZZZZ_COMPUTER,ZZZZ_PERSON,ZZZZ_USE)"
          + "SELECT " + db_o.date_value_s + "," + db_o.sql_yyyymm_s + ",'" + space(sql_string(job_s))
          + "','" + space(sql_string(computer_s)) + "','" + ("" == person_s ? "?" : sql_string(person_s)) + "',0 " + db_o.from_dual_s
          + " WHERE NOT EXISTS(SELECT ZZZZ_YEAR_MONTH FROM " + sql_use_tbl_s + where_s + ")")
        ) return 5;
        if (0 != sql_o.sql_dbo_zzzz("UPDATE " + sql_use_tbl_s + " SET ZZZZ_USE=ZZZZ_USE+1,Z_CANCEL=NULL" + where_s)) return 5;
        return 0;
    }
//ic_z.window_begin
    public int window_begin() {
        // Claims the first free slot from 00 to 99 by opening its $WINDOW file for writing and
        // keeping the writer open until window_end. A slot is tried only when reading its file
        // returns a code above 1; a file that reads to data (0) or to its end (1) counts as taken.
        // With no slot left, err_s and sw_err 9 are set.
        int i;
        string file_s;
        string x_s = "";
        for (i = 0; 100 > i; i++) {
            // This local window_s shadows the field, and the field is set only once a slot is
            // claimed.
            string window_s = i.ToString("d2");
            file_s = "$WINDOW" + window_s + "$.$$$";
            if (1 < read(file_s, "", ref x_s)) {
                if (0 == window_write_o.open(file_s, "", "")) {
                    this.window_s = window_s;
                    window_file_s = file_s;
                    return 0;
                }
            }
        }
        err_s = "window 99 orver";
        sw_err = 9;
        return 1;
    }
//ic_z.window_end
    public void window_end() {
        // Cancels socket reception, then closes and deletes the slot file if one was claimed; a
        // failed delete is ignored.
        socket_o.receive_cancel();
        if ("" != window_file_s) {
            window_write_o.close();
            try {
                File.Delete(window_write_o.file_s);
            } catch (Exception) {
            }
        }
    }
    public int write(string i_file_s, string i_append_s, string i_encoding_s, string i_data_s) {
        // Opens, writes once and closes; returns the open code when opening failed and otherwise
        // the write code.
        int x_i;
        ic_write write_o = new ic_write(this);
        if (0 == (x_i = write_o.open(i_file_s, i_append_s, i_encoding_s))) {
            x_i = write_o.write(i_data_s);
            write_o.close();
        }
        return x_i;
    }
    public string z_create() {
        // Column definitions for the audit columns in z_all_name order: Z_CANCEL and Z_CHANGE with
        // db_o.sql_null_s, Z_ADD defaulting to the date value and not null, each with an
        // eight-character person column defaulting to a space, then Z_LAST_COMPUTER CHAR(15) and
        // Z_LAST_JOB CHAR(10).
        return z_create("CANCEL") + "," + z_create("CHANGE") + "," + z_create("ADD")
          + ",Z_LAST_COMPUTER" + z_char("15") + ",Z_LAST_JOB" + z_char("10");
    }
    string z_char(string i_s) {
        return " CHAR(" + i_s + ") DEFAULT ' ' NOT NULL";
    }
//ic_z.z_insert_name
    public string z_insert_name() {
        // Names match the order z_insert_value supplies: date value, person, computer, job, each
        // escaped and with an empty value written as one space.
        return z_z("ADD", "") + "," + z_last("");
    }
    public string z_insert_value() {
        return db_o.date_value_s + ",'" + space(sql_string(person_s)) + "','" + space(sql_string(computer_s)) + "','" + space(sql_string(job_s)) + "'";
    }
    //ic_z.z_update
    public string z_update(string i_s, string i_o_s) {
        // Audit-column text for INSERT or UPDATE: ADD_CHANGE1 returns only the column names,
        // ADD_CHANGE2 only the matching values, and any other ADD_CHANGE name returns name=value
        // pairs. The values always clear Z_CANCEL; they keep Z_ADD and stamp Z_CHANGE when the
        // row's Z_CANCEL is null, and stamp Z_ADD and keep Z_CHANGE when it is set. i_o_s prefixes
        // the row's columns inside those CASE expressions.
        int sw_i = 0;
        string cast_s = "=";
        if ("ADD_CHANGE1" == i_s) {
            sw_i = 1;
            cast_s = "";
        } else if ("ADD_CHANGE2" == i_s) {
            sw_i = 2;
            cast_s = "";
        } else if (i_s.StartsWith("ADD_CHANGE")) sw_i = 3;
        // Any other name sets Z_ plus that name and its _PERSON column, and ADD also nulls
        // Z_CANCEL and Z_CHANGE; e.g. CHANGE gives Z_CHANGE as the date value and Z_CHANGE_PERSON
        // as the person, followed by Z_LAST_COMPUTER and Z_LAST_JOB.
        return (0 != sw_i ?
            ((2 == sw_i ? "" : "Z_CANCEL") + cast_s + (1 == sw_i ? "" : "CAST(NULL AS " + db_o.sql_datetime_s + ")")
            + "," + (2 == sw_i ? "" : "Z_ADD") + cast_s + (1 == sw_i ? "" : "CASE WHEN " + i_o_s + "Z_CANCEL IS NULL THEN " + i_o_s + "Z_ADD ELSE " + db_o.date_value_s + " END")
            + "," + (2 == sw_i ? "" : "Z_ADD_PERSON") + cast_s + (1 == sw_i ? "" : "CASE WHEN " + i_o_s + "Z_CANCEL IS NULL THEN " + i_o_s + "Z_ADD_PERSON ELSE '" + space(sql_string(person_s)) + "' END")
            + "," + (2 == sw_i ? "" : "Z_CHANGE") + cast_s + (1 == sw_i ? "" : "CASE WHEN " + i_o_s + "Z_CANCEL IS NULL THEN " + db_o.date_value_s + " ELSE " + i_o_s + "Z_CHANGE END")
            + "," + (2 == sw_i ? "" : "Z_CHANGE_PERSON") + cast_s + (1 == sw_i ? "" : "CASE WHEN " + i_o_s + "Z_CANCEL IS NULL THEN '" + space(sql_string(person_s)) + "' ELSE " + i_o_s + "Z_CHANGE_PERSON END")
            ) :
            (("ADD"==i_s?"Z_CANCEL=CAST(NULL AS " + db_o.sql_datetime_s  + "),Z_CHANGE=CAST(NULL AS " + db_o.sql_datetime_s + "),":"")
            + "Z_" + i_s + "=" + db_o.date_value_s + ",Z_" + i_s + "_PERSON='" + space(sql_string(person_s)) + "'")
          )
          + "," + (2 == sw_i ? "" : "Z_LAST_COMPUTER") + cast_s + (1 == sw_i ? "" : "'" + space(sql_string(computer_s)) + "'")
          + "," + (2 == sw_i ? "" : "Z_LAST_JOB") + cast_s + (1 == sw_i ? "" : "'" + space(sql_string(job_s)) + "'");
    }
//ic_z.z_last
    string z_last(string i_sep_s) {
        return i_sep_s + "Z_LAST_COMPUTER" + i_sep_s + "," + i_sep_s + "Z_LAST_JOB" + i_sep_s;
    }
//ic_z.z_z
    string z_z(string i_s, string i_sep_s) {
        return i_sep_s + "Z_" + i_s + i_sep_s + "," + i_sep_s + "Z_" + i_s + "_PERSON" + i_sep_s;
    }
//ic_z.z_all_name
    public string z_all_name(string i_sep_s) {
        // All eight audit column names, each wrapped in i_sep_s (a double quote gives
        // "Z_CANCEL","Z_CANCEL_PERSON" and so on), in the same order as z_create.
        return z_z("CANCEL", i_sep_s) + "," + z_z("CHANGE", i_sep_s) + "," + z_z("ADD", i_sep_s) + "," + z_last(i_sep_s);
    }
    string z_create(string i_s) {
        return "Z_" + i_s + " " + db_o.sql_datetime_s + " " + ("ADD" == i_s ? "DEFAULT " + db_o.date_value_s + " NOT NULL"  : db_o.sql_null_s ) + ",Z_" + i_s + "_PERSON" + z_char("8");
    }
    /// <summary>
    /// Turns an empty string into one space, so literals built with it are never ''; the audit CHAR
    /// columns also default to a space.
    /// </summary>
    string space(string i_s) {
        return ("" == i_s ? " " : i_s);
    }
//ic_z.space_cut
    public void space_cut(ref string i_s) {
        // Keeps only the text before the first space; with no space the string is left whole.
        int i = 0;
        if (-1 != (i = i_s.IndexOf(' '))) i_s = i_s.Substring(0, i);
    }
    /// <summary>
    /// Replaces #, double quote, %, !, backtick and backslash with # sequences so the text can sit
    /// inside a quoted argument; # is escaped first as #c, so later markers stay unambiguous. E.g.
    /// 50%" becomes 50#p#q.
    /// </summary>
    public string arg_set(string i_s) {
        return i_s.Replace("#", "#c").Replace("\"", "#q").Replace("%", "#p").Replace("!", "#e").Replace("`", "#a").Replace("\\", "#y");
    }
    /// <summary>
    /// Decodes #c last, so an escaped literal #q, carried as #cq, is not turned into a quote.
    /// </summary>
    public string arg_get(string i_s) {
        return i_s.Replace("#q", "\"").Replace("#p", "%").Replace("#e", "!").Replace("#a", "`").Replace("#y", @"\").Replace("#c", "#");
    }
    /// <summary>
    /// Subtracts one second from an HHmmss string, borrowing from minutes and hours and wrapping
    /// 000000 to 235959; e.g. 120000 gives 115959. Text that fails to parse comes back unchanged,
    /// and characters past the sixth are dropped when a change is made.
    /// </summary>
    public string before_one_sec(string i_s) {
        int hh_i;
        int mm_i;
        int ss_i;
        try {
            ss_i = Convert.ToInt32(i_s.Substring(4, 2));
            if (0 < ss_i) {
                ss_i--;
                i_s = i_s.Substring(0, 4) + ss_i.ToString("D2");
            } else {
                mm_i = Convert.ToInt32(i_s.Substring(2, 2));
                if (0 < mm_i) {
                    mm_i--;
                    i_s = i_s.Substring(0, 2) + mm_i.ToString("D2") + "59";
                } else {
                    hh_i = Convert.ToInt32(i_s.Substring(0, 2));
                    if (0 < hh_i) hh_i--; else hh_i = 23;
                    i_s = hh_i.ToString("D2") + "5959";
                }
            }
        } catch (Exception) {
        }
        return i_s;
    }
//ic_z.set_display
    public string set_display(char i_type2_c, string i_s) {
        // Mask mode *: after trimming, each half-width or kana character becomes *, each
        // full-width character or surrogate pair becomes one full-width asterisk, and combining
        // marks vanish; other modes return i_s unchanged.
        if ('*' == i_type2_c) {
            string wk_s = "";
            i_s = i_s.Trim();
            for (int i = 0; i < i_s.Length; i++) {
                int kind_int = kind_code(i_s[i]);
                if (equal(kind_int, HALF, KANA)) wk_s += "*";
                else if (equal(kind_int, FULL, SURROGATE)) wk_s += "＊";
                if (SURROGATE == kind_int) i++;
            }
            return wk_s;
        } else return i_s;
    }
//ic_z.unicode_length
    public int unicode_length(string i_s) {
        // Counts visible characters: a surrogate pair counts as one, and a character followed by
        // combining marks counts as one, e.g. e, a combining accent and x count 2.
        int length_i = 0;
        for (int i = 0; i < i_s.Length; i++, length_i++) {
            if (char.IsSurrogate(i_s[i])) i++;
            else while (true) if (i + 1 < i_s.Length && UNION == kind_code(i_s[i + 1])) i++;
                else break;
        }
        return length_i;
    }
//ic_z.set_unicode
    public string set_unicode(string i_s, int i_pos, int i_len, int i_sw) {
        // Substring by visible characters: i_pos is 1-based, i_len -1 takes the rest, and a start
        // past the end gives an empty string. With i_sw 0 the result is also held to i_len UTF-16
        // units by dropping the character that would exceed it; e.g. A followed by a surrogate
        // pair, with i_pos 1 and i_len 2, gives only A with i_sw 0 and both with i_sw 1.
        int length_i = 1;
        int i;
        for (i = 0; length_i < i_pos && i < i_s.Length; i++, length_i++) {
            if (char.IsSurrogate(i_s[i])) i++;
            while (true) if (i + 1 < i_s.Length && UNION == kind_code(i_s[i + 1])) i++;
                else break;
        }
        if (!(i < i_s.Length)) return "";
        if (-1 == i_len) return i_s.Substring(i);
        length_i = i;
        int wk_i = i;
        int y_i;
        y_i = 0;
        while (y_i < i_len && i < i_s.Length) {
            if (char.IsSurrogate(i_s[i])) {
                i++; i++;
            } else {
                i++;
                while (true) if (i < i_s.Length && UNION == kind_code(i_s[i])) i++;
                    else break;
            }
            if (0 == i_sw) if (i_len < (i - length_i)) {
                    i = wk_i; break;
                }
            y_i++;
            if (y_i == i_len) break;
            wk_i = i;
        }
        // Clamps the end when a lone high surrogate at the very end was stepped over as if it were
        // a pair.
        if (i > i_s.Length) i = i_s.Length;
        return i_s.Substring(length_i, (i - length_i));
    }
//ic_z.encoding
    public Encoding encoding(string i_s) {

        // An empty name gives Encoding.Default; an unknown name returns null with err_s set, so
        // callers must check for null.
        Encoding encoding_o;
        if ("" == i_s) encoding_o = Encoding.Default;
        else {
            try {
                encoding_o = Encoding.GetEncoding(i_s);
            } catch (ArgumentException) {
                err_s = "Encoding(" + i_s + ") Error";
                return null;
            }
        }
        return encoding_o;
    }
    /// <summary>
    /// Draws character by character on a fixed grid: each character advances by its display width
    /// times i_width, or, when i_width is 0, by a tenth of the width of ten X characters. A
    /// surrogate pair is drawn as one string, a combining mark right after a character is drawn at
    /// that character's x, and a drawing exception skips only that character.
    /// </summary>
    public void draw_string(Graphics i_g, float i_width, string i_s, Font i_f, Brush i_b, float i_x, float i_y) {
        string s_s = "";
        float prev_x_f = i_x;
        if (0 == i_width) i_width = i_g.MeasureString("XXXXXXXXXX", i_f).Width / 10;
        for (int i = 0; i_s.Length > i; i++) {
            s_s = i_s[i].ToString();
            if (Char.IsSurrogate(i_s[i]) && i_s.Length > i + 1) s_s += i_s[++i];
            try {
                i_g.DrawString(s_s, i_f, i_b, (UNION == kind_code(s_s[0]) ? prev_x_f : i_x), i_y, sf_o);
            } catch (Exception) {
            }
            prev_x_f = i_x;
            i_x += form_length(s_s[0]) * i_width;
        } //(i)
    }
    /// <summary>
    /// Each equal overload returns true when the first argument equals any of the later ones;
    /// string == compares the values ordinally.
    /// </summary>
    public bool equal(string i_s, string i1_s) {
        if (i_s == i1_s) return true;
        else return false;
    }
    public bool equal(string i_s, string i1_s, string i2_s) {
        if (i_s == i1_s || i_s == i2_s) return true;
        else return false;
    }
    public bool equal(string i_s, string i1_s, string i2_s, string i3_s) {
        if (i_s == i1_s || i_s == i2_s || i_s == i3_s) return true;
        else return false;
    }
    public bool equal(string i_s, string i1_s, string i2_s, string i3_s, string i4_s) {
        if (i_s == i1_s || i_s == i2_s || i_s == i3_s || i_s == i4_s) return true;
        else return false;
    }
    public bool equal(string i_s, string i1_s, string i2_s, string i3_s, string i4_s, string i5_s) {
        if (i_s == i1_s || i_s == i2_s || i_s == i3_s || i_s == i4_s || i_s == i5_s) return true;
        else return false;
    }
    public bool equal(string i_s, string i1_s, string i2_s, string i3_s, string i4_s, string i5_s, string i6_s) {
        if (i_s == i1_s || i_s == i2_s || i_s == i3_s || i_s == i4_s || i_s == i5_s || i_s == i6_s) return true;
        else return false;
    }
    public bool equal(string i_s, string i1_s, string i2_s, string i3_s, string i4_s, string i5_s, string i6_s, string i7_s) {
        if (i_s == i1_s || i_s == i2_s || i_s == i3_s || i_s == i4_s || i_s == i5_s || i_s == i6_s || i_s == i7_s) return true;
        else return false;
    }
    public bool equal(string i_s, string i1_s, string i2_s, string i3_s, string i4_s, string i5_s, string i6_s, string i7_s, string i8_s) {
        if (i_s == i1_s || i_s == i2_s || i_s == i3_s || i_s == i4_s || i_s == i5_s || i_s == i6_s || i_s == i7_s || i_s == i8_s) return true;
        else return false;
    }
    public bool equal(string i_s, string i1_s, string i2_s, string i3_s, string i4_s, string i5_s, string i6_s, string i7_s, string i8_s, string i9_s) {
        if (i_s == i1_s || i_s == i2_s || i_s == i3_s || i_s == i4_s || i_s == i5_s || i_s == i6_s || i_s == i7_s || i_s == i8_s || i_s == i9_s) return true;
        else return false;
    }
    public bool equal(char i_c, char i1_c) {
        if (i_c == i1_c) return true;
        else return false;
    }
    public bool equal(char i_c, char i1_c, char i2_c) {
        if (i_c == i1_c || i_c == i2_c) return true;
        else return false;
    }
    public bool equal(char i_c, char i1_c, char i2_c, char i3_c) {
        if (i_c == i1_c || i_c == i2_c || i_c == i3_c) return true;
        else return false;
    }
    public bool equal(char i_c, char i1_c, char i2_c, char i3_c, char i4_c) {
        if (i_c == i1_c || i_c == i2_c || i_c == i3_c || i_c == i4_c) return true;
        else return false;
    }
    public bool equal(char i_c, char i1_c, char i2_c, char i3_c, char i4_c, char i5_c) {
        if (i_c == i1_c || i_c == i2_c || i_c == i3_c || i_c == i4_c || i_c == i5_c) return true;
        else return false;
    }
    public bool equal(char i_c, char i1_c, char i2_c, char i3_c, char i4_c, char i5_c, char i6_c) {
        if (i_c == i1_c || i_c == i2_c || i_c == i3_c || i_c == i4_c || i_c == i5_c || i_c == i6_c) return true;
        else return false;
    }
    public bool equal(char i_c, char i1_c, char i2_c, char i3_c, char i4_c, char i5_c, char i6_c, char i7_c) {
        if (i_c == i1_c || i_c == i2_c || i_c == i3_c || i_c == i4_c || i_c == i5_c || i_c == i6_c || i_c == i7_c) return true;
        else return false;
    }
    public bool equal(char i_c, char i1_c, char i2_c, char i3_c, char i4_c, char i5_c, char i6_c, char i7_c, char i8_c) {
        if (i_c == i1_c || i_c == i2_c || i_c == i3_c || i_c == i4_c || i_c == i5_c || i_c == i6_c || i_c == i7_c || i_c == i8_c) return true;
        else return false;
    }
    public bool equal(char i_c, char i1_c, char i2_c, char i3_c, char i4_c, char i5_c, char i6_c, char i7_c, char i8_c, char i9_c) {
        if (i_c == i1_c || i_c == i2_c || i_c == i3_c || i_c == i4_c || i_c == i5_c || i_c == i6_c || i_c == i7_c || i_c == i8_c || i_c == i9_c) return true;
        else return false;
    }
    public bool equal(int i, int i1) {
        if (i == i1) return true;
        else return false;
    }
    public bool equal(int i, int i1, int i2) {
        if (i == i1 || i == i2) return true;
        else return false;
    }
    public bool equal(int i, int i1, int i2, int i3) {
        if (i == i1 || i == i2 || i == i3) return true;
        else return false;
    }
    public bool equal(int i, int i1, int i2, int i3, int i4) {
        if (i == i1 || i == i2 || i == i3 || i == i4) return true;
        else return false;
    }
    public bool equal(int i, int i1, int i2, int i3, int i4, int i5) {
        if (i == i1 || i == i2 || i == i3 || i == i4 || i == i5) return true;
        else return false;
    }
    public bool equal(int i, int i1, int i2, int i3, int i4, int i5, int i6) {
        if (i == i1 || i == i2 || i == i3 || i == i4 || i == i5 || i == i6) return true;
        else return false;
    }
    public bool equal(int i, int i1, int i2, int i3, int i4, int i5, int i6, int i7) {
        if (i == i1 || i == i2 || i == i3 || i == i4 || i == i5 || i == i6 || i == i7) return true;
        else return false;
    }
    public bool equal(int i, int i1, int i2, int i3, int i4, int i5, int i6, int i7, int i8) {
        if (i == i1 || i == i2 || i == i3 || i == i4 || i == i5 || i == i6 || i == i7 || i == i8) return true;
        else return false;
    }
    public bool equal(int i, int i1, int i2, int i3, int i4, int i5, int i6, int i7, int i8, int i9) {
        if (i == i1 || i == i2 || i == i3 || i == i4 || i == i5 | i == i6 || i == i7 || i == i8 || i == i9) return true;
        else return false;
    }
}
