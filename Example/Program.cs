using System;
using System.Linq;
using CommonLibrary;

namespace Example
{
    /// <summary>
    /// Does an add-in's part: lists the engine pairs, takes an optional pair index as its first
    /// argument and translates the rest of its arguments.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            CommonLib lib = new CommonLib();
            lib.LoadEngineStatus("Example");
            lib.InitializeEngines(false);
            lib.InitializeStyles();
            if (args.Length > 0 && int.TryParse(args[0], out int index))
            {
                lib.SetEnginePairIndex(index);
                lib.InitializeStyles();
                args = args.Skip(1).ToArray();
            }
            for (int i = 0; i < lib.EnginePairCount; i++)
                Console.WriteLine("{0} {1}: {2}", i == lib.SelectedEnginePair ? "*" : " ", i, lib.GetEnginePairName(i));
            if (args.Length > 0)
                Console.WriteLine(lib.SyncTranslate(String.Join(" ", args)));
            lib.SaveEngineStatus("Example");
        }
    }
}
