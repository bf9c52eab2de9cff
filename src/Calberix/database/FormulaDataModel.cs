/*
 * Serializable formula record: a name, the formula text and a list of named parameters, each
 * holding its value as a string. Parameter values start as the text "0" rather than an empty
 * string, and the constructors leave no field null.
 */
using System.Collections.Generic;
using Calberix.core;

namespace Calberix.database
{
    [System.Serializable]
    public class FormulaDataModel
    {
        [System.Serializable]
        public class Parameter
        {
            public string Name;
            public string valueTest;

            public Parameter()
            {
                Name = string.Empty;
                valueTest = "0";
            }
        }
        public string Name;
        public List<Parameter> ParameterVariable;
        public string Formula;

        public FormulaDataModel()
        {
            Name = string.Empty;
            ParameterVariable = new List<Parameter>();
            Formula = string.Empty;
        }
    }
}
