using System;

// version of the program files (I5...) and of the program tables
public static class ic_version
{
  public static readonly int version1 = 5;
  public static readonly int version2 = 1;

  // Answers true only for the single argument -VERSION: the version is printed and the caller ends.
  public static bool version(string i_name_s, string[] i_arg_sx)
    { if (1 != i_arg_sx.Length || "-VERSION" != i_arg_sx[0].ToUpper())
          return false;
      Console.WriteLine(i_name_s + " I" + version1 + " " + version1 + "." + version2);
      return true;
    }
}
