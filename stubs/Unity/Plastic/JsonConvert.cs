// Stand-in for Unity's API: the editor's own copy of Newtonsoft.Json (Unity.Plastic.Newtonsoft.Json), handing on to the package.
namespace Unity.Plastic.Newtonsoft.Json
{
    public static class JsonConvert
    {
        public static string ToString(string value)
        {
            return global::Newtonsoft.Json.JsonConvert.ToString(value);
        }
    }
}
