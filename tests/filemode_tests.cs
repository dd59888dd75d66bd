using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// File-mode commands that need no database, each driven by a program file as a user starts it.
[Collection("client")]
public class filemode_tests
{
  /// <summary>
  /// Paths are built under the test's own I/TMP. tree() also makes that folder the current
  /// directory, so relative paths in a program file land there.
  /// </summary>
  static string tmp(client c, string i_s) {return Path.Combine(c.drive_s, "I/TMP", i_s);}

  // Pumps the window until i_b holds or 10 seconds pass.
  static void wait(Func<bool> i_b)
    { for (int i = 0; i < 200 && !i_b(); i++)
        { Application.DoEvents();
          // The loop allows 200 turns of 50 ms each, which is 10 seconds. It returns quietly on
          // timeout, so the assertion after it reports the failure.
          Thread.Sleep(50);
        }
    }

  // Job 1: files written as CSV and TAB in two encodings, copied, read back, tested, erased;
  // folders made and entered by relative paths with backslashes.
  [Fact]
  public void files()
    { using (client c = new client("FILES_EN.TXT",
          "PROGRAM=NOT\n" +
          "=MAKE_DIR{SUB\\IN};\n" +
          "=WRITE1_OPEN{SUB\\OUT.CSV}{OT}{UTF-8};\n" +
          "=WRITE1{'a,b','c\"d','3'};\n" +
          "=WRITE1_CLOSE{};\n" +
          "=WRITE2_OPEN{SUB\\OUT.TXT}{}{SHIFT_JIS};\n" +
          "=WRITE2{'日本','x y'};\n" +
          "=WRITE2_CLOSE{};\n" +
          "=WRITE2_OPEN{SUB\\OUT.TXT}{}{}SET{R5='exists'};\n" +
          "=COPY_FILE{SUB\\COPY.CSV}{SUB\\OUT.CSV};\n" +
          "=READ1_OPEN{SUB\\COPY.CSV}{UTF-8};\n" +
          "=READ1_NEXT{R1,R2,R3};\n" +
          "=READ1_NEXT{R1}SET{R6='end'};\n" +
          "=READ1_CLOSE{};\n" +
          "=READ2_OPEN{SUB\\OUT.TXT}{SHIFT_JIS};\n" +
          "=READ2_NEXT{R4};\n" +
          "=READ2_CLOSE{};\n" +
          "=ERASE_FILE{SUB\\COPY.CSV};\n" +
          "=IF_FILE{SUB\\COPY.CSV}SET{R6='kept'};\n" +
          "=CHANGE_DIR{SUB\\IN};\n" +
          "=WRITE1_OPEN{HERE.TXT}{}{};\n" +
          "=WRITE1_CLOSE{};\n" +
          "FORM0=@@@@@@@@ @@@@@@@@ @@@@@@@@ @@@@@@@@ @@@@@@@@ @@@@@@@@ @@@\n" +
          "DATA={O}R1{8}{}{}{}\nDATA={O}R2{8}{}{}{}\nDATA={O}R3{8}{}{}{}\n" +
          "DATA={O}R4{8}{}{}{}\nDATA={O}R5{8}{}{}{}\nDATA={O}R6{8}{}{}{}\nDATA=IN{3}{}{}{}\n"))
        { Assert.Empty(c.dialog_a);
          // OUT.CSV may begin with a UTF-8 byte order mark, so that mark is trimmed together with
          // the line end. Fields holding a comma or a quote are quoted, with the inner quote
          // doubled (c"d becomes "c""d"), while 3 stays bare.
          Assert.Equal("\"a,b\",\"c\"\"d\",3", File.ReadAllText(tmp(c, "SUB/OUT.CSV")).Trim('\uFEFF', '\r', '\n'));
          // The file is decoded with the same Shift_JIS encoding it was written in. TAB separates
          // the fields, and the space in "x y" is not quoted. CR is removed so that either line
          // ending passes.
          Assert.Equal("日本\tx y\n", File.ReadAllText(tmp(c, "SUB/OUT.TXT"), Encoding.GetEncoding("SHIFT_JIS")).Replace("\r", ""));
          // R1 to R3 come back unquoted from the copy, and R4 takes only the first field of the
          // TAB line. R5 shows that the WRITE2_OPEN on the existing OUT.TXT ran its SET. R6 is
          // 'end' because the copy holds one line, and IF_FILE after ERASE_FILE did not change it
          // to 'kept'.
          Assert.Equal(new string[] {"a,b", "c\"d", "3", "日本", "exists", "end"},
                       new string[] {c.data("R1"), c.data("R2"), c.data("R3"), c.data("R4"), c.data("R5"), c.data("R6")});
          // ERASE_FILE removed the copy.
          Assert.False(File.Exists(tmp(c, "SUB/COPY.CSV")));
          // HERE.TXT landing in SUB/IN shows that CHANGE_DIR moved the base of relative paths into
          // the folder MAKE_DIR made.
          Assert.True(File.Exists(tmp(c, "SUB/IN/HERE.TXT")));
        }
    }

