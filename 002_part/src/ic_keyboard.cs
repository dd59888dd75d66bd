/*
 * Edits one data field in place on the drawn screen, one character at a time. keyboard() binds a
 * data item and loads its text through set_key. key_press handles typed characters and key_down
 * handles editing and navigation keys. Each edit is built in the scratch list w_a, checked by
 * check_key, check_length and check_change_type_all, and copied into key_a only when it passes.
 * Before keyboard_ok writes the text back to data_o.data_s, fin_check normalises numbers and
 * dates. The caret is tracked as unicode (an index) and form (a width), plus form_old, the width
 * of the caret character, which only caret() sets.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

public class ic_keyboard {
	ic_z               z;
	/// <summary>
	/// Screen row of the field's first cell; keyboard() sets it, and column, from the caller's
	/// offset plus the data item's own position.
	/// </summary>
	int                line = 0;
	int                column = 0;
	/// <summary>
	/// Display width, in form_length units, from the field start to the caret; unicode is the
	/// matching index into key_a.
	/// </summary>
	int                form = 0;
	int                form_length = 0;
	/// <summary>
	/// Width of the character under the caret, set only by caret(); 0 means the caret is past the
	/// last character, which disables Right, Delete and insert mode.
	/// </summary>
	int                form_old;
	/// <summary>
	/// Index into key_a of the caret; a surrogate pair, or a base character with its combining
	/// (UNION) marks, spans several entries.
	/// </summary>
	int                unicode = 0;
	int                sw_insert = 0;
	string             type_s;
	ic_data            data_o;
	/// <summary>
	/// Index in key_a where a Shift selection began, or -1 when there is none; key_copy_form keeps
	/// the caret width at that moment for drawing the highlight.
	/// </summary>
	int                key_copy_start = -1;
	int                key_copy_form = 0;
	decimal            d;
	double             dd;
	string             s;
	/// <summary>
	/// key_a holds the accepted characters; w_a is the scratch copy each edit is built in,
	/// replacing key_a only after the checks pass, so a rejected key leaves key_a as it was.
	/// </summary>
	ArrayList          key_a = new ArrayList();
	ArrayList          w_a = new ArrayList();
	char[]             today_c8 = new char[8];
	/// <summary>
	/// High surrogate held between two key_press calls while sw_surrogate is 1, so the pair is
	/// stored together once its low half arrives.
	/// </summary>
	char               surrogate_c = ' ';
	public int         sw_surrogate = 0;

	///////////////////////////////////////////////////////////////////////////////////////////

	public ic_keyboard(ic_z i_z) {
		z = i_z;
		w_a = new ArrayList(key_a);
	}

	///////////////////////////////////////////////////////////////////////////////////////////

	public void key_copy(int i_i) {
		// i_i is 0, or 1 from End so the character at the caret is included; nothing happens
		// without a selection or when the caret is not past its start.
		if (-1 == key_copy_start || key_copy_start >= unicode + i_i) return;

		string s = "";
		int form = 0;
		for (int ii = key_copy_start; ii < unicode + i_i && ii < key_a.Count; ii++) {
			s += key_a[ii];
			form += z.form_length((char)key_a[ii]);
		}
		if ("" == s) return;

		int x, x_text, y, w, h;
		// Highlight position in pixels from the field column plus the width at the selection
		// start; column 5, key_copy_form 2 and x_font 8 give x_text 48.
		x = x_text = (column + key_copy_form - 1) * z.x_font;
		y = (line - 1) * z.y_font;
		w = form * z.x_font;
		x += z.x_font / 2 - 1;
		h = z.y_font - 1;
		// If drawing throws, the method returns before touching the clipboard.
		try {
			z.graphics_o.FillRectangle(z.brush('D'), x - 1, y - 1, w, h);
			z.text_renderer(z.graphics_o, s, data_o.font_o, Color.Black, x_text, y, w + 2, h);
		} catch (Exception) {return;}

		Clipboard.SetDataObject(s, true);
	}

	/// <summary>
	/// Copies from the caret to the end of the field, not the whole field.
	/// </summary>
	public void ctrl_c() {
		string lc_s = "";
		for (int ii = unicode; ii < key_a.Count; ii++) {
			lc_s += key_a[ii];
		}
		Clipboard.SetDataObject(lc_s, true);
	}

	///////////////////////////////////////////////////////////////////////////////////////////

	void display() {
		// Queues a repaint of the whole field text from key_a, formatted by set_display for the
		// field's type2_c.
		z.program_o.paint_list_o.add(z.set_display(data_o.type2_c, z.to_string(key_a)), line, column, data_o.length0, data_o.font_s, data_o.font_o, data_o.brush_o, z);
	}

	/// <summary>
	/// Feeds a string through key_press as if typed, with control characters turned into '?'. With
	/// i_sw 1 the field is cleared first and committed with keyboard_ok afterwards, and the caret
	/// is reset to the start. Feeding stops at the first result other than 2, meaning a rejected
	/// key or a full field.
	/// </summary>
	public void auto(int i_sw, string i_s) {
		if (1 == i_sw) {
			w_a.Clear();
			key_a = new ArrayList(w_a);
			unicode = form = form_length = form_old = 0;
		}
		foreach (char cc in i_s) {
			if (2 != key_press(' ' > cc ? '?' : cc)) break;
		}
		w_a = new ArrayList(key_a);
		if (1 == i_sw) {
			keyboard_ok();
			unicode = form = form_length = form_old = 0;
		}
		display();
	}

	/// <summary>
	/// Rechecks every character of w_a against the type char of its new position after a deletion
	/// shifts them; this is only needed when type_s is a per-position mask. check_key may
	/// upper-case a character, which is written back.
	/// </summary>
	int check_change_type_all() {
		if (1 < type_s.Length) {
			for (int ii = 0; ii < w_a.Count; ii++) {
				char a = (char)w_a[ii];
				if (0 != check_key(ref a, type(ii), ii, data_o)) return 1;
				w_a[ii] = a;
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns 1 when w_a does not fit. The width limit length0 always applies. For + and - types
	/// the text is parsed as a decimal and checked against length2 decimal places and length1 minus
	/// length2 integer digits; for other types the char count is checked against length1.
	/// </summary>
	int check_length() {
		s = z.to_string(w_a);
		if (z.form_length(s) > data_o.length0) return 1;
		if (z.equal(type_s, "-", "+")) {
			if ("" == s) {
				return 0;
			}
			// A partial number such as "-" or "12." gets a 0 appended so that it parses.
			if (s.EndsWith(".") || s.EndsWith("-") || "" == s) s += "0";
			try {
				d = Convert.ToDecimal(s);
			} catch (Exception) {
				return 1;
			}
			s = d.ToString();
			// With length1 5 and length2 2, "123.45" has 2 decimals and 3 integer digits and
			// passes, while "1234" has 4 integer digits and fails; a leading minus is not counted.
			int ii = s.IndexOf('.');
			if (0 != data_o.length2 && -1 != ii && data_o.length2 < (s.Length - ii - 1)) return 1;
			int kk;
			if (-1 == ii) kk = s.Length;
			else kk = ii;
			if (s.StartsWith("-")) kk--;
			if (kk > (data_o.length1 - data_o.length2)) return 1;
		} else if (s.Length > data_o.length1) return 1;
		return 0;
	}

	/// <summary>
	/// Type char for position i_i; positions past the end of the mask reuse its last char, so "AN"
	/// gives 'N' for every position from 1 on.
	/// </summary>
	char type(int i_i) {
		if (i_i < type_s.Length) return type_s[i_i];
		return type_s[type_s.Length - 1];
	}

	/// <summary>
	/// Returns 2 to keep accepting keys, 1 when the field is full but must not be committed here, 0
	/// after committing a full field, and -1 after beeping on a rejected key. On -1, key_a, unicode
	/// and form are unchanged.
	/// </summary>
	public int key_press(char i_c) {
		int kind_i = z.kind_code(i_c);

		int sw_next = 2;
		int unicode_new = unicode;
		int form_new = form;

		// A high surrogate alone is only remembered and 2 is returned; the next call must deliver
		// the low half, otherwise that key is rejected.
		if (0 == sw_surrogate)
		if (z.SURROGATE == kind_i) {
			surrogate_c = i_c;
			sw_surrogate = 1;
			return sw_next;
		}

		if (1 == sw_surrogate && z.SURROGATE != kind_i) goto L1;

		// Typing ends any Shift selection, and the repaint removes its highlight.
		if (-1 != key_copy_start) {
			display();
			key_copy_start = -1;
		}

		// check_key may change i_c (upper-casing), so it runs before the character is placed.
		if (0 != check_key(ref i_c, type(unicode_new), unicode_new, data_o)) goto L1;
		w_a = new ArrayList(key_a);

		// Insert mode applies only when the caret is on a character; at the end of the field the
		// append path is used. The surrogate is inserted second at the same index, so it lands
		// before its low half.
		if (1 == sw_insert && 0 != form_old) {
			w_a.Insert(unicode_new, i_c);
			if (1 == sw_surrogate) w_a.Insert(unicode_new, surrogate_c);
			if (0 != check_length()) goto L1;
			form_new += z.form_length(i_c);
			unicode_new++;
			if (1 == sw_surrogate) unicode_new++;
		} else {
			// A combining mark attaches to the preceding character, so it is refused at position
			// 0. If inserting it pushes the entry count over length0, the entry after it is
			// dropped, together with its surrogate half and its own marks.
			if (z.UNION == kind_i) {
				if (0 == unicode_new) goto L1;
				int ii;
				if (unicode_new >= w_a.Count) w_a.Add(i_c);
				else {
					w_a.Insert(unicode_new, i_c);
					if (w_a.Count > data_o.length0) {
						ii = unicode_new + 1;
						if (z.SURROGATE == z.kind_code((char)w_a[ii])) w_a.RemoveAt(ii);
						if (ii < w_a.Count) w_a.RemoveAt(ii);
						for (; ii < w_a.Count; ) if (z.UNION == z.kind_code((char)w_a[ii])) w_a.RemoveAt(ii); else break;
					}
				}
				// Collects the base character and its marks backwards from the caret. A surrogate
				// base is refused, and so is the mark unless the measured width of the whole
				// sequence equals that of its second character alone.
				string lc_s = "";
				ii = unicode_new;
				for (; -1 < ii; ii--) {
					lc_s = (char)w_a[ii] + lc_s;
					if (z.UNION != z.kind_code((char)w_a[ii])) break;
				}
				if (z.SURROGATE == z.kind_code((char)w_a[ii])) goto L1;
				if (TextRenderer.MeasureText(lc_s, data_o.font_o, new Size(1, 1), TextFormatFlags.NoPrefix).Width
				 != TextRenderer.MeasureText(lc_s.Substring(1, 1), data_o.font_o, new Size(1, 1), TextFormatFlags.NoPrefix).Width) goto L1;
			} else if (unicode_new >= w_a.Count) {
				if (1 == sw_surrogate) w_a.Add(surrogate_c);
				w_a.Add(i_c);
			} else {
				// Overwrite in the middle: the kinds of the replaced and following characters
				// decide the repair. Combining and kana kinds count as half-width, and marks
				// attached to the replaced character are removed first.
				int unicode_w = unicode;
				int kind_i_last = z.kind_code((char)w_a[unicode_w]);
				if (z.equal(kind_i_last, z.UNION, z.KANA)) kind_i_last = z.HALF;
				int kind_i_next = -1;
				for (; ; ) {
					if (unicode_w + 1 >= w_a.Count) {
						kind_i_next = -1;
						break;
					}
					kind_i_next = z.kind_code((char)w_a[unicode_w + 1]);
					if (z.UNION == kind_i_next) w_a.RemoveAt(unicode_w + 1);
					else break;
				}
				if (z.KANA == kind_i_next) kind_i_next = z.HALF;

				// The branches below insert a padding space, remove the following entry, or turn
				// it into a space, according to the kinds of the replaced, typed and following
				// characters. L9 then strips marks left behind the new character; L12 skips that
				// step.
				w_a[unicode_w++] = z.SURROGATE == kind_i ? surrogate_c : i_c;
				if (z.HALF == kind_i) {
					if (z.HALF == kind_i_last) goto L9;
					if (z.FULL == kind_i_last) {
						if (-1 == kind_i_next) goto L9;
						w_a.Insert(unicode_w++, ' ');
						goto L9;
					}
					w_a[unicode_w] = ' ';
					goto L12;
				}
				if (z.FULL == kind_i) {
					if (z.HALF == kind_i_last) {
						if (-1 == kind_i_next) goto L9;
						if (z.HALF == kind_i_next) {
							w_a.RemoveAt(unicode_w);
							goto L9;
						}
						w_a[unicode_w++] = ' ';
						if (z.FULL == kind_i_next) goto L9;
						w_a.RemoveAt(unicode_w);
						goto L12;
					} else if (z.FULL == kind_i_last) goto L9;
					w_a.RemoveAt(unicode_w);
					goto L12;
				}
				if (z.HALF == kind_i_last) {
					if (-1 == kind_i_next) {
						w_a.Add(i_c);
						goto L9;
					}
					w_a[unicode_w++] = i_c;
					if (z.HALF == kind_i_next) goto L9;
					if (z.FULL == kind_i_next) {
						if (unicode_w == w_a.Count) goto L9;
						w_a.Insert(unicode_w++, ' ');
						goto L9;
					}
					w_a[unicode_w] = ' ';
					goto L12;
				}
				if (z.FULL == kind_i_last) {
					if (-1 == kind_i_next) w_a.Add(i_c);
					else w_a.Insert(unicode_w++, i_c);
				} else {
					w_a[unicode_w] = i_c;
					goto L12;
				}
				L9:
				while (unicode_w < w_a.Count) if (z.UNION == z.kind_code((char)w_a[unicode_w])) w_a.RemoveAt(unicode_w); else break;
			}

			L12:
			if (0 != check_length()) goto L1;

			// If the advanced caret still fits within length0, it moves one entry, or two for a
			// surrogate pair. Otherwise the field is full and fin_check must pass. After that, a
			// '/' DATA item or a JUDGE item returns 1 without committing, while others commit and
			// return 0.
			if (form_new + z.form_length(i_c) < data_o.length0) {
				unicode_new += sw_surrogate + 1;
				form_new += z.form_length(i_c);
				sw_next = 2;
			} else if (0 != fin_check(w_a)) goto L1;
			else if (('/' == ((ic_data)z.program_o.now_a[z.program_o.now_cnt]).mark2_c && "DATA" == z.program_o.now_kind_s)
				 ||   "JUDGE" == z.program_o.now_kind_s) {
				sw_next = 1;
			} else {
				keyboard_ok();
				sw_next = 0;
			}
		}

		// Adjusts the total width by the difference between the new character and the one it
		// replaced (form_old).
		form_length += z.form_length(i_c) - form_old;
		key_a = new ArrayList(w_a);
		form = form_new;
		unicode = unicode_new;
		display();
		sw_surrogate = 0;
		return sw_next;

		// Rejection path: beep, drop any pending high surrogate and leave key_a untouched.
		L1:
		z.beep();
		sw_surrogate = 0;
		return -1;
	}

	/// <summary>
	/// Returns 1 to reject and 0 to accept, and may upper-case o_c through the ref. The first chain
	/// filters on the field's type2_c and the character kind. Only half-width characters go on to
	/// the second chain, which checks digits, signs, the decimal point and letters against the
	/// position's type char.
	/// </summary>
	public int check_key(ref char o_c, char i_type_c, int i_i, ic_data i_data_o) {
		if ('X' == i_data_o.type2_c && z.equal(o_c, '{', '}')) {
			return 1;
		} else if ('I' == i_data_o.type2_c && z.equal(o_c, 'I', 'O', 'i', 'o')) {
			return 1;
		} else if ('!' == i_type_c) {
			goto L1;//any char in
		} else if (z.HALF == z.kind_code(o_c)) {
			if ('J' == i_type_c) return 1;
		} else if (z.KANA == z.kind_code(o_c)) {
			if ('K' == i_data_o.type2_c) goto L1;//Host ident
			return 1;
		} else {
			if ('J' == i_type_c) goto L1;
			if ("EN" != z.lang_s) {
				if (0 == z.find_char(i_type_c, "*/")) goto L1;
				if (z.FULL == z.kind_code(o_c))
					if (0 == z.find_char(i_type_c, "N:")) goto L1;
			}
			return 1;
		}
		if (':' == i_type_c) {
			if (0 == z.find_char(o_c, " \\/:*?\"<>|'")) return 1;
		} else if (char.IsDigit(o_c)) {
			if (i_i == 0 && 0 == z.find_char(i_type_c, "MN")) return 1;
			if ('Z' == i_type_c) return 1;
		} else {
			if (0 == z.find_char(i_type_c, "9DT")) return 1;
			// A decimal point in a + or - number is accepted only when length2 allows decimal
			// places.
			if ('.' == o_c) {
				if (0 == z.find_char(i_type_c, "+-")) {
					if (0 != i_data_o.length2) goto L1;
					return 1;
				}
				if ('F' == i_type_c) goto L1;
			}
			if ('-' == o_c) {
				// A minus sign in a - type is accepted only at position 0; + types refuse it.
				if ('-' == i_type_c) {
					if (0 == i_i) goto L1;
					return 1;
				}
				if ('+' == i_type_c) return 1;
				if ('F' == i_type_c) goto L1;
			}
			if ('E' == Char.ToUpper(o_c) || '+' == o_c)//free format
				if ('F' == i_type_c) goto L1;
			if (0 == z.find_char(i_type_c, "+-F")) return 1;
			// With type2_c 'L' a lower-case letter is accepted as typed. Otherwise letters are
			// accepted upper-cased for the listed type chars and refused for all others.
			if (char.IsLetter(o_c)) {
				if (char.IsLower(o_c))
					if (0 == z.find_char(i_type_c, "!") || 'L' == i_data_o.type2_c) goto L1;
				if (0 == z.find_char(i_type_c, " ABCHIMNSUVZ/*#")) {
					o_c = Char.ToUpper(o_c);
					goto L1;
				}
				return 1;
			} else {
				if (0 == z.find_char(i_type_c, "AZ")) return 1;
				if (0 == z.find_char(i_type_c, " SU")) if (0 == z.find_char(o_c, "]`~{}")) return 1;
				if (0 == z.find_char(i_type_c, "MN")) {
					if ('_' == o_c && 0 != i_i) goto L1;
					return 1;
				}
				if ('C' == i_type_c) {
					if ('-' == o_c) goto L1;
					return 1;
				}
				if ('B' == i_type_c) {
					if (0 == z.find_char(o_c, "-. $/+%")) goto L1;
					return 1;
				}
				if ('I' == i_type_c) if (0 == z.find_char(o_c, " \\/:*?\"<>|'")) return 1;
				if (' ' == o_c) if (0 == z.find_char(i_type_c, "UV")) return 1;
			}
		}
		L1:
		return 0;
	}

	/// <summary>
	/// Returns 1 to stay in the field and 0 after keyboard_ok has ended editing.
	/// </summary>
	public int key_down(Keys i_o, bool i_shift_b, bool i_control_b) {
		// Shift with Right, Left or End extends the selection; any other key clears it.
		if ((Keys.Right == i_o || Keys.Left == i_o || Keys.End == i_o) && i_shift_b) {
		} else if (-1 != key_copy_start) {
			display();
			key_copy_start = -1;
		}
		switch (i_o) {
			case Keys.Back:
				// Plain Backspace steps the caret back one character (two entries for a surrogate
				// pair) and then deletes there through the Delete case. Ctrl+Backspace removes
				// everything before the caret, rechecks the shifted characters and puts the caret
				// at 0.
				if (0 == unicode) break;
				if (!i_control_b) {
					unicode--;
					form -= z.form_length((char)key_a[unicode]);
					if (Char.IsSurrogate((char)key_a[unicode]))
						if (0 < unicode) unicode--;
					goto case Keys.Delete;
				}
				if (0 == z.find_char(type(unicode), "MN"))
					if (key_a.Count > unicode && ('_' == (char)key_a[unicode] || Char.IsDigit((char)key_a[unicode]))) break;
				w_a = new ArrayList(key_a);
				w_a.RemoveRange(0, unicode);
				if (0 != check_length()) break;
				if (0 != check_change_type_all()) break;
				key_a = new ArrayList(w_a);
				form_length = z.form_length(z.to_string(w_a));
				unicode = form = 0;
				display();
				break;
			case Keys.Left:
				// Left at the start of the field leaves it through L1, which ends editing without
				// fin_check.
				if (0 == unicode) goto L1;
				unicode--;
				if (Char.IsSurrogate((char)key_a[unicode]))
					if (0 < unicode) unicode--;
				while (0 < unicode && z.UNION == z.kind_code((char)key_a[unicode])) unicode--;
				form -= z.form_length((char)key_a[unicode]);
				if (i_shift_b) key_copy(0);
				break;
			case Keys.Right:
				// Right is ignored past the last character; moving beyond the field width leaves
				// the field through L1.
				if (0 == form_old) break;
				if (form + form_old >= data_o.length0) goto L1;
				if (i_shift_b) if (-1 == key_copy_start) {
					key_copy_start = unicode;
					key_copy_form = form;
				}
				if (Char.IsSurrogate((char)key_a[unicode])) unicode++;
				form += form_old;
				unicode++;
				while (unicode < key_a.Count && z.UNION == z.kind_code((char)key_a[unicode])) unicode++;
				if (i_shift_b) key_copy(0);
				break;
			case Keys.Insert:
				if (0 == sw_insert) sw_insert = 1;
				else sw_insert = 0;
				break;
			case Keys.Delete:
				// Delete removes the character at the caret with its surrogate partner and
				// combining marks; Ctrl+Delete truncates from the caret. The result must pass
				// check_length and check_change_type_all, or nothing changes.
				if (0 == form_old) break;
				if (0 == z.find_char(type(unicode), "MN"))
					if (unicode == 0 && w_a.Count > 1 && ('_' == (char)w_a[1] || Char.IsDigit((char)w_a[1]))) break;
				if (!i_control_b) {
					w_a = new ArrayList(key_a);
					if (Char.IsSurrogate((char)w_a[unicode])) w_a.RemoveAt(unicode);
					w_a.RemoveAt(unicode);
					while (unicode < w_a.Count && z.UNION == z.kind_code((char)w_a[unicode])) w_a.RemoveAt(unicode);
					form_length -= form_old;
				} else {
					w_a = new ArrayList(key_a);
					w_a.RemoveRange(unicode, w_a.Count - unicode);
					form_length = z.form_length(z.to_string(w_a));
				}
				if (0 != check_length()) break;
				if (0 != check_change_type_all()) break;
				key_a = new ArrayList(w_a);
				display();
				break;
			case Keys.Next:
				break;
			case Keys.Prior: break;
			case Keys.Up: goto L1;
			case Keys.Home:
				if ("START" == z.program_o.now_kind_s) goto L1;
				if (0 == key_a.Count || 0 == unicode) break;
				form = unicode = 0;
				break;
			case Keys.End:
				if ("START" == z.program_o.now_kind_s) goto L1;
				if (0 == key_a.Count) break;
				if (i_shift_b) if (-1 == key_copy_start) {
					key_copy_start = unicode;
					key_copy_form = form;
				}
				// End puts the caret on the last character, then past it when that still fits
				// length0, so a full field keeps the caret on its last character.
				unicode = key_a.Count - 1;
				form = z.form_length(z.to_string(key_a), unicode);
				if (form + z.form_length((char)key_a[unicode]) < data_o.length0) {
					form += z.form_length((char)key_a[unicode]);
					unicode++;
				}
				if (i_shift_b) key_copy(1);
				break;
			default: goto L1;
		}
		return 1;

		// Leaving the field: Escape, Left and Up commit w_a, a copy of key_a, without fin_check.
		// Other keys commit only after fin_check passes, except that a '/' DATA item or a JUDGE
		// item beeps on every key but Enter.
		L1:
		w_a = new ArrayList(key_a);
		if (Keys.Escape == i_o || Keys.Left == i_o || Keys.Up == i_o) goto di;
		if (((   '/' == ((ic_data)z.program_o.now_a[z.program_o.now_cnt]).mark2_c && "DATA" == z.program_o.now_kind_s)
		       ||  "JUDGE" == z.program_o.now_kind_s) && Keys.Enter != i_o) {
		} else if (0 == fin_check(w_a)) goto di;
		z.beep();
		return 1;
		di:
		keyboard_ok();
		return 0;
	}

	/// <summary>
	/// Writes the text to the data item, redraws the caret as off and clears z.sw_keyboard.
	/// </summary>
	void keyboard_ok() {
		data_o.data_s = z.to_string(w_a);
		caret(0);
		z.sw_keyboard = 0;
	}

	/// <summary>
	/// Final check before committing; returns 1 to refuse. It also rewrites i_a in place: numbers
	/// lose extra zeros, and dates are rewritten year first.
	/// </summary>
	int fin_check(ArrayList i_a) {
		int ii, kk, mm;
		int yy = -1, mmx = -1, dddx = -1;
		string lc_s = "";
		mm = z.to_string(i_a).Length;
		// Leading zeros before the decimal point go, keeping the minus and the last integer digit.
		// Trailing zeros after the point and a bare trailing point go too, and an empty list
		// becomes "0". For example, "-007.50" becomes "-7.5" and "00.5" becomes "0.5".
		if (z.equal(type_s, "-", "+")) {
			kk = i_a.IndexOf('.');
			if (-1 == kk) kk = i_a.Count;
			kk--;
			for (ii = 0; kk > ii; ii++) {
				if ('-' == (char)i_a[ii]) continue;
				if ('0' == (char)i_a[ii]) {
					i_a.RemoveAt(ii);
					ii--;
					kk--;
					continue;
				}
				break;
			}
			if (-1 != i_a.IndexOf('.')) {
				for (ii = i_a.Count - 1; 0 <= ii; ii--) {
					if ('0' == (char)i_a[ii]) i_a.RemoveAt(ii);
					else break;
				}
			}
			if (0 < i_a.Count) {
				if ('.' == (char)i_a[i_a.Count - 1]) i_a.RemoveAt(i_a.Count - 1);
			}
			if (0 == i_a.Count) i_a.Add('0');
			mm = z.to_string(i_a).Length;
		}
		// A negative value needs a nonzero digit, so "-0" is refused.
		if (("-" == type_s && 0 < mm && '-' == (char)i_a[0])) {
			foreach (char cc in i_a) if ('1' <= cc && '9' >= cc) goto remark1;
			return 1;
		}
		if ("+" == type_s) {
			foreach (char cc in i_a) if ('-' == cc) return 1;
		}
		if ("F" == type_s) {
			lc_s = z.to_string(i_a);
			if ("" == lc_s) return 0;
			try {
				dd = Convert.ToDouble(lc_s);
			} catch (Exception) {
				return 1;
			}
			lc_s = dd.ToString();
			if (lc_s.Length > data_o.length0) return 1;
			return 0;
		}
		remark1:
		if (0 == i_a.Count && z.equal(type_s, "+", "-")) i_a.Add('0');
		// For every other type, length2 acts as a minimum length.
		if (data_o.length2 > mm && !z.equal(type_s, "+", "-", "F")) return 1;
		if (!z.equal(type_s, "D", "T", "E")) return 0;
		today_c8 = new char[8];
		lc_s = "????????";
		// D accepts 0, 2, 4 or 8 characters, and T and E accept 0, 12, 14 or 17. An empty D or T
		// field stays empty when length2 is 0; otherwise an empty field is filled with the date or
		// time text from z.sql_o.
		if (z.equal(type_s, "D")) {
			if (!z.equal(mm, 0, 2, 4, 8)) return 1;
			if (8 > mm) lc_s = z.sql_o.sql_date();
		} else {
			if (!z.equal(mm, 0, 12, 14, 17)) return 1;
			if (0 == mm) lc_s = z.sql_o.sql_time();
		}
		if (0 == mm) {
			if (z.equal(type_s, "D", "T"))
				if (0 == data_o.length2) return 0;
			i_a.Clear();
			for (ii = 0; lc_s.Length > ii; ii++) i_a.Add(lc_s[ii]);
			return 0;
		}
		yy = kk = mmx = dddx = -1;
		// today_c8 is built as YYYYMMDD, and date_ymd_s decides where each part sits in the input.
		// Parts not typed keep the sql_date text. With "M", the input "12312024" gives "20241231",
		// and "1231" gives month 12, day 31.
		for (ii = 0; 8 > ii; ii++) today_c8[ii] = lc_s[ii];
		if (2 == mm) dddx = 0;
		else if (4 == mm) {
			if ("D" != z.date_ymd_s) {
				mmx = 0;
				dddx = 2;
			} else {
				dddx = 0;
				mmx = 2;
			}
		} else if (6 == mm) {
			if ("Y" == z.date_ymd_s) {
				kk = 0;
				mmx = 2;
				dddx = 4;
			} else if ("M" == z.date_ymd_s) {
				mmx = 0;
				dddx = 2;
				kk = 4;
			} else {
				dddx = 0;
				mmx = 2;
				kk = 4;
			}
		} else if (8 <= mm) {
			if ("Y" == z.date_ymd_s) {
				yy = 0;
				kk = 2;
				mmx = 4;
				dddx = 6;
			} else if ("M" == z.date_ymd_s) {
				mmx = 0;
				dddx = 2;
				yy = 4;
				kk = 6;
			} else {
				dddx = 0;
				mmx = 2;
				yy = 4;
				kk = 6;
			}
		}
		if (-1 != yy) for (ii = 0; 2 > ii; ii++) today_c8[ii] = (char)i_a[yy++];
		if (-1 != kk) for (ii = 2; 4 > ii; ii++) today_c8[ii] = (char)i_a[kk++];
		if (-1 != mmx) for (ii = 4; 6 > ii; ii++) today_c8[ii] = (char)i_a[mmx++];
		if (-1 != dddx) for (ii = 6; 8 > ii; ii++) today_c8[ii] = (char)i_a[dddx++];
		s = new string(today_c8);
		// The rebuilt date must come back unchanged from z.date, otherwise it is refused; then the
		// first eight entries are replaced by it.
		if (s != z.date(s)) return 1;
		for (ii = 0; 8 > ii; ii++)
			if (i_a.Count > ii) i_a[ii] = today_c8[ii];
			else i_a.Add(today_c8[ii]);
		// For T and E, the time digits after the date are range-checked: the hour must be at most
		// 23, and the minute and second tens at most 5.
		if (z.equal(type_s, "E", "T")) {
			if (8 < i_a.Count && '2' < (char)i_a[8]) return 1;
			if (9 < i_a.Count && '2' == (char)i_a[8] && '3' < (char)i_a[9]) return 1;
			if (10 < i_a.Count && '5' < (char)i_a[10]) return 1;
			if (12 < i_a.Count && '5' < (char)i_a[12]) return 1;
		}
		return 0;
	}

	/// <summary>
	/// Draws the caret when editing is active or was just started, and moves the flag from
	/// z.sw_on_keyboard to z.sw_keyboard.
	/// </summary>
	public void caret_set() {
		if (0 != z.sw_keyboard || 0 != z.sw_on_keyboard) {
			caret();
			z.sw_on_keyboard = 0;
			z.sw_keyboard    = 1;
		}
	}

	/// <summary>
	/// The caret is drawn off when focus is off or neither editing flag is set.
	/// </summary>
	public void caret() {
		int ii;
		if (z.FOCUS_OFF == z.sw_focus || (0 == z.sw_on_keyboard && 0 == z.sw_keyboard)) ii = 0;
		else ii = 1;
		caret(ii);
	}

	/// <summary>
	/// Draws the caret cell at column plus form, skipped when scroll_set returns nonzero. It also
	/// refreshes form_old, which Right, Delete and insert mode depend on. The cell text includes a
	/// surrogate partner or trailing combining marks. Insert mode shows a dark gray block,
	/// overwrite a black one, and off repaints with the field's brush.
	/// </summary>
	public void caret(int i_on) {
		if (0 == z.sw_keyboard && 0 == z.sw_on_keyboard) return;
		string lc_s;
		int kk = column + form;
		int mm = line;
		if (0 != z.program_o.scroll_set(ref kk, ref mm)) return;
		if (key_a.Count > unicode) {
			lc_s = "" + (char)key_a[unicode];
			if (Char.IsSurrogate((char)key_a[unicode]) && key_a.Count > unicode + 1)
				lc_s += (char)key_a[unicode + 1];
			else {
				for (int ii = unicode + 1; ii < key_a.Count; ii++) {
					if (z.UNION == z.kind_code((char)key_a[ii])) lc_s += (char)key_a[ii];
					else break;
				}
			}
			form_old = z.form_length(lc_s[0]);
		} else {
			lc_s = " ";
			form_old = 0;
		}
		try {
			z.graphics_o.FillRectangle(1 == i_on ? z.brush_ox[1 == sw_insert ? z.DARKGRAY :z.BLACK] : data_o.brush_o , z.x_font * kk - z.x_font / 2 - 2, z.y_font * (mm - 1) - 1, z.x_font * z.form_length(lc_s[0]), z.y_font - 1);
			z.text_renderer(z.graphics_o, z.set_display(data_o.type2_c, lc_s), data_o.font_o, 1 == i_on ? Color.White : Color.Black, z.x_font * (kk - 1), z.y_font * (mm - 1), z.x_font * z.form_length(lc_s[0]) + 2, z.y_font - 1);
		} catch (Exception) {}
	}

