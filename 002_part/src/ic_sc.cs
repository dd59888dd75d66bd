/*
 * Hosts a text-mode form screen and turns keyboard, mouse, scroll-bar, menu and timer events into
 * calls on one shared z state object. On the form's Load, on_load creates z and parses the command
 * line into language, timeouts, job code, security values and program source lines. It then sizes
 * the window in character cells and calls main. main runs and fetches the current program
 * (z.program_o), pushes and pops entries on z.program_list_o, and closes the form in some modes
 * once the list is empty. Errors are flagged in z.sw_err and shown by fin through err; OnPaint
 * calls fin, so a failed start is reported on the first paint. The static Main can sleep first,
 * checks the version switch, and then runs ic_form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Timers;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// Nearly every member dereferences z, which exists only after on_load has run; sw_load records
/// that point so OnResize does nothing before it.
/// </summary>
public class ic_sc : ScrollableControl
{
  private string[] i_arg_sx;
  private ic_form  i_form_o;
  private int      sw_load           = 0;
  /// <summary>
  /// Lock taken by key_down_single so that synthetic key presses from mouse clicks and timer
  /// threads run one at a time.
  /// </summary>
  private object   key_down_single_o = new object();
  /// <summary>
  /// Mouse positions are 1-based character cells from x_mouse and y_mouse; x_mouse_start and
  /// x_mouse_stop are positions inside the dragged paint item used by mouse_copy.
  /// </summary>
  private int      x_mouse_down      = 0;
  private int      x_mouse_start     = 0;
  private int      x_mouse_stop      = 0;
  private int      x_offset          = 0;
  private int      y_mouse_down      = 0;
  private int      y_offset          = 0;
  /// <summary>
  /// Record line, repeat column and record number from the last list click in mouse_up.
  /// </summary>
  private int      line_cnt;
  private int      column_cnt;
  private int      cnt;
  public  string   path_s            = "";
  public  ic_ybar  ybar_o;
  public  ic_xbar  xbar_o;
  private ic_z     z;
  private ic_read  read_o;
  private Container components_o = null;
  private Point    point;
  /// <summary>
  /// Control state from the last PreviewKeyDown; the following KeyPress uses it to treat the
  /// character as a shortcut.
  /// </summary>
  private bool     control_b     = false;
  /// <summary>
  /// Elapsed handlers are attached once in on_load; timer and timer_udp only set the interval and
  /// start these timers.
  /// </summary>
  private System.Timers.Timer timer_o     = new System.Timers.Timer();
  private System.Timers.Timer timer_udp_o = new System.Timers.Timer();

// constructor
  public ic_sc(string[] arg_sx, ic_form form_o)
    { i_arg_sx = arg_sx;
      // Real setup waits for the form's Load event, where on_load creates z and measures fonts
      // with this control's graphics.
      i_form_o = form_o;
      i_form_o.Load += new EventHandler(on_load);
    }

  /// <summary>
  /// Ends and pops every program on the list, newest first, stopping the timer after each one, then
  /// releases the job and the window through z before the base disposal.
  /// </summary>
  protected override void Dispose(bool disposing)
    { while (0 < z.program_list_o.a.Count)
        { z.program_o.end();
          z.program_list_o.del_last();
          timer(0);
        }
      z.use_job(0);
      z.window_end();
      if (disposing)
          if (null != components_o)
            { components_o.Dispose();
              components_o = null;
            }
      base.Dispose(disposing);
    }

// Load
  public void on_load(Object i_o, EventArgs i_e)
    {
      // z must come first, because every later step stores into it or reads from it.
      z    = new ic_z(this, i_form_o);
      // From here on OnResize may call resize.
      sw_load = 1;
      z.program_list_o = new ic_program_list(z);
      timer_o.Elapsed += new ElapsedEventHandler(on_timer);
      timer_udp_o.Elapsed += new ElapsedEventHandler(on_timer_udp);
      ybar_o = new ic_ybar();
      xbar_o = new ic_xbar();
      ybar_o.Anchor = AnchorStyles.Top |
                      AnchorStyles.Bottom |
                      AnchorStyles.Right;
      xbar_o.Anchor = AnchorStyles.Bottom |
                      AnchorStyles.Left |
                      AnchorStyles.Right;
      read_o = new ic_read(z);
      // For example, if os_drive_s were "C:" and DIR_S "\\", path_s would be "C:\\I\\" and
      // z.path_s "C:\\I\\TMP"; later steps change to that directory.
      path_s = z.os_drive_s + z.DIR_S + "I" + z.DIR_S;
      z.path_s = path_s + "TMP";
      z.listbox_o = new ic_listbox(z);
      {
        // With at least two arguments and a two-letter first one, the first argument is the
        // language code and the run stays in client mode. Otherwise the mode is file mode ('F'),
        // and the first argument, if any, is a program file name.
        if (1 < i_arg_sx.Length &&
            2 == i_arg_sx[0].Length)
            z.lang_s = i_arg_sx[0].ToUpper();
        else
          { z.program_c = 'F';
            z.server_name_s = System.Environment.MachineName.ToUpper();
            if (0 < i_arg_sx.Length)
              { int i;
                // The language may be carried as a suffix on the file stem. For "MENU_EN.TXT", the
                // dot is at 7 and index 4 is '_', so Substring(5,2) gives "EN". Without a dot the
                // whole length is used as the stem end.
                i = i_arg_sx[0].LastIndexOf('.');
                if (-1 == i)
                    i = i_arg_sx[0].Length;
                if (2 < i && '_' == i_arg_sx[0][i-3])
                    z.lang_s = i_arg_sx[0].Substring(i-2,2).ToUpper();
                // The TRACE_ test uses only the file name, not the directory part.
                if (System.IO.Path.GetFileName(i_arg_sx[0]).ToUpper().StartsWith("TRACE_"))
                    z.sw_trace_s = "1";
              }
          }
        // A language load failure sets sw_err to 9, so the setup block below is skipped and
        // control reaches L7.
        if (0 != z.lang(path_s))
            z.sw_err = 9;
      }
      z.program_o.msg_data_o.font_o = new Font(z.font_org_s,(float)z.font_org_i);
      z.program_o.msg_data_o.font_s = z.font_org_s;
      z.graphics_o = this.CreateGraphics();
      // Ten characters are measured and divided by 10 to get an integer cell width in pixels; each
      // line gets two extra pixels of spacing over the font height.
      z.x_font = (int)z.graphics_o.MeasureString("XXXXXXXXXX",z.font_o).Width / 10;
      z.y_font = z.font_o.Height + 2;
      // Desktop size in cells, less a margin, but never below X_MAX or Y_MAX. For example, a
      // 1920-pixel width with x_font 8 gives 240 - 10 = 230 columns.
      z.form_x_desktop = SystemInformation.PrimaryMonitorMaximizedWindowSize.Width/z.x_font - 10;
      if (z.X_MAX > z.form_x_desktop)
          z.form_x_desktop = z.X_MAX;
      z.form_y_desktop = SystemInformation.PrimaryMonitorMaximizedWindowSize.Height/z.y_font - 3;
      if (z.Y_MAX > z.form_y_desktop)
          z.form_y_desktop = z.Y_MAX;
      // The starting client area is X_MAX+1 columns by Y_MAX-1 lines; resize later replaces it
      // with the program's own form size.
      z.form_o.ClientSize = new Size(z.x_font*(z.X_MAX+1), z.y_font*(z.Y_MAX-1));
      ybar_o.Scroll += new ScrollEventHandler(ybar);
      xbar_o.Scroll += new ScrollEventHandler(xbar);
      MouseDown += new MouseEventHandler(mouse_down);
      MouseMove += new MouseEventHandler(mouse_move);
      MouseUp   += new MouseEventHandler(mouse_up);
      MouseWheel += new MouseEventHandler(mouse_wheel);
      string s;
      string value = "";
      int    res = 0;
      PreviewKeyDown += new PreviewKeyDownEventHandler(key_down);
      KeyPress += new KeyPressEventHandler(key_press);
      // When sw_err is already set, nothing else is initialised and control falls through to L7,
      // which reports the error and closes.
      if (0 != z.sw_err)
        {
        }
      else
        { z.common_counter();
          z.common_a.Add(new ic_data("!",z));
          // In file mode the first argument, or I.TXT when there is none, is read as program
          // source before the other arguments are handled.
          if ('F' == z.program_c)
            { s = (i_arg_sx.Length == 0 ? "I.TXT" : i_arg_sx[0]);
              if (0 != program(s))
                  goto L6;
            }

          string x, y, d;
          int i, o;
          // Index 0 was handled above. In client mode positions 1 to 4 are fixed: 1 timeouts, 2
          // source or option file, 3 job code, 4 test and trace flags. Later client arguments are
          // treated as name=value pairs. In file mode, arguments containing '=' are pairs and
          // other arguments are further program files.
          for (i = 1; i < i_arg_sx.Length; ++i)
            { if (!('F' == z.program_c) && 5 > i)
                {
                  if (1 == i)
                    { z.exe_param_s = i_arg_sx[1].ToUpper();
                      // Example: "45/900/TRACE" gives a connect timeout of 45, an SQL timeout of
                      // 900 and tracing. A part that is not numeric falls back to 30 or 600. Split
                      // yields at least one element, so the first test always passes.
                      z.parameter_sx = i_arg_sx[1].ToUpper().Split('/');
                      if (0 < z.parameter_sx.Length)
                          if (0 != z.to_int(ref z.timeout_connect,z.parameter_sx[0],'+'))
                              z.timeout_connect = 30;
                      if (1 < z.parameter_sx.Length)
                          if (0 != z.to_int(ref z.timeout_sql,z.parameter_sx[1],'+'))
                              z.timeout_sql = 600;
                      if (2 < z.parameter_sx.Length)
                          if ("TRACE" == z.parameter_sx[2])
                              z.sw_trace_s = "1";
                    }
                  else if (2 == i)
                    { if (i_arg_sx[i].Length > 2 &&
                         ".I" != i_arg_sx[i].Substring(i_arg_sx[i].Length-2).ToUpper())
                        { if (("I_SERVER" + z.DIR_S + "SET_I.TXT") == i_arg_sx[i].ToUpper())
                            if (0 == z.sw_setup)
                                z.sw_setup = -1; // initial set
                          // Only an argument longer than two characters that does not end in ".I"
                          // lands here. It switches the run to file mode and loads that source.
                          // The setup file name sets sw_setup to -1 only while it is still 0, so
                          // program() can raise it to 1 from the file's first line. All other
                          // values are read as option files under path_s + "BIN".
                          z.program_c = 'F';
                          z.server_name_s = System.Environment.MachineName.ToUpper();
                          if (0 != program(i_arg_sx[i]))
                              goto L6;
                        }
                      else
                        { if (0 != z.option(path_s + "BIN" + z.DIR_S,i_arg_sx[i]))
                              goto L7;
                        }
                    }
                  else if (3 == i)
                    { if (0 < i_arg_sx[i].Length)
                        {     if (3 <  i_arg_sx[i].Length) z.menu0_s = i_arg_sx[i].Substring(0,4).ToUpper();
                         else if (3 == i_arg_sx[i].Length) z.menu0_s = "Z" + i_arg_sx[i].ToUpper();
                         else if (2 == i_arg_sx[i].Length) z.menu0_s = "ZZ" + i_arg_sx[i].ToUpper();
                         else if (1 == i_arg_sx[i].Length) z.menu0_s = "ZZZ" + i_arg_sx[i].ToUpper();
                         // menu0_s is four characters: longer values are cut to four, shorter ones
                         // are left-padded with Z, so "AB" becomes "ZZAB". Only the first
                         // character is checked to be A–Z.
                         if ('A' > z.menu0_s[0] || 'Z' < z.menu0_s[0])
                           { z.err_s = "menu0(" + z.menu0_s + ")";
                             goto L7;
                           }
                        }
                      if (5 < i_arg_sx[i].Length)
                        { z.menu1_s = i_arg_sx[i].Substring(4,2);
                          if ('0' > z.menu1_s[0] || '4' < z.menu1_s[0] ||
                              '0' > z.menu1_s[1] || '9' < z.menu1_s[1] ||
                              ('4' == z.menu1_s[0] && '0' != z.menu1_s[1]))
                            { z.err_s = "menu1(" + z.menu1_s + ")";
                              goto L7;
                            }
                        }
                      if (7 < i_arg_sx[i].Length)
                        { z.menu2_s = i_arg_sx[i].Substring(6,2);
                          if ('0' > z.menu2_s[0] || '4' < z.menu2_s[0] ||
                              '0' > z.menu2_s[1] || '9' < z.menu2_s[1] ||
                              ('4' == z.menu2_s[0] && '0' != z.menu2_s[1]))
                            { z.err_s = "menu2(" + z.menu2_s + ")";
                              goto L7;
                            }
                        }
                      if (9 < i_arg_sx[i].Length)
                        { z.menu3_s = i_arg_sx[i].Substring(8,2);
                          if ('0' > z.menu3_s[0] || '4' < z.menu3_s[0] ||
                              '0' > z.menu3_s[1] || '9' < z.menu3_s[1] ||
                              ('4' == z.menu3_s[0] && '0' != z.menu3_s[1]))
                            { z.err_s = "menu3(" + z.menu3_s + ")";
                              goto L7;
                            }
                        }
                      // Later code reads job_s characters 8–9, so it relies on job_s being at
                      // least ten characters long.
                      z.job_s = z.menu0_s + z.menu1_s + z.menu2_s + z.menu3_s;
                    }
                  else if (4 == i)
                    { d = i_arg_sx[i].ToUpper();
                      if (d.StartsWith("TEST"))
                          z.test_s = z.real_test_s = "TEST";
                      if (d.EndsWith("TRACE"))
                          z.sw_trace_s = "1";
                    }
                }
              else if (-1 != i_arg_sx[i].IndexOf('=') || 'F' != z.program_c)
                { x = "";
                  value = "";
                  z.name_value(ref x,ref value,i_arg_sx[i]);
                  // The value is compared with a pwd15 result built from permission, setup,
                  // computer, system, person, date, time and the job argument. PERSON, PERMISSION
                  // and ADMIN must therefore come earlier on the command line, or their defaults
                  // are used (res stays 0).
                  if ("ZZZZ_ARG_PASS" == x)
                    { y = z.datetime(DateTime.Now,0).Substring(0,14);
                      z.pass_date_s = y.Substring(0,8);
                      y = y.Substring(8);
                      // The current second and the nine seconds before it are tried, so a value
                      // made up to nine seconds earlier still matches. A match stores res as the
                      // security level and shows the person name.
                      for (o = 0; 10 > o; ++o)
                        { if (value == ic_password.pwd15(z.permission_s + res,z.setup_s,ic_password.pwd15(z.computer_s,z.system_s,z.person_s + z.pass_date_s + y) + i_arg_sx[3]))
                            { z.sw_security = res;
                              z.program_o.display(z.person_name_s,1,1,16,'N');
                              break;
                            }
                          y = z.before_one_sec(y);
                        }
                    }
                  else
                    { if ("ZZZZ_ARG_PERSON" == x)
                          z.person_s = ((ic_data)z.security_a[z.program_o.PERSON]).data_s = value;
                      else if ("ZZZZ_ARG_PERSON_NAME" == x)
                          z.person_name_s = value;
                      else if ("ZZZZ_ARG_PERMISSION" == x)
                          z.permission_s = value;
                      else if ("ZZZZ_ARG_ADMIN" == x)
                        { if ("5" == value)
                              res = z.SECURITY_ADMIN;
                          else
                              res = z.SECURITY_ON;
                        }
                      // Each pair other than ZZZZ_ARG_PASS, including the named ones above, is
                      // also stored through common_set.
                      z.common_set(x,value);
                    }
                }
              else
                { if (0 != program(i_arg_sx[i]))
                      goto L6;
                }
            }
          // The working directory becomes z.path_s, the TMP directory under path_s.
          if (0 != z.change_dir(z.path_s))
              goto L7;

          // Built only after the mode is final, because the client-only items depend on program_c.
          context_menu();

          // Job codes whose last two characters are not "00" start in detail mode 'J'. sw_exe 9
          // makes main close the form once the program list empties, and read_etc checks the
          // version records.
          if ("00" != z.job_s.Substring(8,2)) // detail
            { z.program_c = 'J';
              z.sw_exe = 9;
              if (0 != read_etc())
                  goto L7;
            }

          if ('F' != z.program_c)
            { if (0 != z.window_begin())
                  goto L6;
              // Detail mode skips init_fix here, because read_etc has already called it.
              if ('J' != z.program_c)
                  if (0 != z.init_fix())
                      goto L7;
              if (0 != z.read_program())
                  goto L7;
            }

          // -1 makes main fetch first without running the program for a key.
          main(Keys.None,false,-1);
          return;

L6:
          // A failed start: fin() shows the error on the first paint and closes the window.
          z.sw_program = -9;
          caret_set();
          return;
        }
// Reached on argument, option, directory or version failures; setting sw_err to 9 makes fin show
// err's dialog and then close because of sw_program -9.
L7:
      z.sw_err = 9;
      z.sw_program = -9;
      fin();
    }

  // main loop
  public void main(Keys i_keys_o,bool i_shift_b,int i_sw)
    { bool run_b   = (-1 != i_sw);
      bool fetch_b = (-1 == i_sw);

      // The outer loop repeats run, fetch and pop until a fetch leaves sw_program at -1, or the
      // form closes because the list has emptied.
      for (;;)
        { if (run_b)
            { z.program_o.display_msg((string)z.lang_a[z.txt_run]);
              z.program_o.main(i_keys_o,i_shift_b,i_sw);
              run_b = false;
            }

          for (;;)
            { if (fetch_b)
                  fetch_b = false;
              else
                { if (0 != z.sw_err)
                    { fin();
                      z.sw_program = 0;
                    }
                  // -1 after a run means the program now waits for input, so SQL is closed with
                  // ROLLBACK and control returns to the event loop.
                  if (-1 == z.sw_program)
                    { z.sql_o.sql_close(z.ROLLBACK,1);
                      return;
                    }
                  z.real_test_s = z.test_s;
                  // Only -2 requests a new program: it is pushed, the screen is refreshed and the
                  // new program is fetched.
                  if (-2 != z.sw_program)
                      break;
                  z.sw_program = 0;
                  z.program_list_o.add_last();
                  Refresh();
                  z.sw_refresh = 1;
                }
              z.program_o.fetch();
              // Fetches may chain, so programs are pushed until a fetch stops asking for another
              // or fails.
              while (0 == z.sw_err && -2 == z.sw_program)
                { z.sw_program = 0;
                  z.program_list_o.add_last();
                  Refresh();
                  z.sw_refresh = 1;
                  z.program_o.fetch();
                }
              // On error the inner loop restarts without fetching; its first step calls fin to
              // report the error and resets sw_program to 0.
              if (0 != z.sw_err)
                  continue;
              resize(1);
              if (-1 == z.sw_program)
                { z.sql_o.sql_close(z.ROLLBACK,1);
                  return;
                }
              break;
            }

          // A menu that returns 1 switches to mode 'S' and keeps no programs on the list.
          if ('M' == z.program_c && 1 == z.sw_program)
            { z.program_c  = 'S';
              z.sw_program = 0;
            }
          // Programs are popped until the count is at most program_cnt. After the first pop the
          // target is read again from sw_program, because end() may lower it. For example, with
          // three programs and sw_program 1, two are popped unless end() changes the target.
          int program_cnt = z.sw_program;
          int sw          = 0;
          while (z.program_list_o.a.Count > program_cnt)
            { z.program_o.end();
              z.program_list_o.del_last();
              if (0 == sw)
                { sw = 1;
                  if (z.program_list_o.a.Count > z.sw_program)
                      program_cnt = z.sw_program;
                }
              timer(0);
              z.title_bar();
            }
          z.sw_program = program_cnt;
          // An empty list in file or menu mode, or after a detail launch (sw_exe 9), closes the
          // form and ends the loop.
          if (0 == z.program_list_o.a.Count)
            { z.use_job(0);
              if (z.equal(z.program_c,'F','M') || 9 == z.sw_exe)
                { z.sql_o.sql_close(z.ROLLBACK,0);
                  z.form_o.Close();
                  z.sw_program = program_cnt;
                  return;
                }
              z.title_bar();
            }
          resize(1);
          // A remaining program is resumed with sw_program 0, and a pending sw_return_sql of 1
          // moves to 2.
          if (0 < z.program_list_o.a.Count)
            { z.sw_program = 0;
              if (1 == z.sw_return_sql)
                  z.sw_return_sql = 2;
            }
          else
            { z.sw_program = 1;
              // When the list is empty in 'S' or 'J' mode, the next level is loaded instead of
              // closing: 'S' moves to 'J', and 'J' moves to 'M' with the job's last two characters
              // set to "00".
              if (z.equal(z.program_c,'S','J'))
                { if ('S' == z.program_c)
                      z.program_c = 'J';
                  else
                    { z.program_c = 'M';
                      z.job_s = z.job_s.Substring(0,8) + "00";
                    }
                  z.sw_program = 0;
                  z.program_list_o.add_last();
                  Refresh();
                  z.sw_refresh = 1;
                  // A failure sets sw_err to 5 and the loop reports it. On success fetch_b makes
                  // the next pass fetch the new program without running a key first.
                  if (0 != read_etc() || 0 != z.read_program())
                      z.sw_err = 5;
                  else
                    { z.title_bar();
                      fetch_b = true;
                    }
                  continue;
                }
            }
          // Waiting state: the screen is painted, and the loop runs the program once more with no
          // key and i_sw 0 before it checks sw_program again.
          z.sw_program = -1;
          z.sw_refresh = 1;
          i_keys_o     = Keys.None;
          i_sw         = 0;
          if (1 == z.sw_return_sql)
              z.sw_return_sql = 0;
          z.program_o.paint_list_o.on_paint(z);
          run_b = true;
        }
    }

  /// <summary>
  /// Returns 0 when the fixed records match this build, and 1 with err_s set otherwise.
  /// ZZZZ_VERSION1 must equal ic_version.version1 exactly.
  /// </summary>
  public int read_etc()
    { int      i = 0, d = 0;
      ic_data  data_o = new ic_data();

      if (0 != z.init_sw()) return 1;
      if (0 != z.init_fix()) return 1;
      if (0 != z.program_o.find_name(ref i,ref data_o,"ZZZZ_VERSION1",z.fix_a))
        { z.err_s = "@ZZZZ_VERSION1 NOT FOUND";
          return 1;
        }
      if (0 != z.to_int(ref d,data_o.data_s,'+'))
        { z.err_s = "@ZZZZ_VERSION1 NOT NUMERIC";
          return 1;
        }
      if (d != ic_version.version1)
        { z.err_s = "@ZZZZ_VERSION1(" + d + ") != " + ic_version.version1 + " UNMATCH";
          return 1;
        }
      // ZZZZ_VERSION2 is checked for every job except the two listed codes and menu jobs ending in
      // "00". It may be older but not newer than the build: with version2 4, a stored value of 3
      // passes and 5 fails.
      if ("ZZZZ010511" != z.job_s &&
          "ZZZZ010531" != z.job_s &&
          !z.job_s.EndsWith("00"))
        { if (0 != z.program_o.find_name(ref i,ref data_o,"ZZZZ_VERSION2",z.fix_a))
            { z.err_s = "@ZZZZ_VERSION2 NOT FOUND(ZZZZ010517,ZZZZ010537 SKIP)";
              return 1;
            }
          if (0 != z.to_int(ref d,data_o.data_s,'+'))
            { z.err_s = "@ZZZZ_VERSION2 NOT NUMERIC(RUN ZZZZ010531)";
              return 1;
            }
          if (d > ic_version.version2)
            { z.err_s = "@ZZZZ_VERSION2(" + d + ") > " + ic_version.version2 + " UNMATCH(RUN ZZZZ010511)";
              return 1;
            }
        }
      return 0;
    }

  // scroll
  public void scroll()
    { int sw = 0;
      int movement = 0;

      // Brings the caret into view. It works only while the current field kind is DATA or START,
      // and repaints once if either axis moved.
      if (null == z.program_o || !z.equal(z.program_o.now_kind_s,"DATA","START"))
          return;

      if (1 == z.program_o.sw_y_scroll)
        { movement = z.program_o.keyboard_o.caret_line() - z.program_o.scroll_y_line_top;
          if (0 > movement)
              movement = 0;
          if (z.program_o.scroll_y_offset > movement ||
              z.program_o.scroll_y_offset < (movement = z.program_o.keyboard_o.caret_line() - z.program_o.form_y_max + 1))
            { sw = 1;
              z.program_o.record_start_cnt
                  = ybar_o.Value
                  = z.program_o.scroll_y_offset = movement;
            }
        }

      // The view moves left to the caret's first column when that column is left of the offset. It
      // moves right when the field end passes the right edge, so the end becomes the last visible
      // column. START fields always reset to column 0.
      if (1 == z.program_o.sw_x_scroll)
        { movement = z.program_o.keyboard_o.caret_column() - 1;
          bool move_b = z.program_o.scroll_x_offset > movement;
          if (!move_b)
            { movement = z.program_o.keyboard_o.caret_column_end() - 1;
              move_b   = z.program_o.scroll_x_offset + z.program_o.form_x_max < movement;
              if (move_b)
                  movement -= z.program_o.form_x_max;
            }
          if (move_b)
            { if ("START" == z.program_o.now_kind_s)
                  movement = 0;
              sw = 1;
              xbar_o.Value = z.program_o.scroll_x_offset = movement;
            }
        }

      if (1 == sw) // scroll
          z.program_o.paint_list_o.on_paint(z);
    }

  // key_press
  private void key_press(Object i_o, KeyPressEventArgs i_e)
    {
      // Characters are ignored while sw_keyboard is 0.
      if (0 == z.sw_keyboard)
          return;
      if (control_b)
        {
          // With Control held, the character's hash is compared with fixed values to choose paste,
          // copy, print or the keyboard's ctrl_c. Any other value returns without touching the
          // caret.
          if (1441814 == i_e.KeyChar.GetHashCode())
              paste();
          else if (8323199 == i_e.KeyChar.GetHashCode())
              return;
          else if (65537 == i_e.KeyChar.GetHashCode())
              copy();
          else if (1048592 == i_e.KeyChar.GetHashCode())
              print();
          else if (196611 == i_e.KeyChar.GetHashCode())
              z.program_o.keyboard_o.ctrl_c();
          else
              return;
        }
      else
        { key_press(i_e.KeyChar);
          i_e.Handled = true;
          // While half of a surrogate pair is pending, scrolling and the caret update wait for the
          // second half; the try ignores any failure reading the flag.
          try {if (1 == z.program_o.keyboard_o.sw_surrogate) return;} catch (Exception) {}
          scroll();
        }
      caret_set();
    }

  /// <summary>
  /// Enter, Tab, Backspace and Escape arrive through PreviewKeyDown and key_down, so they are
  /// dropped here to avoid handling them twice.
  /// </summary>
  private void key_press(char i_c)
    {
      if (z.equal(i_c,'\r','\t','\b',(char)27))
          return;
      // A result of 0 from the keyboard object leads to key_press(), which runs main. Other
      // results leave the character with the field.
      int sw = z.program_o.keyboard_o.key_press(i_c);
      if (1 == z.program_o.keyboard_o.sw_surrogate)
          return;
      // With an open, positioned list box and the keyboard off, only the caret is refreshed, and
      // sw_on_keyboard is set for the list box.
      if (0 != z.listbox_o.sw && 0 != z.listbox_o.position() && 0 == z.sw_keyboard)
          { z.sw_on_keyboard = 1;
            z.program_o.keyboard_o.caret();
            return;
          }
      if (0 == sw)
          key_press();
    }

  /// <summary>
  /// Runs main with no key in a START field or the first SET item, and with Tab elsewhere, always
  /// in run mode (i_sw 1).
  /// </summary>
  public void key_press()
    { main((( "START" == z.program_o.now_kind_s ||
              ("SET" == z.program_o.now_kind_s && 0 == z.program_o.now_cnt)) ? Keys.None : Keys.Tab)
           ,false,1
          );
    }

  /// <summary>
  /// Beeps when input is disabled. Otherwise sw_keyboard becomes 2 while the key is handled; the
  /// timer handlers act only when it is 1.
  /// </summary>
  void key_down(Object i_o, PreviewKeyDownEventArgs i_e)
    {
      if (0 == z.sw_keyboard)
          z.beep();
      else
        { z.sw_keyboard        = 2;
          z.program_o.keyboard_o.caret(0);
          control_b            = i_e.Control;
          key_down(i_e.KeyCode,i_e.Shift,control_b,i_e.Alt);
          caret_set();
        }
    }

  void key_down_single(Keys i_keys_o,bool i_shift_b,bool i_control_b,bool i_alt_b)
    {
      // Serialises synthetic key presses from mouse clicks and timer threads: a second caller
      // waits on the lock until the first finishes.
      lock (key_down_single_o)
          key_down(i_keys_o,i_shift_b,i_control_b,i_alt_b);
    }

  /// <summary>
  /// The switch only filters and rewrites keys. sw 1 marks keys the list box may take first. Keys
  /// that are not listed are ignored, and function keys act and return at once.
  /// </summary>
  void key_down(Keys i_keys_o,bool i_shift_b,bool i_control_b,bool i_alt_b)
    { int sw = 0;
      switch (i_keys_o)
        {
      case Keys.None:
      case Keys.Back:
      case Keys.Up:
      case Keys.Left:
      case Keys.Right:
      case Keys.Home:
      case Keys.End:
          break;
      case Keys.Return:
          sw = 1;
          break;
      // Shift+Tab outside START becomes Left, that is, back one field. Tab counts as a list-box
      // key only outside START.
      case Keys.Tab:
          if (i_shift_b)
              if ("START" != z.program_o.now_kind_s)
                  i_keys_o = Keys.Left;
          if ("START" != z.program_o.now_kind_s)
              sw = 1;
          break;
      // Escape is refused with a beep unless the program allows it (sw_esc 1) or the current field
      // is DATA in an INPUT program.
      case Keys.Escape:
          if (1 != z.program_o.sw_esc)
              if ("DATA" != z.program_o.now_kind_s || "INPUT" != z.program_o.program_s)
                { z.beep();
                  return;
                }
          break;
      // Down is ignored in a DATA field whose mark2_c is '/'.
      case Keys.Down:
          if ("DATA" == z.program_o.now_kind_s && '/' == z.program_o.now_o.mark2_c)
              return;
          if ("START" != z.program_o.now_kind_s)
              sw = 1;
          break;
      // Shift+Insert pastes, and Shift+Delete is handled as Backspace.
      case Keys.Insert:
          if (i_shift_b)
            { paste();
              return;
            }
          break;
      case Keys.Delete:
          if (i_shift_b)
              i_keys_o = Keys.Back;
          break;
      case Keys.PageDown:
          sw = 1;
          break;
      case Keys.PageUp:
          sw = 1;
          break;
      case Keys.F1:
          help();
          return;
      case Keys.F2:
          menu();
          return;
      case Keys.F3:
          prog();
          return;
      // Alt+F4 returns without calling job.
      case Keys.F4:
          if (i_alt_b)
              return;
          job();
          return;
      // Vertical scrolling can set sw_err to 9, which fin then reports.
      case Keys.F5:
          if (i_shift_b)
              z.program_o.scroll_y_line_up(2);
          else
              z.program_o.scroll_y_page_up(2);
          if (9 == z.sw_err)
              fin();
          return;
      case Keys.F6:
          if (i_shift_b)
              z.program_o.scroll_y_line_down(2);
          else
              z.program_o.scroll_y_page_down(2);
          if (9 == z.sw_err)
              fin();
          return;
      case Keys.F7:
          if (i_shift_b)
              z.program_o.scroll_x_line_up();
          else
              z.program_o.scroll_x_page_up();
          return;
      case Keys.F8:
          if (i_shift_b)
              z.program_o.scroll_x_line_down();
          else
              z.program_o.scroll_x_page_down();
          return;
      default:
          return;
        }
      // An open list box may take navigation keys; a non-zero result means it used the key.
      if (1 == sw)
          if (0 != z.listbox_o.sw && 0 != z.listbox_o.key_down(i_keys_o))
              return;
      // A non-zero result means the keyboard object handled the key within the field. The list box
      // is repositioned, and only Up still goes on to main.
      if (0 != z.program_o.keyboard_o.key_down(i_keys_o,i_shift_b,i_control_b))
        { if (0 != z.listbox_o.sw)
              z.listbox_o.position();
          if (i_keys_o != Keys.Up)
              return;
        }
      main(i_keys_o,i_shift_b,1);
      scroll();
    }

  /// <summary>
  /// Writes the error to the trace, shows it once in a dialog, then clears the error state.
  /// sw_err_msg stops nested calls, for example from fin during OnPaint, from showing a second
  /// dialog; they only trace.
  /// </summary>
  private void err()
    {
      if ("" != z.db_error_s)
        { z.trace(1,"(DB_ERROR):" + z.db_error_s);
          z.trace(1,"(SQL_ERROR):" + z.sql_s);
        }
      z.trace(1,"(ERROR):" + z.err_s + " " + z.err2_s + " " + z.err3_s);
      if (1 == z.sw_err_msg)
          return;
      z.sw_err_msg = 1;
      // Messages are cut with set_form_length to 512 and 128 before display.
      if (512 < z.err_s.Length)
          z.err_s = z.set_form_length(z.err_s,512);
      if (128 < z.err2_s.Length)
          z.err2_s = z.set_form_length(z.err2_s,128);
      if (128 < z.err3_s.Length)
          z.err3_s = z.set_form_length(z.err3_s,128);
      timer(0);
      // The error log is written only in REAL mode and not for job ZZZZ000000.
      if ("REAL" == z.test_s && "ZZZZ000000" != z.job_s)
          z.error_log(z.err_s + " " + z.err2_s + " " + z.err3_s);
      // Cancel is the default button, but only OK ends the loop; any other result shows the same
      // dialog again.
      while (DialogResult.OK !=
                  MessageBox.Show(z.err_s + System.Environment.NewLine +
                                  z.err2_s + System.Environment.NewLine +
                                  z.err3_s,
                                  Text,
                                  MessageBoxButtons.OKCancel,
                                  MessageBoxIcon.Error,
                                  MessageBoxDefaultButton.Button2))
        {
        }
      // sw_err is back to 0 after this, and sw_mouse is set to 2.
      z.err3_s = z.err2_s = z.err_s = "";
      z.sw_err_msg = 0;
      z.sw_mouse   = 2;
      z.sw_err     = 0;
    }

  /// <summary>
  /// help, menu, prog and job start another job through process_i. They work only outside file
  /// mode, and help and prog pass the current job as ZZZZ_ARG_JOB.
  /// </summary>
  private void help()
    {
      if ('F' != z.program_c)
          z.process_i("ZZZZ010101","ZZZZ_ARG_BEGIN_ENTER=BEGIN_ENTER ZZZZ_ARG_JOB=" + z.job_s + " ","REAL");
    }

  private void menu()
    {
      // The menu job is the first eight characters of job_s.
      if ('F' != z.program_c)
          z.process_i(z.job_s.Substring(0,8),"","REAL");
    }

  private void prog()
    {
      if ('F' != z.program_c)
          z.process_i("ZZZZ010201","ZZZZ_ARG_BEGIN_ENTER=BEGIN_ENTER ZZZZ_ARG_JOB=" + z.job_s + " ","REAL");
    }

  private void job()
    {
      if ('F' != z.program_c)
          z.process_i("ZZZZ010111","","REAL");
    }

  /// <summary>
  /// Rebuilds the screen as plain text, starting with text_s. Rows are added as newlines and gaps
  /// as spaces, so paint items must be in row, then column, order. Example on one row: "AB" at
  /// column 5 then "C" at column 10, with form_length 2, gives 4 spaces, "AB", 3 spaces, "C".
  /// </summary>
  private void copy()
    { string s;
      int    i,d, o;

      s = z.text_s + System.Environment.NewLine;
      for (i = 1,o = 1, d = 0; d < z.program_o.paint_list_o.paint_a.Count; ++d)
        { var paint_o = (ic_paint)z.program_o.paint_list_o.paint_a[d];
          if (paint_o.y > i)
            { for (;paint_o.y > i; ++i)
                  s += System.Environment.NewLine;
              o = 1;
            }
          // o is the next free 1-based column; form_length gives the item's width in columns.
          if (paint_o.x > o)
              s += "".PadRight(paint_o.x-o);
          o     = paint_o.x;
          s    += paint_o.data_s;
          o    += z.form_length(paint_o.data_s);
        }
      // The true argument keeps the text on the clipboard after the process exits.
      Clipboard.SetDataObject(s + System.Environment.NewLine,true);
    }

  /// <summary>
  /// Only Unicode text is pasted.
  /// </summary>
  private void paste()
    { IDataObject o_o;

      o_o = Clipboard.GetDataObject();
      if (!o_o.GetDataPresent(DataFormats.UnicodeText))
          return;
      // Text goes to the keyboard's auto input. sw_keyboard is tested again afterwards, and if it
      // is then 0, main is run.
      if (0 != z.sw_keyboard)
          z.program_o.keyboard_o.auto(0,(string)o_o.GetData(DataFormats.UnicodeText));
      if (0 == z.sw_keyboard)
          key_press();
    }

  void print(object i_o, PrintPageEventArgs i_e)
    { float   magn_x_f,magn_y_f,magn_f;
      Font    print_font_o;

      magn_x_f = (float)i_e.MarginBounds.Width/z.program_o.form_x_max;
      magn_y_f = (float)i_e.MarginBounds.Height/(2*z.program_o.form_y_max);
      magn_f = ((magn_x_f < magn_y_f) ? magn_x_f : magn_y_f);
      print_font_o = new Font(z.font_org_s,magn_f);
      try
        { i_e.Graphics.FillRectangle(z.brush_ox[z.BACKCOLOR],
                                   i_e.MarginBounds.Left,
                                   i_e.MarginBounds.Top,
                                   magn_f*z.program_o.form_x_max,
                                   magn_f*2*z.program_o.form_y_max);
        }
      catch (Exception) {}
      // The screen starts one line below the top margin, leaving room for text_s drawn at the top;
      // the int casts round cell sizes down.
      z.program_o.paint_list_o.on_paint(z,
                                        i_e.Graphics,
                                        1,
                                        (int)magn_f,
                                        (int)magn_f * 2,
                                        print_font_o,
                                        i_e.MarginBounds.Left,
                                        i_e.MarginBounds.Top + (int)magn_f * 2, // one line empty
                                        i_e.MarginBounds.Left + magn_f*z.program_o.form_x_max);
      z.draw_string(i_e.Graphics,(int)magn_f,z.text_s,print_font_o,Brushes.Black,i_e.MarginBounds.Left,i_e.MarginBounds.Top);
    }

  void mouse_wheel(object i_o, MouseEventArgs i_e)
    {
      if (0 < i_e.Delta)
          z.program_o.scroll_y_line_up(2);
      else
          z.program_o.scroll_y_line_down(2);
      caret_set();
    }

  /// <summary>
  /// Pixel y to a 1-based line, at least 1. With y_font 18, y 40 gives 3.
  /// </summary>
  int y_mouse(int i_y)
    { int line_i;
      line_i = i_y/z.y_font + 1;
      if (1 > line_i)
          line_i = 1;
      return line_i;
    }

  int x_mouse(int i_x)
    { int column_i;
      // Rounds to the nearest column boundary, at least 1. With x_font 8, x 13 gives (13+4)/8 = 2.
      column_i = (i_x + z.x_font/2)/z.x_font;
      if (1 > column_i)
          column_i = 1;
      return column_i;
    }

  /// <summary>
  /// The first click after focus returns only completes the focus change and shows the caret. Later
  /// left clicks arm sw_mouse 1. The test relies on FOCUS_ON_TO_ON comparing above the earlier
  /// focus states.
  /// </summary>
  private void mouse_down(object i_o, MouseEventArgs i_e)
    {
      x_mouse_down = x_mouse(i_e.X);
      y_mouse_down = y_mouse(i_e.Y);
      if (z.FOCUS_ON_TO_ON > z.sw_focus)
        { z.sw_focus = z.FOCUS_ON_TO_ON;
          if (0 != z.sw_keyboard)
              z.program_o.keyboard_o.caret();
        }
      else
        { if (MouseButtons.Left != i_e.Button)
              return;
          z.sw_mouse = 1;
        }
    }

  /// <summary>
  /// sw_mouse holds the mouse state: 1 pressed, 2 dragged to another column, 3 selecting text
  /// inside one paint item.
  /// </summary>
  private void mouse_move(object i_o, MouseEventArgs i_e)
    { if (MouseButtons.Left != i_e.Button)
          return;
      if (z.equal(z.sw_mouse,0,1))
          if (x_mouse_down != x_mouse(i_e.X))
              z.sw_mouse = 2;
      // Selection starts only when dragging to the right. The previous highlight is repainted away
      // before a new item is searched for.
      if (2 == z.sw_mouse && x_mouse_down < x_mouse(i_e.X))
        { if (null != z.mouse_paint_o)
            { z.mouse_paint_o.on_paint(z);
              z.mouse_paint_o = null;
            }
          y_offset = z.program_o.offset_y(y_mouse_down,x_mouse_down);
          x_offset = z.program_o.offset_x(y_mouse_down);
          // Finds the paint item under the press point. The scan stops once items lie on later
          // rows, so it depends on row order.
          for (int i = 0; i < z.program_o.paint_list_o.paint_a.Count; ++i)
            { z.mouse_paint_o = (ic_paint)z.program_o.paint_list_o.paint_a[i];
              if (z.mouse_paint_o.y - y_offset > y_mouse_down)
                  break;
              if (z.mouse_paint_o.y - y_offset == y_mouse_down &&
                  z.mouse_paint_o.x - x_offset <= x_mouse_down &&
                  z.mouse_paint_o.x + z.mouse_paint_o.length - x_offset > x_mouse_down)
                { z.sw_mouse = 3;
                  // The press column is moved to the start of the character it falls on, and
                  // x_mouse_start becomes that character's index in data_s.
                  int i_x = x_mouse_down - z.mouse_paint_o.x + x_offset;
                  x_mouse_down -= z.form_position_code(z.mouse_paint_o.data_s,i_x);
                  i_x = x_mouse_down - z.mouse_paint_o.x + x_offset;
                  x_mouse_stop = x_mouse_start = z.form_position(z.mouse_paint_o.data_s,i_x);
                  break;
                }
            }
        }
      if (3 == z.sw_mouse)
          mouse_copy(x_mouse(i_e.X));
    }

  /// <summary>
  /// Extends the selection to column i_x, clamped to the item's right edge. x_mouse_stop only
  /// grows. The selection is drawn highlighted and copied to the clipboard.
  /// </summary>
  private void mouse_copy(int i_x)
    { int           x_0,x_1,x_2, y_1,y_2;
      int           charactor_i;
      string        paint_s;

      if (null == z.mouse_paint_o)
          return;
      y_offset = z.program_o.offset_y(y_mouse_down,x_mouse_down);
      x_offset = z.program_o.offset_x(y_mouse_down);
      charactor_i = z.mouse_paint_o.x + z.mouse_paint_o.length - x_offset;
      if (charactor_i < i_x)
          i_x = charactor_i;
      charactor_i = i_x - z.mouse_paint_o.x + x_offset;
      // The end column is moved by form_position_code relative to the character it falls in.
      i_x += z.form_position_code(z.mouse_paint_o.data_s,charactor_i);
      if (x_mouse_stop < i_x)
          x_mouse_stop = i_x;
      // Example: press column 5, stop column 9, x_font 8 give a highlight starting at 32 pixels
      // and 32 pixels wide.
      x_1 = x_0 = (x_mouse_down - 1)*z.x_font;
      x_2 = (x_mouse_stop - x_mouse_down)*z.x_font;
      x_0 += z.x_font/2 - 1;
      y_1 = (y_mouse_down - 1)*z.y_font;
      y_2 = z.y_font - 1;
      charactor_i = z.form_position(z.mouse_paint_o.data_s,x_mouse_stop - z.mouse_paint_o.x + x_offset);
      // Nothing is drawn or copied until at least one whole character is covered.
      if (charactor_i <= x_mouse_start)
          return; // no copy
      paint_s = z.mouse_paint_o.data_s.Substring(x_mouse_start,charactor_i - x_mouse_start);
      try
        { z.graphics_o.FillRectangle(z.brush('D'),x_0 - 1,y_1 - 1,x_2,y_2);
          z.text_renderer(z.graphics_o,paint_s,z.mouse_paint_o.font_o,Color.Black,x_1,y_1,x_2 + 2,y_2);
        }
      catch (Exception) {return;}
      try {Clipboard.SetDataObject(paint_s,true);} catch (Exception) {}
    }

  /// <summary>
  /// Only a left click in state 1 counts as a click: state 3 completes a selection, and state 2 or
  /// a disabled keyboard only resets the state.
  /// </summary>
  private void mouse_up(object i_o, MouseEventArgs i_e)
    {
      if (MouseButtons.Left != i_e.Button)
          goto L3;
      if (3 == z.sw_mouse)
        { z.sw_mouse = 0;
          mouse_copy(x_mouse(i_e.X));
          return;
        }
      if (2 == z.sw_mouse || 0 == z.sw_keyboard)
        { z.sw_mouse = 0;
          return;
        }
      y_offset = z.program_o.offset_y(y_mouse_down,x_mouse_down);
      x_offset = z.program_o.offset_x(y_mouse_down);
      if (1 != z.sw_mouse)
          return;
      z.sw_mouse = 0;
      if (1 == y_mouse_down)
          key_down_single(Keys.Escape,false,false,false);
      else if (y_mouse_down == z.program_o.keyboard_o.caret_line() - y_offset &&
          (x_mouse_down == z.program_o.keyboard_o.caret_column_form() - x_offset ||
           x_mouse_down == z.program_o.keyboard_o.caret_column_form() - x_offset + 1 &&
           2 == z.program_o.keyboard_o.caret_length()
          )
         )
          paste();
      else
        {
          // In START and SET fields, the top and bottom click lines page the list. Page down is
          // refused on the last page of a controlled OUTPUT or INPUT list.
          if (z.equal(z.program_o.now_kind_s,"START","SET"))
            { if (z.program_o.click_data_top == y_mouse_down)
                { z.program_o.scroll_y_page_up(1);
                  goto L3;
                }
              else if (z.program_o.click_data_bottom == y_mouse_down)
                { if (("OUTPUT" == z.program_o.program_s && 0 != z.program_o.control_ix[z.program_o.C_0] ||
                       "INPUT"  == z.program_o.program_s && 0 != z.program_o.control_ix[z.program_o.C_2]) &&
                      z.program_o.line_now + z.program_o.page_now * z.program_o.form_max + 1 > z.program_o.record_max
                     )
                      goto L3;
                  z.program_o.scroll_y_page_down(1);
                  goto L3;
                }
              else
                { line_cnt = y_mouse_down - z.program_o.line_start - ((ic_data)z.program_o.data_a[0]).line + 1;
                  // Lines are counted from the first record's first line (below FORM1 lines). With
                  // multi-line records the clicked line is turned into a record line by
                  // line_offset, and the column into a repeat column; cnt counts records down each
                  // column first.
                  if (1 < z.program_o.line_offset)
                      line_cnt = (line_cnt + z.program_o.line_offset - 1)/(1 > z.program_o.line_offset ? 1 : z.program_o.line_offset);
                  column_cnt = x_mouse_down/(1 > z.program_o.column_offset ? 1 : z.program_o.column_offset) + 1;
                  if (column_cnt > z.program_o.column_occurs)
                      column_cnt = z.program_o.column_occurs;
                  cnt = line_cnt + (column_cnt - 1) * z.program_o.line_occurs;
                  // Clicks past the last record or outside the line range fall to ordinary field
                  // handling at L2.
                  if (("OUTPUT" == z.program_o.program_s && 0 != z.program_o.control_ix[z.program_o.C_0] ||
                       "INPUT"  == z.program_o.program_s && 0 != z.program_o.control_ix[z.program_o.C_2]) &&
                       cnt + (z.program_o.page_now - 1) * z.program_o.form_max > z.program_o.record_max
                     )
                      goto L2;

                  if (1 > line_cnt || z.program_o.line_occurs < line_cnt)
                      goto L2;

                  z.program_o.click_line_cnt   = line_cnt;
                  z.program_o.click_column_cnt = column_cnt;

                  // In SET at the input start, Left and then a None key with sw_click move the
                  // program to the clicked record. Other SET states ignore the click.
                  if ("SET" == z.program_o.now_kind_s)
                    { if (z.program_o.set_input_start == z.program_o.now_cnt &&
                          ("OUTPUT" != z.program_o.program_s ||
                           0 != z.program_o.control_ix[z.program_o.C_0])
                         )
                        { key_down_single(Keys.Left,false,false,false);
                          z.program_o.sw_click = 1;
                          key_down_single(Keys.None,false,false,false);
                        }
                      else
                          goto L3;
                    }
                  else if (z.program_o.line_cnt   == z.program_o.click_line_cnt &&
                           z.program_o.column_cnt == z.program_o.click_column_cnt)
                    { if ("INPUT" == z.program_o.program_s && 0 != z.program_o.control_ix[z.program_o.C_0])
                        { key_press('0');
                          // Clicking the current record again in a controlled INPUT list sends
                          // '0'.
                          goto L3;
                        }
                    }
                  else
                    { z.program_o.sw_click = 1;
                      key_down_single(Keys.None,false,false,false);
                    }
                  // In OUTPUT lists the record is selected and then '0' is sent.
                  if ("OUTPUT" == z.program_o.program_s)
                    { key_press('0');
                      goto L3;
                    }
                }
            }
// Field clicks: a START click above the data moves left, a SET click in its area searches set_a,
// and DATA searches data_a with the line adjusted for the current record and scroll.
L2:
          if ("START" == z.program_o.now_kind_s &&
                  1 < y_mouse_down &&
                  z.program_o.click_data_top > y_mouse_down
              )
              key_down_single(Keys.Left,false,false,false);
          else if ("SET" == z.program_o.now_kind_s &&
                   z.program_o.click_set_top <= y_mouse_down && 
                   z.program_o.click_set_bottom >= y_mouse_down
                  )
              mouse_move(z.program_o.set_a,i_e.X,0,0);
          else if ("DATA" == z.program_o.now_kind_s)
              mouse_move(z.program_o.data_a,
                         i_e.X,
                         x_offset,
                         y_offset + (("NOT" == z.program_o.program_s) ? 0 : 1) - (z.program_o.line_cnt - 1) * z.program_o.line_offset - 1 - z.program_o.scroll_y_line_top
                        );
        }
L3:
      caret_set();
      if (9 == z.sw_err)
          fin();
    }

  /// <summary>
  /// Searches for the field under the click in three passes: back along the left_cnt chain from the
  /// current field, then forward from it, then from field 1 up to it. Index 0 is never tried in the
  /// first and last passes, and the first hit ends the search.
  /// </summary>
  private void mouse_move(System.Collections.ArrayList i_a,int i_x,int i_x_offset,int i_y_offset)
    { int i;

      i = z.program_o.now_cnt;
      while (-1 != i)
        { if (0 < i && i_a.Count > i)
              if (0 == mouse_move2(i,1,(ic_data)i_a[i],i_x,i_x_offset,i_y_offset))
                  return;
          i = ((ic_data)i_a[i]).left_cnt;
        }
      for (i = z.program_o.now_cnt; i < i_a.Count; ++i)
          if (0 == mouse_move2(i,1,(ic_data)i_a[i],i_x,i_x_offset,i_y_offset))
              return;
      for (i = 1; i < z.program_o.now_cnt; ++i)
          if (0 == mouse_move2(i,0,(ic_data)i_a[i],i_x,i_x_offset,i_y_offset))
              return;
    }

  /// <summary>
  /// Returns 0 when a hit was handled and 1 otherwise; 'N' fields never match. A hit on the current
  /// field, or any hit in the last pass (i_sw 0), is taken without moving.
  /// </summary>
  private int mouse_move2(int i_i,int i_sw,ic_data i_data_o,int i_x,int i_x_offset,int i_y_offset)
    {
      if ('N' == i_data_o.mark2_c)
          return 1;
      // 'O' fields run the CLICK section in NOT programs or SET, and run main when that sets
      // sw_click or an error.
      if (0 == mouse_point(i_x,i_data_o,i_x_offset,i_y_offset))
        { if ('O' == i_data_o.mark2_c)
            { if ("NOT" == z.program_o.program_s ||
                  "SET" == z.program_o.now_kind_s)
                { z.program_o.section_o.section("CLICK",i_data_o);
                  if (1 == z.sw_click || 0 != z.sw_err)
                    { z.sw_click = 0;
                      key_press();
                    }
                }
              return 0;
            }
          else if (i_i == z.program_o.now_cnt &&
                   "SET" == z.program_o.now_kind_s)
            { key_down_single(Keys.Return,false,false,false);
              return 0;
            }
          else if (i_i == z.program_o.now_cnt || 0 == i_sw)
              return 0;
          // Earlier fields become now_cnt directly and later ones become skip_cnt, then a None key
          // lets main move there.
          if (i_i < z.program_o.now_cnt)
              z.program_o.now_cnt = i_i;
          else
              z.program_o.skip_cnt = i_i;
          key_down_single(Keys.None,false,false,false);
          return 0;
        }
      return 1;
    }

  /// <summary>
  /// Returns 0 when the click is on the field's line and x lies in its pixel span. With column 10,
  /// offset 0, length0 5 and x_font 8, x from 71 to 118 hits.
  /// </summary>
  private int mouse_point(int i_x,ic_data i_data_o,int i_x_offset,int i_y_offset)
    {
      if (y_mouse_down == i_data_o.line - i_y_offset && // current line
          i_x >= (i_data_o.column - i_x_offset - 1) * z.x_font - 1 && // before point
          i_x <  (i_data_o.column - i_x_offset + i_data_o.length0) * z.x_font - 1) // in point
          return 0;
      return 1;
    }

  /// <summary>
  /// Resizes the window and scroll bars for the current program. It acts only when the size or bar
  /// state differs from the values cached in z, or when i_sw is 1, which forces it.
  /// </summary>
  public void resize(int i_sw)
    { int c_x_i;
      int c_y_i;
      Size screen_o;

      if (null == z.program_o)
          return;
      // Width is form_x_max+1 columns plus a y_font-wide strip for the vertical bar. Height is
      // form_y_max-1 lines plus one line per sw_x_scroll. Example: x_font 8, 80 columns, bar on,
      // y_font 18 give 648 + 18 = 666 pixels.
      c_x_i = z.x_font*(z.program_o.form_x_max+1) + (z.program_o.sw_y_scroll == 0 ? 0 : 1)*z.y_font;
      c_y_i = z.y_font*(z.program_o.form_y_max-1) + z.program_o.sw_x_scroll*z.y_font;
      point = z.form_o.DesktopLocation;
      screen_o = SystemInformation.PrimaryMonitorSize;
      if (1 == i_sw || z.program_o.sw_x_scroll != z.scroll_x_now || z.program_o.sw_y_scroll != z.scroll_y_now ||
          c_x_i != z.x_now || c_y_i != z.y_now)
        { if (c_y_i != z.y_now || c_x_i != z.x_now)
              z.form_o.ClientSize = new Size(c_x_i,c_y_i);
          // A window that would cross the screen edge, less five lines of margin, is moved to one
          // cell from the left or top.
          if (1 == i_sw || z.program_o.sw_x_scroll != z.scroll_x_now || c_x_i != z.x_now)
            { if (screen_o.Width - point.X - z.y_font*5 < c_x_i)
                  point.X = z.x_font; // left
              if (0 == z.program_o.sw_x_scroll)
                  Controls.Remove(xbar_o);
              else
                { xbar_o.Value          = 0;
                  // Each reconfigured bar restarts at 0, and scroll_cnt is reset with it.
                  z.program_o.scroll_cnt = 0;
                  xbar_o.SmallChange    = 1;
                  xbar_o.LargeChange    = z.program_o.form_x_max;
                  xbar_o.Maximum        = z.program_o.form_right_max;
                  xbar_o.Size           = new Size(z.x_font * z.program_o.form_x_max,z.y_font);
                  xbar_o.Dock           = DockStyle.Bottom;
                  Controls.Add(xbar_o);
                }
              z.scroll_x_now     = z.program_o.sw_x_scroll;
            }
          if (1 == i_sw || z.program_o.sw_y_scroll != z.scroll_y_now || c_y_i != z.y_now)
            { if (screen_o.Height - point.Y - z.y_font*5 < c_y_i)
                  point.Y = z.y_font;
              if (0 == z.program_o.sw_y_scroll)
                  Controls.Remove(ybar_o);
              else
                { ybar_o.Value          = 0;
                  ybar_o.SmallChange    = 1;
                  ybar_o.Maximum        = z.program_o.y_maximum;
                  ybar_o.LargeChange    = z.program_o.y_largechange;
                  z.program_o.scroll_cnt = 0;
                  ybar_o.Size           = new Size(z.y_font,z.y_font*z.program_o.form_y_max);
                  ybar_o.Dock           = DockStyle.Right;
                  Controls.Add(ybar_o);
                }
              z.scroll_y_now     = z.program_o.sw_y_scroll;
            }
          // The cached values let later calls skip unchanged layouts.
          z.y_now           = c_y_i;
          z.x_now           = c_x_i;
          z.form_o.SetDesktopLocation(point.X,point.Y);
          z.sw_refresh         = 1;
        }
    }

  /// <summary>
  /// The scroll bar value is 0-based and scroll_y takes a 1-based line, hence the +1.
  /// </summary>
  private void ybar(object i_o, ScrollEventArgs i_e)
    { z.program_o.scroll_y(ybar_o.Value + 1,2);
      if (9 == z.sw_err)
          fin();
    }

  private void xbar(object i_o, ScrollEventArgs i_e)
      {z.program_o.scroll_x(xbar_o.Value);}

  protected override void OnResize(EventArgs i_e)
    {if (0 != sw_load) resize(1);}

  /// <summary>
  /// The first paint after focus returns completes the focus change. Paint errors are ignored, and
  /// fin then shows any pending error, so failed starts are reported here.
  /// </summary>
  protected override void OnPaint(PaintEventArgs i_e)
    {if (z.FOCUS_OFF_TO_ON == z.sw_focus) z.sw_focus = z.FOCUS_ON_TO_ON;
     z.sw_refresh = 0;
     try {z.program_o.paint_list_o.on_paint(z);} catch (Exception) {}
     fin();
     caret_set();
    }

  /// <summary>
  /// Does nothing while an error dialog is showing.
  /// </summary>
  public void fin()
    { if (1 == z.sw_err_msg)
          return;
      if (0 != z.sw_err)
          err();
      // err ends with sw_err 0, so after a report the window is closed here by sw_program -9, the
      // value set on failed starts.
      if (9 == z.sw_err && 'J' != z.program_c || -9 == z.sw_program)
          z.form_o.Close();
    }

 // program set
  public int program(string i_s)
    { string  name_s;
      int     i;

      z.program_name_a.Add(i_s);
      name_s = (z.program_name_a.Count - 1).ToString();
      if (0 != read_o.open(i_s,""))
        { z.sw_err = 9;
          return 1;
        }
      // A marker first line in a file flagged by sw_setup -1 raises it to 1 and sets person_s to "
      // (SETUP)".
      for (i = 0; 0 == read_o.read(); ++i)
        { if (0 == i && "* SET_I.TXT TALVONOR" == read_o.data_s && -1 == z.sw_setup)
            { z.sw_setup = 1;
              z.person_s = " (SETUP)";
            }
          z.program_a.Add(name_s);
          z.program_a.Add(i.ToString());
          z.program_a.Add(read_o.data_s);
        }
      read_o.close();
      return 0;
    }

  /// <summary>
  /// Focus moving to the list box is ignored; otherwise focus is marked off and the caret is
  /// updated.
  /// </summary>
  protected override void OnLostFocus(EventArgs i_e)
    { try
        { if (1 == z.sw_on_listbox)
              return;
          z.sw_focus = z.FOCUS_OFF;
          if (0 != z.sw_keyboard)
              z.program_o.keyboard_o.caret();
        }
      catch (Exception) {}
    }

  /// <summary>
  /// Focus goes START or OFF, then OFF_TO_ON here, then ON_TO_ON at the next paint or click.
  /// </summary>
  protected override void OnGotFocus(EventArgs i_e)
    { if (z.equal(z.sw_focus,z.FOCUS_START,z.FOCUS_OFF))
          z.sw_focus = z.FOCUS_OFF_TO_ON;
      caret_set();
    }

  private void context_menu()
    { ContextMenu context_menu_o = new ContextMenu();
      MenuItem    help_o,menu_o,prog_o,job_o;
      MenuItem    page_up_o,page_down_o,line_up_o,line_down_o;
      MenuItem    right_up_o,right_down_o,left_up_o,left_down_o;
      MenuItem    copy_o,paste_o,print_o;
      MenuItem    ime_on_o,ime_off_o;

    // Menu(Client)
      if ('F' == z.program_c)
        {}
      else
        { help_o     = new MenuItem();
          menu_o     = new MenuItem();
          prog_o     = new MenuItem();
          job_o      = new MenuItem();
          // Labels match the keys handled in key_down; the Ctrl items are parsed by key_press.
          help_o.Text     = "       (F1)=Help";
          menu_o.Text     = "       (F2)=Menu";
          prog_o.Text     = "       (F3)=Program Source";
          job_o.Text      = "       (F4)=Menu List";
          help_o.Click   += new EventHandler(help);
          menu_o.Click   += new EventHandler(menu);
          prog_o.Click   += new EventHandler(prog);
          job_o.Click    += new EventHandler(job);
          context_menu_o.MenuItems.Add(help_o);
          context_menu_o.MenuItems.Add(menu_o);
          context_menu_o.MenuItems.Add(prog_o);
          context_menu_o.MenuItems.Add(job_o);
        }
    // Menu(Common)
      page_up_o    = new MenuItem();
      line_up_o    = new MenuItem();
      page_down_o  = new MenuItem();
      line_down_o  = new MenuItem();
      right_up_o   = new MenuItem();
      left_up_o    = new MenuItem();
      right_down_o = new MenuItem();
      left_down_o  = new MenuItem();
      copy_o       = new MenuItem();
      paste_o      = new MenuItem();
      print_o      = new MenuItem();
      ime_on_o     = new MenuItem();
      ime_off_o    = new MenuItem();
      page_up_o.Text    = "       (F5)=Scroll Up Page";
      line_up_o.Text    = "(Shift+F5)=Scroll Up";
      page_down_o.Text  = "       (F6)=Scroll Down Page";
      line_down_o.Text  = "(Shift+F6)=Scroll Down";
      right_up_o.Text   = "       (F7)=Scroll Rigth Page";
      left_up_o.Text    = "(Shift+F7)=Scroll Rigth";
      right_down_o.Text = "       (F8)=Scroll Left Page";
      left_down_o.Text  = "(Shift+F8)=Scroll Left";
      print_o.Text      = "  (Ctrl+P)=Print";
      copy_o.Text       = "  (Ctrl+A)=All Copy";
      paste_o.Text      = "  (Ctrl+V)=Paste";
      ime_on_o.Text     = "IME On";
      ime_off_o.Text    = "IME Off";
      page_up_o.Click   += new EventHandler(scroll_y_page_up);
      line_up_o.Click   += new EventHandler(scroll_y_line_up);
      page_down_o.Click += new EventHandler(scroll_y_page_down);
      line_down_o.Click += new EventHandler(scroll_y_line_down);
      right_up_o.Click  += new EventHandler(scroll_x_page_up);
      left_up_o.Click   += new EventHandler(scroll_x_line_up);
      right_down_o.Click+= new EventHandler(scroll_x_page_down);
      left_down_o.Click += new EventHandler(scroll_x_line_down);
      print_o.Click     += new EventHandler(print);
      copy_o.Click      += new EventHandler(copy);
      paste_o.Click     += new EventHandler(paste);
      ime_on_o.Click    += new EventHandler(ime_on);
      ime_off_o.Click   += new EventHandler(ime_off);
      context_menu_o.MenuItems.Add(page_up_o);
      context_menu_o.MenuItems.Add(line_up_o);
      context_menu_o.MenuItems.Add(page_down_o);
      context_menu_o.MenuItems.Add(line_down_o);
      context_menu_o.MenuItems.Add(right_up_o);
      context_menu_o.MenuItems.Add(left_up_o);
      context_menu_o.MenuItems.Add(right_down_o);
      context_menu_o.MenuItems.Add(left_down_o);
      context_menu_o.MenuItems.Add(print_o);
      context_menu_o.MenuItems.Add(copy_o);
      context_menu_o.MenuItems.Add(paste_o);
      context_menu_o.MenuItems.Add(paste_o);
      context_menu_o.MenuItems.Add(ime_on_o);
      context_menu_o.MenuItems.Add(ime_off_o);
      // The menu is attached to this control and replaces any earlier one.
      ContextMenu = context_menu_o;
    }

  private void help(Object o, EventArgs e_o) {help();}

  private void menu(Object o, EventArgs e_o) {menu();}

  private void prog(Object o, EventArgs e_o) {prog();}

  private void job(Object o, EventArgs e_o) {job();}

  /// <summary>
  /// Vertical scrolling from the menu reports errors and resets the caret, like the F5 and F6 keys.
  /// </summary>
  private void scroll_y_page_up(Object o, EventArgs e_o)
    { z.program_o.scroll_y_page_up(2);
      if (9 == z.sw_err)
          fin();
      caret_set();
    }

  private void scroll_y_page_down(Object o, EventArgs e_o)
    { z.program_o.scroll_y_page_down(2);
      if (9 == z.sw_err)
          fin();
      caret_set();
    }

  private void scroll_y_line_up(Object o, EventArgs e_o)
    { z.program_o.scroll_y_line_up(2);
      if (9 == z.sw_err)
          fin();
      caret_set();
    }

  private void scroll_y_line_down(Object o, EventArgs e_o)
    { z.program_o.scroll_y_line_down(2);
      if (9 == z.sw_err)
          fin();
      caret_set();
    }

  private void scroll_x_page_up(Object o, EventArgs e_o)
      {z.program_o.scroll_x_page_up();}

  private void scroll_x_page_down(Object o, EventArgs e_o)
      {z.program_o.scroll_x_page_down();}

  private void scroll_x_line_up(Object o, EventArgs e_o)
      {z.program_o.scroll_x_line_up();}

  private void scroll_x_line_down(Object o, EventArgs e_o)
      {z.program_o.scroll_x_line_down();}

  private void copy(Object o, EventArgs e_o){copy();}

  private void paste(Object o, EventArgs e_o)
      {paste(); caret_set();}

  private void print(Object s, EventArgs e_o){print();}

  /// <summary>
  /// The IME items change the control reached through z.sc_o.
  /// </summary>
  private void ime_on(Object o, EventArgs e_o)
      {z.sc_o.ImeMode = ImeMode.On;}

  private void ime_off(Object o, EventArgs e_o)
      {z.sc_o.ImeMode = ImeMode.Off;}

  private void print()
    { PrintDocument     document_o;
      PrintDialog       dialog_o;
      DialogResult      dialog_res;

      try
        { document_o = new PrintDocument();
          dialog_o   = new PrintDialog();
          dialog_o.Document = document_o;
          dialog_res = dialog_o.ShowDialog();
          // Only a confirmed dialog prints. Any exception, including from printing, is shown in a
          // "Print" message box.
          if (dialog_res == DialogResult.OK)
            { document_o.PrintPage += new PrintPageEventHandler(print);
              document_o.Print();
            }
        }
      catch (Exception e_o)
        { MessageBox.Show(e_o.Message,"Print",MessageBoxButtons.OK);
        }
    }

  // timer
  public void timer(int i_i)
    { z.timer = i_i;
      // z.timer is the interval in milliseconds. 0 stops the timer and clears sw_beep only when it
      // is 1. Any other value starts a repeating timer.
      if (0 == z.timer)
        { if (1 == z.sw_beep)
              z.sw_beep = 0;
          timer_o.Stop();
          timer_o.Close();
        }
      else
        { timer_o.Interval = z.timer;
          timer_o.AutoReset = true;
          timer_o.Start();
        }
    }

  public void timer_udp()
    { timer_udp_o.Interval = 1;
      // A one-shot 1 ms timer; on_timer_udp restarts it until input is ready.
      timer_udp_o.AutoReset = false;
      timer_udp_o.Start();
    }

  /// <summary>
  /// Elapsed runs on a thread-pool thread, since no SynchronizingObject is set, so the Return goes
  /// through key_down_single's lock. It acts only when sw_keyboard is 1: it stops the timer, beeps
  /// if asked and simulates Return.
  /// </summary>
  private void on_timer(System.Object i_o, ElapsedEventArgs i_e)
    { if (1 != z.sw_keyboard)
          return;
      timer_o.Stop();
      timer_o.Close();
      if (0 != z.sw_beep)
          z.beep();
      key_down_single(Keys.Return,false,false,false);
      Refresh();
    }

  // One arrival gives one Elapsed at a time: it waits for the screen by starting the timer again.
  private void on_timer_udp(System.Object i_o, ElapsedEventArgs i_e)
    { if (1 != z.sw_keyboard)
        { timer_udp_o.Start();
          return;
        }
      timer_udp_o.Stop();
      timer_udp_o.Close();
      // Cancels the pending socket receive before simulating Return.
      z.socket_o.receive_cancel();
      if (0 != z.sw_beep_udp)
          z.beep();
      key_down_single(Keys.Return,false,false,false);
      Refresh();
    }

  /// <summary>
  /// Caret errors are ignored, for example before a program exists.
  /// </summary>
  void caret_set()
      {try {z.program_o.keyboard_o.caret_set();} catch (Exception) {}}

  [STAThread]
  public static int Main(string[] i_arg_sx)
    {
      int res = 0;
      // Each "ZZZZ_ARG_SLEEP=" argument delays start by its seconds. The 15 characters skipped are
      // that prefix, and values that are not numbers, or 0 and below, give 30.
      for (int i = 0; i < i_arg_sx.Length; ++i)
          if (i_arg_sx[i].StartsWith("ZZZZ_ARG_SLEEP="))
            {
              try {res = Convert.ToInt32(i_arg_sx[i].Substring(15));}
              catch (Exception) {res = 30;}
              if (0 >= res)
                  res = 30;
              Thread.Sleep(res * 1000);
            }
      // When ic_version.version returns true the process exits without opening a window.
      if (ic_version.version("MENU",i_arg_sx))
          return 0;
      Application.Run(new ic_form(i_arg_sx));
      return 0;
    }
}
