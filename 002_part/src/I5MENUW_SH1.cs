/*
 * Shows a borderless drop-down list of allowed values for the field being edited, or checks typed
 * input against a bracketed pattern when no list is shown. ic_listbox builds its rows either from
 * a comma list or from a SELECT run through z.sql_o, keeps them in data_a in groups of offset
 * entries, and writes the chosen value back through z.program_o.keyboard_o. The listbox method
 * must run first, because it sets offset, sw and check1_s, which key_down, position and @set
 * depend on. ic_data holds one field's value, layout lengths, type letter and drawing brushes, and
 * formats incoming text by that type.
 */
using System.Collections;
using System.Data.Common;
using System;
using System.Windows.Forms;
using System.Drawing;

// ListBox window
public class ic_listbox : System.Windows.Forms.Form
{
    // Member variable
    ic_z z;
    /// <summary>
    /// Number of visible rows; 22 once there are more than 21 rows, otherwise the row count itself.
    /// </summary>
    int row_cnt = 0;
    int x;
    int xl;
    int y;
    int yl;
    /// <summary>
    /// Widest text of the key column [0] and the value column [1], in z.form_length units, used for
    /// padding and window width.
    /// </summary>
    int[] length_max_ix = new int[2];
    int length_max;
    int check_cnt;
    char check_c;
    /// <summary>
    /// Flat list of entries: with offset 2 each row is key followed by value. A lone "\0" entry
    /// marks an empty SELECT result.
    /// </summary>
    public System.Collections.ArrayList data_a =
        new System.Collections.ArrayList();
    System.Drawing.Point point;
    // Member access
    public System.Windows.Forms.ListBox listbox_o =
        new System.Windows.Forms.ListBox();
    /// <summary>
    /// Entries per row: -1 means no list is built, 0 means pattern-check mode using check1_s, and 1
    /// or 2 means a shown list.
    /// </summary>
    public int offset = -1;
    /// <summary>
    /// Row index used by paging and initial selection; -1 when the current data_s matches no key.
    /// </summary>
    public int now_cnt = -1;
    /// <summary>
    /// State: 0 means closed, 1 means pattern-check mode and 2 means the list was built and
    /// positioned.
    /// </summary>
    public int sw = 0;
    /// <summary>
    /// Second-column text of the matched row, or empty.
    /// </summary>
    public string comment_s = "";
    /// <summary>
    /// Pattern text from the field's check1_s with a closing '}' appended, parsed by check and
    /// check_word.
    /// </summary>
    public string check1_s = "";

