// Stand-in for I5SRVC, the framework's server service (not in the repository and not to be had).
// It listens on port 65432 of this machine (loopback) and serves ic_socket.client, one request at a time,
// on the I tree under $SystemDrive (as the client finds its own): <I>/FILE/<system>.I is the system's folder.
//   SERVER_PUT  stores the bytes sent as <system folder>/<send1>/<file name of send2>
//   SERVER_GET  gives back <system folder>/<send1>/<send2>
//   SERVER_BAT  runs the batch the way BAT_SERVER does: cmd /c <system folder>/BAT/<program> <lang_system>
//               <real_test> <system> <job> <params>, where send2 is "<program> <params>", in <I>/TMP/<system>.I/<real_test>
//   NOTICE      appends "time, system, real_test, job, send1, send2" to <I>/FILE/SHARE/MESSAGE/NOTICE_<system>.TXT
// Request: the strings kind, lang_system, real_test, system, job, send1, send2, then the length and bytes of a
// file; answer: the return code (0 ok, 5 error), a message, the length and bytes of a file (BinaryWriter forms).
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

class I5SRVC
{
  static string root_s = (Environment.GetEnvironmentVariable("SystemDrive") ?? "") + "/I";

  static void Main()
    { TcpListener listen_o = new TcpListener(IPAddress.Loopback, 65432);
      listen_o.Start();
      Console.WriteLine("I5SRVC " + root_s + " port 65432");
      while (true)
          using (TcpClient tcp_o = listen_o.AcceptTcpClient())
            { try
                { request(new BinaryReader(tcp_o.GetStream()), new BinaryWriter(tcp_o.GetStream()));
                }
              catch (Exception e)
                { Console.WriteLine("I5SRVC " + e.Message);
                }
            }
    }

  static void request(BinaryReader i_read_o, BinaryWriter i_write_o)
    { string[] x_sx = new string[7];
      for (int i = 0; x_sx.Length > i; i++)
          x_sx[i] = i_read_o.ReadString();
      string kind_s = x_sx[0], lang_system_s = x_sx[1], real_test_s = x_sx[2], system_s = x_sx[3], job_s = x_sx[4];
      string send1_s = x_sx[5], send2_s = x_sx[6];
      byte[] x_bx = i_read_o.ReadBytes(i_read_o.ReadInt32());
      string system_path_s = root_s + "/FILE/" + system_s + ".I";
      string dir_s = system_path_s + "/" + send1_s.Replace('\\', '/'), file_s = send2_s.Replace('\\', '/');
      int rc = 0;
      string msg_s = "";
      try
        { if (-1 != ("/" + send1_s + "/" + send2_s + "/").Replace('\\', '/').IndexOf("/../"))
              throw new Exception("(..) found");
          switch (kind_s)
            { case "SERVER_PUT":
                  Directory.CreateDirectory(dir_s);
                  File.WriteAllBytes(dir_s + "/" + Path.GetFileName(file_s), x_bx);
                  x_bx = new byte[0];
                  break;
              case "SERVER_GET":
                  x_bx = File.ReadAllBytes(dir_s + "/" + file_s);
                  break;
              case "SERVER_BAT":
                  string[] bat_sx = (file_s + " ").Split(new char[] {' '}, 2);
                  ProcessStartInfo info_o = new ProcessStartInfo("cmd", "/c " + system_path_s + "/BAT/" + bat_sx[0] + " "
                            + lang_system_s + " " + real_test_s + " " + system_s + " " + job_s + " " + bat_sx[1].Trim());
                  info_o.UseShellExecute = false;
                  info_o.WorkingDirectory = root_s + "/TMP/" + system_s + ".I/" + real_test_s;
                  Directory.CreateDirectory(info_o.WorkingDirectory);
                  using (Process p = Process.Start(info_o))
                    { p.WaitForExit();
                      if (0 != p.ExitCode)
                          throw new Exception("BAT(" + bat_sx[0] + ") exit " + p.ExitCode);
                    }
                  break;
              case "NOTICE":
                  Directory.CreateDirectory(root_s + "/FILE/SHARE/MESSAGE");
                  File.AppendAllText(root_s + "/FILE/SHARE/MESSAGE/NOTICE_" + system_s + ".TXT",
                            DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "\t" + system_s + "\t" + real_test_s + "\t" + job_s
                            + "\t" + send1_s + "\t" + send2_s.Replace('\r', ' ').Replace('\n', ' ') + Environment.NewLine);
                  break;
              default:
                  throw new Exception("NG KIND[" + kind_s + "]");
            }
        }
      catch (Exception e)
        { rc = 5;
          msg_s = e.Message;
          x_bx = new byte[0];
        }
      Console.WriteLine("I5SRVC " + kind_s + "{" + send1_s + "}{" + send2_s + "} " + rc + " " + msg_s);
      i_write_o.Write(rc);
      i_write_o.Write(msg_s);
      i_write_o.Write(x_bx.Length);
      i_write_o.Write(x_bx);
      i_write_o.Flush();
    }
}