  // Job 2: the files and the subfolders of a folder given by a relative path, by bare name.
  [Fact]
  public void folders()
    { using (client c = new client(new string[] {"DIRS_EN.TXT"}, x =>
        { Directory.CreateDirectory(tmp(x, "D/SUB1"));
          // The folders and the file are made before the client starts, so DIR sees them.
          Directory.CreateDirectory(tmp(x, "D/SUB2"));
          File.WriteAllText(tmp(x, "D/F1.TXT"), "");
          // The program file is named in the arguments by its bare name and is found relative to
          // TMP, the current directory that tree() set.
          x.file("DIRS_EN.TXT",
            "PROGRAM=NOT\n" +
            "=DIR{D\\};\n" +
            "=L1:DIR_NEXT{WN,WT}JUMP{E1};\n" +
            "=SET{R1=R1+WN+' ',R3=WT};\n" +
            "=BACK{L1};\n" +
            "=E1:DIR_DIR{D};\n" +
            "=L2:DIR_DIR_NEXT{WN}JUMP{E2};\n" +
            "=SET{R2=R2+WN+' '};\n" +
            "=BACK{L2};\n" +
            "=E2:NOP{};\n" +
            "FORM0=@@@@@@@@@@ @@@@@@@@@@ @@@@@@@@@@@@@@@@@@ @@@\n" +
            "DATA={O}R1{10}{}{}{}\nDATA={O}R2{10}{}{}{}\nDATA={O}R3{18}{}{}{}\nDATA=IN{3}{}{}{}\n");
        }))
        { Assert.Empty(c.dialog_a);
          // D holds one file, so the DIR_NEXT loop added only F1.TXT and a trailing space.
          Assert.Equal("F1.TXT", c.data("R1").Trim());
          // The assertion does not depend on the order in which DIR_DIR_NEXT returns the
          // subfolders: they are split on spaces and sorted first.
          string[] dir_sx = c.data("R2").Trim().Split(' ');
          Array.Sort(dir_sx);
          Assert.Equal(new string[] {"SUB1", "SUB2"}, dir_sx);
          // WT of the file made a moment ago is expected to begin with today's date in yyyyMMdd
          // form.
          Assert.StartsWith(DateTime.Now.ToString("yyyyMMdd"), c.data("R3"));
        }
    }

