// automatic layout of a screen without FORM lines
public static class ic_format
{
  public static void format(ic_z z)
    { z.err_s = "FORM not found: automatic format not there yet";
      z.sw_err = 9;
    }
}
