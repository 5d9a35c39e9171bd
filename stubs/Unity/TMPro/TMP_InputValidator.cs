// Stand-in for TextMesh Pro's input validator base: an input field asks it about every typed character.
using UnityEngine;

namespace TMPro
{
    public abstract class TMP_InputValidator : ScriptableObject
    {
        /// <summary>Gets the field's text and caret and the typed character; returns the character accepted, or '\0' to reject it.</summary>
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
