using System.IO;
using System.Windows.Forms;
using Xunit;

[Collection("client")]
public class client_tests
{
  // The README example: pick list, range check, computed field, error message.
  [Fact]
  public void order_entry()
    { using (client c = new client(new string[] {Path.Combine(client.ROOT_S, "002_part/ORDER_EN.TXT")}))
        { Assert.Equal("EN", c.z.lang_s);
          Assert.Equal("[Order entry]", c.line(1).Trim());
          Assert.Equal("ITEM", c.z.program_o.now_o.name_s);
          c.type("X99");
          c.key(Keys.Return);
          Assert.Equal("ITEM", c.z.program_o.now_o.name_s);
          c.key(Keys.Home);
          c.type("A01");
          Assert.Equal("QTY", c.z.program_o.now_o.name_s);
          Assert.Equal("120", c.data("PRICE"));
          c.type("50");
          c.key(Keys.Return);
          Assert.Equal("6000", c.data("AMOUNT"));
          Assert.Contains("Amount over 5000", c.line(2));
          Assert.Equal("QTY", c.z.program_o.now_o.name_s);
          c.key(Keys.Home);
          c.type("5");
          c.key(Keys.Delete);
          c.key(Keys.Delete);
          c.key(Keys.Return);
          Assert.Equal("600", c.data("AMOUNT"));
          Assert.Equal("ITEM", c.z.program_o.now_o.name_s);
          Assert.Contains("Last amount: 600", c.line(2));
          c.type("0");
          c.key(Keys.Return);
          Assert.Equal("ITEM", c.z.program_o.now_o.name_s);
        }
    }

  // Field rules: a range with a lower bound alone; a click on the current field leaves it as it
  // is; Ctrl+Backspace at the end of a name field (type M) empties it; a combining mark that
  // overfills a field drops the whole character after it (here a surrogate pair).
  [Fact]
  public void field_rules()
    { using (client c = new client("RULES_EN.TXT", "PROGRAM=NOT\nWORK=N{3,0,+}\nFORM0=@@@ @@@@@ @@@\n"
          + "DATA=QTY{3,0,+}{(5)}{}{}\nDATA=NAME{5,0,M}{}{}{}\n=COMPUTE{N=N+1};\nDATA=NOTE{3}{}{}{}\n"))
        { c.type("3");
          c.key(Keys.Return);
          Assert.Equal("QTY", c.z.program_o.now_o.name_s);
          c.key(Keys.Home);
          c.type("7");
          c.key(Keys.Return);
          Assert.Equal("NAME", c.z.program_o.now_o.name_s);
          c.type("AB");
          int caret = c.z.program_o.keyboard_o.caret_column_form();
          c.click(c.z.program_o.line_start, 6);
          Assert.Equal(new string[] {"NAME", "AB", ""}, new string[] {c.z.program_o.now_o.name_s, c.z.program_o.keyboard_o.key(), c.data("N")});
          Assert.Equal(caret, c.z.program_o.keyboard_o.caret_column_form());
          c.key(Keys.Back | Keys.Control);
          Assert.Equal("", c.z.program_o.keyboard_o.key());
        }
      using (client c = new client("MARK_EN.TXT", "PROGRAM=NOT\nFORM0=@@@@\nDATA=NOTE{4,0,!}{}{}{}\n"))
        { c.type("a\u0301\U0001F600");
          c.key(Keys.Home);
          c.key(Keys.Right);
          c.type("\u0302");
          Assert.Equal("a\u0301\u0302", c.z.program_o.keyboard_o.key());
        }
    }
}
