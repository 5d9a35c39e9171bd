/*
 * Input validator that accepts only the digits 0 to 9, appending each one to the text and moving
 * the caret one place; any other character returns the null character.
 */
using UnityEngine;
using TMPro;


namespace TMPro
{
    [System.Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        //Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            if (ch >= '0' && ch <= '9')
            {
                text += ch;
                pos += 1;
                return ch;
            }

            return (char)0;
        }
    }
}
