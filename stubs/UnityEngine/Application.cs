// Stand-in for UnityEngine.Application and UnityEngine.SystemLanguage (Unity engine): the device speaks English.
namespace UnityEngine
{
    public class Application
    {
        public static SystemLanguage systemLanguage => SystemLanguage.English;
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        Dutch = 9,
        English = 10,
        German = 15,
        Russian = 30,
        Spanish = 34,
        ChineseSimplified = 40,
        ChineseTraditional = 41
    }
}
