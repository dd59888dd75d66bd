/*
 * Holds one text cell at a 1-based row y and column x and paints it: the cell's own brush fills
 * its background, then data_s is drawn over it. When a list passes running positions in, each call
 * first fills the background from where the previous cell ended up to this cell, so the gaps
 * between cells are cleared row by row.
 */
using System;
using System.Drawing;

public class
ic_paint
	{
	public int x = 0;
	public int y = 0;
	public int length = 0;
	public string data_s = "";
	private Brush brush_o;
	public Font font_o;
	public string font_s;
	public void
	on_paint	(ic_z i_z)
		{
		// An old_xx of -1 turns off gap filling, so a lone repaint touches only this cell.
		float old_xx = -1,	old_yy = -1,	old_x = -1,	end_x = -1;
		on_paint(i_z, ref old_xx,  ref old_yy, ref old_x, end_x
		,i_z.graphics_o , 0, i_z.x_font, i_z.y_font, font_o, 0, 0, 0);
		}
	public void
	on_paint	(ic_z i_z, 
		ref float old_xx, ref float old_yy, ref float old_x, float end_x,
		Graphics i_g, int i_printer,float i_xx, float i_yy, Font i_font_o,
		float i_left, float i_top,float i_right)
		{
		if (null == i_font_o) i_font_o = font_o;

		int i;
		int j;
		j = x;
		i = y;

		if(i_z.equal(1, 
			i_z.program_o.sw_y_scroll, i_z.program_o.sw_x_scroll))
			{
			if(0 != i_z.program_o.scroll_set(ref j,  ref i)) return;
			
			if(i >= i_z.program_o.form_y_max) return;
			if(j >= i_z.program_o.form_x_max) return;
			}

		float	wx;
		float	wlength;

		// old_yy and old_x mark the row and pixel offset where the previous cell ended; rows
		// before this cell's row are filled out to end_x, and old_x restarts at 0 on each new row.
		if(-1 != old_xx)
			{// old line

			while(old_yy < i)
				{
				wx = old_x + i_left;
				wlength = end_x - old_x;
				if(1 == i_printer)
					if(wlength + wx > i_right) 
						wlength = i_right - wx;

				try	{
					i_g.FillRectangle(
						i_z.brush_ox[i_z.BACKCOLOR],
						wx , i_yy * (old_yy - 1) - 1 + i_top, 
						wlength, i_yy);
					}
				catch	(Exception /*e_o*/)
					{}

old_x = 0;
old_yy++;
				}

if( 1 <= (wlength = i_xx * (j - 1) - 1 - old_x))
				{
				wx = old_x + i_left;

				if(1 == i_printer)
					if(wlength + wx > i_right) 
						wlength = i_right - wx;

				try	{
					i_g.FillRectangle(
						i_z.brush_ox[i_z.BACKCOLOR],
						wx , i_yy * (old_yy - 1) - 1 + i_top, 
						wlength, i_yy);
					}
				catch	(Exception /*e_o*/)
					{}
				}
			}

		// Example with i_xx 8, column 3 and length 4: wx = 8*2-1 = 15 plus i_left, the width is
		// 8*5-1 = 39, and old_x becomes 54 for the next cell.
		wx = i_xx * (j - 1) - 1 + i_left;
		wlength = i_xx * (length + 1) -1;

		// On the printer the width is clipped so the fill stops at i_right.
		if(1 == i_printer)
			if(wlength + wx > i_right) 
				wlength = i_right - wx;
		


		try	{
			i_g.FillRectangle(brush_o, 
				wx,
				i_yy * (i - 1) - 1 + i_top, wlength , i_yy - 1);

			old_x = i_xx * (j - 1) -1 + i_xx * (length + 1) - 1; 

			if(0 == i_printer)
				i_z.text_renderer( i_g, data_s, i_font_o, Color.Black,
					i_xx * (j - 1), i_yy * (i - 1) , wlength + 2, i_yy - 1);
			else	i_z.draw_string(i_g, i_xx,
					data_s, i_font_o, Brushes.Black,
					i_xx * (j - 1) + i_left,
					i_yy * (i - 1) + i_top);
			}
		catch	(Exception /*e_o*/)
			{}
		}

	public
	ic_paint(int i_y, int i_x, int i_length, string i_data_s, string i_font_s,
		Font i_font_o, Brush i_brush_o, ic_z i_z)
		{
		@set(i_y, i_x, i_length, i_data_s, i_font_s,
			i_font_o, i_brush_o, i_z);
		}
	public void 
	@set	(int i_y, int i_x, int i_length, string i_data_s, string i_font_s,
		Font i_font_o, Brush i_brush_o, ic_z i_z)
		{
		x = i_x;
		y = i_y;
		length = i_length;
		data_s = i_data_s;
		// Brush and font are cloned so this field keeps its own copies; the earlier copies go.
		if (null != brush_o) brush_o.Dispose();
		brush_o = (Brush)i_brush_o.Clone();

		font_s = i_font_s;
		if (null != font_o) font_o.Dispose();
		font_o = (Font)i_font_o.Clone();

		// Paints at once through i_z.graphics_o on every set, including the one from the
		// constructor.
		on_paint(i_z);
		}

}
