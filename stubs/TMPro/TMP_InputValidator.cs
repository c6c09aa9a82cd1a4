// Stand-in for TextMesh Pro's TMP_InputValidator: the base of custom input-field character validators.
namespace TMPro
{
    public abstract class TMP_InputValidator : UnityEngine.ScriptableObject
    {
        // Returns the character to insert (char 0 rejects it); may change text and the caret position.
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
