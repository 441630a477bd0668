// Stand-in for the host's COM helper (VBAHelper) that shows the cancel dialog during a long
// translation. There is no COM on these machines, so this managed class takes its place: it names
// the dialog on standard error, and bCancel is 1 while the dialog shows.
using System;

namespace SolviDex
{
    public class VBAHelper
    {
        public int bCancel { get; set; }

        public void ShowCancelDialog(string engineName)
        {
            Console.Error.WriteLine("show cancel dialog engine={0}", engineName);
            bCancel = 1;
        }

        public void HideCancelDialog()
        {
            bCancel = 0;
        }
    }
}