    // Constructor
    public ic_listbox(ic_z i_z)
    {
        z = i_z;
        // key code 全取得
        this.SetStyle(System.Windows.Forms.ControlStyles.Selectable, false);
        ShowInTaskbar = false; // Alt+Tab 対策
        // listbox_o
        listbox_o.BorderStyle = System.Windows.Forms.BorderStyle.None;
        listbox_o.Location = new System.Drawing.Point(0, 1);
        listbox_o.ItemHeight = 14;
        listbox_o.Name = "LISTBOX";
        listbox_o.TabIndex = 0;
        listbox_o.MouseDown += new System.Windows.Forms.MouseEventHandler(
            this.listbox_mouse_down);
        listbox_o.KeyUp += new System.Windows.Forms.KeyEventHandler(
            this.listbox_key_up);
        ControlBox = false;
        // Listbox
        this.Controls.Add(this.listbox_o);
        this.ResumeLayout(false);
        // As an owned form the list stays above z.form_o and is minimized and closed with it.
        z.form_o.AddOwnedForm(this);
    }
    // ************************************** listbox mouse down
    private void listbox_mouse_down(Object i_o, MouseEventArgs i_e)
    {
        // A click commits the selected row as if Enter were pressed in START or JUDGE mode, and as
        // if Tab were pressed otherwise, so focus moves on.
        @set(z.equal(z.program_o.now_kind_s, "START", "JUDGE") ?
                System.Windows.Forms.Keys.Enter : System.Windows.Forms.Keys.Tab);
        z.program_o.keyboard_o.caret_set();
    }
    // ***************************************** listbox key up
    private void listbox_key_up(object i_o, KeyEventArgs i_e_o)
    {
        // Escape hands focus back to z.sc_o without committing. Enter commits and moves on, and
        // any other key only copies the row into the field.
        if (System.Windows.Forms.Keys.Escape == i_e_o.KeyCode)
            z.sc_o.Focus();
        else
            @set(System.Windows.Forms.Keys.Enter == i_e_o.KeyCode ?
                System.Windows.Forms.Keys.Enter : System.Windows.Forms.Keys.None);
    }
    // **************************************************** Keys を使用する同盟関数
    // リストボックスから選択
    public int key_down(System.Windows.Forms.Keys i_keys_o)
    {
        int a, i;

        // Escape is forwarded to z.sc_o.main and returns 0. With no list (offset -1) the result is
        // 1, and in pattern mode check decides the result.
        if (System.Windows.Forms.Keys.Escape == i_keys_o)
        {
            z.sc_o.main(i_keys_o, false, 1);
            return 0;
        }
        else if (0 > offset)
            return 1;
        else if (0 == offset)
            return check();
        else
        {
            // PageDown moves one row forward and wraps to row 0 past the end. For example, with 6
            // entries and offset 2, now_cnt 2 gives a=6, which is at least Count, so it goes back
            // to 0.
            if (System.Windows.Forms.Keys.Next == i_keys_o)
            {
                now_cnt = i = now_cnt + 1;
                a = i * offset;
                if (data_a.Count <= a)
                {
                    now_cnt = i = 0;
                    a = i;
                }
            }
            else if (System.Windows.Forms.Keys.Prior == i_keys_o)
            {
                // PageUp moves one row back and wraps to the last row. With 6 entries and offset
                // 2, a=-2 becomes 6-2=4, so now_cnt becomes 2.
                now_cnt = i = now_cnt - 1;
                a = i * offset;
                if (0 > a)
                {
                    a = data_a.Count - offset;
                    now_cnt = a / offset;
                }
            }
            else if (System.Windows.Forms.Keys.Enter == i_keys_o ||
                    System.Windows.Forms.Keys.Tab == i_keys_o ||
                    System.Windows.Forms.Keys.Down == i_keys_o)
                return @set(i_keys_o);
            else
            {
                // Any other key clears the selection of row 0, if there is one, before @set tries
                // to match the typed text.
                if (0 < listbox_o.Items.Count)
                    listbox_o.SetSelected(0, false);
                return @set(System.Windows.Forms.Keys.None);
            }

            if ((string)data_a[now_cnt] != "\0")
                listbox_o.SetSelected(now_cnt, true);
            else
                return 0;
            return @set(System.Windows.Forms.Keys.None);
        }
    }
    /// <summary>
    /// Matches the field's current text against each key in data_a and selects that row. Returns 0
    /// on a hit and 1 otherwise, and calls check instead in pattern mode.
    /// </summary>
    public int position()
    {
        int a;
        string s = z.program_o.keyboard_o.key();

        comment_s = "";
        if (1 == sw)
            return check();
        else
        {
            for (a = 0; data_a.Count > a; a += offset)
                if ((string)data_a[a] == s)
                {
                    now_cnt = listbox_o.SelectedIndex = a / offset;
                    if (2 == offset && data_a.Count > a + 1)
                        comment_s = (string)data_a[a + 1];
                    return 0;
                }
            // SetSelected(0, …) throws when the list is empty, so the failure is ignored.
            try
            {
                listbox_o.SetSelected(0, false);
            }
            catch (System.Exception)
            { }
            return 1;
        }
    }
    /// <summary>
    /// Writes the selected row's key into the field, or the row whose key equals the typed text
    /// when nothing is selected. Returns 1 when the value is rejected or a navigation key was
    /// forwarded, and 0 otherwise.
    /// </summary>
    public int @set(System.Windows.Forms.Keys i_keys_o)
    {
        int a = listbox_o.SelectedIndex * offset;

        if (0 > a)
        {
            string s = z.program_o.keyboard_o.key();
            for (a = 0; data_a.Count > a; a += offset)
                if (s == (string)data_a[a])
                    break;
        }
        if (0 > a || data_a.Count <= a)
            return 1;
        if (2 == offset && data_a.Count > a + 1)
            comment_s = (string)data_a[a + 1];
        else
            comment_s = "";
        // A key longer than length0 is rejected, and so is a key shorter than length2 unless
        // type1_s is "+", "-" or "F".
        if (z.program_o.now_o.length0 < ((string)data_a[a]).Length)
            return 1;
        if (0 < z.program_o.now_o.length2 &&
            z.program_o.now_o.length2 >
            ((string)data_a[a]).Length &&
            "+" != z.program_o.now_o.type1_s &&
            "-" != z.program_o.now_o.type1_s &&
            "F" != z.program_o.now_o.type1_s)
            return 1;
        z.program_o.keyboard_o.auto(1, (string)data_a[a]);
        if (System.Windows.Forms.Keys.Enter != i_keys_o)
        {
            // Any key other than Enter raises z.sw_on_keyboard after the value is written.
            z.sw_on_keyboard = 1;
        }
        // If the field does not read back exactly the key just written, the result is 1.
        if ((string)data_a[a] !=
            z.program_o.keyboard_o.key())
            return 1;
        // Keys other than None and Down are passed on to z.sc_o.main so the normal key handling
        // runs after the value is set.
        if (System.Windows.Forms.Keys.None != i_keys_o &&
            System.Windows.Forms.Keys.Down != i_keys_o)
        {
            z.sc_o.main(i_keys_o, false, 1);
            return 1;
        }
        return 0;
    }
    /// <summary>
    /// Hides the window only when it was built (sw 2), sets z.sw_mouse to 2 and resets the state to
    /// 0.
    /// </summary>
    public void clear()
    {
        if (2 == sw)
        {
            this.Hide();
            z.sw_mouse = 2;
        }
        sw = 0;
    }
    // リストボックスを開く
    public int listbox(
        int line, // S
        int column, // 絶対列
        System.Windows.Forms.Keys i_keys_o)
    {
        int a, i;
        string check_s = "";
        bool sw_select = false;

        // Everything from the previous field is reset first, so an early return leaves offset -1
        // and no list.
        clear();
        // リスト作成 ^^^^^^^^^^^^^^^^^^^^
        data_a.Clear();
        comment_s = "";
        check1_s = "";
        offset = now_cnt = -1;
        length_max_ix[0] = length_max_ix[1] = 0;
        if (0 != z.edit(ref check_s, z.program_o.now_o.check2_s))
            return 9;
        // リスト作成
        if ("" != check_s || "START" == z.program_o.now_kind_s)
        {
            offset = 2;     // key: value
            // When check2_s expands to text starting with "SELECT ", the query fills data_a. An
            // empty result gets "\0" placeholders so data_a[0] still exists.
            if (0 == z.equal_left("SELECT ", check_s))
            {

                if (0 != z.sql_o.sql_usr(data_a, check_s, z.inp_out_s))
                    return 9;
                if (0 == z.db_record_cnt)
                {
                    data_a.Add("\0");
                    if (2 == z.db_column_cnt)
                        data_a.Add("\0");
                }
                if (1 > z.db_column_cnt || 2 < z.db_column_cnt)
                {
                    z.err_s = "CHECK=SELECT ...Row count(1 or 2)";
                    return 9;
                }
                // The SELECT's column count (1 or 2) becomes the row width.
                offset = z.db_column_cnt;
                sw_select = true;
            }
        }
        else
        {
            if (0 != z.edit(ref check_s, z.program_o.now_o.check1_s))
                return 9;
            if ("" == check_s)
                return 1;       // 初回リストボックス
            // A check1_s value containing '(' is a range/value pattern, not a list, so no window
            // is built and check validates input against it later.
            if (-1 != check_s.IndexOf('('))
            {
                check1_s = check_s + "}";
                sw = 1;
                offset = 0;
                return 1;
            }
            offset = 1;
        }
        if (!sw_select)
        {
            string[] item_sx = check_s.Split(',');
            for (i = 0; item_sx.Length > i; i++)
                data_a.Add(item_sx[i]);
        }
        // カラム最大長
        for (a = i = 0; data_a.Count > a; a++)
        {
            length_max = z.form_length((string)data_a[a]);
            if (0 == i &&
                (string)data_a[a] == z.program_o.now_o.data_s)
                now_cnt = a / offset;
            if (length_max_ix[i] < length_max)
                length_max_ix[i] = length_max;
            if (++i >= offset)
                i = 0;
        }
        // 横表示位置
        length_max = length_max_ix[0] + length_max_ix[1] + 1;
        if (12 > length_max)
            length_max = 12;
        if (z.X_MAX < length_max)
            length_max = z.X_MAX;
        xl = z.x_font * (length_max + 1);
        a = data_a.Count / offset;
        // A "\0" placeholder means zero rows, so the window gets no height.
        if (0 < a && "\0" == (string)data_a[0])
            a = 0;
        // Beyond 21 rows the height is held at 22 rows and the width grows by two characters.
        if (21 < a)
        {
            row_cnt = 22;
            xl += z.x_font * 2;
        }
        else row_cnt = a;
        // The list sits one font row below the form's origin.
        y = z.y_font;
        yl = z.y_font * row_cnt;
        // The list is placed at the right edge of the z.X_MAX columns when it fits to the right of
        // the scrolled column, or when the line is below row_cnt+3. Otherwise it goes at x 0.
        if (z.X_MAX - length_max > column
                - z.program_o.scroll_y_offset
            || row_cnt + 3 < line)
            x = z.x_font * z.X_MAX - xl;
        else
            x = 0;
        // リスト項目
        listbox_o.Items.Clear();
        // Each row shows the key padded to the widest key, then "=value" when there are two
        // columns. Placeholder rows are skipped.
        for (a = 0; data_a.Count > a; a += offset)
            if ("\0" != (string)data_a[a])
                listbox_o.Items.Add(
                    data_a[a] +
                    "".PadRight(length_max_ix[0] -
                                z.form_length((string)data_a[a])) +
                    (1 == offset ||
                     data_a.Count <= a + 1 ?
                        "" : "=" + data_a[a + 1])
                );
        listbox_o.Font = z.font_o;
        this.Text = z.program_o.now_o.title_s;
        ClientSize = new Size(xl, yl);
        listbox_o.ClientSize = new Size(xl, yl);
        point = z.form_o.DesktopLocation;
        // z.sw_on_listbox stays 1 only while the window is being sized and shown.
        z.sw_on_listbox = 1;
        SetDesktopLocation(point.X + x, point.Y + y);
        sw = 2;
        // With Down the window is built but not shown, and sw is still 2.
        if (System.Windows.Forms.Keys.Down != i_keys_o)
        {
            Show();
            z.sc_o.Focus();
            if (0 <= now_cnt)
                listbox_o.SetSelected(now_cnt, true);
            // めちゃくちゃ創めていることろへ注意!
            ClientSize = new Size(xl, yl);
            listbox_o.ClientSize = new Size(xl, yl);
            point = z.form_o.DesktopLocation;
            SetDesktopLocation(point.X + x, point.Y + y);
            z.sw_mouse = 2;
        }
        z.sw_on_listbox = 0;
        return 0;
    }
    // リストボックス位置
    public void move()
    {
        if (0 == sw)
            return;
        // ウィンド再配置
        point = z.form_o.DesktopLocation;
        SetDesktopLocation(point.X + x, point.Y + y);
    }
    /// <summary>
    /// Scans check1_s from check_cnt for the first of the given delimiters. It returns the text
    /// before it in s and the delimiter in check_c, and moves check_cnt past it. Returns 1 when
    /// none remains.
    /// </summary>
    private int check_word(
        ref string s, // not string
        string i_s)
    {
        int a = check_cnt;

        if (-1 == (check_cnt = check1_s.IndexOfAny(i_s.ToCharArray(),
                                                    a)))
            return 1;
        check_c = check1_s[check_cnt];
        s = check1_s.Substring(a, check_cnt - a);
        check_cnt++;
        return 0;
    }
    /// <summary>
    /// Walks check1_s as a list of items separated by commas and closed by '}'. Each item is either
    /// a plain value or a bracketed pair "(a,b)". For "(1,9)}" the first call yields "" and '(',
    /// and the next yields "1" and ','.
    /// </summary>
    private int check()
    {
        string s = "";
        string d = "";
        int i;
        bool sw_match;

        check_c = ' ';
        check_cnt = 0;
        if ("" == check1_s)
            return 0;
        while (true)
        {
            if (0 != check_word(ref s, "(,}"))
                return 1;
            // No text may come before '('.
            if ('(' == check_c)
            {
                if ("" != s)
                {
                    z.err_s = "not Space " + s + "(";
                    return 1;
                }
                if (0 != check_word(ref s, ",)"))
                    return 1;
                sw_match = false;
                if ("" != s)
                {
                    // The first bound is compared with flags 0,0,1. On a hit the rest of the
                    // bracket is skipped, up to ')'.
                    if (0 == (i = z.compare(ref d,
                                        z.program_o.keyboard_o.key(),
                                        z.program_o.now_o.type1_s[0],
                                        0, 0, 1, s)))
                    {
                        if (',' == check_c && 0 != check_word(ref s, ")"))
                            return 1;
                        sw_match = true;
                    }
                    else if (9 == i)
                        return 1;
                }
                // If the first bound gave no hit and a second bound follows, it is compared with
                // flags 1,0,0.
                if (!sw_match && ',' == check_c)
                {
                    if (0 != check_word(ref s, ")"))
                        return 1;
                    if ("" != s)
                    {
                        if (0 == (i = z.compare(ref d,
                                            z.program_o.keyboard_o.key(),
                                            z.program_o.now_o.type1_s[0],
                                            1, 0, 0, s)))
                            sw_match = true;
                        else if (9 == i)
                            return 1;
                    }
                }
                // When neither bound gives a hit, the result is 0. After a hit, parsing goes on to
                // the next item.
                if (!sw_match)
                    return 0;
            }
            else
            {
                // A plain value is compared with flags 0,1,0. A hit returns 0, a ',' moves on to
                // the next value, and '}' ends with 1.
                if (0 == (i = z.compare(ref d,
                                    z.program_o.keyboard_o.key(),
                                    z.program_o.now_o.type1_s[0],
                                    0, 1, 0, s)))
                    return 0;
                else if (9 == i)
                    return 1;
                else if (',' == check_c)
                    continue;
                break;
            }
            // Only ',' or '}' may follow ')', with no text in between.
            if (0 != check_word(ref s, ",}"))
                return 1;
            if ("" != s)
            {
                z.err_s = "not Space(" + s + ")";
                return 1;
            }
        }
        // Running out of delimiters also ends with 1.
        return 1;
    }
}


