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
}
