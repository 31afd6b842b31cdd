/*
 * Builds the modeling JavaScript for one CSV row. Process reads the columns and slash pairs
 * through CsvFileHelper, folds each "_alter" column into the normal column of the same name,
 * rewrites parameter values encoded in the partnumber column, and loads all rows into a DataTable.
 * For row iLineNum it then writes variable declarations, the template script from JS-base, the
 * chosen JS-alter snippets and one export call per bit set in iFormats. It returns the part name
 * and script path, which ModelingCmd hands to the native library.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace WelriTra
{
    public class MsmParaParse
    {
        /// <summary>
        /// All folders used (JS-generated, JS-base, JS-alter, JS-library, AGM-output) are resolved
        /// from the CSV folder's parent. A null FileName returns an array of two nulls; iLineNum
        /// must be a valid row index.
        /// </summary>
        public static string[] Process(string FileName, int iLineNum = 0, int iFormats = 0, string UnitName = "millimeter", int iPart = 1, string DrawingName = "", int iView = 0x111)
        {
            string[] ret = new string[2];
            if (FileName == null)
            {
                return ret;
            }

            // get Parameters and Alter Parameters
            System.Collections.Hashtable tpPairs = new System.Collections.Hashtable();
            List<MsmParaColumn> tpCols = CsvFileHelper.ParseCsv(FileName, tpPairs);
            // The row count comes from the first column; a header that yields no columns throws
            // here.
            int Parts = tpCols[0]._value.Count;

            // classify alter parameter
            List<MsmParaColumn> tpAlters = new List<MsmParaColumn>();
            for (int i = 0; i < tpCols.Count; i++)
            {
                if (tpCols[i]._alter)
                {
                    tpAlters.Add(tpCols[i]);
                    // Removing an item shifts the next column into slot i, so i-- makes the loop
                    // test that slot again.
                    tpCols.RemoveAt(i);
                    i--;
                }
            }

            for (int j = 0; j < tpAlters.Count; j++)
            {
                string hkey = tpAlters[j]._header;
                int foundIndex = hkey.IndexOf("_alter");
                if (foundIndex > 0)
                {
                    // Strips the 6-character "_alter" marker, so "b_alter" becomes "b".
                    hkey = hkey.Remove(foundIndex, 6);
                    tpAlters[j]._header = hkey;

                    bool flag = false;
                    //find normal header
                    for(int i=0; i<tpCols.Count; i++)
                    {
                        // A matching normal column keeps its own _value and takes over the alter
                        // list.
                        if(tpCols[i]._alter==false && hkey==tpCols[i]._header)
                        {
                            tpCols[i]._alter = true;
                            tpCols[i]._altervalue = tpAlters[j]._altervalue;
                            flag = true;
                        }
                    }
                    // Without a match, the stripped alter column itself is appended at the end,
                    // and its _value holds only "null" placeholders.
                    if(false == flag)
                    {
                        tpCols.Add(tpAlters[j]);
                    }
                }
            }

            tpAlters.Clear();
            // parameters transfer to table
            DataTable dt = new DataTable();

            // parser partnumber
            foreach (MsmParaColumn column in tpCols)
            {
                if (column._header=="partnumber")
                {
                    for (int i = 0; i < column._value.Count; i++)
                    {
                        // Part numbers are read as '-'-separated codes, each a parameter name
                        // followed by its value, which starts at the first digit. Example:
                        // "L20-W5" splits into "L20" and "W5"; "L20" gives key "L" and value "20",
                        // which replaces row i both in pair L and in the column named by that
                        // pair's argument. Codes with no digit are ignored.
                        string[] splitnumber = column._value[i].Split('-');

                        foreach (string ssnumber in splitnumber)
                        {
                            int split = 0;
                            bool bfind = false;
                            for(int j=0; j<ssnumber.Length; j++)
                            {
                                // Convert.ToInt16 on a char yields its UTF-16 code, which is
                                // compared with the codes of '0' and '9'.
                                int c = Convert.ToInt16(ssnumber[j]);
                                if('0' <= c && c <= '9')
                                {
                                    bfind = true;
                                    split = j;
                                    break;
                                }
                            }
                            if(bfind)
                            {
                                string key = ssnumber.Substring(0, split);
                                string value = ssnumber.Substring(split, ssnumber.Length - split);
                                // Only names registered from slash headers are replaced; other
                                // codes leave the row unchanged.
                                if (tpPairs.Contains(key))
                                {
                                    MsmParaPair pair = (MsmParaPair)tpPairs[key];
                                    for (int j=0; j<tpCols.Count; j++)
                                    {
                                        if (tpCols[j]._header == pair._argument)
                                        {
                                            tpCols[j]._value[i] = value;
                                            pair._value[i] = value;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //create columns
            foreach (MsmParaColumn column in tpCols)
            {
                DataColumn tmpcol = new DataColumn(column._header);
                dt.Columns.Add(tmpcol);
            }
            //add rows
            for (int i = 0; i < Parts; i++)
            {
                DataRow dr = dt.NewRow();
                for (int j = 0; j < tpCols.Count; j++)
                {
                    // Each column needs at least Parts values, or this index throws.
                    dr[j] = tpCols[j]._value[i];
                }
                dt.Rows.Add(dr);
            }

            //write function scripts
            int count = dt.Columns.Count;
            string PartName = null;
            foreach ( MsmParaColumn column in tpCols)
            {
                if (column._header=="partnumber")
                {
                    // The last partnumber column wins; its value at iLineNum names the script file
                    // and the output files.
                    PartName = column._value[iLineNum];
                }
            }
            // create shell file
            FileInfo fi = new FileInfo(FileName);
            string ShellFile = Path.Combine(fi.DirectoryName, "..", "JS-generated", PartName + ".js");
            string AllStrings = null;
            // parameters
            AllStrings += "//variable\n";
            string ParmString = null;
            for (int j = 0; j < count; j++)
            {
                string colname = dt.Columns[j].Caption;
                string value = dt.Rows[iLineNum].ItemArray[j].ToString();
                // Each column becomes a JavaScript string variable; for example, header "len" with
                // value "20" gives var len = '20';.
                ParmString += "var " + colname + " = '" + value + "';\n";
            }
            AllStrings += ParmString;

            //load base file
            string selmodel = null;
            foreach (MsmParaColumn column in tpCols)
            {
                if (column._header == "modelingTempletFileName")
                {
                    // The modelingTempletFileName cell picks which JS-base template, <name>.js, is
                    // copied in.
                    selmodel = column._value[iLineNum];
                }
            }
            StreamReader reader = null;
            string line = null;
            AllStrings += "//base\n";
            String BaseString = null;
            DirectoryInfo BaseNames = new DirectoryInfo(Path.Combine(fi.DirectoryName, "..", "JS-base"));
            FileInfo[] BaseFile = BaseNames.GetFiles(selmodel + ".js");
            // When no template file matches, the base section holds only its marker comment.
            if (BaseFile.Length != 0)
            {
                reader = new StreamReader(BaseFile[0].FullName, Encoding.UTF8);
                while ((line = reader.ReadLine()) != null)
                {
                    // LoadScript lines naming Feature3D.js or Feature2D.js are replaced by a load
                    // of that library from JS-library, written with forward slashes; every other
                    // line is copied unchanged.
                    if (line.StartsWith("AGM.Document.LoadScript"))
                    {
                        if (line.IndexOf("Feature3D.js") > 0)
                        {
                            string ScriptPath = Path.Combine(fi.DirectoryName, "..", "JS-library", "Feature3D.js");
                            ScriptPath = ScriptPath.Replace("\\", "/");
                            line = "AGM.Document.LoadScript(\"" + ScriptPath + "\");";
                        }
                        else if (line.IndexOf("Feature2D.js") > 0)
                        {
                            string ScriptPath = Path.Combine(fi.DirectoryName, "..", "JS-library", "Feature2D.js");
                            ScriptPath = ScriptPath.Replace("\\", "/");
                            line = "AGM.Document.LoadScript(\"" + ScriptPath + "\");";
                        }
                    }
                    BaseString += line + "\n";
                }
                reader.Close();
                AllStrings += BaseString;
            }

            // alter parameters  {C1 C2 C3}
            AllStrings += "//alter\n";
            string AlterString = null;
            DirectoryInfo AlterNames = new DirectoryInfo(Path.Combine(fi.DirectoryName, "..", "JS-alter"));
            foreach (MsmParaColumn column in tpCols)
            {
                // Only alter values beginning with 'C' select a snippet: column "b" with value
                // "C2" loads JS-alter/b_C2.js, while other values and missing files add nothing.
                if (column._alter)
                {
                    string altervalue = column._altervalue[iLineNum];
                    if (altervalue.Length > 0 && altervalue[0] == 'C')
                    {
                        string AlterFileName = column._header + "_" + altervalue + ".js";
                        FileInfo[] AlterFile = AlterNames.GetFiles(AlterFileName);
                        if (AlterFile.Length != 0)
                        {
                            reader = new StreamReader(AlterFile[0].FullName, Encoding.UTF8);
                            while ((line = reader.ReadLine()) != null)
                            {
                                // Snippets are appended in tpCols order, after the base template
                                // text.
                                AlterString += line + "\n";
                            }
                            reader.Close();
                        }
                    }
                }
            }

            AllStrings += AlterString;
            // export
            // SAT
            if ((iFormats & 0x0001) > 0)
            {
                string modelingSAT = Path.Combine(fi.DirectoryName, "..", "AGM-output", "ACIS", PartName + ".sat");
                // Backslashes are doubled so the path reads back correctly inside the script's
                // double-quoted string; for example, C:\a becomes C:\\a.
                modelingSAT = modelingSAT.Replace("\\", "\\\\");
                AllStrings += "AGM.Modelling.SaveSat(\"" + modelingSAT + "\", 16, \"" + UnitName + "\");\n";
            }
            // STEP
            if ((iFormats & 0x0010) > 0)
            {
                string modelingSTEP = Path.Combine(fi.DirectoryName, "..", "AGM-output", "STEP", PartName + ".step");
                modelingSTEP = modelingSTEP.Replace("\\", "\\\\");
                // STEP and IGES exports pass the unit name and iPart along with the path.
                AllStrings += "AGM.Modelling.ExportFile(\"" + modelingSTEP + "\",\"" + UnitName + "\"," + iPart.ToString() + ");\n";
            }
            // IGES
            if ((iFormats & 0x0100) > 0)
            {
                string modelingIGES = Path.Combine(fi.DirectoryName, "..", "AGM-output", "IGES", PartName + ".iges");
                modelingIGES = modelingIGES.Replace("\\", "\\\\");
                AllStrings += "AGM.Modelling.ExportFile(\"" + modelingIGES + "\",\"" + UnitName + "\"," + iPart.ToString() + ");\n";
            }
            // DWG
            if ((iFormats & 0x1000) > 0)
            {
                string modelingDWG = Path.Combine(fi.DirectoryName, "..", "AGM-output", "DWG", PartName + ".dwg");
                modelingDWG = modelingDWG.Replace("\\", "\\\\");
                // DWG export always passes a drawing name, empty when none was given, along with
                // the iView value.
                if (DrawingName.Length > 0)
                {
                    AllStrings += "AGM.Modelling.ExportDrw(\"" + modelingDWG + "\",\"" + DrawingName + "\"," + iView.ToString() + ");\n";
                }
                else
                {
                    AllStrings += "AGM.Modelling.ExportDrw(\"" + modelingDWG + "\",\"\"," + iView.ToString() + ");\n";
                }
            }
            // DXF
            if ((iFormats & 0x10000) > 0)
            {
                string modelingDXF = Path.Combine(fi.DirectoryName, "..", "AGM-output", "DXF", PartName + ".dxf");
                modelingDXF = modelingDXF.Replace("\\", "\\\\");
                // DXF export drops the name argument entirely when no drawing name was given, and
                // never passes iView.
                if (DrawingName.Length > 0)
                {
                    AllStrings += "AGM.Modelling.ExportDrw(\"" + modelingDXF + "\",\"" + DrawingName + "\");\n";
                }
                else
                {
                    AllStrings += "AGM.Modelling.ExportDrw(\"" + modelingDXF + "\");\n";
                }
            }
            // PARASOLID
            if ((iFormats & 0x100000) > 0)
            {
                string modelingX_T = Path.Combine(fi.DirectoryName, "..", "AGM-output", "PARASOLID", PartName + ".x_t");
                modelingX_T = modelingX_T.Replace("\\", "\\\\");
                // Parasolid export passes only the path.
                AllStrings += "AGM.Modelling.ExportFile(\"" + modelingX_T + "\");\n";
            }

            // The script file is overwritten in UTF-8; the JS-generated folder must already exist,
            // or StreamWriter throws.
            StreamWriter sw = new StreamWriter(ShellFile, false, Encoding.UTF8);
            sw.Write(AllStrings);
            sw.Close();
            ret[0] = PartName;
            ret[1] = ShellFile;
            return ret;
        }
        
    }
}
