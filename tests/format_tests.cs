using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// ic_format: screens without FORM lines.
[Collection("client")]
public class format_tests
{
  const string ORDER_S =
      "PROGRAM=NOT\n" +
      "WORK=PRICE{5,0,+}\n" +
      "DATA=ITEM{3,0,A}{}{A01,Apple,B02,Banana}{}Item\n" +
      "=IF{ITEM='A01'}SET{PRICE=120};\n" +
      "DATA=QTY{3,0,+}{(1,999)}{}{Quantity 1-999}Quantity\n" +
      "=COMPUTE{AMOUNT=QTY*PRICE};\n" +
      "DATA={O}AMOUNT{7,0,+}{}{}{}Amount\n";

  // A list of i_n rows from OUTPUT{} in BEGIN, queried at once.
  static string list(int i_n, string i_data_s)
    { return "PROGRAM=OUTPUT\nCONTROL=BEGIN_ENTER\nREPEAT=" + i_n + "\n=OUTPUT{'I##','Item ##','Text ##','Supplier ##',##,'E##'};\nREPEAT=\n" + i_data_s; }

  static ic_data field(client c, string i_name_s)
    { foreach (ic_data d in c.z.program_o.data_a)
          if (i_name_s == d.name_s)
              return d;
      throw new Exception("no field " + i_name_s);
    }

  // Job 1: each field under its title from line 4; keys and checks as on a FORM screen.
  [Fact]
  public void single_page()
    { using (client c = new client("ORDER_EN.TXT", ORDER_S))
        { Assert.Empty(c.dialog_a);
          Assert.Equal("Item Quantity Amount", c.line(4));
          Assert.Equal(6, field(c, "QTY").column);
          Assert.Equal(15, field(c, "AMOUNT").column);
          c.type("A01");
          Assert.Equal("QTY", c.z.program_o.now_o.name_s);
          c.key(Keys.Up);
          Assert.Equal("ITEM", c.z.program_o.now_o.name_s);
          c.key(Keys.Tab);
          Assert.Equal("QTY", c.z.program_o.now_o.name_s);
          c.type("0");
          c.key(Keys.Return);
          Assert.Equal("QTY", c.z.program_o.now_o.name_s);
          c.key(Keys.Home);
          c.type("5");
          c.key(Keys.Return);
          Assert.Equal("600", c.data("AMOUNT"));
          Assert.Equal("ITEM", c.z.program_o.now_o.name_s);
          Assert.Equal("A01    5            600", c.line(5));
        }
    }

  // Job 2: records one under another below a title line; F6 / F5 and Down / Up page.
  [Fact]
  public void list_pages()
    { using (client c = new client("LIST_EN.TXT", list(100, "DATA=CODE{4}Code\nDATA=NAME{20}Name\n")))
        { ic_program p = c.z.program_o;
          Assert.Empty(c.dialog_a);
          Assert.Equal("Code Name", c.line(p.line_start - 1));
          Assert.Equal("I1   Item 1", c.line(p.line_start));
          Assert.Equal("I2   Item 2", c.line(p.line_start + 1));
          Assert.Equal("I" + p.line_occurs, c.line(p.line_start + p.line_occurs - 1).Substring(0, 4).Trim());
          c.key(Keys.F6);
          Assert.Equal("I" + (p.line_occurs + 1), c.line(p.line_start).Substring(0, 4).Trim());
          c.key(Keys.F5);
          Assert.Equal("I1   Item 1", c.line(p.line_start));
          c.key(Keys.Down);
          Assert.Equal("I" + (p.line_occurs + 1), c.line(p.line_start).Substring(0, 4).Trim());
          c.key(Keys.Up);
          Assert.Equal("I1   Item 1", c.line(p.line_start));
        }
    }

  // Job 3: a record of 101 columns; at the end of the bar column 101 is the 80th on screen.
  [Fact]
  public void wide_record()
    { using (client c = new client("WIDE_EN.TXT", list(3,
          "DATA=CODE{4}Code\nDATA=NAME{20}Name\nDATA=TEXT{40}Description\nDATA=SUPPLIER{20}Supplier\nDATA=PRICE{5,0,+}Price\nDATA=LAST{6}Last\n")))
        { ic_program p = c.z.program_o;
          ScrollBar bar_o = c.sc_o.xbar_o;
          Assert.Equal(1, p.sw_x_scroll);
          Assert.True(c.sc_o.Controls.Contains(bar_o));
          Assert.Equal(96, field(c, "LAST").column);
          bar_o.Value = bar_o.Maximum - bar_o.LargeChange + 1;
          typeof(ScrollBar).GetMethod("OnScroll", BindingFlags.NonPublic | BindingFlags.Instance)
              .Invoke(bar_o, new object[] {new ScrollEventArgs(ScrollEventType.ThumbPosition, bar_o.Value)});
          int x = 101, y = p.line_start;
          Assert.Equal(0, p.scroll_set(ref x, ref y));
          Assert.Equal(80, x);
          Assert.Equal(new string('=', 101), c.line(p.click_data_bottom));
        }
    }

  // Lists leave room for the row status: START at 12 and fields from 14 on input screens,
  // fields from 3 with CONTROL=0; the set area pushes the rule and titles down.
  [Fact]
  public void list_columns()
    { using (client c = new client("INP_EN.TXT", "PROGRAM=INPUT\nSET=FROM{4}From\nDATA={K}CODE{4}Code\n"))
        { ic_program p = c.z.program_o;
          Assert.Equal(5, p.click_data_top);
          Assert.Equal(7, p.line_start);
          Assert.Equal(12, ((ic_data)p.data_a[0]).column);
          Assert.Equal(14, field(c, "CODE").column);
          Assert.Equal(p.line_occurs, p.form_max);
        }
      using (client c = new client("OUT_EN.TXT", list(1, "CONTROL=0\nDATA=CODE{4}Code\n")))
          Assert.Equal(3, field(c, "CODE").column);
    }

  // The page wraps at column 80; a field with no width takes the rest of the line; a page taller
  // than 25 lines grows the window, one taller than the desktop scrolls.
  [Fact]
  public void single_page_wraps()
    { using (client c = new client("WRAP_EN.TXT", "PROGRAM=NOT\nDATA=A{50}A\nDATA=B{20}B\nDATA=C{20}C\nDATA=D{}\n"))
        { Assert.Equal(5, field(c, "B").line + c.z.program_o.line_start);
          Assert.Equal(7, field(c, "C").line + c.z.program_o.line_start);
          Assert.Equal(22, field(c, "D").column);
          Assert.Equal(59, field(c, "D").length0);
          Assert.Equal(0, c.z.program_o.sw_y_scroll);
        }
      using (client c = new client("TALL_EN.TXT", "PROGRAM=NOT\nREPEAT=12\nDATA=F##{70}\nREPEAT=\n"))
        { Assert.Equal(0, c.z.program_o.sw_y_scroll);
          Assert.Equal(29, c.z.program_o.form_y_max);
        }
      using (client c = new client("SCROLL_EN.TXT", "PROGRAM=NOT\nREPEAT=40\nDATA=F##{70}\nREPEAT=\n"))
          Assert.Equal(1, c.z.program_o.sw_y_scroll);
    }
}