  // Job 3: splitting, computing and the text functions.
  [Fact]
  public void text()
    { using (client c = new client("TEXT_EN.TXT",
          "PROGRAM=NOT\n" +
          "WORK=WA{7,2,-}\nWORK=WB{7,0,-}\nWORK=WC{7,2,-}\nWORK=WM{5}\nWORK=WN{3,0,+}\n" +
          "=SPLIT_CHAR{WS}{a b,'c,d' ,e}{,};\n" +
          "=SET{R1=WS1+'|'+WS2+'|'+WS3+'|'+_SPLIT_COUNT};\n" +
          "=SPLIT_FORM{WP}{日本語abcdef}{4};\n" +
          "=SET{R2=WP1+'|'+WP2+'|'+WP3+'|'+_SPLIT_COUNT};\n" +
          "=COMPUTE{WA=10/3};\n=COMPUTE_CUT{WB=20/3};\n=COMPUTE_CUT{WC=7/2};\n" +
          "=SET{WM='e'+0x0301};\n=SET{WN=WM@COUNT};\n" +
          "=SET{R3=WA+'|'+WB};\n" +
          "=SET{_UPPER='abc',_LOWER='XyZ',_CODE39='CODE39',_DIGIT11='12345',_JAN='490123456789',_NEXT='a9'};\n" +
          "=SET{R4=_UPPER+'|'+_LOWER+'|'+_CODE39+'|'+_DIGIT11+'|'+_JAN+'|'+_NEXT};\n" +
          "=SET{_DATE='20230231',_EDIT='x?R3?y',_SPACE='a'+0x0009+'b'};\n" +
          "=SET{R5=_DATE+'|'+_EDIT+'|'+_SPACE+'|'+R1[3;2]+'|'+R1@LENGTH};\n" +
          "FORM0=@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\nFORM0=@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\n" +
          "FORM0=@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\nFORM0=@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\n" +
          "FORM0=@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@ @@@\n" +
          "DATA={O}R1{30}{}{}{}\nDATA={O}R2{30}{}{}{}\nDATA={O}R3{30}{}{}{}\n" +
          "DATA={O}R4{30}{}{}{}\nDATA={O}R5{30}{}{}{}\nDATA=IN{3}{}{}{}\n"))
        { Assert.Empty(c.dialog_a);
          // The quoted part 'c,d' is kept whole, quotes included, and its trailing space is
          // dropped. _SPLIT_COUNT is 3.
          Assert.Equal("a b|'c,d'|e|3", c.data("R1"));
          // The pieces are cut at a form width of 4 columns. The two wide characters 日本 fill 4,
          // 語ab fills 2+1+1, and cdef fills 4, which makes 3 pieces.
          Assert.Equal("日本|語ab|cdef|3", c.data("R2"));
          // 10/3 in a field with two decimals gives 3.33. COMPUTE_CUT of 20/3 into a field with no
          // decimals gives 6, not the rounded 7.
          Assert.Equal("3.33|6", c.data("R3"));
          // 7/2 is shown as 3.5 without a trailing zero. 'e' followed by U+0301 counts as one
          // character.
          Assert.Equal(new string[] {"3.5", "1"}, new string[] {c.data("WC"), c.data("WN")});
          // W is the Code 39 modulo-43 check character of CODE39: 12+24+13+14+3+9=75, 75 mod
          // 43=32, and 32 is W. 4 is the EAN-13 check digit of 490123456789.
          Assert.Equal("ABC|xyz|W|5|4|b", c.data("R4"));
          // February 31 becomes 20230228, the last day of that month. ?R3? is replaced by R3's
          // value, and the TAB becomes a space. R1[3;2] starts at the third character of "a
          // b|'c,d'|e|3" and gives "b|". The length of R1 is 13.
          Assert.Equal("20230228|x3.33|6y|a b|b||13", c.data("R5"));
        }
    }

