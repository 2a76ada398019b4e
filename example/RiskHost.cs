/*
 * Replays scripted user steps against the web host in one process. Main loads a risk assembly and
 * the platform records from platform.txt beside the program. It then reads each script named on
 * the command line and hands each step that is not blank or a comment to Step. Step parses the
 * command word, calls the matching Host method and stores what the screen then shows in _screen,
 * which a later expect step searches. The first step that throws ends the run with exit code 1;
 * otherwise Main returns 0.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Welririx.Core.Business;
using Welririx.UI.Web;

namespace RiskHost
{
    /// <summary>
    /// Plays the web client: loads the platform's records, then runs the scripts of user steps
    /// in order, in one process, printing what the screen shows after each step.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The text printed by the last acting or records step; expect searches it, and it stays
        /// empty until one of those steps runs.
        /// </summary>
        private static string _screen = string.Empty;

        public static int Main(string[] scripts)
        {
            // This load and the platform load sit outside the try, so a failure here leaves Main
            // with the exception instead of exit code 1.
            Assembly.Load("Welririx.AssetManagement.Risk.Mgmt");
            LoadPlatformData(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "platform.txt"));
            foreach (string script in scripts)
            {
                Console.WriteLine("=== " + script);
                int number = 0;
                foreach (string line in File.ReadAllLines(script))
                {
                    // Counted before the skip test, so the reported number is the line's position
                    // in the file, blanks and comments included.
                    number++;
                    if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                        continue;
                    try
                    {
                        Step(line.Trim());
                    }
                    catch (Exception e)
                    {
                        // The whole exception, stack included, is printed, and no later step or
                        // script runs.
                        Console.WriteLine("FAILED at {0}:{1}: {2}", script, number, e);
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Each line is a type name, one space, then name=value fields separated by "; ", e.g. Type
        /// A=1; B.C=x. Unlike script lines, only a '#' in the first column marks a comment here.
        /// </summary>
        private static void LoadPlatformData(string file)
        {
            foreach (string line in File.ReadAllLines(file).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")))
            {
                // Split at the first space only, so field values may hold spaces; each record line
                // needs a space after its type name.
                string[] parts = line.Split(new[] { ' ' }, 2);
                IComponent record = Components.Create(parts[0]);
                foreach (string field in parts[1].Split(new[] { "; " }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Split at the first '=' only, so a value may itself contain '='.
                    string[] pair = field.Split(new[] { '=' }, 2);
                    object target = record;
                    // A dotted name walks the getters: for RiskBook.RiskBookKey=3 the RiskBook
                    // object is read and its RiskBookKey set to 3.
                    string[] path = pair[0].Split('.');
                    foreach (string name in path.Take(path.Length - 1))
                        target = target.GetType().GetProperty(name).GetValue(target, null);
                    PropertyInfo property = target.GetType().GetProperty(path.Last());
                    Type type = property.PropertyType;
                    // Enums parse by member name or number, so for RiskPoFTypeMethod the text R
                    // gives the same value as Rating; other types go through Convert.ChangeType,
                    // e.g. 2.5 for a double.
                    property.SetValue(target, type.IsEnum ? Enum.Parse(type, pair[1]) : Convert.ChangeType(pair[1], type), null);
                }
                // A record that names its key keeps it (risk book 1); the others get the next key.
                if (((Component)record).ComponentKey > 0)
                    Store.Insert(record);
                else
                    record.Add();
            }
        }

        /// <summary>
        /// int is tried before bool, then true/false become bool, and anything else stays a string:
        /// 5 true Pump gives 5, true, "Pump".
        /// </summary>
        private static object[] Arguments(IEnumerable<string> words)
        {
            return words.Select(w => { int number; bool flag; return int.TryParse(w, out number) ? number : bool.TryParse(w, out flag) ? flag : (object)w; }).ToArray();
        }

        /// <summary>An argument the user gives by clicking a grid row: grid[column=value].cell.</summary>
        private static object[] Arguments(string rest)
        {
            // For Assets[Name=Pump].AssetKey the groups are the grid Assets, the conditions
            // Name=Pump and the cell AssetKey; the cell part may be dotted.
            Match cell = Regex.Match(rest, @"^(\w+)\[(.+)\]\.([\w.]+)$");
            if (!cell.Success)
                return Arguments(rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            // The first matching row gives one argument, its cell's value; no match makes First
            // throw, which Main reports as a failed step.
            return new[] { Host.Rows(cell.Groups[1].Value).First(Match(cell.Groups[2].Value)).Cells[cell.Groups[3].Value].Value };
        }

        /// <summary>A row whose cell has the value; conditions separated by " | " match any of them.</summary>
        private static Func<Welririx.UI.Web.Controls.GridState.GridRow, bool> Match(string conditions)
        {
            string[][] pairs = conditions.Split(new[] { " | " }, StringSplitOptions.None).Select(c => c.Split(new[] { '=' }, 2)).ToArray();
            // Cells compare as strings, so a cell holding the number 2 matches Value=2, and a row
            // lacking the column fails that condition only: Name=A | Name=B matches rows named A
            // or B.
            return row => pairs.Any(pair => row.Cells[pair[0]] != null && Convert.ToString(row.Cells[pair[0]].Value) == pair[1]);
        }

        /// <summary>
        /// Name=Pump; Value=2 gives Name to Pump and Value to 2, both strings; a column named twice
        /// makes ToDictionary throw.
        /// </summary>
        private static Dictionary<string, string> Cells(string cells)
        {
            return cells.Split(new[] { "; " }, StringSplitOptions.RemoveEmptyEntries)
                .Select(c => c.Split(new[] { '=' }, 2)).ToDictionary(c => c[0], c => c[1]);
        }

        private static void Step(string line)
        {
            // The line is trimmed and not blank, so words[0] always exists.
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string rest = line.Length > words[0].Length ? line.Substring(words[0].Length).Trim() : string.Empty;
            // For set Name Big pump, rest is Name Big pump and after is Big pump; rest is trimmed,
            // so it begins with words[1], which this cuts off.
            string after = words.Length > 1 ? rest.Substring(words[1].Length).Trim() : string.Empty;
            switch (words[0])
            {
                case "open":
                    Host.Open(words[1], Arguments(words.Skip(2)));
                    break;
                case "set":
                    // The value is the raw remaining text, spaces included, not a typed argument.
                    Host.SetField(words[1], after);
                    break;
                case "type":
                    Host.Type(words[1], after);
                    break;
                case "delete":
                    Host.DeleteRows(words[1], Match(after));
                    break;
                case "select":
                    Host.SelectRows(words[1], Match(after));
                    break;
                case "add":
                    Host.AddRow(words[1], Cells(after));
                    break;
                case "update":
                    // update Lines Name=A -> Value=3 splits at the first arrow into row conditions
                    // and new cells.
                    string[] parts = after.Split(new[] { " -> " }, 2, StringSplitOptions.None);
                    Host.UpdateRow(words[1], Match(parts[0]), Cells(parts[1]));
                    break;
                case "zoom":
                    // zoom Form Grid Col=val opens Form with the key of the first Grid row
                    // matching; after begins with the grid name, which is cut off before matching.
                    string grid = words[2];
                    Host.Open(words[1], Host.Rows(grid).First(Match(after.Substring(grid.Length).Trim())).Key);
                    break;
                case "answer":
                    Host.Answer(words[1]);
                    break;
                case "press":
                    // Unlike open, press accepts a grid cell reference as its argument.
                    Host.Press(words[1], Arguments(after));
                    break;
                case "close":
                    Host.Close();
                    break;
                case "show":
                    break;
                case "records":
                    Console.WriteLine("> " + line);
                    // The named records become the screen; the early return keeps Host.Describe
                    // from replacing them.
                    _screen = string.Join(Environment.NewLine, Host.Records(words[1]));
                    Console.WriteLine(_screen);
                    return;
                case "expect":
                    // An ordinal, case-sensitive search for the text after expect; a miss throws
                    // so Main stops, a hit leaves the screen unchanged.
                    if (_screen.IndexOf(rest, StringComparison.Ordinal) < 0)
                        throw new InvalidOperationException("the screen does not show \"" + rest + "\"");
                    Console.WriteLine("> " + line + ": ok");
                    return;
                default:
                    throw new ArgumentException("unknown step " + words[0]);
            }
            // Each acting step prints itself and the refreshed screen, which later expect steps
            // search.
            Console.WriteLine("> " + line);
            _screen = string.Join(Environment.NewLine, Host.Describe());
            Console.WriteLine(_screen);
        }
    }
}