//////////////////////////////////////////////////////////////////////////////////////////////////////

	public int get_unicode() {
		return unicode;
	}

	public int caret_line() {
		return line;
	}

	public int caret_column() {
		return column;
	}

	/// <summary>
	/// One past the last column the field may use.
	/// </summary>
	public int caret_column_end() {
		return column + data_o.length0;
	}

	public int caret_column_form() {
		return column + form;
	}

	/// <summary>
	/// Width of the caret character, or 1 when the caret is past the end.
	/// </summary>
	public int caret_length() {
		return key_a.Count > unicode ? z.form_length(key_a[unicode].ToString()) : 1;
	}

	/// <summary>
	/// Calls z.sql_o.sql_close first, then places the field, resets insert mode and selection,
	/// loads the text and draws the caret. A blank type1_s defaults to "/" for SET kinds and "S"
	/// otherwise. Outside EN, the IME is turned on for types starting with '*' or 'J'.
	/// </summary>
	public void keyboard(ic_data i_data_o, int i_line, int i_column, int i_unicode, int i_sw_caret_keep, string i_kind_s) {
		z.sql_o.sql_close(z.COMMIT, 1);
		key_copy_start = -1;
		line        = i_line   + i_data_o.line;
		column      = i_column + i_data_o.column;
		data_o      = i_data_o;
		sw_insert   = 0;
		type_s = z.equal(data_o.type1_s, " ", "") ? "SET" == i_kind_s ? "/" : "S" : data_o.type1_s;
		set_key(data_o.data_s, 0, i_sw_caret_keep);
		if (z.equal(type_s, "+", "-", "D", "T", "E")) display();
		z.sw_on_keyboard = 1;
		caret();
		if ("EN" != z.lang_s && 0 == z.find_char(type_s[0], "*J")) z.sc_o.ImeMode = ImeMode.On;
		else z.sc_o.ImeMode = ImeMode.Off;
	}

	public string key() {
		return z.to_string(key_a);
	}

	/// <summary>
	/// Loads i_s into key_a, truncated to length0. When date_ymd_s is not "Y", date types stored
	/// year first are shown in that order: "M" turns "20241231" into "12312024", other orders give
	/// "31122024", and any time part is appended. A nonzero i_sw_caret_keep keeps the caret and
	/// width state.
	/// </summary>
	public void set_key(string i_s, int i_unicode, int i_sw_caret_keep) {
		key_a.Clear();
		int ii;
		if (!z.equal(type_s, "D", "T", "E") || "Y" == z.date_ymd_s || 8 > i_s.Length) {
			for (ii = 0; i_s.Length > ii && data_o.length0 > ii; ii++) key_a.Add(i_s[ii]);
		} else {
			int yyx, kkx;
			if ("M" == z.date_ymd_s) {
				yyx = 4;
				kkx = 6;
			} else {
				yyx = 6;
				kkx = 4;
			}
			for (ii = 0; 2 > ii; ii++) key_a.Add(i_s[yyx++]);
			for (ii = 0; 2 > ii; ii++) key_a.Add(i_s[kkx++]);
			for (ii = 0; 4 > ii; ii++) key_a.Add(i_s[ii]);
			if (z.equal(type_s, "T", "E") && 8 < i_s.Length) {
				for (ii = 8; i_s.Length > ii && data_o.length0 > ii; ii++) key_a.Add(i_s[ii]);
			}
		}
		w_a = new ArrayList(key_a);
		if (0 == i_sw_caret_keep) {
			form_length = z.form_length(i_s);
			unicode = i_unicode;
			if (0 == unicode) form = 0;
			else form = z.form_length(i_s, unicode);
		}
	}
}