  // Job 4: a list filled by OUTPUT rows read from a file pages down, and the row chosen opens
  // the next screen with its values.
  [Fact]
  public void list()
    { using (client c = new client(new string[] {"LIST_EN.TXT"}, x =>
        { StringBuilder b = new StringBuilder();
          // 200 rows C001 to C200, each a code and a name separated by a TAB, which is more than
          // one page holds.
          for (int i = 1; 200 >= i; i++)
              b.Append("C" + i.ToString("d3") + "\tName " + i + "\n");
          // LIST.TXT is written before the client starts, so READ1_OPEN finds it.
          File.WriteAllText(tmp(x, "LIST.TXT"), b.ToString());
          // OUTPUT_CLEAR drops the 'X' row written first, so the list starts at C001. The second
          // PROGRAM= block is the screen opened for the chosen row, and its $CODE and $NAME take
          // that row's values.
          x.file("LIST_EN.TXT",
            "PROGRAM=OUTPUT\n" +
            "CONTROL=0,BEGIN_ENTER\n" +
            "=OUTPUT{'X','junk'};\n" +
            "=OUTPUT_CLEAR{};\n" +
            "=READ1_OPEN{LIST.TXT}{};\n" +
            "=L:READ1_NEXT{WA,WB}JUMP{E};\n" +
            "=OUTPUT{WA,WB};\n" +
            "=BACK{L};\n" +
            "=E:READ1_CLOSE{};\n" +
            "FORM1=  Code  Name\n" +
            "FORM0=  @@@@  @@@@@@@@\n" +
            "DATA=CODE{4}{}{}{}\nDATA=NAME{8}{}{}{}\n" +
            "PROGRAM=NOT\n" +
            "FORM0=@@@@ @@@@@@@@ @\n" +
            "DATA={O}$CODE{4}{}{}{}\nDATA={O}$NAME{8}{}{}{}\nDATA=OK{1}{}{}{}\n");
        }))
        { Assert.Empty(c.dialog_a);
          Assert.Contains("PAGE 1(1)/", c.line(3));
          Assert.Contains("C001  Name 1", c.line(5));
          c.key(Keys.Down);
          Assert.Contains("PAGE 2(1)/", c.line(3));
          // The first code on page 2 is kept to compute the row expected next.
          string row_s = c.line(5).Trim().Substring(0, 4);
          Assert.NotEqual("C001", row_s);
          c.key(Keys.Left);
          c.key(Keys.Down);
          // After Left and Down, typing 0 opens the second screen.
          c.type("0");
          // The list screen and the screen opened from it are both in the program list.
          Assert.Equal(2, c.z.program_list_o.a.Count);
          // The chosen row is the one below the top of page 2. For example, if page 2 starts at
          // C019, CODE is C020.
          Assert.Equal("C" + (int.Parse(row_s.Substring(1)) + 1).ToString("d3"), c.data("CODE"));
          // Escape closes the second screen and goes back to the list, leaving one program.
          c.key(Keys.Escape);
          Assert.Equal(1, c.z.program_list_o.a.Count);
        }
      // Records of two lines below a title line: a click on the second line of the first record
      // chooses it.
      using (client c = new client("TWO_EN.TXT",
          "PROGRAM=OUTPUT\nCONTROL=0,BEGIN_ENTER\n=OUTPUT{'C001','Name 1'};\n=OUTPUT{'C002','Name 2'};\n" +
          "FORM1=  Code\nFORM0=  @@@@\nFORM0=  @@@@@@@@\nDATA=CODE{4}{}{}{}\nDATA=NAME{8}{}{}{}\n" +
          "PROGRAM=NOT\nFORM0=@@@@ @\nDATA={O}$CODE{4}{}{}{}\nDATA=OK{1}{}{}{}\n"))
        { Assert.Contains("Name 1", c.line(c.z.program_o.line_start + 2));
          // Column 4 lies inside the name line of the first record, one line below its code line.
          c.click(c.z.program_o.line_start + 2, 4);
          // The click opened the second screen.
          Assert.Equal(2, c.z.program_list_o.a.Count);
          // The click on the name line still chose the record whose code is C001.
          Assert.Equal("C001", c.data("CODE"));
        }
    }

