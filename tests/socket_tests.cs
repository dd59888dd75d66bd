using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// SEND / RECEIVE between windows, SERVER_PUT / GET / BAT through the I5SRVC stand-in, COMMAND through the
// cmd stand-in. SEND, SERVER_GET and SERVER_BAT are refused in file mode: the tests start on a program file
// and then set what a read option file would give (program_c 'J', system, server, ...).
[Collection("client")]
public class socket_tests
{
  static readonly string STUBS_S = Path.Combine(client.ROOT_S, "stubs");

  public socket_tests()
    { if (!Environment.GetEnvironmentVariable("PATH").StartsWith(STUBS_S))
          Environment.SetEnvironmentVariable("PATH", STUBS_S + ":" + Environment.GetEnvironmentVariable("PATH"));
    }

  static void job(client c)
    { c.z.program_c     = 'J';
      c.z.lang_system_s = "EN";
      c.z.system_s      = "SYS";
      c.z.server_name_s = "localhost";
      c.z.job_s         = "ABCD010101";
      c.z.person_s      = "ME";
      c.z.test_s        = c.z.real_test_s = "TEST";
    }

  // Pumps the screen's messages until i_o holds (at most 15 s).
  static void wait(Func<bool> i_o)
    { for (int i = 0; 150 > i && !i_o(); i++)
        { Application.DoEvents();
          Thread.Sleep(100);
        }
    }

  // Job 1: the window waits with RECEIVE_BEEP{07} and still takes keys; SEND{07} sends what was typed; the
  // message comes back, fills _RECEIVE_* and Return is pressed for it: the screen shows it and goes on.
  [Fact]
  public void send_receive()
    { using (client c = new client("RECV_EN.TXT",
            "PROGRAM=NOT\n=RECEIVE_BEEP{07};\n"
          + "FORM0=Text @@@@@@@@@@ Came @@@@@@@@@@@@@@@@@@@@ @@@@@@@@@@@@@@@@@@@@\n"
          + "DATA=TEXT{10,0,S}{}{}{}Text\n"
          + "=IF{_RECEIVE_SW='1'}JUMP{R};\n=SEND{07}{NOTE}{?TEXT?};\n=EXIT{};\n"
          + "=R:SET{CAME=_RECEIVE,FROM=_RECEIVE_PERSON+_RECEIVE_SYSTEM+_RECEIVE_JOB};\n=RECEIVE{07};\n"
          + "DATA={O}CAME{20,0,S}{}{}{}Came\nDATA={O}FROM{20,0,S}{}{}{}From\n"))
        { Assert.Equal(1, c.z.sw_beep_udp);
          Assert.Equal(0, c.z.sw_beep);
          job(c);
          c.type("HELLO");
          c.key(Keys.Return);
          wait(() => "" != c.data("CAME"));
          Assert.Equal("NOTE HELLO", c.data("CAME"));
          Assert.Equal("MESYSABCD010101", c.data("FROM"));
          Assert.Equal("TEXT", c.z.program_o.now_o.name_s);
          Assert.Empty(c.dialog_a);
        }
    }

  // Job 2: SERVER_PUT puts DATA.TXT to the stand-in, SERVER_GET brings it back after it was erased,
  // SERVER_BAT runs BAT/STAMP.BAT there with its arguments.
  [Fact]
  public void server_put_get_bat()
    { using (client c = new client("SRV_EN.TXT",
            "PROGRAM=NOT\nFORM0=File @@@@@@@@@@ Result @@@@@@@@@@@@@@@@@@@@\n"
          + "DATA=FNAME{10,0,V}{}{}{}File\n=SET{RESULT='PUT NG'};\n=SERVER_PUT{?FNAME?}JUMP{E};\n"
          + "=SET{RESULT='GET NG'};\n=ERASE_FILE{?FNAME?};\n=SERVER_GET{TMP}{?FNAME?}JUMP{E};\n"
          + "=SET{RESULT='BAT NG'};\n=SERVER_BAT{ST1}{STAMP.BAT ?FNAME? X2}JUMP{E};\n"
          + "=SET{RESULT='OK'};\n=E:NOP{};\nDATA={O}RESULT{20,0,S}{}{}{}Result\n"))
      using (Process p = client.service(c.drive_s))
        { job(c);
          byte[] data_bx = System.Text.Encoding.UTF8.GetBytes("line 1\r\nzeile 2 \u65e5\u672c\n");
          File.WriteAllBytes(Path.Combine(c.drive_s, "I/TMP/DATA.TXT"), data_bx);
          string bat_s = Path.Combine(c.drive_s, "I/FILE/SYS.I/BAT/STAMP.BAT");
          Directory.CreateDirectory(Path.GetDirectoryName(bat_s));
          File.WriteAllText(bat_s, "echo \"$(pwd) $*\" > STAMP.TXT\n");
          Process.Start("chmod", "+x " + bat_s).WaitForExit();
          c.type("DATA.TXT");
          c.key(Keys.Return);
          p.Kill();
          Assert.Equal("OK", c.data("RESULT"));
          Assert.Equal(data_bx, File.ReadAllBytes(Path.Combine(c.drive_s, "I/FILE/SYS.I/TMP/DATA.TXT")));
          Assert.Equal(data_bx, File.ReadAllBytes(Path.Combine(c.drive_s, "I/TMP/DATA.TXT")));
          string tmp_s = Path.Combine(c.drive_s, "I/TMP/SYS.I/TEST");
          Assert.Equal(tmp_s + " EN TEST SYS ABCD010101 DATA.TXT X2\n", File.ReadAllText(Path.Combine(tmp_s, "STAMP.TXT")));
        }
    }

  // Job 3: COMMAND runs its line with this machine's shell through the cmd stand-in.
  [Fact]
  public void command()
    { using (client c = new client("CMD_EN.TXT",
            "PROGRAM=NOT\n=COMMAND{echo made by $0 > CMD_OUT.TXT}SET{R='NG'};\n"
          + "FORM0=Go @ @@\nDATA=GO{1,0,S}{}{}{}Go\nWORK=R{2,0,S}\n"))
        { Assert.Equal("", c.data("R"));
          Assert.Equal("made by /bin/sh\n", File.ReadAllText(Path.Combine(c.drive_s, "I/TMP/CMD_OUT.TXT")));
        }
    }

  // The error branches: no service listening, bad numbers, a port another one holds, a line with "../".
  [Fact]
  public void error_paths()
    { using (UdpClient held_o = new UdpClient(new IPEndPoint(IPAddress.Loopback, 65432 + 8)))
      using (client c = new client("ERR_EN.TXT",
            "PROGRAM=NOT\nFORM0=Go @ @@@@@@@@@@\nDATA=GO{1,0,S}{}{}{}Go\n=SET{R=''};\n"
          + "=SERVER_PUT{DATA.TXT}SET{R+='1'};\n=RECEIVE{0}SET{R+='2'};\n=RECEIVE_BEEP{AB}SET{R+='3'};\n"
          + "=SEND{100}{N}{X}SET{R+='4'};\n=RECEIVE{08}SET{R+='5'};\n=COMMAND{cat ../x}SET{R+='6'};\n"
          + "=SEND{09}{N}{X}SET{R+='X'};\nDATA={O}R{10,0,S}{}{}{}R\n"))
        { job(c);
          File.WriteAllText(Path.Combine(c.drive_s, "I/TMP/DATA.TXT"), "x");
          c.type("G");
          c.key(Keys.Return);
          Assert.Equal("123456", c.data("R"));
          Assert.Empty(c.dialog_a);
        }
    }
}
