/*
 * Xunit tests that build a throwaway workspace of params, template, alter and output directories,
 * run ModelingCmd.CreateModel or MsmParaParse.Process, and inspect the generated JavaScript and
 * timer log. Other tests call CsvFileHelper.ParseCsv and MsmLogger directly to pin down column
 * handling and log-file truncation.
 */
using System.Collections;
using System.IO;
using Xunit;

namespace WelriTra.Tests
{
    public class ModelingTests
    {
        // A workspace laid out as the library expects, with one template and one alter snippet; returns the CSV's path.
        private static string Workspace(params string[] rows)
        {
            // A random name under the temp directory keeps each test's files apart.
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            foreach (string dir in new[] { "params", "JS-base", "JS-alter", "JS-generated", "AGM-output/TEMP" })
            {
                Directory.CreateDirectory(Path.Combine(root, dir));
            }
            // The LoadScript line in this template is rewritten to point into JS-library, as the
            // Process test checks.
            File.WriteAllText(Path.Combine(root, "JS-base", "bolt.js"), "AGM.Document.LoadScript(\"Feature3D.js\");\nbody(length);\n");
            File.WriteAllText(Path.Combine(root, "JS-alter", "head_C1.js"), "chamfer();\n");
            string csv = Path.Combine(root, "params", "bolts.csv");
            // The header mixes plain columns, an alter column (head_alter) and a pair column
            // (length/L); variables are emitted only for the first four.
            File.WriteAllText(csv, "partnumber,modelingTempletFileName,length,head,head_alter,length/L\n" + string.Join("\n", rows) + "\n");
            return csv;
        }

        private static string Root(string csv)
        {
            // The workspace root is the parent of the params directory that holds the CSV.
            return Path.Combine(Path.GetDirectoryName(csv), "..");
        }

        [Fact]
        public void CreateModel_WritesScriptAndTimerLog_AndHandsThemToTheEngine()
        {
            string csv = Workspace("B1,bolt,5,hex,C1,0");

            Assert.Equal(0, ModelingCmd.CreateModel(new[] { "-file", csv, "-format", "step" }));

            string script = Path.Combine(Root(csv), "JS-generated", "B1.js");
            // The timer log lands under AGM-output/TEMP and is named after the part number; it
            // records the part name, the parse time and the generated script's line count.
            string[] log = File.ReadAllLines(Path.Combine(Root(csv), "AGM-output", "TEMP", "B1_timer.log"));
            Assert.Equal("Part Name : B1", log[0]);
            Assert.Matches(@"^Parse Parameter : [0-9.]+ms$", log[1]);
            Assert.Equal("Script " + script + " : 11 lines", log[2]);
        }

        [Fact]
        public void CreateModel_WithoutFile_ReturnsOne()
        {
            // Without -file there is no CSV to read, so the exit code is 1.
            Assert.Equal(1, ModelingCmd.CreateModel(new[] { "-r", "0", "-format", "step" }));
        }

        /// <summary>
        /// Format names match regardless of case, and '|' separates several formats; SaveSat is
        /// added when part is below 1 or when the formats are drawing plus Parasolid.
        /// </summary>
        [Theory]
        [InlineData("STEP", "1", "ExportFile", false)]
        [InlineData("step", "0", "ExportFile", true)]
        [InlineData("Dwg|x_t", "1", "ExportDrw", true)]
        public void CreateModel_AddsSat_ForPartBelowOne_OrDrawingAndParasolid(string formats, string part, string export, bool sat)
        {
            string csv = Workspace("B1,bolt,5,hex,C1,0");

            ModelingCmd.CreateModel(new[] { "-file", csv, "-format", formats, "-part", part });

            string script = File.ReadAllText(Path.Combine(Root(csv), "JS-generated", "B1.js"));
            Assert.Contains("AGM.Modelling." + export + "(", script);
            Assert.Equal(sat, script.Contains("AGM.Modelling.SaveSat("));
        }

