// Stand-in for UnityEngine.Font (Unity engine, not available here): a named font asset with no glyphs.
namespace UnityEngine
{
    public sealed class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }

        public Material material { get; set; }
    }
}
