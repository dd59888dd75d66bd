// automatic layout of a screen without FORM lines: each visible data field stands under its title,
// left to right, as the set area flows. A single page (menu, NOT) wraps at column 80 from line 4; a
// list keeps the record on one line under a title line and repeats it down the desktop between '='
// rule lines, and a record wider than 80 columns scrolls sideways.
public static class ic_format
{
  public static void format(ic_z z)
    { ic_program p_o = z.program_o;
      ic_data w_data_o;
      int cnt, title_length, width;
      int right = 0;
      int sw_page = ('M' == z.program_c || "NOT" == p_o.program_s) ? 1 : 0;
      // Fields of the page start on line 1 of the form (titles on line 0); list records start at
      // line_start, one line below the titles and two below the top rule.
      int line = sw_page;
      // The first field leaves room for the row status: input screens use columns 1 to 13 (message
      // and START code at 12), output screens with CONTROL=0 columns 1 and 2.
      int column = "INPUT" == p_o.program_s ? 14 : "OUTPUT" == p_o.program_s && 1 == p_o.control_ix[p_o.C_0] ? 3 : 1;

      if (0 == sw_page)
        { p_o.line_start = p_o.click_set_bottom + 3;
          p_o.click_data_top = p_o.line_start - 2;
        }
      else
          p_o.scroll_y_line_top = 4;
      ((ic_data)p_o.data_a[0]).line = line;
      for (cnt = 1; p_o.data_a.Count > cnt; cnt++)
        { w_data_o = (ic_data)p_o.data_a[cnt];
          if ('N' == w_data_o.mark2_c)
              continue;
          z.edit(ref w_data_o.title_s, w_data_o.title_s);
          title_length = z.form_length(w_data_o.title_s);
          // A field with no width fills the rest of the line, or a whole line when the rest is not
          // wider than its title.
          if (0 == w_data_o.length0)
              w_data_o.length0 = w_data_o.length1 = 81 - column > title_length ? 81 - column : z.X_MAX;
          width = title_length > w_data_o.length0 ? title_length : w_data_o.length0;
          // The page starts a new title line when the field would pass column 80.
          if (1 == sw_page && 1 < column && z.X_MAX < column + width - 1)
            { line += 2;
              column = 1;
            }
          p_o.display(w_data_o.title_s, p_o.line_start + line - 1, column, title_length, 'N');
          w_data_o.line = line;
          w_data_o.column = column;
          if (1 == sw_page)
              p_o.display(1, w_data_o, p_o.line_offset + p_o.line_start - 1, p_o.column_offset);
          right = column + width - 1;
          column += width + w_data_o.filler;
        }
      if (1 == sw_page)
        { // A page taller than the standard height grows the window when the desktop is tall
          // enough. Otherwise it scrolls.
          p_o.line_max = p_o.line_offset + p_o.line_start + line + 1;
          if (z.Y_MAX < p_o.line_max)
            { if (p_o.line_max > z.form_y_desktop)
                  p_o.sw_y_scroll = 1;
              else
                { p_o.form_y_max = p_o.line_max;
                  p_o.sw_resize = 1;
                }
            }
          return;
        }
      // Records that fit the desktop between the rules and below the titles: a 40-line desktop
      // with the top rule at line 3 gives 40-3-2 = 35 records, lines 5 to 39, the bottom rule at 40.
      p_o.sw_y_scroll = 2;
      p_o.sw_resize = 1;
      p_o.y_largechange = 1;
      p_o.y_maximum = 0;
      p_o.line_occurs = z.form_y_desktop - p_o.click_data_top - 2;
      p_o.column_occurs = 1;
      p_o.click_data_bottom = p_o.line_start + p_o.line_occurs;
      p_o.form_y_max = p_o.click_data_bottom + 1;
      // A record past column 80 scrolls sideways: the bar's last page shows columns right-79 to
      // right. The rules are as wide as the record, so they scroll with it.
      if (z.X_MAX < right)
        { p_o.sw_x_scroll = 1;
          p_o.form_right_max = right - 1;
        }
      else
          right = z.X_MAX;
      p_o.paint_list_o.add("".PadRight(right, '='), p_o.click_data_top, 1, right, z.font_s, z.font_o, z.brush_ox[z.BACKCOLOR], z);
      p_o.paint_list_o.add("".PadRight(right, '='), p_o.click_data_bottom, 1, right, z.font_s, z.font_o, z.brush_ox[z.BACKCOLOR], z);
    }
}