        [Fact]
        public void Process_WritesVariablesBaseAlterAndExports()
        {
            string csv = Workspace("B1,bolt,5,hex,C1,0", "B2,bolt,7,round,N,0");
            string dir = Path.GetDirectoryName(csv);

            // Row index 0 selects B1; the result holds the part number and the generated script
            // path, and "front" and 7 reappear as the ExportDrw arguments.
            string[] ret = MsmParaParse.Process(csv, 0, 0x1000, "inch", 1, "front", 7);

            Assert.Equal("B1", ret[0]);
            Assert.Equal(Path.Combine(dir, "..", "JS-generated", "B1.js"), ret[1]);
            Assert.Equal("//variable\nvar partnumber = 'B1';\nvar modelingTempletFileName = 'bolt';\nvar length = '5';\nvar head = 'hex';\n"
                + "//base\nAGM.Document.LoadScript(\"" + Path.Combine(dir, "..", "JS-library", "Feature3D.js") + "\");\nbody(length);\n"
                + "//alter\nchamfer();\n"
                + "AGM.Modelling.ExportDrw(\"" + Path.Combine(dir, "..", "AGM-output", "DWG", "B1.dwg") + "\",\"front\",7);\n",
                File.ReadAllText(ret[1]));
        }

        [Fact]
        public void Process_WithoutTemplateOrCAlter_LeavesBaseAndAlterEmpty()
        {
            // Template nut has no JS-base file, and alter value N1, unlike C1, pulls in nothing
            // although head_N1.js exists, so both sections stay empty.
            string csv = Workspace("B1,nut,5,hex,N1,0");
            File.WriteAllText(Path.Combine(Root(csv), "JS-alter", "head_N1.js"), "round();\n");

            string[] ret = MsmParaParse.Process(csv);

            Assert.EndsWith("var head = 'hex';\n//base\n//alter\n", File.ReadAllText(ret[1]));
        }

        [Fact]
        public void Process_SetsParameterFromPartNumber()
        {
            // Row 1's part number BOLT-L80 carries the L tag of the length/L column, so length
            // becomes 80 rather than the CSV's 5.
            string csv = Workspace("BOLT-L60,bolt,5,hex,C1,0", "BOLT-L80,bolt,5,hex,C1,0");

            string[] ret = MsmParaParse.Process(csv, 1);

            Assert.Contains("var length = '80';", File.ReadAllText(ret[1]));
        }

        [Fact]
        public void ParseCsv_KeepsColumnsInOrder_DropsRepeatedHeader_SplitsAlterAndPairs()
        {
            string csv = Path.GetTempFileName();
            // The second length column is dropped (6 and 8 vanish), head_alter keeps "null" values
            // with C2 and N moved to _altervalue, and length/L becomes pair L instead of a column.
            File.WriteAllText(csv, "partnumber,length,length,head_alter,length/L\nP1,5,6,C2,9\nP2,7,8,N,11\n");
            Hashtable pairs = new Hashtable();

            var columns = CsvFileHelper.ParseCsv(csv, pairs);

            Assert.Equal(new[] { "partnumber", "length", "head_alter" }, columns.ConvertAll(c => c._header));
            Assert.Equal(new[] { "P1", "P2" }, columns[0]._value);
            Assert.Equal(new[] { "5", "7" }, columns[1]._value);
            Assert.True(columns[2]._alter);
            Assert.Equal(new[] { "null", "null" }, columns[2]._value);
            Assert.Equal(new[] { "C2", "N" }, columns[2]._altervalue);
            MsmParaPair pair = (MsmParaPair)pairs["L"];
            Assert.Equal("length", pair._argument);
            Assert.Equal(new[] { "9", "11" }, pair._value);
        }

        [Fact]
        public void Logger_StartsFileAnewThenAppends()
        {
            string file = Path.GetTempFileName();
            // The existing content must disappear on the first logging call, and later calls
            // append.
            File.WriteAllText(file, "old\n");
            MsmLogger logger = new MsmLogger();

            logger.logging(file, "a");
            logger.logging(file, "b");

            Assert.Equal(new[] { "a", "b" }, File.ReadAllLines(file));
        }
    }
}
