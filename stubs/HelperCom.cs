// Stand-in for the speech agent COM server (TAROHELPERLib.HelperCom). There is no COM on these
// machines, so this managed class takes its place and names on standard error what it would speak.
using System;

namespace TAROHELPERLib
{
    public class HelperCom
    {
        public void LVSpeechWithSelectLanguage(string text)
        {
            Console.Error.WriteLine("speak text={0}", text);
        }
    }
}
