/*
 * Runs one screen program of a script-driven data-entry tool. fetch reads the script entries in
 * z.program_a three at a time (program number, sequence, text), builds field descriptors in set_a,
 * data_a, work_a and etc_a, and lays them out as paint items on a character grid. begin2 runs the
 * BEGIN section and enters main, a key-driven state machine whose position is now_kind_s, now_a
 * and now_cnt. main runs field sections, queries into the flat grid sql0_a and writes rows through
 * program() in a transaction. set_data resolves every script name to a value. Call order is the
 * constructor, then fetch, then main once per key.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.Drawing;
using System.Windows.Forms;
public class ic_program {
	/// <summary>
	/// Seven slots, of which only indexes 1 to 6 are read, by the _TEXT1 to _TEXT6 names in
	/// set_data after being passed through z.edit.
	/// </summary>
	public string[] text_sx;
	public string[] opt_org_sx;
	public int sw_text;
	public int rc;
	/// <summary>
	/// save_now_cnt and save_now_kind_s hold the cursor that section() swaps out while a section
	/// from etc_a runs, and section() puts it back afterwards.
	/// </summary>
	public int save_now_cnt;
	public int now_cnt;
	public int exit_cnt;
	public int click_now_cnt;
	public int keyboard_cnt;
	public int keyboard_start_cnt;
	/// <summary>
	/// Set to 1 by fetch when another PROGRAM= line follows the one being run, so that finishing
	/// the job asks for the next program (sw_program -2) instead of restarting data entry.
	/// </summary>
	public int sw_program_next;
	public int scroll_x_offset;
	public int scroll_x_offset_now;
	public int scroll_y_offset;
	public int scroll_y_offset_now;
	public int scroll_cnt;
	/// <summary>
	/// data_input_end_cnt and set_input_end_cnt index the last enterable field (mark2 blank, '/' or
	/// '!') in data_a and set_a; -1 means the list has no input field, which main treats as a
	/// program with nothing to edit.
	/// </summary>
	public int data_input_end_cnt;
	public int set_input_end_cnt;
	public int set_input_start;
	public int click_set_top;
	public int click_set_bottom;
	public int click_data_top;
	public int click_data_bottom;
	public int form_max;
	public int form_x_max;
	public int form_y_max;
	public int form_right_max;
	public int sw_x_scroll;
	public int line_cnt;
	public int click_line_cnt;
	/// <summary>
	/// line_occurs is how many records fit vertically on screen, line_offset is how many screen
	/// lines one record takes, and line_start is the screen line of the first record;
	/// set_line_column and form_data derive field positions from these three.
	/// </summary>
	public int line_max;
	public int line_default;
	public int line_start;
	public int line_occurs;
	public int line_offset;
	public int column_cnt;
	public int click_column_cnt;
	/// <summary>
	/// column_occurs is how many record columns sit side by side, and column_offset is the
	/// horizontal distance between them; form_max = line_occurs * column_occurs records per page.
	/// </summary>
	public int column_max;
	public int column_occurs;
	public int cancel;
	/// <summary>
	/// Index in data_a of the last key ('K') data field; leaving this field in add mode triggers
	/// the duplicate-key probe in main.
	/// </summary>
	public int data_key_cnt;
	public int form_column_offset;
	public int column_offset;
	public int scroll_cnt_start;
	public int scroll_cnt_max;
	public int scroll_x_line_top;
	public int scroll_y_line_top;
	public int sw_y_scroll;
	public int sw_set_input;
	public int sw_resize;
	public int sw_set_key_input;
	public int page_now;
	public int page_max;
	/// <summary>
	/// Index into z.lang_a of a pending message, or -1. main shows it once, in the record's message
	/// column for INPUT programs or on the message line otherwise, then resets it to -1.
	/// </summary>
	public int sw_msg;
	/// <summary>
	/// When greater than now_cnt, main keeps auto-advancing with Tab over fields up to that index;
	/// every exit path resets it to -1.
	/// </summary>
	public int skip_cnt;
	public int sw_click;
	public int line_now;
	/// <summary>
	/// record_cnt is the 1-based record under the cursor and record_start_cnt the first record
	/// shown; record_max is the number of rows returned by the last query.
	/// </summary>
	public int record_cnt;
	public int record_start_cnt;
	public int y_maximum;
	public int x_maximum;
	public int y_largechange;
	public int file_record_cnt;
	public int file_column_cnt;
	/// <summary>
	/// Copied into z.sql_limit at the start of run_sql and cleared there, so a limit set by a
	/// script applies to one query only.
	/// </summary>
	public int sql_limit_org;
	public int sw_esc;
	public int order_count;
	/// <summary>
	/// output_record_cnt and output_column_cnt, when the record count is nonzero, make run_sql skip
	/// the database and adopt these counts as if a query had returned them.
	/// </summary>
	public int output_record_cnt;
	public int output_column_cnt;
	/// <summary>
	/// Five slots each; run_sql fills index 0, while _SQL1_*, _SQL2_* and _PROGRAM_COUNT read
	/// indexes 1, 2 and 3.
	/// </summary>
	public int[] sql_record_cnt_ix;
	public int[] sql_cnt_ix;
	public int[] sql_column_cnt_ix;
	public int[] sw_sql_ix;
	public string save_now_kind_s;
	public string now_kind_s;
	public string program_s;
	public string same_name_kind_s;
	public string wmi_s;
	public string code_s;
	public string date_s;
	public string code39_s;
	public string digit11_s;
	public string jan_s;
	public string login_password_s;
	public string login_id_s;
	public string page_s;
	public string table_s;
	public string table_alias_s;
	public string table_edit_s;
	public string program_name_key_s;
	public string program_name_key_sep_s;
	public string program_name_data_s;
	public string program_name_data_sep_s;
	public string data_name_all_sep_s;
	public string data_name_all_s;
	public string edit_s;
	public string datetime_s;
	public string edit_error_s;
	public string environment_s;
	public string space_s;
	public string next_s;
	public string where_and_s;
	public string program_permission_s;
	public string upper_s;
	public string lower_s;
	public string o_o_s;
	public string job_permission_s;
	public string job_permission_default_s;
	/// <summary>
	/// set_a holds the search fields (index 0 is the "_DUMMY" placeholder), data_a the record
	/// fields (index 0 is "_START", whose data_s holds the chosen action "0" to "3"), work_a
	/// scratch fields, and etc_a the fixed sections in the order of the BEGIN to JUDGE constants.
	/// </summary>
	public ArrayList set_a;
	public ArrayList data_a;
	public ArrayList work_a;
	public ArrayList etc_a;
	/// <summary>
	/// form_a keeps the FORM lines with '@' runs marking field slots; form_data_a keeps the literal
	/// text pieces cut out of them, each with its own position, for repainting.
	/// </summary>
	public ArrayList form_a;
	public ArrayList form_data_a;
	/// <summary>
	/// name_a, name_start_a and name_end_a are parallel lists: a NAME= block name and the half-open
	/// range of program_cnt values it covers, used by COPY= to replay the block.
	/// </summary>
	public ArrayList name_a;
	public ArrayList name_start_a;
	public ArrayList name_end_a;
	public ArrayList save_now_a;
	public ArrayList now_a;
	public ArrayList font_name_a;
	public ArrayList font_a;
	/// <summary>
	/// Query results as one flat list: record r, column c (both 1-based) sits at (r - 1) *
	/// sql_column_cnt_ix[0] + (c - 1). For example with 4 columns, record 3 column 2 is entry 9.
	/// </summary>
	public ArrayList sql0_a;
	public ArrayList sql1_a;
	public ArrayList sql2_a;
	public ArrayList sql3_a;
	/// <summary>
	/// Per-record message index for INPUT programs: -1 means no message, -2 marks a row that came
	/// from the database and is not cancelled, and other values index z.lang_a.
	/// </summary>
	public ArrayList msg_a;
	public ArrayList table_a;
	/// <summary>
	/// START indexes data_a, PERSON and PASSWORD index z.security_a, and BEGIN to JUDGE index etc_a
	/// in the order the constructor adds its entries.
	/// </summary>
	public readonly int START = 0;
	public readonly int PERSON = 0;
	public readonly int PASSWORD = 1;
	public readonly int BEGIN = 0;
	public readonly int STOP_BEFORE = 1;
	public readonly int STOP_AFTER = 2;
	public readonly int END = 3;
	public readonly int SQL = 4;
	public readonly int COLOR = 5;
	public readonly int JUDGE = 6;
	public ic_data data_o;
	public ic_data now_o;
	public ic_section section_o;
	public ic_read read1_o;
	public ic_read read2_o;
	public ic_write write1_o;
	public ic_write write2_o;
	public ic_dir dir_o;
	public ic_dir_dir dir_dir_o;
	private ic_z z;
	private ic_data section_data_o;
	private ic_data w_data_o;
	private ic_data w_dummy_o;
	private ic_data w_data_dummy_o;
	/// <summary>
	/// Starts at 1. On the first DATA pass of a NOT program, main sends Return instead of Tab to
	/// the keyboard and then clears it.
	/// </summary>
	private int sw_data_first;
	public ic_keyboard keyboard_o;
	private int sw_caret_keep;
	private int sw_form;
	private int form_start;
	private int data_start;
	private int set_start;
	private int program_no;
	private int record_limit;
	private int record_down_limit;
	private string sql_s;
	/// <summary>
	/// Values of sw_data, which tells fetch which descriptor '=' continuation lines and
	/// CHECK1/CHECK2/TITLE/MESSAGE lines attach to; SW_NON rejects '=' lines until a section or
	/// field has been opened.
	/// </summary>
	private readonly int SW_DATA = 1;
	private readonly int SW_SET = 2;
	private readonly int SW_START = 5;
	private readonly int SW_WORK = 3;
	private readonly int SW_NON = 0;
	private readonly int SW_BEGIN_END = 8;
	private readonly int SW_ETC = 9;
	public ic_data msg_data_o;
	private int sw_data;
	private int sw_comment;
	private int name_start;
	private int name2_start;
	private int repeat_start;
	private int repeat_max;
	private int repeat_cnt;
	private int repeat2_start;
	private int repeat2_max;
	private int repeat2_cnt;
	private int program_cnt;
	public int column;
	public int begin_line;
	public int line;
	public int record_max;
	/// <summary>
	/// Parallel stacks for COPY=: copy_save_a holds where to resume and copy_end_a where the copied
	/// block ends, so nested COPY blocks unwind innermost first.
	/// </summary>
	private ArrayList copy_end_a;
	private ArrayList copy_save_a;
	private string cmd_s;
	private string name_name_s;
	private string name2_name_s;
	private string name_copy_s;
	private string seq_s;
	private string usr_s;
	/// <summary>
	/// Words accepted by CONTROL=; a word's position is the index set in control_ix and matches the
	/// C_ constants below.
	/// </summary>
	private readonly string[] control_sx = {
		"0", "1", "2", "3", "BEGIN_ENTER", "ERROR", "ERROR_SQL", "JUDGE", "MAX", "PROGRAM", "PROGRAM_ERROR", "PROGRAM_TEST", "SCROLL", "SQL_DBO", "SQL_OUT", "SQL_LOGIN", "SQL_TEST", "WIDTH", "2_KEY", "1_TABLE"
	};
	/// <summary>
	/// Flags set to 1 by CONTROL=. C_3 starts at 2 in the constructor and fetch turns it to 0 once
	/// a non-key DATA field exists, so action 3 is offered only when there is something to change
	/// and CONTROL did not name 3.
	/// </summary>
	public readonly int[] control_ix = new int[21];
	public readonly int C_0 = 0;
	public readonly int C_1 = 1;
	public readonly int C_2 = 2;
	public readonly int C_3 = 3;
	public readonly int C_BEGIN_ENTER = 4;
	public readonly int C_ERROR = 5;
	public readonly int C_ERROR_SQL = 6;
	public readonly int C_JUDGE = 7;
	public readonly int C_MAX = 8;
	public readonly int C_PROGRAM = 9;
	public readonly int C_PROGRAM_ERROR = 10;
	public readonly int C_PROGRAM_TEST = 11;
	public readonly int C_SCROLL = 12;
	public readonly int C_SQL_DBO = 13;
	public readonly int C_SQL_OUT = 14;
	public readonly int C_SQL_LOGIN = 15;
	public readonly int C_SQL_TEST = 16;
	public readonly int C_WIDTH = 17;
	public readonly int C_2_KEY = 18;
	public readonly int C_1_TABLE = 19;
	/// <summary>
	/// Source selector passed to sql_sel: "INP" at construction, z.inp_out_s after PROGRAM=, and
	/// "DBO", "OUT" or "LOGIN" after the matching SQL_ control; sel_test_s becomes "TEST" with
	/// SQL_TEST.
	/// </summary>
	public string sel_s;
	public string sel_test_s;
	public ic_paint_list paint_list_o;
	/// <summary>
	/// Normalises its arguments before handing them to z.db_o.db: any value other than "REAL"
	/// becomes "TEST", and any value other than "OUT" becomes "INP". For example ("_W_", "X", "",
	/// perm) is passed on as ("_W_", "TEST", "INP", perm).
	/// </summary>
	public string mwpx(string i_s, string i_real_test_s, string i_inp_out_s, string i_permission_s) {
		if ("REAL" != i_real_test_s) {
			i_real_test_s = "TEST";
		}
		if ("OUT" != i_inp_out_s) {
			i_inp_out_s = "INP";
		}
		return z.db_o.db(i_s, i_real_test_s, i_inp_out_s, i_permission_s, z.db_s);
	}
	/// <summary>
	/// Handles one key for the focused field and returns 1 when focus has settled on an input field
	/// waiting for typing, or 0 when the screen is closing, switching program or stopped on an
	/// error. The labels form a state machine: L10 runs the leaving checks, L13 handles errors, L14
	/// advances, L16/L17/L18 go back to the START column, L19 recomputes the screen position, and
	/// L22 focuses now_a[now_cnt] and hands it to the keyboard.
	/// </summary>
	public int main(Keys i_keys_o, bool i_shift_b, int i_sw) {
		int work, sql_ix;
		string sep_s;
		int alias_sharp, alias_at, alias_ast, alias_amp;
		Keys down_key_o;
		sw_caret_keep = 0;
		if (0 != z.listbox_o.sw) {
			z.listbox_o.clear();
		}
		// i_sw 0 is a re-entry from outside; only when z.sw_return_sql is 2 and a real program is
		// active does it reset to the set area and act as if Return were pressed, which reruns the
		// query.
		if (0 == i_sw) {
			if (2 != z.sw_return_sql) {
				goto L14;
			}
			z.sw_return_sql = 0;
			if ("NOT" == program_s) {
				goto L14;
			}
			begin_set(set_start);
			page_s = "PAGE";
			i_keys_o = Keys.Return;
		}
		display(2);
		if (Keys.Return == i_keys_o) {
		} else if (Keys.Escape == i_keys_o) {
			if ("INPUT" == program_s && "DATA" == now_kind_s) {
				goto L16;
			}
			if ("JUDGE" == now_kind_s) {
				if ("INPUT" == program_s) {
					data_cancel("DATA");
					display("", 2, 1, 2, 'N');
					goto L17;
				} else if (-1 != data_input_end_cnt) {
					begin_data();
					goto L14;
				}
			}
			if ('M' == z.program_c) {
				keyboard_o.auto(1, "00");
				goto L10;
			}
			z.sw_program = z.program_list_o.a.Count - 1;
			return 0;
		} else if ("JUDGE" == now_kind_s) {
			goto L20;
		} else if (Keys.Tab == i_keys_o && z.equal(now_kind_s, "SET", "DATA")) {
			goto L10;
		} else {
			switch (now_kind_s) {
			case "DATA":
				// In data entry, Up jumps back to the first field that took focus, and Left
				// returns to the field that was focused before this one (left_cnt) without running
				// checks.
				if (Keys.Up == i_keys_o) {
					if (-1 != keyboard_start_cnt) {
						now_cnt = keyboard_start_cnt;
						goto L14;
					}
				}
				if (Keys.Left == i_keys_o) {
					if (-1 != now_o.left_cnt) {
						now_cnt = now_o.left_cnt;
					}
					goto L20;
				} else if (Keys.None == i_keys_o) {
					goto L20;
				}
				goto L10;
			case "SET":
				// Arrow keys scroll the result list only when no key came in (0) or the cursor is
				// on the first set input field; elsewhere in the set area they fall through to the
				// DATA handling.
				if (0 == i_keys_o || now_cnt == set_input_start) {
					if (Keys.Up == i_keys_o) {
						// Shift or a page_s of "LINE" scrolls one record at a time; otherwise the
						// list moves a whole page.
						if ("LINE" != page_s && !i_shift_b) {
							scroll_y_page_up(1);
						} else {
							scroll_y_line_up(1);
						}
						if (9 == z.sw_err) {
							return 0;
						}
						goto L20;
					} else if (Keys.Down == i_keys_o) {
						if ("LINE" != page_s && !i_shift_b) {
							scroll_y_page_down(1);
						} else {
							scroll_y_line_down(1);
						}
						if (9 == z.sw_err) {
							return 0;
						}
						goto L20;
					} else if (Keys.Left == i_keys_o) {
						// Left from the first set field moves into the result list, provided rows
						// exist: record_max for INPUT with the 2 or MAX controls and for OUTPUT
						// with the 0 control, otherwise a query that returned columns.
						if ("INPUT" == program_s) {
							if (z.equal(1, control_ix[C_2], control_ix[C_MAX])) {
								if (0 < record_max) {
									goto L18;
								}
								goto L20;
							}
							if (0 < sql_column_cnt_ix[0]) {
								goto L18;
							}
							goto L20;
						} else if ("OUTPUT" == program_s && 1 == control_ix[C_0]) {
							if (0 < record_max) {
								goto L18;
							}
							goto L20;
						}
						// When Left cannot move into the list, it toggles page_s between "PAGE"
						// and "LINE", which switches the scroll step used above.
						if ("LINE" == page_s) {
							page_s = "PAGE";
						} else {
							page_s = "LINE";
						}
						goto L20;
					} else if (Keys.None == i_keys_o) {
						goto L20;
					}
					if (-1 != keyboard_start_cnt) {
						now_cnt = keyboard_start_cnt;
						goto L14;
					}
					goto L10;
				}
				goto case "DATA";
			case "PASSWORD":
				if (Keys.Up == i_keys_o || Keys.Left == i_keys_o) {
					now_cnt = PERSON;
					goto L20;
				} else if (Keys.None == i_keys_o) {
					goto L20;
				}
				goto L10;
			case "START":
				// Tab moves to the next record column and wraps to column 1 at the last column, or
				// when the next column would start past record_max. For example with line_occurs
				// 4, record_cnt 5 and record_max 8, 5 + 4 = 9 > 8 wraps to column 1.
				if (Keys.Tab == i_keys_o && 1 < column_occurs) {
					if (column_cnt == column_occurs || ("OUTPUT" == program_s || z.equal(1, control_ix[C_2], control_ix[C_MAX])) && record_cnt + line_occurs > record_max) {
						column_cnt = 1;
					} else {
						column_cnt++;
					}
					set_record_cnt();
					goto L19;
				}
				// Back moves to the previous column; from column 1 it wraps to the last column
				// that still holds a record. With record_cnt 2, line_occurs 4, column_occurs 3 and
				// record_max 6: column 3 gives 2 + 8 = 10 > 6, column 2 gives 6, so it lands on
				// column 2.
				if (Keys.Back == i_keys_o && 1 < column_occurs) {
					if (1 < column_cnt) {
						column_cnt--;
					} else {
						work = column_occurs;
						if ("OUTPUT" == program_s || z.equal(1, control_ix[C_2], control_ix[C_MAX])) {
							while (record_cnt + line_occurs * (work - column_cnt) > record_max) {
								work--;
							}
							if (work == column_cnt) {
								goto L10;
							}
						}
						column_cnt = work;
					}
					set_record_cnt();
					goto L19;
				}
				// A call with no key that did not come from a mouse click is treated as Return,
				// which accepts the action in the START column.
				if (0 == i_keys_o && 0 == sw_click) {
					i_keys_o = Keys.Return;
					goto L10;
				}
				// The START value is cleared before any move so the previous record's action
				// letter is not left displayed.
				now_o.data_s = "";
				display(0);
				// A mouse click has already stored the clicked line and column in click_line_cnt
				// and click_column_cnt; they become the cursor and record_cnt is recomputed from
				// them.
				if (1 == sw_click) {
					sw_click = 0;
					line_cnt = click_line_cnt;
					column_cnt = click_column_cnt;
					set_record_cnt();
					goto L19;
				} else if (Keys.Down == i_keys_o) {
					// Down stops at record_down_limit, then moves down a line, then to the top of
					// the next column, and only scrolls the list by one record when the cursor is
					// already in the last column and more rows are held in sql0_a.
					if (record_down_limit <= record_cnt) {
						goto L20;
					}
					record_cnt++;
					if (line_cnt < line_occurs) {
						line_cnt++;
					} else {
						if (column_cnt < column_occurs) {
							line_cnt = 1;
							column_cnt++;
						} else if (sql_cnt_ix[0] + sql_column_cnt_ix[0] < sql0_a.Count - 1) {
							scroll_y_line_down(0);
							if (9 == z.sw_err) {
								return 0;
							}
						}
					}
					goto L19;
				} else if (Keys.Up == i_keys_o) {
					if (1 == record_cnt) {
						goto L20;
					}
					record_cnt--;
					if (1 < line_cnt) {
						line_cnt--;
					} else {
						if (1 < column_cnt) {
							line_cnt = line_occurs;
							column_cnt--;
						} else if (0 < sql_cnt_ix[0]) {
							scroll_y_line_up(0);
							if (9 == z.sw_err) {
								return 0;
							}
						}
					}
					goto L19;
				} else if (Keys.Left == i_keys_o) {
					begin_set(set_start);
					page_s = "PAGE";
					goto L20;
				} else if (Keys.Home == i_keys_o) {
					// Home puts the cursor on the first record of the current page.
					set_record_cnt_first();
					goto L19;
				} else if (Keys.End == i_keys_o) {
					record_cnt = form_max * (page_now - 1) + line_now + form_max - 1;
					if (record_cnt <= record_max || "INPUT" == program_s) {
						line_cnt = line_occurs;
						column_cnt = column_occurs;
					} else {
						record_cnt = record_max - form_max * (page_now - 1) - line_now;
						line_cnt = record_cnt % line_occurs + 1;
						column_cnt = record_cnt / line_occurs + 1;
						record_cnt = record_max;
					}
					goto L19;
				}
				goto L10;
			default:
				break;
			}
		}
		L10:
		if (0 == z.sw_err) {
			z.err_s = "";
			display_msg(0);
			// Leaving the START column loads the chosen record's row from sql0_a into data_a[1..],
			// leaving fields past the query's columns empty, then runs the SQL section on it.
			if ("START" == now_kind_s) {
				sql_ix = (record_cnt - 1) * sql_column_cnt_ix[0];
				work = 1;
				for (; data_a.Count > work; work++, sql_ix++) {
					((ic_data)data_a[work]).data_s = sql_column_cnt_ix[0] >= work && sql0_a.Count > sql_ix ? (string)sql0_a[sql_ix] : "";
				}
				if (0 != section("SQL", SQL)) {
					return 0;
				}
				// For change (3) and add (2) the loaded values are snapshotted, so that cancelling
				// restores them and a CHANGE update can tell which fields differ.
				if (z.equal(((ic_data)data_a[0]).data_s, "2", "3")) {
					data_save("DATA");
				}
				// Cancel (1) with the 1_TABLE control first refuses when another master table
				// still has live rows with the same key.
				if ("1" == ((ic_data)data_a[0]).data_s && 0 != control_ix[C_1_TABLE]) {
					if (0 != table_1()) {
						if (9 == z.sw_err) {
							return 0;
						}
						skip_cnt = -1;
						goto L20;
					}
				}
			}
			// Runs the focused field's own section script; a nonzero result keeps focus here, or
			// returns at once when the error level is 9.
			if (0 != section_o.section()) {
				if (9 == z.sw_err) {
					return 0;
				}
				skip_cnt = -1;
				goto L20;
			}
			// && binds tighter than ||: the inner test runs either when action 0 was accepted in
			// START with no error and sw_exit in 0..3, or whenever sw_program is -2. It then
			// closes the screen by setting sw_program to -2 if no valid program index is pending.
			if ("START" == now_kind_s && "0" == ((ic_data)data_a[0]).data_s && z.sw_err == 0 && z.equal(z.sw_exit, 0, 1, 2, 3) || -2 == z.sw_program) {
				if (0 > z.sw_program || z.sw_program == z.program_list_o.a.Count) {
					z.sw_exit = 0;
					z.sw_program = -2;
					return 0;
				}
			}
			// The COLOR section recolours fields after the change; a failure ends this key.
			if (0 != section_color()) {
				return 0;
			}
		}
		// Leaving the last key field in add mode (action 2, or blank when the 2 control is off)
		// probes the table for a row with the same key, unless the 2_KEY control is set or the
		// field is display-only ('O') or hidden ('N').
		if (data_key_cnt == now_cnt && "DATA" == now_kind_s && ("2" == ((ic_data)data_a[0]).data_s || "" == ((ic_data)data_a[0]).data_s && control_ix[C_2] == 0) && 0 == control_ix[C_2_KEY] && "" != table_s && 'O' != ((ic_data)now_a[now_cnt]).mark2_c && 'N' != ((ic_data)now_a[now_cnt]).mark2_c) {
			if (0 != z.sql_o.sql_same(sql_select("Z_CANCEL", 0))) {
				z.sw_err = 5;
			} else if (0 != z.db_record_cnt && "" == (string)z.sql_o.sql_a[0]) {
				z.err_s = ((string)z.lang_a[z.txt_ng_find]).Substring(1);
				z.sw_err = 5;
			}
		}
		L13:
		if (5 == z.sw_err) {
			skip_cnt = -1;
			if (-1 != keyboard_cnt) {
				goto L21;
			}
			if ("INPUT" == program_s && "DATA" == now_kind_s) {
				goto L16;
			}
			z.sw_err = 9;
		}
		// Any remaining error, or a program switch requested by a section, ends this key with
		// sw_exit cleared.
		if (0 != z.sw_err || -1 != z.sw_program) {
			z.sw_exit = 0;
			return 0;
		}
		if (0 <= z.sw_program && z.sw_program != z.program_list_o.a.Count) {
			return 1;
		}
		// Accepting the START column: change or add moves into the data fields (a section may have
		// set exit_cnt to start elsewhere), while cancel goes straight to the JUDGE prompt
		// offering only action 1.
		if ("START" == now_kind_s) {
			keyboard_cnt = -1;
			if (z.equal(((ic_data)data_a[0]).data_s, "2", "3")) {
				// While editing a single record, the list scrollbar is collapsed to Maximum 0,
				// which also turns scroll_y into a no-op; it is restored when returning to START.
				if (0 != sw_y_scroll) {
					z.sc_o.ybar_o.LargeChange = 1;
					z.sc_o.ybar_o.Maximum = 0;
				}
				now_kind_s = "DATA";
				if (0 == z.sw_exit) {
					now_cnt++;
				} else {
					now_cnt = exit_cnt;
				}
				keyboard_start_cnt = -1;
			} else if ("1" == ((ic_data)data_a[0]).data_s) {
				data_save("DATA");
				if (0 != sw_y_scroll) {
					z.sc_o.ybar_o.LargeChange = 1;
					z.sc_o.ybar_o.Maximum = 0;
				}
				now_a = etc_a;
				now_kind_s = "JUDGE";
				line = 0;
				column = 0;
				now_o = (ic_data)etc_a[JUDGE];
				now_cnt = JUDGE;
				now_o.check2_s = "1," + z.lang_find("STOP_1");
				now_o.data_s = "";
				display(0);
			}
			z.sw_exit = 0;
		} else if (0 == z.sw_exit) {
			now_cnt++;
		} else if (1 == z.sw_exit) {
			if (now_cnt == exit_cnt) {
				i_keys_o = Keys.None;
			}
			now_cnt = exit_cnt;
			z.sw_exit = 0;
		} else if (2 == z.sw_exit) {
			now_cnt = exit_cnt;
			z.sw_exit = 0;
			goto L10;
		} else if (3 == z.sw_exit) {
			now_cnt = exit_cnt;
		}
		L14:
		while (true) {
			if (now_cnt < now_a.Count) {
				goto L22;
			}
			if ("DATA" != now_kind_s || "NOT" != program_s || "" == table_s || 0 != control_ix[C_PROGRAM]) {
				break;
			}
			now_a = etc_a;
			now_kind_s = "JUDGE";
			line = 0;
			column = 0;
			now_o = (ic_data)etc_a[JUDGE];
			now_cnt = JUDGE;
			// The prompt preselects the first action not disabled by CONTROL, in the order add
			// (2), change (3), cancel (1), and writes it into the START value that program()
			// reads.
			if (0 == control_ix[C_2]) {
				now_o.check2_s = "2," + z.lang_find("STOP_2");
				((ic_data)data_a[0]).data_s = "2";
			} else if (0 == control_ix[C_3]) {
				now_o.check2_s = "3," + z.lang_find("STOP_3");
				((ic_data)data_a[0]).data_s = "3";
			} else if (0 == control_ix[C_1]) {
				now_o.check2_s = "1," + z.lang_find("STOP_1");
				((ic_data)data_a[0]).data_s = "1";
			} else {
				((ic_data)data_a[0]).data_s = "";
			}
			now_o.data_s = "";
			// With the JUDGE control the prompt is skipped: the loop breaks with now_kind_s
			// "JUDGE" and the job runs at once.
			if (0 != control_ix[C_JUDGE]) {
				break;
			}
			display(0);
		}
		// Completion of an entry in a non-OUTPUT program: run the job, then return to START
		// (INPUT), hand over to the next program, close when there are no input fields, or restart
		// the data fields.
		if (z.equal(now_kind_s, "JUDGE", "DATA") && "OUTPUT" != program_s) {
			rc = 0;
			if ("JUDGE" == now_kind_s) {
				display("", 2, 1, 2, 'N');
			}
			// With the PROGRAM_TEST control in a real run, the job is first rehearsed against the
			// test side; only if that succeeds does the real run follow.
			if (0 != control_ix[C_PROGRAM_TEST] && "REAL" == z.test_s && "REAL" == z.real_test_s) {
				z.real_test_s = "TEST";
				rc = program(1);
				z.real_test_s = "REAL";
				if (0 != rc) {
					if (9 == z.sw_err) {
						return 0;
					}
				}
			}
			if (0 == rc) {
				// The PROGRAM_ERROR flag is passed as i_sw, so with it set program() downgrades a
				// duplicate or missing row to a fitting action instead of failing.
				if (0 != program(control_ix[C_PROGRAM_ERROR])) {
					if (9 == z.sw_err) {
						return 0;
					}
					if (0 == z.sw_err) {
						z.sw_err = 5;
					}
				}
			}
			if ('J' == z.program_c) {
				z.sw_use_job = 1;
			}
			((ic_data)data_a[0]).data_s = "";
			// The START value is blanked before branching so the next record begins without a
			// chosen action.
			if ("INPUT" == program_s) {
				goto L17;
			}
			if (0 != sw_program_next) {
				z.sw_program = -2;
				now_cnt = data_start;
				return 0;
			}
			if (-1 == data_input_end_cnt) {
				z.sw_program = z.program_list_o.a.Count - 1;
				return 0;
			}
			begin_data();
			data_save("DATA");
			goto L22;
		}
		// Password screen: a failed check puts focus back on the person field; success continues
		// into BEGIN through begin2.
		if ("PASSWORD" == now_kind_s) {
			if (0 != password(0)) {
				now_cnt = PERSON;
				goto L22;
			}
			return begin2();
		}
		// Accepting the set area runs the query, then moves back to the first set field with no
		// key, so focus settles there.
		if ("SET" == now_kind_s && Keys.None != i_keys_o) {
			if (0 != run_sql()) {
				if (9 == z.sw_err) {
					return 0;
				}
			}
			if ('J' == z.program_c) {
				z.sw_use_job = 1;
			}
			begin_set(set_start);
			i_keys_o = Keys.None;
			goto L22;
		}
		// Any other case, including a no-key call in the set area, returns focus to the first set
		// input field.
		now_cnt = set_start;
		goto L20;
		// Cancels the data edits and falls into L17, which moves focus to the START column of the
		// current record.
		L16:
		data_cancel("DATA");
		L17:
		now_kind_s = "START";
		now_a = data_a;
		now_cnt = 0;
		// Restores the list scrollbar values that were collapsed while one record was being
		// edited.
		if (0 != sw_y_scroll) {
			z.sc_o.ybar_o.LargeChange = y_largechange;
			z.sc_o.ybar_o.Maximum = y_maximum;
		}
		goto L19;
		// Leaves the set area for the result list: set edits are rolled back, action 0 is offered
		// when the 0 control is set, and scrolling switches to one record per step.
		L18:
		data_cancel("SET");
		now_kind_s = "START";
		now_a = data_a;
		now_cnt = 0;
		if (0 != control_ix[C_0]) {
			((ic_data)now_a[0]).check2_s = "0," + z.lang_find("START_0");
		}
		page_s = "LINE";
		// Recomputes the screen line and column from line_cnt and column_cnt.
		L19:
		set_line_column();
		// The key has been consumed, so nothing below treats it as a navigation key.
		L20:
		i_keys_o = Keys.None;
		goto L22;
		// Error recovery: focus returns to the field that last took keyboard input, keeping the
		// caret as given by i_sw, and a Down key there is replayed as Tab.
		L21:
		z.sw_exit = 0;
		now_cnt = keyboard_cnt;
		sw_caret_keep = i_sw;
		if (Keys.Down == i_keys_o) {
			i_keys_o = Keys.Tab;
		}
		// Focus point. z.alias parses the field's alias into z.x_s and the four flag counters,
		// which the field's scripts read through _X.
		L22:
		now_o = (ic_data)now_a[now_cnt];
		z.trace(0, "*=*=*(" + now_kind_s + "=" + now_o.name_s + ")*=*=*");
		alias_sharp = 0;
		alias_at = 0;
		alias_ast = 0;
		alias_amp = 0;
		z.x_s = z.alias(ref alias_sharp, ref alias_at, ref alias_ast, ref alias_amp, now_o.alias_s);
		z.set_s = "SET" == now_kind_s ? "S" : "";
		// Fields that are not input fields (mark2 other than blank, '/' or '!') are passed through
		// the leaving checks and skipped, except on an sw_exit 3 jump.
		if (' ' != now_o.mark2_c && '/' != now_o.mark2_c && '!' != now_o.mark2_c && 3 != z.sw_exit) {
			goto L10;
		}
		// In change mode (action 3) key fields are not editable, so they are skipped without
		// running their checks.
		if ('K' == now_o.mark1_c && "3" == ((ic_data)data_a[0]).data_s) {
			goto L13;
		}
		// A '/' field swallows Down, so Down does not move past it; fetch gives this mark to the
		// last data input field.
		if ('/' == now_o.mark2_c && Keys.Down == i_keys_o) {
			i_keys_o = Keys.None;
		}
		display_msg(1);
		// left_cnt remembers the field focused before this one for the Left key, and
		// keyboard_start_cnt the first field focused in this pass for the Up key.
		if (keyboard_cnt < now_cnt) {
			now_o.left_cnt = keyboard_cnt;
		}
		if (-1 == keyboard_start_cnt) {
			keyboard_start_cnt = now_cnt;
		}
		keyboard_cnt = now_cnt;
		z.sw_err = 0;
		// A section run from display_msg may set sw_exit, in which case focus jumps to exit_cnt
		// and the checks rerun.
		if (0 != z.sw_exit) {
			now_cnt = exit_cnt;
			z.sw_exit = 0;
			goto L10;
		}
		// For the list layout the scrollbar value follows the cursor position, clamped to
		// 0..Maximum.
		if (2 == sw_y_scroll) {
			work = (page_now - 1) * line_occurs + line_now - 1;
			if (0 > work) {
				work = 0;
			} else if (z.sc_o.ybar_o.Maximum < work) {
				work = z.sc_o.ybar_o.Maximum;
			}
			z.sc_o.ybar_o.Value = work;
		}
		display_page();
		// A pending message is shown once: INPUT programs store it in msg_a for the record and
		// paint it in the 10-column message slot at the row's left; others show it on the message
		// line.
		if (-1 != sw_msg) {
			if ("INPUT" == program_s) {
				msg_a[record_cnt] = sw_msg;
				display(((string)z.lang_a[sw_msg]).Substring(1), line + ((ic_data)data_a[0]).line, 1 + column, 10, 'L');
				sw_msg = -1;
			} else {
				msg_data_o.data_s = ((string)z.lang_a[sw_msg]).Substring(1);
				display_msg(-1);
				sw_msg = -1;
			}
		}
		// In the START column of an INPUT program the allowed actions are rebuilt per record: 0
		// and 1 and 3 only for a row read from the database (msg_a -2) or one whose last message
		// text starts with '2', and 2 whenever the 2 control is off.
		if ("START" == now_kind_s && "INPUT" == program_s) {
			now_o.check2_s = "";
			sep_s = "";
			if (msg_a.Count > record_cnt) {
				if (-2 == (int)msg_a[record_cnt] || (-1 < (int)msg_a[record_cnt] && '2' == ((string)z.lang_a[(int)msg_a[record_cnt]])[0])) {
					if (0 != control_ix[C_0]) {
						now_o.check2_s += "0," + z.lang_find("START_0");
						sep_s = ",";
					}
					if (0 == control_ix[C_1]) {
						now_o.check2_s += sep_s + "1," + z.lang_find("START_1");
						sep_s = ",";
					}
				}
				if (0 == control_ix[C_2]) {
					now_o.check2_s += sep_s + "2," + z.lang_find("START_2");
					sep_s = ",";
				}
				if (-2 == (int)msg_a[record_cnt] || (-1 < (int)msg_a[record_cnt] && '2' == ((string)z.lang_a[(int)msg_a[record_cnt]])[0])) {
					if (0 == control_ix[C_3]) {
						now_o.check2_s += sep_s + "3," + z.lang_find("START_3");
						sep_s = ",";
					}
				}
			}
		}
		// The listbox gets first look at the key; a result of 9 marks an error.
		if (9 == z.listbox_o.listbox(line, column, i_keys_o)) {
			z.sw_err = 1;
		}
		keyboard_o.keyboard(now_o, line, column, 0, sw_caret_keep, now_kind_s);
		z.sc_o.scroll();
		// Auto-advance: Down in data, Return in set or START (or on the first data pass of a NOT
		// program), a pending skip or a pending sw_exit moves on by sending Tab (or Return) to the
		// keyboard and re-running the leaving checks.
		if ("DATA" == now_kind_s && Keys.Down == i_keys_o || (z.equal(now_kind_s, "SET", "START") || z.equal(now_kind_s, "DATA") && "NOT" == program_s && 1 == sw_data_first) && Keys.Return == i_keys_o || skip_cnt > now_cnt || 0 != z.sw_exit) {
			z.sw_exit = 0;
			down_key_o = Keys.Tab;
			if (z.equal(now_kind_s, "DATA") && "NOT" == program_s && 1 == sw_data_first) {
				down_key_o = Keys.Return;
				sw_data_first = 0;
				keyboard_o.caret(0);
				z.sc_o.Refresh();
			}
			if (0 != z.listbox_o.sw) {
				// When a listbox is open it consumes the key; a nonzero reply ends this call with
				// focus kept and the listbox redrawn unless an error is set.
				if (0 != z.listbox_o.key_down(i_keys_o)) {
					if (0 == z.sw_err) {
						z.listbox_o.listbox(line, column, Keys.None);
					}
					skip_cnt = -1;
					return 0;
				}
			} else if (0 != keyboard_o.key_down(down_key_o, false, false)) {
				skip_cnt = -1;
				return 0;
			}
			display(2);
			goto L10;
		}
		if ("DATA" == now_kind_s) {
			sw_data_first = 0;
		}
		skip_cnt = -1;
		if (0 != z.sw_exit) {
			z.sw_exit = 0;
			goto L10;
		}
		// Focus has settled on now_o and the keyboard is waiting for typing.
		return 1;
	}
	public void display_page() {
		string check_s = "";
		z.edit(ref check_s, now_o.check1_s);
		msg_data_o.org_brush_o = z.brush('N');
		msg_data_o.data_s = "{" + (!("" != page_s) ? "" : page_s + " " + page_now + "(" + line_now + ")/" + page_max + " " + record_cnt + "/" + record_max) + "}{" + now_o.length1 + "," + (0 == now_o.length2 ? "" : now_o.length2.ToString()) + "," + now_o.type1_s + (' ' == now_o.type2_c ? "" : "," + now_o.type2_c) + "}{" + check_s + "}" + now_o.title_s;
		display(0, msg_data_o, 3, 1);
	}
	/// <summary>
	/// Fields of the data and START lists are drawn relative to the current record position; other
	/// lists use their absolute positions.
	/// </summary>
	public void display(int i_edit, ic_data i_data_o, string i_kind_s) {
		display(i_edit, i_data_o, z.equal(i_kind_s, "DATA", "START") ? line : 0, z.equal(i_kind_s, "DATA", "START") ? column : 0);
	}
	/// <summary>
	/// Paints plain text at a fixed grid position with the screen font and the colour chosen by
	/// letter.
	/// </summary>
	public void display(string i_s, int i_line, int i_column, int i_length0, char i_color_c) {
		paint_list_o.add(i_s, i_line, i_column, i_length0, z.font_s, z.font_o, z.brush(i_color_c), z);
	}
	public void display(int i_edit) {
		display(i_edit, now_o, line, column);
	}
	/// <summary>
	/// Formats a field's value and queues it for painting at its line and column plus the given
	/// offset. i_edit 0 paints the value raw, 1 and 2 apply numeric and date formatting, and 2 also
	/// keeps the current brush instead of resetting it to the original colour. Hidden 'N' fields
	/// are never drawn.
	/// </summary>
	public void display(int i_edit, ic_data i_data_o, int i_line, int i_column) {
		int pos, group;
		string text_s = i_data_o.data_s;
		if ('N' == i_data_o.mark2_c) {
			return;
		}
		if (0 == i_edit || "" == text_s) {
		} else {
			// Numeric values made up only of '0', '.' and '-' are shown blank, unless type2 is
			// 'Z'.
			if (z.equal(i_data_o.type1_s, "+", "-")) {
				if (!('Z' == i_data_o.type2_c)) {
					pos = 0;
					while (pos < text_s.Length) {
						if (z.equal(text_s[pos], '0', '.', '-')) {
						} else {
							goto L2;
						}
						pos++;
					}
					text_s = "";
					goto L5;
				}
				L2:
				pos = text_s.LastIndexOf('.');
				// Decimals are padded or cut to length2; with length2 0 the fraction is dropped.
				// Example: "3.1" with length2 3 becomes "3.100", "3.14159" becomes "3.141".
				if (0 != i_data_o.length2) {
					if (-1 == pos) {
						pos = text_s.Length;
						text_s += ".";
					}
					if (text_s.Length - pos - 1 < i_data_o.length2) {
						text_s += "".PadRight(i_data_o.length2 - (text_s.Length - pos - 1), '0');
					} else if (text_s.Length - pos - 1 > i_data_o.length2) {
						text_s = text_s.Substring(0, i_data_o.length2 + pos + 1);
					}
				} else if (-1 != pos) {
					text_s = text_s.Substring(0, pos);
				} else {
					pos = text_s.Length;
				}
				// Thousands separators are added unless type2 is 'C', and only when the width
				// leaves room for them. For "1234567.5": 7 integer digits give 2 groups and a
				// first group of 7 % 3 = 1 digit, so the text becomes "1,234,567.5".
				if (!('C' == i_data_o.type2_c)) {
					if (1 < text_s.Length && '-' == text_s[0]) {
						pos--;
					}
					group = (pos - 1) / 3;
					if (0 < group && i_data_o.length0 - text_s.Length >= group) {
						group = pos % 3;
						if (0 == group) {
							group = 3;
						}
						string org_s = text_s;
						text_s = "";
						pos = 0;
						for (; org_s.Length > pos; pos++) {
							text_s += org_s[pos];
							// At the last character or just before the decimal point grouping
							// stops; a leading minus does not count as a digit.
							if (pos + 1 == org_s.Length || '.' == org_s[pos + 1]) {
								group = -1;
							}
							if (-1 != group && '-' != org_s[pos]) {
								group--;
							}
							if (0 == group) {
								text_s += ",";
								group = 3;
							}
						}
					}
				}
				L5:
				text_s = text_s.PadLeft(i_data_o.length0);
				if (i_data_o.length0 < text_s.Length) {
					text_s = "".PadLeft(i_data_o.length0, '?');
				} else if (-1 != (pos = text_s.LastIndexOf('.'))) {
					pos = text_s.Length - 1;
					for (; 0 < pos; pos--) {
						if ('0' == text_s[pos]) {
							text_s = text_s.Substring(0, pos);
						} else if ('.' == text_s[pos]) {
							text_s = text_s.Substring(0, pos);
							break;
						} else {
							break;
						}
					}
				}
			}
			// Date and time values stored as 8, 12, 14 or 17 digits are punctuated by
			// z.datetime_edit; full form is chosen only when the width fits it (10, 16, 19 or 23
			// columns), and date fields keep only the first 8 digits of a 17-digit value.
			if (z.equal(i_data_o.type1_s, "D", "T", "E") && z.equal(text_s.Length, 8, 12, 14, 17)) {
				int sw_full = 0;
				if ("D" == i_data_o.type1_s && 17 == text_s.Length) {
					text_s = text_s.Substring(0, 8);
				}
				if ((8 == text_s.Length && 10 <= i_data_o.length0) || (12 == text_s.Length && 16 <= i_data_o.length0) || (14 == text_s.Length && 19 <= i_data_o.length0) || (17 == text_s.Length && 23 <= i_data_o.length0)) {
					sw_full = 1;
				}
				text_s = z.datetime_edit(text_s, sw_full);
			}
		}
		if (2 != i_edit) {
			i_data_o.brush_o = (Brush)i_data_o.org_brush_o.Clone();
		}
		// Text longer than the display width is cut before painting; z.set_display applies the
		// type2 display rule (for example masking).
		if (text_s.Length > i_data_o.length0) {
			text_s = text_s.Substring(0, i_data_o.length0);
		}
		paint_list_o.add(z.set_display(i_data_o.type2_c, text_s), i_line + i_data_o.line, i_column + i_data_o.column, i_data_o.length0, i_data_o.font_s, i_data_o.font_o, i_data_o.brush_o, z);
	}
	/// <summary>
	/// Parses the script lines of the current program and builds the screen. Returns 0 after
	/// handing control to the password prompt or to begin2 (or when the script holds fewer PROGRAM
	/// lines than the list needs), and 1 on an error, with z.sw_err 9 and z.err2_s naming the
	/// program and sequence.
	/// </summary>
	public int fetch() {
		string[] part_sx = null;
		string dot_name_s = "";
		char type_c = ' ';
		char old_type_c = ' ';
		string key_mark_s = "";
		string input_mark_s = "";
		string set_title_s = "";
		int data_cnt = 0;
		int set_cnt;
		int form_pos = 0;
		int form_end = 0;
		int title_length;
		int set_column = 1;
		int set_line = 4;
		int form_line;
		int sw_check1 = 0;
		int sw_check2 = 0;
		int sw_title = 0;
		int sw_message = 0;
		char[] sign_cx = {
			'+',
			'-'
		};
		string word_s = "";
		string program_no_s = "";
		string work_s = "";
		int work = 0;
		int work2 = 0;
		int cnt;
		int data_line;
		ic_data name_data_o;
		int section_start, section_end, brace;
		int sw_clear, alias_sharp, alias_at, alias_ast, alias_amp;
		string check61_s, table_name_s, alias_table_s, check_kind_s;
		char check_type_c;
		int sw_first_data, form_column, field_length, num_extra;
		string form_s;
		ic_data form_data_o;
		// Every piece of parse state is reset so the same object can be parsed again; menu ('M')
		// and 'T' programs start as NOT programs without needing a PROGRAM line, and 'T' sends
		// section text straight to BEGIN.
		sw_resize = 0;
		sw_form = 0;
		sw_caret_keep = 0;
		form_start = -1;
		data_start = 1;
		set_start = 0;
		z.prog_save_s = "";
		sw_data = SW_NON;
		sw_comment = 0;
		column = 0;
		line = begin_line;
		name_start = 0;
		name2_start = 0;
		repeat_start = 0;
		repeat_max = 0;
		repeat_cnt = 0;
		repeat2_start = 0;
		repeat2_max = 0;
		repeat2_cnt = 0;
		program_cnt = 0;
		keyboard_start_cnt = keyboard_cnt = -1;
		now_cnt = 0;
		sw_program_next = 0;
		set_input_start = 0;
		set_input_end_cnt = data_input_end_cnt = data_key_cnt = -1;
		click_set_top = -1;
		click_set_bottom = -1;
		click_data_top = -1;
		click_data_bottom = -1;
		sw_x_scroll = 0;
		line_start = 4;
		line_occurs = 0;
		line_offset = 1;
		column_max = 0;
		column_occurs = 0;
		form_column_offset = 0;
		column_offset = 0;
		scroll_cnt_start = 0;
		scroll_x_line_top = int.MaxValue;
		scroll_y_line_top = int.MaxValue;
		record_max = sw_y_scroll = 0;
		record_cnt = record_start_cnt = 1;
		sw_set_input = 0;
		sw_set_key_input = 0;
		page_now = 0;
		page_max = 0;
		line_now = 1;
		form_y_max = line_max = z.Y_MAX;
		form_max = form_x_max = form_right_max = scroll_cnt_max = column_max = z.X_MAX;
		program_s = "";
		same_name_kind_s = "";
		wmi_s = "";
		code39_s = "";
		digit11_s = "";
		jan_s = "";
		page_s = "";
		z.sw_program = -1;
		if (z.equal(z.program_c, 'M', 'T')) {
			program_no = 1;
			program_s = "NOT";
		} else {
			program_no = 0;
		}
		if ('T' == z.program_c) {
			job_permission_default_s = job_permission_s = z.menu_permission_s;
			sw_data = SW_ETC;
			section_data_o = w_data_o = (ic_data)etc_a[BEGIN];
			program_s = "NOT";
		}
		// Reads the next script entry: z.program_a holds program number, sequence and text in
		// steps of three, which is why program_cnt moves by 3.
		L0:
		if (program_cnt >= z.program_a.Count) {
			z.prog_s = seq_s = "";
			program_no_s = "";
			goto L33;
		}
		program_no_s = (string)z.program_a[program_cnt];
		seq_s = ((string)z.program_a[program_cnt + 1]).Trim();
		// Loop counters are substituted before parsing: inside REPEAT2 "$$", "$-" and "$+" become
		// the counter, one less and one more, inside REPEAT the same for "##", "#-" and "#+". For
		// example with repeat_cnt 3, "F##=#-" becomes "F3=2". "~~" becomes the menu permission.
		if (0 != repeat2_cnt) {
			z.prog_s = ((string)z.program_a[program_cnt + 2]).Trim().Replace("$$", "" + repeat2_cnt).Replace("$-", "" + (repeat2_cnt - 1)).Replace("$+", "" + (repeat2_cnt + 1));
		} else {
			z.prog_s = ((string)z.program_a[program_cnt + 2]).Trim();
		}
		if (0 != repeat_cnt) {
			z.prog_s = z.prog_s.Replace("##", "" + repeat_cnt).Replace("#-", "" + (repeat_cnt - 1)).Replace("#+", "" + (repeat_cnt + 1));
		}
		z.prog_s = z.prog_s.Replace("~~", z.menu_permission_s);
		z.prog = 0;
		while (true) {
			// Prefixes are consumed one after another in this loop: "*" comments,
			// COMMENT_BEGIN/COMMENT_END blocks, conditions that continue or drop the line, then a
			// section keyword or a NAME=value command.
			if (0 == z.prog_left("*")) {
			} else if (0 == z.prog_left("COMMENT_BEGIN")) {
				sw_comment = 1;
			} else if (0 == z.prog_left("COMMENT_END")) {
				sw_comment = 0;
			} else {
				if (1 == sw_comment) {
				} else if (0 == z.prog_left("=")) {
					if ("" == program_s) {
						break;
					} else if (SW_NON == sw_data) {
						z.err_s = "Not after DATA=,SET=,SQL=,START,STOP_BEFORE,STOP_AFTER,BEGIN_END,END";
						goto L30;
					}
					section_data_o.section_s += z.prog_s.Substring(z.prog) + Environment.NewLine;
					if (SW_BEGIN_END == sw_data) {
						((ic_data)etc_a[END]).section_s += z.prog_s.Substring(z.prog) + Environment.NewLine;
					}
					break;
				}
				// "%NAME+" or "%NAME-" tests a switch in z.sw_a: a switch whose value is "-"
				// counts as '-', anything else (or a missing one) as '+'. A matching sign
				// continues parsing the rest of the line; otherwise the line is dropped.
				if (0 == z.prog_left("%")) {
					name_data_o = null;
					work = z.prog_s.IndexOfAny(sign_cx, z.prog);
					if (z.equal(work, -1, z.prog)) {
						goto L30;
					}
					work_s = z.prog_s.Substring(z.prog, work - z.prog);
					if (0 == z.get_name(ref name_data_o, z.sw_a, work_s)) {
						work_s = name_data_o.data_s;
						if ("-" != work_s) {
							work_s = "+";
						}
					} else {
						work_s = "+";
					}
					z.prog = work + 1;
					if (z.prog_s[work] == work_s[0]) {
						continue;
					}
				} else {
					// Leading digits followed by '+' or '-' compare the REPEAT counter,
					// zero-padded to the digit count; a '$' before the digits uses the REPEAT2
					// counter. See sw_check for the result codes.
					work = z.prog;
					while (z.prog_s.Length > work && '0' <= z.prog_s[work] && '9' >= z.prog_s[work]) {
						work++;
					}
					if (work != z.prog) {
						if (2 == (work = sw_check(work - z.prog, repeat_cnt.ToString("D" + (work - z.prog)), ""))) {
							continue;
						} else if (1 == work) {
							break;
						}
					}
					if (0 == z.prog_left("$")) {
						work = z.prog;
						while (z.prog_s.Length > work && '0' <= z.prog_s[work] && '9' >= z.prog_s[work]) {
							work++;
						}
						if (work != z.prog) {
							if (2 == (work = sw_check(work - z.prog, repeat2_cnt.ToString("D" + (work - z.prog)), ""))) {
								continue;
							} else if (1 == work) {
								break;
							}
						}
					}
					// Further conditions compare fixed-width prefixes against the OS or database
					// name (1 character), language (2), program kind (3, 5, 6), test/real mode (4)
					// and menu kind (10, 11).
					if (2 == (work = sw_check(1, z.OS_S, z.db_s))) {
						continue;
					} else if (1 == work) {
						break;
					}
					if (2 == (work = sw_check(2, z.lang_s, ""))) {
						continue;
					} else if (1 == work) {
						break;
					}
					if (2 == (work = sw_check(3, program_s, ""))) {
						continue;
					} else if (1 == work) {
						break;
					}
					if (2 == (work = sw_check(4, z.test_s, ""))) {
						continue;
					} else if (1 == work) {
						break;
					}
					if (2 == (work = sw_check(5, program_s, ""))) {
						continue;
					} else if (1 == work) {
						break;
					}
					if (2 == (work = sw_check(6, program_s, ""))) {
						continue;
					} else if (1 == work) {
						break;
					}
					if (2 == (work = sw_check(10, "MENU_" + z.menu_kind_s, ""))) {
						continue;
					} else if (1 == work) {
						break;
					}
					if (2 == (work = sw_check(11, "MENU_" + z.menu_kind_s, ""))) {
						continue;
					} else if (1 == work) {
						break;
					}
					if (1 == sw_comment) {
						break;
					}
					// Section keywords only pick which descriptor later '=' lines attach to; the
					// order matters because BEGIN_END must be tried before BEGIN and STOP_AFTER
					// before STOP.
					if ("" != program_s) {
						if (0 == z.prog_left("START")) {
							sw_data = SW_START;
							section_data_o = w_data_o = (ic_data)data_a[START];
							break;
						} else if (0 == z.prog_left("STOP_BEFORE")) {
							sw_data = SW_ETC;
							section_data_o = w_data_o = (ic_data)etc_a[STOP_BEFORE];
							break;
						} else if (0 == z.prog_left("STOP_AFTER") || 0 == z.prog_left("STOP")) {
							sw_data = SW_ETC;
							section_data_o = w_data_o = (ic_data)etc_a[STOP_AFTER];
							break;
						} else if (0 == z.prog_left("BEGIN_END")) {
							sw_data = SW_BEGIN_END;
							section_data_o = w_data_o = (ic_data)etc_a[BEGIN];
							break;
						} else if (0 == z.prog_left("BEGIN")) {
							sw_data = SW_ETC;
							section_data_o = w_data_o = (ic_data)etc_a[BEGIN];
							break;
						} else if (0 == z.prog_left("END")) {
							sw_data = SW_ETC;
							section_data_o = w_data_o = (ic_data)etc_a[END];
							break;
						} else if (0 == z.prog_left("COLOR")) {
							sw_data = SW_ETC;
							section_data_o = w_data_o = (ic_data)etc_a[COLOR];
							break;
						}
					}
					// Lines without "=" are ignored before the current program's PROGRAM line and
					// raise a COMMAND ERROR afterwards unless the word is empty; the first group
					// of commands below is handled even before it.
					if (0 != z.prog_word(ref cmd_s, "=")) {
						if ("" == program_s) {
							break;
						}
					} else {
						cmd_s = cmd_s.ToUpper();
						switch (cmd_s) {
						case "COPY":
							// COPY= replays a NAME block in place: the resume point and the block
							// end are pushed, and L22 pops them when program_cnt reaches that end.
							// An empty block is skipped.
							z.edit(ref z.prog_s, z.prog_s);
							if (0 != data_set(ref name_copy_s)) {
								goto L30;
							}
							z.space_cut(ref name_copy_s);
							if (-1 == (work = name_a.IndexOf(name_copy_s))) {
								z.err_s = "NAME=[" + name_copy_s + "] not found";
								goto L30;
							}
							if ((int)name_end_a[work] <= (int)name_start_a[work]) {
								goto L22;
							}
							copy_save_a.Add(program_cnt + 3);
							copy_end_a.Add((int)name_end_a[work]);
							program_cnt = (int)name_start_a[work];
							goto L0;
						case "DICTIONARY":
							if ("" == program_s) {
								goto L22;
							}
							z.edit(ref z.prog_s, z.prog_s);
							if (0 != data_set(ref word_s)) {
								goto L30;
							}
							if (0 != z.sql_o.set_dictionary(table_a, word_s)) {
								goto L30;
							}
							goto L22;
						case "FORM0":
							break;
						case "FORM1":
							goto L5;
						case "FORM2":
							// FORM2= appends to the last FORM0/FORM1 line, so it is only valid
							// directly after one of them.
							if ("" == program_s) {
								goto L22;
							}
							if (1 != sw_form) {
								z.err_s = "Not after FORM0,FORM1 =";
								goto L30;
							}
							form_a[form_a.Count - 1] = ((string)form_a[form_a.Count - 1]) + z.prog_s.Substring(z.prog);
							sw_form = 0;
							goto L22;
						case "LINE":
							if ("" == program_s) {
								goto L22;
							}
							z.edit(ref z.prog_s, z.prog_s);
							if (0 != data_set(ref word_s)) {
								goto L30;
							}
							if (0 != z.to_int(ref work, word_s, '0')) {
								goto L30;
							}
							line_default = work;
							goto L22;
						case "NAME":
							// NAME= closes any open NAME2 block and any open NAME block at this
							// line, then opens a new one starting at the next entry. An empty
							// block or a duplicate name is an error; an empty name closes without
							// opening.
							if (0 != name2_start) {
								if (name2_start == program_cnt) {
									z.err_s = "NAME=" + name2_name_s + " is Space";
									goto L30;
								}
								name_a.Add(name2_name_s);
								name_start_a.Add(name2_start);
								name_end_a.Add(program_cnt);
								name2_start = 0;
							}
							if (0 != name_start) {
								if (name_start == program_cnt) {
									z.err_s = "NAME=" + name_name_s + " is Space";
									goto L30;
								}
								name_a.Add(name_name_s);
								name_start_a.Add(name_start);
								name_end_a.Add(program_cnt);
								name_start = 0;
							}
							z.edit(ref z.prog_s, z.prog_s);
							if (0 != data_set(ref name_name_s)) {
								goto L30;
							}
							z.space_cut(ref name_name_s);
							if (-1 != name_a.IndexOf(name_name_s)) {
								z.err_s = "Same NAME=" + name_name_s + " found";
								goto L30;
							}
							if ("" != name_name_s) {
								name_start = program_cnt + 3;
							}
							goto L22;
						case "NAME2":
							// NAME2= opens a second, independent block that may overlap NAME; it
							// is ignored while a COPY is replaying, so replayed text does not
							// define names again.
							if (copy_save_a.Count > 0) {
								goto L22;
							}
							if (0 != name2_start) {
								if (name2_start == program_cnt) {
									z.err_s = "NAME=" + name2_name_s + " is Space";
									goto L30;
								}
								name_a.Add(name2_name_s);
								name_start_a.Add(name2_start);
								name_end_a.Add(program_cnt);
								name2_start = 0;
							}
							z.edit(ref z.prog_s, z.prog_s);
							if (0 != data_set(ref name2_name_s)) {
								goto L30;
							}
							z.space_cut(ref name2_name_s);
							if (-1 != name_a.IndexOf(name2_name_s) || "" != name2_name_s && name_name_s == name2_name_s) {
								z.err_s = "Same name=" + name2_name_s + " found";
								goto L30;
							}
							if ("" != name2_name_s) {
								name2_start = program_cnt + 3;
							}
							goto L22;
						case "PERMISSION":
							goto L7;
						case "JOB_PERMISSION":
							goto L7;
						case "PROGRAM":
							// PROGRAM lines are counted: earlier ones are skipped, the one whose
							// count equals the length of the program list is parsed, and meeting
							// one more after it sets sw_program_next and ends the parse.
							if ('M' == z.program_c) {
								z.err_s = "menu not use";
								goto L30;
							} else if (program_no == z.program_list_o.a.Count) {
								sw_program_next = 1;
								goto L33;
							}
							program_no++;
							if (program_no < z.program_list_o.a.Count) {
								goto L22;
							}
							job_permission_default_s = job_permission_s = z.menu_permission_s;
							// The value is "kind,alias,table": kind must be OUTPUT, INPUT or NOT
							// (blank takes the menu kind); the alias gets a leading '&' if missing
							// and may not start with "&S". INPUT programs also include data_a[0],
							// the START column, in the fields they lay out.
							part_sx = z.prog_s.Substring(z.prog).Split(',');
							program_s = part_sx[0].Trim().ToUpper();
							z.edit(ref program_s, program_s);
							if ("" == program_s) {
								program_s = z.menu_kind_s;
							}
							if ("OUTPUT" != program_s && "INPUT" != program_s && "NOT" != program_s) {
								z.err_s = "Not in['OUTPUT','INPUT','NOT']";
								goto L30;
							}
							if ("INPUT" == program_s) {
								data_start = 0;
							}
							if (2 < part_sx.Length) {
								part_sx[1] = part_sx[1].Trim();
								table_s = part_sx[2].Trim();
								if (!part_sx[1].StartsWith("&")) {
									part_sx[1] = "&" + part_sx[1];
								}
								if (part_sx[1].StartsWith("&S")) {
									z.err_s = "NG &S...";
									goto L30;
								}
								table_alias_s = part_sx[1].Substring(1);
								z.edit(ref word_s, table_s);
								if (0 != z.sql_o.set_table(table_a, part_sx[1], word_s, usr_s)) {
									goto L30;
								}
							}
							sw_data = SW_ETC;
							section_data_o = w_data_o = (ic_data)etc_a[BEGIN];
							sel_s = z.inp_out_s;
							goto L22;
						case "REPEAT":
							// REPEAT= both closes and opens a loop: meeting it again while the
							// inner REPEAT2 or outer REPEAT counter is below its maximum jumps
							// back to the loop start. Otherwise "max,start" is read, default start
							// 1: REPEAT=3 runs the block with counter 1, 2, 3, and a start above
							// max runs it once without a counter.
							if (repeat2_cnt < repeat2_max) {
								goto L23;
							}
							repeat2_cnt = repeat2_max = repeat2_start = 0;
							if (repeat_cnt < repeat_max) {
								goto L24;
							}
							repeat_cnt = repeat_max = repeat_start = 0;
							z.edit(ref z.prog_s, z.prog_s);
							if (0 != data_set(ref word_s)) {
								goto L30;
							}
							z.space_cut(ref word_s);
							part_sx = word_s.Split(',');
							work = 0;
							work2 = 1;
							if (0 < part_sx.Length && -1 == (work = repeat(part_sx[0]))) {
								goto L30;
							}
							if (1 < part_sx.Length && -1 == (work2 = repeat(part_sx[1]))) {
								goto L30;
							}
							if (work >= work2) {
								repeat_max = work;
								repeat_cnt = work2;
								repeat_start = program_cnt + 3;
							}
							goto L22;
						case "REPEAT2":
							if (repeat2_cnt < repeat2_max) {
								goto L23;
							}
							repeat2_cnt = repeat2_max = repeat2_start = 0;
							z.edit(ref z.prog_s, z.prog_s);
							if (0 != data_set(ref word_s)) {
								goto L30;
							}
							z.space_cut(ref word_s);
							part_sx = word_s.Split(',');
							work = 0;
							work2 = 1;
							if (0 < part_sx.Length && -1 == (work = repeat(part_sx[0]))) {
								goto L30;
							}
							if (1 < part_sx.Length && -1 == (work2 = repeat(part_sx[1]))) {
								goto L30;
							}
							if (work >= work2) {
								repeat2_max = work;
								repeat2_cnt = work2;
								repeat2_start = program_cnt + 3;
							}
							goto L22;
						case "TABLE":
							if ("" == program_s) {
								goto L22;
							}
							z.edit(ref z.prog_s, z.prog_s);
							if (0 != data_set(ref word_s)) {
								goto L30;
							}
							part_sx = word_s.Split(',');
							if (2 > part_sx.Length) {
								z.err_s = "Comma Not Found";
								goto L30;
							}
							word_s = part_sx[0].Trim();
							if (!word_s.StartsWith("&")) {
								word_s = "&" + word_s;
							}
							if (word_s.StartsWith("&S")) {
								z.err_s = "NG &S...";
								goto L30;
							}
							if (0 != z.sql_o.set_table(table_a, word_s, part_sx[1].Trim(), usr_s)) {
								goto L30;
							}
							goto L22;
						// MINUS=%NAME and PLUS=%NAME set a switch in z.sw_a to "-" or "+", for
						// later "%NAME" conditions.
						case "MINUS":
							z.edit(ref z.prog_s, z.prog_s);
							if (0 != data_set(ref word_s)) {
								goto L30;
							}
							z.space_cut(ref word_s);
							if (word_s.Length < 2 || '%' != word_s[0]) {
								goto L30;
							}
							z.set_name_data(z.sw_a, word_s.Substring(1), "-");
							goto L22;
						case "PLUS":
							z.edit(ref z.prog_s, z.prog_s);
							if (0 != data_set(ref word_s)) {
								goto L30;
							}
							z.space_cut(ref word_s);
							if (word_s.Length < 2 || '%' != word_s[0]) {
								goto L30;
							}
							z.set_name_data(z.sw_a, word_s.Substring(1), "+");
							goto L22;
						default:
							goto L8;
						}
						if ("" == program_s) {
							break;
						}
						// FORM0 records where the repeated record layout begins; FORM lines before
						// it become the fixed header.
						if (-1 == form_start) {
							form_start = form_a.Count;
						}
						L5:
						if ("" == program_s) {
							break;
						}
						form_a.Add(z.prog_s.Substring(z.prog));
						sw_form = 1;
						break;
						L7:
						if ("" == program_s) {
							break;
						}
						if ('M' == z.program_c) {
							z.err_s = "menu not use";
							goto L30;
						}
						z.edit(ref z.prog_s, z.prog_s);
						if (0 != data_set(ref word_s)) {
							goto L30;
						}
						// PERMISSION= and JOB_PERMISSION= take exactly four characters and must
						// pass z.menu_check; the value is also used to strip prefixes from field
						// titles.
						if (4 != word_s.Length) {
							z.err_s = "JOB_PERMISSION= LENGTH(4) NG(" + word_s + ")";
							goto L30;
						}
						if (!z.menu_check("JOB_PERMISSION=", 0)) {
							goto L30;
						}
						job_permission_default_s = job_permission_s = word_s;
						break;
						L8:
						if ("" == program_s) {
							break;
						}
						switch (cmd_s) {
						case "WORK":
							sw_data = SW_WORK;
							// WORK, DATA and SET create a new descriptor and continue at L11 to
							// parse its definition; WORK keeps the CHECK/TITLE/MESSAGE flags so
							// those continue on the previous field.
							work_a.Add(w_data_o = new ic_data(z));
							goto L11;
						case "CHECK1":
							if (!z.equal(sw_data, SW_DATA, SW_SET, SW_WORK)) {
								z.err_s = "Not after data= or set=";
								goto L30;
							}
							// The first CHECK1 line of a field replaces its check1 text, later
							// ones append; CHECK1 and CHECK2 clear each other, so a field keeps
							// one or the other. OUTPUT programs keep them only on set fields.
							if (0 == sw_check1) {
								sw_check1 = 1;
								section_data_o.check1_s = "";
							}
							if ("OUTPUT" != program_s || SW_SET == sw_data) {
								section_data_o.check1_s += z.prog_s.Substring(z.prog);
								section_data_o.check2_s = "";
							}
							goto L22;
						case "CHECK2":
							if (!z.equal(sw_data, SW_DATA, SW_SET, SW_WORK)) {
								z.err_s = "Not after data= or set=";
								goto L30;
							}
							if (0 == sw_check2) {
								sw_check2 = 1;
								section_data_o.check2_s = "";
							}
							if ("OUTPUT" != program_s || SW_SET == sw_data) {
								section_data_o.check2_s += ((z.prog_s.Substring(z.prog).StartsWith(",") || "" == section_data_o.check2_s) ? "" : " ") + z.prog_s.Substring(z.prog);
								section_data_o.check1_s = "";
							}
							goto L22;
						case "CLICK":
							if (!z.equal(sw_data, SW_DATA, SW_SET, SW_WORK)) {
								z.err_s = "Not after data= or set=";
								goto L30;
							}
							section_data_o.click_s += z.prog_s.Substring(z.prog);
							goto L22;
						case "DATA":
							sw_data = SW_DATA;
							data_a.Add(section_data_o = w_data_o = new ic_data(z));
							goto L11;
						case "SET":
							sw_data = SW_SET;
							set_a.Add(section_data_o = w_data_o = new ic_data(z));
							goto L11;
						case "SQL":
							if ('M' == z.program_c) {
								z.err_s = "menu not use";
								goto L30;
							}
							// SQL= lines accumulate the query text that run_sql edits and runs;
							// '=' lines after it continue the SQL section script, not the query.
							sql_s += z.prog_s.Substring(z.prog) + Environment.NewLine;
							sw_data = SW_ETC;
							section_data_o = w_data_o = (ic_data)etc_a[SQL];
							goto L22;
						case "CONTROL":
							z.edit(ref z.prog_s, z.prog_s);
							z.prog_word(ref word_s, "\t");
							part_sx = word_s.Split(',');
							work = 0;
							// CONTROL= takes a comma list of words from control_sx. The SQL_ words
							// also pass z.menu_check and choose the query source.
							while (part_sx.Length > work) {
								if ("" == part_sx[work].Trim()) {
								} else {
									if (-1 == (work2 = Array.IndexOf(control_sx, part_sx[work].Trim()))) {
										z.err_s = "NG[" + part_sx[work].Trim() + "]";
										goto L30;
									}
									control_ix[work2] = 1;
									if (z.equal(work2, C_SQL_DBO, C_SQL_OUT, C_SQL_LOGIN, C_SQL_TEST)) {
										if (!z.menu_check("CONTROL=" + part_sx[work].Trim(), 0)) {
											goto L30;
										}
										if (work2 == C_SQL_DBO) {
											sel_s = "DBO";
										} else if (work2 == C_SQL_OUT) {
											sel_s = "OUT";
										} else if (work2 == C_SQL_LOGIN) {
											sel_s = "LOGIN";
										} else if (work2 == C_SQL_TEST) {
											sel_test_s = "TEST";
										}
									}
								}
								work++;
							}
							goto L22;
						case "MESSAGE":
							if (!z.equal(sw_data, SW_DATA, SW_SET, SW_WORK)) {
								z.err_s = "Not after data=,set=";
								goto L30;
							}
							if (0 == sw_message) {
								sw_message = 1;
								section_data_o.message_s = "";
							}
							section_data_o.message_s += z.prog_s.Substring(z.prog);
							goto L22;
						case "TITLE":
							if (!z.equal(sw_data, SW_DATA, SW_SET, SW_WORK)) {
								z.err_s = "Not after data=,set=";
								goto L30;
							}
							if (0 == sw_title) {
								sw_title = 1;
								section_data_o.title_s = "";
							}
							section_data_o.title_s += z.prog_s.Substring(z.prog);
							z.edit(ref section_data_o.title_s, section_data_o.title_s);
							goto L22;
						default:
							break;
						}
					}
					if ("" == cmd_s) {
						break;
					}
					z.err_s = "COMMAND ERROR[" + cmd_s + "]";
					goto L30;
					// A field definition reads
					// "{marks,alias,filler,colour}NAME{length1,length2,type1,type2}{check1}{check2}{message}{{section}}title",
					// where every part after the name is optional.
					L11:
					if ("WORK" != cmd_s) {
						sw_message = sw_title = sw_check2 = sw_check1 = 0;
					}
					z.edit(ref z.prog_s, z.prog_s);
					if (0 != z.prog_left("{")) {
						part_sx = "".Split(',');
					} else {
						if (0 != z.prog_word(ref word_s, "}")) {
							goto L30;
						}
						if (0 != z.edit(ref word_s, word_s)) {
							goto L30;
						}
						part_sx = word_s.Split(',');
					}
					word_s = part_sx[0].Trim();
					if (0 < part_sx.Length && "" != part_sx[0].Trim()) {
						work = 0;
						// Marks: 'K' or '*' go to mark1, 'O', 'N', '/' or '!' to mark2, and
						// comparison marks to mark3, allowing "=", "<", ">", "<=", ">=", "<>",
						// "L", "I" or "E". A repeated mark1 or mark2 or an invalid order is an
						// error.
						for (; word_s.Length > work; work++) {
							if ('K' == word_s[work] && SW_DATA == sw_data) {
								order_count = data_a.Count - 1;
							}
							if (z.equal(word_s[work], 'K', '*')) {
								if (' ' != w_data_o.mark1_c) {
									goto L28;
								}
								w_data_o.mark1_c = word_s[work];
							} else if (z.equal(word_s[work], 'O', 'N', '/', '!')) {
								if (' ' != w_data_o.mark2_c) {
									goto L28;
								}
								w_data_o.mark2_c = word_s[work];
								if ('O' == word_s[work]) {
									w_data_o.org_color("L", z);
								}
							} else if ('=' == word_s[work]) {
								if (!z.equal(w_data_o.mark3_s, "", "<", ">")) {
									goto L28;
								}
								w_data_o.mark3_s += word_s[work];
							} else if ('>' == word_s[work]) {
								if (!z.equal(w_data_o.mark3_s, "", "<")) {
									goto L28;
								}
								w_data_o.mark3_s += word_s[work];
							} else if (z.equal(word_s[work], '<', 'L', 'I', 'E')) {
								if ("" != w_data_o.mark3_s) {
									goto L28;
								}
								w_data_o.mark3_s += word_s[work];
							} else {
								goto L28;
							}
						}
					}
					if (1 < part_sx.Length) {
						if ("" != part_sx[1].Trim()) {
							w_data_o.alias_s = part_sx[1].Trim();
						}
					}
					// Filler is the number of extra columns left after a set field; it must be
					// numeric.
					if (2 < part_sx.Length && "" != part_sx[2].Trim() && 0 != z.to_int(ref w_data_o.filler, part_sx[2].Trim(), '+')) {
						goto L29;
					}
					if (3 < part_sx.Length && "" != part_sx[3].Trim()) {
						w_data_o.org_color(part_sx[3].Trim(), z);
					}
					if (0 != z.prog_word(ref word_s, "{")) {
						if (z.prog_s.Length > z.prog) {
							word_s = z.prog_s.Substring(z.prog);
							z.prog = z.prog_s.Length;
						}
					}
					word_s = word_s.ToUpper();
					// Field names may not start with a character that set_data treats as a lookup
					// prefix.
					if (word_s.StartsWith("_") || word_s.StartsWith("#") || word_s.StartsWith("&") || word_s.StartsWith("@") || word_s.StartsWith("!") || word_s.StartsWith("^")) {
						z.err_s = "Data name (" + word_s + ") NG(_,#,&,@,!,^)";
						goto L30;
					}
					// A "$NAME" field takes its starting value from an earlier program in the list
					// (DATA fields only in NOT programs), and a "SET{NAME=$NAME};" step is queued
					// for the front of BEGIN to refresh it.
					if (word_s.StartsWith("$")) {
						word_s = word_s.Substring(1).Trim();
						if ("NOT" == program_s && "DATA" == cmd_s || "DATA" != cmd_s) {
							if (0 != old_data(ref w_dummy_o, ref w_data_o.data_s, ref old_type_c, word_s)) {
								goto L25;
							}
							ic_data begin_o = (ic_data)etc_a[BEGIN];
							begin_o.check2_s = begin_o.check2_s + "SET{" + word_s + "=$" + word_s + "};";
						} else {
							goto L25;
						}
					}
					// Names must be unique across data, set, work and dictionary entries;
					// find_name returns nonzero when the name is new.
					if (0 != find_name(ref w_data_dummy_o, ref same_name_kind_s, word_s)) {
						w_data_o.name_s = word_s;
					} else {
						z.err_s = "Same data name[" + word_s + "]" + same_name_kind_s;
						goto L30;
					}
					dot_name_s = z.dot_string(w_data_o.name_s);
					// The default title strips the job permission prefix: with permission "ABCD",
					// "ABCD_NAME" becomes "NAME" and "ABCDNAME" becomes "NAME".
					if (dot_name_s.Length > 6 && dot_name_s.StartsWith(job_permission_s + "_")) {
						w_data_o.title_s = dot_name_s.Substring(5);
					} else if (dot_name_s.Length > 5 && dot_name_s.StartsWith(job_permission_s)) {
						w_data_o.title_s = dot_name_s.Substring(4);
					} else {
						w_data_o.title_s = dot_name_s;
					}
					if (0 != z.prog_word(ref word_s, "}")) {
						goto L30;
					}
					if (0 != z.edit(ref word_s, word_s)) {
						goto L30;
					}
					part_sx = word_s.Split(',');
					work = 0;
					for (; part_sx.Length > work; work++) {
						word_s = part_sx[work].Trim();
						// Length entries starting with '$' are looked up through set_data, so
						// widths can come from variables.
						if ("" != word_s && '$' == word_s[0] && 0 != set_data(ref part_sx[work], ref type_c, word_s)) {
							goto L30;
						}
					}
					if (0 < part_sx.Length && 0 != z.to_int(ref w_data_o.length1, part_sx[0].Trim(), '+')) {
						goto L30;
					}
					if (1 < part_sx.Length && 0 != z.to_int(ref w_data_o.length2, part_sx[1].Trim(), '+')) {
						goto L30;
					}
					if (2 < part_sx.Length) {
						w_data_o.type1_s = "" == part_sx[2].Trim() ? " " : part_sx[2].Trim();
						if (1 < w_data_o.type1_s.Length) {
							// A multi-character type1 may not contain the letters that mark
							// numeric, date, float or time types.
							if (-1 != w_data_o.type1_s.IndexOf('+') || -1 != w_data_o.type1_s.IndexOf('-') || -1 != w_data_o.type1_s.IndexOf('D') || -1 != w_data_o.type1_s.IndexOf('F') || -1 != w_data_o.type1_s.IndexOf('T') || -1 != w_data_o.type1_s.IndexOf('E')) {
								z.err_s = "type1[" + part_sx[2].Trim() + "] error";
								goto L30;
							}
						}
					}
					if (3 < part_sx.Length) {
						word_s = part_sx[3].Trim();
						if ("" != word_s) {
							if (z.equal(w_data_o.type1_s, "+", "-")) {
								if (z.equal(word_s, "C", "Z")) {
									w_data_o.type2_c = word_s[0];
								} else {
									z.err_s = "type2[" + part_sx[3].Trim() + "] error";
									goto L30;
								}
							} else if (z.equal(word_s, "I", "L", "K", "X", "*")) {
								w_data_o.type2_c = word_s[0];
							} else {
								z.err_s = "type2[" + part_sx[3].Trim() + "] error";
								goto L30;
							}
						}
					}
					// Display width (length0) derives from length1, capped at 80 unless the field
					// is hidden. For "-" with length1 7 and length2 2: 7 + 1 sign + 1 point + (7 -
					// 1 - 2) / 3 commas = 10. Dates of 8 or 9 become 10; time of 12-13 become 16,
					// 14-16 become 19, 17-22 become 23.
					w_data_o.length0 = w_data_o.length1;
					if (0 != w_data_o.length0) {
						if ('N' != w_data_o.mark2_c && 80 < w_data_o.length1) {
							w_data_o.length0 = 80;
						}
						switch (w_data_o.type1_s[0]) {
						case '-':
							w_data_o.length0++;
							goto case '+';
						case '+':
							if (0 < w_data_o.length2) {
								w_data_o.length0++;
							}
							if (!('C' == w_data_o.type2_c)) {
								w_data_o.length0 += (w_data_o.length1 - 1 - w_data_o.length2) / 3;
							}
							break;
						case 'D':
							if (7 < w_data_o.length0 && 10 > w_data_o.length0) {
								w_data_o.length0 = 10;
							}
							break;
						case 'E':
						case 'T':
							if (11 < w_data_o.length0 && 14 > w_data_o.length0) {
								w_data_o.length0 = 16;
							} else if (13 < w_data_o.length0 && 17 > w_data_o.length0) {
								w_data_o.length0 = 19;
							} else if (16 < w_data_o.length0 && 23 > w_data_o.length0) {
								w_data_o.length0 = 23;
							}
							break;
						default:
							break;
						}
					}
					// The three optional brace groups fill check1, check2 and message in order; a
					// doubled brace starts the section at once and ends the groups.
					if (0 == z.prog_left("{")) {
						section_start = z.prog;
						if (0 == z.prog_left("{")) {
							goto L19;
						}
						z.prog = section_start;
						if (0 != z.prog_word(ref word_s, "}")) {
							goto L30;
						}
						w_data_o.check1_s = word_s;
					}
					if (0 == z.prog_left("{")) {
						section_start = z.prog;
						if (0 == z.prog_left("{")) {
							goto L19;
						}
						z.prog = section_start;
						if (0 != z.prog_word(ref word_s, "}")) {
							goto L30;
						}
						w_data_o.check2_s = word_s;
					}
					if (0 == z.prog_left("{")) {
						section_start = z.prog;
						if (0 == z.prog_left("{")) {
							goto L19;
						}
						z.prog = section_start;
						if (0 != z.prog_word(ref word_s, "}")) {
							goto L30;
						}
						w_data_o.message_s = word_s;
					}
					section_start = z.prog;
					if (0 != z.prog_left("{") || 0 != z.prog_left("{")) {
						z.prog = section_start;
						goto L21;
					}
					// The section is read up to a doubled closing brace; inner single braces are
					// kept, and the final one is excluded from section_s.
					L19:
					section_start = z.prog;
					L20:
					if (0 != z.prog_word(ref word_s, "}")) {
						goto L30;
					}
					section_end = z.prog;
					if (0 != z.prog_left("}")) {
						goto L20;
					}
					w_data_o.section_s = z.prog_s.Substring(section_start, section_end - section_start - 1).Trim();
					L21:
					if (z.prog_s.Length > z.prog) {
						w_data_o.title_s = z.prog_s.Substring(z.prog);
					}
					// Fields named Z_... with no mark1 become '*' and display-only 'O'.
					if (' ' == w_data_o.mark1_c && dot_name_s.StartsWith("Z_")) {
						w_data_o.mark1_c = '*';
						if (' ' == w_data_o.mark2_c) {
							w_data_o.mark2_c = 'O';
						}
					}
					// Key fields are listed in program_name_key_s and non-key data fields in
					// program_name_data_s; these comma lists become the column lists of the
					// generated INSERT and SELECT.
					if ('K' == w_data_o.mark1_c && "WORK" != cmd_s) {
						if ("DATA" == cmd_s) {
							data_key_cnt = data_a.Count - 1;
						}
						program_name_key_s += program_name_key_sep_s + dot_name_s;
						program_name_key_sep_s = ",";
					} else if (' ' == w_data_o.mark1_c && "DATA" == cmd_s) {
						program_name_data_s += program_name_data_sep_s + dot_name_s;
						program_name_data_sep_s = ",";
						if (2 == control_ix[C_3]) {
							control_ix[C_3] = 0;
						}
					}
					if ("DATA" == cmd_s) {
						data_name_all_s += data_name_all_sep_s + w_data_o.name_s;
						data_name_all_sep_s = ",";
					}
					// The last input field of each list is remembered for the end-of-entry
					// handling in main.
					if (z.equal(w_data_o.mark2_c, ' ', '/', '!')) {
						if ("DATA" == cmd_s) {
							data_input_end_cnt = data_a.Count - 1;
						} else if ("SET" == cmd_s) {
							set_input_end_cnt = set_a.Count - 1;
						}
					}
					sw_clear = alias_sharp = alias_at = alias_ast = alias_amp = 0;
					z.x_s = z.alias(ref alias_sharp, ref alias_at, ref alias_ast, ref alias_amp, w_data_o.alias_s);
					check61_s = "";
					table_name_s = "";
					alias_table_s = "";
					check_kind_s = "";
					check_type_c = ' ';
					// When the table dictionary marks this field as a lookup (SECTION1/2,
					// LISTBOX...), its section and checks are cleared if the lookup points at the
					// program's own table or the alias has no '&' target; otherwise the alias
					// table must be the lookup table.
					if (0 == set_data(ref check_kind_s, ref check_type_c, "&" + table_alias_s + ".CHECK&" + dot_name_s) && z.equal(check_kind_s, "SECTION1", "SECTION2", "LISTBOX1", "LISTBOX21", "LISTBOX22") && 0 == set_data(ref check61_s, ref check_type_c, "&" + table_alias_s + ".CHECK61&" + dot_name_s)) {
						z.edit(ref check61_s, check61_s);
						z.edit(ref table_name_s, table_s);
						if (check61_s == table_name_s) {
							sw_clear = 9;
						} else if (alias_amp == 0 || "" == z.x_s) {
							sw_clear = 9;
						} else if (0 == set_data(ref alias_table_s, ref check_type_c, "&" + z.x_s + ".TABLE")) {
							z.edit(ref table_name_s, alias_table_s);
							if (check61_s != table_name_s) {
								z.err_s = "(&" + z.x_s + ")!='" + z.dot_string(alias_table_s) + "' TABLE NAME NG";
								goto L30;
							}
							// With a * in the alias the lookup is turned off: listbox sections are
							// dropped, and a SECTION2 SQL_SET{...} keeps its braces but loses the
							// body.
							if (0 != alias_ast) {
								if (check_kind_s.StartsWith("LISTBOX")) {
									w_data_o.section_s = "";
								} else if ("SECTION2" == check_kind_s) {
									if (w_data_o.section_s.StartsWith("SQL_SET{")) {
										if (7 < (brace = w_data_o.section_s.IndexOf('}'))) {
											w_data_o.section_s = w_data_o.section_s.Substring(0, 8) + w_data_o.section_s.Substring(brace);
										}
									}
								}
							}
						}
					}
					if (9 == sw_clear) {
						w_data_o.section_s = w_data_o.check2_s = w_data_o.check1_s = "";
					}
					// Set fields with an @ in the alias build their own WHERE fragment from the entered
					// text as a LIKE prefix. An empty entry gives an empty fragment.
					if (SW_SET == sw_data) {
						if (0 != alias_at && "" != z.x_s) {
							w_data_o.section_s = "IF{_DATA=}SET{" + w_data_o.name_s + "@WHERE=};IF{_DATA!=}SET{" + w_data_o.name_s + "@WHERE='?_X?." + z.dot_string(w_data_o.name_s) + " LIKE " + z.sql_nchar(w_data_o) + "''?_DATA?%'''};";
						}
					}
				}
			}
			break;
		}
		L22:
		program_cnt += 3;
		while (true) {
			if (0 >= copy_end_a.Count) {
				break;
			}
			if ((int)copy_end_a[copy_end_a.Count - 1] != program_cnt) {
				break;
			}
			program_cnt = (int)copy_save_a[copy_save_a.Count - 1];
			copy_end_a.RemoveAt(copy_end_a.Count - 1);
			copy_save_a.RemoveAt(copy_save_a.Count - 1);
		}
		goto L0;
		// Loop back: the counter is increased and parsing restarts at the loop start; L0 then
		// substitutes the new counter value.
		L23:
		repeat2_cnt++;
		program_cnt = repeat2_start;
		goto L0;
		L24:
		repeat_cnt++;
		program_cnt = repeat_start;
		goto L0;
		L25:
		z.err_s = "name[" + word_s + "] error";
		goto L30;
		// part_sx[0] still holds the mark text and work the failing position, so the message names
		// the offending mark.
		L28:
		z.err_s = "mark[" + part_sx[0][work] + "] error";
		goto L30;
		L29:
		z.err_s = "filler[" + part_sx[2].Trim() + "] not numeric or < 1";
		L30:
		if ("" == program_no_s) {
			z.err2_s = "";
		} else {
			// The error detail names the program, the sequence padded to six digits, and the
			// script text being parsed.
			z.err2_s = (string)z.program_name_a[System.Convert.ToInt32(program_no_s)] + " [" + seq_s.PadLeft(6, '0') + "] " + z.prog_s;
		}
		z.err3_s = "";
		goto L32;
		L31:
		z.err2_s = z.err3_s = "";
		L32:
		z.sw_err = 9;
		return 1;
		// End of script: open loops are finished first; a list that expects more programs than
		// PROGRAM lines found hands over by setting sw_program.
		L33:
		if (repeat2_cnt < repeat2_max) {
			goto L23;
		}
		if (repeat_cnt < repeat_max) {
			goto L24;
		}
		if (program_no < z.program_list_o.a.Count) {
			z.sw_program = z.program_list_o.a.Count - 1;
			return 0;
		}
		((ic_data)etc_a[BEGIN]).section_s = ((ic_data)etc_a[BEGIN]).check2_s + ((ic_data)etc_a[BEGIN]).section_s;
		((ic_data)etc_a[BEGIN]).check2_s = "";
		for (cnt = 1; set_a.Count > cnt; cnt++) {
			w_data_o = (ic_data)set_a[cnt];
			if ('K' == w_data_o.mark1_c && 'O' != w_data_o.mark2_c) {
				sw_set_key_input = 1;
			}
			if ('K' == w_data_o.mark1_c) {
				key_mark_s = "+";
			} else {
				key_mark_s = "*";
			}
			if (z.equal(w_data_o.mark2_c, ' ', '!', '/')) {
				sw_set_input = 1;
				input_mark_s = "#";
				if (0 == set_start) {
					set_input_start = cnt;
				}
				set_start = 1;
			} else if ('N' == w_data_o.mark2_c) {
				if (0 == w_data_o.length0) {
					w_data_o.length0 = 80;
				}
				continue;
			} else {
				input_mark_s = "=";
			}
			z.edit(ref w_data_o.title_s, w_data_o.title_s);
			set_title_s = w_data_o.title_s + key_mark_s + input_mark_s;
			title_length = z.form_length(set_title_s);
			if (0 == w_data_o.length0) {
				work2 = z.X_MAX - (set_column + title_length);
				if (1 > work2) {
					work2 = 79 - title_length;
				}
				w_data_o.length0 = work2;
				w_data_o.length1 = work2;
			}
			if (-1 == click_set_top) {
				click_set_top = set_line;
			}
			if (z.X_MAX < set_column + title_length + (81 > title_length + w_data_o.length0 ? w_data_o.length0 : 0)) {
				set_line++;
				set_column = 1;
			}
			display(set_title_s, set_line, set_column, title_length, 'N');
			set_column += title_length;
			if (z.X_MAX < set_column + w_data_o.length0) {
				set_line++;
				set_column = 1;
			}
			if (13 < set_line) {
				z.err_s = "[set=]Display 10 Line over";
				goto L30;
			}
			w_data_o.line = set_line;
			w_data_o.column = set_column + (1 == set_column ? 0 : 1);
			set_column += w_data_o.length0;
			set_column += 1 + w_data_o.filler;
			click_set_bottom = set_line;
		}
		if (-1 == click_set_top) {
			click_set_bottom = 2;
			click_set_top = 2;
		}
		if (-1 != data_input_end_cnt) {
			// The last data input field gets '/' when it had no mark2, so Down stops there.
			if (' ' == ((ic_data)data_a[data_input_end_cnt]).mark2_c) {
				((ic_data)data_a[data_input_end_cnt]).mark2_c = '/';
			}
		}
		sw_first_data = 0;
		work2 = 0;
		data_cnt = 0;
		// Each FORM line is rewritten so every run of '@' becomes a tab followed by a character
		// whose code is the run length: "Qty @@@@ Price" becomes "Qty " + tab + (char)4 + "
		// Price".
		for (cnt = 0; cnt < form_a.Count; cnt++) {
			form_column = 1;
			form_s = ((string)form_a[cnt]).Replace('\t', ' ');
			work_s = "";
			form_pos = form_end = 0;
			for (; form_pos < form_s.Length; form_pos = work2) {
				if (-1 == (form_end = form_s.IndexOf('@', form_pos))) {
					work_s += form_s.Substring(form_pos);
					break;
				}
				work2 = form_end;
				for (; work2 < form_s.Length; work2++) {
					if (!('@' == form_s[work2])) {
						break;
					}
				}
				work_s += form_s.Substring(form_pos, form_end - form_pos)
				 + '\t'
				 + (char)(work2 - form_end);
			}
			z.edit(ref work_s, work_s);
			form_pos = form_end = 0;
			// The rewritten line is split at tabs: text between markers becomes a form_data_a
			// label at its column, and each marker binds the next non-hidden data field to that
			// line and column.
			while (form_pos < work_s.Length) {
				if (-1 == (form_end = work_s.IndexOf('\t', form_pos))) {
					form_end = work_s.Length;
				} else {
					if (-1 == form_start) {
						form_start = cnt;
					}
					if (0 == sw_first_data) {
						sw_first_data = 1;
					}
				}
				while (work_s.Length > form_pos && ' ' == work_s[form_pos]) {
					form_pos++;
					form_column++;
				}
				if (form_pos < form_end) {
					form_data_o = new ic_data(z);
					form_data_o.data_s = work_s.Substring(form_pos, form_end - form_pos);
					form_data_o.line = cnt;
					form_data_o.column = form_column;
					if (0 < form_end && ' ' != work_s[form_end - 1]) {
						form_column++;
					}
					form_column += z.form_length(form_data_o.data_s);
					form_data_o.data_s = form_data_o.data_s.TrimEnd(new char[0]);
					form_data_o.length0 = z.form_length(form_data_o.data_s);
					form_data_o.length1 = z.form_length(form_data_o.data_s);
					form_data_o.org_color("N", z);
					if (0 < form_data_o.length0) {
						form_data_a.Add(form_data_o);
					}
					if (81 < form_column) {
						z.err_s = "FORM_LENGTH(" + form_column + ")>80("
								+ (string)form_a[cnt] + ")[" + cnt + "]";
						goto L31;
					}
				}
				if (form_end == work_s.Length) {
					break;
				}
				data_cnt++;
				while (data_cnt < data_a.Count && 'N' == ((ic_data)data_a[data_cnt]).mark2_c) {
					data_cnt++;
				}
				if (data_cnt >= data_a.Count) {
					break;
				}
				// The first bound field fixes the row of data_a[0]; INPUT rows keep their first 13
				// columns for the START column and message, OUTPUT rows with the 0 control keep 2.
				if (1 == sw_first_data) {
					sw_first_data = 2;
					if ("INPUT" == program_s) {
						if (form_column < 14) {
							form_column = 14;
						}
					} else if ("OUTPUT" == program_s && 1 == control_ix[C_0]) {
						if (form_column < 3) {
							form_column = 3;
						}
					}
					((ic_data)data_a[0]).line = cnt;
				}
				if (0 == ((ic_data)data_a[data_cnt]).line) {
					((ic_data)data_a[data_cnt]).line = cnt;
				}
				if (0 == ((ic_data)data_a[data_cnt]).column) {
					((ic_data)data_a[data_cnt]).column = form_column;
				}
				// A field without an explicit width takes the marker length. For numeric fields
				// the digit count then subtracts sign, point and roughly one comma per four
				// places: 7 '@' with no sign or decimals gives 7 - 7/4 = 6 digits, shown as
				// "999,999".
				field_length = work_s[form_end + 1];
				if (0 == ((ic_data)data_a[data_cnt]).length0) {
					((ic_data)data_a[data_cnt]).length0 = field_length;
					((ic_data)data_a[data_cnt]).length1 = ((ic_data)data_a[data_cnt]).length0;
					if (z.equal(((ic_data)data_a[data_cnt]).type1_s[0], '+', '-')) {
						num_extra = 0;
						if ('-' == ((ic_data)data_a[data_cnt]).type1_s[0]) {
							num_extra++;
						}
						if (0 < ((ic_data)data_a[data_cnt]).length2) {
							num_extra++;
						}
						if (!('C' == ((ic_data)data_a[data_cnt]).type2_c)) {
							num_extra += (((ic_data)data_a[data_cnt]).length1 - num_extra - ((ic_data)data_a[data_cnt]).length2) / 4;
						}
						((ic_data)data_a[data_cnt]).length1 = ((ic_data)data_a[data_cnt]).length1 - num_extra;
					}
				}
				form_pos = form_end + 2;
				form_column += ((ic_data)data_a[data_cnt]).length0;
				// The column advances by the larger of the marker length and field width; if the
				// field is wider, following spaces in the form absorb the difference.
				if (field_length > ((ic_data)data_a[data_cnt]).length0) {
					form_column += field_length - ((ic_data)data_a[data_cnt]).length0;
				} else {
					work2 = ((ic_data)data_a[data_cnt]).length0 - field_length;
					for (; 0 < work2 && form_pos < work_s.Length; work2--, form_pos++) {
						if (!(' ' == work_s[form_pos])) {
							break;
						}
					}
					if (form_pos < work_s.Length && ' ' != work_s[form_pos]) {
						form_column++;
					}
				}
				if (81 < form_column) {
					z.err_s = "FORM_LENGTH(" + form_column + ")>80("
							+ (string)form_a[cnt] + ")[" + cnt + "]";
					goto L31;
				}
			}
		}
		// Data fields not placed by the form get their own lines after it, starting at column 1,
		// and an empty form line is added for each.
		if (0 != form_a.Count) {
			data_cnt++;
			for (; data_cnt < data_a.Count; data_cnt++) {
				if ('N' != ((ic_data)data_a[data_cnt]).mark2_c) {
					if (0 == ((ic_data)data_a[data_cnt]).line) {
						((ic_data)data_a[data_cnt]).line = cnt++;
					}
					if (0 == ((ic_data)data_a[data_cnt]).column) {
						((ic_data)data_a[data_cnt]).column = 1;
					}
					form_a.Add("");
				}
			}
		}
		z.sw_refresh = 1;
		// Three layouts: with no FORM lines ic_format.format builds the screen; menus and NOT
		// programs draw the form once with a vertical scrollbar if too tall; other programs repeat
		// the record layout down the window.
		if (0 == form_a.Count) {
			ic_format.format(z);
		} else if ('M' == z.program_c || "NOT" == program_s) {
			scroll_y_line_top = 4;
			for (cnt = 0; form_data_a.Count > cnt; cnt++) {
				display(1, (ic_data)form_data_a[cnt], line_offset + line_start - 1, column_offset);
			}
			line_max = line_offset + line_start + form_a.Count;
			// A screen taller than the default grows the window when the desktop allows it, else
			// turns on line scrolling.
			if (z.Y_MAX < line_max) {
				if (line_max > z.form_y_desktop) {
					sw_y_scroll = 1;
				} else {
					form_y_max = line_max;
					sw_resize = 1;
				}
			}
			for (cnt = data_start; data_a.Count > cnt; cnt++) {
				display(1, (ic_data)data_a[cnt], line_offset + line_start - 1, column_offset);
			}
		} else {
			form_y_max = z.form_y_desktop;
			sw_y_scroll = 2;
			sw_resize = 1;
			y_largechange = 1;
			y_maximum = 0;
			if (-1 == line_start) {
				line_offset = 1;
				line_start = 3;
			} else {
				if (-1 == form_start) {
					form_start = 0;
				}
				// The record layout is the FORM lines from form_start onward. For example with
				// form_y_max 30, click_data_top 6 and 2 lines per record, (30 - 6 - 2) / 2 = 11
				// records fit.
				line_offset = form_a.Count - form_start;
				if (-1 == click_set_bottom) {
					line_start = 3;
				} else {
					line_start = click_set_bottom + 2;
				}
				click_data_top = line_start - 1;
				if (line_offset != 0 && "NOT" != program_s) {
					line_occurs = (form_y_max - click_data_top - 2) / line_offset;
				}
				form_line = 0;
				for (; form_line < form_start && form_a.Count > form_line; form_line++) {
					form_s = ((string)form_a[form_line]).Replace('@', ' ');
					z.edit(ref form_s, form_s);
					display(form_s, line_start + form_line, 1, z.X_MAX, 'N');
				}
				if (0 == line_occurs) {
					line_occurs = 1;
				}
				data_line = line_start + form_start;
				cnt = 0;
				while (cnt < line_occurs) {
					form_line = form_start;
					work2 = 0;
					for (; work2 < line_offset && form_a.Count > form_line; work2++, form_line++) {
						form_s = ((string)form_a[form_line]).Replace('@', ' ');
						z.edit(ref form_s, form_s);
						display(form_s, data_line + work2, 1, z.X_MAX, 'N');
					}
					cnt++;
					data_line += line_offset;
				}
				// Rulers of '=' are painted directly above and below the list area in the
				// background brush.
				word_s = "".PadRight(z.X_MAX, '=');
				paint_list_o.add(word_s, click_data_top, 1, z.X_MAX, z.font_s,
						z.font_o, z.brush_ox[z.BACKCOLOR], z);
				form_y_max = data_line + 1;
				click_data_bottom = data_line;
				paint_list_o.add(word_s, click_data_bottom, 1, z.X_MAX, z.font_s,
						z.font_o, z.brush_ox[z.BACKCOLOR], z);
				column_occurs = 1;
			}
		}
		// Clears all list slots through form_data(0) before any query has run; a failure stops the
		// screen.
		if (0 != form_data(0)) {
			return 1;
		}
		for (set_cnt = 1; set_a.Count > set_cnt; set_cnt++) {
			w_data_o = (ic_data)set_a[set_cnt];
			if ('N' != w_data_o.mark2_c && 0 != w_data_o.length0) {
				paint_list_o.add("", w_data_o.line, w_data_o.column, w_data_o.length0, w_data_o.font_s, w_data_o.font_o, w_data_o.org_brush_o, z);
			}
		}
		form_max = line_occurs * column_occurs;
		record_limit = record_down_limit = 0;
		sql0_a.Clear();
		// INPUT programs start with one page of empty rows in sql0_a (three entries per data field
		// per row) and a -1 message for each row; moving down is limited to that page unless the 2
		// or MAX controls are set.
		if ("INPUT" == program_s) {
			((ic_data)data_a[0]).column = 12;
			msg_a.Clear();
			record_limit = form_max;
			if (0 == control_ix[C_2] && 0 == control_ix[C_MAX]) {
				record_down_limit = record_limit;
			}
			for (cnt = 0; form_max > cnt; cnt++) {
				msg_a.Add(-1);
				for (work2 = 0; data_a.Count > work2; work2++) {
					sql0_a.Add("");
					sql0_a.Add("");
					sql0_a.Add("");
				}
			}
		} else {
			((ic_data)data_a[0]).column = 1;
		}
		((ic_data)data_a[0]).length0 = 1;
		((ic_data)data_a[0]).length1 = 1;
		((ic_data)data_a[0]).title_s = "_START";
		if (1 == sw_y_scroll) {
			sw_resize = 1;
			scroll_y_line_top = 4;
			form_y_max = z.form_y_desktop;
			form_max = form_y_max - scroll_y_line_top;
			y_largechange = form_max;
			y_maximum = line_max - scroll_y_line_top;
			scroll_cnt_start = 0;
			scroll_cnt_max = line_max - form_y_max;
		}
		if (1 == sw_resize) {
			z.sc_o.resize(1);
		}
		z.title_bar();
		if ("TEST" == z.test_s) {
			display("****[ TEST ]****", 1, 1, 16, 'R');
			z.head_c = 'R';
		} else {
			display(z.person_name_s, 1, 1, 16, 'N');
			z.head_c = 'N';
		}
		display('M' == z.program_c ? "[" + z.title_s + "]" : "(" + z.job_name_s + ")", 1, 28, 32, z.head_c);
		// Security applies only to the first program of a job screen: a password check from a day
		// other than today is dropped, and unless the stored login still passes the job check the
		// password prompt is shown and main waits in it.
		if ("X" != z.menu_security_s && 'M' != z.program_c && 'F' != z.program_c && 1 == program_no) {
			if ("" == z.pass_date_s || z.pass_date_s != z.datetime(System.DateTime.Now, 0).Substring(0, 8)) {
				z.sw_security = z.SECURITY_OFF;
			}
			if ((z.SECURITY_ON == z.sw_security || "A" != z.menu_security_s && z.SECURITY_ADMIN == z.sw_security) && 0 == password(1)) {
				goto L73;
			}
			column = 0;
			line = 0;
			display((string)z.lang_a[z.txt_person], 2, 4, z.txt_person_cnt, 'N');
			display((string)z.lang_a[z.txt_password], 2, 14 + z.txt_person_cnt, z.txt_password_cnt, 'N');
			now_a = z.security_a;
			now_kind_s = "PASSWORD";
			now_o = (ic_data)z.security_a[PASSWORD];
			now_o.data_s = "";
			display(2);
			now_cnt = PERSON;
			now_o = (ic_data)now_a[now_cnt];
			now_o.data_s = z.person_s;
			display(2);
			main(Keys.None, false, 0);
			return 0;
		}
		L73:
		if (0 != begin2()) {
			return 1;
		}
		return 0;
	}
	/// <summary>
	/// Runs the BEGIN section, stops if it requested another program, then sets focus on the data
	/// fields (menus and NOT programs) or the set fields, and makes the first main call. Without
	/// BEGIN_ENTER, that call waits for input in NOT programs, first programs or set areas with
	/// input; otherwise it sends Return and runs at once.
	/// </summary>
	public int begin2() {
		line = begin_line;
		if (0 != section("BEGIN", BEGIN)) {
			z.sw_err = 9;
		} else {
			if (0 <= z.sw_program && z.sw_program != z.program_list_o.a.Count) {
				return 0;
			}
			if ('M' == z.program_c || "NOT" == program_s) {
				begin_data();
				data_save("DATA");
			} else {
				if (0 == set_start) {
					display(0, (ic_data)set_a[0], "SET");
				}
				begin_set(1);
			}
			main(0 == control_ix[C_BEGIN_ENTER] && ("NOT" == program_s || 1 == z.program_list_o.a.Count || -1 != set_input_end_cnt) ? Keys.None : Keys.Return, false, 0);
		}
		return 0;
	}
	/// <summary>
	/// Puts focus on the first data field, at the screen line of the first record.
	/// </summary>
	private void begin_data() {
		now_kind_s = "DATA";
		now_cnt = data_start;
		keyboard_start_cnt = -1;
		now_a = data_a;
		line = line_offset + (0 < line_start ? line_start - 1 : 0);
		column = column_offset;
	}
	/// <summary>
	/// Puts focus on the given set field and snapshots the set values so a later cancel can restore
	/// them.
	/// </summary>
	private void begin_set(int i_start) {
		now_kind_s = "SET";
		now_cnt = i_start;
		keyboard_start_cnt = -1;
		now_a = set_a;
		keyboard_cnt = set_input_start;
		line = column = 0;
		data_save("SET");
	}
	/// <summary>
	/// Builds an UPDATE on the keyed row. CHANGE lists only data fields whose value changed and
	/// returns "" with txt_ng_same when none did; CANCEL sets only the Z columns from z.z_update.
	/// </summary>
	private string update(string i_s) {
		string set_list_s = "";
		if ("CANCEL" != i_s) {
			set_list_s = sql_data_all(",", ' ', 1, i_s);
		}
		if ("CHANGE" == i_s && "" == set_list_s) {
			sw_msg = z.txt_ng_same;
			return "";
		} else {
			return " UPDATE " + table_edit_s
					+ " SET " + ("CANCEL" == i_s ? "" : set_list_s + program_name_data_sep_s)
					+ z.z_update(i_s, "")
					+ " WHERE " + sql_data_all(" AND ", 'K', 1, "");
		}
	}
	/// <summary>
	/// Applies a change. In INPUT programs the values snapshotted when the record was loaded are
	/// compared with the row just reread under lock (its first column is Z_CANCEL, so data columns
	/// start at 1); any difference fails with txt_ng_data.
	/// </summary>
	private int program_change(int i_sw) {
		int data_cnt, sql_cnt;
		int result = 0;
		string update_s;
		if ("INPUT" == program_s && 0 == i_sw) {
			sql_cnt = 1;
			for (data_cnt = 1; data_cnt < data_a.Count; data_cnt++) {
				if (' ' == ((ic_data)data_a[data_cnt]).mark1_c) {
					if (0 != ((ic_data)data_a[data_cnt]).compare_save((string)z.sql_o.sql_a[sql_cnt++], z)) {
						sw_msg = z.txt_ng_data;
						return 1;
					}
				}
			}
		}
		sw_msg = -1;
		update_s = update("CHANGE");
		// With i_sw nonzero an unchanged record is not an error: the update is skipped and the
		// result 0 reports success.
		if (-1 != sw_msg) {
			if (0 == i_sw) {
				return 1;
			}
		} else {
			result = z.sql_o.sql_usr(update_s, z.inp_out_s);
		}
		if (0 == result) {
			sw_msg = z.txt_ok_3;
		} else {
			sw_msg = z.txt_ng_xxxx;
		}
		return result;
	}
	private int program_cancel() {
		int result = z.sql_o.sql_usr(update("CANCEL"), usr_s);
		if (0 == result) {
			sw_msg = z.txt_ok_1;
		} else {
			sw_msg = z.txt_ng_xxxx;
		}
		return result;
	}
	/// <summary>
	/// Adds a record: INSERT when the key has no row at all; when a row exists (a cancelled one, as
	/// program() checks) it is revived with an UPDATE in ADD mode.
	/// </summary>
	private int program_add() {
		int result;
		string command_s;
		if (0 == z.db_record_cnt) {
			command_s = "INSERT INTO " + table_edit_s
					+ "(" + program_name_key_s
					+ program_name_data_sep_s
					+ program_name_data_s + "," + z.z_insert_name()
					+ ")VALUES(" + sql_data_all(",", 'K', 0, "")
					+ program_name_data_sep_s
					+ sql_data_all(",", ' ', 0, "")
					+ "," + z.z_insert_value() + ")";
		} else {
			command_s = update("ADD");
		}
		result = z.sql_o.sql_usr(command_s, z.inp_out_s);
		if (0 == result) {
			sw_msg = z.txt_ok_2;
		} else {
			sw_msg = z.txt_ng_xxxx;
		}
		return result;
	}
	/// <summary>
	/// Runs the chosen action inside one transaction: STOP_BEFORE section, locked reread of the
	/// keyed row, then cancel, add or change, then STOP_AFTER, then commit; any failure rolls back.
	/// Returns 0 on success and 1 on failure, with sw_msg set to the outcome message.
	/// </summary>
	private int program(int i_sw) {
		int result;
		int sw_transaction = 0;
		string start_s = ((ic_data)data_a[0]).data_s;
		z.err_s = "";
		if ("" != ((ic_data)etc_a[STOP_BEFORE]).section_s) {
			if (0 != z.sql_o.sql_usr("BEGIN TRANSACTION", z.inp_out_s)) {
				goto L30;
			}
			sw_transaction = 1;
			if (0 != section("STOP_BEFORE", STOP_BEFORE)) {
				sw_msg = z.txt_ng_xxxx;
				goto L30;
			}
		}
		if ("" != table_s && "" != program_name_key_s && 0 == control_ix[C_PROGRAM]) {
			if (0 == sw_transaction) {
				if (0 != z.sql_o.sql_usr("BEGIN TRANSACTION", z.inp_out_s)) {
					goto L30;
				}
			}
			sw_transaction = 1;
			// The reread selects Z_CANCEL (plus the data columns for change) with the lock
			// clauses; a failure is ignored when i_sw is nonzero.
			if (0 != z.sql_o.sql_same(sql_select("Z_CANCEL"
					+ ("3" == start_s && "" != program_name_data_s ? "," + program_name_data_s : "")
					, 1))) {
				if (0 == i_sw) {
					goto L30;
				}
			}
			// Adding fails when the key already has a live row, that is one whose Z_CANCEL is
			// empty.
			if ("2" == start_s) {
				if (0 != z.db_record_cnt) {
					if (0 < z.sql_o.sql_a.Count) {
						if ("" == (string)z.sql_o.sql_a[0]) {
							if (0 == i_sw) {
								sw_msg = z.txt_ng_find;
								goto L1;
							}
						}
					}
				}
			} else {
				// Cancel and change need a live row. With i_sw nonzero a missing or cancelled row
				// turns cancel into nothing, change into add, and anything else into no action.
				if (z.equal(0, z.db_record_cnt, z.sql_o.sql_a.Count)) {
					if (0 == i_sw) {
						sw_msg = z.txt_ng_none;
						goto L1;
					} else if ("1" == start_s) {
						goto L0;
					} else if ("3" == start_s) {
						start_s = "2";
					} else {
						start_s = "";
					}
				} else if ("" != (string)z.sql_o.sql_a[0]) {
					if (0 == i_sw) {
						sw_msg = z.txt_ng_1;
						goto L1;
					} else if ("1" == start_s) {
						goto L0;
					} else if ("3" == start_s) {
						start_s = "2";
					} else {
						start_s = "";
					}
				}
			}
			if ("3" == start_s) {
				result = program_change(i_sw);
			} else if ("1" == start_s) {
				result = program_cancel();
			} else if ("2" == start_s) {
				result = program_add();
			} else {
				result = 0;
			}
			if (0 != result) {
				goto L1;
			}
		}
		// The success message follows the action the user chose, even when i_sw downgraded it.
		L0:
		if ("2" == ((ic_data)data_a[0]).data_s) {
			sw_msg = z.txt_ok_2;
		} else if ("3" == ((ic_data)data_a[0]).data_s) {
			sw_msg = z.txt_ok_3;
		} else if ("1" == ((ic_data)data_a[0]).data_s) {
			sw_msg = z.txt_ok_1;
		} else if ("0" == ((ic_data)data_a[0]).data_s) {
			sw_msg = z.txt_ok_0;
		}
		if ("" != ((ic_data)etc_a[STOP_AFTER]).section_s) {
			if (0 == sw_transaction) {
				if (0 != z.sql_o.sql_usr("BEGIN TRANSACTION", z.inp_out_s)) {
					goto L30;
				}
			}
			sw_transaction = 1;
			if (0 != section("STOP_AFTER", STOP_AFTER)) {
				sw_msg = z.txt_ng_xxxx;
				goto L30;
			}
		}
		if (1 == sw_transaction) {
			z.sql_o.sql_same("COMMIT TRANSACTION");
		}
		// Both exits copy the entered values back into sql0_a so the list shows the record as just
		// written.
		data_to_sql0();
		return 0;
		L1:
		if ("" == z.err_s) {
			z.err_s = ((string)z.lang_a[sw_msg]).Substring(1);
		}
		L30:
		if (1 == sw_transaction) {
			z.sql_o.sql_same("ROLLBACK TRANSACTION");
		}
		data_to_sql0();
		return 1;
	}
	/// <summary>
	/// Writes data_a[1..] into the row of sql0_a for record_cnt, up to the query's column count, in
	/// INPUT programs only.
	/// </summary>
	private void data_to_sql0() {
		if ("INPUT" == program_s) {
			int col;
			int sql_ix = (record_cnt - 1) * sql_column_cnt_ix[0];
			col = 1;
			for (; sql_column_cnt_ix[0] >= col && data_a.Count > col; col++, sql_ix++) {
				sql0_a[sql_ix] = ((ic_data)data_a[col]).data_s;
			}
		}
	}
	/// <summary>
	/// Runs the SQL= text after z.edit substitution and loads the results into sql0_a, then
	/// recomputes paging and repaints the list. Query errors are fatal (9) unless the ERROR_SQL
	/// control makes them recoverable (5). Returns 0 on success.
	/// </summary>
	private int run_sql() {
		int rest, add_cnt;
		string sql_text_s = "";
		where_and_s = "WHERE";
		z.sql_limit = sql_limit_org;
		sql_limit_org = 0;
		if (0 != z.edit(ref sql_text_s, sql_s)) {
			z.sw_err = 5;
			return 1;
		}
		sql_cnt_ix[0] = 0;
		if (0 == output_record_cnt) {
			display_time();
			display_msg((string)z.lang_a[z.txt_run]);
			if (0 != z.sql_o.sql_sel(sql0_a, sel_s, sel_test_s, sql_text_s)) {
				if (0 == control_ix[C_ERROR_SQL]) {
					z.sw_err = 9;
				} else {
					z.sw_err = 5;
				}
			}
		} else {
			z.db_record_cnt = output_record_cnt;
			z.db_column_cnt = output_column_cnt;
			z.db_affected_cnt = 0;
			z.db_cancel = -1;
		}
		display_msg("");
		if (0 != z.sw_err) {
			return 1;
		}
		sql_record_cnt_ix[0] = z.db_record_cnt;
		sql_column_cnt_ix[0] = z.db_column_cnt;
		z.sql_count_123 = z.db_affected_cnt;
		// Paging: with 23 rows and form_max 10, page_max is 3 and record_limit is rounded up to
		// the next page boundary, 30.
		page_now = 1;
		line_now = 1;
		page_max = z.db_record_cnt / form_max;
		msg_a.Clear();
		msg_a.Add(0);
		cancel = z.db_cancel;
		record_cnt = record_start_cnt = 1;
		if (0 != z.db_record_cnt % form_max) {
			page_max++;
		}
		record_max = z.db_record_cnt;
		record_limit = record_down_limit = z.db_record_cnt;
		rest = form_max - record_max % form_max;
		record_limit += rest;
		column_cnt = line_cnt = 1;
		// INPUT programs without the 2 or MAX controls get one more empty page for new records,
		// with empty cells appended to sql0_a.
		if ("INPUT" == program_s && 0 == control_ix[C_2] && 0 == control_ix[C_MAX]) {
			record_limit += form_max;
			record_down_limit = record_limit;
			page_max++;
			if (1 > rest) {
				record_limit++;
				page_max++;
			}
			add_cnt = form_max * sql_column_cnt_ix[0] * 3;
			rest = 0;
			for (; add_cnt > rest; rest++) {
				sql0_a.Add("");
			}
		}
		if (0 != form_data(1)) {
			return 1;
		}
		if ("" == page_s) {
			page_s = "PAGE";
		}
		// One scrollbar step is a record when there is at most one page, else a page of records.
		y_largechange = 2 > page_max ? 1 : form_max;
		y_maximum = (1 > page_max ? 1 : page_max) * y_largechange - 1;
		z.sc_o.ybar_o.Maximum = y_maximum;
		z.sc_o.ybar_o.LargeChange = y_largechange;
		return 0;
	}
	public void scroll_x_page_down() {
		scroll_x(scroll_x_offset + form_x_max);
	}
	public void scroll_x_page_up() {
		scroll_x(scroll_x_offset - form_x_max);
	}
	public void scroll_x_line_down() {
		scroll_x(scroll_x_offset + 1);
	}
	public void scroll_x_line_up() {
		scroll_x(scroll_x_offset - 1);
	}
	/// <summary>
	/// Clamps the horizontal offset to the scrollbar range and repaints only when it actually
	/// changes.
	/// </summary>
	public void scroll_x(int i_i) {
		if (0 > i_i) {
			i_i = 0;
		} else if (z.sc_o.xbar_o.Maximum < i_i) {
			i_i = z.sc_o.xbar_o.Maximum;
		}
		if (i_i == scroll_x_offset) {
			return;
		}
		scroll_x_offset = z.sc_o.xbar_o.Value = i_i;
		paint_list_o.on_paint(z);
		z.sw_refresh = 1;
	}
	public void scroll_y_page_down(int i_sw) {
		scroll_y(record_start_cnt + form_max, i_sw);
	}
	public void scroll_y_page_up(int i_sw) {
		scroll_y(record_start_cnt - form_max, i_sw);
	}
	public void scroll_y_line_down(int i_sw) {
		scroll_y(record_start_cnt + 1, i_sw);
	}
	public void scroll_y_line_up(int i_sw) {
		scroll_y(record_start_cnt - 1, i_sw);
	}
	public void scroll_y(int i_i, int i_sw) {
		if (0 == z.sc_o.ybar_o.Maximum) {
			return;
		}
		if (1 > i_i) {
			i_i = 1;
		}
		int start = i_i - 1;
		if (0 > start) {
			start = 0;
		} else if (start > z.sc_o.ybar_o.Maximum - z.sc_o.ybar_o.LargeChange + 1) {
			start = z.sc_o.ybar_o.Maximum - z.sc_o.ybar_o.LargeChange + 1;
		}
		if (record_start_cnt == start + 1) {
			return;
		}
		if (2 == i_sw) {
			if ("START" == now_kind_s) {
				main(Keys.Left, false, 1);
			}
		}
		record_start_cnt = start + 1;
		if (1 == sw_y_scroll) {
			z.sc_o.ybar_o.Value = start;
			scroll_y_offset = start;
			z.sw_refresh = 1;
		} else {
			if (0 != i_sw) {
				record_cnt = record_start_cnt;
				column_cnt = line_cnt = 1;
			}
			sql_cnt_ix[0] = (record_start_cnt - 1) * sql_column_cnt_ix[0];
			if (1 == form_max) {
				page_now = record_start_cnt;
			} else {
				page_now = record_start_cnt / form_max + 1;
			}
			line_now = record_start_cnt - form_max * (page_now - 1);
			form_data(1);
			display_page();
			z.sc_o.ybar_o.Value = start;
		}
	}
	/// <summary>
	/// Repaints every visible record slot from sql0_a starting at sql_cnt_ix[0]; with i_sw 0 all
	/// slots are painted empty. Each record past record_max is blanked, and for each real record
	/// the SQL and COLOR sections run. The cursor state is saved and restored, so callers keep
	/// their focus.
	/// </summary>
	public int form_data(int i_sw) {
		int sw_edit, col_cnt, row_cnt, data_cnt;
		int sql_ix = sql_cnt_ix[0];
		int record_no = form_max * (page_now - 1) + line_now;
		int msg_no = -1;
		int ret = 0;
		string save_kind_s = now_kind_s;
		int save_cnt = now_cnt;
		int save_line = line;
		int save_column = column;
		ArrayList save_a = new ArrayList(now_a);
		z.page_sw_s = "";
		col_cnt = column = 0;
		while (column_occurs > col_cnt) {
			row_cnt = 0;
			line = line_start;
			for (; line_occurs > row_cnt; row_cnt++, line += line_offset) {
				// INPUT rows show a message: the stored one in msg_a, -2 for a database row whose
				// cancel column is empty (or when there is no cancel column), txt_xx_1 for a
				// cancelled row, and -1 past the data.
				if ("INPUT" == program_s) {
					if (0 == i_sw) {
						msg_no = -1;
					} else if (msg_a.Count > record_no) {
						msg_no = (int)msg_a[record_no];
					} else if (-1 == cancel || sql_ix + cancel >= sql0_a.Count || "" == (string)sql0_a[sql_ix + cancel]) {
						if (record_max < record_no) {
							msg_no = -1;
						} else {
							msg_no = -2;
						}
					} else {
						msg_no = z.txt_xx_1;
					}
					display(0 > msg_no ? "" : ((string)z.lang_a[msg_no]).Substring(1), line + ((ic_data)data_a[0]).line, 1 + column, 10, 'L');
					if (!(msg_a.Count > record_no)) {
						msg_a.Add(msg_no);
					}
					display("", line + ((ic_data)data_a[0]).line, column + 12, 1, 'W');
				}
				if ("OUTPUT" == program_s && 0 != control_ix[C_0]) {
					display("", line + ((ic_data)data_a[0]).line, column + 1, 1, 'W');
				}
				data_cnt = 1;
				while (data_a.Count > data_cnt) {
					w_data_o = (ic_data)data_a[data_cnt];
					if (0 == i_sw || sql_column_cnt_ix[0] < data_cnt || sql0_a.Count < sql_ix + data_cnt || (record_max < record_no && 0 > msg_no)) {
						w_data_o.data_s = "";
						sw_edit = 0;
					} else {
						w_data_o.data_s = (string)sql0_a[sql_ix + data_cnt - 1];
						sw_edit = 1;
					}
					if ('N' != w_data_o.mark2_c && 0 != w_data_o.length0) {
						display(sw_edit, w_data_o, line, column);
					}
					data_cnt++;
				}
				if (0 != i_sw) {
					if (record_max >= record_no) {
						if (0 != section("SQL", SQL)) {
							ret = 1;
							goto L1;
						}
						now_kind_s = "SQL";
						if (0 != section_color()) {
							ret = 1;
							goto L1;
						}
					}
				}
				sql_ix += sql_column_cnt_ix[0];
				record_no++;
			}
			col_cnt++;
			column += column_offset;
		}
		L1:
		now_kind_s = save_kind_s;
		now_cnt = save_cnt;
		now_a = save_a;
		line = save_line;
		column = save_column;
		return ret;
	}
	/// <summary>
	/// Reads the value up to the next tab, runs z.edit on it, resolves a leading '$' through
	/// set_data, and upper-cases the result; an empty value is returned unchanged.
	/// </summary>
	private int data_set(ref string o_s) {
		char type_c = ' ';
		z.prog_word(ref o_s, "\t");
		if ("" == o_s) {
			return 0;
		} else if (0 != z.edit(ref o_s, o_s)) {
			return 1;
		} else if ("" == o_s) {
			return 0;
		}
		if ('$' == o_s[0]) {
			if (0 != set_data(ref o_s, ref type_c, o_s)) {
				return 1;
			}
		}
		o_s = o_s.ToUpper();
		return 0;
	}
	/// <summary>
	/// Snapshots values and brushes so data_cancel can restore them; for DATA the brushes are first
	/// reset to their original colours and the COLOR section is rerun.
	/// </summary>
	public void data_save(string i_s) {
		ArrayList list_a = "SET" == i_s ? set_a : data_a;
		int cnt;
		if ("DATA" == i_s) {
			cnt = 0;
			for (; data_a.Count > cnt; cnt++) {
				((ic_data)list_a[cnt]).brush_o = (System.Drawing.Brush)((ic_data)list_a[cnt]).org_brush_o.Clone();
			}
			section_color();
		}
		cnt = 0;
		for (; list_a.Count > cnt; cnt++) {
			((ic_data)list_a[cnt]).data_save_s = ((ic_data)list_a[cnt]).data_s;
			((ic_data)list_a[cnt]).brush_save_o = (System.Drawing.Brush)((ic_data)list_a[cnt]).brush_o.Clone();
		}
	}
	/// <summary>
	/// Restores values and brushes from the last data_save, repaints each field and reruns COLOR;
	/// entry 0 (START or the dummy) is left alone.
	/// </summary>
	public void data_cancel(string i_s) {
		ArrayList list_a = "SET" == i_s ? set_a : data_a;
		for (int cnt = 1; list_a.Count > cnt; cnt++) {
			((ic_data)list_a[cnt]).data_s = ((ic_data)list_a[cnt]).data_save_s;
			((ic_data)list_a[cnt]).brush_o = (System.Drawing.Brush)((ic_data)list_a[cnt]).brush_save_o.Clone();
			display(2, (ic_data)list_a[cnt], now_kind_s);
		}
		section_color();
	}
	public int end() {
		if (0 != section("END", END)) {
			return 1;
		}
		return 0;
	}
	/// <summary>
	/// Resolves the target of EXIT/JUMP style commands: the name is searched from the focused field
	/// onwards in the current list, and a hit on the same field is accepted only for "EXIT". The
	/// index goes to exit_cnt and sw_exit then decides how main jumps there.
	/// </summary>
	public int exit(string i_s, string i_cmd_s) {
		int cnt = now_cnt;
		if (z.equal(now_kind_s, "SET", "DATA", "START")) {
			if (0 == find_name(ref cnt, ref now_o, i_s, now_a)) {
				if (cnt != now_cnt || "EXIT" == i_cmd_s) {
					exit_cnt = cnt;
					return 0;
				}
			}
		}
		z.err_s = i_cmd_s + "[" + i_s + "] Error";
		return 1;
	}
	/// <summary>
	/// Searches data (skipping _START), set, work and table dictionary entries in that order and
	/// reports which list held the name. Returns 0 when found.
	/// </summary>
	public int find_name(ref ic_data o_data_o, ref string o_kind_s, string i_s) {
		int cnt = 1;
		o_kind_s = "DATA";
		if (0 == find_name(ref cnt, ref o_data_o, i_s, data_a)) {
			return 0;
		}
		cnt = 0;
		o_kind_s = "SET";
		if (0 == find_name(ref cnt, ref o_data_o, i_s, set_a)) {
			return 0;
		}
		cnt = 0;
		o_kind_s = "WORK";
		if (0 == find_name(ref cnt, ref o_data_o, i_s, work_a)) {
			return 0;
		}
		cnt = 0;
		o_kind_s = "TABLE";
		if (0 == find_name(ref cnt, ref o_data_o, i_s, table_a)) {
			return 0;
		}
		return 1;
	}
	/// <summary>
	/// Upper-cases the name and searches from o_i upwards; on failure o_i becomes -1 and the result
	/// null.
	/// </summary>
	public int find_name(ref int o_i, ref ic_data o_data_o, string i_s, ArrayList i_a) {
		i_s = i_s.ToUpper();
		for (; i_a.Count > o_i; o_i = o_i + 1) {
			if (((ic_data)i_a[o_i]).name_s == i_s) {
				o_data_o = (ic_data)i_a[o_i];
				return 0;
			}
		}
		o_i = -1;
		o_data_o = null;
		return 1;
	}
	/// <summary>
	/// Horizontal scrolling applies only below the set area.
	/// </summary>
	public int offset_x(int i_line) {
		if (1 != sw_x_scroll || i_line <= click_set_bottom) {
			return 0;
		}
		return scroll_x_offset;
	}
	public int offset_y(int i_line, int i_column) {
		if (1 != sw_y_scroll || i_line < scroll_y_line_top) {
			return 0;
		}
		return scroll_y_offset;
	}
	/// <summary>
	/// Exact-name lookup in one list; the type is the first character of type1_s, or ' ' when
	/// empty. Returns 1 with empty outputs when not found.
	/// </summary>
	public int set_data(ref ic_data o_data_o, ref string o_s, ref char o_c, string i_s, ArrayList i_a) {
		for (int cnt = 0; i_a.Count > cnt; cnt++) {
			if (((ic_data)i_a[cnt]).name_s == i_s) {
				o_data_o = (ic_data)i_a[cnt];
				o_s = o_data_o.data_s;
				o_c = 1 > o_data_o.type1_s.Length ? ' ' : o_data_o.type1_s[0];
				return 0;
			}
		}
		o_data_o = null;
		o_s = "";
		o_c = ' ';
		return 1;
	}
	public int set_data(ref string o_s, ref char o_type_c, string i_s) {
		return set_data(ref o_s, ref o_type_c, i_s, 0);
	}
	public int set_data(ref string o_s, ref char o_type_c, string i_s, int i_sw) {
		int pos = 0;
		int unicode_start = -1;
		int unicode_length = -1;
		int sw_unicode = 1;
		string word_s = "";
		string value_s = "";
		string property_s = "";
		string name_s;
		char delimiter_c = ' ';
		o_type_c = ' ';
		o_s = "";
		ic_data data_o = new ic_data();
		int sw_column = 0;
		string sw_value_s = "";
		string like_s = "";
		string operator_s = "";
		string operator2_s = "";
		char dummy_c = ' ';
		decimal decimal_value = 0;
		double double_value = 0.0;
		int hex_value = 0;
		string target_s, target_value_s, column_s;
		int column_pos;
		int alias_sharp, alias_at, alias_ast, alias_amp;
		string op_s, like_type_s;
		string dot_name_s;
		char check_type_c;
		string check_kind_s, check61_s, check62_s, check63_s, check64_s, check65_s, check66_s;
		int sw_link, link_pos, prog_ix;
		string[] part_sx;
		string[] drive_sx;
		ic_program program_o;
		if ("" == i_s) {
			o_s = "";
			return 0;
		} else if (1 < i_s.Length && '\'' == i_s[0] && '\'' == i_s[i_s.Length - 1]) {
			o_s = i_s.Substring(1, i_s.Length - 2).Replace("''", "'");
			return 0;
		}
		name_s = i_s.ToUpper().Trim();
		// "NAME[start;length]" slices the resolved value; start and length may be numbers or names
		// resolved recursively, and a doubled ';' clears sw_unicode for z.set_unicode.
		if (0 < (pos = i_s.IndexOf('['))) {
			dummy_c = ' ';
			name_s = i_s.Substring(0, pos).Trim().ToUpper();
			pos++;
			if ("" == name_s) {
				name_s = i_s.ToUpper().Trim();
				pos = 0;
			} else {
				if (0 != z.word(ref word_s, ref pos, ref delimiter_c, i_s, ";]", 1)) {
					return 1;
				}
				if (';' == delimiter_c) {
					while (true) {
						if (i_s.Length <= pos) {
							break;
						}
						if (' ' <= i_s[pos]) {
							break;
						}
						pos++;
					}
					if (i_s.Length > pos && ';' == i_s[pos]) {
						sw_unicode = 0;
						pos++;
					}
				}
				if (0 != z.to_int(ref unicode_start, word_s, '0')) {
					if (0 != set_data(ref word_s, ref dummy_c, word_s)) {
						return 1;
					}
				}
				if (0 != z.to_int(ref unicode_start, word_s, '0')) {
					z.err_s = name_s + "[" + word_s;
					return 1;
				}
				if (';' == delimiter_c) {
					if (0 != z.word(ref word_s, ref pos, ref delimiter_c, i_s, "]", 1)) {
						return 1;
					}
					if (0 != z.to_int(ref unicode_length, word_s, '+')) {
						if (0 != set_data(ref word_s, ref dummy_c, word_s)) {
							return 1;
						}
					}
					if (0 != z.to_int(ref unicode_length, word_s, '+')) {
						z.err_s = name_s + "[..," + word_s + "]";
						return 1;
					}
				}
				goto L5;
			}
		}
		// Plain numbers return unchanged with type '-', so they are never looked up as names.
		if (0 == z.to_decimal(ref decimal_value, i_s, '-', 0)) {
			o_s = i_s;
			o_type_c = '-';
			goto L18;
		} else if (0 == z.to_double(ref double_value, i_s, 0)) {
			o_s = i_s;
			o_type_c = '-';
			goto L18;
		}
		value_s = i_s.ToUpper();
		// "0X" with one to four hex digits yields the single character with that code, so "0X41"
		// becomes "A".
		if (value_s.StartsWith("0X") && (3 <= value_s.Length && 6 >= value_s.Length)) {
			pos = 2;
			for (; value_s.Length > pos; pos++) {
				if (-1 == z.hex(value_s[pos])) {
					goto L5;
				}
				hex_value = hex_value * 16 + z.hex(value_s[pos]);
			}
			o_s = System.Convert.ToString((char)hex_value);
			goto L18;
		}
		L5:
		if (name_s.Length > 2 && -1 != (pos = name_s.IndexOf('@', 1))) {
			property_s = name_s.Substring(pos).ToUpper();
			name_s = name_s.Substring(0, pos).ToUpper();
		}
		if (name_s.StartsWith("_")) {
			pos = 1;
			if (0 < name_s.IndexOf('&')) {
				if (!(pos < name_s.Length)) {
					goto L12;
				} else if (z.equal(name_s[pos], 'L', 'I', 'E')) {
					sw_value_s = "?";
					operator_s = " LIKE ";
					like_s += name_s[pos];
				} else if ('N' == name_s[pos]) {
					sw_column = 1;
				} else if ('V' == name_s[pos]) {
					sw_value_s = "?";
				} else {
					goto L12;
				}
				if (!((pos = pos + 1) < name_s.Length)) {
					goto L12;
				}
				if ('R' == name_s[pos]) {
					if (0 == sw_column) {
						sw_column = 1;
						pos++;
					} else {
						goto L12;
					}
				}
				if ('C' == name_s[pos]) {
					sw_column = -9;
					pos++;
				}
				if (pos > name_s.Length) {
					goto L12;
				}
				if ("" == operator_s) {
					if ('E' == name_s[pos]) {
						operator_s = "=";
						pos++;
					} else if ('G' == name_s[pos]) {
						operator_s = ">";
						if ((pos = pos + 1) < name_s.Length) {
							if ('E' == name_s[pos]) {
								operator2_s = "=";
								pos++;
							}
						}
					} else if ('L' == name_s[pos]) {
						operator_s = "<";
						if ((pos = pos + 1) < name_s.Length) {
							if ('E' == name_s[pos]) {
								operator2_s = "=";
								pos++;
							} else if ('G' == name_s[pos]) {
								operator2_s = ">";
								pos++;
							}
						}
					}
				}
				if (!(pos < name_s.Length)) {
					goto L12;
				}
				if (!('&' == name_s[pos])) {
					goto L12;
				}
				pos++;
				target_s = name_s.Substring(pos);
				target_value_s = name_s.Substring(pos);
				if (1 == sw_column) {
					sw_column = target_s.LastIndexOf('.');
				}
				if ("?" == sw_value_s) {
					if (target_s.StartsWith("$") && 0 == old_data(ref data_o, ref target_value_s, ref o_type_c, target_s.Substring(1))) {
						goto L6;
					}
					if (0 == set_data(ref data_o, ref target_value_s, ref o_type_c, target_s, data_a)) {
						goto L6;
					}
					if (0 == set_data(ref data_o, ref target_value_s, ref o_type_c, target_s, set_a)) {
						goto L6;
					}
					if (0 == set_data(ref data_o, ref target_value_s, ref o_type_c, target_s, work_a)) {
						goto L6;
					}
					goto L12;
				}
				goto L7;
				L6:
				target_value_s = z.sql_data(data_o, like_s);
				L7:
				column_pos = 0;
				if (1 <= sw_column) {
					column_pos = sw_column + 1;
				}
				column_s = -9 == sw_column ? "" : target_s.Substring(column_pos);
				value_s = column_s + operator_s + operator2_s + target_value_s;
				goto L17;
			}
			// "_A_C" gives the letter's position "3", and "_A3" gives the letter "C"; only A to Z
			// (1 to 26) are accepted.
			if (name_s.StartsWith("_A_")) {
				value_s = "";
				if (name_s.Length == 4 && 'A' <= name_s[3] && 'Z' >= name_s[3]) {
					value_s = "" + (name_s[3] - 'A' + 1);
					goto L15;
				}
				goto L12;
			}
			if (name_s.StartsWith("_A") && 2 < name_s.Length) {
				value_s = "";
				if (0 == z.to_int(ref pos, name_s.Substring(2), '-')) {
					if (0 < pos && 27 > pos) {
						value_s = "" + (char)('A' + pos - 1);
						goto L16;
					}
				}
				goto L12;
			}
			// "_SELECT1" gives "SELECT " plus the first data field name, "_SELECTn" a comma plus
			// field n's name, and "_SELECT##" a placeholder select.
			if (name_s.StartsWith("_SELECT")) {
				if ("_SELECT##" == name_s) {
					value_s = "SELECT ' '";
					goto L16;
				} else if (name_s.Length > 7 && 0 == z.to_int(ref pos, name_s.Substring(7), '-')) {
					if (1 > pos || data_a.Count <= pos) {
						z.err_s = "data count[" + pos + "]";
						return 1;
					}
				} else {
					goto L12;
				}
				value_s = ("_SELECT1" == name_s ? "SELECT " : ",") + ((ic_data)data_a[pos]).name_s;
				goto L16;
			}
			if (name_s.StartsWith("_TEXT")) {
				value_s = "";
				if (name_s.Length > 5 && 0 == z.to_int(ref pos, name_s.Substring(5), '-')) {
					if (0 < pos && 7 > pos) {
						z.edit(ref value_s, text_sx[pos]);
						goto L16;
					}
				}
				goto L12;
			}
			if (name_s.StartsWith("_EXE_PARAMETER")) {
				value_s = "";
				if (0 == z.to_int(ref pos, name_s.Substring(14), '-')) {
					if (0 < pos && null != z.parameter_sx) {
						if (pos - 1 < z.parameter_sx.Length) {
							value_s = z.parameter_sx[pos - 1];
						}
					}
				}
				goto L16;
			}
			// The conditional binds as "_ORDER_BY1" ? "ORDER BY 1" : ("_ORDER_BY##" ? " " : "," +
			// suffix), so "_ORDER_BY3" gives ",3".
			if (name_s.StartsWith("_ORDER_BY")) {
				value_s = "_ORDER_BY1" == name_s
				 ? "ORDER BY 1"
				 : "_ORDER_BY##" == name_s ? " " : ","
				 + name_s.Substring(9);
				goto L16;
			}
			if (name_s.StartsWith("_ORDER")) {
				if ("_ORDER_COUNT" == name_s) {
					value_s = "" + (order_count == 0 ? data_a.Count - 1 : order_count);
					goto L15;
				}
				value_s = "_ORDER1" == name_s
				 ? "ORDER BY 1"
				 : "_ORDER##" == name_s ? " " : ","
				 + name_s.Substring(6);
				goto L16;
			}
			// "_SQL_VALUE_n" reads the n-th cell of the flat result, with the type of its column:
			// with 3 columns, n 5 is entry 4, column 1 + 4 % 3 = 2.
			if (name_s.StartsWith("_SQL_VALUE_")) {
				if (name_s.Length > 11 && 0 == z.to_int(ref pos, name_s.Substring(11), '-')) {
					if (1 > pos) {
						z.err_s = "_SQL_VALUE_[" + pos + "]";
						return 1;
					}
				} else {
					goto L12;
				}
				if (sql0_a.Count < pos) {
					value_s = "";
				} else {
					value_s = (string)sql0_a[pos = pos - 1];
				}
				pos = 1 + pos % sql_column_cnt_ix[0];
				if (data_a.Count > pos) {
					o_type_c = ((ic_data)data_a[pos]).type1_s[0];
				}
				goto L16;
			}
			// Length picks the form: "_M_REAL"/"_W_TEST" (7) give mode, "_W_OUT" (6) gives
			// input/output, "_W_TEST_INP" (11) both; the "_M_" name has no input/output form.
			if (name_s.StartsWith("_M_") || name_s.StartsWith("_W_")) {
				if (7 == name_s.Length) {
					value_s = mwpx(name_s, name_s.Substring(3, 4), z.inp_out_s, job_permission_s);
					goto L16;
				} else if (name_s.StartsWith("_M_")) {
					goto L12;
				} else if (6 == name_s.Length) {
					value_s = mwpx(name_s, z.real_test_s, name_s.Substring(3, 3), job_permission_s);
					goto L16;
				} else if (11 == name_s.Length && '_' == name_s[7]) {
					value_s = mwpx(name_s, name_s.Substring(3, 4), name_s.Substring(8, 3), job_permission_s);
					goto L16;
				}
				goto L12;
			}
			// Permission forms: 8 characters give permission only, 13 mode and permission, 12
			// input/output and permission (W forms only), 17 all three, as in "_WP_TEST_OUT_ABCD".
			if (name_s.StartsWith("_MP_") || name_s.StartsWith("_MX_") || name_s.StartsWith("_WP_") || name_s.StartsWith("_WX_")) {
				if (8 == name_s.Length) {
					value_s = mwpx(name_s, z.real_test_s, z.inp_out_s, name_s.Substring(4, 4));
					goto L16;
				} else if (13 == name_s.Length && '_' == name_s[8]) {
					value_s = mwpx(name_s, name_s.Substring(4, 4), z.inp_out_s, name_s.Substring(9, 4));
					goto L16;
				} else if (name_s.StartsWith("_MP_") || name_s.StartsWith("_MX_")) {
					goto L12;
				} else if (12 == name_s.Length && '_' == name_s[7]) {
					value_s = mwpx(name_s, z.real_test_s, name_s.Substring(4, 3), name_s.Substring(8, 4));
					goto L16;
				} else if (17 == name_s.Length && '_' == name_s[8] && '_' == name_s[12]) {
					value_s = mwpx(name_s, name_s.Substring(4, 4), name_s.Substring(9, 3), name_s.Substring(13, 4));
					goto L16;
				}
				goto L12;
			}
			if (name_s.StartsWith("_UNION")) {
				value_s = "_UNION1" == name_s || "_UNION##" == name_s ? "" : "UNION";
				goto L16;
			}
			switch (name_s) {
			case "_":
				value_s = " ";
				goto L16;
			case "_A":
				value_s = "@";
				goto L16;
			case "_C":
				value_s = z.db_o.c_s;
				goto L16;
			case "_CGI_INFO":
				value_s = z.cgi_info_s;
				goto L16;
			case "_CGI_INFO_BEGIN":
				value_s = z.cgi_info_begin_s;
				goto L16;
			case "_CGI_INFO_JOB":
				value_s = z.cgi_info_job_s;
				goto L16;
			case "_CGI_INFO_END":
				value_s = z.cgi_info_end_s;
				goto L16;
			case "_CHECK1_TYPE":
				value_s = z.db_o.check1_type_s;
				goto L16;
			case "_CHECK2_TYPE1":
				value_s = z.check2_type1_char_s + "," + z.check2_type1_nchar_s + "," + z.check2_type1_decimal_s + "," + z.check2_type1_float_s + "," + z.check2_type1_float_s + "," + z.check2_type1_datetime_s + "," + z.check2_type1_float_s;
				goto L16;
			case "_CHECK2_TYPE1_CHAR":
				value_s = z.check2_type1_char_s;
				goto L16;
			case "_CHECK2_TYPE1_NCHAR":
				value_s = z.check2_type1_nchar_s;
				goto L16;
			case "_CHECK2_TYPE1_DECIMAL":
				value_s = z.check2_type1_decimal_s;
				goto L16;
			case "_CHECK2_TYPE1_FLOAT":
				value_s = z.check2_type1_float_s;
				goto L16;
			case "_CHECK2_TYPE1_DATETIME":
				value_s = z.check2_type1_datetime_s;
				goto L16;
			case "_CHECK2_TYPE1_INT":
				value_s = z.check2_type1_int_s;
				goto L16;
			case "_CHECK2_TYPE2_CHAR":
				value_s = z.check2_type2_char_s;
				goto L16;
			case "_CHECK2_TYPE2_NCHAR":
				value_s = z.check2_type2_nchar_s;
				goto L16;
			case "_CHECK2_TYPE2_DECIMAL":
				value_s = z.check2_type2_decimal_s;
				goto L16;
			case "_CODE":
				value_s = code_s;
				goto L16;
			case "_CODE39":
				value_s = code39_s;
				goto L16;
			case "_COMPUTER":
				value_s = System.Environment.MachineName.ToUpper().Replace('-', '_');
				goto L16;
			case "_COMPUTER_NAME":
				value_s = System.Environment.MachineName.ToUpper();
				goto L16;
			case "_COUNTER":
				value_s = ((ic_data)z.common_a[0]).data_s;
				o_type_c = ((ic_data)z.common_a[0]).type1_s[0];
				goto L16;
			case "_D":
				value_s = z.db_o.d_s;
				goto L16;
			case "_DATA":
				// _DATA and _NAME refer to the focused field and work only while a field list has
				// focus (now_kind is 0).
				if (0 == now_kind()) {
					data_o = now_o;
					goto L14;
				}
				goto L12;
			case "_DATA_COUNT":
				value_s = "" + (data_a.Count - 1);
				goto L15;
			case "_DATA_ALL":
				value_s = data_name_all_s;
				goto L16;
			case "_DATE":
				value_s = date_s;
				goto L16;
			case "_DATE_SELECT":
				value_s = z.db_o.date_select_s;
				goto L16;
			case "_DATE8_SELECT":
				value_s = z.db_o.date8_select_s;
				goto L16;
			case "_DATE_VALUE":
				value_s = z.db_o.date_value_s;
				goto L16;
			case "_DIGIT11":
				value_s = digit11_s;
				goto L16;
			case "_DB":
				value_s = z.db_s;
				goto L16;
			case "_DB_ERROR":
				value_s = z.db_error_s;
				goto L16;
			case "_DB_SOFT":
				value_s = z.db_soft_s;
				goto L16;
			case "_DRIVES":
				value_s = "";
				drive_sx = System.Environment.GetLogicalDrives();
				for (int drive_cnt = 0; drive_cnt < drive_sx.Length; drive_cnt++) {
					value_s += drive_sx[drive_cnt][0];
				}
				goto L16;
			case "_E":
				value_s = z.db_o.e_s;
				goto L16;
			case "_EC":
				value_s = z.db_o.ec_s;
				goto L16;
			case "_EDIT":
				value_s = edit_s;
				goto L16;
			case "_EDIT_ERROR":
				value_s = edit_error_s;
				goto L16;
			case "_ENVIRONMENT":
				value_s = environment_s;
				goto L16;
			case "_ERROR":
				value_s = z.err_s;
				goto L16;
			case "_EXE_NAME":
				value_s = z.exe_name_s;
				goto L16;
			case "_EXE_OPTION":
				value_s = z.exe_option_s;
				goto L16;
			case "_EXE_PARAM":
				value_s = z.exe_param_s;
				goto L16;
			case "_EXE_PATH":
				value_s = z.exe_path_s;
				goto L16;
			case "_SETUP":
				value_s = z.setup_s;
				goto L16;
			case "_SPACE":
				value_s = space_s;
				goto L16;
			case "_SQL_FILE":
				value_s = z.job_s + z.hh_s + z.mm_s;
				goto L16;
			case "_SQL_FILE_COUNT":
				value_s = "" + file_record_cnt;
				goto L15;
			case "_SQL_FILE_COLUMN":
				value_s = "" + file_column_cnt;
				goto L15;
			case "_FONT":
				value_s = "" + z.font_org_s;
				goto L16;
			case "_FONT_SIZE":
				value_s = "" + z.font_org_i;
				goto L15;
			case "_FROM_DUAL":
				value_s = z.db_o.from_dual_s;
				goto L16;
			case "_HHMM":
				value_s = z.hh_s + z.mm_s;
				goto L16;
			case "_INP_OUT":
				value_s = z.inp_out_s;
				goto L16;
			case "_INSTANCE":
				value_s = z.instance_s;
				goto L16;
			case "_I":
				value_s = z.os_drive_s + z.DIR_S + "I" + z.DIR_S + "BIN" + z.DIR_S;
				goto L16;
			case "_IV":
				value_s = "I" + ic_version.version1;
				goto L16;
			case "_JAN":
				value_s = jan_s;
				goto L16;
			case "_JOB":
				value_s = z.job_s;
				goto L16;
			case "_JOB_NAME":
				value_s = z.job_name_s;
				goto L16;
			case "_JOB_PERMISSION":
				value_s = job_permission_s;
				goto L16;
			case "_L":
				value_s = "{";
				goto L16;
			case "_LANG":
				value_s = z.lang_s;
				goto L16;
			case "_LANG_SYSTEM":
				value_s = z.lang_system_s;
				goto L16;
			case "_LIST_BOX_COMMENT":
				value_s = z.listbox_o.comment_s;
				goto L16;
			case "_LOCK1":
				value_s = z.db_o.lock1_s;
				goto L16;
			case "_LOCK2":
				value_s = z.db_o.lock2_s;
				goto L16;
			case "_LOGIN_ID":
				value_s = login_id_s;
				goto L16;
			case "_LOGIN_ID_ADMIN":
				value_s = z.db_o.admin_s;
				goto L16;
			case "_LOWER":
				value_s = lower_s;
				goto L16;
			case "_M":
				value_s = mwpx("_M_", z.real_test_s, "", job_permission_s);
				goto L16;
			case "_MX":
				value_s = mwpx("_MX", z.real_test_s, "", job_permission_s);
				goto L16;
			case "_MENU_KIND":
				value_s = z.menu_kind_s;
				goto L16;
			case "_MENU_PERMISSION":
				value_s = z.menu_permission_s;
				goto L16;
			case "_MENU_SECURITY":
				value_s = z.menu_security_s;
				goto L16;
			case "_N":
				value_s = z.db_o.n_s;
				goto L16;
			case "_NAME":
				if (0 == now_kind()) {
					value_s = now_o.name_s;
					goto L16;
				}
				break;
			case "_NEXT":
				value_s = next_s;
				goto L16;
			case "_NEW_LINE":
				value_s = System.Environment.NewLine;
				goto L16;
			case "_O":
				value_s = o_o_s;
				goto L16;
			case "_OS":
				value_s = z.OS_S;
				goto L16;
			case "_OS_DRIVE":
				value_s = z.os_drive_s;
				goto L16;
			case "_OS_VERSION":
				value_s = z.os_ver_s;
				goto L16;
			case "_P":
				value_s = z.DIR_S;
				goto L16;
			case "_PASS_DAY":
				value_s = "" == z.pass_date_s ? "" : z.pass_date_s.Substring(6, 2);
				goto L16;
			case "_PASSWORD":
				value_s = z.password_s;
				goto L16;
			case "_PASSWORD64_CHECK":
				value_s = z.password64_check_s;
				goto L16;
			case "_PASSWORD_LINK":
				value_s = z.password_s;
				goto L16;
			case "_PAGE_SW":
				value_s = z.page_sw_s;
				goto L16;
			case "_PATH":
				value_s = z.path_s;
				goto L16;
			case "_PERMISSION":
				value_s = z.permission_s;
				goto L16;
			case "_PERSON":
				value_s = z.person_s;
				goto L16;
			case "_PERSON_ADMIN":
				if (z.SECURITY_ADMIN == z.sw_security
						&& ("ZZZZ" == z.permission_s || "ZZZZ" == z.menu_permission_s || z.permission_s == z.menu_permission_s)) {
					value_s = "1";
				} else {
					value_s = "0";
				}
				goto L15;
			case "_PERSON_NAME":
				value_s = z.person_name_s;
				goto L16;
			case "_PROGRAM_COUNT":
				value_s = "" + sql_record_cnt_ix[3];
				goto L15;
			case "_PROGRAM_DATA":
				value_s = program_name_data_s;
				goto L16;
			case "_PROGRAM_KEY":
				value_s = program_name_key_s;
				goto L16;
			case "_PROGRAM_NO":
				value_s = "" + z.program_list_o.a.Count;
				goto L15;
			case "_Q":
				value_s = "?";
				goto L16;
			case "_R":
				value_s = "}";
				goto L16;
			case "_READ1_DATA":
				value_s = read1_o.data_s;
				goto L16;
			case "_READ2_DATA":
				value_s = read2_o.data_s;
				goto L16;
			case "_REAL_TEST":
				value_s = z.real_test_s;
				goto L16;
			case "_RECEIVE_LANG":
				value_s = z.receive_lang_s;
				goto L16;
			case "_RECEIVE_SYSTEM":
				value_s = z.receive_system_s;
				goto L16;
			case "_RECEIVE_JOB":
				value_s = z.receive_job_s;
				goto L16;
			case "_RECEIVE_PERSON":
				value_s = z.receive_person_s;
				goto L16;
			case "_RECEIVE_COMPUTER_NAME":
				value_s = z.receive_computer_name_s;
				goto L16;
			case "_RECEIVE":
				value_s = z.receive_s;
				goto L16;
			case "_RECEIVE_SW":
				value_s = z.receive_sw_s;
				goto L16;
			case "_REGISTRY":
				value_s = z.registry_s;
				goto L16;
			case "_S":
				value_s = "#";
				goto L16;
			case "_SERVER":
				value_s = z.server_name_s.Replace('-', '_');
				goto L16;
			case "_SERVER_NAME":
				value_s = z.server_name_s;
				goto L16;
			case "_SET":
				value_s = z.set_s;
				goto L16;
			case "_SET_COUNT":
				value_s = "" + (set_a.Count - 1);
				goto L15;
			case "_SET1":
				value_s = "" + z.db_o.set1_s;
				goto L16;
			case "_SET2":
				value_s = "" + z.db_o.set2_s;
				goto L16;
			case "_SPLIT_COUNT":
				value_s = "" + z.split_count;
				goto L15;
			case "_SQL_1_UPDATE":
				value_s = "" + z.db_record_cnt;
				goto L15;
			case "_SQL_COUNT":
				value_s = "" + sql_record_cnt_ix[0];
				goto L15;
			case "_SQL_COUNT_123":
				value_s = "" + z.sql_count_123;
				goto L15;
			case "_SQL_COLUMN":
				value_s = "" + sql_column_cnt_ix[0];
				goto L15;
			case "_SQL_DATETIME":
				value_s = z.db_o.sql_datetime_s;
				goto L16;
			case "_SQL_LENGTH":
				value_s = z.db_o.sql_length_s;
				goto L15;
			case "_SQL_NCHAR":
				value_s = z.db_o.sql_nchar_s;
				goto L16;
			case "_SQL_NULL":
				value_s = z.db_o.sql_null_s;
				goto L16;
			case "_SQL_NVARCHAR":
				value_s = z.db_o.sql_nvarchar_s;
				goto L16;
			case "_SQL_VARCHAR":
				value_s = z.db_o.sql_varchar_s;
				goto L16;
			case "_SQL1_COUNT":
				value_s = "" + sql_record_cnt_ix[1];
				goto L15;
			case "_SQL1_COLUMN":
				value_s = "" + sql_column_cnt_ix[1];
				goto L15;
			case "_SQL2_COUNT":
				value_s = "" + sql_record_cnt_ix[2];
				goto L15;
			case "_SQL2_COLUMN":
				value_s = "" + sql_column_cnt_ix[2];
				goto L15;
			case "_START":
				value_s = ((ic_data)data_a[0]).data_s;
				goto L16;
			case "_SUBSTR":
				value_s = z.db_o.substr_s;
				goto L16;
			case "_SYSTEM":
				value_s = z.system_s;
				goto L16;
			case "_TT":
				value_s = "~~";
				goto L16;
			case "_T":
				if ("" == table_alias_s) {
					goto L12;
				}
				z.edit(ref value_s, table_alias_s);
				goto L16;
			case "_TABLE":
				if ("" == table_s) {
					goto L12;
				}
				z.edit(ref value_s, table_s);
				goto L16;
			case "_DATETIME":
				value_s = datetime_s;
				goto L16;
			case "_TIMEOUT_CONNECT":
				value_s = "" + z.timeout_connect;
				goto L15;
			case "_TIMEOUT_SQL":
				value_s = "" + z.timeout_sql;
				goto L15;
			case "_TODAY":
				value_s = z.sql_o.sql_date();
				goto L16;
			case "_TODAY_CLIENT":
				value_s = z.datetime(System.DateTime.Now, 0).Substring(0, 8);
				goto L16;
			case "_TODAY_TIME":
				value_s = z.sql_o.sql_time();
				goto L16;
			case "_TODAY_TIME_CLIENT":
				value_s = z.datetime(System.DateTime.Now, 0).Substring(0, 17);
				goto L16;
			case "_UPPER":
				value_s = upper_s;
				goto L16;
			case "_USER":
				value_s = System.Environment.UserName;
				goto L16;
			case "_USER_DOMAIN":
				value_s = System.Environment.UserDomainName;
				goto L16;
			case "_VERSION1":
				value_s = "" + ic_version.version1;
				goto L15;
			case "_VERSION2":
				value_s = "" + ic_version.version2;
				goto L15;
			case "_W":
				value_s = mwpx("_W_", z.real_test_s, z.inp_out_s, job_permission_s);
				goto L16;
			case "_WX":
				value_s = mwpx("_WX", z.real_test_s, z.inp_out_s, job_permission_s);
				goto L16;
			case "_WHERE_AND":
				value_s = where_and_s;
				goto L16;
			case "_WINDOW":
				value_s = z.window_s;
				goto L16;
			case "_WMI":
				value_s = wmi_s;
				goto L16;
			case "_WORK":
				value_s = job_permission_s + z.inp_out_s + "WM" + z.computer_s + z.window_s;
				goto L16;
			case "_WORK_TABLE":
				value_s = mwpx("_WP", z.real_test_s, z.inp_out_s, job_permission_s) + "WM" + z.computer_s + z.window_s;
				goto L16;
			case "_X":
				value_s = z.x_s;
				goto L16;
			case "_Z_ALL_NAME":
				value_s = z.z_all_name("");
				goto L16;
			case "_Z_ALL_NAME_VALUE":
				value_s = z.z_all_name("'");
				goto L16;
			case "_Z_CREATE":
				value_s = z.z_create();
				goto L16;
			case "_Z_INSERT_NAME":
				value_s = z.z_insert_name();
				goto L16;
			case "_Z_INSERT_VALUE":
				value_s = z.z_insert_value();
				goto L16;
			case "_Z_UPDATE_ADD":
				value_s = z.z_update("ADD", "");
				goto L16;
			case "_Z_UPDATE_CANCEL":
				value_s = z.z_update("CANCEL", "");
				goto L16;
			case "_Z_UPDATE_CHANGE":
				value_s = z.z_update("CHANGE", "");
				goto L16;
			}
			// "_WHEREn" turns set field n into one condition prefixed with where_and_s, which
			// becomes "AND" afterwards; run_sql resets it to "WHERE". An alias with '*' gives no
			// condition, '@' uses the field's prepared where_s, and '#' uses the program's table
			// alias.
			if (name_s.StartsWith("_WHERE")) {
				if (name_s.StartsWith("_WHERE##")) {
					value_s = " ";
					goto L16;
				} else if (name_s.Length > 6 && 0 == z.to_int(ref pos, name_s.Substring(6), '-')) {
					if (1 > pos || set_a.Count <= pos) {
						z.err_s = "set count[" + pos + "]";
						return 1;
					}
					alias_sharp = alias_at = alias_ast = alias_amp = 0;
					z.x_s = z.alias(ref alias_sharp, ref alias_at, ref alias_ast, ref alias_amp, ((ic_data)set_a[pos]).alias_s);
					if (0 != alias_sharp) {
						z.x_s = table_alias_s;
					}
					if (0 != alias_ast) {
						value_s = " ";
						goto L16;
					} else if (0 != alias_at) {
						if ("" == ((ic_data)set_a[pos]).where_s) {
							value_s = " ";
						} else {
							value_s = where_and_s + " " + ((ic_data)set_a[pos]).where_s;
							where_and_s = "AND";
						}
						goto L16;
					} else if (z.equal(((ic_data)set_a[pos]).type1_s[0], '+', '-', 'F') || 'T' == ((ic_data)set_a[pos]).type1_s[0]) {
						op_s = ">=";
						like_type_s = "";
					} else {
						op_s = " LIKE ";
						like_type_s = "L";
					}
					if ('O' == ((ic_data)set_a[pos]).mark2_c) {
						op_s = "=";
						like_type_s = "";
					}
					if ("" != ((ic_data)set_a[pos]).mark3_s) {
						op_s = ((ic_data)set_a[pos]).mark3_s;
						like_type_s = "";
					}
					if (z.equal(((ic_data)set_a[pos]).mark3_s, "L", "I", "E")) {
						op_s = " LIKE ";
						like_type_s = ((ic_data)set_a[pos]).mark3_s;
					}
					value_s = where_and_s + " " + z.x_s + "." + ((ic_data)set_a[pos]).name_s + op_s + z.sql_data((ic_data)set_a[pos], like_type_s);
					where_and_s = "AND";
					goto L16;
				}
			}
			// "_LEFTn" builds a LEFT JOIN for data field n from its dictionary lookup entries
			// CHECK61 to CHECK66, only when the alias has an '&' target and no '*' and the lookup
			// is SECTION2 or LISTBOX21/22; otherwise the result is empty.
			if (name_s.StartsWith("_LEFT")) {
				if (name_s.StartsWith("_LEFT##")) {
					value_s = " ";
					goto L16;
				} else if (name_s.Length > 5 && 0 == z.to_int(ref pos, name_s.Substring(5), '-')) {
					if (1 > pos || data_a.Count <= pos) {
						z.err_s = "data count[" + pos + "]";
						return 1;
					}
					dot_name_s = z.dot_string(((ic_data)data_a[pos]).name_s).Trim();
					alias_sharp = alias_at = alias_ast = alias_amp = 0;
					z.x_s = z.alias(ref alias_sharp, ref alias_at, ref alias_ast, ref alias_amp, ((ic_data)data_a[pos]).alias_s);
					if ("" == z.x_s || 0 != alias_ast || 0 == alias_amp) {
						value_s = "";
						goto L16;
					}
					check_type_c = ' ';
					check_kind_s = "";
					check61_s = "";
					check62_s = "";
					check63_s = "";
					check64_s = "";
					check65_s = "";
					check66_s = "";
					if (0 != set_data(ref check_kind_s, ref check_type_c, "&" + table_alias_s + ".CHECK&" + dot_name_s)) {
						value_s = "";
						goto L16;
					}
					if (!z.equal(check_kind_s, "SECTION2", "LISTBOX21", "LISTBOX22")) {
						value_s = "";
						goto L16;
					}
					if (0 != set_data(ref check61_s, ref check_type_c, "&" + table_alias_s + ".CHECK61&" + dot_name_s)) {
						value_s = "";
						goto L16;
					}
					if (0 != set_data(ref check62_s, ref check_type_c, "&" + table_alias_s + ".CHECK62&" + dot_name_s)) {
						value_s = "";
						goto L16;
					}
					if (0 != set_data(ref check63_s, ref check_type_c, "&" + table_alias_s + ".CHECK63&" + dot_name_s)) {
						value_s = "";
						goto L16;
					}
					if (0 != set_data(ref check64_s, ref check_type_c, "&" + table_alias_s + ".CHECK64&" + dot_name_s)) {
						value_s = "";
						goto L16;
					}
					if (0 != set_data(ref check65_s, ref check_type_c, "&" + table_alias_s + ".CHECK65&" + dot_name_s)) {
						value_s = "";
						goto L16;
					}
					if (0 != set_data(ref check66_s, ref check_type_c, "&" + table_alias_s + ".CHECK66&" + dot_name_s)) {
						value_s = "";
						goto L16;
					}
					value_s = "LEFT JOIN " + check61_s + " ?_X? ON ?_T?." + dot_name_s + "=?_X?." + check62_s.Trim()
							+ z.check_and(check_kind_s, check63_s, check64_s, check65_s, check66_s)
							+ " AND ?_X?.Z_CANCEL IS NULL";
					z.edit(ref value_s, value_s);
					goto L16;
				}
			}
			// "_n" gives the name of data field n, which must be 1 to the last data index.
			if (name_s.Length > 1 && 0 == z.to_int(ref pos, name_s.Substring(1), '-')) {
				if (1 > pos || data_a.Count <= pos) {
					z.err_s = "data count[" + pos + "]";
					return 1;
				}
				value_s = ((ic_data)data_a[pos]).name_s;
				goto L16;
			}
		}
		pos = 0;
		if (name_s.Length < 2) {
		} else {
			sw_link = 0;
			// "^NAME" becomes "@ZZZZ_LINK_NAME_<mode>_<job permission>", and "^NAME_XY" uses XY
			// instead of the job permission; a found link returns "I_" + system + "_" + its value.
			if (name_s.StartsWith("^")) {
				sw_link = 1;
				link_pos = name_s.IndexOf('_');
				if (2 > link_pos || link_pos + 1 == name_s.Length) {
					name_s = "@ZZZZ_LINK_" + name_s.Substring(1) + "_" + z.real_test_s + '_' + job_permission_s;
				} else {
					name_s = "@ZZZZ_LINK_" + name_s.Substring(1, link_pos - 1) + "_" + z.real_test_s + '_' + name_s.Substring(link_pos + 1);
				}
			}
			// '@' names read the fixed table z.fix_a and are refused in file ('F') programs; with
			// the ERROR control a missing name yields empty text instead of an error.
			if (name_s.StartsWith("@")) {
				if ('F' == z.program_c) {
					z.err_s = "FILE JOB Data name [" + i_s + "] NG";
					return 1;
				}
				if (0 == find_name(ref pos, ref data_o, name_s.Substring(1), z.fix_a)) {
					if (1 == sw_link) {
						value_s = "I_" + z.system_s + "_" + data_o.data_s;
						goto L16;
					}
					goto L14;
				} else if (0 != control_ix[C_ERROR]) {
					value_s = "";
					goto L16;
				}
				goto L12;
			} else if (name_s.StartsWith("&")) {
				// '&' names read the table dictionary; "&." is short for the current table alias.
				if (0 == find_name(ref pos, ref data_o, name_s.StartsWith("&.") ? "&" + table_alias_s + name_s.Substring(1) : name_s, table_a)) {
					goto L14;
				}
				goto L12;
			} else if (name_s.StartsWith("$")) {
				if ('T' == z.program_c) {
					z.err_s = "TIME Data name [" + i_s + "] NG";
					return 1;
				}
				// '$' names read the most recent earlier program holding the name; $_SQL_COUNT,
				// $_SQL_COLUMN and $_SQL_VALUE_n read the most recent earlier program that is not
				// NOT.
				if (0 == old_data(ref w_dummy_o, ref value_s, ref o_type_c, name_s.Substring(1))) {
					goto L16;
				} else if (z.equal(name_s, "$_SQL_COUNT", "$_SQL_COLUMN") || name_s.StartsWith("$_SQL_VALUE_")) {
					value_s = "";
					for (prog_ix = z.program_list_o.a.Count - 2; 0 <= prog_ix; prog_ix--) {
						program_o = (ic_program)z.program_list_o.a[prog_ix];
						if ("NOT" == program_o.program_s) {
							continue;
						}
						if (name_s.StartsWith("$_SQL_VALUE_")) {
							if (name_s.Length > 12 && 0 == z.to_int(ref pos, name_s.Substring(12), '-')) {
								if (1 > pos) {
									goto L12;
								}
							} else {
								goto L12;
							}
							if (program_o.sql0_a.Count >= pos) {
								value_s = (string)program_o.sql0_a[pos = pos - 1];
							}
							pos = 1 + pos % program_o.sql_column_cnt_ix[0];
							if (program_o.data_a.Count > pos) {
								o_type_c = ((ic_data)program_o.data_a[pos]).type1_s[0];
							}
							goto L16;
						} else if ("$_SQL_COUNT" == name_s) {
							value_s = "" + program_o.sql_record_cnt_ix[0];
							goto L15;
						} else if ("$_SQL_COLUMN" == name_s) {
							value_s = "" + program_o.sql_column_cnt_ix[0];
							goto L15;
						}
					}
					goto L16;
				}
				goto L12;
			} else if (name_s.StartsWith("#")) {
				if ('T' == z.program_c && 0 == z.sw_cgi) {
					z.err_s = "TIME Data name [" + i_s + "] NG";
					return 1;
				}
				// '#' names read z.common_a; a missing one gives empty text unless i_sw is 1.
				if (0 == find_name(ref pos, ref data_o, name_s.Substring(1), z.common_a)) {
					goto L14;
				} else if (1 == i_sw) {
					z.err_s = "#" + i_s + " NOT FOUND";
					return 1;
				}
				value_s = "";
				goto L16;
			} else if (name_s.StartsWith("!")) {
				if ('T' == z.program_c) {
					z.err_s = "TIME Data name [" + i_s + "] NG";
					return 1;
				}
				if (now_kind_s.StartsWith("STOP")) {
					z.err_s = "STOP Data name [" + i_s + "] NG";
					return 1;
				}
				// '!' names read this computer's kept value through get_keep; a value counts only
				// when exactly one live row came back (two cells with empty Z_CANCEL). They are
				// refused in STOP sections.
				get_keep(name_s.Substring(1));
				if (2 == z.sql_o.sql_a.Count && "" == (string)z.sql_o.sql_a[1]) {
					value_s = (string)z.sql_o.sql_a[0];
				} else {
					value_s = "";
				}
				goto L16;
			}
		}
		// Any other name is a field in data, set or work, searched in that order.
		if (0 == set_data(ref data_o, ref value_s, ref o_type_c, name_s, data_a)) {
			goto L17;
		} else if (0 == set_data(ref data_o, ref value_s, ref o_type_c, name_s, set_a)) {
			goto L17;
		} else if (0 == set_data(ref data_o, ref value_s, ref o_type_c, name_s, work_a)) {
			goto L17;
		}
		L12:
		z.err_s = "Data name [" + i_s + "] not found";
		return 1;
		L13:
		z.err_s = "Property name [" + property_s + "] not found";
		return 1;
		L14:
		value_s = data_o.data_s;
		o_type_c = 1 > data_o.type1_s.Length ? ' ' : data_o.type1_s[0];
		goto L17;
		L15:
		o_type_c = '+';
		L16:
		data_o = null;
		L17:
		if (-1 == unicode_start) {
			o_s = value_s;
		} else {
			o_s = z.set_unicode(value_s, unicode_start, unicode_length, sw_unicode);
		}
		if ("" != property_s) {
			if ("@LENGTH" == property_s) {
				o_s = o_s.Length.ToString();
				o_type_c = '+';
			} else if ("@FORM_LENGTH" == property_s) {
				o_s = z.form_length(o_s).ToString();
				o_type_c = '+';
			} else if ("@COUNT" == property_s) {
				o_s = z.unicode_length(o_s).ToString();
				// Properties other than the length ones need a field, so they fail for literals
				// and system names, where data_o has been cleared.
				o_type_c = '+';
			} else if (data_o == null) {
				goto L13;
			} else if ("@MARK1" == property_s) {
				o_s = "" + data_o.mark1_c;
				o_type_c = ' ';
			} else if ("@MARK2" == property_s) {
				o_s = "" + data_o.mark2_c;
				o_type_c = ' ';
			} else if ("@MARK3" == property_s) {
				o_s = data_o.mark3_s;
				o_type_c = ' ';
			} else if ("@TYPE1" == property_s) {
				o_s = "" + data_o.type1_s;
				o_type_c = ' ';
			} else if ("@TYPE2" == property_s) {
				o_s = "" + data_o.type2_c;
				o_type_c = ' ';
			} else if ("@LENGTH0" == property_s) {
				o_s = "" + data_o.length0;
				o_type_c = '+';
			} else if ("@LENGTH1" == property_s) {
				o_s = "" + data_o.length1;
				o_type_c = '+';
			} else if ("@LENGTH2" == property_s) {
				o_s = "" + data_o.length2;
				o_type_c = '+';
			} else if ("@WHERE" == property_s) {
				o_s = data_o.where_s;
				o_type_c = ' ';
			} else if ("@OLD" == property_s) {
				o_s = data_o.data_save_s;
				o_type_c = 1 > data_o.type1_s.Length ? ' ' : data_o.type1_s[0];
			} else {
				goto L13;
			}
		}
		L18:
		return 0;
	}
	/// <summary>
	/// Tests a conditional prefix i_i characters wide that ends in '+' or '-'. Returns 0 when it is
	/// not a condition, 2 to continue parsing the rest of the line and 1 to drop it: '+' keeps the
	/// line only on a match, '-' only without one. For example with counter 3, "03-" drops the line
	/// and "05-" keeps it.
	/// </summary>
	private int sw_check(int i_i, string i_1_s, string i_2_s) {
		int cnt = 0;
		for (; cnt < i_i; cnt++) {
			if (z.prog_s.Length <= z.prog + cnt || '=' == z.prog_s[z.prog + cnt]) {
				return 0;
			}
		}
		if (z.prog_s.Length > z.prog + i_i && z.equal(z.prog_s[z.prog + i_i], '+', '-')) {
			if (0 == z.prog_left(i_1_s + "+")) {
				return 2;
			} else if (0 == z.prog_left(i_1_s + "-")) {
				return 1;
			} else if ("" != i_2_s) {
				if (0 == z.prog_left(i_2_s + "+")) {
					return 2;
				} else if (0 == z.prog_left(i_2_s + "-")) {
					return 1;
				}
			}
			if ('-' == z.prog_s[z.prog + i_i]) {
				z.prog += i_i + 1;
				return 2;
			} else {
				return 1;
			}
		} else {
			return 0;
		}
	}
	/// <summary>
	/// Searches earlier programs from the most recent back, trying their data, set, work and
	/// dictionary entries. With only one program in the list it returns 0 with an empty value.
	/// </summary>
	private int old_data(ref ic_data o_data_o, ref string o_s, ref char o_type_c, string i_name_s) {
		o_s = "";
		o_type_c = ' ';
		if (i_name_s.Length > 0) {
			if (1 == z.program_list_o.a.Count) {
				return 0;
			}
			for (int cnt = z.program_list_o.a.Count - 2; !(0 > cnt); cnt--) {
				if (0 == set_data(ref o_data_o, ref o_s, ref o_type_c, i_name_s, ((ic_program)z.program_list_o.a[cnt]).data_a)) {
					goto L2;
				} else if (0 == set_data(ref o_data_o, ref o_s, ref o_type_c, i_name_s, ((ic_program)z.program_list_o.a[cnt]).set_a)) {
					goto L2;
				} else if (0 == set_data(ref o_data_o, ref o_s, ref o_type_c, i_name_s, ((ic_program)z.program_list_o.a[cnt]).work_a)) {
					goto L2;
				} else if (0 == set_data(ref o_data_o, ref o_s, ref o_type_c, i_name_s, ((ic_program)z.program_list_o.a[cnt]).table_a)) {
					goto L2;
				}
			}
		}
		return 1;
		L2:
		return 0;
	}
	public int now_kind() {
		if (z.equal(now_kind_s, "DATA", "SET", "PASSWORD", "START")) {
			return 0;
		}
		return 1;
	}
	public void display_msg(string i_s) {
		msg_data_o.data_s = i_s;
		display_msg(-1);
	}
	/// <summary>
	/// i_sw 0 clears the message line, -1 shows its current text, any other value shows the focused
	/// field's message, or the error in red when one is pending, also tracing it.
	/// </summary>
	private void display_msg(int i_sw) {
		if ("PASSWORD" == now_kind_s) {
			return;
		} else if (0 == i_sw) {
			msg_data_o.org_brush_o = z.brush('N');
			msg_data_o.data_s = "";
		} else if (-1 == i_sw) {
			msg_data_o.org_brush_o = z.brush("" == msg_data_o.data_s ? 'N' : 'L');
		} else if (0 == z.sw_err) {
			z.edit(ref msg_data_o.data_s, now_o.message_s);
			msg_data_o.org_brush_o = z.brush("" == msg_data_o.data_s ? 'N' : 'L');
		} else {
			msg_data_o.org_brush_o = z.brush('R');
			msg_data_o.data_s = z.err_s;
			if ("" != z.db_error_s) {
				z.trace(1, "DB_ERROR:" + z.db_error_s);
			}
			z.trace(1, z.err_s);
		}
		display(0, msg_data_o, 2, 4);
	}
	/// <summary>
	/// Builds a SELECT on the program table filtered by all key values; i_lock 1 adds the
	/// database's lock clauses. The first condition gets a leading space, the rest are joined with
	/// " AND ".
	/// </summary>
	private string sql_select(string i_s, int i_lock) {
		z.edit(ref table_edit_s, table_s);
		return "SELECT " + i_s
				+ " FROM " + table_edit_s
				+ (1 == i_lock ? z.db_o.lock1_s : "")
				+ " WHERE" + sql_data_all(" AND ", 'K', 1, "")
				+ (1 == i_lock ? z.db_o.lock2_s : "");
	}
	/// <summary>
	/// Emits one "NAME=value" piece with the separator from the previous call, then stores i_sep_s
	/// for the next. In a CHANGE of an INPUT program unchanged fields return "" and leave the
	/// separator alone.
	/// </summary>
	private string sql_data(ref string o_sep_s, ic_data i_data_o, string i_sep_s, int i_name, string i_chg_s) {
		string sep_s = o_sep_s;
		if ("CHANGE" == i_chg_s && "INPUT" == program_s) {
			if (i_data_o.data_s == i_data_o.data_save_s) {
				return "";
			}
			if (0 == i_data_o.compare_save(i_data_o.data_s, z)) {
				return "";
			}
		}
		o_sep_s = i_sep_s;
		// An empty 'E' field is compared with " IS " instead of "=".
		string op_s = !(z.equal(i_data_o.type1_s, "E") && "" == i_data_o.data_s) ? "=" : " IS ";
		return sep_s
				+ (1 == i_name ? z.dot_string(i_data_o.name_s) + op_s : "")
				+ z.sql_data(i_data_o, "");
	}
	private string sql_data_all(string i_sep_s, char i_mark_c, int i_name, string i_chg_s) {
		int cnt;
		string list_s = "";
		string sep_s = " ";
		// Key lists include the set key fields before the data key fields, so set keys also limit
		// the keyed row.
		if ('K' == i_mark_c) {
			cnt = 1;
			for (; set_a.Count > cnt; cnt++) {
				if ('K' == ((ic_data)set_a[cnt]).mark1_c) {
					list_s += sql_data(ref sep_s, (ic_data)set_a[cnt], i_sep_s, i_name, i_chg_s);
				}
			}
		}
		cnt = 1;
		for (; data_a.Count > cnt; cnt++) {
			if (i_mark_c == ((ic_data)data_a[cnt]).mark1_c) {
				list_s += sql_data(ref sep_s, (ic_data)data_a[cnt], i_sep_s, i_name, i_chg_s);
			}
		}
		return list_s;
	}
	/// <summary>
	/// Fills etc_a in the order BEGIN, STOP_BEFORE, STOP_AFTER, END, SQL, COLOR, JUDGE so the
	/// constants index them, and puts the "_START" field at data_a[0] and "_DUMMY" at set_a[0].
	/// Login values are carried over from the previous program when one is given.
	/// </summary>
	public ic_program(ic_z i_z, ic_program i_program_o) {
		sw_text = 1;
		scroll_x_offset = scroll_x_offset_now = 0;
		scroll_y_offset = scroll_y_offset_now = 0;
		line_default = 0;
		line_offset = 1;
		sw_y_scroll = sw_resize = 0;
		sw_msg = -1;
		skip_cnt = -1;
		sw_click = 0;
		y_maximum = x_maximum = y_largechange = 0;
		file_record_cnt = file_column_cnt = 0;
		sw_esc = 1;
		order_count = 0;
		output_record_cnt = output_column_cnt = 0;
		sql_record_cnt_ix = new int[5];
		sql_cnt_ix = new int[5];
		sql_column_cnt_ix = new int[5];
		sw_sql_ix = new int[5];
		program_s = "";
		same_name_kind_s = "";
		wmi_s = "";
		code_s = "1";
		date_s = "";
		code39_s = "";
		digit11_s = "";
		jan_s = "";
		login_password_s = "";
		login_id_s = "";
		page_s = "";
		table_s = "";
		table_alias_s = "";
		table_edit_s = "";
		program_name_key_s = program_name_key_sep_s = program_name_data_s = program_name_data_sep_s = data_name_all_sep_s = data_name_all_s = "";
		edit_s = "";
		datetime_s = "";
		edit_error_s = "";
		environment_s = "";
		space_s = "";
		next_s = "";
		where_and_s = "WHERE";
		program_permission_s = "ZZZY";
		upper_s = "";
		lower_s = "";
		o_o_s = "";
		job_permission_s = "ZZZZ";
		job_permission_default_s = "ZZZZ";
		set_a = new ArrayList();
		data_a = new ArrayList();
		work_a = new ArrayList();
		etc_a = new ArrayList();
		form_a = new ArrayList();
		form_data_a = new ArrayList();
		name_a = new ArrayList();
		name_start_a = new ArrayList();
		name_end_a = new ArrayList();
		save_now_a = new ArrayList();
		now_a = new ArrayList();
		font_name_a = new ArrayList();
		font_a = new ArrayList();
		sql0_a = new ArrayList();
		sql1_a = new ArrayList();
		sql2_a = new ArrayList();
		sql3_a = new ArrayList();
		msg_a = new ArrayList();
		table_a = new ArrayList();
		section_data_o = null;
		w_data_o = null;
		w_dummy_o = null;
		w_data_dummy_o = null;
		sw_data_first = 1;
		sql_s = "";
		begin_line = 4;
		copy_end_a = new ArrayList();
		copy_save_a = new ArrayList();
		cmd_s = name_name_s = name2_name_s = name_copy_s = "";
		seq_s = "";
		usr_s = "";
		control_ix[C_3] = 2;
		sel_s = "INP";
		sel_test_s = "";
		paint_list_o = new ic_paint_list();
		sw_sql_ix[0] = sw_sql_ix[1] = sw_sql_ix[2] = sw_sql_ix[3] = sw_sql_ix[4] = 0;
		text_sx = new string[7];
		opt_org_sx = new string[7];
		z = i_z;
		read1_o = new ic_read(z);
		read2_o = new ic_read(z);
		write1_o = new ic_write(z);
		write2_o = new ic_write(z);
		dir_o = new ic_dir(z);
		dir_dir_o = new ic_dir_dir(z);
		section_o = new ic_section(z);
		// BEGIN
		etc_a.Add(new ic_data(" BEGIN", z));
		keyboard_o = new ic_keyboard(z);
		// START
		data_a.Add(new ic_data("_START", z));
		((ic_data)data_a[0]).length0 = ((ic_data)data_a[0]).length1 = 1;
		((ic_data)data_a[0]).title_s = "_START";
		// STOP_BEFORE
		etc_a.Add(new ic_data(" STOP_BEFORE", z));
		// STOP_AFTER
		etc_a.Add(new ic_data(" STOP_AFTER", z));
		// END
		etc_a.Add(new ic_data("_END", z));
		// SQL
		etc_a.Add(new ic_data(" SQL", z));
		// COLOR
		etc_a.Add(new ic_data(" COLOR", z));
		// JUDGE
		etc_a.Add(new ic_data(" JUDGE", "", "9", 2, 1, 1, 1, 0, z));
		((ic_data)etc_a[JUDGE]).title_s = " JUDGE";
		((ic_data)z.security_a[PASSWORD]).type2_c = '*';
		set_a.Add(new ic_data("_DUMMY", "", "!", 2, 1, 2, 2, 0, z));
		msg_data_o = new ic_data(z);
		msg_data_o.length0 = 77;
		msg_data_o.length1 = 77;
		if (null != i_program_o) {
			login_password_s = i_program_o.login_password_s;
			login_id_s = i_program_o.login_id_s;
		}
	}
	/// <summary>
	/// Checks the password (skipped with i_sw 1) and then the job permission. The person row must
	/// exist once and be within its dates; a wrong password raises its error count, and five errors
	/// or an expired password start the external process and refuse. Returns 0 on success.
	/// </summary>
	private int password(int i_sw) {
		int error_cnt = 0;
		string pwd_s = "";
		string use_s = "ZZZZ_USE_DATE=" + z.db_o.date_value_s
				+ ",ZZZZ_USE_COMPUTER=" + z.sql_char(z.computer_s);
		string saved_pwd_s;
		ic_sql sql_o = z.sql_o;
		string[] sql_sx;
		if (1 == i_sw) {
		} else {
			sql_sx = new string[11];
			sql_sx[0] = "SELECT ZZZZ_PASSWORD,ZZZZ_SECURITY_MARK,ZZZZ_PERSON_NAME,ZZZZ_PERMISSION,CASE WHEN ZZZZ_BEGIN_DATE>";
			sql_sx[1] = z.db_o.date8_select_s;
			sql_sx[2] = " THEN ZZZZ_BEGIN_DATE  WHEN ZZZZ_END_DATE!=' ' AND ZZZZ_END_DATE<";
			sql_sx[3] = z.db_o.date8_select_s;
			sql_sx[4] = " THEN ZZZZ_END_DATE WHEN ZZZZ_PASSWORD_LIMIT_DATE!=' ' AND ZZZZ_PASSWORD_LIMIT_DATE<";
			sql_sx[5] = z.db_o.date8_select_s;
			sql_sx[6] = " THEN 'LIMIT' ELSE ' ' END,ZZZZ_ERROR_COUNT FROM ";
			sql_sx[7] = z.sql_o.m_real_dbo_zzzz();
			sql_sx[8] = "_I_SECURITY_TABLE WHERE ZZZZ_PERSON=";
			sql_sx[9] = z.sql_char(((ic_data)z.security_a[PERSON]).data_s);
			sql_sx[10] = " AND ZZZZ_SECURITY_MARK IN(' ','ADMIN') AND Z_CANCEL IS NULL";
			if (0 != sql_o.sql_dbo_zzzz(string.Concat(sql_sx))) {
				goto L1;
			}
			if (1 != z.db_record_cnt) {
				goto L1;
			}
			display("LIMIT" == (string)z.sql_o.sql_a[4] ? "Change Password"
					: "" != (string)z.sql_o.sql_a[4] ? "Person " + z.datetime_edit((string)z.sql_o.sql_a[4], 1)
							: "",
					2, 10 + ((ic_data)z.security_a[PASSWORD]).column + z.txt_password_cnt, 17,
					"" == (string)z.sql_o.sql_a[4] ? 'N' : 'R');
			if (0 != z.to_int(ref error_cnt, (string)z.sql_o.sql_a[5], '+')) {
				error_cnt = 5;
			}
			if (5 == error_cnt || "LIMIT" == (string)z.sql_o.sql_a[4]) {
				z.process_i("ZZZZ010121", "ZZZZ_ARG_PERSON=" + z.arg_set(((ic_data)z.security_a[PERSON]).data_s), "REAL");
			}
			display(0 < error_cnt ? (string)z.sql_o.sql_a[5] + "/5" : "",
					2, 6 + ((ic_data)z.security_a[PASSWORD]).column + z.txt_password_cnt, 3,
					error_cnt < 5 ? 'N' : 'R');
			if (4 < error_cnt) {
				goto L1;
			}
			if ("" != (string)z.sql_o.sql_a[4]) {
				goto L1;
			}
			pwd_s = ic_password.pwd(((ic_data)z.security_a[PERSON]).data_s, z.setup_s,
					((ic_data)z.security_a[PASSWORD]).data_s);
			saved_pwd_s = (string)z.sql_o.sql_a[0];
			// The stored hash is padded with spaces to 16 characters before comparing with the
			// computed one.
			while (saved_pwd_s.Length < 16) {
				saved_pwd_s += " ";
			}
			if (pwd_s != saved_pwd_s) {
				if (error_cnt < 5) {
					sql_sx = new string[6];
					sql_sx[0] = "UPDATE ";
					sql_sx[1] = z.sql_o.m_real_dbo_zzzz();
					sql_sx[2] = "_I_SECURITY_TABLE SET ";
					sql_sx[3] = use_s;
					sql_sx[4] = ",ZZZZ_ERROR_COUNT=ZZZZ_ERROR_COUNT+1 WHERE ZZZZ_PERSON=";
					sql_sx[5] = z.sql_char(((ic_data)z.security_a[PERSON]).data_s);
					sql_o.sql_dbo_zzzz(string.Concat(sql_sx));
				}
				error_cnt++;
				display("" + error_cnt + "/5", 2, 6 + ((ic_data)z.security_a[PASSWORD]).column + z.txt_password_cnt, 3, error_cnt < 5 ? 'N' : 'R');
				goto L1;
			}
			error_cnt = 0;
			if ("ADMIN" == (string)z.sql_o.sql_a[1]) {
				z.sw_security = z.SECURITY_ADMIN;
			} else {
				z.sw_security = z.SECURITY_ON;
			}
			z.permission_s = (string)z.sql_o.sql_a[3];
			z.person_name_s = (string)z.sql_o.sql_a[2];
			if (z.person_s != ((ic_data)z.security_a[PERSON]).data_s) {
				z.person_s = ((ic_data)z.security_a[PERSON]).data_s;
			}
			display(z.person_name_s, 1, 1, 16, 'N');
			z.pass_date_s = z.datetime(System.DateTime.Now, 0).Substring(0, 8);
		}
		// Menu security "P", or "J" in test mode, needs no job check; "A" needs an administrator
		// matching the menu permission; otherwise an administrator with matching permission
		// passes, or a dated row in the person's job table or group job table.
		if ("P" == z.menu_security_s || "J" == z.menu_security_s && "TEST" == z.test_s) {
		} else if ("A" == z.menu_security_s) {
			if (z.SECURITY_ADMIN == z.sw_security && (z.menu_permission_s == z.permission_s
					|| "ZZZZ" == z.menu_permission_s || "ZZZZ" == z.permission_s)) {
			} else {
				goto L1;
			}
		} else if (z.SECURITY_ADMIN == z.sw_security &&
				("ZZZZ" == z.menu_permission_s || z.menu_permission_s == z.permission_s)) {
		} else {
			sql_sx = new string[10];
			sql_sx[0] = "SELECT CASE WHEN ZZZZ_BEGIN_DATE>";
			sql_sx[1] = z.db_o.date8_select_s;
			sql_sx[2] = " THEN ZZZZ_BEGIN_DATE  WHEN ZZZZ_END_DATE!=' ' AND ZZZZ_END_DATE<";
			sql_sx[3] = z.db_o.date8_select_s;
			sql_sx[4] = " THEN ZZZZ_END_DATE ELSE ' ' END FROM ";
			sql_sx[5] = z.sql_o.m_real_dbo_zzzz();
			sql_sx[6] = "_I_SECURITY_JOB_TABLE WHERE ZZZZ_PERSON=";
			sql_sx[7] = z.sql_char(((ic_data)z.security_a[PERSON]).data_s);
			sql_sx[8] = " AND ZZZZ_JOB=" + z.sql_char(z.job_s);
			sql_sx[9] = " AND Z_CANCEL is NULL ";
			if (0 != sql_o.sql_dbo_zzzz(string.Concat(sql_sx))) {
				goto L1;
			}
			if (1 <= z.db_record_cnt) {
				if ("" != (string)z.sql_o.sql_a[0]) {
					display("Job " + z.datetime_edit((string)z.sql_o.sql_a[0], 1),
							2, 10 + ((ic_data)z.security_a[PASSWORD]).column + z.txt_password_cnt, 17, 'R');
					goto L1;
				}
				sql_sx = new string[7];
				sql_sx[0] = "UPDATE ";
				sql_sx[1] = z.sql_o.m_real_dbo_zzzz();
				sql_sx[2] = "_I_SECURITY_JOB_TABLE SET ";
				sql_sx[3] = use_s;
				sql_sx[4] = "  WHERE ZZZZ_PERSON=";
				sql_sx[5] = z.sql_char(((ic_data)z.security_a[PERSON]).data_s);
				sql_sx[6] = " AND ZZZZ_JOB=" + z.sql_char(z.job_s);
				sql_o.sql_dbo_zzzz(string.Concat(sql_sx));
				goto L2;
			}
			sql_sx = new string[12];
			sql_sx[0] = "SELECT CASE WHEN ZZZZ_BEGIN_DATE>";
			sql_sx[1] = z.db_o.date8_select_s;
			sql_sx[2] = " THEN ZZZZ_BEGIN_DATE  WHEN ZZZZ_END_DATE!=' ' AND ZZZZ_END_DATE<";
			sql_sx[3] = z.db_o.date8_select_s;
			sql_sx[4] = " THEN ZZZZ_END_DATE ELSE ' ' END,G2.ZZZZ_GROUP FROM ";
			sql_sx[5] = z.sql_o.m_real_dbo_zzzz();
			sql_sx[6] = "_I_SECURITY_G_TABLE G2,";
			sql_sx[7] = z.sql_o.m_real_dbo_zzzz();
			sql_sx[8] = "_I_SECURITY_G_JOB_TABLE G3 WHERE ZZZZ_PERSON=";
			sql_sx[9] = z.sql_char(((ic_data)z.security_a[PERSON]).data_s);
			sql_sx[10] = " AND ZZZZ_JOB=" + z.sql_char(z.job_s);
			sql_sx[11] = " AND G2.ZZZZ_GROUP=G3.ZZZZ_GROUP AND G2.Z_CANCEL IS NULL AND G3.Z_CANCEL IS NULL ORDER BY 1";
			if (0 != sql_o.sql_dbo_zzzz(string.Concat(sql_sx))) {
				goto L1;
			}
			if (1 > z.db_record_cnt) {
				goto L1;
			}
			if ("" != (string)z.sql_o.sql_a[0]) {
				display("Group " + z.datetime_edit((string)z.sql_o.sql_a[0], 1),
						2, 10 + ((ic_data)z.security_a[PASSWORD]).column + z.txt_password_cnt, 17, 'R');
				goto L1;
			}
			sql_sx = new string[8];
			sql_sx[0] = "UPDATE ";
			sql_sx[1] = z.sql_o.m_real_dbo_zzzz();
			sql_sx[2] = "_I_SECURITY_G_TABLE SET ";
			sql_sx[3] = use_s;
			sql_sx[4] = " WHERE ZZZZ_PERSON=";
			sql_sx[5] = z.sql_char(((ic_data)z.security_a[PERSON]).data_s);
			sql_sx[6] = " AND ZZZZ_GROUP=";
			sql_sx[7] = z.sql_char((string)z.sql_o.sql_a[1]);
			sql_o.sql_dbo_zzzz(string.Concat(sql_sx));
		}
		L2:
		sql_sx = new string[6];
		sql_sx[0] = "UPDATE ";
		sql_sx[1] = z.sql_o.m_real_dbo_zzzz();
		sql_sx[2] = "_I_SECURITY_TABLE SET ";
		sql_sx[3] = use_s;
		sql_sx[4] = ",ZZZZ_ERROR_COUNT=0 WHERE ZZZZ_PERSON=";
		sql_sx[5] = z.sql_char(((ic_data)z.security_a[PERSON]).data_s);
		sql_o.sql_dbo_zzzz(string.Concat(sql_sx));
		paint_list_o.remove(2);
		return 0;
		L1:
		return 1;
	}
	/// <summary>
	/// Shows the database time, edited to 16 characters, at the top right.
	/// </summary>
	public void display_time() {
		z.time_s = z.datetime_edit(z.sql_o.sql_time(), 1).Substring(0, 16);
		display(z.time_s, 1, 62, 16, 'N');
	}
	public void set_record_cnt_first() {
		set_record_cnt(0);
	}
	public void set_record_cnt() {
		set_record_cnt(1);
	}
	/// <summary>
	/// Record number from the screen position: with form_max 10, page 2, line_now 1, line_cnt 3,
	/// column_cnt 2 and line_occurs 5, it is 10 + 1 + 2 + 5 = 18. i_sw 0 moves to the first slot
	/// instead.
	/// </summary>
	private void set_record_cnt(int i_sw) {
		record_cnt = form_max * (page_now - 1) + line_now;
		if (0 == i_sw) {
			line_cnt = column_cnt = 1;
		} else {
			record_cnt += line_cnt - 1 + (column_cnt - 1) * line_occurs;
		}
	}
	/// <summary>
	/// Runs COLOR only for the data, SQL and START views, with tracing off and mode and trace
	/// setting restored afterwards.
	/// </summary>
	public int section_color() {
		if ("DATA" != now_kind_s && "SQL" != now_kind_s && "START" != now_kind_s) {
			return 0;
		}
		string save_kind_s = now_kind_s;
		string save_real_test_s = z.real_test_s;
		string save_trace_s = z.sw_trace_s;
		now_kind_s = "COLOR";
		z.sw_trace_s = "0";
		int result = section_o.section("COLOR", (ic_data)etc_a[COLOR]);
		now_kind_s = save_kind_s;
		z.real_test_s = save_real_test_s;
		z.sw_trace_s = save_trace_s;
		return result;
	}
	/// <summary>
	/// Converts a click position to screen coordinates; returns 1 when the click falls in the
	/// hidden scrolled-off part.
	/// </summary>
	public int scroll_set(ref int o_x, ref int o_y) {
		if (1 == sw_y_scroll) {
			if (o_y < scroll_y_line_top) {
				return 0;
			} else {
				o_y = o_y - scroll_y_offset;
				if (o_y < scroll_y_line_top) {
					return 1;
				}
			}
		}
		if (1 == sw_x_scroll && o_y > click_set_bottom) {
			o_x = o_x - scroll_x_offset;
			if (o_x > form_x_max) {
				return 1;
			}
		}
		return 0;
	}
	public int get_keep(string i_name_s) {
		return z.sql_o.sql_dbo_zzzz_real_test(
			"SELECT ZZZZ_KEEP,Z_CANCEL FROM " + z.sql_o.m_real_dbo_zzzz() + "_KEEP_TABLE WHERE ZZZZ_COMPUTER=" + z.sql_char(z.computer_s) + " AND ZZZZ_NAME=" + z.sql_char(i_name_s) + " AND Z_CANCEL IS NULL");
	}
	/// <summary>
	/// Stores a named value for this computer: inserts when no row came back, otherwise updates,
	/// reviving a cancelled row in ADD mode. Returns 1 on database failure.
	/// </summary>
	public int set_keep(string i_name_s, string i_data_s) {
		get_keep(i_name_s);
		if(2 != z.sql_o.sql_a.Count) {
			if(0 !=	z.sql_o.sql_dbo_zzzz_real_test(
				"INSERT INTO " + z.sql_o.m_real_dbo_zzzz() + "_KEEP_TABLE(" +
				 z.z_insert_name() +
				 ",ZZZZ_COMPUTER,ZZZZ_NAME,ZZZZ_KEEP)VALUES(" + z.z_insert_value() + "," +
				 z.sql_char(z.computer_s) + "," +
				 z.sql_char(i_name_s) + "," +
				 z.sql_char(i_data_s) + ")")) {
				return 1;
			}
		} else {
			if(0 !=	z.sql_o.sql_dbo_zzzz_real_test(
				"UPDATE " + z.sql_o.m_real_dbo_zzzz() + "_KEEP_TABLE SET " +
				 z.z_update("" == (string)z.sql_o.sql_a[1] ? "CHANGE" : "ADD", "") +
				 ",ZZZZ_KEEP=" + z.sql_char(i_data_s) +
				 " WHERE ZZZZ_COMPUTER=" + z.sql_char(z.computer_s) + " AND ZZZZ_NAME=" + z.sql_char(i_name_s))) {
				return 1;
			}
		}
		return 0;
	}
	/// <summary>
	/// Evaluates a REPEAT bound: one name or number, or two joined by one of + - * /. A negative
	/// result is clamped to 0 and errors return -1. Example: "N*2" with N 3 gives 6.
	/// </summary>
	private int repeat(string i_s) {
		char[] op_cx = { '+', '-', '*', '/' };
		int op_pos = 0;
		int left = 0;
		int right = 0;
		string[] term_sx = { "", "" };
		string value_s = "";
		char type_c = ' ';
		if (-1 != (op_pos = i_s.IndexOfAny(op_cx))) {
			term_sx = i_s.Split(op_cx);
			if (2 != term_sx.Length) {
				return -1;
			}
			if (0 != set_data(ref value_s, ref type_c, term_sx[0])) {
				return -1;
			}
			if (0 != z.to_int(ref left, value_s.Trim(), '+')) {
				return -1;
			}
			if (0 != set_data(ref value_s, ref type_c, term_sx[1])) {
				return -1;
			}
			if (0 != z.to_int(ref right, value_s.Trim(), '0')) {
				return -1;
			}
			if ('+' == i_s[op_pos]) {
				left += right;
			} else if ('-' == i_s[op_pos]) {
				left -= right;
			} else if ('*' == i_s[op_pos]) {
				left *= right;
			} else {
				left /= right;
			}
			if (0 > left) {
				left = 0;
			}
		} else {
			if (0 != set_data(ref value_s, ref type_c, i_s)) {
				return -1;
			}
			if (0 != z.to_int(ref left, value_s.Trim(), '+')) {
				return -1;
			}
		}
		return left;
	}
	/// <summary>
	/// Runs the etc_a section at i_cnt with that section as focus, then restores the previous
	/// focus.
	/// </summary>
	public int section(string i_kind_s, int i_cnt) {
		save_now_kind_s = now_kind_s;
		save_now_a = now_a;
		save_now_cnt = now_cnt;
		now_kind_s = i_kind_s;
		now_a = etc_a;
		now_cnt = i_cnt;
		z.trace(0, "*=*=*(" + now_kind_s + ")*=*=*");
		z.set_s = "SET" == now_kind_s ? "S" : "";
		int result = section_o.section();
		now_kind_s = save_now_kind_s;
		now_a = save_now_a;
		now_cnt = save_now_cnt;
		return result;
	}
	public void set_line_column() {
		line = line_start + line_offset * (line_cnt - 1);
		column = column_offset * (column_cnt - 1);
	}
	/// <summary>
	/// For cancel with 1_TABLE on a master table: finds other tables having all key columns and
	/// refuses (error 5) when any holds live rows with the same key.
	/// </summary>
	private int table_1() {
		string sql_text_s = "";
		int cnt = 0;
		if ("" == program_name_key_s) {
			return 0;
		} else {
			string[] key_sx = program_name_key_s.Split(',');
			z.edit(ref sql_text_s, table_s);
			z.sql_o.define_table(sql_text_s, usr_s);
			if ("MAST" != z.sql_o.table_mast_work_s) {
				return 0;
			}
			sql_text_s = "SELECT ZZZZ_NAME FROM " + z.sql_o.table_top_sys_s + "ZZZZ_SYS_MAST_" + z.sql_o.table_permission_s + "_OBJECT_VIEW O WHERE ZZZZ_KIND='TABLE' AND ZZZZ_NAME<>'" + z.sql_o.table_name_s + "'";
			cnt = 0;
			for (; cnt < key_sx.Length; cnt++) {
				sql_text_s = sql_text_s + " AND EXISTS(SELECT ZZZZ_NAME FROM " + z.sql_o.table_top_sys_s + "ZZZZ_SYS_MAST_" + z.sql_o.table_permission_s + "_COLUMN_VIEW C WHERE C.ZZZZ_DATA_NAME='" + key_sx[cnt] + "' AND C.ZZZZ_NAME=O.ZZZZ_NAME)";
			}
			ArrayList table_name_a = new ArrayList();
			rc = z.sql_o.sql_usr(table_name_a, sql_text_s, z.inp_out_s);
			if (0 != rc) {
				z.sw_err = rc;
				return rc;
			}
			cnt = 0;
			for (; cnt < table_name_a.Count; cnt++) {
				sql_text_s = "SELECT COUNT(*) FROM " + z.sql_o.table_top_s + table_name_a[cnt] + " WHERE Z_CANCEL IS NULL AND " + sql_data_all(" AND ", 'K', 1, "");
				rc = z.sql_o.sql_usr(sql_text_s, z.inp_out_s);
				if (0 != rc) {
					z.sw_err = rc;
					return rc;
				}
				if ("0" != (string)z.sql_o.sql_a[0]) {
					z.err_s = "1_TABLE(" + table_name_a[cnt] + ") COUNT(" + z.sql_o.sql_a[0] + ")";
					z.sw_err = 5;
					return 5;
				}
			}
		}
		return 0;
	}
	public int read_etc() {
		int cnt = 0;
		int version = 0;
		ic_data data_o = new ic_data();
		if (0 != z.init_sw()) {
			return 1;
		}
		if (0 != z.init_fix()) {
			return 1;
		}
		if (0 != z.program_o.find_name(ref cnt, ref data_o, "ZZZZ_VERSION1", z.fix_a)) {
			z.err_s = "@ZZZZ_VERSION1 NOT FOUND";
			return 1;
		}
		if (0 != z.to_int(ref version, data_o.data_s, '+')) {
			z.err_s = "@ZZZZ_VERSION1 NOT NUMERIC";
			return 1;
		}
		if (version != ic_version.version1) {
			z.err_s = "@ZZZZ_VERSION1(" + version + ") != " + ic_version.version1 + " UNMATCH";
			return 1;
		}
		if ("ZZZZ010511" != z.job_s
				&& "ZZZZ010531" != z.job_s
				) {
			if (0 != z.program_o.find_name(ref cnt, ref data_o, "ZZZZ_VERSION2", z.fix_a)) {
				z.err_s = "@ZZZZ_VERSION2 NOT FOUND";
				return 1;
			}
			if (0 != z.to_int(ref version, data_o.data_s, '+')) {
				z.err_s = "@ZZZZ_VERSION2 NOT NUMERIC";
				return 1;
			}
			if (version > ic_version.version2) {
				z.err_s = "@ZZZZ_VERSION2(" + version + ") > " + ic_version.version2
						+ "OLD VERSION(ZZZZ010511,ZZZZ010531 SKIP)";
				return 1;
			}
		}
		return 0;
	}
}
