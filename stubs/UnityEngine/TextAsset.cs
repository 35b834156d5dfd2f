// Stand-in for UnityEngine (engine not available here): TextAsset, the text of a file under Resources/.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal TextAsset() : this("") { }

        internal TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }
}