  // Job 5: SLEEP waits; TIMER and TIMER_BEEP press Return while the screen waits.
  [Fact]
  public void timers()
    { Stopwatch w = Stopwatch.StartNew();
      // SLEEP{1} runs before the screen appears, so constructing the client takes at least a
      // second.
      using (client c = new client("TIMER_EN.TXT",
          "PROGRAM=NOT\n" +
          "=SLEEP{1};\n" +
          "=TIMER{1};\n" +
          "FORM0=@@@ @@@\n" +
          "DATA=IN{3}{}{}{}\n" +
          "=COMPUTE{CNT=CNT+1};\n" +
          "=IF{CNT<2}TIMER_BEEP{1};\n" +
          "DATA={O}CNT{3,0,+}{}{}{}\n"))
        { Assert.True(1000 <= w.ElapsedMilliseconds);
          // Nothing has pressed Return yet, so the COMPUTE after IN has not run.
          Assert.Equal("", c.data("CNT"));
          // TIMER presses Return once, which makes CNT 1. Then TIMER_BEEP presses it once more
          // while CNT<2, which makes 2, and the repeats stop there.
          wait(() => "2" == c.data("CNT"));
          // The value is checked again after the wait, so a timeout fails here.
          Assert.Equal("2", c.data("CNT"));
        }
    }

  // Job 6: EXE_WAIT waits for the program, EXE does not; a missing program runs the handler.
  [Fact]
  public void programs()
    { using (client c = new client("EXE_EN.TXT",
          "PROGRAM=NOT\n" +
          "=EXE_WAIT{/bin/sh}{-c \"sleep 1; echo waited > WAITED.TXT\"};\n" +
          "=EXE{/bin/sh}{-c \"sleep 1; echo later > LATER.TXT\"};\n" +
          "=IF_FILE{LATER.TXT}SET{R1='early'};\n" +
          "=EXE{nosuchprogram}{x}SET{R2=_ERROR};\n" +
          "FORM0=@@@@@ @@@ @@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\n" +
          "DATA={O}R1{5}{}{}{}\nDATA=IN{3}{}{}{}\nDATA={O}R2{70}{}{}{}\n"))
        { Assert.Empty(c.dialog_a);
          // EXE_WAIT returned only after sh wrote the file, so the file is complete, with echo's
          // newline.
          Assert.Equal("waited\n", File.ReadAllText(tmp(c, "WAITED.TXT")));
          // EXE did not wait, and sh sleeps a second first, so IF_FILE found no LATER.TXT.
          Assert.Equal("", c.data("R1"));
          // The failed start of a program that does not exist left its message in _ERROR.
          Assert.StartsWith("exe(nosuchprogram)", c.data("R2"));
          // LATER.TXT comes about a second later from the background program.
          wait(() => File.Exists(tmp(c, "LATER.TXT")));
          Assert.True(File.Exists(tmp(c, "LATER.TXT")));
        }
    }

  // Job 8, the part without a printer: Ctrl+A copies the screen's text, Ctrl+V pastes into a field.
  [Fact]
  public void screen_copy()
    { using (client c = new client("COPY_EN.TXT",
          "PROGRAM=NOT\n" +
          "=SET{_TITLE='Copy me'};\n" +
          "FORM0=A @@@@@ B @@@@@@@@@@\n" +
          "DATA=A{5}{}{}{}\nDATA=B{10}{}{}{}\n"))
        { c.type("HELLO");
          // The key goes through key_down and the matching character (Ctrl+A gives code 1) through
          // key_press, as a real keystroke would.
          c.key(Keys.Control | Keys.A);
          c.type("\u0001");
          // The _TITLE value appears in brackets, and HELLO appears between its labels.
          Assert.Contains("[Copy me]", Clipboard.GetText());
          Assert.Contains("A HELLO B", Clipboard.GetText());
          Clipboard.SetText("PASTED");
          // Ctrl+V is sent the same way, with character code 22.
          c.key(Keys.Control | Keys.V);
          c.type("\u0016");
          // Typing HELLO filled A's five places and moved the current field to B, where the paste
          // lands.
          c.key(Keys.Return);
          Assert.Equal("PASTED", c.data("B"));
        }
    }

