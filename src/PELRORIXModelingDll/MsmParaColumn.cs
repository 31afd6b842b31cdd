/*
 * Holds one CSV column: its header and its cell texts, one per data row.
 */
using System.Collections.Generic;

namespace WelriTra
{
    public class MsmParaColumn
    {
        public string _header { get; set; }
        public List<string> _value { get; set; }
        /// <summary>
        /// For alter columns, CsvFileHelper stores the cells here and puts "null" placeholders in
        /// _value; MsmParaParse may later hand this list to a normal column of the same name.
        /// </summary>
        public List<string> _altervalue { get; set; }
        public bool _alter { get; set; }

        public MsmParaColumn()
        {
            _header = "";
            _value = new List<string>();
            _altervalue = new List<string>();
            _alter = false;
        }
        public MsmParaColumn(string key)
        {
            _header = key;
            _alter = false;
            _value = new List<string>();
            _altervalue = new List<string>();
        }
        public MsmParaColumn(string key, bool alter)
        {
            _header = key;
            _alter = alter;
            _value = new List<string>();
            _altervalue = new List<string>();
        }
        public MsmParaColumn(string key, bool alter, List<string> value)
        {
            _header = key;
            _alter = alter;
            // The given list is stored by reference, not copied.
            _value = value;
            _altervalue = new List<string>();
        }
    }
}
