using System.Collections.Generic;
using System.Text;

public class CSV
{
    /// <summary>
    /// Splits CSV text into rows of fields. Fields are separated by commas and rows by newlines
    /// (\n or \r\n). A field in double quotes may hold commas, newlines and doubled quotes ("").
    /// A newline at the very end of the text does not start another row.
    /// </summary>
    public static List<List<string>> Decode(string text)
    {
        var rows = new List<List<string>>();
        var row = new List<string>();
        var field = new StringBuilder();
        bool quoted = false;
        bool rowStarted = false;

        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c == '"')
                {
                    if (i + 1 < text.Length && text[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else
                    {
                        quoted = false;
                    }
                }
                else
                {
                    field.Append(c);
                }
                continue;
            }

            if (c == '"')
            {
                quoted = true;
                rowStarted = true;
            }
            else if (c == ',')
            {
                row.Add(field.ToString());
                field.Length = 0;
                rowStarted = true;
            }
            else if (c == '\r' || c == '\n')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                {
                    i++;
                }
                row.Add(field.ToString());
                field.Length = 0;
                rows.Add(row);
                row = new List<string>();
                rowStarted = false;
            }
            else
            {
                field.Append(c);
                rowStarted = true;
            }
        }

        if (rowStarted)
        {
            row.Add(field.ToString());
            rows.Add(row);
        }
        return rows;
    }
}
