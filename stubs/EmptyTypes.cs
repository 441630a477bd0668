// Stand-ins for two COM types that CommonLib only declares as fields and never calls
// (TranslatorAssistantLib.TranslationAssistantApplication, DalleTia.Interfaces.ModuleInfo). There
// is no COM on these machines, so they are empty managed types.
namespace TranslatorAssistantLib
{
    public class TranslationAssistantApplication
    {
    }
}

namespace DalleTia.Interfaces
{
    public class ModuleInfo
    {
    }
}
