// Stands in for Unity's UnityEngine.Font: a font asset (no glyphs are rendered).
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

        public void RequestCharactersInTexture(string characters, int size)
        {
        }
    }
}
