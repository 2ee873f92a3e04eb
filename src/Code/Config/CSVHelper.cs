// Splits the CSV config sheets ConfigHelper downloads: GetCVSLines cuts the text into records (a newline inside quotes stays in
// its record, blank lines are dropped), GetCVSLine cuts one record into fields ("" inside quotes is a quote).
using System.Collections.Generic;
using System.Text;

public static class CSVHelper
{
	public static List<string> GetCVSLines(string _text)
	{
		List<string> lines = new List<string>();
		if (_text == null)
			return lines;
		StringBuilder cur = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i <= _text.Length; i++)
		{
			char c = i < _text.Length ? _text[i] : '\n';
			if (c == '"')
				quoted = !quoted;
			if ((c == '\n' || c == '\r') && !quoted)
			{
				if (cur.ToString().Trim().Length > 0)
					lines.Add(cur.ToString());
				cur.Length = 0;
			}
			else
				cur.Append(c);
		}
		return lines;
	}

	public static List<string> GetCVSLine(string _line)
	{
		List<string> fields = new List<string>();
		StringBuilder cur = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < _line.Length; i++)
		{
			char c = _line[i];
			if (quoted)
			{
				if (c == '"' && i + 1 < _line.Length && _line[i + 1] == '"')
				{
					cur.Append('"');
					i++;
				}
				else if (c == '"')
					quoted = false;
				else
					cur.Append(c);
			}
			else if (c == '"')
				quoted = true;
			else if (c == ',')
			{
				fields.Add(cur.ToString());
				cur.Length = 0;
			}
			else
				cur.Append(c);
		}
		fields.Add(cur.ToString());
		return fields;
	}
}
