// Stand-in for the maker's CSV line reader, written from how the suite calls it: getline splits one
// line into its fields (through the CsvHelper package, so quoted fields may hold commas) and
// getfield returns one of them.
using System.IO;
using CsvHelper;

namespace Delta.IO
{
    public class Csv
    {
        private string[] fields = new string[0];

        public void getline(string line)
        {
            using (CsvParser parser = new CsvParser(new StringReader(line ?? string.Empty)))
            {
                this.fields = parser.Read() ?? new string[0];
            }
        }

        /// <summary>The field at index n of the last line, or "" when the line has fewer fields.</summary>
        public string getfield(int n)
        {
            return n < this.fields.Length ? this.fields[n] : string.Empty;
        }
    }
}
