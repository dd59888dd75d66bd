/*
 * Runs the same cursor over subdirectories: open fetches their full paths, and next puts each last
 * path segment in dir_s, returning 1 at the end.
 */
using System;
using System.IO;

public class
ic_dir_dir
	{
	private ic_z z;
	private string[] dir_sx;
	private int sw		= 0;
	private int cnt		= 0;
	private int dir		= 0;
	public string dir_s = "";
	public
	ic_dir_dir(ic_z i_z)
		{
			z = i_z;
		}
	public int
	next	()
		{
		if (	sw==0 || cnt>=dir_sx.Length)
			{
			this.close();
			return 1;
			}
		dir_s = Path.GetFileName(dir_sx[cnt]);
		cnt++;
		return 0;
		}
	public int
	open	(string i_dir_s)
		{
		this.close();
		// A path that is empty or doesn't end in the first character of z.DIR_S gets DIR_S
		// appended, so an empty path becomes DIR_S itself.
		if(	0==i_dir_s.Length	||
			z.DIR_S[0] != i_dir_s[i_dir_s.Length - 1]
		)
			i_dir_s += z.DIR_S;
		dir = i_dir_s.Length;
		try
			{
			dir_sx=Directory.GetDirectories(Path.GetFullPath(i_dir_s), "*");
			}
		catch(Exception e_o)
			{
			z.err_s = "dir_dir(" + i_dir_s + ")" + e_o.Message;
			return 5;
			}
		sw = 1;
		return 0;
		}
	public void
	close	()
		{
		if(	0!= sw)
			{
			cnt	= 0;
			sw	= 0;
			dir	= 0;
			dir_sx.Initialize();
			dir_s = "";
			}
		}
	}
