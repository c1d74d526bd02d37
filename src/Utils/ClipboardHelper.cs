using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;

namespace SetUp.Utils
{
    /// <summary>
    /// Reads cells copied from a spreadsheet for the set-up grids' paste: the clipboard's
    /// tab-separated text, or its CSV.
    /// </summary>
    public static class ClipboardHelper
    {
        public static bool IsExcelOrCSVData()
        {
            return Clipboard.ContainsData(DataFormats.CommaSeparatedValue) ||
                (Clipboard.ContainsText() && Clipboard.GetText().IndexOf('\t') >= 0);
        }

        /// <summary>
        /// The clipboard's rows, each an array of its cells. Tab-separated text is taken first;
        /// otherwise the CSV format; otherwise each line of text is one cell. A quoted cell may
        /// hold separators, line breaks and doubled quotes.
        /// </summary>
        public static List<string[]> ParseClipboardData()
        {
            string text = Clipboard.ContainsText() ? Clipboard.GetText() : null;
            char separator = '\t';
            if ((text == null || text.IndexOf('\t') < 0) && Clipboard.ContainsData(DataFormats.CommaSeparatedValue))
            {
                object csv = Clipboard.GetData(DataFormats.CommaSeparatedValue);
                Stream stream = csv as Stream;
                if (stream != null)
                {
                    using (StreamReader reader = new StreamReader(stream, Encoding.Default))
                    {
                        csv = reader.ReadToEnd();
                    }
                }
                if (csv is string)
                {
                    text = ((string)csv).TrimEnd('\0');
                    separator = ',';
                }
            }
            return ParseRows(text ?? string.Empty, separator);
        }

        private static List<string[]> ParseRows(string text, char separator)
        {
            List<string[]> rows = new List<string[]>();
            List<string> cells = new List<string>();
            StringBuilder cell = new StringBuilder();
            bool inQuotes = false;
            bool cellStart = true;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (inQuotes)
                {
                    if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
                    {
                        cell.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        inQuotes = false;
                    }
                    else
                    {
                        cell.Append(c);
                    }
                }
                else if (c == '"' && cellStart)
                {
                    inQuotes = true;
                    cellStart = false;
                }
                else if (c == separator)
                {
                    cells.Add(cell.ToString());
                    cell.Length = 0;
                    cellStart = true;
                }
                else if (c == '\r' || c == '\n')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++;
                    }
                    cells.Add(cell.ToString());
                    cell.Length = 0;
                    rows.Add(cells.ToArray());
                    cells.Clear();
                    cellStart = true;
                }
                else
                {
                    cell.Append(c);
                    cellStart = false;
                }
            }
            // The text usually ends with a line break; only a last line with content is a row.
            if (cell.Length > 0 || cells.Count > 0)
            {
                cells.Add(cell.ToString());
                rows.Add(cells.ToArray());
            }
            return rows;
        }
    }
}