  // Job 9: environment, Mono's own registry (written in setup mode), WMI's empty answer.
  [Fact]
  public void host_values()
    { using (client c = new client(new string[] {"EN", "30", "I_SERVER\\SET_I.TXT"}, x =>
        { Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", tmp(x, "REGISTRY"));
          // Set before the client starts, so the registry that setup mode writes lies under this
          // test's TMP folder.
          Environment.SetEnvironmentVariable("IC_TEST_VALUE", "env value");
          Directory.CreateDirectory(tmp(x, "I_SERVER"));
          // The program file is placed in the I_SERVER subfolder named in the third argument.
          x.file("I_SERVER/SET_I.TXT",
            "* SET_I.TXT TALVONOR\n" +
            "PROGRAM=NOT\n" +
            "=SET{_ENVIRONMENT='IC_TEST_VALUE'};\n" +
            "=SET{R1=_ENVIRONMENT};\n" +
            "=SET{_REGISTRY_WRITE='IC_TEST'+'reg value'};\n" +
            "=SET{_REGISTRY=''+'IC_TEST'};\n" +
            "=SET{R2=_REGISTRY};\n" +
            "=SET{_REGISTRY=''+'NO_SUCH'};\n" +
            "=SET{R4='['+_REGISTRY+']'};\n" +
            "=SET{_WMI='Win32_OperatingSystem=@'+'Caption'};\n" +
            "=SET{R3='['+_WMI+']'};\n" +
            "FORM0=@@@@@@@@@@ @@@@@@@@@@ @@@@@ @@@\n" +
            "WORK=R4{5}\nDATA={O}R1{10}{}{}{}\nDATA={O}R2{10}{}{}{}\nDATA={O}R3{5}{}{}{}\nDATA=IN{3}{}{}{}\n");
        }))
        { Assert.Empty(c.dialog_a);
          // The client is running in setup mode.
          Assert.Equal(1, c.z.sw_setup);
          // The WMI query and the read of a missing registry name both give an empty value, shown
          // inside brackets.
          Assert.Equal(new string[] {"env value", "reg value", "[]", "[]"}, new string[] {c.data("R1"), c.data("R2"), c.data("R3"), c.data("R4")});
        }
    }

  // Job 10: a fatal error shows the message and the program line; a TRACE_ program writes the
  // trace file, with the lines between _TRACE=0 and _TRACE=1 left out.
  [Fact]
  public void errors()
    { using (client c = new client("TRACE_ERR_EN.TXT",
          "PROGRAM=NOT\n" +
          "=SET{WA='shown'};\n" +
          "=SET{_TRACE=0};\n" +
          "=SET{WB='hidden'};\n" +
          "=SET{_TRACE=1};\n" +
          "=SET{WC=NOPE};\n" +
          "FORM0=@@@\nDATA=IN{3}{}{}{}\n"))
        { wait(() => 0 < c.dialog_a.Count);
          // The dialog holds the message, the label [ BEGIN], a blank line and the failing program
          // line.
          Assert.Equal("Data name [NOPE] not found\n[ BEGIN]\n\nSET{WC=NOPE};", ((string)c.dialog_a[0]).Replace("\r", "").Trim());
          // The program's name starts with TRACE_, so the run wrote _TRACE.TXT into TMP.
          string s = File.ReadAllText(tmp(c, "_TRACE.TXT"));
          Assert.Contains("WA=\"shown\"", s);
          // The SET run while _TRACE was 0 left no line in the trace.
          Assert.DoesNotContain("hidden", s);
          // The error entry joins the message and the label on one line, with the failing line
          // after them.
          Assert.Contains("(ERROR):Data name [NOPE] not found [ BEGIN] \nSET{WC=NOPE};", s.Replace("\r", ""));
        }
      // A second run whose COMPUTE divides by zero.
      using (client c = new client("ZERO_EN.TXT", "PROGRAM=NOT\nWORK=Z{1,0,+}\n=COMPUTE{Z=1/0};\nFORM0=@@@\nDATA=IN{3}{}{}{}\n"))
        { wait(() => 0 < c.dialog_a.Count);
          // The division error is shown in a dialog, and its text begins as asserted here.
          Assert.StartsWith("(0) Divide by zero", (string)c.dialog_a[0]);
        }
    }
}