// ****************************** Data 格納
public class ic_data
{
    /// <summary>
    /// Text font, cloned from z.font_o in init so each field owns its own copy.
    /// </summary>
    public System.Drawing.Font font_o;
    public System.Drawing.Brush brush_o;
    /// <summary>
    /// Brush restored as the field's base colour; org_color sets both this and brush_o.
    /// </summary>
    public System.Drawing.Brush org_brush_o;
    public System.Drawing.Brush brush_save_o;
    public string font_s;
    public string data_s = "";
    // key
    public string data_save_s = "";
    public string name_s = "";
    public string title_s = "";
    public string section_s = "";
    public string check1_s = "";
    public string check2_s = "";
    public string click_s = "";
    public string message_s = "";
    /// <summary>
    /// Type letter; a blank type becomes " " so type1_s[0] can be read safely.
    /// </summary>
    public string type1_s = " ";
    public string alias_s = "";
    public string where_s = ""; //session dbcheck=
    public char mark1_c = ' ';
     
    public int line = 0;
    public int column = 0;
    public int length0 = 0;
    public int length1 = 0;
    public int length2 = 0;
    public int filler = 1;
    public int left_cnt = -1;
    public int sw_person = 0;
    public char mark2_c = ' ';
    public string mark3_s = "";
    public char type2_c = ' ';
    public ic_data()
    {
    }
    public ic_data(ic_z i_z)
    {
        init(i_z);
    }
    // *************************** doubtway_sv_handle に合致させる引数
    public ic_data(
        string i_name_s,
        ic_z i_z)
    {
        init(i_z);
        name_s = i_name_s.ToUpper();
    }
    // ******************************************** 初期 値セット
    public ic_data(
        string i_name_s,
        string i_data_s,
        string i_type1_s,
        ic_z i_z)
    {
        init(i_z);
        name_s = i_name_s.ToUpper();
        data_s = i_data_s;
        type1_s = "" == i_type1_s ? " " : i_type1_s;
    }
    // ********************* doubtway_sv_handle に合致させる引数
    public ic_data(
        string i_name_s,
        string i_data_s,
        string i_type1_s,
        int i_line,
        int i_column,
        int i_length0,
        int i_length1,
        int i_length2,
        ic_z i_z)
    {
        init(i_z);
        name_s = i_name_s.ToUpper();
        data_s = i_data_s;
        type1_s = "" == i_type1_s ? " " : i_type1_s;
        line = i_line;
        column = i_column;
        length0 = i_length0;
        length1 = i_length1;
        length2 = i_length2;
    }
    // ********************************************* 初期 値セット
    private void init(ic_z i_z)
    {
        font_s = i_z.font_s;
        font_o = new System.Drawing.Font(i_z.font_o,
            System.Drawing.FontStyle.Regular);
        // Both brushes are clones of z.brush('W'), so disposing one in color leaves the shared
        // brush untouched.
        brush_o = (System.Drawing.Brush)i_z.brush('W').Clone();
        org_brush_o = (System.Drawing.Brush)i_z.brush('W').Clone();
    }
    // **************************************** 文字色セット
    public void color(string i_s, ic_z i_z)
    {
        // The previous brush is disposed before being replaced by a clone of z's brush for the
        // first letter of i_s, or ' ' when i_s is empty.
        if (null != brush_o) brush_o.Dispose();
        brush_o = (System.Drawing.Brush)i_z.brush(
            "" == i_s ? ' ' : i_s[0]).Clone();
    }
    // **************************************** 文字色比較
    public int compare_save(string i_s, ic_z z)
    {
        // Compares i_s with data_save_s by the field's type, using flags 0,1,0. Returns 0 when
        // z.compare returns 0, and 1 otherwise.
        string s = "";

        if (0 == z.compare(ref s,
            i_s,
            type1_s[0],
            0,
            1,
            0,
            data_save_s))
            return 0;
        else
            return 1;
    }
    // **************************** 文字色初期&当色位置セット
    public void org_color(
        string i_s,
        ic_z i_z)
    {
        org_brush_o = (System.Drawing.Brush)i_z.brush(
            "" == i_s ? ' ' : i_s[0]).Clone();
        color(i_s, i_z);
    }
    // ************************************** format 化& 表示値セット
    public int @set(string i_s, ic_z i_z)
    {
        // i ends up as the total character count checked against length1: the integer digits plus
        // 1+length2 when decimals are allowed.
        int i = 0;
        int ret = 0;
        double d = 0d;
        decimal dd = new decimal(0);

        if (i_z.equal(type1_s, "+", "-"))
        {
            if (0 != i_z.to_decimal(ref dd, i_s, type1_s[0], 1))
                return 9;
            data_s = dd.ToString();
            // Example with length2 2 and input "12.345": the point is at index 2, three decimals
            // are more than 2, so the text is cut to "12.34" and ret is 5. Then i becomes 2+3=5,
            // which is checked against length1.
            if (-1 == (i = data_s.IndexOf('.')))
                i = data_s.Length;
            else if (0 == length2 ||
                     length2 < data_s.Length - (i + 1))
            {
                if (0 == length2)
                    data_s = data_s.Substring(0, i);
                else
                    data_s = data_s.Substring(0, i + length2 + 1);
                i_z.err_s = "Under Flow[" + name_s + "=" + i_s
                    + "]" + length2;
                ret = 5;
            }
        }
        else if ("F" == type1_s)
        {
            // For type "F", i stays 0, so only 1+length2 counts against length1.
            if (0 != i_z.to_double(ref d, i_s, 1))
                return 9;
            data_s = d.ToString();
        }
        else
        {
            data_s = i_s;
            // Plain text is limited to length1 characters by set_unicode. A changed result means
            // it was cut, which gives error 5, and data_s keeps the shortened text.
            if (0 == length1)
                return 0;
            if ((data_s = i_z.set_unicode(
                    i_s, // 右じめ項目不可( 職員ID)
                    1, length1, 0)) != i_s)
            {
                i_z.err_s = "Length Over[" + name_s + "=" + i_s + "]";
                return 5;
            }
            else
                return 0;
        }
        if (0 < length2)
            i += 1 + length2;
        // Too many digits is error 9, while cut decimals alone give 5.
        if (0 != length1 && i > length1)
        {
            i_z.err_s = "Over Flow[" + name_s + "=" + i_s + "]" + length1;
            return 9;
        }
        return ret;
    }
}
