// Stand-in for the language filter COM server (FILTERLANGUAGESLib.FilterLanguagePair). There is no
// COM on these machines, so this managed class takes its place and reads the same engine list as
// the XlateHelper stand-in.
using System.Collections.Generic;
using System.Linq;
using SolviDex;

namespace FILTERLANGUAGESLib
{
    public class FilterLanguagePair
    {
        private readonly List<Engine> fEngines = Engine.Load();

        public object GetFilteringLanguagePairs()
        {
            return fEngines.Select(e => e.Pair).ToArray();
        }

        public object GetFilteringLanguages()
        {
            return fEngines.SelectMany(e => Engine.Languages(e.Pair)).Distinct().ToArray();
        }
    }
}
