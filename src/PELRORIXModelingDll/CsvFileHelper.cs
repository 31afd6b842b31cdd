/*
 * Reads a comma-separated file whose first line is a header: slash headers become MsmParaPair
 * entries in the caller's Hashtable, repeated headers are dropped, and the rest become
 * MsmParaColumn objects returned in header order. Each later line's cells are appended by index to
 * their column or pair, one value per data row. Fields are split plainly on commas, without quote
 * handling.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace WelriTra
{
    public class CsvFileHelper
    {
        /// <summary>
        /// themap is filled in place, keyed by the text after the slash; a key already present
        /// makes Hashtable.Add throw.
        /// </summary>
        public static List<MsmParaColumn> ParseCsv(string filePath, System.Collections.Hashtable themap)
        {
            List<MsmParaColumn> columns = new List<MsmParaColumn>();

            FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(fs);
            string line = "";
            string[] strArray;
            string[] header = null;
            int cols = 0;
            Boolean bHeader = true;

            HashSet<string> hsHeaders = new HashSet<string>();
            HashSet<int> hsRepeatedCols = new HashSet<int>();
            System.Collections.Hashtable htHeader = new System.Collections.Hashtable();

            while ((line = sr.ReadLine()) != null)
            {
                if (bHeader)
                {
                    header = line.Split(',');
                    bHeader = false;

                    cols = header.Length;
                    for(int i=0; i<cols; i++)
                    {
                        string hkey = header[i];
                        // IndexOf > 0 means a header that starts with a slash is handled as an
                        // ordinary column.
                        if(hkey.IndexOf('/')>0)
                        {
                            string[] hkeys = hkey.Split('/');
                            MsmParaPair newpair = new MsmParaPair(hkeys[1], hkeys[0]);            // argument/parameter
                            themap.Add(hkeys[1], newpair);

                            htHeader.Add(i, hkeys[1]);
                        }
                        else if(hsHeaders.Contains(hkey))
                        {
                            // Only the first header with a given name keeps data; later ones are
                            // skipped in every row.
                            hsRepeatedCols.Add(i);
                        }
                        else
                        {
                            bool balter = false;
                            if (hkey.IndexOf("_alter") > 0)
                            {
                                balter = true;
                            }
                            MsmParaColumn column = new MsmParaColumn(hkey, balter);
                            columns.Add(column);

                            hsHeaders.Add(hkey);
                        }
                    }
                }
                else
                {
                    strArray = line.Split(',');
                    int i = 0;
                    int j = 0;
                    // i walks cell positions, while j walks the columns list and advances only for
                    // cells that feed a column. Example: header "a,len/L,b_alter,a" with row
                    // "1,20,C2,9" gives a=[1], pair L=[20], b_alter values ["null"] and alter
                    // values ["C2"]; the 9 is dropped. A row with fewer fields than the header
                    // throws IndexOutOfRangeException.
                    for (; i < cols; i++)
                    {
                        if (!hsRepeatedCols.Contains(i))
                        {
                            if(htHeader.Contains(i)==false && columns.Count > j)
                            {
                                if (columns[j]._alter)
                                {
                                    // The "null" placeholder keeps _value at one entry per row.
                                    columns[j]._value.Add("null");
                                    columns[j]._altervalue.Add(strArray[i]);
                                }
                                else
                                {
                                    columns[j]._value.Add(strArray[i]);
                                }
                                j++;
                            }
                        }
                        if(htHeader.Contains(i))
                        {
                            string hkey = (string)htHeader[i];
                            if (themap.Contains(hkey))
                            {
                                ((MsmParaPair)themap[hkey])._value.Add(strArray[i]);
                            }
                        }
                    }
                }
            }
            sr.Close();
            fs.Close();
            return columns;
        }
    }
}
