/*
 * Holds one slash-headed CSV column: CsvFileHelper reads header "X/Y" as argument X and parameter
 * Y, keys the pair by Y, and appends one value per data row.
 */
using System.Collections.Generic;

namespace WelriTra
{
    // "parameter/argument" : "value"
    public class MsmParaPair
    {
        public string _parameter { get; set; }
        public List<string> _value { get; set; }
        public string _argument { get; set; }

        public MsmParaPair()
        {
            _parameter = "";
            _argument = "";
            _value = new List<string>();
        }
        public MsmParaPair(string parameter, string argument)
        {
            _parameter = parameter;
            _argument = argument;
            _value = new List<string>();
        }
        public MsmParaPair(string parameter, string argument, List<string> value)
        {
            _parameter = parameter;
            _argument = argument;
            // The list is kept by reference, not copied.
            _value = value;
        }
    }
}
