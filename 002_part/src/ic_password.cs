using System;
using System.Security.Cryptography;
using System.Text;

// user password digest, log-in hand-off token, database passwords of the option file, and the
// install-key check (which accepts no key and no seal)
public static class ic_password
{
  // The user-password digest kept in ZZZZ_I_SECURITY_TABLE.ZZZZ_PASSWORD: 16 characters.
  public static string pwd(string i_person_s, string i_setup_s, string i_password_s)
    {return hex(digest(i_person_s + "\t" + i_setup_s + "\t" + i_password_s), 16);}

  // The log-in hand-off token between processes: 15 characters, letters and digits only.
  public static string pwd15(string i_1_s, string i_2_s, string i_3_s)
    {return hex(digest(i_1_s + "\t" + i_2_s + "\t" + i_3_s), 15);}

  // Setup key: no key is accepted.
  public static string pwd64(string i_key_s, ic_z z)
    { z.err_s = "KEY NG";
      return "NG";
    }

  // Seal of the option file: nothing that pwd32check would accept.
  public static string pwd32set(string i_key_s, ic_z z)
    {return "";}

  // Seal check of the option file: no seal is accepted.
  public static int pwd32check(string i_seal_s, ic_z z)
    {return 1;}

  // Database passwords in the option file: "IN" gives the stored form (hex digits, the bytes
  // mixed with a stream drawn from the field name), "OUT" gives the password back.
  public static string pwddb(string i_s, string i_name_s, ic_z z, string i_in_out_s)
    { byte[] key_bx = digest(i_name_s);
      byte[] data_bx;
      int    i;

      if ("IN" == i_in_out_s)
        { data_bx = Encoding.UTF8.GetBytes(i_s);
          for (i = 0; data_bx.Length > i; ++i)
              data_bx[i] ^= key_bx[i % key_bx.Length];
          return hex(data_bx, data_bx.Length * 2);
        }
      if (0 != i_s.Length % 2)
          return "";
      data_bx = new byte[i_s.Length / 2];
      try
        { for (i = 0; data_bx.Length > i; ++i)
              data_bx[i] = (byte)(Convert.ToByte(i_s.Substring(i * 2, 2), 16) ^ key_bx[i % key_bx.Length]);
        }
      catch (Exception) {return "";}
      return Encoding.UTF8.GetString(data_bx);
    }

  static byte[] digest(string i_s)
    { using (SHA256 sha_o = SHA256.Create())
          return sha_o.ComputeHash(Encoding.UTF8.GetBytes(i_s));
    }

  static string hex(byte[] i_bx, int i_len)
    {return BitConverter.ToString(i_bx).Replace("-", "").Substring(0, i_len);}
}
