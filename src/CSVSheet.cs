using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// A CSV table loaded from a Resources TextAsset. Row 0 is the header; cells are read by row and
/// column name. Quoted cells may hold commas, line breaks and doubled quotes.
/// </summary>
public class CSVSheet
{
    private List<List<string>> m_rows = new List<List<string>>();
    private Dictionary<string, int> m_columns = new Dictionary<string, int>();

    /// <summary>
    /// Rows including the header, so data rows run from 1 to NumberRow - 1.
    /// </summary>
    public int NumberRow
    {
        get { return m_rows.Count; }
    }

    public void LoadResource(string name)
    {
        TextAsset asset = Resources.Load<TextAsset>(name);
        if (asset == null)
        {
            LoggerUtils.LogError("CSV not found: " + name);
            Parse(string.Empty);
            return;
        }
        Parse(asset.text);
    }

    /// <summary>
    /// An unknown column or a row out of range reads as an empty string.
    /// </summary>
    public string GetValue(int row, string column)
    {
        int col;
        if (row < 0 || row >= m_rows.Count || !m_columns.TryGetValue(column, out col) || col >= m_rows[row].Count)
            return string.Empty;
        return m_rows[row][col];
    }

    public int GetValueInt(int row, string column, int defaultValue)
    {
        int value;
        return int.TryParse(GetValue(row, column).Trim(), out value) ? value : defaultValue;
    }

    private void Parse(string text)
    {
        m_rows.Clear();
        m_columns.Clear();
        List<string> row = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c != '"')
                    cell.Append(c);
                else if (i + 1 < text.Length && text[i + 1] == '"')
                    cell.Append(text[++i]);
                else
                    quoted = false;
            }
            else if (c == '"')
                quoted = true;
            else if (c == ',')
            {
                row.Add(cell.ToString());
                cell.Length = 0;
            }
            else if (c == '\n' || c == '\r')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    i++;
                EndRow(row, cell);
                row = new List<string>();
            }
            else
                cell.Append(c);
        }
        EndRow(row, cell);

        if (m_rows.Count > 0)
        {
            for (int i = 0; i < m_rows[0].Count; i++)
                m_columns[m_rows[0][i].Trim()] = i;
        }
    }

    private void EndRow(List<string> row, StringBuilder cell)
    {
        row.Add(cell.ToString());
        cell.Length = 0;
        // Blank lines are skipped.
        if (row.Count > 1 || row[0].Length > 0)
            m_rows.Add(row);
    }
}
